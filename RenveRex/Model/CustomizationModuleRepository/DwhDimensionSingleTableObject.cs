/*
 * Keeps a single-table data-warehouse dimension in step with its parent DimensionObject and the
 * customization data source reached through that parent's parent. After deserialization,
 * SetStageTableObjectsAfterDeserialization re-links each stage table to the current source
 * metadata. It drops columns or attributes whose source has vanished, adds new source columns, and
 * removes or rejects tables whose source is gone. RebuildDwhDimension picks a rebuild routine by
 * customization type. BuildColumnsFromRelatedTable fills the inherited DwhColumns, ViewBlock,
 * LoadUpdateColumns and DwhInsertSelectColumns collections from the dimension attributes, using
 * GetIndexColumns to decide ordering, data types and which columns are refreshed on load.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class DwhDimensionSingleTableObject : DwhDimensionSingleTableCore
    {
        /// <summary>
        /// Yields null when Parent is not a DimensionObject, because of the as cast.
        /// </summary>
        [JsonIgnore]
        private DimensionObject ParentDim => Parent as DimensionObject;
        /// <summary>
        /// Walks from this table to its dimension, then to the dimension's parent, and returns that
        /// parent's CustomizationDataSource, or null when Parent or the dimension's parent is
        /// missing.
        /// </summary>
        [JsonIgnore]
        internal DataSource4Customization DataSource
        {
            get
            {
                return ((Parent != null) && (ParentDim.Parent != null) && (ParentDim.Parent.CustomizationDataSource != null))
                    ? ParentDim.Parent.CustomizationDataSource
                    : null;
            }
        }


        /// <summary>
        /// Parameterless constructor that Json.NET uses when deserializing.
        /// </summary>
        [JsonConstructor]
        public DwhDimensionSingleTableObject()
            : base()
        { }

        /// <summary>
        /// Passes the parent's AnalyticalObjectId in the slot the other constructor uses for the
        /// table name, with column reload turned off.
        /// </summary>
        public DwhDimensionSingleTableObject(DimensionObject parentDimensionObject)
        : base(parentDimensionObject, parentDimensionObject.AnalyticalObjectId, false)
        { }

        public DwhDimensionSingleTableObject(DimensionObject parentDimensionObject, string tableName, bool reloadDwhColumns = false)
           : base(parentDimensionObject, tableName, reloadDwhColumns)
        { }

        public override bool SetStageTableObjectsAfterDeserialization()
        {
            // Reset on every call, so after the pass it lists only the stage tables dropped during
            // this pass.
            RemovedSourceTables = new List<StageTableObject>();
            if (Stage != null)
            {
                // Iterating from the end means an entry removed at the current index leaves the
                // indices still to be visited unchanged.
                for (int i = Stage.Tables.Count - 1; i >= 0; i--)
                {
                    var type = Stage.Tables[i].GetType();
                    // Exact type comparison, so instances of types derived from StageTableObject
                    // are not re-linked here.
                    if (type == typeof(StageTableObject))
                    {
                        var stageTable = Stage.Tables[i] as StageTableObject;
                        // Nav source tables are looked up in DataSource.SourceTables by name, and
                        // their columns by ID.
                        if (stageTable.SourceTable.SourceType == SourceType.Nav)
                        {
                            SourceTable navSourceTable = DataSource.SourceTables.FirstOrDefault(s => s.Name == stageTable.SourceTable.Name);
                            if (navSourceTable != null)
                            {
                                // From here on the stage table points at the freshly loaded source
                                // table object rather than the deserialized one.
                                stageTable.SourceTable = navSourceTable;
                                // Backwards for the same reason as the table loop, since columns
                                // can be removed from this table inside the loop.
                                for (int j = stageTable.Columns.Count - 1; j >= 0; j--)
                                {
                                    StageColumnObject column = stageTable.Columns[j];
                                    // System columns are kept as they are and never matched
                                    // against the source.
                                    if (column.IsSystem) continue;
                                    var sourceColumn = navSourceTable.Columns.FirstOrDefault(c => c.ID == column.ID);
                                    if (sourceColumn != null)
                                    {
                                        column.SourceColumn = sourceColumn;
                                        // The SQL type is recomputed from the current source
                                        // column, using the stage decimal precision of the data
                                        // source instance.
                                        column.DataType = Utils.GetSqlDataTypeForDimAttribute(sourceColumn, ParentDim.Parent.CustomizationDataSource.Instance.DecimalPrecisionStage);
                                    }
                                    else
                                    {
                                        // A column with no source left is either owned by a
                                        // dimension attribute, which is then deleted through the
                                        // parent dimension, or it is removed directly from the
                                        // stage.
                                        var dimColumn = ParentDim.DimensionAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn == column);
                                        if (dimColumn != null)
                                        {
                                            ParentDim.DeleteAttributeWithoutSouce(dimColumn);
                                        }
                                        else
                                        {
                                            // Dropped from the custom index list first, so the
                                            // index never keeps a column that no longer exists in
                                            // the stage.
                                            if (HasCustomIndexColumns && CustomIndexColumns.Contains(column))
                                               CustomIndexColumns.Remove(column);
                                            Stage.RemoveStageColumn(column);
                                        }
                                    }
                                }

                                // Compares the source table's columns with the SourceColumn
                                // objects the stage columns point at, which for matched columns
                                // are the objects just taken from navSourceTable. Any source
                                // column left over is new and gets a stage column.
                                var sourceColumns = navSourceTable.Columns.Except(stageTable.Columns.Select(x => x.SourceColumn as SourceColumn));
                                if (sourceColumns != null)
                                {
                                    foreach (SourceColumn column in sourceColumns)
                                    {
                                        var col = new StageColumnObject(column);
                                        col.DataType = Utils.GetSqlDataTypeForDimAttribute(column, ParentDim.Parent.CustomizationDataSource.Instance.DecimalPrecisionStage);
                                        stageTable.AddColumn(col);
                                    }
                                }
                            }
                            else
                            {
                                // Recorded before the main-table check, so RemovedSourceTables
                                // includes the table even when the exception below is thrown.
                                RemovedSourceTables.Add(stageTable);
                                if (stageTable.IsMainTable)
                                {
                                    // A missing main table aborts the whole pass with an
                                    // exception, while missing secondary tables are only removed.
                                    throw new NullReferenceException("Missing source for main dimension table!");
                                }

                                Parent.RemoveDimensionTable(stageTable);
                            }
                        }
                        else if (stageTable.SourceTable.SourceType == SourceType.Framework_Help || stageTable.SourceTable.SourceType == SourceType.Framework_Setup ||
                            stageTable.SourceTable.SourceType == SourceType.Framework_Dim || stageTable.SourceTable.SourceType == SourceType.Framework_Fact ||
                            stageTable.SourceTable.SourceType == SourceType.Framework_Metadata || stageTable.SourceTable.SourceType == SourceType.Framework_Other)
                        {
                            // Framework tables are matched by FullTableName. The cast relies on
                            // the stage table's source already being a SourceFrameworkTable.
                            SourceFrameworkTable frTable = DataSource.FrameworkTables.FirstOrDefault(s => s.FullTableName == (stageTable.SourceTable as SourceFrameworkTable).FullTableName);
                            if (frTable != null)
                            {
                                stageTable.SourceTable = frTable;


                                // Framework columns are matched by Name, and unlike the Nav
                                // branch, system columns are not skipped. A system column with no
                                // same-named source column is therefore removed as well.
                                for (int j = stageTable.Columns.Count - 1; j >= 0; j--)
                                {
                                    StageColumnObject column = stageTable.Columns[j];
                                    var sourceColumn = frTable.Columns.FirstOrDefault(c => c.Name == column.Name);
                                    if (sourceColumn != null)
                                    {
                                        column.SourceColumn = sourceColumn;
                                        // Numeric and decimal source types lose their own
                                        // precision and take the stage precision instead, so a
                                        // decimal source column becomes "decimal(" plus
                                        // DecimalPrecisionStage plus ")". Every other type is
                                        // copied unchanged.
                                        if (sourceColumn.DataType.StartsWith("numeric"))
                                            column.DataType = string.Format("numeric({0})", ParentDim.Parent.CustomizationDataSource.Instance.DecimalPrecisionStage);
                                        else if (sourceColumn.DataType.StartsWith("decimal"))
                                            column.DataType = string.Format("decimal({0})", ParentDim.Parent.CustomizationDataSource.Instance.DecimalPrecisionStage);
                                        else
                                            column.DataType = sourceColumn.DataType;
                                    }
                                    else
                                    {
                                        var dimColumn = ParentDim.DimensionAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn == column);
                                        if (dimColumn != null)
                                        {
                                            ParentDim.DeleteAttributeWithoutSouce(dimColumn);
                                        }
                                        else
                                        {
                                            if (HasCustomIndexColumns && CustomIndexColumns.Contains(column))
                                                CustomIndexColumns.Remove(column);
                                            Stage.RemoveStageColumn(column);
                                        }
                                    }
                                }

                                // Framework columns whose name matches no stage column's source
                                // column are treated as new and appended.
                                var sourceColumns = frTable.Columns.Where(c => stageTable.Columns.Select(x => x.SourceColumn)
                                            .All(col => col.Name != c.Name));
                                if (sourceColumns != null)
                                {
                                    foreach (SourceFrameworkColumn column in sourceColumns)
                                    {
                                        var col = new StageColumnObject(column, DwhObjectType.Fact);
                                        if (column.DataType.StartsWith("numeric"))
                                            col.DataType = string.Format("numeric({0})", ParentDim.Parent.CustomizationDataSource.Instance.DecimalPrecisionStage);
                                        else if (column.DataType.StartsWith("decimal"))
                                            col.DataType = string.Format("decimal({0})", ParentDim.Parent.CustomizationDataSource.Instance.DecimalPrecisionStage);
                                        else
                                            col.DataType = column.DataType;
                                        stageTable.AddColumn(col);
                                    }
                                }
                            }
                            else
                            {
                                RemovedSourceTables.Add(stageTable);
                                if (stageTable.IsMainTable)
                                {
                                    throw new NullReferenceException("Missing source for main fact table!");
                                }
                                // Non-main tables with no framework source are detached from the
                                // parent dimension.
                                Parent.RemoveDimensionTable(stageTable);
                            }
                        }

                    }
                }
            }

            // Always returns true. Failure is signalled only by the exceptions above.
            return true;
        }

        protected override void ReloadColumnsFromDeployedDwhDimension(string tableName)
        {
            // The existing column list is discarded and rebuilt entirely from the rows returned
            // for tableName.
            DwhColumns.Clear();
            List<string[]> rows = ParentDim.Parent.CustomizationDataSource.GetDwhColumnsRecordsForTable(tableName);
            foreach (string[] row in rows)
            {
                // Each row holds the column name at index 1 and the data type at index 2. Index 3
                // becomes the third constructor argument when it equals the literal "True". If a
                // name repeats, only its first row is kept.
                string columnName = row[1];
                if (!DwhColumns.Any(x => x.ColumnName == columnName))
                {
                    var col = new DwhColumnObject(columnName, row[2], (row[3] == "True"), false);
                    DwhColumns.Add(col);
                    // If more than one identity column is added, the last one becomes
                    // TablePrimaryKey.
                    if (col.IsIdentity) TablePrimaryKey = col;
                }
            }
        }

        public override void RebuildDwhDimension()
        {
            // Customization types not listed leave the dimension untouched. Overridden table
            // dimensions reuse the plain table rebuild.
            switch (ParentDim.CustomizationType)
            {
                case CustomizationType.CustomDimFromField:
                    RebuildDwhDimensionFromField();
                    break;
                case CustomizationType.CustomDimFromOptionField:
                    RebuildDwhDimensionFromOptionField();
                    break;
                case CustomizationType.CustomDimFromTable:
                    RebuildDwhDimensionFromTable();
                    break;
                case CustomizationType.CustomOverridenDimFromTable:
                    RebuildDwhDimensionFromTable();
                    break;
            }
        }

        protected override void BuildColumnsFromRelatedTable()
        {
            // Computed once and reused for ordering, option-field typing and the update-column
            // filter below.
            var indexColumns = GetIndexColumns();
            // The primary key is placed in DwhColumns ahead of every attribute column, unless it
            // is already there.
            if (!DwhColumns.Contains(TablePrimaryKey)) DwhColumns.Add(TablePrimaryKey);
            // Attributes without a DWH column and identity columns are skipped. The rest are
            // ordered with system stage columns first, then columns whose source is an index
            // column. Because LINQ ordering is stable, attributes keep their original order within
            // each group.
            foreach (var attr in ParentDim.DimensionAttributes.Where(y => y.DwhColumn != null && !y.DwhColumn.IsIdentity)
                                                               .OrderByDescending(x => x.DwhColumn.IsIdentity)
                                                               .ThenByDescending(x => (x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn.IsSystem))
                                                               .ThenByDescending(x => (indexColumns != null && (x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn.SourceColumn != null && indexColumns.Contains(x.DwhColumn.StageColumn.SourceColumn)))))
            {
                bool useInPlaceholdedSection = false;
                var stageColumn = attr.DwhColumn.StageColumn;
                // System and framework-locked stage columns keep their existing column names. All
                // other columns get a generated name.
                if (stageColumn != null && !stageColumn.IsSystem && !stageColumn.IsFrameworkLocked)
                    attr.DwhColumn.ColumnName = Utils.GenerateDimColumnName(stageColumn);

                // The placeholder rule depends on custom indexes. With them, any unlocked stage
                // column qualifies, system ones included. Without them, only unlocked non-system
                // columns qualify. Attributes with no stage column are never placeholders.
                if (HasCustomIndexColumns)
                {
                    if (stageColumn != null && (!stageColumn.IsLocked))
                        useInPlaceholdedSection = true;
                }
                else
                {
                    if (stageColumn != null && (!stageColumn.IsSystem && !stageColumn.IsLocked))
                        useInPlaceholdedSection = true;
                }
                attr.DwhColumn.UseInPlaceholdedSection = useInPlaceholdedSection;
                DwhColumns.Add(attr.DwhColumn);
                // Attributes without a stage column only reach DwhColumns and get no view, update
                // or insert-select entry.
                if (stageColumn != null)
                {
                    var viewColumn = new ViewColumn(stageColumn, DwhObjectType, attr.DwhColumn.ColumnName, null, useInPlaceholdedSection);

                    // Option fields are recognised by an exact SourceColumn type that carries
                    // OptionFieldValues.
                    if (stageColumn.SourceColumn != null && stageColumn.SourceColumn.GetType() == typeof(SourceColumn) && (stageColumn.SourceColumn as SourceColumn).OptionFieldValues != null)
                    {
                        bool isCaptionForIndex = indexColumns.Contains(stageColumn.SourceColumn);
                        // An option field used as an index key keeps its source SQL type. Any
                        // other option field is stored as nvarchar(255), and the flag also selects
                        // the matching view expression below.
                        if (isCaptionForIndex)
                        {
                            string dataType = Utils.GetSqlDataTypeForDimAttribute(stageColumn.SourceColumn as SourceColumn, ParentDim.Parent.CustomizationDataSource.Instance.DecimalPrecisionStage);
                            attr.DwhColumn.SetColumnDataType(dataType);
                        }
                        else
                            attr.DwhColumn.SetColumnDataType("nvarchar(255)");

                        if (stageColumn.CustomSqlViewExpression != null)
                            viewColumn.CreateCustomExpression(stageColumn.CustomSqlViewExpression);
                        else
                            viewColumn.CreateViewExpressionForOptionField(isCaptionForIndex);
                    }
                    else
                    {
                        // For ordinary columns, the null handling settings are applied first. Then
                        // a custom expression wins, and otherwise the expression is chosen by SQL
                        // type: the five integer-family types use the int form and every other
                        // type uses the varchar form.
                        viewColumn.SetIsNullAndNullIfForView(attr.DwhColumn.IsNull, attr.DwhColumn.NullIf);
                        if (stageColumn.CustomSqlViewExpression != null)
                            viewColumn.CreateCustomExpression(stageColumn.CustomSqlViewExpression);
                        else
                        {
                            switch (attr.DwhColumn.ColumnDataType)
                            {
                                case "int":
                                case "bit":
                                case "bigint":
                                case "tinyint":
                                case "smallint":
                                    viewColumn.CreateViewExpressionForIntDimensionColumn();
                                    break;
                                default:
                                    viewColumn.CreateViewExpressionForVarcharDimensionColumn();
                                    break;
                            }
                        }
                    }
                    ViewBlock.DwhViewColumns.Add(viewColumn);

                    // Only non-system, sourced columns flagged UpdateOnProcess that are not index
                    // keys are refreshed during load, so key columns are never updated in place.
                    if (attr.DwhColumn.UpdateOnProcess && attr.DwhColumn.StageColumn != null && !attr.DwhColumn.StageColumn.IsSystem && attr.DwhColumn.StageColumn.SourceColumn != null && !indexColumns.Contains(attr.DwhColumn.StageColumn.SourceColumn))
                    {
                        LoadUpdateColumns.Add(viewColumn);
                    }

                    // A separate ViewColumn instance is created for the insert-select list, so
                    // that list does not share objects with the view list.
                    DwhInsertSelectColumns.Add(new ViewColumn(stageColumn, DwhObjectType, attr.DwhColumn.ColumnName, null, useInPlaceholdedSection));
                }
            }

            // Custom attributes are appended after all regular ones. Their type and view
            // expression come straight from the attribute's custom SQL settings.
            foreach (var df in ParentDim.CustomDimensionAttributes)
            {
                var useInPlaceholdedSection = true; //those custom dim attributes can't be changed so I set placeholder too
                df.DwhColumn.UseInPlaceholdedSection = useInPlaceholdedSection;
                df.DwhColumn.SetColumnDataType(df.CustomSqlDataType);
                DwhColumns.Add(df.DwhColumn);
                var viewColumn = new ViewColumn(df.DwhColumn.ColumnName);
                viewColumn.CreateCustomExpression(df.CustomSqlViewExpression);
                viewColumn.UseInPlaceholdedSection = useInPlaceholdedSection;
                ViewBlock.DwhViewColumns.Add(viewColumn);

                if (df.DwhColumn.UpdateOnProcess)
                {
                    LoadUpdateColumns.Add(viewColumn);
                }
                // The insert-select column is built from the column name, the attribute's
                // AnalyticalObjectId and DwhViewName rather than from a stage column.
                var viewColumn2 = new ViewColumn(DwhObjectType, df.DwhColumn.ColumnName, df.AnalyticalObjectId, DwhViewName, false, null);
                viewColumn2.UseInPlaceholdedSection = useInPlaceholdedSection;
                DwhInsertSelectColumns.Add(viewColumn2);
            }

        }
        /// <summary>
        /// Source key columns are chosen by precedence: custom index columns first, then the
        /// DimensionIndex key columns, then the primary key of the main stage table's source. The
        /// first branch that applies wins, and the result is an empty list when none of them
        /// applies.
        /// </summary>
        public override IEnumerable<SourceObjectBase> GetIndexColumns()
        {
            List<SourceObjectBase> columns = new List<SourceObjectBase>();
            if (HasCustomIndexColumns)
            {
                // System columns and columns without a source are skipped, so the custom index can
                // contribute fewer entries than it holds.
                foreach (var stageColumn in CustomIndexColumns.Where(x => x.SourceColumn != null && !x.IsSystem))
                    columns.Add(stageColumn.SourceColumn);
            }
            else if (DimensionIndex != null && DimensionIndex.KeyColumns != null && DimensionIndex.KeyColumns.Any())
            {
                foreach (var dwhColumn in DimensionIndex.KeyColumns.Where(x => x.StageColumn != null && x.StageColumn.SourceColumn != null && !x.StageColumn.IsSystem))
                {
                    columns.Add(dwhColumn.StageColumn.SourceColumn);
                }
            }
            else if (Stage != null && Stage.MainTable != null && (Stage.MainTable.GetType() == typeof(StageTableObject)))
            {
                var stageTable = Stage.MainTable as StageTableObject;
                if (stageTable.SourceTable != null)
                {
                    // Exact type checks decide between Nav and framework source tables. Any other
                    // table type contributes no columns.
                    if (stageTable.SourceTable.GetType() == typeof(SourceTable))
                    {
                        SourceTable sourceTable = stageTable.SourceTable as SourceTable;
                        if (sourceTable.PrimaryKey != null && sourceTable.PrimaryKey.KeyColumns != null)
                        {
                            foreach (SourceColumn col in sourceTable.PrimaryKey.KeyColumns)
                                columns.Add(col);
                        }
                    }
                    else if (stageTable.SourceTable.GetType() == typeof(SourceFrameworkTable))
                    {
                        SourceFrameworkTable sourceTable = stageTable.SourceTable as SourceFrameworkTable;
                        if (sourceTable.PrimaryKey != null && sourceTable.PrimaryKey.KeyColumns != null)
                        {
                            foreach (SourceFrameworkColumn col in sourceTable.PrimaryKey.KeyColumns)
                                columns.Add(col);
                        }
                    }
                }
            }
            return columns;
        }
    }
}
