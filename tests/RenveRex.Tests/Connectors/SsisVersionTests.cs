using System;
using System.Reflection;
using RenveRex.Model.Nav;
using RenveRex.SSIS.Service;
using RenveRex.Tests.Updates;
using RenveRex.Utility.LoggerService;
using Xunit;

namespace RenveRex.Tests.Connectors
{
    public class SsisVersionTests
    {
        // Each SSIS run first sets up the SSIS connector of the Integration Services server's major version
        // (SQL Server 2016 to 2022); an instance without that version falls back to the warehouse's.
        [Theory]
        [InlineData("13.0.5026", "", typeof(RenveRex.SSIS2016.SSIS2016))]
        [InlineData("14.0", "", typeof(RenveRex.SSIS2017.SSIS2017))]
        [InlineData("15.0.2000", "", typeof(RenveRex.SSIS2019.SSIS2019))]
        [InlineData("", "16.0.1000", typeof(RenveRex.SSIS2022.SSIS2022))]
        public void SsisConnectorIsChosenByTheMajorVersionOfTheIntegrationServerOrElseTheWarehouse(string integrationVersion, string warehouseVersion, Type connector)
        {
            var instance = new BI4NavInstance();
            instance.IntegrationService.ServerVersion = integrationVersion;
            instance.WarehouseDataSource.ServerVersion = warehouseVersion;
            var execution = new SSISExecution(instance, new Recorder<ILoggerService>().Instance);

            typeof(SSISExecution).GetMethod("SetSSISConnector", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(execution, null);

            object chosen = typeof(SSISExecution).GetProperty("ssisBase", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(execution);
            Assert.IsType(connector, chosen);
        }
    }
}
