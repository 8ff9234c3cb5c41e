/*
 * Models the data-warehouse table behind a tabular dimension: it names the table, picks its
 * primary key and builds the columns, view columns, insert-select columns and update columns from
 * the parent dimension's attributes. After deserialization,
 * SetStageTableObjectsAfterDeserialization must run so that each stage table and column is
 * re-linked to the current source metadata from the parent's customization data source, which may
 * also delete attributes and tables. GetIndexColumns decides which source columns form the
 * business key, and BuildColumnsFromRelation uses that set for ordering, types and update columns.
 * ParentObj and DataSource are null whenever the chain of parents is incomplete.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class DwhDimensionObject : DwhDimensionCore
    {
        #region PROPERTIES

        /// <summary>
        /// Null when Parent is not a TabularDimensionObject, so every member that reads ParentObj
        /// needs a tabular dimension as parent.
        /// </summary>
        private TabularDimensionObject ParentObj => Parent as TabularDimensionObject;

        [JsonIgnore]
        private DataSource4Customization DataSource
        {
            get
            {
                // Null when ParentObj, its parent or that parent's customization data source is
                // missing.
                return ParentObj != null && ParentObj.Parent != null && ParentObj.Parent.CustomizationDataSource != null ? ParentObj.Parent.CustomizationDataSource : null;
            }
        }
        #endregion PROPERTIES

        #region CONSTRUCTORS

        #region SentialiseSupportConstructor

        /// <summary>
        /// Json.NET uses this constructor, so nothing is linked yet;
        /// SetStageTableObjectsAfterDeserialization has to run afterwards.
        /// </summary>
        [JsonConstructor]
        public DwhDimensionObject() { }

        #endregion SentialiseSupportConstructor

        public DwhDimensionObject(TabularDimensionObject parent, string dwhTableName = "") : base(DwhObjectType.Dim, parent)
        {
            // An empty or whitespace-only name falls back to an id generated by Parent.
            var tableName = !string.IsNullOrWhiteSpace(dwhTableName)
                ? dwhTableName
                : Parent.GenerateNamedObjectId();
            SetDwhTableName(tableName);

            // The double negation reduces to: the type is FrameworkDimDate, FrameworkDimCompany,
            // ManualDimension or GlobalDimension; only these reload their columns from the
            // deployed warehouse table.
            if (!(parent.CustomizationType != CustObjType.FrameworkDimDate
                && parent.CustomizationType != CustObjType.FrameworkDimCompany
                && parent.CustomizationType != CustObjType.ManualDimension)
                || parent.CustomizationType == CustObjType.GlobalDimension)
                ReloadColumnsFromDeployedDwhDimension(DWHTableName);

            // Set when the reload found a column that reports IsIdentity; otherwise a key is still
            // needed.
            if (TablePrimaryKey == null)
            {
                if (parent.CustomizationType == CustObjType.GlobalDimension)
                {
                    //take existing DWH column for primary key if we are using global dimension
                    Microsoft.AnalysisServices.Tabular.DataColumn existingColumn = parent.Table.Columns
                                                .FirstOrDefault(x => x.IsKey == true) as Microsoft.AnalysisServices.Tabular.DataColumn;
                    // For a global dimension the key reuses the source column name of the tabular
                    // table's key column with type int, and goes first in DwhColumns.
                    TablePrimaryKey = new DwhColumnObject(existingColumn.SourceColumn, "int", true, true);
                    DwhColumns.Insert(0, TablePrimaryKey);
                }
                else InitAndInsertPrimaryKey();
            }
        }

        #endregion CONSTRUCTORS

        #region METHODS

        #region METHODS - public

        /// <summary>
        /// Returns false when the main stage table no longer exists in the source, leaving any
        /// tables not yet visited unprocessed; otherwise true after removing missing columns and
        /// tables and adding new source columns.
        /// </summary>
        public override bool SetStageTableObjectsAfterDeserialization()
        {
            base.SetStageTableObjectsAfterDeserialization();

            // Reset on each call, so it only lists tables that were missing in this pass.
            RemovedSourceTables = new List<StageTableObject>();

            // Iterates backwards so that removing a dimension table during the loop does not shift
            // the indices still to be visited.
            for (var tableInd = this.Stage.Tables.Count - 1; tableInd >= 0; tableInd--)
            {
                var stgTableObj = (StageTableObject)this.Stage.Tables[tableInd];

                if (stgTableObj.SourceTable.SourceType == SourceType.Ax)
                {
                    // Ax tables match ignoring spaces and case, so a saved "Cust Table" finds
                    // "custtable".
                    var currentTable = DataSource.SourceTables.FirstOrDefault(s => s.Name.Replace(" ", "").ToLowerInvariant() == stgTableObj.SourceTable.Name.Replace(" ", "").ToLowerInvariant());
                    if (currentTable != null)
                    {
                        stgTableObj.SourceTable = currentTable;
                        // Backwards for the same reason: unmatched columns are removed while
                        // looping.
                        for (int columnInd = stgTableObj.Columns.Count - 1; columnInd >= 0; columnInd--)
                        {
                            var stageColumnObject = stgTableObj.Columns[columnInd];
                            // These three system columns are kept as they are and never matched
                            // against the source table.
                            if (stageColumnObject.Name == "StageTimestamp"
                                || stageColumnObject.Name == "DataSourceID"
                                || stageColumnObject.Name == "CompanyID"
                                )
                                continue;


                            // The base attribute, if any, whose warehouse column is fed by this
                            // stage column; it keeps its type and name in step with the source.
                            var dwhAttribute = ParentObj.BaseAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn == stageColumnObject);
                            // A stage column without a source column gets no match and is treated
                            // as gone.
                            SourceColumn sourceColumn = stageColumnObject.SourceColumn != null ? currentTable.Columns.FirstOrDefault(c => c.Name.Replace(" ", "").ToLowerInvariant() == stageColumnObject.SourceColumn.Name.Replace(" ", "").ToLowerInvariant()) : null;
                            if (sourceColumn != null)
                            {
                                stageColumnObject.SourceColumn = sourceColumn;
                                stageColumnObject.DataType = Utils.GetSqlDataTypeForDimAttribute(sourceColumn, Parent.GetDecimalPrecisionFromInstance());
                                // The stage column takes the current source spelling of the name,
                                // e.g. "Item Group" for a saved "itemgroup".
                                stageColumnObject.Name = sourceColumn.Name;
                                if (dwhAttribute != null)
                                {
                                    dwhAttribute.DwhColumn.ColumnDataType = stageColumnObject.DataType;
                                    // For these two dimension types the warehouse column name
                                    // follows the source name with spaces removed, e.g. "Item
                                    // Group" becomes "ItemGroup".
                                    if (ParentObj.CustomizationType == CustObjType.BI4DimFromField || ParentObj.CustomizationType == CustObjType.BI4DimFromEnum)
                                        dwhAttribute.DwhColumn.SetColumnName(stageColumnObject.Name.Replace(" ", ""));
                                }
                            }
                            else
                            {
                                // A column that feeds an attribute goes by deleting the attribute;
                                // otherwise it is dropped from the custom index and from the stage
                                // directly.
                                if (dwhAttribute != null) ParentObj.DeleteBaseAttribute(dwhAttribute);
                                else
                                {
                                    if (HasCustomIndexColumns && CustomIndexColumns.Contains(stageColumnObject))
                                        CustomIndexColumns.Remove(stageColumnObject);
                                    this.Stage.RemoveStageColumn(stageColumnObject);
                                }
                            }
                        }

                        // Default equality on the source columns: any source column not yet
                        // referenced by a stage column of this table gets a new stage column.
                        var colsToAdd = currentTable.Columns.Except(stgTableObj.Columns.Select(x => x.SourceColumn as SourceColumn));
                        if (colsToAdd != null)
                        {
                            foreach (SourceColumn col in colsToAdd)
                            {
                                var stageColumnObject = new StageColumnObject(col);
                                stageColumnObject.DataType = Utils.GetSqlDataTypeForDimAttribute(col, Parent.GetDecimalPrecisionFromInstance());

                                stgTableObj.AddColumn(stageColumnObject);
                            }
                        }
                    }
                    else
                    {
                        // Recorded before the main-table check, so the caller can see which table
                        // caused a false result.
                        RemovedSourceTables.Add(stgTableObj);
                        if (stgTableObj.IsMainTable)
                            return false;
                        // A missing secondary table is removed from the dimension and the loop
                        // goes on.
                        ParentObj.RemoveDimensionTable(stgTableObj);
                    }
                }
                else if (stgTableObj.SourceTable.SourceType == SourceType.Framework_Help
                    || stgTableObj.SourceTable.SourceType == SourceType.Framework_Setup
                    || stgTableObj.SourceTable.SourceType == SourceType.Framework_Dim
                    || stgTableObj.SourceTable.SourceType == SourceType.Framework_Fact
                    || stgTableObj.SourceTable.SourceType == SourceType.Framework_Metadata
                    || stgTableObj.SourceTable.SourceType == SourceType.Framework_Other
                   )
                {
                    // Framework tables match on the exact full table name, and their columns on
                    // the exact name, unlike the Ax branch.
                    var currentTable = DataSource.FrameworkTables.FirstOrDefault(s => s.FullTableName == (stgTableObj.SourceTable as SourceFrameworkTable).FullTableName);
                    if (currentTable != null)
                    {
                        stgTableObj.SourceTable = currentTable;
                        for (var columnInd = stgTableObj.Columns.Count - 1; columnInd >= 0; columnInd--)
                        {
                            var stageColumnObject = stgTableObj.Columns[columnInd];
                            var dwhAttribute = ParentObj.BaseAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn == stageColumnObject);
                            var sourceColumn = currentTable.Columns.FirstOrDefault(c => c.Name == stageColumnObject.SourceColumn.Name);
                            if (sourceColumn != null)
                            {
                                stageColumnObject.SourceColumn = sourceColumn;

                                // Numeric and decimal types are rebuilt around the instance
                                // precision, so the source precision is discarded; every other
                                // type is copied as is.
                                if (sourceColumn.DataTypeName.StartsWith("numeric")) stageColumnObject.DataType = $"numeric({Parent.GetDecimalPrecisionFromInstance()})";
                                else if (sourceColumn.DataTypeName.StartsWith("decimal")) stageColumnObject.DataType = $"decimal({Parent.GetDecimalPrecisionFromInstance()})";
                                else stageColumnObject.DataType = sourceColumn.DataTypeName;

                                if (dwhAttribute != null) dwhAttribute.DwhColumn.ColumnDataType = stageColumnObject.DataType;
                            }
                            else
                            {
                                if (dwhAttribute != null) ParentObj.DeleteBaseAttribute(dwhAttribute);
                                else
                                {
                                    if (HasCustomIndexColumns && CustomIndexColumns.Contains(stageColumnObject))
                                        CustomIndexColumns.Remove(stageColumnObject);
                                    this.Stage.RemoveStageColumn(stageColumnObject);
                                }
                            }
                        }

                        // Framework columns count as new when no stage column of this table has
                        // the same name.
                        var colsToAdd = currentTable.Columns.Where(c => stgTableObj.Columns.Select(x => x.SourceColumn as SourceObjectBase).All(col => col.Name != c.Name));
                        if (colsToAdd != null)
                        {
                            foreach (SourceFrameworkColumn col in colsToAdd)
                            {
                                StageColumnObject stageColumnObject = new StageColumnObject(col, DwhObjectType.Dim);

                                if (col.DataTypeName.StartsWith("numeric")) stageColumnObject.DataType = $"numeric({Parent.GetDecimalPrecisionFromInstance()})";
                                else if (col.DataTypeName.StartsWith("decimal")) stageColumnObject.DataType = $"decimal({Parent.GetDecimalPrecisionFromInstance()})";
                                else stageColumnObject.DataType = col.DataTypeName;
                                
                                stgTableObj.AddColumn(stageColumnObject);
                            }
                        }
                    }
                    else
                    {
                        RemovedSourceTables.Add(stgTableObj);
                        if (stgTableObj.IsMainTable)
                            return false;
                        ParentObj.RemoveDimensionTable(stgTableObj);
                    }
                }
            }
            return true;
        }

        #endregion METHODS - public

        #region METHODS - private

        /// <summary>
        /// Fills DwhColumns with the primary key first, then non-identity base attributes with
        /// system columns ahead of index columns, then custom attributes; for each, view,
        /// insert-select and update columns are added as needed.
        /// </summary>
        protected override void BuildColumnsFromRelation()
        {
            // Never null, because GetIndexColumns always returns a list, possibly empty.
            var indexColumns = GetIndexColumns();
            if (!DwhColumns.Contains(TablePrimaryKey)) DwhColumns.Add(TablePrimaryKey);
            foreach (AttributeObject objectAttributeObject in ParentObj.BaseAttributes.Where(y => y.DwhColumn != null && !y.DwhColumn.IsIdentity).OrderByDescending(x => x.DwhColumn.IsIdentity).ThenByDescending(x => x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn.IsSystem).ThenByDescending(x => indexColumns != null && x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn.SourceColumn != null && indexColumns.Contains(x.DwhColumn.StageColumn.SourceColumn)))
            {
                bool useInPlaceholdedSection = false;
                var stageColumn = objectAttributeObject.DwhColumn.StageColumn;
                // With custom index columns, system columns may also go into the placeholder
                // section; without them only unlocked non-system columns do.
                if (HasCustomIndexColumns)
                {
                    if (stageColumn != null && !stageColumn.IsLocked)
                        useInPlaceholdedSection = true;
                }
                else
                {
                    if (stageColumn != null && !stageColumn.IsSystem && !stageColumn.IsLocked)
                        useInPlaceholdedSection = true;
                }
                objectAttributeObject.DwhColumn.UseInPlaceholdedSection = useInPlaceholdedSection;
                DwhColumns.Add(objectAttributeObject.DwhColumn);

                if (stageColumn != null)
                {
                    ViewColumn viewColumn = new ViewColumn(stageColumn, DwhObjectType, objectAttributeObject.DwhColumn.ColumnName, null, useInPlaceholdedSection);
                    // Only columns whose source column is exactly of type SourceColumn and carries
                    // an enum take this branch.
                    if (stageColumn.SourceColumn != null && stageColumn.SourceColumn.GetType() == typeof(SourceColumn) && (stageColumn.SourceColumn as SourceColumn).Enum != null)
                    {
                        // An enum column in the key keeps its SQL type from the source; any other
                        // enum column becomes nvarchar(255), which fits a text value.
                        var isIndexCol = indexColumns.Contains(stageColumn.SourceColumn);
                        if (isIndexCol)
                        {
                            var datatype = Utils.GetSqlDataTypeForDimAttribute(stageColumn.SourceColumn as SourceColumn, Parent.GetDecimalPrecisionFromInstance());
                            objectAttributeObject.DwhColumn.SetColumnDataType(datatype);
                        }
                        else objectAttributeObject.DwhColumn.SetColumnDataType("nvarchar(255)");
                        if (stageColumn.CustomSqlViewExpression != null) viewColumn.CreateCustomExpression(stageColumn.CustomSqlViewExpression);
                        else viewColumn.CreateViewExpressionForEnumField(isIndexCol);
                    }
                    else
                    {
                        viewColumn.SetIsNullAndNullIfForView(objectAttributeObject.DwhColumn.IsNull, objectAttributeObject.DwhColumn.NullIf);
                        if (stageColumn.CustomSqlViewExpression != null) viewColumn.CreateCustomExpression(stageColumn.CustomSqlViewExpression);
                        else
                        {
                            // The four integer types get the int view expression; any other type,
                            // including decimal or date, gets the varchar one.
                            if (objectAttributeObject.DwhColumn.ColumnDataType == "int" || objectAttributeObject.DwhColumn.ColumnDataType == "bigint" || objectAttributeObject.DwhColumn.ColumnDataType == "tinyint" || objectAttributeObject.DwhColumn.ColumnDataType == "smallint")
                                viewColumn.CreateViewExpressionForIntDimensionColumn();
                            else viewColumn.CreateViewExpressionForVarcharDimensionColumn();
                        }
                    }
                    DwhViewColumns.Add(viewColumn);

                    // Only non-system columns with a source column that are not part of the key
                    // are updated on process, so key columns are never rewritten.
                    if (objectAttributeObject.DwhColumn.UpdateOnProcess && objectAttributeObject.DwhColumn.StageColumn != null && !objectAttributeObject.DwhColumn.StageColumn.IsSystem && objectAttributeObject.DwhColumn.StageColumn.SourceColumn != null && !indexColumns.Contains(objectAttributeObject.DwhColumn.StageColumn.SourceColumn))
                    {
                        LoadUpdateColumns.Add(viewColumn);
                    }

                    // A new instance built from the same arguments, not the view column configured
                    // above.
                    DwhInsertSelectColumns.Add(new ViewColumn(stageColumn, DwhObjectType, objectAttributeObject.DwhColumn.ColumnName, null, useInPlaceholdedSection));
                }
            }

            // Custom attributes always go into the placeholder section, take their type from
            // CustomSqlDataType and their view expression from custom SQL.
            foreach (var atr in ParentObj.CustomAttributes)
            {
                bool useInPlaceholdedSection = true;
                atr.DwhColumn.UseInPlaceholdedSection = useInPlaceholdedSection;
                atr.DwhColumn.SetColumnDataType(atr.CustomSqlDataType);
                DwhColumns.Add(atr.DwhColumn);

                ViewColumn viewColumn = new ViewColumn(atr.DwhColumn.ColumnName);
                viewColumn.CreateCustomExpression(atr.CustomSqlViewExpression);
                viewColumn.UseInPlaceholdedSection = useInPlaceholdedSection;

                DwhViewColumns.Add(viewColumn);
                if (atr.DwhColumn.UpdateOnProcess)
                {
                    LoadUpdateColumns.Add(viewColumn);
                }
                // The insert-select column carries the attribute's BI4Name and the quoted view
                // name.
                var ic = new ViewColumn(DwhObjectType, atr.DwhColumn.ColumnName, atr.BI4Name, DwhViewNameQ)
                {
                    UseInPlaceholdedSection = useInPlaceholdedSection
                };

                DwhInsertSelectColumns.Add(ic);
            }
        }

        /// <summary>
        /// Picks the business key by priority: custom index columns, then the dimension index keys,
        /// then the main source table's keys; system columns and columns without a source are
        /// skipped, and an empty list means no key was found.
        /// </summary>
        public override IEnumerable<SourceObjectBase> GetIndexColumns()
        {
            List<SourceObjectBase> indexColumns = new List<SourceObjectBase>();

            if (HasCustomIndexColumns)
            {
                foreach (var ic in CustomIndexColumns.Where(x => x.SourceColumn != null && !x.IsSystem))
                    indexColumns.Add(ic.SourceColumn);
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
                // Compares exact types, so subclasses of SourceTable or SourceFrameworkTable yield
                // no key here.
                if (Stage.MainTable.SourceTable.GetType() == typeof(SourceTable))
                {
                    var table = Stage.MainTable.SourceTable as SourceTable;
                    // A merged table with a custom key wins over the table's own primary key; only
                    // columns with ArrayNo 1 are taken, one per array field.
                    if (table.MergedTable != null && table.MergedTable.MergedColumns != null && table.MergedTable.MergedColumns.Any(x => x.IsPartOfCustomPrimaryKey))
                    {
                        foreach (var col in table.Columns.Where(x => x.ArrayNo == 1 && x.MergedColumn != null && x.MergedColumn.IsPartOfCustomPrimaryKey))
                            indexColumns.Add(col);
                    }
                    else if (table.PrimaryKey != null && table.PrimaryKey.KeyColumns != null)
                    {
                        foreach (var pkc in table.PrimaryKey.KeyColumns) indexColumns.Add(pkc);
                    }
                }
                else if (Stage.MainTable.SourceTable.GetType() == typeof(SourceFrameworkTable))
                {
                    var table = Stage.MainTable.SourceTable as SourceFrameworkTable;
                    if (table.PrimaryKey != null && table.PrimaryKey.KeyColumns != null)
                    {
                        foreach (var pkc in table.PrimaryKey.KeyColumns) indexColumns.Add(pkc);
                    }
                }
            }
            return indexColumns;
        }

        /// <summary>
        /// Replaces DwhColumns with the columns recorded for the deployed table, where each record
        /// gives the name at index 1, the type at index 2 and at index 3 a flag that is true only
        /// for the exact text "True".
        /// </summary>
        protected override void ReloadColumnsFromDeployedDwhDimension(string tableName)
        {
            DwhColumns.Clear();

            var dbOne = ParentObj.Parent.CustomizationDataSource.GetDwhColumnsRecordsForTable(tableName);

            foreach (var data in dbOne)
            {
                // Duplicate names are skipped, so the first record for a name wins.
                if (!DwhColumns.Any(x => x.ColumnName == data[1]))
                {
                    var newDwhColumn = new DwhColumnObject(data[1], data[2], data[3] == "True", false);
                    DwhColumns.Add(newDwhColumn);
                    // If several columns report IsIdentity, the last one becomes the key.
                    if (newDwhColumn.IsIdentity) TablePrimaryKey = newDwhColumn;
                }
            }
        }

        #endregion METHODS - private

        #endregion METHODS
    }
}
