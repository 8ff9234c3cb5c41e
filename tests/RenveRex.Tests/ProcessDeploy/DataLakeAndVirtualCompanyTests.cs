/*
 * Two xUnit checks on the stage deploy's SQL helpers. The first checks that
 * DbScripts.CompareDataLakeToTableList returns the listed tables that the lake metadata lacks and
 * warns once about them. The second checks that AXSqlScripts.VirtualCompany picks one of three
 * FROM sources for VIRTUALDATAAREALIST. Each test builds its inputs inline, and the two share no
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using RenveRex.ADF.Model.Helpers.DB;
using RenveRex.SqlConnector;
using RenveRex.Tests.Updates;
using RenveRex.Utility.LoggerService;
using Xunit;

namespace RenveRex.Tests.ProcessDeploy
{
    /// <summary>
    /// What the stage deploy checks in a cloud source's data lake, and where its virtual company
    /// insert reads VIRTUALDATAAREALIST from (DeployStageWorker.Execute and DeployDataSource).
    /// </summary>
    public class DataLakeAndVirtualCompanyTests
    {
        [Fact]
        public void ListedTablesTheLakeLacksAreReturnedAndLoggedWithTheLakePath()
        {
            var logger = new Recorder<ILoggerService>();
            // The lake spells CustTable in mixed case while the list asks for CUSTTABLE, so the
            // single-entry result at the assertion shows that names are matched regardless of
            // case.
            var lake = new List<DbScripts.SQLMetadata> { new DbScripts.SQLMetadata { TableName = "CustTable" }, new DbScripts.SQLMetadata { TableName = "DATAAREA" } };

            var missing = DbScripts.CompareDataLakeToTableList(lake, new List<string> { "CUSTTABLE", "DATAAREA", "LEDGER" }, "data/ax", logger.Instance);

            Assert.Equal(new[] { "LEDGER" }, missing);
            // The recorder keeps each call's arguments; the warning's second argument is a string
            // array whose first element is the message, and that message carries both the lake
            // path and the missing names.
            Assert.Equal(new[] { "Tables not found in data lake data/ax: LEDGER" },
                logger.Calls.Where(c => c.MethodName == nameof(ILoggerService.LogWarning)).Select(c => ((string[])c.Args[1])[0]));
        }

        [Fact]
        public void VirtualCompaniesAreReadFromTheAzureExternalTableTheWarehousesOwnServerOrTheLinkedServer()
        {
            // This call passes true as the sixth argument, which the test treats as the Azure
            // case.
            string azure = AXSqlScripts.VirtualCompany("ax", "AXDB", "DWH", "2", "6.3", true, null, "dwh", false);
            // The first and eighth server arguments differ only in case (SQL01 and sql01), and
            // that is enough to select the same-server read from [AXDB].
            string sameServer = AXSqlScripts.VirtualCompany("SQL01", "AXDB", "DWH", "2", "6.3", false, null, "sql01", false);
            string linked = AXSqlScripts.VirtualCompany("ax", "AXDB", "DWH", "2", "6.3", false, null, "dwh", false);

            Assert.Contains("FROM [dbo].[VIRTUALDATAAREALIST] a", azure);
            Assert.Contains("FROM [AXDB].dbo.VIRTUALDATAAREALIST a", sameServer);
            Assert.Contains("@DataSourceID = N'2'", sameServer);
            // Differently named servers with the flag false give exactly what the four-argument
            // overload gives, so that overload's defaults lead to the linked-server text.
            Assert.Equal(AXSqlScripts.VirtualCompany("ax", "AXDB", "DWH", "2"), linked);
        }
    }
}
