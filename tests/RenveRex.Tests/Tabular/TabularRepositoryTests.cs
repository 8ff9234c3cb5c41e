using System.Collections.Generic;
using System.Linq;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using RenveRex.Model.Nav;
using Microsoft.AnalysisServices.Tabular;
using Xunit;

namespace RenveRex.Tests.Tabular
{
    /// <summary>
    /// The tabular repository as the dimension and cube wizards use it: a new dimension applied to
    /// the model, and a fact's field chosen as dimension, which the fact update then takes along.
    /// </summary>
    public class TabularRepositoryTests
    {
        internal static CustomizationTabularDatabase Database()
        {
            var dataSource = new DataSource4Customization(new BI4NavInstance { Name = "Demo", Language = "1033" }, null, null);
            dataSource.RefreshAnalysisDatabaseObject();
            return dataSource.TabularDatabaseObject;
        }

        internal static SourceTable Customer()
        {
            var table = new SourceTable(18, "Customer");
            var no = table.AddSourceColumn(1, "No.", "Code", 20);
            table.AddSourceColumn(2, "Name", "Text", 100);
            table.AddIndex(1).KeyColumns.Add(no);
            return table;
        }

        [Fact]
        public void AMeasureFormattedWithDecimalsKeepsADecimalDataColumn()
        {
            var measure = new CustomMeasureObject { BI4Name = "Amount", FormatString = "#.#0" };

            measure.Rebuild();

            Assert.Equal(DataType.Decimal, measure.DataColumn.DataType);
        }

        [Fact]
        public void DimensionFromSourceTableBecomesTaggedModelTable()
        {
            var database = Database();
            var dim = new TabularDimensionObject(database, CustObjType.BI4DimFromTable, database.CustomizationDataSource.AvailableLanguages, true) { BI4Name = "Customer" };
            dim.AddDimensionTable(Customer(), null);
            database.AddDimensionObject(dim);

            dim.ApplyToModel(database.ModelObject.Model, true, false);

            var table = database.ModelObject.Model.Tables.Single(x => x.Name == "Customer");
            // Not yet used on a fact: the model gets the dimension's own table, tagged with its id.
            Assert.Equal("BI4-CUBE-DIM-FROM-TABLE-UNUSED-ON-FACTS|Customer", table.Description);
            Assert.Equal("Customer", table.GetDimensionName());
            // The surrogate key, the company and data source of the row, then the source table's
            // primary key read from the stage column.
            Assert.Equal(new[] { "DimPKID/BI4-KEY-ATT", "CompanyID/BI4-BASE-ATT/CompanyID", "DataSourceID/BI4-BASE-ATT/DataSourceID", "No./BI4-BASE-ATT/Customer_No." },
                table.Columns.Select(x => x.Name + "/" + x.Description + (x.Name == "DimPKID" ? "" : "/" + ((DataColumn)x).SourceColumn)));
        }

        [Fact]
        public void FactFieldChosenAsDimensionIsUpdatedWithTheFact()
        {
            var database = Database();
            var cube = new TabularCubeObject(database, database.CustomizationDataSource.AvailableLanguages) { BI4Name = "Sales" };
            database.AddCubeObject(cube);
            var fact = new TabularMeasureGroupObject(cube) { BI4Name = "Sales Line" };
            cube.AddMeasureGroupObject(fact);
            var salesLine = new SourceTable(37, "Sales Line");
            salesLine.AddSourceColumn(1, "Document No.", "Code", 20);
            salesLine.AddSourceColumn(2, "Sell-to Customer No.", "Code", 20);
            fact.AddTableOnFact(salesLine);
            var column = fact.FactObject.Stage.Tables.Single().Columns.Single(x => x.Name == "Sell-to Customer No.");
            column.Use = true;
            column.ObjectType = StageColumnObjectType.Dimension;

            fact.GenerateCubeDimensionCandidates(database.GetAllWizardDimensionObjects());
            var cubeDim = fact.CubeDimensionsFromField.Single();
            Assert.Empty(database.GetCubeDimensionsUsedOnFacts(new List<IMeasureGroupObject> { fact }).Item1);
            cubeDim.Select();

            // A wizard dimension of a fact goes with the fact's update; framework ones only refresh.
            var split = database.GetCubeDimensionsUsedOnFacts(new List<IMeasureGroupObject> { fact });
            Assert.Same(cubeDim, split.Item1.Single());
            Assert.Empty(split.Item2);
            Assert.Equal(CustObjType.BI4DimFromField, cubeDim.DimensionObject.CustomizationType);
        }

        [Fact]
        public void AStoredCalculationGroupsCommandNamesItsOwnTable()
        {
            // Deserialized: the live table stays the empty default until Rebuild.
            var calcGroup = new TabularDimCalcGroupObject();
            calcGroup.CreateFromTmslCommandScript(@"{ ""createOrReplace"": { ""object"": { ""database"": ""BI4"", ""table"": ""Time Intelligence"" },
                ""table"": { ""name"": ""Time Intelligence"" } } }");

            var command = Newtonsoft.Json.Linq.JObject.Parse(calcGroup.CreateTmslCommand("BI4"));

            Assert.Equal("Time Intelligence", (string)command["createOrReplace"]["object"]["table"]);
        }
    }
}
