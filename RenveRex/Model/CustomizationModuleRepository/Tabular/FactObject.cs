/*
 * Brings a tabular measure group's stage tables back in line with the live customization data
 * source after deserialization, then builds the fact's warehouse column, view column and
 * insert-select column lists. The parent measure group's Parent.Parent holds the
 * CustomizationDataSource that the rebinding reads. Rebinding relinks each stage table and its
 * columns to the data source's current objects. It drops stage columns whose source column has
 * gone, after detaching them from the dimensions and measures that use them, and adds stage
 * columns for source columns the stage does not know yet. A false result reports that a main
 * table's source has disappeared. Column building runs its sections in a fixed order, and earlier
 * sections win when later ones would add a duplicate.
 */
#region Using Directives

using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using System.Linq;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Newtonsoft.Json;

#endregion

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class FactObject : FactObjectCore
    {
        /// <summary>
        /// The owning measure group, or null when Parent is some other type, since this is an "as"
        /// cast.
        /// </summary>
        private TabularMeasureGroupObject ParentObj
        {
            get { return Parent as TabularMeasureGroupObject; }
        }

        /// <summary>
        /// Reached two levels above the measure group, and null as soon as any link on that chain
        /// or the data source itself is null; excluded from JSON so it is never written out with
        /// the fact.
        /// </summary>
        [JsonIgnore]
        private DataSource4Customization DataSource
        {
            get
            {
                if (Parent != null && ParentObj.Parent != null && ParentObj.Parent.Parent != null && ParentObj.Parent.Parent.CustomizationDataSource != null)
                    return ParentObj.Parent.Parent.CustomizationDataSource;
                return null;
            }
        }

        #region Constructors

        /// <summary>
        /// Used by Newtonsoft.Json when deserializing; no parent measure group is passed in here.
        /// </summary>
        [JsonConstructor]
        public FactObject()
            : base()
        {
        }

        /// <summary>
        /// Builds a fact attached to the given measure group through the base constructor.
        /// </summary>
        public FactObject(TabularMeasureGroupObject parentMg)
            : base(parentMg)
        {
        }

        #endregion

        /// <summary>
        /// Returns false as soon as a main stage table's source table is missing from the data
        /// source, and true otherwise. Non-main tables whose source has vanished are recorded in
        /// RemovedSourceTables and removed from the fact instead.
        /// </summary>
        internal override bool SetStageTableObjectsAfterDeserialization()
        {
            // The base pass runs first and its result is ignored, so only this override's checks
            // decide the return value.
            base.SetStageTableObjectsAfterDeserialization();
            if (Stage != null && Stage.Tables != null)
            {
                // Walks tables from the last index down, so removing the current table through
                // RemoveTableFromFact does not shift the indices still to be visited.
                for (int k = Stage.Tables.Count - 1; k >= 0; k--)
                {
                    // Exact type comparison: tables of a type derived from StageTableObject are
                    // left untouched.
                    if (Stage.Tables.ElementAt(k).GetType() == typeof(StageTableObject))
                    {
                        StageTableObject stTable = Stage.Tables[k] as StageTableObject;
                        // Nav tables are matched to the data source by table name and their
                        // columns by ID.
                        if (stTable.SourceTable.SourceType == SourceType.Nav)
                        {
                            // On duplicate names in SourceTables, the first match wins.
                            SourceTable srcTable = DataSource.SourceTables.FirstOrDefault(s => s.Name == stTable.SourceTable.Name);
                            if (srcTable != null)
                            {
                                // Swaps the deserialized source table for the data source's
                                // instance, so later column lookups and the Except below work
                                // against current objects.
                                stTable.SourceTable = srcTable;
                                // Runs backwards for the same reason as the table loop: if a
                                // removal shrinks Columns, the indices still to visit stay valid.
                                for (var ind = stTable.Columns.Count - 1; ind >= 0; ind--)
                                {
                                    StageColumnObject stColumn = stTable.Columns[ind];
                                    // System columns are neither relinked nor removed in this
                                    // branch.
                                    if (stColumn.IsSystem) continue;
                                    SourceColumn srcColumn = srcTable.Columns.FirstOrDefault(c => c.ID == stColumn.ID);
                                    if (srcColumn != null)
                                    {
                                        stColumn.SourceColumn = srcColumn;
                                        // The SQL type is recomputed from the current source
                                        // column using the instance's fact decimal precision, so
                                        // precision changes on the instance reach existing
                                        // columns.
                                        stColumn.DataType = Utils.GetSqlDataType(srcColumn, ParentObj.Parent.Parent.CustomizationDataSource.Instance.DecimalPrecisionFact);
                                    }
                                    else
                                    {
                                        // The source column is gone. Every condition that points
                                        // at this stage column is first stripped from all three
                                        // relation lists of each table-based dimension, so no
                                        // relation is left referring to a column about to be
                                        // deleted.
                                        foreach (var cdtItem in ParentObj.CubeDimensionsFromTable)
                                        {
                                            if (cdtItem.FactDimensionRelation.FixedFieldRelationships != null)
                                            {
                                                // Backwards because RemoveConditionFromRelation may
                                                // remove the entry at i from the list being walked.
                                                for (int i = cdtItem.FactDimensionRelation.FixedFieldRelationships.Count - 1; i >= 0; i--)
                                                {
                                                    var conInItem = cdtItem.FactDimensionRelation.FixedFieldRelationships[i];
                                                    if (conInItem.Column.ValueMember == stColumn)
                                                        cdtItem.FactDimensionRelation.RemoveConditionFromRelation(conInItem);
                                                }
                                            }
                                            if (cdtItem.FactDimensionRelation.FixedStringFieldRelationships != null)
                                            {
                                                for (int i = cdtItem.FactDimensionRelation.FixedStringFieldRelationships.Count - 1; i >= 0; i--)
                                                {
                                                    var conInItem = cdtItem.FactDimensionRelation.FixedStringFieldRelationships[i];
                                                    if (conInItem.Column.ValueMember == stColumn)
                                                        cdtItem.FactDimensionRelation.RemoveConditionFromRelation(conInItem);
                                                }
                                            }
                                            if (cdtItem.FactDimensionRelation.RelatedFieldRelationships != null)
                                            {
                                                for (int i = cdtItem.FactDimensionRelation.RelatedFieldRelationships.Count - 1; i >= 0; i--)
                                                {
                                                    var conInItem = cdtItem.FactDimensionRelation.RelatedFieldRelationships[i];
                                                    if (conInItem.Column.ValueMember == stColumn)
                                                        cdtItem.FactDimensionRelation.RemoveConditionFromRelation(conInItem);
                                                }
                                            }
                                        }
                                        // A dimension column is unlinked from the first matching
                                        // field dimension. Only when none matches is the
                                        // option-field list searched, and only then the
                                        // tables-union list, so at most one owner is cleared.
                                        if (stColumn.ObjectType == StageColumnObjectType.Dimension)
                                        {
                                            var cdfItem = ParentObj.CubeDimensionsFromField.FirstOrDefault(x => x.StageColumn == stColumn);
                                            if (cdfItem != null)
                                            {
                                                cdfItem.StageColumn = null;
                                            }
                                            else
                                            {
                                                var ofItem = ParentObj.CubeDimensionsFromOptionField.FirstOrDefault(x => x.StageColumn == stColumn);
                                                if (ofItem != null)
                                                {
                                                    ofItem.StageColumn = null;
                                                }
                                                else
                                                {
                                                    var tuItem = ParentObj.CubeDimensionsFromTablesUnion.FirstOrDefault(x => x.StageColumn == stColumn);
                                                    if (tuItem != null)
                                                    {
                                                        tuItem.StageColumn = null;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Any object type other than Dimension is treated as a
                                            // measure here.
                                            var bmItem = ParentObj.MeasureObjects.FirstOrDefault(x => x.StageColumn == stColumn);
                                            if (bmItem != null) bmItem.StageColumn = null;
                                        }
                                        // Removed from the stage only after every owner above has
                                        // been detached.
                                        Stage.RemoveStageColumn(stColumn);
                                    }
                                }
                                // Source columns that no stage column references yet. For example,
                                // if the source has A, B, C and the relinked stage columns point
                                // at A and B, only C is added. Except compares with default
                                // equality and yields distinct items.
                                var uknCols = srcTable.Columns.Except(stTable.Columns.Select(x => x.SourceColumn as SourceColumn));
                                if (uknCols != null)
                                {
                                    foreach (var ukncol in uknCols)
                                    {
                                        StageColumnObject newStCol = new StageColumnObject(ukncol);
                                        // Case-insensitive: a field type of "Decimal" becomes a
                                        // measure, while any other type, such as "Integer",
                                        // becomes a dimension.
                                        newStCol.ObjectType = ukncol.FieldType.ToLowerInvariant() == "decimal" ? StageColumnObjectType.Measure : StageColumnObjectType.Dimension;
                                        newStCol.DataType = Utils.GetSqlDataType(ukncol, ParentObj.Parent.Parent.CustomizationDataSource.Instance.DecimalPrecisionFact);
                                        stTable.AddColumn(newStCol);
                                    }
                                }
                            }
                            else
                            {
                                // The table is recorded as removed before the main-table check, so
                                // it is listed even when the method returns false. In that case
                                // tables at lower indices are left unprocessed.
                                RemovedSourceTables.Add(stTable);
                                if (stTable.IsMainTable)
                                    return false;
                                ParentObj.RemoveTableFromFact(stTable);
                            }
                        }
                        else if (stTable.SourceTable.SourceType == SourceType.Framework_Help ||
                                          stTable.SourceTable.SourceType == SourceType.Framework_Setup ||
                                          stTable.SourceTable.SourceType == SourceType.Framework_Dim ||
                                          stTable.SourceTable.SourceType == SourceType.Framework_Fact ||
                                          stTable.SourceTable.SourceType == SourceType.Framework_Metadata ||
                                          stTable.SourceTable.SourceType == SourceType.Framework_Other)
                        {
                            // Framework tables are matched on FullTableName, and their columns by
                            // the name of each stage column's current source column.
                            SourceFrameworkTable srcTable = DataSource.FrameworkTables.FirstOrDefault(s => s.FullTableName == (stTable.SourceTable as SourceFrameworkTable).FullTableName);
                            if (srcTable != null)
                            {
                                stTable.SourceTable = srcTable;
                                // Unlike the Nav branch, system columns are not skipped here, so
                                // they are relinked or removed like any other column.
                                for (var ind = stTable.Columns.Count - 1; ind >= 0; ind--)
                                {
                                    StageColumnObject stColumn = stTable.Columns[ind];
                                    SourceFrameworkColumn srcColumn = srcTable.Columns.FirstOrDefault(c => c.Name == stColumn.SourceColumn.Name);
                                    if (srcColumn != null)
                                    {
                                        stColumn.SourceColumn = srcColumn;
                                        // Numeric and decimal types keep their type name but take
                                        // the instance precision. If
                                        // GetDecimalPrecisionFromInstance returns "38,10",
                                        // "decimal(18,2)" becomes "decimal(38,10)". Other types
                                        // are copied as they are.
                                        if (srcColumn.DataType.StartsWith("numeric"))
                                            stColumn.DataType = string.Format("numeric({0})", Parent.GetDecimalPrecisionFromInstance());
                                        else if (srcColumn.DataType.StartsWith("decimal"))
                                            stColumn.DataType = string.Format("decimal({0})", Parent.GetDecimalPrecisionFromInstance());
                                        else
                                            stColumn.DataType = srcColumn.DataType;
                                    }
                                    else
                                    {
                                        // Fewer owners are cleared than in the Nav branch: only
                                        // field dimensions or measures, and no relation
                                        // conditions.
                                        if (stColumn.ObjectType == StageColumnObjectType.Dimension)
                                        {
                                            var cdfItem = ParentObj.CubeDimensionsFromField.FirstOrDefault(x => x.StageColumn == stColumn);
                                            if (cdfItem != null)
                                            {
                                                cdfItem.StageColumn = null;
                                            }
                                        }
                                        else
                                        {
                                            var bmItem = ParentObj.MeasureObjects.FirstOrDefault(x => x.StageColumn == stColumn);
                                            if (bmItem != null) bmItem.StageColumn = null;
                                        }
                                        Stage.RemoveStageColumn(stColumn);
                                    }
                                }
                                // Source columns whose name matches no stage column's source
                                // column name. The query is lazy and is evaluated by the loop
                                // below while columns are being added.
                                var uknCols = srcTable.Columns.Where(c => stTable.Columns.Select(x=>x.SourceColumn).All(col => col.Name != c.Name));
                                if (uknCols != null)
                                {
                                    foreach (var ukncol in uknCols)
                                    {
                                        // Created with the Fact object type. Unlike the Nav
                                        // branch, no measure or dimension type is assigned here.
                                        StageColumnObject newStCol = new StageColumnObject(ukncol, DwhObjectType.Fact);
                                        if (ukncol.DataType.StartsWith("numeric"))
                                            newStCol.DataType = string.Format("numeric({0})", Parent.GetDecimalPrecisionFromInstance());
                                        else if (ukncol.DataType.StartsWith("decimal"))
                                            newStCol.DataType = string.Format("decimal({0})", Parent.GetDecimalPrecisionFromInstance());
                                        else
                                            newStCol.DataType = ukncol.DataType;
                                        stTable.AddColumn(newStCol);
                                    }
                                }
                            }
                            else
                            {
                                // Same handling as in the Nav branch: record the table, stop with
                                // false for a main table, otherwise drop it from the fact.
                                RemovedSourceTables.Add(stTable);
                                if (stTable.IsMainTable)
                                    return false;
                                ParentObj.RemoveTableFromFact(stTable);
                            }
                        }
                    }
                }
            }
            // Reached only when no main table lost its source.
            return true;
        }

        /// <summary>
        /// Fills three parallel lists: DwhColumns (table columns), DwhViewColumns (view) and
        /// DwhInsertSelectColumns (insert-select). Sections run in order: system columns, measures,
        /// custom measures, each dimension kind, then leftover stage columns. Duplicates are
        /// checked by stage column or column name, so the first section to claim a column wins.
        /// decimalPrecisionFact is used only for custom measures.
        /// </summary>
        protected override void BuildColumns(string decimalPrecisionFact)
        {
            // When the main table is not a StageTableObject, system columns and the CompanyID
            // fallback are skipped entirely.
            StageTableObject mainTab = Stage.MainTable as StageTableObject;
            if (mainTab != null)
            {
                bool companyIdAdded = false;
                var mtCols = mainTab.Columns.Where(c => c.IsSystem);
                foreach (StageColumnObject sysStCol in mtCols)
                {
                    string dwhColName = Utils.GenerateFactSystemColumnName(sysStCol);
                    // When UseCompanyID is off, a CompanyID system column gets no table, view or
                    // insert-select entry at all. StageTimestamp is stored as bigint under its
                    // generated name, and every other system column uses its defaults.
                    if (dwhColName == "CompanyID")
                    {
                        if (!UseCompanyID)
                            continue;
                        DwhColumns.Add(new DwhColumnObject(sysStCol, false));
                        companyIdAdded = true;
                    }
                    else if (dwhColName == "StageTimestamp")
                        DwhColumns.Add(new DwhColumnObject(sysStCol, dwhColName, "bigint", true));
                    else
                        DwhColumns.Add(new DwhColumnObject(sysStCol, false));
                    // Every system column that was not skipped gets a view entry and an
                    // insert-select entry that reads the same generated name from DwhViewName.
                    DwhViewColumns.Add(new ViewColumn(sysStCol, DwhObjectType, false));
                    DwhInsertSelectColumns.Add(new ViewColumn(DwhObjectType.Fact, dwhColName, dwhColName, DwhViewName, false));

                }
                // When CompanyID is required but the main table has no such system column, a
                // synthetic int column is added. Its view expression is the constant 1, and the
                // same ViewColumn instance goes into both the view and insert-select lists.
                if (!companyIdAdded && UseCompanyID)
                {
                    DwhColumnObject companyIdColumn = new DwhColumnObject("CompanyID", "int", false, false);
                    DwhColumns.Add(companyIdColumn);
                    ViewColumn companyIdViewColumn = new ViewColumn("CompanyID");
                    companyIdViewColumn.CreateCustomExpression("1");
                    DwhViewColumns.Add(companyIdViewColumn);
                    DwhInsertSelectColumns.Add(companyIdViewColumn);
                }
            }

            // Measures whose StageColumn is null, for example one cleared during rebinding,
            // contribute nothing. Each list skips a stage column it already holds.
            foreach (var msItem in ParentObj.MeasureObjects)
            {
                var stCol = msItem.StageColumn;
                var dwhColName = msItem.GenerateDwhColName();
                if (stCol != null)
                {
                    if (DwhColumns.All(x => x.StageColumn != stCol))
                        DwhColumns.Add(new DwhColumnObject(stCol, dwhColName, false));
                    if (DwhViewColumns.All(x => x.StageColumn != stCol))
                    {
                        ViewColumn dwhViewColumn = new ViewColumn(msItem, dwhColName);
                        DwhViewColumns.Add(dwhViewColumn);
                    }
                    if (DwhInsertSelectColumns.All(x => x.StageColumn != stCol))
                        DwhInsertSelectColumns.Add(new ViewColumn(DwhObjectType.Fact, dwhColName, dwhColName, DwhViewName, false));
                }
            }
            // A blank or null precision falls back to the default. For example, "38,10" gives
            // "numeric(38,10)", while an empty string gives "numeric(32,16)".
            string factDecimalPrecisionFromInstance = !string.IsNullOrWhiteSpace(decimalPrecisionFact) ? $"numeric({decimalPrecisionFact})" : "numeric(32,16)";
            // Custom measures have no stage column and are added to all three lists without a
            // duplicate check.
            foreach (var msItem in ParentObj.CustomMeasureObjects)
            {
                var dwhColName = msItem.GenerateDwhColName();
                DwhColumns.Add(new DwhColumnObject(dwhColName, factDecimalPrecisionFromInstance, false, false));
                ViewColumn dwhViewColumn = new ViewColumn(msItem, dwhColName);
                DwhViewColumns.Add(dwhViewColumn);
                DwhInsertSelectColumns.Add(new ViewColumn(DwhObjectType.Fact, dwhColName, dwhColName, DwhViewName, false));
            }
            // Only deployed dimensions are included. Table and insert-select entries are
            // deduplicated by fact column name, and the view entry by stage column.
            foreach (var dimAction in ParentObj.CubeDimensionsFromField.Where(x => x.Deploy))
            {
                if (DwhColumns.All(x => x.ColumnName != dimAction.GetFactColumnSourceColumnName()))
                    DwhColumns.Add(dimAction.GenerateDwhColumnOnFact());
                if (DwhInsertSelectColumns.All(x => x.ColumnName != dimAction.GetFactColumnSourceColumnName()))
                    DwhInsertSelectColumns.Add(dimAction.GenerateInsertSelectColumnOnFact());
                var stColumn = dimAction.StageColumn;
                if (DwhViewColumns.All(x => x.StageColumn != stColumn))
                    DwhViewColumns.Add(dimAction.GenerateViewColumnOnFact(dimAction.StageColumn));
            }
            // This kind differs only in that its insert-select column is built against
            // DwhViewName.
            foreach (var dimAction in ParentObj.CubeDimensionsFromOtherColumn.Where(x => x.Deploy))
            {
                if (DwhColumns.All(x => x.ColumnName != dimAction.GetFactColumnSourceColumnName()))
                    DwhColumns.Add(dimAction.GenerateDwhColumnOnFact());
                if (DwhInsertSelectColumns.All(x => x.ColumnName != dimAction.GetFactColumnSourceColumnName()))
                    DwhInsertSelectColumns.Add(dimAction.GenerateInsertSelectColumnOnFact(DwhViewName));
                if (DwhViewColumns.All(x => x.StageColumn != dimAction.StageColumn))
                    DwhViewColumns.Add(dimAction.GenerateViewColumnOnFact(dimAction.StageColumn));

            }
            foreach (var dimAction in ParentObj.CubeDimensionsFromOptionField.Where(x => x.Deploy))
            {
                if (DwhColumns.All(x => x.ColumnName != dimAction.GetFactColumnSourceColumnName()))
                    DwhColumns.Add(dimAction.GenerateDwhColumnOnFact());
                if (DwhInsertSelectColumns.All(x => x.ColumnName != dimAction.GetFactColumnSourceColumnName()))
                    DwhInsertSelectColumns.Add(dimAction.GenerateInsertSelectColumnOnFact(DwhViewName));
                var stColumn = dimAction.StageColumn;
                if (DwhViewColumns.All(x => x.StageColumn != stColumn))
                {
                    DwhViewColumns.Add(dimAction.GenerateViewColumnOnFact(dimAction.StageColumn));
                }
            }
            // The view gets one column for each related-field column that is not already present.
            foreach (var dimAction in ParentObj.CubeDimensionsFromTablesUnion.Where(x => x.Deploy))
            {
                if (DwhColumns.All(x => x.ColumnName != dimAction.GetFactColumnSourceColumnName()))
                    DwhColumns.Add(dimAction.GenerateDwhColumnOnFact());
                if (DwhInsertSelectColumns.All(x => x.ColumnName != dimAction.GetFactColumnSourceColumnName()))
                    DwhInsertSelectColumns.Add(dimAction.GenerateInsertSelectColumnOnFact());
                foreach (var relation in dimAction.FactDimensionRelation.RelatedFieldRelationships)
                {
                    if (DwhViewColumns.All(x => x.StageColumn != relation.Column.ValueMember))
                        DwhViewColumns.Add(dimAction.GenerateViewColumnOnFact(relation.Column.ValueMember));
                }
            }
            // View columns come from both related and fixed relations. Fixed string relations add
            // no view column.
            foreach (var dimAction in ParentObj.CubeDimensionsFromTable.Where(x => x.Deploy))
            {
                if (DwhColumns.All(x => x.ColumnName != dimAction.GetFactColumnSourceColumnName()))
                    DwhColumns.Add(dimAction.GenerateDwhColumnOnFact());
                if (DwhInsertSelectColumns.All(x => x.ColumnName != dimAction.GetFactColumnSourceColumnName()))
                    DwhInsertSelectColumns.Add(dimAction.GenerateInsertSelectColumnOnFact());
                if (dimAction.FactDimensionRelation.RelatedFieldRelationships != null)
                {
                    foreach (var relation in dimAction.FactDimensionRelation.RelatedFieldRelationships)
                    {
                        if (DwhViewColumns.All(x => x.StageColumn != relation.Column.ValueMember))
                        {
                            DwhViewColumns.Add(dimAction.GenerateViewColumnOnFact(relation.Column.ValueMember));
                        }
                    }
                }
                if (dimAction.FactDimensionRelation.FixedFieldRelationships != null)
                {
                    foreach (var relation in dimAction.FactDimensionRelation.FixedFieldRelationships)
                    {
                        if (DwhViewColumns.All(x => x.StageColumn != relation.Column.ValueMember))
                        {
                            DwhViewColumns.Add(dimAction.GenerateViewColumnOnFact(relation.Column.ValueMember));
                        }
                    }
                }
            }
            // Custom dimensions add only table and insert-select columns, with no view column.
            foreach (var dimAction in ParentObj.CubeDimensionsCustom.Where(x => x.Deploy))
            {
                if (DwhColumns.All(x => x.ColumnName != dimAction.GetFactColumnSourceColumnName()))
                    DwhColumns.Add(dimAction.GenerateDwhColumnOnFact());
                if (DwhInsertSelectColumns.All(x => x.ColumnName != dimAction.GetFactColumnSourceColumnName()))
                    DwhInsertSelectColumns.Add(dimAction.GenerateInsertSelectColumnOnFact());
            }

            // Collects used, non-system stage columns from every table that no earlier section has
            // put into the view.
            var allCols = Stage.Tables.Where(t => (t as StageTableObject).Columns != null).SelectMany(tab => (tab as StageTableObject).Columns.Where(c => c.Use && !c.IsSystem && !DwhViewColumns.Any(dwhCol => dwhCol.StageColumn == c))).ToList();
            // Extra columns are appended when the view does not hold them yet.
            if (OtherColumnObjects != null)
            {
                foreach (var otherCol in OtherColumnObjects)
                {
                    if (!DwhViewColumns.Select(x => x.StageColumn).Contains(otherCol))
                        allCols.Add(otherCol);
                }
            }
            if (allCols != null)
            {
                // These leftovers become view-only columns, with no table or insert-select entry.
                // A stage column's custom SQL expression, when set, replaces its plain column
                // reference.
                foreach (var stCol in allCols)
                {
                    string colName = Utils.GenerateFactViewColumnName(stCol);
                    ViewColumn dwhViewColumn = new ViewColumn(stCol, DwhObjectType.Fact, colName, false);
                    if (stCol.CustomSqlViewExpression != null)
                        dwhViewColumn.CreateCustomExpression(stCol.CustomSqlViewExpression);
                    DwhViewColumns.Add(dwhViewColumn);
                }
            }
        }
    }
}
