/*
 * Every test works in its own folder: xUnit builds a new instance of the class for each test, the
 * Guid makes the name unique, and Dispose removes the folder afterwards. Most tests follow the
 * same steps. WizardSources loads an instance's wizard sources against an in-memory Analysis
 * Services Database, and AmountFact or FieldDimensionFact builds a custom fact on a cube.
 * FileHelper then saves its configuration or scripts into the folder, and a second WizardSources
 * call reloads from those files and the database. The two connector subclasses decide whether the
 * reload sees a deployed database or none.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
    /// source preview, the linked cube files read before a deployment, and the deployed cubes (with
    /// the custom and combined cubes saved for them, a fact's dimensions from fields) and saved
    /// virtual cubes read into the wizard, and the fact scripts Update fact saves and runs.
    /// </summary>
    public class CubeWizardTests : IDisposable
    {
        /// <summary>
        /// The path is only named here; the tests or the code they drive create the folder, which
        /// is why Dispose checks that it exists before deleting it recursively.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RenveRexCubeWiz_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// Builds on the shared sales fact. No_ and Amount are marked used and Amount becomes the
        /// base measure. Field dimension candidates are then generated against the database's
        /// dimensions and all are selected, and RebuildFact regenerates the fact from those
        /// choices.
        /// </summary>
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

            // Under the name "Sales Line", Apply returns false and leaves the cube's distinct
            // count collection empty; renamed to "Items Sold", the same view model applies and
            // adds exactly one group.
            Assert.False(vm.Apply());
            Assert.Empty(cube.DistinctCountMeasureGroups);

            vm.Name = "Items Sold";
            Assert.True(vm.Apply());
            var added = Assert.Single(cube.DistinctCountMeasureGroups);
            Assert.Equal("Items Sold", added.BI4Name);
            // The group's source is the first of vm.Sources, which is the very object of the
            // fact's first field dimension item.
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

            // Customer's primary key is index 1 on No_; this relation joins Sell-to Customer No_
            // to Name instead, so no key column is covered and the check returns false.
            var byName = new TableRelation<SourceTable, SourceColumn>(customer, JoinType.LeftOuter);
            byName.AddCondition(sellTo, name);
            salesHeader.TableRelations.Add(new SourceTableRelation(1, 0, byName));
            Assert.False(salesHeader.IsTableInTableRelationAndHasMatchingKeys(customer));

            // A second relation on No_ covers every key column, so the same check now returns true
            // even though the relation by name is still in the list.
            var byNo = new TableRelation<SourceTable, SourceColumn>(customer, JoinType.LeftOuter);
            byNo.AddCondition(sellTo, no);
            salesHeader.TableRelations.Add(new SourceTableRelation(2, 0, byNo));
            Assert.True(salesHeader.IsTableInTableRelationAndHasMatchingKeys(customer));
        }

        [Fact]
        public void FactSourcePreviewShowsTheLoadProcedureOfTheFact()
        {
            var measureGroup = SalesFact();

            // In Dwh mode with a null third argument, the preview script holds a CREATE PROCEDURE
            // and names the fact's warehouse table.
            var vm = new FactSourcePreviewViewModel(measureGroup, InstanceTargetMode.Dwh, null);

            Assert.Contains("CREATE PROCEDURE", vm.Script);
            Assert.Contains(measureGroup.FactObject.DWHTableName, vm.Script);
        }

        [Fact]
        public void LinkedCubeFilesNameTheCubesTheyLink()
        {
            // Linked cube definitions are text files under "0 Setup\Virtual Cubes". The file name
            // without .txt names the linked cube, and each CRLF-separated line names a cube it
            // links; here "All Sales" links Sales and Service.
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
            var instance = MultiDimInstance(folder);
            // The connector here reports that the analysis database does not exist;
            // ReloadDataSources must still succeed and name its empty database after the
            // instance's analysis DatabaseName, "RenveRexCubes".
            var dataSource = new DataSource4Customization(instance, new NoDeployedCubesConnector(), null);

            Assert.True(dataSource.ReloadDataSources(new RenveRex.Model.WizardDataSource.WizardSourcesLoadInfo(), folder, folder));
            Assert.Equal("RenveRexCubes", dataSource.AnalysisDatabaseObject.AnalysisDatabase.Name);
        }

        [Fact]
        public void TheDeployedCubesAreListedWithTheWizardSources()
        {
            // This Database object plays the deployed analysis database: the cubes added to it are
            // what the reload sees through DeployedCubes.
            var server = new Microsoft.AnalysisServices.Database("RenveRexCubes");
            server.Cubes.Add("Sales");

            var dataSource = WizardSources(folder, server);

            Assert.Equal("Sales", Assert.Single(dataSource.AnalysisDatabaseObject.GetAllCubesUsed()).BI4Name);
        }

        [Fact]
        public void ADeployedCustomCubeIsReadBackAsCustomWithItsFact()
        {
            var server = new Microsoft.AnalysisServices.Database("RenveRexCubes");
            var dataSource = WizardSources(folder, server);
            var cube = new CubeObject(dataSource.AnalysisDatabaseObject) { BI4Name = "Sales" };
            dataSource.AnalysisDatabaseObject.AddCubeObject(cube);
            AmountFact(dataSource, cube);
            cube.Rebuild();
            RenveRex.Data.FileHelper.SaveWizardCubeConfigurationFile(folder, cube);
            // A clone of the rebuilt cube's server object goes into the database beside its saved
            // configuration, so the reload reads it back as CustomCube. The measure group ID drops
            // the space of the fact's name: "Sales Line" becomes "SalesLine".
            server.Cubes.Add(cube.Cube.Clone());

            var read = (CubeObject)Assert.Single(WizardSources(folder, server).AnalysisDatabaseObject.GetAllCubesUsed());
            Assert.Equal(CustomizationType.CustomCube, read.CustomizationType);
            Assert.Equal("SalesLine", Assert.Single(read.Cube.MeasureGroups).ID);
        }

        [Fact]
        public void ACustomFactOnADeployedCubeIsScriptedAloneAndReadBackWithTheDeployedMeasureGroups()
        {
            var server = new Microsoft.AnalysisServices.Database("RenveRexCubes");
            // The database gets a data source view "RenveRex" with an empty schema, and Finance is
            // bound to it and given one deployed measure group, "GL Entry", with an Amount
            // measure.
            server.DataSourceViews.Add("RenveRex").Schema = new System.Data.DataSet();
            var finance = server.Cubes.Add("Finance");
            finance.Source = new Microsoft.AnalysisServices.DataSourceViewBinding("RenveRex");
            finance.MeasureGroups.Add("GL Entry").Measures.Add("Amount");
            var dataSource = WizardSources(folder, server);
            // Single takes Finance, read from the database, as the wizard's only cube, and the
            // custom fact is added to it.
            var cube = dataSource.AnalysisDatabaseObject.CubeObjects.Single();
            AmountFact(dataSource, cube);
            cube.Rebuild();
            RenveRex.Data.FileHelper.SaveWizardCubeConfigurationFile(folder, cube);
            RenveRex.Data.FileHelper.SaveWizardCubeScripts(folder, cube, InstanceTargetMode.Analysis_MultiDim);
            // The deployed Finance is replaced by a clone of the rebuilt cube, which now carries
            // both measure groups.
            server.Cubes.Remove("Finance");
            server.Cubes.Add(cube.Cube.Clone());

            // Finance's facts folder holds only the custom fact's SalesLine folder: the deployed
            // GL Entry measure group is not scripted.
            Assert.Equal(new[] { "SalesLine" }, Directory.GetDirectories(Path.Combine(RenveRex.Data.FileHelper.GetFolderByModuleType(InstanceFolderType.Facts, folder), "Finance")).Select(Path.GetFileName));
            var read = (CubeObject)Assert.Single(WizardSources(folder, server).AnalysisDatabaseObject.GetAllCubesToGenerate());
            Assert.Equal(CustomizationType.CombinedCube, read.CustomizationType);
            // On reload the cube is a CombinedCube with the deployed measure group first and the
            // custom one second, whose fact table keeps the name SalesLine.
            Assert.Equal(new[] { "GL Entry", "SalesLine" }, read.MeasureGroupObjects.Select(x => x.ID));
            Assert.Equal("SalesLine", read.MeasureGroupObjects[1].FactObject.DWHTableName);
        }

        [Fact]
        public void UpdateFactKeepsTheCreateTruncateAndLoadScriptsItSavesOnTheFact()
        {
            var dataSource = WizardSources(folder, new Microsoft.AnalysisServices.Database("RenveRexCubes"));
            var cube = new CubeObject(dataSource.AnalysisDatabaseObject) { BI4Name = "Sales" };
            dataSource.AnalysisDatabaseObject.AddCubeObject(cube);
            AmountFact(dataSource, cube);

            // Update fact's rebuild and save, whose scripts its warehouse step then runs.
            cube.Rebuild();
            // Scripts are saved for the multidimensional target. The fact's create and load
            // scripts then name the measure column [SalesLine_Amount], which is the fact ID, an
            // underscore and the column name. The truncate script names the fact's truncate
            // procedure.
            RenveRex.Data.FileHelper.SaveWizardCubeScripts(folder, cube, InstanceTargetMode.Analysis_MultiDim);

            var fact = cube.MeasureGroupObjects.Single().FactObject;
            var scripts = fact.FactScripts;
            Assert.Contains("[SalesLine_Amount]", scripts.CreateTable.Script);
            Assert.Contains(fact.GetTruncateProcedureNameQ(), scripts.Truncate.Script);
            Assert.Contains("[SalesLine_Amount]", scripts.Load.Script);
        }

        [Fact]
        public void ADimensionFromAFieldJoinsTheDatabaseAndIsReadBackWithItsFact()
        {
            var server = new Microsoft.AnalysisServices.Database("RenveRexCubes");
            var dataSource = WizardSources(folder, server);
            var dimension = FieldDimensionFact(dataSource);
            // The cube configuration and each wizard dimension used on the database are saved to
            // their own files before the reload.
            RenveRex.Data.FileHelper.SaveWizardCubeConfigurationFile(folder, dimension.Parent.ParentCubeObject);
            foreach (var saved in dataSource.AnalysisDatabaseObject.GetAllWizardDimensionObjectsUsedOnDb())
                RenveRex.Data.FileHelper.SaveWizardDimensionConfigurationFile(folder, saved);

            // The cube dimension refers to the very Dimension object held by its dimension object.
            Assert.Same(dimension.DimensionObject.Dimension, dimension.CubeDimension.Dimension);
            var read = WizardSources(folder, server).AnalysisDatabaseObject.CubeObjects.Single().MeasureGroupObjects.Single();
            // After the reload, the fact's single field dimension comes back marked Deploy.
            Assert.True(read.DimensionActionItemsFromField.Single().Deploy);
        }

        [Fact]
        public void ASavedDimensionFromAFieldIsReadBackWithItsAttributes()
        {
            var server = new Microsoft.AnalysisServices.Database("RenveRexCubes");
            var dimension = FieldDimensionFact(WizardSources(folder, server)).DimensionObject;
            RenveRex.Data.FileHelper.SaveWizardDimensionConfigurationFile(folder, dimension);

            // The reloaded dimension is found by its CustomDimFromField type. Its attribute IDs
            // must match in the same order, and its key attribute's warehouse name must be the
            // same.
            var read = WizardSources(folder, server).AnalysisDatabaseObject.DimensionObjects.Single(x => x.CustomizationType == CustomizationType.CustomDimFromField);
            Assert.NotEmpty(read.Dimension.Attributes);
            Assert.Equal(dimension.Dimension.Attributes.Cast<Microsoft.AnalysisServices.DimensionAttribute>().Select(x => x.ID),
                         read.Dimension.Attributes.Cast<Microsoft.AnalysisServices.DimensionAttribute>().Select(x => x.ID));
            Assert.Equal(dimension.GetKeyAttDwhName(), read.GetKeyAttDwhName());
        }

        [Fact]
        public void AReloadedDimensionFromAFieldWritesTheDimFileItWasSavedWith()
        {
            var server = new Microsoft.AnalysisServices.Database("RenveRexCubes");
            var dimension = FieldDimensionFact(WizardSources(folder, server)).DimensionObject;
            RenveRex.Data.FileHelper.SaveWizardDimensionConfigurationFile(folder, dimension);
            RenveRex.Data.FileHelper.SaveWizardDimensionScripts(folder, dimension, InstanceTargetMode.Analysis_MultiDim);
            // One .dim file lands in the Cubes folder; its text is kept so it can be compared with
            // what the reloaded and rebuilt dimension writes.
            string dimFile = Directory.GetFiles(RenveRex.Data.FileHelper.GetFolderByModuleType(InstanceFolderType.Cubes, folder), "*.dim").Single();
            string saved = File.ReadAllText(dimFile);

            // "Gener. All" after a reload: the dimension is rebuilt, then its .dim written again.
            var read = WizardSources(folder, server).AnalysisDatabaseObject.DimensionObjects.Single(x => x.CustomizationType == CustomizationType.CustomDimFromField);
            read.Rebuild();
            RenveRex.Data.FileHelper.SaveWizardDimensionScripts(folder, read, InstanceTargetMode.Analysis_MultiDim);

            Assert.Contains("<KeyColumns>", saved);
            // The saved text has KeyColumns, and rewriting after reload and Rebuild gives
            // identical text, so nothing the script writer uses is lost in the reload.
            Assert.Equal(saved, File.ReadAllText(dimFile));
        }

        [Fact]
        public void UpdateOfAFactAfterAReloadCreatesTheKeyOfItsDimensionFromAFieldWithItsType()
        {
            var server = new Microsoft.AnalysisServices.Database("RenveRexCubes");
            var dimension = FieldDimensionFact(WizardSources(folder, server));
            // Only the cube configuration and the field dimension's file are saved; the rebuild
            // then runs on a fresh load.
            RenveRex.Data.FileHelper.SaveWizardCubeConfigurationFile(folder, dimension.Parent.ParentCubeObject);
            RenveRex.Data.FileHelper.SaveWizardDimensionConfigurationFile(folder, dimension.DimensionObject);

            // Update fact's rebuild and script save in the next session.
            var cube = WizardSources(folder, server).AnalysisDatabaseObject.CubeObjects.Single();
            cube.Rebuild();
            RenveRex.Data.FileHelper.SaveWizardCubeScripts(folder, cube, InstanceTargetMode.Analysis_MultiDim);

            // The field dimension's key column in the fact table is the field name followed by ID,
            // so No_ becomes [No_ID], created as int NOT NULL.
            Assert.Contains("[No_ID] int NOT NULL", cube.MeasureGroupObjects.Single().FactObject.FactScripts.CreateTable.Script);
        }

        [Fact]
        public void UpdateOfAFactSavesItsDimensionFromAFieldForTheReload()
        {
            var server = new Microsoft.AnalysisServices.Database("RenveRexCubes");
            var dataSource = WizardSources(folder, server);
            var dimension = FieldDimensionFact(dataSource);
            RenveRex.Data.FileHelper.SaveWizardCubeConfigurationFile(folder, dimension.Parent.ParentCubeObject);
            // Recorder answers the interface's property getters by their accessor names, here
            // Instance and DataSource; the test passes null for the other services.
            var wizard = new RenveRex.Tests.Updates.Recorder<RenveRex.Data.Wizard.IWizardDataSources>();
            wizard.Answers["get_Instance"] = dataSource.Instance;
            wizard.Answers["get_DataSource"] = dataSource;
            var update = new RenveRex.Service.Customization.UpdateFactsService(null, null, null, null, null, wizard.Instance);

            // The part of Update's save (SaveScriptsAndConfigurations) that keeps the wizard dimensions; the rest
            // reads the instance through IGlobal, which Mono cannot load.
            typeof(RenveRex.Service.Customization.WizardUpdateServiceBase).GetMethod("SaveWizardDimensionsUsedOnCubes", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(update, null);

            // The test itself saved only the cube configuration, so the field dimension coming
            // back with Deploy set shows that SaveWizardDimensionsUsedOnCubes wrote the
            // dimension's file.
            var read = WizardSources(folder, server).AnalysisDatabaseObject.CubeObjects.Single().MeasureGroupObjects.Single();
            Assert.True(read.DimensionActionItemsFromField.Single().Deploy);
        }

        [Fact]
        public void SavedVirtualCubesAreReadBackWithTheWizardSources()
        {
            var instance = MultiDimInstance(folder);
            // A virtual cube with no parent object, linking Sales and Service, is saved to the
            // folder before any load.
            var saved = new VirtualCubeObject(null, "All Sales");
            saved.AddLinkedCube("Sales");
            saved.AddLinkedCube("Service");
            RenveRex.Data.FileHelper.SaveVirtualCubeConfigurationFile(folder, saved);
            var dataSource = new DataSource4Customization(instance, new NoDeployedCubesConnector(), null);

            dataSource.ReloadDataSources(new RenveRex.Model.WizardDataSource.WizardSourcesLoadInfo(), folder, folder);

            // The reloaded virtual cube keeps its name and its linked cubes in order, and reports
            // itself as added to its parent's collection.
            var read = Assert.Single(dataSource.AnalysisDatabaseObject.VirtualCubes);
            Assert.Equal("All Sales", read.BI4Name);
            Assert.Equal(new[] { "Sales", "Service" }, read.LinkedCubes);
            Assert.True(read.IsAddedInParentCollection);
        }

        /// <summary>A multidimensional instance in the folder, its warehouse and analysis database on this machine.</summary>
        private static RenveRex.Model.Nav.BI4NavInstance MultiDimInstance(string folder)
        {
            return new RenveRex.Model.Nav.BI4NavInstance { Name = "Demo", Language = "1033", InstancePath = folder, InstanceTargetMode = InstanceTargetMode.Analysis_MultiDim,
                WarehouseDataSource = new DatabaseDataSource { ServerInstanceName = "localhost", DatabaseName = "RenveRexDWH" },
                AnalysisDataSource = new RenveRex.Model.AnalysisServices.AnalysisDatabaseDataSource { ServerInstanceName = "localhost", DatabaseName = "RenveRexCubes" } };
        }

        /// <summary>
        /// The wizard sources of a multidimensional instance in the folder (its merged table "Sales Line":
        /// No_, Amount), read from the server's database given and the instance's wizard files.
        /// </summary>
        internal static DataSource4Customization WizardSources(string folder, Microsoft.AnalysisServices.Database server)
        {
            // The instance gets merged table 37, "Sales Line", with selected columns No_ (Code)
            // and Amount (Decimal). It is the only source table, as AmountFact relies on through
            // SourceTables.Single.
            var instance = MultiDimInstance(folder);
            var salesLine = new MergedTable(37) { TableNameStage = "Sales Line", TableNameSql = "Sales Line", IsSelected = true };
            salesLine.MergedColumns.Add(new MergedColumn { ColumnID = "6", ColumnNameStage = "No_", ColumnNameSQL = "No_", Type = "Code", IsSelected = true });
            salesLine.MergedColumns.Add(new MergedColumn { ColumnID = "29", ColumnNameStage = "Amount", ColumnNameSQL = "Amount", Type = "Decimal", IsSelected = true });
            instance.MergedTableCollection.Add(salesLine);
            // DeployedCubesConnector makes the reload see the given Database as the deployed
            // analysis database.
            var dataSource = new DataSource4Customization(instance, new DeployedCubesConnector(server), null);
            string wizardFolder = RenveRex.Data.FileHelper.GetFolderByModuleType(InstanceFolderType.WizardCubes, folder);
            // Both folder arguments are the instance's WizardCubes folder; the result of the
            // reload is not checked here.
            dataSource.ReloadDataSources(new RenveRex.Model.WizardDataSource.WizardSourcesLoadInfo(), wizardFolder, wizardFolder);
            return dataSource;
        }

        /// <summary>
        /// A custom cube "Sales" of the database with the fact "Sales Line", whose field No_ is taken as a
        /// dimension (a dimension made from a field), rebuilt: the fact's cube dimension of it.
        /// </summary>
        private static CubeDimensionObjectFromField FieldDimensionFact(DataSource4Customization dataSource)
        {
            var database = dataSource.AnalysisDatabaseObject;
            var cube = new CubeObject(database) { BI4Name = "Sales" };
            database.AddCubeObject(cube);
            AmountFact(dataSource, cube);
            var fact = cube.MeasureGroupObjects.Single();
            fact.FactObject.Stage.MainTable.GetColumnByName("No_").Use = true;
            fact.GenerateCubeDimensionCandidates(database.DimensionObjects);
            // Single relies on No_ being the only used field that yields a dimension candidate;
            // Select takes it, and Rebuild creates the cube dimension returned.
            var dimension = fact.DimensionActionItemsFromField.Single();
            dimension.Select();
            cube.Rebuild();
            return dimension;
        }

        /// <summary>A custom fact "Sales Line" of the cube, as the add-fact window adds it, with its Amount measure.</summary>
        private static void AmountFact(DataSource4Customization dataSource, CubeObject cube)
        {
            var measureGroup = new MeasureGroupObject(cube, CustomizationType.CustomFact) { BI4Name = "Sales Line" };
            cube.AddMeasureGroupObject(measureGroup);
            // Single throws unless the wizard sources hold exactly one source table, which
            // WizardSources provides.
            measureGroup.AddTableOnFact(dataSource.SourceTables.Single());
            var amount = measureGroup.FactObject.Stage.MainTable.GetColumnByName("Amount");
            amount.Use = true;
            measureGroup.AddBaseMeasureObject(new MeasureObject(amount, measureGroup));
        }

        /// <summary>The program's connector on a server holding the instance's database given.</summary>
        private class DeployedCubesConnector : RenveRex.SqlConnector.Connector, IConnector
        {
            private readonly Microsoft.AnalysisServices.Database server;

            public DeployedCubesConnector(Microsoft.AnalysisServices.Database server) { this.server = server; }

            /// <summary>
            /// This method hides Connector's with new. Because the class lists IConnector again,
            /// calls through IConnector map here and get a DeployedCubes over the given database,
            /// while calls through a Connector reference still reach the base.
            /// </summary>
            public new RenveRex.Model.Interface.IAnalysisDatabaseConnectorCore GetAnalysisDatabaseConnector(RalreTo instance) => new DeployedCubes(instance, server);
        }

        private class DeployedCubes : RenveRex.SqlConnector.AnalysisDatabaseConnector
        {
            private readonly Microsoft.AnalysisServices.Database server;

            public DeployedCubes(RalreTo instance, Microsoft.AnalysisServices.Database server) : base(instance, null) { this.server = server; }

            /// <summary>
            /// No server is contacted: the name is ignored, the given Database is set as the
            /// analysis database, and success is reported.
            /// </summary>
            public override bool ConnectToDatabase(string databaseName = "")
            {
                SetAnalysisDatabase(server);
                return true;
            }
        }

        /// <summary>The program's connector on a server that holds no database of the instance yet.</summary>
        private class NoDeployedCubesConnector : RenveRex.SqlConnector.Connector, IConnector
        {
            /// <summary>
            /// The same interface mapping as in DeployedCubesConnector applies, and it hands out
            /// NoDeployedCubes.
            /// </summary>
            public new RenveRex.Model.Interface.IAnalysisDatabaseConnectorCore GetAnalysisDatabaseConnector(RalreTo instance) => new NoDeployedCubes(instance);
        }

        private class NoDeployedCubes : RenveRex.SqlConnector.AnalysisDatabaseConnector
        {
            public NoDeployedCubes(RalreTo instance) : base(instance, null) { }

            /// <summary>
            /// Every existence check answers false, so the reload goes on as if no analysis
            /// database had been deployed.
            /// </summary>
            public override bool DatabaseExists(string databasename = "") => false;
        }
    }
}
