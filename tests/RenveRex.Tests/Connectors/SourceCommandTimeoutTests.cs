/*
 * Checks how a source database connector sets a command's timeout: GetCommand without a timeout
 * takes the connection-timeout setting, and an explicit value replaces it.
 */
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.SqlConnector;
using Xunit;

namespace RenveRex.Tests.Connectors
{
    public class SourceCommandTimeoutTests
    {
        [Fact]
        public void SourceConnectorCommandTakesTheConnectionTimeoutSettingUnlessATimeoutIsGiven()
        {
            // External-source queries (DSMetaData) ask for GetCommand(query); ProcessStage's row counts give 90.
            IDatabaseConnector source = new Connector().GetDatabaseConnector(new DatabaseDataSource { ServerInstanceName = "localhost,1", DatabaseName = "ERP" });

            using (var fromSetting = source.GetCommand("SELECT 1"))
            using (var given = source.GetCommand("SELECT 1", 90))
            {
                // Here the setting yields 0, which ADO.NET commands treat as no time limit; the
                // explicit 90 is used as given.
                Assert.Equal(0, fromSetting.CommandTimeout);
                Assert.Equal(90, given.CommandTimeout);
            }
        }
    }
}
