using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.General.External;
using RenveRex.Model.General.PBI;
using RenveRex.Service;
using RenveRex.Service.Deployment;
using RenveRex.SqlConnector;
using RenveRex.Tests.Updates;
using RenveRex.Utility.Exceptions;
using Xunit;

namespace RenveRex.Tests.Wizard
{
    /// <summary>
    /// The Deploy button of the datamart and external source wizards (#37, #39) builds the stage
    /// tables from the source's tables read back from the warehouse metadata, so the deploy reads
    /// them first, as the process does. The service is built without its constructor, as it needs
    /// IGlobal, which Mono cannot stand in for; the external deploy therefore stops at the setup
    /// registration that reads the instance, after its stage deploy.
    /// </summary>
    public class SourceDeployTests
    {
        [Fact]
        public void DeployReadsTheSourceTablesBackBeforeTheStageTablesAreMade()
        {
            var wizard = new Recorder<IWizardDataSources>();
            wizard.Answers["get_DataSource"] = new DataSource4Customization(new RalreTo(), null, null);
            var worker = new Recorder<IDeployStageWorker>();
            var service = (CustomizationService)FormatterServices.GetUninitializedObject(typeof(CustomizationService));
            typeof(CustomizationService).GetProperty("WizardDataSources", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, wizard.Instance);
            typeof(CustomizationService).GetProperty("DeployStageWorker", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, worker.Instance);
            var datamart = new PbiDatamartDataSource { DatamartId = 4 };
            var external = new ExternalDataSource { ExternalDataSourceId = 7 };

            service.DeployPbiDatamartSourceTables(datamart);
            Assert.Throws<NullReferenceException>(() => service.DeployExternalDataSourceTables(external));

            Assert.Equal(new object[] { datamart, external }, wizard.Calls.Where(c => c.MethodName.StartsWith("Reload")).Select(c => c.Args[0]));
            Assert.Equal(new[] { "DeployPbiDatamartSource", "DeployExternalDataSource" }, worker.Calls.Select(c => c.MethodName));
        }

        /// <summary>
        /// The datamart's tables are read back from the warehouse metadata (the Power BI datamart run
        /// and the wizards' Deploy) on a connection of the reader's own, which it opens first: a
        /// warehouse that does not answer gives the connector's error.
        /// </summary>
        [Fact]
        public void DatamartTablesAreReadBackOnAnOpenedWarehouseConnection()
        {
            var instance = new RalreTo { WarehouseDataSource = new DatabaseDataSource { ServerInstanceName = "localhost,1", DatabaseName = "RenveRexDWH" } };
            var sources = new DataSource4Customization(instance, new Connector(), null);

            var error = Assert.Throws<ConnectorException>(() => sources.ReloadPbiDatamartMetadataTables(new PbiDatamartDataSource { DatamartId = 4 }));
            Assert.Equal("ERROR_145", error.Code);
        }
    }
}
