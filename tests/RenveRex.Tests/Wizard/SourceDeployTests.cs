using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization;
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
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
    /// The Deploy button of the Power BI datamart wizard builds the stage tables from the source's
    /// tables, which it first reads back from the warehouse metadata, as the process does. The service
    /// is built without its constructor, as it needs IGlobal, which Mono cannot load. (The external
    /// source wizard's Deploy goes on to register the source through the instance, that is IGlobal.)
    /// </summary>
    public class SourceDeployTests
    {
        // The wizard's source list, which the reload fills as the warehouse metadata would.
        private class ReloadingWizard : Recorder<IWizardDataSources>
        {
            public readonly DataSource4Customization Source = new DataSource4Customization(new RalreTo(), null, null);

            public ReloadingWizard() { Answers["get_DataSource"] = Source; }

            public override IMessage Invoke(IMessage msg)
            {
                if (((IMethodCallMessage)msg).MethodName == "ReloadPbiDatamartSourceTables")
                {
                    var sales = new SourcePbiDatamartTable("Sales", "pbi", 4);
                    sales.AddSourcePbiDatamartColumn("Amount", "decimal(32,16)");
                    Source.PbiDatamartTables.Add(sales);
                    Source.PbiDatamartTables.Add(new SourcePbiDatamartTable("Budget", "pbi", 5));
                }
                return base.Invoke(msg);
            }
        }

        [Fact]
        public void DeployMakesTheStageTablesOfTheDatamartTablesItReadsBack()
        {
            var wizard = new ReloadingWizard();
            var worker = new Recorder<IDeployStageWorker>();
            var service = (CustomizationService)FormatterServices.GetUninitializedObject(typeof(CustomizationService));
            typeof(CustomizationService).GetProperty("WizardDataSources", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, wizard.Instance);
            typeof(CustomizationService).GetProperty("DeployStageWorker", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, worker.Instance);
            var datamart = new PbiDatamartDataSource { DatamartId = 4, StagingSchemaName = "pbi" };

            service.DeployPbiDatamartSourceTables(datamart);

            var deploy = Assert.Single(worker.Calls);
            Assert.Equal("DeployPbiDatamartSource", deploy.MethodName);
            Assert.Same(datamart, deploy.Args[0]);
            var table = Assert.Single((List<string[]>)deploy.Args[1]);
            Assert.Equal("[pbi].[Sales]", table[0]);
            Assert.Contains("CREATE TABLE [pbi].[Sales]", table[1]);
            Assert.Contains("[Amount] decimal(32,16)", table[1]);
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
