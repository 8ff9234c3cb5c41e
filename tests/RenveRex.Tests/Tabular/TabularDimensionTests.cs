using System.Linq;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Nav;
using Microsoft.AnalysisServices.Tabular;
using Xunit;

namespace RenveRex.Tests.Tabular
{
    /// <summary>
    /// The dimension wizard's new dimension from a source table, as the tabular repository builds
    /// it and applies it to the model.
    /// </summary>
    public class TabularDimensionTests
    {
        private static CustomizationTabularDatabase Database()
        {
            var dataSource = new DataSource4Customization(new BI4NavInstance { Name = "Demo", Language = "1033" }, null, null);
            dataSource.RefreshAnalysisDatabaseObject();
            return dataSource.TabularDatabaseObject;
        }

        private static SourceTable Customer()
        {
            var table = new SourceTable(18, "Customer");
            var no = table.AddSourceColumn(1, "No.", "Code", 20);
            table.AddSourceColumn(2, "Name", "Text", 100);
            table.AddIndex(1).KeyColumns.Add(no);
            return table;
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
            // The surrogate key, then the source table's primary key read from the stage column.
            Assert.Equal(new[] { "DimPKID/BI4-KEY-ATT", "No./BI4-BASE-ATT/Customer_No." },
                table.Columns.Select(x => x.Name + "/" + x.Description + (x.Name == "DimPKID" ? "" : "/" + ((DataColumn)x).SourceColumn)));
        }
    }
}
