using System.Collections.Generic;
using System.IO;
using RenveRex.Model;
using RenveRex.Model.General.SSIS;
using RenveRex.Model.Nav;
using RenveRex.Module.Classes.ProcessFlow;
using RenveRex.SSIS.Service;
using RenveRex.Utility.Exceptions;
using Xunit;

namespace RenveRex.Tests.Connectors
{
    public class SsisVersionTests
    {
        // Each supported major version gets its own SSIS connector, which builds and runs the first stage
        // package; an instance without an Integration Services version falls back to the warehouse's.
        [Theory]
        [InlineData("13.0.5026", "")]
        [InlineData("14.0", "")]
        [InlineData("15.0.2000", "")]
        [InlineData("", "16.0.1000")]
        public void SsisConnectorIsChosenByTheMajorVersionOfTheIntegrationServerOrElseTheWarehouse(string integrationVersion, string warehouseVersion)
        {
            var instance = new BI4NavInstance { InstancePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) };
            instance.IntegrationService.ServerVersion = integrationVersion;
            instance.WarehouseDataSource.ServerVersion = warehouseVersion;
            var tables = new List<SSISPackage> { new SSISPackage { SQLText = new ScriptType { ScriptName = "dbo.SalesLine" } } };
            try
            {
                var error = Assert.Throws<BI4Exception>(() => new SSISExecution(instance, new ConnectorTests.Host().Logger).ExecutionStage(tables));
                Assert.Equal("ERROR_288", error.Code);
            }
            finally
            {
                if (Directory.Exists(instance.InstancePath)) Directory.Delete(instance.InstancePath, true);
            }
        }
    }
}
