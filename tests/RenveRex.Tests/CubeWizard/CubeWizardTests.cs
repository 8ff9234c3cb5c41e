using System;
using System.IO;
using System.Linq;
using RenveRex.Common.ViewModel;
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;
using Xunit;

namespace RenveRex.Tests.CubeWizard
{
    /// <summary>
    /// The logic beneath the model wizard's dialogs: distinct count measure groups, the fact
    /// source preview, the linked cube files read before a deployment, and the deployed cubes and
    /// saved virtual cubes read into the wizard.
    /// </summary>
    public class CubeWizardTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RenveRexCubeWiz_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private MeasureGroupObject SalesFact()
        {
            var measureGroup = RenveRex.Tests.CustRepo.FactScriptsTests.SalesFact(folder, out var dataSource);
            var stage = measureGroup.FactObject.Stage.MainTable;
            stage.GetColumnByName("No_").Use = true;
            stage.GetColumnByName("Amount").Use = true;
            measureGroup.AddBaseMeasureObject(new MeasureObject(stage.GetColumnByName("Amount"), measureGroup));
            measureGroup.GenerateCubeDimensionCandidates(dataSource.AnalysisDatabaseObject.DimensionObjects);
            foreach (var dim in measureGroup.DimensionActionItemsFromField)
                dim.Select();
            measureGroup.FactObject.RebuildFact();
            return measureGroup;
        }

        [Fact]
        public void DistinctCountMeasureGroupJoinsTheCubeOnlyUnderAFreeName()
        {
            var measureGroup = SalesFact();
            var cube = measureGroup.ParentCubeObject;
            var vm = new DistinctCountMeasureGroupViewModel(cube) { Name = "Sales Line" };
            vm.AssociatedMeasureGroup = measureGroup;
            vm.Source = vm.Sources.First();

            Assert.False(vm.Apply());
            Assert.Empty(cube.DistinctCountMeasureGroups);

            vm.Name = "Items Sold";
            Assert.True(vm.Apply());
            var added = Assert.Single(cube.DistinctCountMeasureGroups);
            Assert.Equal("Items Sold", added.BI4Name);
            Assert.Same(measureGroup.DimensionActionItemsFromField.First(), added.Source);
        }

        [Fact]
        public void SuggestedTablesNeedARelationOnTheWholePrimaryKey()
        {
            var customer = new SourceTable(18, "Customer");
            var no = customer.AddSourceColumn(1, "No_", "Code", 20);
            var name = customer.AddSourceColumn(2, "Name", "Text", 100);
            customer.AddIndex(1).KeyColumns.Add(no);
            var salesHeader = new SourceTable(36, "Sales Header");
            var sellTo = salesHeader.AddSourceColumn(2, "Sell-to Customer No_", "Code", 20);

            var byName = new TableRelation<SourceTable, SourceColumn>(customer, JoinType.LeftOuter);
            byName.AddCondition(sellTo, name);
            salesHeader.TableRelations.Add(new SourceTableRelation(1, 0, byName));
            Assert.False(salesHeader.IsTableInTableRelationAndHasMatchingKeys(customer));

            var byNo = new TableRelation<SourceTable, SourceColumn>(customer, JoinType.LeftOuter);
            byNo.AddCondition(sellTo, no);
            salesHeader.TableRelations.Add(new SourceTableRelation(2, 0, byNo));
            Assert.True(salesHeader.IsTableInTableRelationAndHasMatchingKeys(customer));
        }

        [Fact]
        public void FactSourcePreviewShowsTheLoadProcedureOfTheFact()
        {
            var measureGroup = SalesFact();

            var vm = new FactSourcePreviewViewModel(measureGroup, InstanceTargetMode.Dwh, null);

            Assert.Contains("CREATE PROCEDURE", vm.Script);
            Assert.Contains(measureGroup.FactObject.DWHTableName, vm.Script);
        }

        [Fact]
        public void LinkedCubeFilesNameTheCubesTheyLink()
        {
            string setup = Path.Combine(folder, "0 Setup\\Virtual Cubes\\");
            Directory.CreateDirectory(setup);
            File.WriteAllText(Path.Combine(setup, "All Sales.txt"), "Sales\r\nService");

            var linked = new ManageCubeLinkedObject(folder);

            var link = Assert.Single(linked.CubeLinkObject);
            Assert.EndsWith("All Sales", link.CubeLinkObjectfileName);
            Assert.Equal(new[] { "Sales", "Service" }, link.CubeLinkObjectID);
        }

        [Fact]
        public void BeforeTheFirstDeployTheWizardWorksOnAnEmptyDatabaseNamedAfterTheAnalysisDatabase()
        {
            var instance = MultiDimInstance();
            var dataSource = new DataSource4Customization(instance, new NoDeployedCubesConnector(), null);

            Assert.True(dataSource.ReloadDataSources(new RenveRex.Model.WizardDataSource.WizardSourcesLoadInfo(), folder, folder));
            Assert.Equal("RenveRexCubes", dataSource.AnalysisDatabaseObject.AnalysisDatabase.Name);
        }

        [Fact]
        public void TheDeployedCubesAreListedWithTheWizardSources()
        {
            var instance = MultiDimInstance();
            var dataSource = new DataSource4Customization(instance, new DeployedCubesConnector(), null);

            dataSource.ReloadDataSources(new RenveRex.Model.WizardDataSource.WizardSourcesLoadInfo(), folder, folder);

            Assert.Equal("Sales", Assert.Single(dataSource.AnalysisDatabaseObject.GetAllCubesUsed()).BI4Name);
        }

        [Fact]
        public void SavedVirtualCubesAreReadBackWithTheWizardSources()
        {
            var instance = MultiDimInstance();
            var saved = new VirtualCubeObject(null, "All Sales");
            saved.AddLinkedCube("Sales");
            saved.AddLinkedCube("Service");
            RenveRex.Data.FileHelper.SaveVirtualCubeConfigurationFile(folder, saved);
            var dataSource = new DataSource4Customization(instance, new NoDeployedCubesConnector(), null);

            dataSource.ReloadDataSources(new RenveRex.Model.WizardDataSource.WizardSourcesLoadInfo(), folder, folder);

            var read = Assert.Single(dataSource.AnalysisDatabaseObject.VirtualCubes);
            Assert.Equal("All Sales", read.BI4Name);
            Assert.Equal(new[] { "Sales", "Service" }, read.LinkedCubes);
            Assert.True(read.IsAddedInParentCollection);
        }

        /// <summary>A multidimensional instance in the test folder, its warehouse and analysis database on this machine.</summary>
        private RenveRex.Model.Nav.BI4NavInstance MultiDimInstance()
        {
            return new RenveRex.Model.Nav.BI4NavInstance { Name = "Demo", Language = "1033", InstancePath = folder, InstanceTargetMode = InstanceTargetMode.Analysis_MultiDim,
                WarehouseDataSource = new DatabaseDataSource { ServerInstanceName = "localhost", DatabaseName = "RenveRexDWH" },
                AnalysisDataSource = new RenveRex.Model.AnalysisServices.AnalysisDatabaseDataSource { ServerInstanceName = "localhost", DatabaseName = "RenveRexCubes" } };
        }

        /// <summary>The program's connector on a server holding the instance's database with a cube.</summary>
        private class DeployedCubesConnector : RenveRex.SqlConnector.Connector, IConnector
        {
            public new RenveRex.Model.Interface.IAnalysisDatabaseConnectorCore GetAnalysisDatabaseConnector(RalreTo instance) => new DeployedCubes(instance);
        }

        private class DeployedCubes : RenveRex.SqlConnector.AnalysisDatabaseConnector
        {
            public DeployedCubes(RalreTo instance) : base(instance, null) { }

            public override bool ConnectToDatabase(string databaseName = "")
            {
                var database = new Microsoft.AnalysisServices.Database("RenveRexCubes");
                database.Cubes.Add("Sales");
                SetAnalysisDatabase(database);
                return true;
            }
        }

        /// <summary>The program's connector on a server that holds no database of the instance yet.</summary>
        private class NoDeployedCubesConnector : RenveRex.SqlConnector.Connector, IConnector
        {
            public new RenveRex.Model.Interface.IAnalysisDatabaseConnectorCore GetAnalysisDatabaseConnector(RalreTo instance) => new NoDeployedCubes(instance);
        }

        private class NoDeployedCubes : RenveRex.SqlConnector.AnalysisDatabaseConnector
        {
            public NoDeployedCubes(RalreTo instance) : base(instance, null) { }

            public override bool DatabaseExists(string databasename = "") => false;
        }
    }
}
