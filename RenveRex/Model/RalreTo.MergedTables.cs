using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Model.General;
using RenveRex.Model.Modules.TablesColumns;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace RenveRex.Model
{
    /// <summary>
    /// The instance's merged table list as the chosen modules shape it: module tables and columns
    /// that the source metadata lacks are kept as dummies, selected modules select their tables
    /// and columns, and the keys and indexes of all modules are merged per table.
    /// </summary>
    public partial class RalreTo
    {
        public ObservableCollection<CRMDataSource> CRMDataSources { get; set; } = new ObservableCollection<CRMDataSource>();

        /// <summary>
        /// Module tables and columns the source metadata does not hold; rebuilt when modules are
        /// selected and written into the warehouse metadata on deployment, so not saved with the instance.
        /// </summary>
        [XmlIgnore]
        public DummyTablesColumns DummyTablesColumns { get; } = new DummyTablesColumns();

        /// <summary>
        /// Locale id to display name of the instance language, the companies' languages and English.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, string> AvailableLanguages
        {
            get
            {
                Dictionary<string, string> languages = new Dictionary<string, string>();
                foreach (string id in new[] { "1033", Language }.Concat(Companies.Select(c => c.LanguageId)))
                {
                    if (!int.TryParse(id, out int lcid) || languages.ContainsKey(id)) continue;
                    languages.Add(id, CustomizationDictionaries.MicrosoftLocaleIdValues.TryGetValue(lcid, out string name) ? name : id);
                }
                return languages;
            }
        }

        private MergedTable GetMergedTable(string tableNameStage)
        {
            return MergedTableCollection.FirstOrDefault(t => t.TableNameStage.Equals(tableNameStage, StringComparison.OrdinalIgnoreCase));
        }

        private static MergedColumn GetMergedColumn(MergedTable table, string columnNameStage)
        {
            return table.MergedColumns.FirstOrDefault(c => c.ColumnNameStage.Trim().Equals(columnNameStage.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Adds the module table's primary keys and indexes to its merged table. Returns false when
        /// an index of the same name is defined on other columns; the one with more columns is kept.
        /// </summary>
        public bool SetTableIndexAndPrimaryKeyInMergedList(TableStructure table)
        {
            MergedTable merged = GetMergedTable(table.TableNameStage);
            if (merged == null) return true;

            foreach (string key in table.PrimaryKeys.Where(k => !merged.PrimaryKeys.Contains(k)))
                merged.PrimaryKeys.Add(key);

            bool result = true;
            foreach (TableIndex index in table.StageIndex)
            {
                TableIndex existing = merged.StageIndex.FirstOrDefault(i => i.IndexName == index.IndexName);
                if (existing == null)
                {
                    merged.StageIndex.Add(index.Clone());
                    continue;
                }
                if (existing.IndexColumn == index.IndexColumn && existing.IncludeColumn == index.IncludeColumn) continue;

                result = false;
                if (index.Columns.Count > existing.Columns.Count)
                    merged.StageIndex[merged.StageIndex.IndexOf(existing)] = index.Clone();
            }
            return result;
        }

        /// <summary>
        /// Puts the module table, or its columns, that the merged list lacks into the merged list (with
        /// their source references) and into the dummy collection.
        /// </summary>
        public void UpdateDummyTablesColumns(TableStructure table)
        {
            MergedTable merged = GetMergedTable(table.TableNameStage);
            if (merged == null)
            {
                DummyTablesColumns.AddDummyTable(table);
                merged = MergedTable.GetMergedTableFromTableStructure(table);
                merged.IsSelected = false;
                merged.MergedColumns.ForEach(c => c.IsSelected = false);
                merged.CreateDataSourceReferencesInTable(DataSources);
                MergedTableCollection.Add(merged);
                return;
            }

            foreach (ColumnStructure column in table.Columns.Where(c => GetMergedColumn(merged, c.ColumnNameStage) == null))
            {
                TableStructure dummy = new TableStructure { TableID = merged.TableID, TableNameStage = merged.TableNameStage, TableNameSql = merged.TableNameSql };
                dummy.Columns.Add(column);
                DummyTablesColumns.AddDummyColumn(dummy);

                MergedColumn mergedColumn = MergedColumn.GetMergedColumnFromColumnStructure(column);
                mergedColumn.IsSelected = false;
                merged.MergedColumns.Add(mergedColumn);
            }
            merged.CreateDataSourceReferencesInTable(DataSources);
        }

        /// <summary>
        /// Selects the module table and its columns in the merged list.
        /// </summary>
        public void AddTableToSelectedList(TableStructure table)
        {
            MergedTable merged = GetMergedTable(table.TableNameStage);
            if (merged == null) return;

            merged.IsSelected = true;
            foreach (ColumnStructure column in table.Columns)
            {
                MergedColumn mergedColumn = GetMergedColumn(merged, column.ColumnNameStage);
                if (mergedColumn != null) mergedColumn.IsSelected = true;
            }
            EnableDisablePKColumns(merged);
            UpdateSelectedTables(merged);
        }

        /// <summary>
        /// A module that needs deleted records checked sets the check on every source of its table.
        /// </summary>
        public void SetCheckForDeletedValue(TableStructure table)
        {
            MergedTable merged = GetMergedTable(table.TableNameStage);
            if (merged == null || table.CheckForDeletedRecords == 0) return;

            merged.DataSourceReferences.ForEach(r => r.CheckForDeletedRecords = table.CheckForDeletedRecords);
        }

        public void DeselectTableFromMergedList(TableStructure table)
        {
            MergedTable merged = GetMergedTable(table.TableNameStage);
            if (merged == null) return;

            merged.IsSelected = false;
            merged.MergedColumns.ForEach(c => c.IsSelected = false);
            UpdateSelectedTables(merged);
        }

        /// <summary>
        /// Deselects the table's columns that none of the remaining modules' tables holds.
        /// </summary>
        public void DeselectTableColumnsFromTableStructure(IEnumerable<TableStructure> remainingTables, TableStructure table)
        {
            MergedTable merged = GetMergedTable(table.TableNameStage);
            if (merged == null) return;

            List<string> remaining = remainingTables.SelectMany(t => t.Columns).Select(c => c.ColumnNameStage.Trim().ToUpperInvariant()).ToList();
            foreach (ColumnStructure column in table.Columns.Where(c => !remaining.Contains(c.ColumnNameStage.Trim().ToUpperInvariant())))
            {
                MergedColumn mergedColumn = GetMergedColumn(merged, column.ColumnNameStage);
                if (mergedColumn != null) mergedColumn.IsSelected = false;
            }
        }

        /// <summary>
        /// Drops the table from the dummy collection once it is no longer selected.
        /// </summary>
        public void RemoveTableFromDummyCollection(TableStructure table)
        {
            MergedTable merged = GetMergedTable(table.TableNameStage);
            if (merged == null || !merged.IsSelected)
                DummyTablesColumns.RemoveDummyTable(table.TableNameStage);
        }

        /// <summary>
        /// Drops the table's dummy columns that are no longer selected.
        /// </summary>
        public void RemoveColumnFromDummyCollection(TableStructure table)
        {
            MergedTable merged = GetMergedTable(table.TableNameStage);
            foreach (ColumnStructure column in table.Columns)
            {
                MergedColumn mergedColumn = merged == null ? null : GetMergedColumn(merged, column.ColumnNameStage);
                if (mergedColumn == null || !mergedColumn.IsSelected)
                    DummyTablesColumns.RemoveDummyColumn(column.ColumnNameStage);
            }
        }

        /// <summary>
        /// Brings the selected list in line with the merged list and drops the indexes of selected
        /// tables that name a column no longer selected.
        /// </summary>
        public void CorrectMergedCollection()
        {
            foreach (MergedTable table in MergedTableCollection.Where(t => t.IsSelected))
            {
                List<string> selectedColumns = table.MergedColumns.Where(c => c.IsSelected).Select(c => c.ColumnNameStage.ToUpperInvariant()).ToList();
                table.StageIndex.RemoveAll(i => i.IndexColumns.Concat(i.IncludeColumns).Any(c => !selectedColumns.Contains(c.ToString().ToUpperInvariant())));
            }
            RestoreSelectedTableModules();
        }

        /// <summary>
        /// Keeps the table in the selected list exactly while it is selected.
        /// </summary>
        public void UpdateSelectedTables(MergedTable table)
        {
            SelectedTables.RemoveAll(t => t.TableNameStage == table.TableNameStage);
            if (table.IsSelected) SelectedTables.Add(table);
        }

        public void UpdateSelectedTablesFromImport(MergedTable table)
        {
            UpdateSelectedTables(table);
        }

        /// <summary>
        /// Rebuilds the selected list from the merged list.
        /// </summary>
        public void RestoreSelectedTableModules()
        {
            SelectedTables = MergedTableCollection.Where(t => t.IsSelected).ToList();
        }

        /// <summary>
        /// The key columns of a selected table are selected with it. A column range (from, to) limits
        /// the columns looked at; -1 takes all.
        /// </summary>
        public void EnableDisablePKColumns(MergedTable table, int fromColumn = -1, int toColumn = -1)
        {
            if (table == null) return;
            int from = fromColumn < 0 ? 0 : fromColumn;
            int to = toColumn < 0 ? table.MergedColumns.Count - 1 : Math.Min(toColumn, table.MergedColumns.Count - 1);
            for (int i = from; i <= to; i++)
            {
                MergedColumn column = table.MergedColumns[i];
                if (IsKeyColumn(table, column) && table.IsSelected) column.IsSelected = true;
            }
        }

        private static bool IsKeyColumn(MergedTable table, MergedColumn column)
        {
            return column.IsPartOfPrimaryKey == "1" || column.IsPartOfCustomPrimaryKey
                || table.PrimaryKeys.Any(k => k.Trim().Equals(column.ColumnNameStage.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Image columns are not loaded into the stage.
        /// </summary>
        public void DisableImageSourceColumns(MergedTable table)
        {
            if (table == null) return;
            table.MergedColumns.Where(c => string.Equals(c.Type, "image", StringComparison.OrdinalIgnoreCase)).ToList().ForEach(c => c.IsSelected = false);
        }

        /// <summary>
        /// A key column of a selected table cannot be deselected.
        /// </summary>
        public void UpdateSelectedTablePKColumns(MergedTable table, MergedColumn column)
        {
            if (table == null || column == null) return;
            if (!column.IsSelected && table.IsSelected && IsKeyColumn(table, column)) column.IsSelected = true;
            UpdateSelectedTables(table);
        }

        /// <summary>
        /// Points every merged table at a newly added data source.
        /// </summary>
        public void AddTablesColumnsToMergedCollection(DatabaseDataSource dataSource)
        {
            MergedTableCollection.ForEach(t => t.CreateDataSourceReferencesInTable(new[] { dataSource }));
        }
    }
}
