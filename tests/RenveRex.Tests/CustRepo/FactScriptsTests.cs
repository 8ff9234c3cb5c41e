/*
 * Each test builds a "Sales Line" fact through SalesFact in its own temporary instance folder and
 * then checks the SQL scripts and schema generated from it. The first two tests mark stage columns
 * as used, make Amount a measure, and select the dimension candidates built from the fields. One
 * test rebuilds only the fact and reads its scripts; the other rebuilds every cube and also checks
 * the data source view. The third test empties the data source's source tables before reloading
 * the fact, which stops the reload with an error. Dispose removes the folder afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.Nav;
using RenveRex.Model.WizardDataSource;
using Xunit;

namespace RenveRex.Tests.CustRepo
{
    /// <summary>
    /// The warehouse scripts of a wizard fact, built from the customization repository: a measure
    /// group over a source table, with a measure and two dimensions from fields.
    /// </summary>
    public class FactScriptsTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name gives each test instance its own folder, since xUnit creates a new
        /// instance for every test, so script searches never see another test's files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RenveRexFact_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The recursive delete also removes the Facts folder and the scripts written into it.
            // The Exists check covers a test that created nothing on disk.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// A "Sales Line" fact of cube "Sales" over a source table of that name, in the instance folder given.
        /// </summary>
        internal static MeasureGroupObject SalesFact(string folder, out DataSource4Customization dataSource)
        {
            // The temporary folder becomes the instance path, so the wizard data and the generated
            // scripts land in it.
            var instance = new BI4NavInstance { Name = "Demo", InstancePath = folder, InstanceTargetMode = InstanceTargetMode.Dwh };
            dataSource = new DataSource4Customization(instance, null, null);
            // This must run before the cube is created, because the CubeObject constructor and
            // AddCubeObject below both read AnalysisDatabaseObject.
            dataSource.RefreshAnalysisDatabaseObject();
            dataSource.ReloadDataSourcesDwhOnly(new WizardSourcesLoadInfo(), Path.Combine(folder, "Wizard"), new List<object>());
            var cube = new CubeObject(dataSource.AnalysisDatabaseObject) { BI4Name = "Sales" };
            var measureGroup = new MeasureGroupObject(cube) { BI4Name = "Sales Line" };
            dataSource.AnalysisDatabaseObject.AddCubeObject(cube);
            cube.AddMeasureGroupObject(measureGroup);

            // The numbers are the table and field ids. Amount is the only Decimal field and is
            // given length 0, while the Code fields carry lengths of 20 or 10.
            var salesLine = new SourceTable(37, "Sales Line");
            salesLine.AddSourceColumn(1, "Document No_", "Code", 20);
            salesLine.AddSourceColumn(6, "No_", "Code", 20);
            salesLine.AddSourceColumn(7, "Location Code", "Code", 10);
            salesLine.AddSourceColumn(29, "Amount", "Decimal", 0);
            dataSource.SourceTables.Add(salesLine);
            // The table is added to dataSource.SourceTables before it is put on the fact.
            // ReloadedFactWithoutItsMainSourceTableStops shows that a fact whose main table is
            // missing from that list cannot be reloaded.
            measureGroup.AddTableOnFact(salesLine);
            return measureGroup;
        }

        [Fact]
        public void FactWithTwoDimensionsGetsTheirKeysAndJoins()
        {
            // Only these three columns are used. Document No_ stays unused.
            var measureGroup = SalesFact(folder, out var dataSource);
            var stage = measureGroup.FactObject.Stage.MainTable;
            foreach (var field in new[] { "No_", "Location Code", "Amount" })
                stage.GetColumnByName(field).Use = true;
            measureGroup.AddBaseMeasureObject(new MeasureObject(stage.GetColumnByName("Amount"), measureGroup));
            // Amount is the measure, and the test later expects exactly two field dimension items.
            // Both are selected before the rebuild.
            measureGroup.GenerateCubeDimensionCandidates(dataSource.AnalysisDatabaseObject.DimensionObjects);
            foreach (var dim in measureGroup.DimensionActionItemsFromField)
                dim.Select();

            // The rebuild comes before script generation, so the scripts reflect the columns,
            // measure and dimensions chosen above.
            measureGroup.FactObject.RebuildFact();
            measureGroup.FactObject.FactScripts.GenerateAndSaveScripts(Directory.CreateDirectory(Path.Combine(folder, "Facts")).FullName);

            // The script files are told apart by their leading character: "1" for the create
            // script and "3" for the load script. Single requires exactly one file of each.
            string create = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "Facts"), "1*").Single());
            string load = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "Facts"), "3*").Single());
            // The Decimal field becomes decimal(32,16), named after the table with its space
            // removed, an underscore, then the field name.
            Assert.Contains("[SalesLine_Amount] decimal(32,16)", create);
            Assert.Equal(2, measureGroup.DimensionActionItemsFromField.Count);
            foreach (var dim in measureGroup.DimensionActionItemsFromField)
            {
                // Each selected dimension needs a non-null int key column on the fact. The load
                // script fills that column by joining the dimension's table in the dim schema.
                Assert.Contains("[" + dim.ColumnOnFactName + "] int NOT NULL", create);
                Assert.Contains("LEFT OUTER JOIN dim.[" + dim.DimensionObject.DwhDimensionObject.DWHTableName + "]", load);
                Assert.Contains("AS [" + dim.ColumnOnFactName + "]", load);
            }
        }

        [Fact]
        public void RebuiltCubeScriptsItsFactsColumnsAndReadsTheFactTableInTheDataSourceView()
        {
            var measureGroup = SalesFact(folder, out var dataSource);
            var stage = measureGroup.FactObject.Stage.MainTable;
            stage.GetColumnByName("No_").Use = true;
            stage.GetColumnByName("Amount").Use = true;
            measureGroup.AddBaseMeasureObject(new MeasureObject(stage.GetColumnByName("Amount"), measureGroup));
            measureGroup.GenerateCubeDimensionCandidates(dataSource.AnalysisDatabaseObject.DimensionObjects);
            var dimension = measureGroup.DimensionActionItemsFromField.Single();
            dimension.Select();

            // Here every cube of the database is rebuilt, rather than just this fact.
            dataSource.AnalysisDatabaseObject.RebuildAllCubes();
            FileHelper.SaveWizardCubeScripts(folder, measureGroup.ParentCubeObject, InstanceTargetMode.Dwh);

            // SaveWizardCubeScripts places the scripts below the folder, so the search covers all
            // subdirectories and only .sql files.
            string create = File.ReadAllText(Directory.GetFiles(folder, "1*.sql", SearchOption.AllDirectories).Single());
            Assert.Contains("[SalesLine_Amount] decimal(32,16)", create);
            Assert.Contains("[" + dimension.ColumnOnFactName + "] int NOT NULL", create);
            Assert.True(measureGroup.ParentCubeObject.Cube.DataSourceView.Schema.Tables.Contains("fact_SalesLine"));
        }

        [Fact]
        public void ReloadedFactWithoutItsMainSourceTableStops()
        {
            var measureGroup = SalesFact(folder, out var dataSource);
            // Removing every source table leaves the fact's main table "Sales Line" with nothing
            // to match when it is reloaded.
            dataSource.SourceTables.Clear();

            // The reload raises a NullReferenceException with its own message. It first records
            // the one missing table in RemovedSourceTables.
            var error = Assert.Throws<NullReferenceException>(() => measureGroup.FactObject.SetStageTableObjectsAfterDeserialization());
            Assert.Equal("Missing source for main fact table!", error.Message);
            Assert.Single(measureGroup.FactObject.RemovedSourceTables);
        }
    }
}
