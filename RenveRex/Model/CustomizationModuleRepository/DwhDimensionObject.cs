/*
 * Keeps a dimension's data-warehouse table definition in line with its source tables and builds
 * the column lists used to generate it. After deserialization, each stage table and column is
 * re-linked to the matching table and column in the customization data source. Data types are
 * refreshed, vanished columns and tables are dropped and new source columns are added. Generation
 * then works out the key columns and fills DwhColumns, the view, insert-select and update column
 * lists from the dimension's attributes and custom attributes. These steps share the inherited
 * Stage, DwhColumns and CustomIndexColumns state.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Dimension flavour of the DWH object; the members below read attributes and tables through a
    /// parent that must be a DimensionObject.
    /// </summary>
    public class DwhDimensionObject : DwhDimensionCore
    {
        #region Properties


        /// <summary>
        /// Null when Parent is not a DimensionObject; the methods below dereference it directly, so
        /// they require a dimension parent.
        /// </summary>
        public DimensionObject ParentObj => Parent as DimensionObject;
        #endregion

        #region Constructors

        /// <summary>
        /// Used by Json.NET when deserializing; unlike the other constructors it passes no object
        /// type or parent to the base.
        /// </summary>
        [JsonConstructor]
        public DwhDimensionObject() : base()
        { }

        /// <summary>
        /// A new dimension gets its table name from the parent's AnalyticalObjectId, and then its
        /// primary key column is created and inserted.
        /// </summary>
        public DwhDimensionObject(DimensionObject parentDimensionObject)
            : base(DwhObjectType.Dim, parentDimensionObject)
        {
            SetDwhTableName(parentDimensionObject.AnalyticalObjectId);
            InitAndInsertPrimaryKey();
        }

        /// <summary>
        /// Wraps an existing table name; the reload flag goes to the base constructor unchanged.
        /// </summary>
        public DwhDimensionObject(DimensionObject parentCustomizationObject, string tableName, bool reloadDwhColumns = false)
            : base(DwhObjectType.Dim, parentCustomizationObject, tableName, reloadDwhColumns
        )
        { }

        #endregion

        #region XmlRenegerationHelpers

        /// <summary>
        /// The null-conditional chain yields null if any link from this object to the data source
        /// is missing.
        /// </summary>
        [JsonIgnore]
        private DataSource4Customization DataSource => ParentObj?.Parent?.CustomizationDataSource;

        /// <summary>
        /// Returns false as soon as the source table of a main stage table can no longer be found;
        /// tables after it in the loop are then left unprocessed.
        /// </summary>
        public override bool SetStageTableObjectsAfterDeserialization()
        {
            base.SetStageTableObjectsAfterDeserialization();
            // Reset on every call; it collects the stage tables whose source table has
            // disappeared, including a main table that causes the early false.
            RemovedSourceTables = new List<StageTableObject>();
            // Walking backwards lets tables be removed during the loop without shifting the
            // entries still to be visited.
            for (int i = Stage.Tables.Count - 1; i >= 0; i--)
            {
                StageTableObject stageTableObject = Stage.Tables[i];
                if (stageTableObject.SourceTable.SourceType == SourceType.Ax)
                {
                    // Ax names match ignoring spaces and case, so a stored "Cust Table" finds a
                    // source table named "CUSTTABLE".
                    var srcTbl = DataSource.SourceTables.FirstOrDefault(s =>
                        s.Name.Replace(" ", "").ToLowerInvariant() ==
                        stageTableObject.SourceTable.Name.Replace(" ", "").ToLowerInvariant());
                    if (srcTbl != null)
                    {
                        stageTableObject.SourceTable = srcTbl;
                        // Also walks backwards, because columns may be removed from the stage
                        // while iterating.
                        for (int j = stageTableObject.Columns.Count - 1; j >= 0; j--)
                        {
                            StageColumnObject stageColumnObject = stageTableObject.Columns[j];
                            // These three columns are kept as they are and are not matched against
                            // the source table.
                            if (stageColumnObject.Name == "StageTimestamp" ||
                                stageColumnObject.Name == "DataSourceID" ||
                                stageColumnObject.Name == "CompanyID")
                                continue;
                            // The attribute, if any, whose DWH column is bound to exactly this
                            // stage column instance.
                            var dAttr = ParentObj.DimensionAttributes.FirstOrDefault(x =>
                                x.DwhColumn != null && x.DwhColumn.StageColumn != null &&
                                x.DwhColumn.StageColumn == stageColumnObject);
                            // A stage column without a SourceColumn yields null here and is then
                            // handled like a column whose source disappeared.
                            var srcCol = stageColumnObject.SourceColumn != null
                                ? srcTbl.Columns.FirstOrDefault(c => c.Name.Replace(" ", "").ToLowerInvariant() ==
                                stageColumnObject.SourceColumn.Name.Replace(" ", "").ToLowerInvariant())
                                : null;
                            if (srcCol != null)
                            {
                                stageColumnObject.SourceColumn = srcCol;
                                // The type is recomputed from the fresh source column with the
                                // instance's decimal precision and copied to the bound attribute's
                                // DWH column, so stage and DWH types stay equal.
                                stageColumnObject.DataType = Utils.GetSqlDataTypeForDimAttribute(srcCol, Parent.GetDecimalPrecisionFromInstance());
                                if (dAttr != null)
                                    dAttr.DwhColumn.ColumnDataType = stageColumnObject.DataType;
                            }
                            else
                            {
                                // A vanished column bound to an attribute is deleted through that
                                // attribute; an unbound one is taken out of the custom index first
                                // and then out of the stage.
                                if (dAttr != null)
                                    ParentObj.DeleteAttributeWithoutSouce(dAttr);
                                else
                                {
                                    if (HasCustomIndexColumns && CustomIndexColumns.Contains(stageColumnObject))
                                        CustomIndexColumns.Remove(stageColumnObject);
                                    Stage.RemoveStageColumn(stageColumnObject);
                                }
                            }
                        }
                        // Source columns that no stage column points to are new; Except uses
                        // default equality, which works because matched stage columns were just
                        // re-pointed to srcTbl's own column objects.
                        var newCols = srcTbl.Columns
                        .Except(from x in stageTableObject.Columns select x.SourceColumn as SourceColumn);

                        if (newCols != null)
                        {
                            foreach (var col in newCols)
                            {
                                // Each new source column gets a stage column typed by the same
                                // rule as the refreshed ones.
                                var stgCol = new StageColumnObject(col);
                                stgCol.DataType = Utils.GetSqlDataTypeForDimAttribute(col, Parent.GetDecimalPrecisionFromInstance());
                                stageTableObject.AddColumn(stgCol);
                            }
                        }
                    }
                    else
                    {
                        // A missing source table is recorded; losing the main table aborts with
                        // false, while any other table is removed from the dimension.
                        RemovedSourceTables.Add(stageTableObject);
                        if (stageTableObject.IsMainTable)
                            return false;
                        ParentObj.RemoveDimensionTable(stageTableObject);
                    }
                }
                else if (stageTableObject.SourceTable.SourceType == SourceType.Framework_Help ||
                    stageTableObject.SourceTable.SourceType == SourceType.Framework_Setup ||
                    stageTableObject.SourceTable.SourceType == SourceType.Framework_Dim ||
                    stageTableObject.SourceTable.SourceType == SourceType.Framework_Fact ||
                    stageTableObject.SourceTable.SourceType == SourceType.Framework_Metadata ||
                    stageTableObject.SourceTable.SourceType == SourceType.Framework_Other)
                {
                    // Framework tables match on exact FullTableName; the stored SourceTable is
                    // assumed to be a SourceFrameworkTable for these source types.
                    var srcTbl = DataSource.FrameworkTables.FirstOrDefault(s => s.FullTableName ==
                        (stageTableObject.SourceTable as SourceFrameworkTable).FullTableName);
                    if (srcTbl != null)
                    {
                        stageTableObject.SourceTable = srcTbl;
                        for (int j = stageTableObject.Columns.Count - 1; j >= 0; j--)
                        {
                            StageColumnObject stageColumnObject = stageTableObject.Columns[j];
                            var dAttr = ParentObj.DimensionAttributes.FirstOrDefault(x =>
                                x.DwhColumn != null && x.DwhColumn.StageColumn != null &&
                                x.DwhColumn.StageColumn == stageColumnObject);
                            // Columns without a SourceColumn, such as system columns, are kept
                            // as they are.
                            if (stageColumnObject.SourceColumn == null)
                                continue;
                            // Unlike the Ax branch, column names here match exactly, including
                            // case and spaces.
                            var srcCol = srcTbl.Columns.FirstOrDefault(c => c.Name == stageColumnObject.SourceColumn.Name);
                            if (srcCol != null)
                            {
                                stageColumnObject.SourceColumn = srcCol;
                                // Numeric and decimal types take the instance precision in place
                                // of their own, so "numeric(18,2)" becomes "numeric(" plus that
                                // precision plus ")"; any other type name is copied verbatim.
                                if (srcCol.DataTypeName.StartsWith("numeric"))
                                    stageColumnObject.DataType = $"numeric({Parent.GetDecimalPrecisionFromInstance()})";
                                else if (srcCol.DataTypeName.StartsWith("decimal"))
                                    stageColumnObject.DataType = $"decimal({Parent.GetDecimalPrecisionFromInstance()})";
                                else stageColumnObject.DataType = srcCol.DataTypeName;
                                if (dAttr != null)
                                    dAttr.DwhColumn.ColumnDataType = stageColumnObject.DataType;
                            }
                            else
                            {
                                if (dAttr != null)
                                    ParentObj.DeleteAttributeWithoutSouce(dAttr);
                                else
                                {
                                    if (HasCustomIndexColumns && CustomIndexColumns.Contains(stageColumnObject))
                                        CustomIndexColumns.Remove(stageColumnObject);
                                    Stage.RemoveStageColumn(stageColumnObject);
                                }
                            }
                        }
                        // New columns are found by name rather than by reference; the query runs
                        // lazily in the foreach, so a column added in the loop counts for later
                        // checks, and a second source column with the same name is skipped.
                        var newCols = from c in srcTbl.Columns
                                      where (from col in
                                                 (from x in stageTableObject.Columns where x.SourceColumn != null select x.SourceColumn)
                                             select col).All(col => col.Name != c.Name)
                                      select c;
                        if (newCols != null)
                        {
                            foreach (var col in newCols)
                            {
                                // Framework stage columns are created with the Dim object type,
                                // unlike the Ax ones.
                                StageColumnObject sc = new StageColumnObject(col, DwhObjectType.Dim);
                                if (col.DataTypeName.StartsWith("numeric"))
                                    sc.DataType = $"numeric({Parent.GetDecimalPrecisionFromInstance()})";
                                else if (col.DataTypeName.StartsWith("decimal"))
                                    sc.DataType = $"decimal({Parent.GetDecimalPrecisionFromInstance()})";
                                else sc.DataType = col.DataTypeName;
                                stageTableObject.AddColumn(sc);
                            }
                        }
                    }
                    else
                    {
                        // Same removal rule as for Ax tables: recorded, false for the main table,
                        // otherwise removed.
                        RemovedSourceTables.Add(stageTableObject);
                        if (stageTableObject.IsMainTable)
                            return false;
                        ParentObj.RemoveDimensionTable(stageTableObject);
                    }
                }
            }
            // True even when non-main tables were removed; those are listed in
            // RemovedSourceTables.
            return true;
        }
        #endregion

        #region XmlGenerationHelpers


        /// <summary>
        /// Picks the key columns first: custom index columns win, then the dimension index keys,
        /// then the main source table's primary key. Primary key, attribute and custom columns are
        /// then added to the DWH, view, insert and update lists.
        /// </summary>
        protected override void BuildColumnsFromRelation()
        {
            // Holds source columns, which are later compared with each stage column's SourceColumn
            // to tell key columns from the rest.
            List<SourceObjectBase> indexColumns = new List<SourceObjectBase>();
            if (HasCustomIndexColumns)
            {
                foreach (var col in CustomIndexColumns.Where(x => x.SourceColumn != null && !x.IsSystem))
                    indexColumns.Add(col.SourceColumn);
            }
            else if (DimensionIndex != null && DimensionIndex.KeyColumns != null && DimensionIndex.KeyColumns.Any())
            {
                foreach (var col in DimensionIndex.KeyColumns.Where(x => x.SourceColumn != null && !x.IsSystem))
                {
                    indexColumns.Add(col.SourceColumn);
                }
            }
            else if (Stage != null && Stage.MainTable != null && Stage.MainTable.SourceTable != null)
            {
                // The exact type check means a subclass of SourceTable would match neither branch
                // and leave indexColumns empty.
                if (Stage.MainTable.SourceTable.GetType() == typeof(SourceTable))
                {
                    SourceTable srcAxTbl = Stage.MainTable.SourceTable as SourceTable;
                    // When a merged table marks any column as part of a custom primary key, that
                    // set replaces the table's own primary key; ArrayNo == 1 keeps only the first
                    // element of array columns.
                    if (srcAxTbl.MergedTable != null && srcAxTbl.MergedTable.MergedColumns != null && srcAxTbl.MergedTable.MergedColumns.Any(x => x.IsPartOfCustomPrimaryKey))
                    {
                        foreach (var col in srcAxTbl.Columns.Where(x => x.ArrayNo == 1 && x.MergedColumn != null && x.MergedColumn.IsPartOfCustomPrimaryKey))
                            indexColumns.Add(col);
                    }
                    else if (srcAxTbl.PrimaryKey != null && srcAxTbl.PrimaryKey.KeyColumns != null)
                    {
                        foreach (var col in srcAxTbl.PrimaryKey.KeyColumns)
                            indexColumns.Add(col);
                    }

                }
                else if (Stage.MainTable.SourceTable.GetType() == typeof(SourceFrameworkTable))
                {
                    SourceFrameworkTable srcFrmwTbl = Stage.MainTable.SourceTable as SourceFrameworkTable;
                    if (srcFrmwTbl.PrimaryKey != null && srcFrmwTbl.PrimaryKey.KeyColumns != null)
                    {
                        foreach (var col in srcFrmwTbl.PrimaryKey.KeyColumns)
                            indexColumns.Add(col);
                    }
                }
            }
            // The table's primary key is added only once, before all attribute columns.
            if (!DwhColumns.Contains(TablePrimaryKey))
                DwhColumns.Add(TablePrimaryKey);

            // Identity columns are skipped. Since true sorts first in a descending order, system
            // columns come first, then key columns, then the rest, each group keeping its
            // attribute order.
            foreach (DimensionAttributeObject dimAttr in ParentObj.DimensionAttributes.Where(y => y.DwhColumn != null && !y.DwhColumn.IsIdentity).OrderByDescending(x => x.DwhColumn.IsIdentity).ThenByDescending(x => x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn.IsSystem).ThenByDescending(x => indexColumns != null && x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn.SourceColumn != null && indexColumns.Contains(x.DwhColumn.StageColumn.SourceColumn)))
            {
                // With custom index columns, every unlocked stage column goes into the placeholder
                // section; otherwise system columns are also kept out.
                bool useInPlaceholdedSection = false;
                StageColumnObject stageColumnObject = dimAttr.DwhColumn.StageColumn;
                if (HasCustomIndexColumns)
                {
                    if (stageColumnObject != null && !stageColumnObject.IsLocked)
                        useInPlaceholdedSection = true;

                }
                else
                {
                    if (stageColumnObject != null && !stageColumnObject.IsSystem && !stageColumnObject.IsLocked)
                        useInPlaceholdedSection = true;
                }

                dimAttr.DwhColumn.UseInPlaceholdedSection = useInPlaceholdedSection;
                DwhColumns.Add(dimAttr.DwhColumn);
                if (stageColumnObject != null)
                {
                    ViewColumn viewColumn = new ViewColumn(stageColumnObject, DwhObjectType, dimAttr.DwhColumn.ColumnName, null, useInPlaceholdedSection);

                    // For enum source columns, a key member keeps the SQL type derived from its
                    // source, while any other enum column is stored as nvarchar(255).
                    if (stageColumnObject.SourceColumn != null && stageColumnObject.SourceColumn.GetType() == typeof(SourceColumn) && (stageColumnObject.SourceColumn as SourceColumn).Enum != null)
                    {
                        bool sourceColumnIsPartOfIndex = indexColumns.Contains(stageColumnObject.SourceColumn); ;
                        if (sourceColumnIsPartOfIndex)
                        {
                            string dt = Utils.GetSqlDataTypeForDimAttribute(stageColumnObject.SourceColumn as SourceColumn, Parent.GetDecimalPrecisionFromInstance());
                            dimAttr.DwhColumn.SetColumnDataType(dt);
                        }
                        else
                            dimAttr.DwhColumn.SetColumnDataType("nvarchar(255)");
                        if (stageColumnObject.CustomSqlViewExpression != null)
                            viewColumn.CreateCustomExpression(stageColumnObject.CustomSqlViewExpression);
                        else
                            viewColumn.CreateViewExpressionForEnumField(sourceColumnIsPartOfIndex);
                    }
                    else
                    {
                        // Non-enum columns pass IsNull and NullIf to the view. A custom expression
                        // wins; otherwise only the exact types int, bigint, tinyint and smallint
                        // get the integer expression, and every other type gets the varchar one.
                        viewColumn.SetIsNullAndNullIfForView(dimAttr.DwhColumn.IsNull, dimAttr.DwhColumn.NullIf);
                        if (stageColumnObject.CustomSqlViewExpression != null)
                            viewColumn.CreateCustomExpression(stageColumnObject.CustomSqlViewExpression);
                        else
                        {
                            if (dimAttr.DwhColumn.ColumnDataType == "int" || dimAttr.DwhColumn.ColumnDataType == "bigint" || dimAttr.DwhColumn.ColumnDataType == "tinyint" || dimAttr.DwhColumn.ColumnDataType == "smallint")
                                viewColumn.CreateViewExpressionForIntDimensionColumn();
                            else viewColumn.CreateViewExpressionForVarcharDimensionColumn();
                        }
                    }
                    // A column is reloaded on update only when flagged UpdateOnProcess, not a
                    // system column, backed by a source column and not a key column.
                    if (dimAttr.DwhColumn.UpdateOnProcess && dimAttr.DwhColumn.StageColumn != null && !dimAttr.DwhColumn.StageColumn.IsSystem && dimAttr.DwhColumn.StageColumn.SourceColumn != null && !indexColumns.Contains(dimAttr.DwhColumn.StageColumn.SourceColumn))
                    {
                        LoadUpdateColumns.Add(viewColumn);
                    }
                    DwhViewColumns.Add(viewColumn);
                    // The insert-select list gets its own ViewColumn built from the same
                    // arguments, without the expression set up above.
                    DwhInsertSelectColumns.Add(new ViewColumn(stageColumnObject, DwhObjectType, dimAttr.DwhColumn.ColumnName, null, useInPlaceholdedSection));
                }
            }

            // custom columns
            foreach (DimensionAttributeObject dimAttr in ParentObj.CustomDimensionAttributes)
            {
                // Custom attributes always go into the placeholder section and take their type and
                // view expression from the attribute itself.
                var useInPlaceholdedSection = true;
                dimAttr.DwhColumn.UseInPlaceholdedSection = useInPlaceholdedSection;
                dimAttr.DwhColumn.SetColumnDataType(dimAttr.CustomSqlDataType);
                DwhColumns.Add(dimAttr.DwhColumn);
                ViewColumn viewColumn = new ViewColumn(dimAttr.DwhColumn.ColumnName);
                viewColumn.CreateCustomExpression(dimAttr.CustomSqlViewExpression);
                viewColumn.UseInPlaceholdedSection = useInPlaceholdedSection;
                DwhViewColumns.Add(viewColumn);
                // Unlike stage-backed attributes, custom ones need only UpdateOnProcess to join
                // the update list.
                if (dimAttr.DwhColumn.UpdateOnProcess)
                {
                    LoadUpdateColumns.Add(viewColumn);
                }
                // The insert column refers to the attribute id and the quoted view name instead of
                // a stage column.
                ViewColumn insertViewColumn = new ViewColumn(DwhObjectType, dimAttr.DwhColumn.ColumnName, dimAttr.AnalyticalObjectId, DwhViewNameQ, false, null);
                insertViewColumn.UseInPlaceholdedSection = useInPlaceholdedSection;
                DwhInsertSelectColumns.Add(insertViewColumn);

            }

        }

        /// <summary>
        /// Rebuilds DwhColumns only from records the data source returns for the deployed table.
        /// </summary>
        protected override void ReloadColumnsFromDeployedDwhDimension(string tableName)
        {
            DwhColumns.Clear();
            var hbTableColumnsData = ParentObj.Parent.CustomizationDataSource.GetDwhColumnsRecordsForTable(tableName);
            // In each record, index 1 is the column name, index 2 is passed as the second
            // constructor argument, and index 3 is a flag. Only the exact string "True" sets it,
            // so "true" gives false.
            foreach (string[] data in hbTableColumnsData)
            {
                // A repeated column name keeps only its first record.
                if (!DwhColumns.Any(x => x.ColumnName == data[1]))
                {
                    DwhColumnObject dwhColumn = new DwhColumnObject(data[1], data[2], data[3] == "True", false);
                    DwhColumns.Add(dwhColumn);
                }
            }
        }
        #endregion

    }
}
