/*
 * Keeps a single-table warehouse dimension in step with its source schema and builds the column
 * lists used to create, fill and update its warehouse table. The constructor names the table, then
 * either reloads columns from the deployed warehouse table or keeps what the base class set up,
 * and adds a primary key if none exists. After deserialization,
 * SetStageTableObjectsAfterDeserialization rebinds each stage table to the current source table
 * and updates, removes or adds stage columns. BuildColumnsFromRelatedTable turns the parent's base
 * and custom attributes into warehouse columns, view columns, update columns and insert-select
 * columns, and uses GetIndexColumns to decide which columns are keys.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using Microsoft.SqlServer.Management.Smo.Agent;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
	public class DwhDimensionSingleTable : DwhDimensionSingleTableCore
	{
		/// <summary>
		/// Null when Parent is not a TabularDimensionObject, in which case the members that use
		/// ParentObj fail on dereference.
		/// </summary>
		[JsonIgnore]
		private TabularDimensionObject ParentObj => Parent as TabularDimensionObject;
		
		/// <summary>
		/// Yields null if any link in the parent chain is missing;
		/// SetStageTableObjectsAfterDeserialization dereferences it without a check, so that method
		/// needs the whole chain set.
		/// </summary>
		[JsonIgnore]
		private DataSource4Customization DataSource => ParentObj != null && ParentObj.Parent != null && ParentObj.Parent.CustomizationDataSource != null ? ParentObj.Parent.CustomizationDataSource : null;

        /// <summary>
        /// Parameterless constructor for Json.NET, which fills the properties itself, so no table
        /// name or primary key is set up here.
        /// </summary>
        [JsonConstructor]
        public DwhDimensionSingleTable() : base()
        {

        }

        public DwhDimensionSingleTable(TabularDimensionObject parent, string dwhTableName = "") : base(parent)
        {
            // A blank or whitespace-only name falls back to an id generated by the parent, so the
            // table always gets a non-empty name from one of the two.
            var nameOfTable = !string.IsNullOrWhiteSpace(dwhTableName) ? dwhTableName : Parent.GenerateNamedObjectId();

            SetDwhTableName(nameOfTable);

            // For these four types the column list is read back from the deployed warehouse table;
            // that reload can set TablePrimaryKey from an identity column, so the check below then
            // adds no second key.
            if (parent.CustomizationType == CustObjType.FrameworkDimDate || 
                parent.CustomizationType == CustObjType.FrameworkDimCompany ||
                parent.CustomizationType == CustObjType.ManualDimension ||
                parent.CustomizationType == CustObjType.GlobalDimension)
                ReloadColumnsFromDeployedDwhDimension(nameOfTable);
            
            //inicializacija DWH columna za primary key v vseh customization dimenzijah
            if (TablePrimaryKey == null)
                InitAndInsertPrimaryKey();
        }

        public override bool SetStageTableObjectsAfterDeserialization()
        {
            // Reset on each call, so the list only holds stage tables whose source table was
            // missing on this pass.
            this.RemovedSourceTables = new List<StageTableObject>();
            // Walks backwards so that removing the current table, as RemoveDimensionTable may do,
            // does not shift tables not yet visited.
            for (int i = Stage.Tables.Count - 1; i >= 0; i--)            
            {
                Type myType = Stage.Tables[i].GetType();

                // Exact type match, so instances of types derived from StageTableObject are left
                // untouched.
                if (myType == typeof(StageTableObject))
                {
                    StageTableObject stageTableObject = (StageTableObject)Stage.Tables[i];
                    if (stageTableObject.SourceTable.SourceType == SourceType.Nav)
                    {                        
                        // Tables from this source type are matched by Name alone against the data
                        // source's current source tables.
                        var sourceTable = DataSource.SourceTables.FirstOrDefault(s => s.Name == stageTableObject.SourceTable.Name);
                        if (sourceTable != null)
                        {
                            stageTableObject.SourceTable = sourceTable;
                            // Backwards for the same reason as the outer loop: the current column
                            // may be removed from Columns during the step.
                            for(int j = stageTableObject.Columns.Count- 1; j >= 0; j--)
                            {
                                StageColumnObject stageColumnObject = stageTableObject.Columns[j];
                                // These three columns are skipped and kept as they are, whether or
                                // not the source table still has them.
                                if (stageColumnObject.Name == "StageTimestamp" || stageColumnObject.Name == "DataSourceID" || stageColumnObject.Name == "CompanyID")
                                    continue;

                                // Finds the base attribute whose warehouse column is built on this
                                // exact stage column object, matched by reference.
                                var dim = ParentObj.BaseAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn == stageColumnObject);
                                // Names are compared with spaces removed and in lower case, so a
                                // source column renamed from "Customer No." to "customerno." still
                                // matches and keeps its attribute.
                                var newSourceColumn = stageColumnObject.SourceColumn != null ? sourceTable.Columns.FirstOrDefault(c => c.Name.Replace(" ", "").ToLowerInvariant() == stageColumnObject.SourceColumn.Name.Replace(" ", "").ToLowerInvariant()) : null;
                                if (newSourceColumn != null)
                                {
                                    stageColumnObject.SourceColumn = newSourceColumn;
                                    // The type is recomputed from the current source column with
                                    // the instance's decimal precision, and the attribute's
                                    // warehouse column is given the same type so both stay in
                                    // agreement.
                                    stageColumnObject.DataType = Utils.GetSqlDataTypeForDimAttribute(newSourceColumn, this.Parent.GetDecimalPrecisionFromInstance());

                                    if (dim != null)
                                        dim.DwhColumn.ColumnDataType = stageColumnObject.DataType;
                                }
                                else
                                {
                                    // The source column is gone: if an attribute is built on it
                                    // the attribute is deleted through the parent; otherwise the
                                    // stage column is dropped from the custom index list and from
                                    // the stage.
                                    if (dim != null)
                                    {
                                        ParentObj.DeleteBaseAttribute(dim);                                        
                                    }
                                    else
                                    {
                                        if (this.HasCustomIndexColumns && this.CustomIndexColumns.Contains(stageColumnObject))
                                            this.CustomIndexColumns.Remove(stageColumnObject);

                                        this.Stage.RemoveStageColumn(stageColumnObject);
                                    }
                                }
                            }                            

                            // Source columns not yet referenced by any stage column are added;
                            // stage columns whose source is missing or not a SourceColumn
                            // contribute null to the excluded set and so exclude nothing.
                            var newColumns = sourceTable.Columns.Except(stageTableObject.Columns.Select(x => x.SourceColumn as SourceColumn));
                            if(newColumns != null)
                            {
                                foreach(var item in newColumns)
                                {
                                    // New stage columns are typed the same way as rebound ones, so
                                    // existing and added columns follow the same precision rule.
                                    var newStageColumn = new StageColumnObject(item);
                                    newStageColumn.DataType = Utils.GetSqlDataTypeForDimAttribute(item, this.Parent.GetDecimalPrecisionFromInstance());
                                    stageTableObject.AddColumn(newStageColumn);
                                }
                            }
                        }
                        else
                        {
                            // A missing source table is recorded; if it was the main table the
                            // method stops at once and returns false, leaving tables at lower
                            // indexes unprocessed, otherwise only that table is removed from the
                            // dimension.
                            RemovedSourceTables.Add(stageTableObject);
                            if (stageTableObject.IsMainTable)
                                return false;

                            ParentObj.RemoveDimensionTable(stageTableObject);
                        }

                    }
                    else if (stageTableObject.SourceTable.SourceType == SourceType.Framework_Help || stageTableObject.SourceTable.SourceType == SourceType.Framework_Setup || 
                             stageTableObject.SourceTable.SourceType == SourceType.Framework_Dim || stageTableObject.SourceTable.SourceType == SourceType.Framework_Fact || 
                             stageTableObject.SourceTable.SourceType == SourceType.Framework_Metadata || stageTableObject.SourceTable.SourceType == SourceType.Framework_Other)
                    {
                        // Framework tables are matched by FullTableName; the cast requires the
                        // stored source table to be a SourceFrameworkTable for these source types.
                        var sourceTable = DataSource.FrameworkTables.FirstOrDefault(s => s.FullTableName == ((SourceFrameworkTable)stageTableObject.SourceTable).FullTableName);
                        if (sourceTable != null)
                        {
                            stageTableObject.SourceTable = sourceTable;
                            for (int j = stageTableObject.Columns.Count - 1; j >= 0; j--)
                            {
                                StageColumnObject stageColumnObject = stageTableObject.Columns[j];
                                // Columns with no source column, such as system columns, are
                                // always kept and never matched against the source schema.
                                if (stageColumnObject.SourceColumn == null)
                                    continue;
                                var dim = ParentObj.BaseAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn == stageColumnObject);
                                // Unlike the ERP branch above, this match is exact, with case and
                                // spaces kept.
                                var newSourceColumn = sourceTable.Columns.FirstOrDefault(c => c.Name == stageColumnObject.SourceColumn.Name);
                                if (newSourceColumn != null)
                                {
                                    stageColumnObject.SourceColumn = newSourceColumn;

                                    // Numeric and decimal types get the instance precision in
                                    // place of the source's own, for example "numeric(18,2)"
                                    // becomes "numeric(" plus the instance value plus ")"; any
                                    // other type is copied as is.
                                    if (newSourceColumn.DataType.StartsWith("numeric"))
                                        stageColumnObject.DataType = string.Format("numeric({0})", this.Parent.GetDecimalPrecisionFromInstance());
                                    else if (newSourceColumn.DataType.StartsWith("decimal"))
                                        stageColumnObject.DataType = string.Format("decimal({0})", this.Parent.GetDecimalPrecisionFromInstance());
                                    else
                                        stageColumnObject.DataType = newSourceColumn.DataType;

                                    if (dim != null)
                                        dim.DwhColumn.ColumnDataType = stageColumnObject.DataType;
                                }
                                else
                                {
                                    if (dim != null)
                                    {
                                        ParentObj.DeleteBaseAttribute(dim);
                                    }
                                    else
                                    {
                                        if (this.HasCustomIndexColumns && this.CustomIndexColumns.Contains(stageColumnObject))
                                            this.CustomIndexColumns.Remove(stageColumnObject);

                                        this.Stage.RemoveStageColumn(stageColumnObject);
                                    }
                                }

                            }
                            
                            // Framework columns count as new when no stage column's source has the
                            // same exact name; stage columns without a source are ignored in that
                            // test.
                            var newColumns = sourceTable.Columns.Where(c => stageTableObject.Columns.Select(s => s.SourceColumn).All(col => col == null || col.Name != c.Name));
                            if(newColumns != null)
                            {
                                foreach(var item in newColumns)
                                {
                                    // Unlike the branch for the other source type, new columns
                                    // here are created with DwhObjectType.Dim and use the
                                    // numeric/decimal rule above rather than Utils.
                                    var newStageColumn = new StageColumnObject(item, DwhObjectType.Dim);
                                    if (item.DataType.StartsWith("numeric"))
                                        newStageColumn.DataType = string.Format("numeric({0})", this.Parent.GetDecimalPrecisionFromInstance());
                                    else if (item.DataType.StartsWith("decimal"))
                                        newStageColumn.DataType = string.Format("decimal({0})", this.Parent.GetDecimalPrecisionFromInstance());
                                    else
                                        newStageColumn.DataType = item.DataType;

                                    stageTableObject.AddColumn(newStageColumn);
                                }
                            }

                        }
                        else
                        {
                            RemovedSourceTables.Add(stageTableObject);
                            if (stageTableObject.IsMainTable)
                                return false;

                            ParentObj.RemoveDimensionTable(stageTableObject);
                        }
                    }
                }
            }

            // Reached when no main table lost its source; removed non-main tables and columns do
            // not change the result.
            return true;
        }

        /// <summary>
        /// Picks the rebuild routine by the parent's customization type; BI4DimFromOtherColumn and
        /// any type not listed leave the dimension unchanged.
        /// </summary>
        public override void RebuildDwhDimension()
        {
            switch (ParentObj.CustomizationType)
            {
                case CustObjType.BI4DimFromField:
                    RebuildDwhDimensionFromField();
                    break;
                case CustObjType.BI4DimFromOtherColumn:                    
                    break;
                case CustObjType.BI4DimFromOptionField:
                    RebuildDwhDimensionFromOptionField();
                    break;
                case CustObjType.BI4DimFromTable:
                    RebuildDwhDimensionFromTable();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Appends to DwhColumns, the view columns, LoadUpdateColumns and DwhInsertSelectColumns
        /// without clearing them first.
        /// </summary>
        protected override void BuildColumnsFromRelatedTable()
        {
            // Computed once and reused for ordering, data types and the update list below.
            var indexColumns = GetIndexColumns();

            //v primaryKey thenColumsne dodamo tudi primary key, da je vedno prvi v tabeli
            if (!DwhColumns.Contains(TablePrimaryKey))
                DwhColumns.Add(TablePrimaryKey);
            
            // Identity attributes are filtered out first, then system columns come before index
            // columns, which come before the rest; LINQ sorting is stable, so ties keep the
            // BaseAttributes order.
            foreach (var bc in ParentObj.BaseAttributes
                .Where(y => y.DwhColumn != null && !y.DwhColumn.IsIdentity)
                .OrderByDescending(x => x.DwhColumn.IsIdentity).                                 //da so na vrhu ...
                ThenByDescending(x => x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn.IsSystem).   //da so system columns takoj v zaporedju po IDje ...
                ThenByDescending(x => indexColumns != null && x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn.SourceColumn != null && indexColumns.Contains(x.DwhColumn.StageColumn.SourceColumn)))
            {
                bool useInPlaceholderedSection = false;

                StageColumnObject scol = bc.DwhColumn.StageColumn;                

                // System and framework-locked columns keep their existing names; every other
                // stage-backed column is renamed from its stage column.
                if (scol != null && !scol.IsSystem && !scol.IsFrameworkLocked) { bc.DwhColumn.ColumnName = Utils.GenerateDimColumnName(scol); }

                // With custom index columns, unlocked system columns also go into the
                // placeholdered section; without them, system columns are kept out.
                if (this.HasCustomIndexColumns)
                {
                    if (scol != null && !scol.IsLocked) { useInPlaceholderedSection = true; }
                }
                else
                {
                    if (scol != null && !scol.IsSystem && !scol.IsLocked) { useInPlaceholderedSection = true; }
                }
                
                bc.DwhColumn.UseInPlaceholdedSection = useInPlaceholderedSection;

                DwhColumns.Add(bc.DwhColumn);

                if (scol != null)
                {
                    //napolnimo še View                    
                    var dvc = new ViewColumn(scol, DwhObjectType, bc.DwhColumn.ColumnName, null, useInPlaceholderedSection);

                    // Option-field columns: an index column keeps the SQL type derived from its
                    // source, any other gets nvarchar(255), and the view expression is told which
                    // of the two cases applies.
                    if (scol.SourceColumn != null && scol.SourceColumn.GetType() == typeof(SourceColumn) && ((SourceColumn)scol.SourceColumn).OptionFieldValues != null)
                    {
                        bool isInIndexColumns = indexColumns.Contains(scol.SourceColumn);

                        if (isInIndexColumns)
                        {
                            string sqlDataType = Utils.GetSqlDataTypeForDimAttribute((SourceColumn)scol.SourceColumn, this.Parent.GetDecimalPrecisionFromInstance());
                            bc.DwhColumn.SetColumnDataType(sqlDataType);
                        }
                        else
                            bc.DwhColumn.SetColumnDataType("nvarchar(255)");

                        if (scol.CustomSqlViewExpression != null)
                            dvc.CreateCustomExpression(scol.CustomSqlViewExpression);
                        else
                            dvc.CreateViewExpressionForOptionField(isInIndexColumns);
                    }
                    else
                    {                        
                        // Non-option columns pass their IsNull and NullIf settings to the view
                        // column before its expression is built.
                        dvc.SetIsNullAndNullIfForView(bc.DwhColumn.IsNull, bc.DwhColumn.NullIf);

                        if (scol.CustomSqlViewExpression != null)
                            dvc.CreateCustomExpression(scol.CustomSqlViewExpression);
                        else
                        {
                            // The match is on the exact type string, so only these five
                            // integer-family names get the integer expression; a type such as
                            // "decimal(38,20)" or "datetime" takes the varchar expression.
                            switch (bc.DwhColumn.ColumnDataType)
                            {
                                case "int":
                                case "bit":
                                case "bigint":
                                case "tinyint":
                                case "smallint":
                                    dvc.CreateViewExpressionForIntDimensionColumn();
                                    break;
                                default:
                                    dvc.CreateViewExpressionForVarcharDimensionColumn();
                                    break;
                            }
                        }
                    }

                    ViewBlock.DwhViewColumns.Add(dvc);

                    // Only non-system columns flagged UpdateOnProcess whose source is not an index
                    // column are updated on load, so key columns are never in the update list.
                    if (bc.DwhColumn.UpdateOnProcess && bc.DwhColumn.StageColumn != null && !bc.DwhColumn.StageColumn.IsSystem && bc.DwhColumn.StageColumn.SourceColumn != null && !indexColumns.Contains(bc.DwhColumn.StageColumn.SourceColumn))
                    {
                        LoadUpdateColumns.Add(dvc);
                    }

                    // A separate ViewColumn is built for the insert-select list; it does not get
                    // the custom, option-field or type-based expression set on the view column
                    // above.
                    DwhInsertSelectColumns.Add(new ViewColumn(scol, DwhObjectType, bc.DwhColumn.ColumnName, null, useInPlaceholderedSection));
                }

            }

            //create custom columnj
            foreach (var cc in ParentObj.CustomAttributes)
            {
                // Custom attributes always go into the placeholdered section, take their type from
                // CustomSqlDataType and their view expression from CustomSqlViewExpression.
                bool useInPlaceholderedSection = true;

                cc.DwhColumn.UseInPlaceholdedSection = useInPlaceholderedSection;
                cc.DwhColumn.SetColumnDataType(cc.CustomSqlDataType);
                DwhColumns.Add(cc.DwhColumn);

                var dvc = new ViewColumn(cc.DwhColumn.ColumnName);
                dvc.CreateCustomExpression(cc.CustomSqlViewExpression);
                dvc.UseInPlaceholdedSection = useInPlaceholderedSection;

                ViewBlock.DwhViewColumns.Add(dvc);

                if (cc.DwhColumn.UpdateOnProcess)
                    LoadUpdateColumns.Add(dvc);

                // The insert-select column for a custom attribute is built from the column name,
                // BI4Name and DwhViewNameQ rather than from a stage column, since custom
                // attributes have none.
                var dvcCustom = new ViewColumn(DwhObjectType, cc.DwhColumn.ColumnName, cc.BI4Name, DwhViewNameQ, false, null);
                dvcCustom.UseInPlaceholdedSection = useInPlaceholderedSection;

                DwhInsertSelectColumns.Add(dvcCustom);
            }
        }

        /// <summary>
        /// Returns the key source columns by precedence: custom index columns, else the dimension
        /// index's key columns, else the primary key of the main table's source; when none apply
        /// the list is empty, never null.
        /// </summary>
        public override IEnumerable<SourceObjectBase> GetIndexColumns()
        {
            List<SourceObjectBase> indexColumnObjects = new List<SourceObjectBase>();

            //sprva poglejmo, ce imamo custom izvore                
            if (this.HasCustomIndexColumns)
            {
                // Custom index entries that are system columns or have no source column are left
                // out.
                foreach (StageColumnObject item in this.CustomIndexColumns.Where(x => x.SourceColumn != null && !x.IsSystem))
                    indexColumnObjects.Add(item.SourceColumn);
            }
            else
            {
                if (DimensionIndex != null && DimensionIndex.KeyColumns != null && DimensionIndex.KeyColumns.Any())
                {
                    foreach (var kc in DimensionIndex.KeyColumns.Where(x => x.StageColumn != null && x.StageColumn.SourceColumn != null && !x.StageColumn.IsSystem))
                    {
                        indexColumnObjects.Add(kc.StageColumn.SourceColumn);
                    }
                }
                else if (this.Stage != null && this.Stage.MainTable != null)
                {
                    // Exact type checks: a main table or source table of any other type yields an
                    // empty list.
                    if (this.Stage.MainTable.GetType() == typeof(StageTableObject))
                    {
                        var mainTable = ((StageTableObject)this.Stage.MainTable);
                        if (mainTable.SourceTable != null)
                        {
                            if (mainTable.SourceTable.GetType() == typeof(SourceTable))
                            {
                                var sourceTable = ((SourceTable)mainTable.SourceTable);
                                if (sourceTable.PrimaryKey != null && sourceTable.PrimaryKey.KeyColumns != null)
                                {
                                    foreach (var item in sourceTable.PrimaryKey.KeyColumns)
                                        indexColumnObjects.Add(item);
                                }
                            }
                            else if (mainTable.SourceTable.GetType() == typeof(SourceFrameworkTable))
                            {
                                var sourceFrameworkTable = (SourceFrameworkTable)mainTable.SourceTable;
                                if (sourceFrameworkTable.PrimaryKey != null && sourceFrameworkTable.PrimaryKey.KeyColumns != null)
                                {
                                    foreach (var item in sourceFrameworkTable.PrimaryKey.KeyColumns)
                                        indexColumnObjects.Add(item);
                                }
                            }
                        }
                    }


                }
            }

            return indexColumnObjects;
        }

        /// <summary>
        /// Rebuilds DwhColumns from the deployed table's column records, reading the name at index
        /// 1, the type at index 2 and the identity flag at index 3.
        /// </summary>
        protected override void ReloadColumnsFromDeployedDwhDimension(string tableName)
        {
            this.DwhColumns.Clear();

            // Goes through ParentObj.Parent.CustomizationDataSource directly, so the parent chain
            // must be set when the constructor calls this.
            var columnsData = ParentObj.Parent.CustomizationDataSource.GetDwhColumnsRecordsForTable(tableName);

            foreach (var data in columnsData)
            {
                // Records with a name already added are skipped, so the first record for each name
                // wins.
                if (!this.DwhColumns.Any(x => x.ColumnName == data[1]))
                {
                    // Only the exact text "True" marks an identity column; "true" or "1" do not.
                    bool isIdentity = data[3] == "True";

                    var column = new DwhColumnObject(data[1], data[2], isIdentity, false);

                    DwhColumns.Add(column);

                    // Each identity column becomes TablePrimaryKey, so with several identity
                    // records the last one read is kept.
                    if (column.IsIdentity)
                        this.TablePrimaryKey = column;
                }

            }
        }
    }
}
