/*
 * Builds a warehouse dimension whose columns are fed by several view blocks, each holding a stage
 * with tables. A rebuild clears the insert-select list, the update list and every block's view
 * columns, then regenerates them from DwhColumns, DimensionIndex and the used stage columns.
 * Saving first writes a .tac file of merged-table definitions, then generates the dimension
 * scripts. DwhColumns, DimensionIndex and ViewBlocks are shared state that the rebuild, export and
 * index helpers all read, so they must be populated before those run.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RenveRex.Utility.Serialization;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public class DwhDimensionMultipleTablesCore : DwhDimensionObjectBase
    {
        /// <summary>
        /// Starts empty, so with no blocks the rebuild produces only the insert and update lists
        /// and the export writes an empty merged-table list.
        /// </summary>
        public List<DwhViewBlockObject> ViewBlocks { get; set; } = new List<DwhViewBlockObject>();

        /// <summary>
        /// Used by JSON deserialization; unlike the other constructor it creates no index and
        /// inserts no primary key, so DimensionIndex keeps whatever was deserialized.
        /// </summary>
        [JsonConstructor]
        public DwhDimensionMultipleTablesCore()
        {
        }

        public DwhDimensionMultipleTablesCore(IDimensionObject parentDimensionObject) : base(parentDimensionObject)
        {
            // The index is created here, before InitAndInsertPrimaryKey runs.
            DimensionIndex = new Index<DwhColumnObject>(false);
            InitAndInsertPrimaryKey();
        }

        /// <summary>
        /// Recomputes types containing "varchar", which also matches "nvarchar", when they carry a
        /// single numeric length from 1 to 254. For "nvarchar(50)", TrimEnd gives "nvarchar(50",
        /// Split gives ["nvarchar","50"] and 50 passes, so the type is rederived; "varchar(max)"
        /// fails the parse and "varchar(255)" fails the range, so both stay unchanged.
        /// </summary>
        protected void RefreshVarcharColumnDataTypes()
        {
            foreach (DwhColumnObject dwhColumn in DwhColumns)
            {
                if (dwhColumn.ColumnDataType != null && dwhColumn.ColumnDataType.Contains("varchar"))
                {
                    string[] t = dwhColumn.ColumnDataType.TrimEnd(')').Split('(');
                    if (t.Length == 2)
                    {
                        int l = -1;
                        if (int.TryParse(t[1], out l) && l > 0 && l < 255)
                        {
                            // Only stage columns whose SourceColumn has the exact type
                            // SourceColumn count, and the one with the largest FieldLen wins; if
                            // there is none, the existing type is kept.
                            StageColumnObject tmpStageColumn = dwhColumn.StageColumns.Where(x => x.SourceColumn != null && x.SourceColumn.GetType() == typeof(SourceColumn)).OrderByDescending(x => (x.SourceColumn as SourceColumn).FieldLen).FirstOrDefault();
                            if (tmpStageColumn != null)
                                dwhColumn.ColumnDataType = Utils.GetSqlDataType(tmpStageColumn.SourceColumn as SourceColumn, Parent.GetDecimalPrecisionFromInstance());
                        }
                    }
                }
            }
        }

        public override void RebuildDwhDimension()
        {
            RebuildDwhDimensionFromMultipleTables();
        }

        /// <summary>
        /// Updates Dwh Dimension definition with information from Stage Tables
        /// </summary>
        protected internal void RebuildDwhDimensionFromMultipleTables()
        {
            // BuildColumns only appends, so these lists must be cleared first or each rebuild
            // would add duplicate view columns.
            DwhInsertSelectColumns.Clear();
            LoadUpdateColumns.Clear();
            foreach (DwhViewBlockObject viewBlock in ViewBlocks)
                viewBlock.DwhViewColumns.Clear();

            BuildColumns();
        }

        private void BuildColumns()
        {
            // Copy of the key columns, taken before the reorder below, used to decide which
            // columns are flagged.
            List<DwhColumnObject> indexColumns = new List<DwhColumnObject>();
            if (DimensionIndex != null && DimensionIndex.KeyColumns != null)
            {
                foreach (DwhColumnObject dwhColumn in DimensionIndex.KeyColumns)
                    indexColumns.Add(dwhColumn);
            }

            // OrderByDescending on a bool puts true first, so the order is identity columns, then
            // columns backed by a system stage column, then index key columns, then the rest; the
            // sort is stable, so each group keeps its previous relative order.
            DwhColumns = DwhColumns.OrderByDescending(x => x.IsIdentity).ThenByDescending(x => x.StageColumn != null && x.StageColumn.IsSystem).ThenByDescending(x => DimensionIndex != null && DimensionIndex.KeyColumns != null && DimensionIndex.KeyColumns.Contains(x)).ToList();

            // Identity columns never enter the insert or update lists. Non-key columns are flagged
            // here; the flag is only ever set to true, never cleared.
            foreach (DwhColumnObject dwhColumn in DwhColumns.Where(x => !x.IsIdentity))
            {
                if (!indexColumns.Contains(dwhColumn))
                    dwhColumn.UseInPlaceholdedSection = true;

                // The same ViewColumn instance goes into both lists.
                ViewColumn viewColumn = new ViewColumn(this.DwhObjectType, dwhColumn.ColumnName, dwhColumn.ColumnName, string.Empty, false, null);
                DwhInsertSelectColumns.Add(viewColumn);
                LoadUpdateColumns.Add(viewColumn);
            }

            foreach (DwhViewBlockObject viewBlock in ViewBlocks)
            {
                foreach (var stageTable in viewBlock.Stage.Tables)
                {
                    foreach (StageColumnObject stageColumn in stageTable.Columns.Where(x => x.Use))
                    {
                        // Each used stage column maps to the first non-identity warehouse column
                        // listing it among its StageColumns; a stage column with no such match
                        // adds nothing to the block.
                        DwhColumnObject dwhColumn = DwhColumns.Where(c => !c.IsIdentity && c.StageColumns.Contains(stageColumn)).FirstOrDefault();
                        if (dwhColumn != null)
                        {
                            ViewColumn viewColumn = new ViewColumn(stageColumn, this.DwhObjectType, dwhColumn.ColumnName, null, false);
                            viewColumn.SetIsNullAndNullIfForView(dwhColumn.IsNull, dwhColumn.NullIf);
                            // A custom SQL expression takes precedence. Otherwise only the exact
                            // strings int, bigint, tinyint and smallint take the integer path, so
                            // a value such as "decimal(18,2)" or "nvarchar(50)" takes the varchar
                            // path.
                            if (stageColumn.CustomSqlViewExpression != null)
                                viewColumn.CreateCustomExpression(stageColumn.CustomSqlViewExpression);
                            else
                            {
                                if (dwhColumn.ColumnDataType == "int" || dwhColumn.ColumnDataType == "bigint" || dwhColumn.ColumnDataType == "tinyint" || dwhColumn.ColumnDataType == "smallint")
                                    viewColumn.CreateViewExpressionForIntDimensionColumn();
                                else
                                    viewColumn.CreateViewExpressionForVarcharDimensionColumn();
                            }

                            viewBlock.DwhViewColumns.Add(viewColumn);
                        }
                    }
                }
            }
        }

        public override void SaveDwhDimension(string dimScriptsFolder, string dimTacFolder, string fileName)
        {
            // The .tac file is written before the scripts are generated, and DimensionScripts is
            // replaced on every save.
            string fullFileName = dimTacFolder + "\\" + fileName + ".tac";
            ExportTAC(fullFileName);

            DimensionScripts = new DwhDimensionScripts(fileName, this);
            DimensionScripts.GenerateAndSaveScripts(dimScriptsFolder);
        }

        protected DwhViewBlockObject AddNewBlock()
        {
            DwhViewBlockObject viewBlock = new DwhViewBlockObject();
            ViewBlocks.Add(viewBlock);
            return viewBlock;
        }

        /// <summary>
        /// Returns the existing CompanyID column, or a new one typed int; a newly created column is
        /// not added to DwhColumns by this method.
        /// </summary>
        public override DwhColumnObject AddCompanyToDwhColumns()
        {
            string cmpnyColumnName = "CompanyID";
            DwhColumnObject cmpnyDwhColumn = DwhColumns.FirstOrDefault(x => x.ColumnName == cmpnyColumnName);
            if (cmpnyDwhColumn == null)
            {
                cmpnyDwhColumn = new DwhColumnObject(cmpnyColumnName, true);
                cmpnyDwhColumn.ColumnDataType = "int";
            }

            return cmpnyDwhColumn;
        }

        /// <summary>
        /// Same pattern as the company column, for DataSourceID.
        /// </summary>
        public override DwhColumnObject AddDataSourceToDwhColumns()
        {
            string dsColumnName = "DataSourceID";
            DwhColumnObject dsDwhColumn = DwhColumns.FirstOrDefault(x => x.ColumnName == dsColumnName);
            if (dsDwhColumn == null)
            {
                dsDwhColumn = new DwhColumnObject(dsColumnName, true);
                dsDwhColumn.ColumnDataType = "int";
            }

            return dsDwhColumn;
        }

        public override void AddCompanyIdDataSourceIdToDimensionIndexKeyColumns()
        {
            // Only columns backed by a system stage column qualify; CompanyID is added before
            // DataSourceID, which fixes their order among the key columns.
            DwhColumnObject cmpnyDwhColumn = DwhColumns.Where(x => x.StageColumn != null && x.StageColumn.IsSystem).FirstOrDefault(c => c.ColumnName == "CompanyID");
            if (cmpnyDwhColumn != null)
            {
                DimensionIndex.AddKeyColumn(cmpnyDwhColumn);
            }
            DwhColumnObject dsDwhColumn = DwhColumns.Where(x => x.StageColumn != null && x.StageColumn.IsSystem).FirstOrDefault(c => c.ColumnName == "DataSourceID");
            if (dsDwhColumn != null)
            {
                DimensionIndex.AddKeyColumn(dsDwhColumn);
            }
        }

        private void ExportTAC(string fileName)
        {
            // Phase one collects stage columns whose source column has a MergedColumn and whose
            // source table has a MergedTable, taken from used columns and from both sides of every
            // relation condition, without duplicating a source column. Phase two groups them into
            // merged-table entries and serializes the result.
            var mergedTables = new List<MergedTable>();
            var tmpMerged = new List<StageColumnObject>();

            foreach (DwhViewBlockObject viewBlock in ViewBlocks)
            {
                foreach (var stageTable in viewBlock.Stage.Tables)
                {
                    foreach (StageColumnObject stageCol in stageTable.Columns.Where(x => x.Use))
                    {
                        if (stageCol.SourceColumn != null && stageCol.SourceColumn.GetType() == typeof(SourceColumn) && (stageCol.SourceColumn as SourceColumn).MergedColumn != null && stageCol.Parent != null && stageCol.Parent.SourceTable != null && stageCol.Parent.SourceTable.GetType() == typeof(SourceTable) && (stageCol.Parent.SourceTable as SourceTable).MergedTable != null && !tmpMerged.Any(c => c.SourceColumn == stageCol.SourceColumn))
                            tmpMerged.Add(stageCol);
                    }

                    if (stageTable.TableRelations != null)
                    {
                        foreach (TableRelation<ISqlTable, StageColumnObject> relation in stageTable.TableRelations)
                        {
                            if (relation.RelatedFieldRelationships != null)
                            {
                                foreach (RelationCondition<StageColumnObject, StageColumnObject> condition in relation.RelatedFieldRelationships)
                                {
                                    // Relation columns are collected even when they are not marked
                                    // Use, so columns that only appear in joins still reach the
                                    // export.
                                    if (condition.Column != null && condition.Column.SourceColumn != null && condition.Column.SourceColumn.GetType() == typeof(SourceColumn) && (condition.Column.SourceColumn as SourceColumn).MergedColumn != null && condition.Column.Parent != null && condition.Column.Parent.SourceTable != null && condition.Column.Parent.SourceTable.GetType() == typeof(SourceTable) && (condition.Column.Parent.SourceTable as SourceTable).MergedTable != null)
                                        if (!tmpMerged.Any(c => c.SourceColumn == condition.Column.SourceColumn))
                                            tmpMerged.Add(condition.Column);

                                    if (condition.RelationColumn != null && condition.RelationColumn.SourceColumn != null && condition.RelationColumn.SourceColumn.GetType() == typeof(SourceColumn) && (condition.RelationColumn.SourceColumn as SourceColumn).MergedColumn != null && condition.RelationColumn.Parent != null && condition.RelationColumn.Parent.SourceTable != null && condition.RelationColumn.Parent.SourceTable.GetType() == typeof(SourceTable) && (condition.RelationColumn.Parent.SourceTable as SourceTable).MergedTable != null)
                                        if (!tmpMerged.Any(c => c.SourceColumn == condition.RelationColumn.SourceColumn))
                                            tmpMerged.Add(condition.RelationColumn);
                                }
                            }
                        }
                    }
                }
            }

            foreach (StageColumnObject stageColumn in tmpMerged)
            {
                // Phase one already checked the exact types, so these as-casts yield non-null
                // values for every collected column.
                if (stageColumn.SourceColumn != null && (stageColumn.SourceColumn as SourceColumn).MergedColumn != null && stageColumn.Parent != null && stageColumn.Parent.SourceTable != null && (stageColumn.Parent.SourceTable as SourceTable).MergedTable != null)
                {
                    MergedTable mridx = (stageColumn.Parent.SourceTable as SourceTable).MergedTable;
                    // Entries are matched by TableNameStage, so source tables whose merged tables
                    // share a stage name end up in one entry.
                    MergedTable mridx_nc = mergedTables.FirstOrDefault(t => t.TableNameStage == mridx.TableNameStage);
                    if (mridx_nc == null)
                    {
                        mridx_nc = Utils.SetMergedTableValues(mridx);
                        mergedTables.Add(mridx_nc);
                    }

                    // A merged column is added to an entry at most once per ColumnNameStage.
                    MergedColumn mrdc = mridx_nc.MergedColumns.FirstOrDefault(c => c.ColumnNameStage == (stageColumn.SourceColumn as SourceColumn).MergedColumn.ColumnNameStage);
                    if (mrdc == null)
                    {
                        // The clone, not the MergedColumn held by the source column, is flagged as
                        // selected and added to the entry.
                        mrdc = (stageColumn.SourceColumn as SourceColumn).MergedColumn.Clone();
                        mrdc.IsSelected = true;

                        mridx_nc.MergedColumns.Add(mrdc);
                    }

                }
            }

            // Serializes the list even when it is empty.
            FileXmlSerializer.Serialize(fileName, mergedTables, false);
        }
    }
}
