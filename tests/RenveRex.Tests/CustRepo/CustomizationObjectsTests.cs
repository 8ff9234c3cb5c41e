/*
 * Builds stage tables from source and framework tables, then measures, dimensions and virtual
 * cubes from the repository model, and checks naming, table order, the columns kept, hierarchies,
 * removed attributes and a saved configuration read back. Each test makes its own Stage and
 * objects, so no state passes between tests.
 */
using System.Collections.Generic;
using System.Linq;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.Enums;
using Xunit;

namespace RenveRex.Tests.CustRepo
{
    /// <summary>
    /// Stage tables, measures and virtual cubes of the customization repository, built without a wizard.
    /// </summary>
    public class CustomizationObjectsTests
    {
        [Fact]
        public void MeasureFromAStageColumnWithoutMeasureGroupIsNamedFromTheColumn()
        {
            var salesLine = new SourceTable(37, "Sales Line");
            salesLine.AddSourceColumn(29, "Amount", "Decimal", 0);
            var stage = new Stage();
            // AddTableToStage returns a stage table here, and its column is looked up by the
            // source column's name.
            var amount = stage.AddTableToStage(salesLine, DwhObjectType.Fact, "32,16").GetColumnByName("Amount");

            var measure = new MeasureObject(amount);

            // Only the text after the last underscore is checked, so any prefix the measure name
            // carries is allowed.
            Assert.Equal("Amount", measure.BI4Name.Split('_').Last());
        }

        [Fact]
        public void MovingTheSecondTableUpKeepsTheMainTableFirst()
        {
            var stage = new Stage();
            var main = stage.AddTableToStage(new SourceTable(37, "Sales Line"), DwhObjectType.Fact, "32,16");
            // Both tables are added as facts; the first one added is the main table.
            var item = stage.AddTableToStage(new SourceTable(27, "Item"), DwhObjectType.Fact, "32,16");

            // Moving the second table up is refused (false), because it would displace the main
            // table from index 0.
            Assert.False(stage.MoveTableUp(item));
            Assert.Same(main, stage.Tables[0]);
        }

        [Fact]
        public void StageTableFromAFrameworkColumnTakesTheTablesSystemColumns()
        {
            var table = new SourceFrameworkTable("LedgerEntryDimension", SourceType.Framework_Help);
            var value = table.AddFrameworkSourceColumn("DimensionValueID", "int", false);
            table.AddFrameworkSourceColumn("CompanyID", "smallint", false);
            table.AddFrameworkSourceColumn("DataSourceID", "tinyint", false);

            // Given one framework column, AddTableToStage returns a stage column whose Parent
            // holds every column of the framework table, in the order they were added, not just
            // the column passed.
            var column = new Stage().AddTableToStage(value, DwhObjectType.Dim, "32,16");

            Assert.Equal(new[] { "DimensionValueID", "CompanyID", "DataSourceID" }, column.Parent.Columns.Select(x => x.Name));
        }

        [Fact]
        public void FrameworkFactTableKeepsTheColumnsAfterOneWithoutDataType()
        {
            var table = new SourceFrameworkTable("DocumentDimension", SourceType.Framework_Help);
            table.AddFrameworkSourceColumn("Amount", "decimal(38,20)", false);
            // This column has a null data type; the assertion below shows that it and the column
            // after it are still staged.
            table.AddFrameworkSourceColumn("Code", null, true);
            table.AddFrameworkSourceColumn("No", "nvarchar(20)", false);

            var stageTable = new Stage().AddTableToStage(table, DwhObjectType.Fact, "32,16");

            Assert.Equal(new[] { "Amount", "Code", "No" }, stageTable.Columns.Select(x => x.Name));
        }

        [Fact]
        public void DimensionFromAFieldTakesANewHierarchy()
        {
            var customer = new SourceTable(18, "Customer");
            customer.AddSourceColumn(21, "Customer Posting Group", "Code", 20);
            var postingGroup = new Stage().AddTableToStage(customer, DwhObjectType.Dim, "32,16").GetColumnByName("Customer Posting Group");
            var database = new CustomizationAnalysisDatabase(new DataSource4Customization(new RalreTo(), null, null));
            // The language list holds one LCID, 1033, and the field's stage column is passed as
            // the dimension's source.
            var dimension = new DimensionObject(database, CustomizationType.CustomDimFromField, new List<int> { 1033 }, "CustomerPostingGroup", postingGroup);

            dimension.AddDimensionHierarchyObject(new DimensionHierarchyObject(dimension));

            // One hierarchy added leaves exactly one, so the constructor of a dimension from a
            // field adds none itself.
            Assert.Single(dimension.DimensionHierarchies);
        }

        [Fact]
        public void RemovingAStandardAttributeKeepsTheCustomIndexColumns()
        {
            var customer = new SourceTable(18, "Customer");
            customer.AddSourceColumn(1, "No.", "Code", 20);
            var no = new Stage().AddTableToStage(customer, DwhObjectType.Dim, "32,16").GetColumnByName("No.");
            var dimension = new DimensionObject(new CustomizationAnalysisDatabase(new DataSource4Customization(new RalreTo(), null, null)), CustomizationType.CustomDimFromTable, new List<int> { 1033 });
            ((DwhDimensionSingleTableObject)dimension.DwhDimensionObject).CustomIndexColumns.Add(no);

            // The removed attribute, City, is not linked to the index column No., so that custom
            // index column must stay.
            dimension.RemoveDimensionAttributeObject(new DimensionAttributeObject(dimension, new Microsoft.AnalysisServices.DimensionAttribute("City")));

            Assert.Single(((DwhDimensionSingleTableObject)dimension.DwhDimensionObject).CustomIndexColumns);
        }

        [Fact]
        public void VirtualCubeSavedWithoutLinkedCubesReadsBackEmpty()
        {
            var saved = new VirtualCubeObject(null, "All Sales");

            var read = new VirtualCubeObject(null, "All Sales", saved.SaveConfigurationText());

            // LinkedCubes reads back as an empty list, not null, because Assert.Empty fails on
            // null.
            Assert.Empty(read.LinkedCubes);
        }
    }
}
