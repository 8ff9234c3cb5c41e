/*
 * Reconciles a deserialized fact object with the current customization data source and builds the
 * column lists for its warehouse table, view and insert-select.
 * SetStageTableObjectsAfterDeserialization reaches that data source through the parent
 * MeasureGroupObject, its ParentCubeObject and that cube's Parent. It rebinds each stage table and
 * column to the live source or framework table and drops tables and columns whose source is gone,
 * together with the dimension actions, relation conditions and measures that used them. It also
 * adds stage columns for source columns that are new. BuildColumns then fills DwhColumns,
 * DwhViewColumns and DwhInsertSelectColumns from system columns, measures, custom measures and the
 * deployed dimension actions of the measure group, skipping most entries that are already present,
 * so earlier sections win. OnFactTableRemoved stops TableForJoiningGlobalDimensions from pointing
 * at a removed table.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RenveRex.Model.Enums;
using RenveRex.Model.CustomizationModuleRepository.Core;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Most members below dereference ParentObj and its cube chain without null checks, so they
    /// need Parent to be a MeasureGroupObject with ParentCubeObject and that cube's Parent set.
    /// </summary>
    public class FactObject : FactObjectCore
    {
        /// <summary>
        /// Uses an as cast, so it is null when Parent is missing or is not a MeasureGroupObject.
        /// </summary>
        private MeasureGroupObject ParentObj => Parent as MeasureGroupObject;

        /// <summary>
        /// Hides the base DataSource with the customization data source found through the parent
        /// chain, or null when any link in that chain is null; being derived, it is kept out of
        /// JSON.
        /// </summary>
        [JsonIgnore]
        private new DataSource4Customization DataSource => Parent != null 
                                                                && ParentObj.ParentCubeObject != null 
                                                                && ParentObj.ParentCubeObject.Parent != null 
                                                                && ParentObj.ParentCubeObject.Parent.CustomizationDataSource != null
                                                            ? ParentObj.ParentCubeObject.Parent.CustomizationDataSource
                                                            : null;

        /// <summary>
        /// Json.NET uses this constructor; it sets no parent, so ParentObj and DataSource resolve
        /// only once a parent is present.
        /// </summary>
        [JsonConstructor]
        public FactObject()
        {
        }

        public FactObject(MeasureGroupObject parentCustomizationObject) 
            : base(parentCustomizationObject)
        {
        }

        /// <summary>
        /// Brings deserialized stage tables back in line with the current source metadata.
        /// DataSource must be non-null for any Nav or framework table. The method returns true on
        /// every path that does not throw.
        /// </summary>
        internal override bool SetStageTableObjectsAfterDeserialization()
        {
            // The base reconciliation runs first, and the loop below works on the tables as the
            // base leaves them.
            base.SetStageTableObjectsAfterDeserialization();

            // Iterating from the last index means removing the table at the current position does
            // not shift tables that have not been visited yet.
            for (int tabIndex = Stage.Tables.Count - 1; tabIndex >= 0; tabIndex--)
            {
                var sqlTabType = Stage.Tables[tabIndex].GetType();

                // Compares exact types, so subclasses of StageTableObject are not reconciled here.
                if (sqlTabType == typeof(StageTableObject))
                {
                    var stgTable = Stage.Tables[tabIndex] as StageTableObject;

                    if (stgTable.SourceTable.SourceType == SourceType.Nav)
                    {
                        // Nav tables are matched to the data source's SourceTables by Name.
                        var sTab = DataSource.SourceTables.FirstOrDefault(s => s.Name == stgTable.SourceTable.Name);

                        if (sTab != null)
                        {
                            // Set fact stage table
                            stgTable.SourceTable = sTab;

                            // Set fact stage columns
                            for (var i = stgTable.Columns.Count - 1; i >= 0; i--)
                            {
                                // Columns are also walked from the end, so removing the current
                                // column leaves the unvisited indexes unchanged.
                                var stgColumn = stgTable.Columns[i];

                                // In the Nav branch, system columns are never rebound, retyped or
                                // removed.
                                if (stgColumn.IsSystem)
                                {
                                    continue;
                                }

                                // Nav columns are matched by ID, so a source column that keeps its
                                // ID but changes its name stays bound.
                                var sCol = sTab.Columns.FirstOrDefault(c => c.ID == stgColumn.ID);

                                if (sCol != null)
                                {
                                    // Set source column from source table
                                    stgColumn.SourceColumn = sCol;
                                    // The data type is recomputed from the fresh source column and
                                    // the instance's DecimalPrecisionFact, so a precision changed
                                    // in the instance takes effect on reload.
                                    stgColumn.DataType = Utils.GetSqlDataType(sCol, ParentObj.ParentCubeObject.Parent.CustomizationDataSource.Instance.DecimalPrecisionFact);
                                }
                                else  // Remove whole column if source column has been removed from source (developement or framework tables) => means it wasn't used in project or any other project => should be causing problems and also deleted in dev stage, no use in keeping it
                                {

                                    // Remove potential join with other DIM object
                                    foreach (var dimAction in ParentObj.DimensionActionItemsFromRelation)
                                    {
                                        // Before the column goes, every fixed, fixed-string and
                                        // related condition in the relation-based dimension
                                        // actions that points at it is removed. Each list may be
                                        // null and is walked backwards because conditions are
                                        // removed from it.
                                        if (dimAction.FactDimensionRelation.FixedFieldRelationships != null)
                                        {
                                            for (int k = dimAction.FactDimensionRelation.FixedFieldRelationships.Count - 1; k >= 0; k--)
                                            {
                                                var rel = dimAction.FactDimensionRelation.FixedFieldRelationships[k];

                                                if (rel.Column.ValueMember == stgColumn)
                                                    dimAction.FactDimensionRelation.RemoveConditionFromRelation(rel);
                                            }
                                        }
                                        if (dimAction.FactDimensionRelation.FixedStringFieldRelationships != null)
                                        {
                                            for (int k = dimAction.FactDimensionRelation.FixedStringFieldRelationships.Count - 1; k >= 0; k--)
                                            {
                                                var rel = dimAction.FactDimensionRelation.FixedStringFieldRelationships[k];

                                                if (rel.Column.ValueMember == stgColumn)
                                                    dimAction.FactDimensionRelation.RemoveConditionFromRelation(rel);
                                            }
                                        }

                                        if (dimAction.FactDimensionRelation.RelatedFieldRelationships != null)
                                        {
                                            for (int k = dimAction.FactDimensionRelation.RelatedFieldRelationships.Count - 1; k >= 0; k--)
                                            {
                                                var rel = dimAction.FactDimensionRelation.RelatedFieldRelationships[k];

                                                if (rel.Column.ValueMember == stgColumn)
                                                    dimAction.FactDimensionRelation.RemoveConditionFromRelation(rel);
                                            }
                                        }
                                    }

                                    //remove related action
                                    if (stgColumn.ObjectType == StageColumnObjectType.Dimension)
                                    {
                                        // For a dimension column, the from-field list is searched
                                        // first, then the option-field list, then the tables-union
                                        // list; only the first action found is removed.
                                        var relatedDimension = ParentObj.DimensionActionItemsFromField.FirstOrDefault(x => x.StageColumn == stgColumn);

                                        if (relatedDimension != null)
                                        {
                                            // A deployed action is undeployed and its cube
                                            // dimension removed before the action leaves its list.
                                            if (relatedDimension.Deploy)
                                            {
                                                relatedDimension.Deploy = false;
                                                relatedDimension.RemoveCubeDimensionObject();
                                            }

                                            ParentObj.DimensionActionItemsFromField.Remove(relatedDimension);
                                        }
                                        else
                                        {
                                            var relatedOptionDimension = ParentObj.DimensionActionItemsFromOptionField.FirstOrDefault(x => x.StageColumn == stgColumn);

                                            if (relatedOptionDimension != null)
                                            {
                                                if (relatedOptionDimension.Deploy)
                                                {
                                                    relatedOptionDimension.Deploy = false;
                                                    relatedOptionDimension.RemoveCubeDimensionObject();
                                                }

                                                ParentObj.DimensionActionItemsFromOptionField.Remove(relatedOptionDimension);
                                            }
                                            else
                                            {
                                                var relatedTablesUnionDimension = ParentObj.DimensionActionItemsFromTablesUnion.FirstOrDefault(x => x.StageColumn == stgColumn);

                                                if (relatedTablesUnionDimension != null)
                                                {
                                                    if (relatedTablesUnionDimension.Deploy)
                                                    {
                                                        relatedTablesUnionDimension.Deploy = false;
                                                        relatedTablesUnionDimension.RemoveCubeDimensionObject();
                                                    }

                                                    ParentObj.DimensionActionItemsFromTablesUnion.Remove(relatedTablesUnionDimension);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Any column that is not a Dimension is treated as a
                                        // measure, and its MeasureObject, if there is one, is
                                        // removed through the measure group.
                                        var relatedMeasure = ParentObj.MeasureObjects.FirstOrDefault(x => x.StageColumn == stgColumn);

                                        if (relatedMeasure != null)
                                        {
                                            ParentObj.RemoveMeasureObject(relatedMeasure);
                                        }
                                    }

                                    // The stage column itself is removed last, after everything
                                    // that referred to it.
                                    Stage.RemoveStageColumn(stgColumn);
                                }
                            }

                            // Add new source columns if they exist
                            var unusedSourceCols = sTab.Columns.Except(stgTable.Columns.Select(x => x.SourceColumn as SourceColumn));

                            // Except subtracts the source columns now bound to stage columns,
                            // which are the sTab instances assigned above. What remains are the
                            // source columns that no stage column uses yet.
                            if (unusedSourceCols != null)
                            {
                                foreach (var sCol in unusedSourceCols)
                                {
                                    var newStageColumn = new StageColumnObject(sCol);
                                    // A new column becomes a Measure when its FieldType is
                                    // "decimal" in any letter case, such as "Decimal", and a
                                    // Dimension otherwise.
                                    newStageColumn.ObjectType = sCol.FieldType.ToLowerInvariant() == "decimal" ? StageColumnObjectType.Measure : StageColumnObjectType.Dimension;
                                    newStageColumn.DataType = Utils.GetSqlDataType(sCol, ParentObj.ParentCubeObject.Parent.CustomizationDataSource.Instance.DecimalPrecisionFact);
                                    stgTable.AddColumn(newStageColumn);
                                }
                            }
                        }
                        else
                        {
                            // The missing table is recorded in RemovedSourceTables before the
                            // main-table check, so it is recorded even when the exception below is
                            // thrown.
                            RemovedSourceTables.Add(stgTable);

                            if (stgTable.IsMainTable)
                            {
                                // A fact cannot be reconciled without its main table, so the
                                // method stops here instead of removing that table.
                                throw new NullReferenceException("Missing source for main fact table!");
                            }

                            // A secondary fact table whose source is gone is removed through the
                            // measure group.
                            ParentObj.RemoveFactTable(stgTable);
                        }
                    }
                    else if (stgTable.SourceTable.SourceType == SourceType.Framework_Help
                        || stgTable.SourceTable.SourceType == SourceType.Framework_Setup
                        || stgTable.SourceTable.SourceType == SourceType.Framework_Dim
                        || stgTable.SourceTable.SourceType == SourceType.Framework_Fact
                        || stgTable.SourceTable.SourceType == SourceType.Framework_Metadata
                        || stgTable.SourceTable.SourceType == SourceType.Framework_Other)
                    {
                        // Framework tables are matched by FullTableName, read through a cast of
                        // the stored source table to SourceFrameworkTable.
                        var sTab = DataSource.FrameworkTables.FirstOrDefault(s => s.FullTableName == (stgTable.SourceTable as SourceFrameworkTable).FullTableName);

                        if (sTab != null)
                        {
                            // Set stage table
                            stgTable.SourceTable = sTab;

                            // Set fact stage columns
                            for (var i = stgTable.Columns.Count - 1; i >= 0; i--)
                            {
                                var stgColumn = stgTable.Columns[i];

                                // Framework columns are matched by Name rather than ID, and system
                                // columns are included, unlike in the Nav branch; each stage
                                // column needs a SourceColumn for this lookup.
                                var sCol = sTab.Columns.FirstOrDefault(c => c.Name == stgColumn.SourceColumn.Name);

                                if (sCol != null)
                                {
                                    // Set source column from source table
                                    stgColumn.SourceColumn = sCol;

                                    // numeric and decimal types take the instance's fact
                                    // precision. With DecimalPrecisionFact "38,10", a source type
                                    // "numeric(18,2)" becomes "numeric(38,10)"; any other type is
                                    // copied unchanged.
                                    if (sCol.DataType.StartsWith("numeric"))
                                        stgColumn.DataType = $"numeric({ParentObj.ParentCubeObject.Parent.CustomizationDataSource.Instance.DecimalPrecisionFact})";
                                    else if (sCol.DataType.StartsWith("decimal"))
                                        stgColumn.DataType = $"decimal({ParentObj.ParentCubeObject.Parent.CustomizationDataSource.Instance.DecimalPrecisionFact})";
                                    else
                                        stgColumn.DataType = sCol.DataType;
                                }
                                else  // Remove whole column if source column has been removed from source (developement or framework tables) => means it wasn't used in project or any other project => should be causing problems and also deleted in dev stage, no use in keeping it
                                {
                                    //remove related action
                                    if (stgColumn.ObjectType == StageColumnObjectType.Dimension)
                                    {
                                        // In this branch only the from-field dimension list is
                                        // searched, and no relation conditions are pruned.
                                        var relatedDimension = ParentObj.DimensionActionItemsFromField.FirstOrDefault(x => x.StageColumn == stgColumn);

                                        if (relatedDimension != null)
                                        {
                                            if (relatedDimension.Deploy)
                                            {
                                                relatedDimension.Deploy = false;
                                                relatedDimension.RemoveCubeDimensionObject();
                                            }

                                            ParentObj.DimensionActionItemsFromField.Remove(relatedDimension);
                                        }
                                    }
                                    else
                                    {
                                        var relatedMeasure = ParentObj.MeasureObjects.FirstOrDefault(x => x.StageColumn == stgColumn);

                                        if (relatedMeasure != null)
                                        {
                                            ParentObj.RemoveMeasureObject(relatedMeasure);
                                        }
                                    }

                                    // The column is removed after the dimension action or measure
                                    // that used it.
                                    Stage.RemoveStageColumn(stgColumn);
                                }
                            }

                            // Add new source columns if they exist
                            var unusedSourceCols = sTab.Columns.Where(c => stgTable.Columns.Select(x => x.SourceColumn).All(col => col.Name != c.Name));

                            // A framework source column counts as new when its Name differs from
                            // the source column name of every stage column left after the loop
                            // above.
                            if (unusedSourceCols != null)
                            {
                                // The foreach casts each new column to SourceFrameworkColumn.
                                foreach (SourceFrameworkColumn sCol in unusedSourceCols)
                                {
                                    // The column is created for the Fact object type; its data
                                    // type follows the same numeric/decimal rule as rebound
                                    // columns.
                                    var newStageColumn = new StageColumnObject(sCol, DwhObjectType.Fact);

                                    if (sCol.DataType.StartsWith("numeric"))
                                        newStageColumn.DataType = $"numeric({ParentObj.ParentCubeObject.Parent.CustomizationDataSource.Instance.DecimalPrecisionFact})";
                                    else if (sCol.DataType.StartsWith("decimal"))
                                        newStageColumn.DataType = $"decimal({ParentObj.ParentCubeObject.Parent.CustomizationDataSource.Instance.DecimalPrecisionFact})";
                                    else
                                        newStageColumn.DataType = sCol.DataType;

                                    stgTable.AddColumn(newStageColumn);
                                }
                            }
                        }
                        else
                        {
                            // As in the Nav branch, the table is recorded before the main-table
                            // check.
                            RemovedSourceTables.Add(stgTable);

                            if (stgTable.IsMainTable)
                            {
                                throw new NullReferenceException("Missing source for main fact table!");
                            }

                            ParentObj.RemoveFactTable(stgTable);
                        }
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Fills the three column lists in a fixed order: system columns, measures, custom
        /// measures, the dimension actions by kind, then view-only leftovers. Most sections skip an
        /// entry already present, matched by stage column or by ColumnOnFactName, so moving a
        /// section can change which version of a column survives.
        /// </summary>
        protected override void BuildColumns(string decimalPrecisionFact)
        {
            // System columns are taken only from the main table, and only when it is a
            // StageTableObject.
            if (Stage.MainTable is StageTableObject fTab)
            {
                // Records whether the main table supplied CompanyID, so a synthetic CompanyID is
                // added only when it did not.
                bool isCompanyIDAdded = false;

                foreach (StageColumnObject col in fTab.Columns.Where(c => c.IsSystem)) 
                {
                    var columnName = Utils.GenerateFactSystemColumnName(col);

                    // With UseCompanyID off, the CompanyID system column is left out of all three
                    // lists.
                    if (columnName == "CompanyID")
                    {
                        // CompanyID needed for staging data from ODATA
                        if (!UseCompanyID)
                        {
                            continue;
                        }
                        else
                        {
                            DwhColumns.Add(new DwhColumnObject(col, false));
                            isCompanyIDAdded = true;
                        }
                    }
                    else if (columnName == "StageTimestamp")
                    {
                        // StageTimestamp is stored under its generated name as bigint.
                        DwhColumns.Add(new DwhColumnObject(col, columnName, "bigint", true));
                    }
                    else
                        DwhColumns.Add(new DwhColumnObject(col, false));

                    // Every system column that is kept gets a view column and an insert-select
                    // column under the same generated name.
                    DwhViewColumns.Add(new ViewColumn(col, DwhObjectType, false));
                    DwhInsertSelectColumns.Add(new ViewColumn(DwhObjectType.Fact, columnName, columnName, DwhViewName, false));
                }

                // When UseCompanyID is on but the main table has no CompanyID system column, an
                // int CompanyID column is added whose view expression is the constant 1. The same
                // ViewColumn instance goes into both the view list and the insert-select list.
                if (!isCompanyIDAdded && UseCompanyID)
                {
                    // CompanyID needed for staging data from ODATA
                    DwhColumnObject columnCompany = new DwhColumnObject("CompanyID", "int", false, false);
                    DwhColumns.Add(columnCompany);
                    var viewCol = new ViewColumn("CompanyID");
                    viewCol.CreateCustomExpression("1");
                    DwhViewColumns.Add(viewCol);
                    DwhInsertSelectColumns.Add(viewCol);
                }
            }

            // Measures flagged IsDuplicate are skipped. Each remaining measure gets a table column
            // under the fact column name and a view column under the view column name, and its
            // insert-select column links the two names.
            foreach (MeasureObject mc in ParentObj.MeasureObjects.Where(x => !x.IsDuplicate))
            {
                var stgCol = mc.StageColumn;
                var dwhColName = Utils.GenerateFactColumnName(stgCol);
                var viewColName = Utils.GenerateFactViewColumnName(stgCol);

                if (stgCol != null)
                {
                    // Each list is checked separately by stage column, so a stage column that an
                    // earlier section already added is not added to that list again.
                    if (!DwhColumns.Any(x => x.StageColumn != null && x.StageColumn == stgCol))
                        DwhColumns.Add(new DwhColumnObject(stgCol, dwhColName, false));
                    if (!DwhViewColumns.Any(x => x.StageColumn == stgCol))
                    {
                        var viewCol = new ViewColumn(mc, viewColName);
                        DwhViewColumns.Add(viewCol);
                    }
                    
                    if (!DwhInsertSelectColumns.Any(x => x.StageColumn == stgCol))
                        DwhInsertSelectColumns.Add(new ViewColumn(DwhObjectType.Fact, dwhColName, viewColName, DwhViewName, false));
                }
            }

            // Custom measures are added to all three lists under their AnalyticalObjectId, with no
            // duplicate check.
            foreach (var msrObj in ParentObj.CustomMeasureObjects)
            {
                // Uses the instance's fact precision when the whole parent chain and its Instance
                // are present, and falls back to numeric(32,16) otherwise.
                string type = ParentObj != null && ParentObj.ParentCubeObject != null && ParentObj.ParentCubeObject.Parent != null && ParentObj.ParentCubeObject.Parent.CustomizationDataSource != null && ParentObj.ParentCubeObject.Parent.CustomizationDataSource.Instance != null ?
                                       $"numeric({ParentObj.ParentCubeObject.Parent.CustomizationDataSource.Instance.DecimalPrecisionFact})" :
                                       "numeric(32,16)";

                DwhColumns.Add(new DwhColumnObject(msrObj.AnalyticalObjectId, type, false, false));
                var viewCol = new ViewColumn(msrObj, msrObj.AnalyticalObjectId);
                DwhViewColumns.Add(viewCol);
                DwhInsertSelectColumns.Add(new ViewColumn(DwhObjectType.Fact, msrObj.AnalyticalObjectId, msrObj.AnalyticalObjectId, DwhViewName, false));
            }

            // For deployed from-field actions, table and insert-select columns are deduplicated by
            // ColumnOnFactName and the view column by stage column, so a measure on the same stage
            // column keeps the view column it already has.
            foreach (var dimAction in ParentObj.DimensionActionItemsFromField.Where(x => x.Deploy))
            {
                if (!DwhColumns.Any(x => x.ColumnName == dimAction.ColumnOnFactName))
                    DwhColumns.Add(dimAction.GenerateDwhColumnOnFact());

                // The insert-select column is generated with an empty string here, while the
                // other-column section below passes DwhViewName.
                if (!DwhInsertSelectColumns.Any(x => x.ColumnName == dimAction.ColumnOnFactName))
                    DwhInsertSelectColumns.Add(dimAction.GenerateInsertSelectColumnOnFact(""));

                var cStageCol = dimAction.StageColumn;

                if (!DwhViewColumns.Any(x => x.StageColumn == cStageCol))
                    DwhViewColumns.Add(dimAction.GenerateViewColumnOnFact(dimAction.StageColumn));//Column
            }
            
            // This list may be null, and the section is skipped then.
            if (ParentObj.DimensionActionItemsFromOtherColumn != null)
            {
                foreach (var dimAction in ParentObj.DimensionActionItemsFromOtherColumn.Where(x => x.Deploy))
                {
                    if (!DwhColumns.Any(x => x.ColumnName == dimAction.ColumnOnFactName))
                        DwhColumns.Add(dimAction.GenerateDwhColumnOnFact());

                    if (!DwhInsertSelectColumns.Any(x => x.ColumnName == dimAction.ColumnOnFactName))
                        DwhInsertSelectColumns.Add(dimAction.GenerateInsertSelectColumnOnFact(DwhViewName));

                    if (!DwhViewColumns.Any(x => x.StageColumn == dimAction.StageColumn))
                        DwhViewColumns.Add(dimAction.GenerateViewColumnOnFact(dimAction.StageColumn));
                }
            }
            
            foreach (var dimAction in ParentObj.DimensionActionItemsFromOptionField.Where(x => x.Deploy))
            {
                if (!DwhColumns.Any(x => x.ColumnName == dimAction.ColumnOnFactName))
                    DwhColumns.Add(dimAction.GenerateDwhColumnOnFact());

                // Option-field actions build their insert-select column directly from the name of
                // the dimension's DWH primary-key column and BI4Name, so DimensionObject, its
                // DwhDimensionObject and TablePrimaryKey must be set.
                if (!DwhInsertSelectColumns.Any(x => x.ColumnName == dimAction.ColumnOnFactName))
                    DwhInsertSelectColumns.Add(new ViewColumn(DwhObjectType.Fact, dimAction.ColumnOnFactName, dimAction.DimensionObject.DwhDimensionObject.TablePrimaryKey.ColumnName, dimAction.BI4Name, true));

                var cStageCol = dimAction.StageColumn;

                if (!DwhViewColumns.Any(x => x.StageColumn == cStageCol))
                {
                    DwhViewColumns.Add(dimAction.GenerateViewColumnOnFact(dimAction.StageColumn));//Column
                }
            }

            // Tables-union actions add a view column for each related-field relationship column
            // rather than for their own StageColumn; RelatedFieldRelationships must not be null
            // here.
            foreach (var dimAction in ParentObj.DimensionActionItemsFromTablesUnion.Where(x => x.Deploy))
            {
                if (!DwhColumns.Any(x => x.ColumnName == dimAction.ColumnOnFactName))
                    DwhColumns.Add(dimAction.GenerateDwhColumnOnFact());

                if (!DwhInsertSelectColumns.Any(x => x.ColumnName == dimAction.ColumnOnFactName))
                    DwhInsertSelectColumns.Add(dimAction.GenerateInsertSelectColumnOnFact(""));

                foreach (var relation in dimAction.FactDimensionRelation.RelatedFieldRelationships)
                {
                    if (!DwhViewColumns.Any(x => x.StageColumn == relation.Column.ValueMember))
                        DwhViewColumns.Add(dimAction.GenerateViewColumnOnFact(relation.Column.ValueMember));//Column
                }
            }

            // Relation actions take view columns from their related and fixed field relationships,
            // each list checked for null; fixed-string relationships add no view column.
            foreach (var dimAction in ParentObj.DimensionActionItemsFromRelation.Where(x => x.Deploy))
            {
                if (!DwhColumns.Any(x => x.ColumnName == dimAction.ColumnOnFactName))
                    DwhColumns.Add(dimAction.GenerateDwhColumnOnFact());

                if (!DwhInsertSelectColumns.Any(x => x.ColumnName == dimAction.ColumnOnFactName))
                    DwhInsertSelectColumns.Add(dimAction.GenerateInsertSelectColumnOnFact(""));

                if (dimAction.FactDimensionRelation.RelatedFieldRelationships != null)
                {
                    foreach (var relation in dimAction.FactDimensionRelation.RelatedFieldRelationships)
                    {
                        if (!DwhViewColumns.Any(x => x.StageColumn == relation.Column.ValueMember))
                        {
                            DwhViewColumns.Add(dimAction.GenerateViewColumnOnFact(relation.Column.ValueMember));//Column
                        }
                    }
                }

                if (dimAction.FactDimensionRelation.FixedFieldRelationships != null)
                {
                    foreach (var relation in dimAction.FactDimensionRelation.FixedFieldRelationships)
                    {
                        if (!DwhViewColumns.Any(x => x.StageColumn == relation.Column.ValueMember))
                        {
                            DwhViewColumns.Add(dimAction.GenerateViewColumnOnFact(relation.Column.ValueMember));//Column
                        }
                    }
                }
            }

            // Custom actions add only table and insert-select columns, never a view column.
            foreach (var dimAction in ParentObj.DimensionActionItemsCustom.Where(x => x.Deploy))
            {
                if (!DwhColumns.Any(x => x.ColumnName == dimAction.ColumnOnFactName))
                    DwhColumns.Add(dimAction.GenerateDwhColumnOnFact());

                if (!DwhInsertSelectColumns.Any(x => x.ColumnName == dimAction.ColumnOnFactName))
                    DwhInsertSelectColumns.Add(dimAction.GenerateInsertSelectColumnOnFact(""));
            }

            // Collects every used, non-system stage column in any stage table that still has no
            // view column. For example, a column with Use set but no measure and no deployed
            // dimension action reaches the view only through this list.
            List<StageColumnObject> notUsedMeasures = Stage.Tables.Where(t => (t as StageTableObject).Columns != null)
                .SelectMany(tab => (tab as StageTableObject).Columns.Where(c => c.Use && !c.IsSystem && !DwhViewColumns.Any(dwhCol => dwhCol.StageColumn == c))).ToList();

            // OtherColumnObjects entries that are not yet in the view are appended as well.
            if (OtherColumnObjects != null)
            {
                foreach (var otherColumn in OtherColumnObjects)
                {
                    if (!DwhViewColumns.Select(x => x.StageColumn).Contains(otherColumn))
                        notUsedMeasures.Add(otherColumn);
                }
            }

            if (notUsedMeasures != null)
            {
                // These columns get only a view column, so they appear in the view but are not
                // added to DwhColumns or the insert-select list.
                foreach (var notUsed in notUsedMeasures)
                {
                    var viewColumnName = Utils.GenerateFactViewColumnName(notUsed);
                    var viewCol = new ViewColumn(notUsed, DwhObjectType.Fact, viewColumnName, false);

                    // A custom SQL view expression on the stage column is applied to its view
                    // column when one is set.
                    if (notUsed.CustomSqlViewExpression != null)
                        viewCol.CreateCustomExpression(notUsed.CustomSqlViewExpression);

                    DwhViewColumns.Add(viewCol);
                }
            }
        }

        /// <summary>
        /// Clears TableForJoiningGlobalDimensions when it is the removed table, so the fact no
        /// longer refers to that table for joining global dimensions.
        /// </summary>
        internal void OnFactTableRemoved(StageTableObject stageTable)
        {
            if (TableForJoiningGlobalDimensions == stageTable)
            {
                TableForJoiningGlobalDimensions = null;
            }
        }
    }
}
