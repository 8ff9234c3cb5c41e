/*
 * Saves wizard dimension and cube configuration files into a per-test temporary instance folder,
 * reloads them through DataSource4Customization, and deletes them again. The reload gets its
 * analysis database from one of two connector subclasses declared below: one hands over an empty
 * in-memory database as if deployed, the other reports that no database exists. A shared
 * WizardSourcesLoadInfo decides whether a later reload keeps the loaded objects or reads the files
 * again. xUnit builds a new class instance for each test and calls Dispose after it, so no two
 * tests share a folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AnalysisServices.Tabular;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.AnalysisServices;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.CustomizationModuleRepository.Tabular.Partitions;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface;
using RenveRex.Model.Nav;
using RenveRex.Model.WizardDataSource;
using RenveRex.SqlConnector;
using Xunit;

namespace RenveRex.Tests.Tabular
{
    /// <summary>
    /// The wizard's configuration files of a tabular instance: saved under the names the
    /// installation and help generator look for (.bi4tabCube, .bi4tabDim) and reloaded from them,
    /// with the partitions wizard's settings (.bi4partitions).
    /// </summary>
    public class TabularWizardFilesTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format (32 hex digits, no hyphens) gives each test instance its own
        /// folder, so files left by one test never show up in another's directory listing.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RenveRexTabWiz_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs after every test; the recursive delete removes the wizard subfolder and all files
        /// the test saved.
        /// </summary>
        public void Dispose()
        {
            // The folder only exists once a save has created it, so a test that fails before
            // saving would otherwise throw here.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void TabularCubeAndDimensionFilesAreSavedReloadedAndDeletedUnderTheTabularExtensions()
        {
            var instance = new BI4NavInstance { Name = "Demo", Language = "1033", InstancePath = folder, InstanceTargetMode = InstanceTargetMode.Analysis_Tabular,
                WarehouseDataSource = new DatabaseDataSource { ServerInstanceName = "localhost", DatabaseName = "RenveRexDWH" } };
            // The objects are built on a repository with no connector; they are only serialized,
            // never applied to a model.
            var database = TabularRepositoryTests.Database();
            var dim = new TabularDimensionObject(database, CustObjType.BI4DimFromTable, database.CustomizationDataSource.AvailableLanguages, true) { BI4Name = "Customer" };
            dim.AddDimensionTable(TabularRepositoryTests.Customer(), null);
            var cube = new TabularCubeObject(database, database.CustomizationDataSource.AvailableLanguages) { BI4Name = "Sales" };

            // The dimension save takes the target mode and the cube save does not; with
            // Analysis_Tabular both files get the tabular extensions checked below.
            FileHelper.SaveWizardDimensionConfigurationFile(instance.InstancePath, dim, instance.InstanceTargetMode);
            FileHelper.SaveWizardCubeConfigurationFile(instance.InstancePath, cube);

            // Both files land in the single folder for InstanceFolderType.WizardCubes, dimensions
            // included.
            string wizardFolder = FileHelper.GetFolderByModuleType(InstanceFolderType.WizardCubes, folder);
            // Directory.GetFiles gives no fixed order, so the names are sorted before comparing.
            Assert.Equal(new[] { "Customer.bi4tabDim", "Sales.bi4tabCube" },
                Directory.GetFiles(wizardFolder).Select(Path.GetFileName).OrderBy(x => x));

            // DeployedModelConnector makes the reload find the empty "Demo" database instead of
            // contacting a server.
            var reloaded = new DataSource4Customization(instance, new DeployedModelConnector(), null);
            reloaded.RefreshAnalysisDatabaseObject();
            // The same folder is passed for both folder arguments, and the empty table list adds
            // no tables of its own.
            Assert.True(reloaded.ReloadDataSourcesTabular(new WizardSourcesLoadInfo(), wizardFolder, wizardFolder, new List<Table>()));
            Assert.Equal("Customer", reloaded.TabularDatabaseObject.DimensionObjects.Single().BI4Name);
            Assert.Equal("Sales", reloaded.TabularDatabaseObject.CubeObjects.Single().BI4Name);

            // Deletion is by the id from GenerateNamedObjectId, not by file name; the empty folder
            // afterwards shows that this id resolves to the very files the saves wrote.
            FileHelper.DeleteWizardCubeConfigurationFile(instance.InstancePath, cube.GenerateNamedObjectId(), instance.InstanceTargetMode);
            FileHelper.DeleteWizardDimensionConfigurationFile(instance.InstancePath, dim.GenerateNamedObjectId(), instance.InstanceTargetMode);
            Assert.Empty(Directory.GetFiles(wizardFolder));
        }

        [Fact]
        public void TabularWizardFilesReloadOnAnEmptyDatabaseNamedAfterTheAnalysisDatabaseWhenNoneIsDeployed()
        {
            var instance = TabularInstance();
            var database = TabularRepositoryTests.Database();
            var dim = new TabularDimensionObject(database, CustObjType.BI4DimFromTable, database.CustomizationDataSource.AvailableLanguages, true) { BI4Name = "Customer" };
            dim.AddDimensionTable(TabularRepositoryTests.Customer(), null);
            FileHelper.SaveWizardDimensionConfigurationFile(instance.InstancePath, dim, instance.InstanceTargetMode);
            FileHelper.SaveWizardCubeConfigurationFile(instance.InstancePath, new TabularCubeObject(database, database.CustomizationDataSource.AvailableLanguages) { BI4Name = "Sales" });
            string wizardFolder = FileHelper.GetFolderByModuleType(InstanceFolderType.WizardCubes, folder);

            // With no deployed database the reload must build its own, and the next assertion
            // shows which name it picks.
            var reloaded = new DataSource4Customization(instance, new NoDeployedModelConnector(), null);
            reloaded.RefreshAnalysisDatabaseObject();
            Assert.True(reloaded.ReloadDataSourcesTabular(new WizardSourcesLoadInfo(), wizardFolder, wizardFolder, new List<Table>()));
            // The name is the AnalysisDataSource's DatabaseName, not the instance name "Demo".
            Assert.Equal("RenveRexTabular", reloaded.TabularDatabaseObject.TabularDatabase.Name);
            Assert.Equal("Customer", reloaded.TabularDatabaseObject.DimensionObjects.Single().BI4Name);
            Assert.Equal("Sales", reloaded.TabularDatabaseObject.CubeObjects.Single().BI4Name);
        }

        // A customise wizard opened again in the session keeps the cubes loaded while the load flags say
        // so; once the flags are cleared, the reload reads the saved cubes into a new database.
        [Fact]
        public void AReloadWhileLoadedKeepsTheWizardCubesAndAFullReloadReadsThemAnew()
        {
            var instance = TabularInstance();
            var database = TabularRepositoryTests.Database();
            FileHelper.SaveWizardCubeConfigurationFile(instance.InstancePath, new TabularCubeObject(database, database.CustomizationDataSource.AvailableLanguages) { BI4Name = "Sales" });
            string wizardFolder = FileHelper.GetFolderByModuleType(InstanceFolderType.WizardCubes, folder);
            var loadInfo = new WizardSourcesLoadInfo();
            // No RefreshAnalysisDatabaseObject call is made here; the first reload works without
            // it.
            var dataSource = new DataSource4Customization(instance, new NoDeployedModelConnector(), null);

            dataSource.ReloadDataSourcesTabular(loadInfo, wizardFolder, wizardFolder, new List<Table>());
            var cube = dataSource.TabularDatabaseObject.CubeObjects.Single();
            // Same loadInfo as the first reload, which marked the sources as loaded, so the cube
            // object must survive unchanged.
            dataSource.ReloadDataSourcesTabular(loadInfo, wizardFolder, wizardFolder, new List<Table>());
            Assert.Same(cube, dataSource.TabularDatabaseObject.CubeObjects.Single());

            // Clearing the flags is the only change before the third reload, so the new cube
            // object is due to the flags alone.
            loadInfo.SetLoadedFalse();
            dataSource.ReloadDataSourcesTabular(loadInfo, wizardFolder, wizardFolder, new List<Table>());
            Assert.NotSame(cube, dataSource.TabularDatabaseObject.CubeObjects.Single());
        }

        // The partitions wizard's saved settings are read with the wizard sources, once: settings the
        // wizard has since added to the list stay for the model generation.
        [Fact]
        public void SavedPartitionsAreLoadedWithTheWizardSourcesAndTheWizardsOnesStayInTheList()
        {
            var instance = TabularInstance();
            var sales = new TabularCubePartition { Id = "Sales", Name = "Sales" };
            // Parent points back to the cube partition so the fact partition is saved and read
            // back as its child.
            sales.FactPartitions.Add(new TabularFactTablePartition { Id = "SalesLine", Name = "Sales Line", Parent = sales, IsActive = true, DateColumnName = "DateID" });
            FileHelper.SerializeWizardCubePartitionsConfiguration(instance.InstancePath, sales);
            string wizardFolder = FileHelper.GetFolderByModuleType(InstanceFolderType.WizardCubes, folder);
            var loadInfo = new WizardSourcesLoadInfo();
            var dataSource = new DataSource4Customization(instance, new NoDeployedModelConnector(), null);

            dataSource.ReloadDataSourcesTabular(loadInfo, wizardFolder, wizardFolder, new List<Table>());
            var fact = dataSource.TabularCubePartitions.Single(x => x.Id == "Sales").FactPartitions.Single();
            Assert.True(fact.IsActive);
            Assert.Equal("DateID", fact.DateColumnName);

            // Added after the first reload, as the partitions wizard would add one.
            var purchase = new TabularCubePartition { Id = "Purchase", Name = "Purchase" };
            dataSource.TabularCubePartitions.Add(purchase);
            // With loadInfo still marked loaded, the saved file is not read again, so the added
            // Purchase entry is not overwritten.
            dataSource.ReloadDataSourcesTabular(loadInfo, wizardFolder, wizardFolder, new List<Table>());
            Assert.Contains(purchase, dataSource.TabularCubePartitions);
        }

        /// <summary>A tabular instance in the test folder, its warehouse and analysis database on this machine.</summary>
        private BI4NavInstance TabularInstance()
        {
            // Unlike the first test's instance, this one also names an analysis database; its
            // DatabaseName is what an empty database gets when none is deployed.
            return new BI4NavInstance { Name = "Demo", Language = "1033", InstancePath = folder, InstanceTargetMode = InstanceTargetMode.Analysis_Tabular,
                WarehouseDataSource = new DatabaseDataSource { ServerInstanceName = "localhost", DatabaseName = "RenveRexDWH" },
                AnalysisDataSource = new AnalysisDatabaseDataSource { ServerInstanceName = "localhost", DatabaseName = "RenveRexTabular" } };
        }

        /// <summary>The program's connector, with an empty deployed tabular database (no Analysis Services server runs here).</summary>
        private class DeployedModelConnector : Connector, IConnector
        {
            /// <summary>
            /// The method hides the base one with new, and because the class lists IConnector
            /// again, calls through the interface reach this method rather than Connector's.
            /// </summary>
            public new IAnalysisDatabaseConnectorCore GetAnalysisDatabaseConnector(RalreTo instance) => new DeployedModel(instance);
        }

        /// <summary>
        /// Ignores the requested name and installs an empty in-memory Database called "Demo", then
        /// reports success, so callers go on as if connected.
        /// </summary>
        private class DeployedModel : TabularDatabaseConnector
        {
            public DeployedModel(RalreTo instance) : base(instance, null) { }

            public override bool ConnectToDatabase(string databaseName = "")
            {
                SetAnalysisDatabase(new Database("Demo"));
                return true;
            }
        }

        /// <summary>The program's connector on a server that holds no database of the instance yet (the first wizard use before any deploy).</summary>
        private class NoDeployedModelConnector : Connector, IConnector
        {
            /// <summary>
            /// Hidden and re-mapped to IConnector the same way as DeployedModelConnector's method.
            /// </summary>
            public new IAnalysisDatabaseConnectorCore GetAnalysisDatabaseConnector(RalreTo instance) => new NoDeployedModel(instance);
        }

        private class NoDeployedModel : TabularDatabaseConnector
        {
            public NoDeployedModel(RalreTo instance) : base(instance, null) { }

            /// <summary>
            /// Always false, so the reload takes its path for a server without the instance's
            /// database.
            /// </summary>
            public override bool DatabaseExists(string databasename = "") => false;
        }
    }
}
