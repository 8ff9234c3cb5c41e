using System;
using System.IO;
using System.Linq;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.AX;
using Xunit;

namespace RenveRex.Tests.Model
{
    /// <summary>
    /// The warehouse id of a deployed source is one value: the AX deployment writes IdOnDatabase,
    /// while the company removal of the Companies step and the cloud permissions read IntegerID
    /// (and DeployCompany reads IdOnDatabase of the NAV source whose IntegerID the NAV deployment
    /// set). An AX instance is of the AX type, which picks the AX modules when it is opened again.
    /// </summary>
    public class DeployedSourceIdTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RenveRexSourceId_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void ReopenedAXInstanceKeepsTheDeployedIdAndItsType()
        {
            var instance = new BI4AXInstance { Name = "AxIds", InstancePath = folder };
            var ds = new AXDatabaseDataSource { ServerInstanceName = "axsql", DatabaseName = "AXDB", Credentials = new DatabaseCredentials() };
            ds.IdOnDatabase = 7;
            instance.DataSources.Add(ds);
            Assert.True(instance.WriteFile());

            RalreTo reopened = RalreTo.ReadFile(Path.Combine(folder, "AxIds.bi4ax"));

            Assert.Equal(InstanceType.AX, reopened.RalreToType);
            Assert.Equal(7, reopened.DataSources.Single().IntegerID);
            reopened.DataSources.Single().IntegerID = 3;
            Assert.Equal(3, reopened.DataSources.Single().IdOnDatabase);
        }
    }
}
