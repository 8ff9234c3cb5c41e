/*
 * Exercises the instance calls that module selection makes for each table. A selected module table
 * becomes a merged table with its columns selected. If the merged list did not hold the table
 * before, it is also kept as a dummy. Columns and key columns stay selected while still in use,
 * and source references are rebuilt from the data source's table list.
 */
using System.Linq;
using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.Nav;
using Xunit;

namespace RenveRex.Tests.Model
{
    /// <summary>
    /// How selecting and deselecting modules shapes the instance's merged tables (the calls
    /// ModuleManagment makes on the instance for each table of a module).
    /// </summary>
    public class MergedTablesTests
    {
        /// <summary>
        /// Builds a module table whose first column is its primary key, with each column's stage
        /// name doubling as its ColumnID.
        /// </summary>
        private static TableStructure ModuleTable(string name, params string[] columns)
        {
            var table = new TableStructure { TableID = 18, TableNameStage = name };
            foreach (string column in columns)
                table.Columns.Add(new ColumnStructure { ColumnNameStage = column, ColumnID = column, Type = "nvarchar(20)" });
            table.PrimaryKeys.Add(columns[0]);
            return table;
        }

        /// <summary>
        /// Runs the three calls in the order a module's selection makes them: index and key in the
        /// merged list, the dummy check, then the selected list.
        /// </summary>
        private static void SelectModuleTable(RalreTo instance, TableStructure table)
        {
            instance.SetTableIndexAndPrimaryKeyInMergedList(table);
            instance.UpdateDummyTablesColumns(table);
            instance.AddTableToSelectedList(table);
        }

        [Fact]
        public void AModuleTableTheSourceLacksIsSelectedAsADummyUntilItsModuleIsRemoved()
        {
            var instance = new BI4NavInstance();
            TableStructure customer = ModuleTable("CUSTOMER", "No_", "Name");

            // The merged list starts empty, so CUSTOMER has nothing to merge into and is kept as a
            // dummy table.
            SelectModuleTable(instance, customer);

            MergedTable merged = instance.MergedTableCollection.Single();
            Assert.True(merged.IsSelected && merged.MergedColumns.All(c => c.IsSelected));
            Assert.Same(merged, instance.SelectedTables.Single());
            Assert.Equal("CUSTOMER", instance.DummyTablesColumns.Tables.Single().TableNameStage);

            // Removal takes both calls: deselecting from the merged list and dropping the dummy
            // entry. Together they leave no selected table and no dummy.
            instance.DeselectTableFromMergedList(customer);
            instance.RemoveTableFromDummyCollection(customer);

            Assert.Empty(instance.SelectedTables);
            Assert.Empty(instance.DummyTablesColumns.Tables);
        }

        [Fact]
        public void AColumnAnotherModuleStillUsesStaysSelectedAndKeyColumnsCannotBeDeselected()
        {
            var instance = new BI4NavInstance();
            // ITEM is already in the merged list with all three columns, so neither module's table
            // becomes a dummy, as the final assertion expects.
            instance.MergedTableCollection.Add(MergedTable.GetMergedTableFromTableStructure(ModuleTable("ITEM", "No_", "Description", "Blocked")));
            TableStructure sales = ModuleTable("ITEM", "No_", "Description");
            TableStructure stock = ModuleTable("ITEM", "No_", "Blocked");
            SelectModuleTable(instance, sales);
            SelectModuleTable(instance, stock);

            // Removing stock while sales stays deselects only what sales does not use. Blocked
            // goes, while the shared No_ and sales' Description stay.
            instance.DeselectTableColumnsFromTableStructure(new[] { sales }, stock);
            MergedTable item = instance.MergedTableCollection.Single();
            MergedColumn key = item.MergedColumns.Single(c => c.ColumnNameStage == "No_");
            // Clearing the key's flag and then updating the primary key columns must select it
            // again. No_ is expected among the selected columns afterwards.
            key.IsSelected = false;
            instance.UpdateSelectedTablePKColumns(item, key);

            Assert.Equal(new[] { "No_", "Description" }, item.MergedColumns.Where(c => c.IsSelected).Select(c => c.ColumnNameStage));
            Assert.Empty(instance.DummyTablesColumns.Tables);
        }

        [Fact]
        public void ReferencesTakeTheSchemaOfTheSourceTableTheStageDeployRegisters()
        {
            var instance = new BI4AXInstance();
            var source = new AXDatabaseDataSource { ServerInstanceName = "AXSQL", DatabaseName = "AX2012" };
            // The source's table list holds CUSTTABLE with schema dbo, and the new reference
            // copies that schema into both schema fields.
            source.TableList.Add(new TableStructure { TableID = 77, TableNameStage = "CUSTTABLE", TableSchema = "dbo" });
            instance.DataSources.Add(source);

            SelectModuleTable(instance, ModuleTable("CUSTTABLE", "ACCOUNTNUM"));
            DataSourceReference reference = instance.MergedTableCollection.Single().DataSourceReferences.Single();
            Assert.Equal(new[] { "dbo", "dbo" }, new[] { reference.SqlObjectSchema, reference.OriginalSqlObjectSchema });

            // A reference read from an instance file written without a schema takes it when the
            // source's references are made again (the source added or edited).
            reference.SqlObjectSchema = reference.OriginalSqlObjectSchema = string.Empty;
            // Rebuilding references for this source ID restores dbo in both fields that were
            // blanked just above.
            instance.UpdateDataSourceReferences(source.ID);
            Assert.Equal(new[] { "dbo", "dbo" }, new[] { reference.SqlObjectSchema, reference.OriginalSqlObjectSchema });
        }

        [Fact]
        public void ColumnsTheSourceTableHoldsReferToTheSourceAsTheStageDeployRegistersThem()
        {
            var instance = new BI4AXInstance();
            var source = new AXDatabaseDataSource { ServerInstanceName = "AXSQL", DatabaseName = "AX2012" };
            var sourceTable = new TableStructure { TableID = 77, TableNameStage = "CUSTTABLE", TableSchema = "dbo" };
            sourceTable.Columns.Add(new ColumnStructure { ColumnNameStage = "ACCOUNTNUM" });
            sourceTable.Columns.Add(new ColumnStructure { ColumnNameStage = "NAME" });
            source.TableList.Add(sourceTable);
            instance.DataSources.Add(source);

            // A second module adds a column to the merged table the first one made.
            SelectModuleTable(instance, ModuleTable("CUSTTABLE", "ACCOUNTNUM", "MODULEFIELD"));
            // The merged columns end up in the order ACCOUNTNUM, MODULEFIELD, NAME. Only
            // ACCOUNTNUM and NAME exist in the source table, so only they get a reference, each
            // with the column's stage name.
            SelectModuleTable(instance, ModuleTable("CUSTTABLE", "ACCOUNTNUM", "NAME"));
            MergedTable merged = instance.MergedTableCollection.Single();
            Assert.Equal(new[] { "ACCOUNTNUM", "NAME" }, merged.MergedColumns.Where(c => c.DataSourceReferences.SingleOrDefault(r => r.DataSourceID == source.ID) != null).Select(c => c.DataSourceReferences.Single().StageObjectName));

            // Columns read from an instance file without references get them when the source's
            // references are made again (the instance opened, the source added or edited).
            merged.MergedColumns.ForEach(c => c.DataSourceReferences.Clear());
            instance.UpdateDataSourceReferences(source.ID);
            // Traced through the order above: ACCOUNTNUM gets 1 reference, MODULEFIELD 0 because
            // the source table lacks it, and NAME 1.
            Assert.Equal(new[] { 1, 0, 1 }, merged.MergedColumns.Select(c => c.DataSourceReferences.Count));
        }
    }
}
