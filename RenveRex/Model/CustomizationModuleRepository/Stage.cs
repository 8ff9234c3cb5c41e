/*
 * Models the staging layer of a customization: an ordered list of stage tables, one of them
 * flagged as main, plus extra stage columns that a view reads. The AddTableToStage overloads wrap
 * a source table, framework table, datamart table or column in a StageTableObject and append it
 * through AddTable, which flags the first table added as main. The removal methods strip a column
 * or table together with the relation conditions that refer to it, and the move methods reorder
 * tables but never move the main table. ExportTAC gathers stage columns backed by merged columns,
 * groups them by merged table into ExportTables, and writes that list to an XML file.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Utility.Serialization;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class Stage
    {
        /// <summary>
        /// Serialized to JSON without type-name metadata for the list elements, whatever the
        /// serializer settings are elsewhere.
        /// </summary>
        [JsonProperty(TypeNameHandling = TypeNameHandling.None)]
        public List<ISqlTable> Tables { get; set; } = new List<ISqlTable>();
        /// <summary>
        /// Not serialized; filled by Rebuild(viewColumns) and AddAdditionalViewColumn, and read as
        /// the last column source during export.
        /// </summary>
        [JsonIgnore] public List<StageColumnObject> AdditionalViewColumns { get; set; }
        /// <summary>
        /// The first table flagged IsMainTable, or null when no table has the flag or Tables is
        /// null.
        /// </summary>
        [JsonIgnore] public ISqlTable MainTable => Tables?.FirstOrDefault(x => x.IsMainTable);
        /// <summary>
        /// Not serialized; PrepareExportStructures replaces it on every export, so it only holds
        /// the result of the latest ExportTAC call.
        /// </summary>
        [JsonIgnore] public List<MergedTable> ExportTables { get; set; }

        public Stage()
        {
            AdditionalViewColumns = new List<StageColumnObject>();
        }

        /// <summary>
        /// Only the wizard indexes are rebuilt here; AdditionalViewColumns is left as it is.
        /// </summary>
        public void Rebuild(string mainIndexPrefix)
        {
            RebuildWizardStageIndexes(mainIndexPrefix);
        }

        /// <summary>
        /// The stage columns the view reads become the additional view columns (exported with the
        /// used columns); with a prefix, the wizard indexes are rebuilt as well.
        /// </summary>
        public void Rebuild(List<ViewColumn> viewColumns, string mainIndexPrefix = null)
        {
            // The list is replaced, not merged, so columns added earlier through
            // AddAdditionalViewColumn are dropped; Distinct keeps one entry when several view
            // columns point at the same stage column.
            AdditionalViewColumns = viewColumns.Where(x => x.StageColumn != null).Select(x => x.StageColumn).Distinct().ToList();
            if (mainIndexPrefix != null)
                RebuildWizardStageIndexes(mainIndexPrefix);
        }

        /// <summary>
        /// Builds a stage table from a source table and gives it a distinct alias when tables with
        /// the same source name are already staged.
        /// </summary>
        public StageTableObject AddTableToStage(SourceTable sourceTable, DwhObjectType objectType, string decimalPrecision, bool useColumns = false)
        {
            var stageTable = new StageTableObject(sourceTable, objectType, decimalPrecision, useColumns);
            // Names are compared with spaces removed and case ignored, so "Sales Line" matches
            // "salesline"; tables with no SourceTable never match.
            var tables = Tables.Where(x => (x as StageTableObject)?.SourceTable?.Name.Replace(" ", "").ToLowerInvariant() == sourceTable.Name.Replace(" ", "").ToLowerInvariant()).Cast<StageTableObject>();
            // Every same-named table is re-aliased in list order, then the new one takes the next
            // number: with two existing matches they get 0 and 1 and the new table gets 2. A table
            // staged alone is never aliased here.
            if (tables != null && tables.Any())
            {
                var i = 0;
                while (i < tables.Count())
                {
                    var table = tables.ElementAt(i);
                    table.GenerateTableAlias(i);
                    i++;
                }
                stageTable.GenerateTableAlias(i);
            }
            // Added only after aliasing, because the lazy query above would otherwise count the
            // new table as one of the existing matches.
            AddTable(stageTable);

            return stageTable;
        }

        /// <summary>
        /// Same alias numbering as the SourceTable overload, matching the framework table's name
        /// against the names of the already staged source tables.
        /// </summary>
        public StageTableObject AddTableToStage(SourceFrameworkTable sourceFrameworkTable, DwhObjectType parentObjectType, string decimalPrecision)
        {
            var stageTable = new StageTableObject(sourceFrameworkTable, parentObjectType, decimalPrecision);
            var tables = Tables.Where(x => (x as StageTableObject)?.SourceTable?.Name.Replace(" ", "").ToLowerInvariant() == sourceFrameworkTable.Name.Replace(" ", "").ToLowerInvariant()).Cast<StageTableObject>();
            if (tables != null && tables.Any())
            {
                var i = 0;
                while (i < tables.Count())
                {
                    var table = tables.ElementAt(i);
                    table.GenerateTableAlias(i);
                    i++;
                }
                stageTable.GenerateTableAlias(i);
            }
            AddTable(stageTable);

            return stageTable;
        }

        /// <summary>
        /// Datamart tables are appended without any alias renumbering.
        /// </summary>
        public StageTableObject AddTableToStage(SourcePbiDatamartTable sourcePbiDatamartTable, DwhObjectType parentObjectType, string decimalPrecision)
        {
            var stageTable = new StageTableObject(sourcePbiDatamartTable, parentObjectType, decimalPrecision);
            AddTable(stageTable);
            return stageTable;
        }

        /// <summary>
        /// Reuses the staged table whose ID equals the column's parent ID; only when none exists is
        /// a new table built from the column, and only then do the DataSourceID and CompanyID flags
        /// take effect.
        /// </summary>
        public StageColumnObject AddTableToStage(SourceColumn sourceColumn, DwhObjectType objectType, bool addDataSourceId, bool addCompanyId, string decimalPrecision)
        {
            var stageTable = Tables.FirstOrDefault(x => (x as StageTableObject)?.ID == sourceColumn.Parent.ID) as StageTableObject;
            if (stageTable == null)
            {
                stageTable = new StageTableObject(sourceColumn, objectType, addDataSourceId, addCompanyId, decimalPrecision);
                AddTable(stageTable);
            }
            // Null when the reused table holds no column with this source ID.
            return stageTable.Columns.FirstOrDefault(x => x.ID == sourceColumn.ID);
        }

        /// <summary>
        /// A new stage table is built on every call, even if one for the same framework table is
        /// already staged; the column is then found by name.
        /// </summary>
        public StageColumnObject AddTableToStage(SourceFrameworkColumn sourceColumn, DwhObjectType objectType, string decimalPrecision)
        {
            var stageTable = new StageTableObject(sourceColumn, objectType, decimalPrecision);
            AddTable(stageTable);

            return stageTable.Columns.FirstOrDefault(x => x.Name == sourceColumn.Name);
        }

        /// <summary>
        /// Removes the column from its owning table and deletes every relation condition that uses
        /// it: on the owning table's relations where it is the local column, and on all other
        /// tables' relations where it is the related column.
        /// </summary>
        public void RemoveStageColumn(StageColumnObject stageColumn)
        {
            if (Tables != null)
            {
                // Matched by reference against the column's Parent, so a column whose Parent is
                // not in Tables only has its conditions cleaned in the loop further down.
                var stageTable = Tables.FirstOrDefault(x => x == stageColumn.Parent);
                if (stageTable != null)
                {
                    if (stageTable.GetType() == typeof(StageTableObject))
                    {
                        var currentTable = stageTable as StageTableObject;
                        if (currentTable != null)
                        {
                            currentTable.Columns.Remove(stageColumn);
                            if (currentTable.TableRelations != null)
                            {
                                // Lists are walked backwards so that removing a condition does not
                                // shift the indexes still to be visited.
                                for (int i = currentTable.TableRelations.Count - 1; i >= 0; i--)
                                {
                                    var relation = currentTable.TableRelations[i];
                                    if (relation.RelatedFieldRelationships != null)
                                    {
                                        for (int j = relation.RelatedFieldRelationships.Count - 1; j >= 0; j--)
                                        {
                                            var condition = relation.RelatedFieldRelationships[j];
                                            if (condition.Column == stageColumn) relation.RemoveConditionFromTableRelation(condition);
                                        }
                                    }
                                    if (relation.FixedFieldRelationships != null)
                                    {
                                        for (int j = relation.FixedFieldRelationships.Count - 1; j >= 0; j--)
                                        {
                                            var condition = relation.FixedFieldRelationships[j];
                                            if (condition.Column == stageColumn) relation.RemoveConditionFromTableRelation(condition);
                                        }
                                    }
                                    if (relation.FixedStringFieldRelationships != null)
                                    {
                                        for (int j = relation.FixedStringFieldRelationships.Count - 1; j >= 0; j--)
                                        {
                                            var condition = relation.FixedStringFieldRelationships[j];
                                            if (condition.Column == stageColumn) relation.RemoveConditionFromTableRelation(condition);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Relations themselves stay in place even when all of their conditions are
                // removed.
                foreach (StageTableObject table in Tables.Where(x => x != stageTable))
                {
                    if (table.TableRelations != null)
                    {
                        for (int i = table.TableRelations.Count - 1; i >= 0; i--)
                        {
                            var relation = table.TableRelations[i];
                            if (relation.RelatedFieldRelationships != null)
                            {
                                for (int j = relation.RelatedFieldRelationships.Count - 1; j >= 0; j--)
                                {
                                    var condition = relation.RelatedFieldRelationships[j];
                                    if (condition.RelationColumn == stageColumn) relation.RemoveConditionFromTableRelation(condition);
                                }
                            }
                            if (relation.RelatedFixedFieldRelationships != null)
                            {
                                for (int j = relation.RelatedFixedFieldRelationships.Count - 1; j >= 0; j--)
                                {
                                    var condition = relation.RelatedFixedFieldRelationships[j];
                                    if (condition.RelationColumn == stageColumn) relation.RemoveConditionFromTableRelation(condition);
                                }
                            }
                            if (relation.RelatedStringFieldRelationships != null)
                            {
                                for (int j = relation.RelatedStringFieldRelationships.Count - 1; j >= 0; j--)
                                {
                                    var condition = relation.RelatedStringFieldRelationships[j];
                                    if (condition.RelationColumn == stageColumn) relation.RemoveConditionFromTableRelation(condition);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears Use and the custom SQL expression on each column before dropping the table;
        /// relations on other tables that point at it are only removed by RemoveTableFromRelations.
        /// </summary>
        public void RemoveTable(StageTableObject stageTable)
        {
            foreach (StageColumnObject column in stageTable.Columns)
            {
                column.Use = false;
                column.CustomSqlViewExpression = null;
            }
            Tables.Remove(stageTable);
        }

        /// <summary>
        /// Removes, from every staged table, each relation whose related table has the same alias
        /// as the given table.
        /// </summary>
        public void RemoveTableFromRelations(StageTableObject stageTable)
        {
            if (Tables != null && Tables.Count > 0)
            {
                foreach (StageTableObject table in Tables)
                {
                    if (table.TableRelations != null)
                    {
                        for (int i = table.TableRelations.Count - 1; i >= 0 ; i--)
                        {
                            // Tables are matched by alias, not by reference, so any table that
                            // shares the alias loses its relations as well.
                            if (table.TableRelations[i].RelatedTable.TableAlias == stageTable.TableAlias) table.TableRelations.RemoveAt(i);   
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The main table never moves.
        /// </summary>
        public bool MoveTableUp(StageTableObject stageTable)
        {
            if (stageTable != null)
            {
                if (stageTable.IsMainTable)
                    return false;

                var index = Tables.IndexOf(stageTable);
                // Index must exceed 1, so no table is moved into slot 0; a table not in the list
                // (index -1), at slot 0 or at slot 1 stays put and false is returned. Index 3
                // moves to 2.
                if (index > 1)
                {
                    Tables.RemoveAt(index);
                    Tables.Insert(index - 1, stageTable);
                    return true;
                }
            }
            return false;
        }

        public bool MoveTableDown(StageTableObject stageTable)
        {
            if (stageTable != null)
            {
                if (stageTable.IsMainTable)
                    return false;

                var index = Tables.IndexOf(stageTable);
                // The table at slot 0 and the last table never move down; index 2 of 5 moves to 3.
                if (index > 0 && index < Tables.Count - 1)
                {
                    Tables.RemoveAt(index);
                    Tables.Insert(index + 1, stageTable);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Passes the same prefix to every staged table's RebuildWizardIndex.
        /// </summary>
        private void RebuildWizardStageIndexes(string mainIndexPrefix)
        {
            if (Tables != null)
            {
                foreach (StageTableObject table in Tables)
                {
                    table.RebuildWizardIndex(mainIndexPrefix);
                }
            }
        }

        /// <summary>
        /// ExportTables must be built by PrepareExportStructures before it is serialized to the
        /// file.
        /// </summary>
        internal void ExportTAC(List<ViewColumn> stageColumns, string fileName)
        {
            var columnsToExport = CollectExportStageColumns(stageColumns);
            PrepareExportStructures(columnsToExport);
            FileXmlSerializer.Serialize(fileName, ExportTables, false);
        }

        /// <summary>
        /// Gathers export candidates from four places in turn: the passed view columns, used
        /// columns of every stage table, columns on either side of relation conditions, and
        /// AdditionalViewColumns. Duplicates are detected by SourceColumn reference, the first
        /// occurrence wins, and the result keeps the order in which columns were found.
        /// </summary>
        private List<StageColumnObject> CollectExportStageColumns(List<ViewColumn> stageColumns)
        {
            var tacColumns = new List<StageColumnObject>();

            // The exact-type checks skip subclasses of SourceColumn and SourceTable; a column
            // qualifies only when it has a merged column and its parent's source table has a
            // merged table.
            foreach (ViewColumn viewColumn in stageColumns.Where(x => x.StageColumn != null && x.StageColumn.SourceColumn != null && x.StageColumn.SourceColumn.GetType() == typeof(SourceColumn)))
            {
                var sourceColumn = viewColumn.StageColumn.SourceColumn as SourceColumn;
                if (sourceColumn.MergedColumn != null)
                {
                    if (viewColumn.StageColumn.Parent != null)
                    {
                        if (viewColumn.StageColumn.Parent.SourceTable != null && viewColumn.StageColumn.Parent.SourceTable.GetType() == typeof(SourceTable))
                        {
                            var mergedTable = (viewColumn.StageColumn.Parent.SourceTable as SourceTable).MergedTable;
                            if (mergedTable != null)
                            {
                                if (!tacColumns.Any(c => c.SourceColumn == viewColumn.StageColumn.SourceColumn)) tacColumns.Add(viewColumn.StageColumn);
                            }
                        }
                    }
                }
            }

            // Used columns with a merged column are taken here without checking for a merged
            // table; PrepareExportStructures later drops those whose table has none.
            foreach (ISqlTable tbl in Tables)
            {
                var tableT = tbl.GetType();
                if (tableT == typeof(StageTableObject))
                {
                    StageTableObject stageTable = tbl as StageTableObject;
                    foreach (StageColumnObject stageColumn in stageTable.Columns.Where(x => x.Use && x.SourceColumn != null && x.SourceColumn.GetType() == typeof(SourceColumn)))
                    {
                        var mergedColumn = (stageColumn.SourceColumn as SourceColumn).MergedColumn;
                        if (mergedColumn != null)
                        {
                            if (!tacColumns.Any(x => x.SourceColumn == stageColumn.SourceColumn)) tacColumns.Add(stageColumn);
                        }
                    }
                }
            }

            // Both sides of related-field conditions are collected, only the local column of the
            // fixed-value and fixed-string conditions, and only the related column of the
            // related-fixed and related-string conditions.
            foreach (ISqlTable tbl in Tables)
            {
                var tableT = tbl.GetType();
                if (tableT == typeof(StageTableObject))
                {
                    StageTableObject stageTable = tbl as StageTableObject;
                    if (stageTable.TableRelations == null) continue;
                    foreach (TableRelation<ISqlTable, StageColumnObject> stageRelation in stageTable.TableRelations)
                    {
                        if (stageRelation.RelatedFieldRelationships != null)
                        {
                            foreach (RelationCondition<StageColumnObject, StageColumnObject> condition in stageRelation.RelatedFieldRelationships)
                            {
                                if (condition.Column != null && condition.Column.SourceColumn != null && condition.Column.SourceColumn.GetType() == typeof(SourceColumn) &&
                                    (condition.Column.SourceColumn as SourceColumn).MergedColumn != null && condition.Column.Parent != null && condition.Column.Parent.SourceTable != null && condition.Column.Parent.SourceTable.GetType() == typeof(SourceTable))
                                {
                                    var mergedTable = (condition.Column.Parent.SourceTable as SourceTable).MergedTable;
                                    if (mergedTable != null)
                                    {
                                        if (!tacColumns.Any(c => c.SourceColumn == condition.Column.SourceColumn)) tacColumns.Add(condition.Column);
                                    }
                                }

                                if (condition.RelationColumn != null && condition.RelationColumn.SourceColumn != null && condition.RelationColumn.SourceColumn.GetType() == typeof(SourceColumn) &&
                                    (condition.RelationColumn.SourceColumn as SourceColumn).MergedColumn != null && condition.RelationColumn.Parent != null && condition.RelationColumn.Parent.SourceTable != null && condition.RelationColumn.Parent.SourceTable.GetType() == typeof(SourceTable))
                                {
                                    var relationMergedTable = (condition.RelationColumn.Parent.SourceTable as SourceTable).MergedTable;
                                    if (relationMergedTable != null)
                                    {
                                        if (!tacColumns.Any(c => c.SourceColumn == condition.RelationColumn.SourceColumn)) tacColumns.Add(condition.RelationColumn);
                                    }
                                }
                            }
                        }

                        if (stageRelation.FixedFieldRelationships != null)
                        {
                            foreach (RelationCondition<StageColumnObject, double> condition in stageRelation.FixedFieldRelationships)
                            {
                                if (condition.Column != null && condition.Column.SourceColumn != null && condition.Column.SourceColumn.GetType() == typeof(SourceColumn) &&
                                    (condition.Column.SourceColumn as SourceColumn).MergedColumn != null && condition.Column.Parent != null && condition.Column.Parent.SourceTable != null && condition.Column.Parent.SourceTable.GetType() == typeof(SourceTable))
                                {
                                    var mergedTable = (condition.Column.Parent.SourceTable as SourceTable).MergedTable;
                                    if (mergedTable != null)
                                    {
                                        if (!tacColumns.Any(c => c.SourceColumn == condition.Column.SourceColumn)) tacColumns.Add(condition.Column);
                                    }
                                }
                            }
                        }

                        if (stageRelation.RelatedFixedFieldRelationships != null)
                        {
                            foreach (RelationCondition<double, StageColumnObject> condition in stageRelation.RelatedFixedFieldRelationships)
                            {
                                if (condition.RelationColumn != null && condition.RelationColumn.SourceColumn != null && condition.RelationColumn.SourceColumn.GetType() == typeof(SourceColumn) &&
                                    (condition.RelationColumn.SourceColumn as SourceColumn).MergedColumn != null && condition.RelationColumn.Parent != null && condition.RelationColumn.Parent.SourceTable != null && condition.RelationColumn.Parent.SourceTable.GetType() == typeof(SourceTable))
                                {
                                    var mergedTable = (condition.RelationColumn.Parent.SourceTable as SourceTable).MergedTable;
                                    if (mergedTable != null)
                                    {
                                        if (!tacColumns.Any(c => c.SourceColumn == condition.RelationColumn.SourceColumn)) tacColumns.Add(condition.RelationColumn);
                                    }
                                }
                            }
                        }

                        if (stageRelation.FixedStringFieldRelationships != null)
                        {
                            foreach (RelationCondition<StageColumnObject, string> condition in stageRelation.FixedStringFieldRelationships)
                            {
                                if (condition.Column != null && condition.Column.SourceColumn != null && condition.Column.SourceColumn.GetType() == typeof(SourceColumn) &&
                                    (condition.Column.SourceColumn as SourceColumn).MergedColumn != null && condition.Column.Parent != null && condition.Column.Parent.SourceTable != null && condition.Column.Parent.SourceTable.GetType() == typeof(SourceTable))                        
                                {
                                    var mergedTable = (condition.Column.Parent.SourceTable as SourceTable).MergedTable;
                                    if (mergedTable != null)
                                    {
                                        if (!tacColumns.Any(c => c.SourceColumn == condition.Column.SourceColumn)) tacColumns.Add(condition.Column);
                                    }
                                }
                            }
                        }

                        if (stageRelation.RelatedStringFieldRelationships != null)
                        {
                            foreach (RelationCondition<string, StageColumnObject> condition in stageRelation.RelatedStringFieldRelationships)
                            {
                                if (condition.RelationColumn != null && condition.RelationColumn.SourceColumn != null && condition.RelationColumn.SourceColumn.GetType() == typeof(SourceColumn) &&
                                    (condition.RelationColumn.SourceColumn as SourceColumn).MergedColumn != null && condition.RelationColumn.Parent != null && condition.RelationColumn.Parent.SourceTable != null && condition.RelationColumn.Parent.SourceTable.GetType() == typeof(SourceTable))
                                {
                                    var mergedTable = (condition.RelationColumn.Parent.SourceTable as SourceTable).MergedTable;
                                    if (mergedTable != null)
                                    {
                                        if (!tacColumns.Any(c => c.SourceColumn == condition.RelationColumn.SourceColumn)) tacColumns.Add(condition.RelationColumn);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Here the checks use "as" casts instead of exact type comparison, so subclasses of
            // SourceColumn and SourceTable also qualify.
            if (AdditionalViewColumns != null)
            {
                foreach (StageColumnObject stageColumn in AdditionalViewColumns.Where(x => (x.SourceColumn as SourceColumn)?.MergedColumn != null && (x.Parent?.SourceTable as SourceTable)?.MergedTable != null))
                {
                    if (!tacColumns.Any(x => x.SourceColumn == stageColumn.SourceColumn)) tacColumns.Add(stageColumn);
                }
            }

            return tacColumns;
        }

        /// <summary>
        /// Rebuilds ExportTables from scratch, with one MergedTable per distinct stage table name,
        /// each holding cloned merged columns that are flagged as selected.
        /// </summary>
        private void PrepareExportStructures(List<StageColumnObject> columnsToExport)
        {
            ExportTables = new List<MergedTable>();
            foreach (StageColumnObject stageColumn in columnsToExport)
            {
                if (stageColumn.SourceColumn != null && (stageColumn.SourceColumn as SourceColumn).MergedColumn != null && stageColumn.Parent != null &&
                    stageColumn.Parent.SourceTable != null && (stageColumn.Parent.SourceTable as SourceTable).MergedTable != null)
                {
                    var mergedTable = (stageColumn.Parent.SourceTable as SourceTable).MergedTable;

                    // Grouped by the merged table's stage name: columns A and B from merged table
                    // "Cust" give one export table with two columns.
                    var exportTable = ExportTables.FirstOrDefault(t => t.TableNameStage == mergedTable.TableNameStage);
                    if (exportTable == null)
                    {
                        exportTable = Utils.SetMergedTableValues(mergedTable);
                        StageTableObject st = stageColumn.Parent;
                        // Indexes are copied only from the parent of the first column that creates
                        // the export table; later stage tables that map to the same name add no
                        // indexes.
                        if (st.Indexes != null)
                        {
                            foreach (Index<StageColumnObject> index in st.Indexes)
                            {
                                exportTable.StageIndex.Add(index.TransformToTableIndex());
                            }
                        }
                        ExportTables.Add(exportTable);
                    }

                    // A merged column whose stage name is already present is not added again.
                    var mergedColumn = exportTable.MergedColumns.FirstOrDefault(c => c.ColumnNameStage == (stageColumn.SourceColumn as SourceColumn).MergedColumn.ColumnNameStage);
                    if (mergedColumn == null)
                    {
                        mergedColumn = (stageColumn.SourceColumn as SourceColumn).MergedColumn.Clone();
                        mergedColumn.IsSelected = true;
                        exportTable.MergedColumns.Add(mergedColumn);
                    }                        
                }                    
            }
        }

        /// <summary>
        /// Reference-level duplicates are ignored.
        /// </summary>
        public void AddAdditionalViewColumn(StageColumnObject stageColumn)
        {
            if (!this.AdditionalViewColumns.Contains(stageColumn))
                this.AdditionalViewColumns.Add(stageColumn);
        }

        /// <summary>
        /// Flags the table as main only when it is the first one in the list after adding; every
        /// later table is explicitly flagged as not main.
        /// </summary>
        private void AddTable(StageTableObject stageTable)
        {
            this.Tables.Add(stageTable);
            if (Tables.Count == 1)
                stageTable.IsMainTable = true;
            else
                stageTable.IsMainTable = false;
        }

        /// <summary>
        /// True when every table is either the main table or has a related table; an empty stage
        /// also returns true.
        /// </summary>
        internal bool IsOkStructured()
        {
            foreach (StageTableObject table in Tables)
            {
                if (!table.IsMainTable && !table.HasRelatedTable) return false;
            }
            return true;
        }

    }
}
