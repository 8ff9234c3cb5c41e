using RenveRex.Model.Modules.TablesColumns;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RenveRex.Model.General
{
    using RenveRex.Utility;

    public class DummyTablesColumns
    {
        List<TableStructure> tables;
        List<TableStructure> columns;
        public DummyTablesColumns()
        {
            this.tables = new List<TableStructure>();
            this.columns = new List<TableStructure>();
        }

        public ReadOnlyCollection<TableStructure> Tables => this.tables.AsReadOnly();
        public ReadOnlyCollection<TableStructure> Columns => this.columns.AsReadOnly();

        /// <summary>
        /// Returns true only when a new table entry was added; when the stage name already exists,
        /// unseen columns are merged into the stored entry and false is returned.
        /// </summary>
        public bool AddDummyTable(TableStructure table)
        {
            //Check if table exists in tables collection            
            TableStructure _table = this.tables.FirstOrDefault(x => x.TableNameStage.Equals(table.TableNameStage));

            //If table doesnt exists - table doesnt exists in the DummyTable collection so you can simply add it
            if (_table.IsNull())
            {
                this.tables.Add(table);

                return true;
            }

            //If table already exists, check if any columns needs to be added
            foreach (var column in table.Columns)
            {
                //Does the column exist?
                ColumnStructure _col = _table.Columns.FirstOrDefault(x => x.ColumnNameStage.Trim().Equals(column.ColumnNameStage.Trim(), StringComparison.OrdinalIgnoreCase));

                if (_col.IsNull())
                {
                    // The existing table's column list is mutated in place, so the caller's object
                    // and this collection may share column instances.
                    _table.Columns.Add(column);
                }
            }

            return false;
        }

        /// <summary>
        /// Each entry in columns holds one table with a single column; every entry for the
        /// table is looked at, and only its first column is compared.
        /// </summary>
        public void AddDummyColumn(TableStructure tableColumn)
        {
            //We firstly need to check if table already exists
            TableStructure table = this.columns.FirstOrDefault(x => x.TableNameStage.Equals(tableColumn.TableNameStage)
                && x.Columns.First().ColumnNameStage.Trim().Equals(tableColumn.Columns.First().ColumnNameStage.Trim(), StringComparison.OrdinalIgnoreCase));

            if (table.IsNotNull())
            {
                //Then we need to check if column exists
                if (table.Columns.First().ColumnNameStage.Trim().Equals(tableColumn.Columns.First().ColumnNameStage.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }

            // A second column for the same table is stored as a separate entry rather than merged.
            this.columns.Add(tableColumn);
        }

        public void RemoveDummyColumn(string columnNameStage)
        {
            // Matches the first column exactly and case-sensitively, unlike the trimmed,
            // case-insensitive check in AddDummyColumn; only the first matching entry is removed.
            TableStructure _table = this.columns.FirstOrDefault(x => x.Columns.First().ColumnNameStage.Equals(columnNameStage));

            if (_table.IsNotNull())
                this.columns.Remove(_table);
        }

        public void RemoveDummyTable(string tableNameStage)
        {
            TableStructure _table = this.tables.FirstOrDefault(x => x.TableNameStage.Equals(tableNameStage));

            if (_table.IsNotNull())
                this.tables.Remove(_table);
        }

        public bool TableExists(TableStructure table)
        {
            TableStructure _table = this.tables.FirstOrDefault(x => x.TableNameStage.Equals(table.TableNameStage));

            return _table != null;
        }
    }
}
