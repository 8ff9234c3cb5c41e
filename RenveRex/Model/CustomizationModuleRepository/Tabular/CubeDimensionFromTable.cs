/*
 * Models a cube dimension built from a relation between the fact's source tables and a related
 * source table. The relation carries three pair lists: related fields (fact column to dimension
 * column), related fixed fields (a fixed value in Column to a dimension column), and fixed fields
 * (fact column to a fixed value in RelationColumn). Action chooses between building a fresh
 * dimension object from the related table and binding an existing one. Both paths rebuild
 * FactDimensionRelation conditions from the three lists. After JSON loading, the relation's column
 * references are relinked to live source-table objects, unmatched pairs are pruned, and then the
 * dimension is bound. Renames re-run the checks for missing relations and duplicates.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Deserializer;
using RenveRex.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class CubeDimensionFromTable : CubeDimensionBase, ICubeDimFromRelation
    {
        #region Properties
        public TableRelation<SourceTable, SourceColumn> SourceTableRelation { get; set; }

        private CubeDimensionObjectAction _action;
        /// <summary>
        /// The setter also raises a change for Existing, because Existing is computed from Action.
        /// </summary>
        public CubeDimensionObjectAction Action
        {
            get { return _action; }
            set
            {
                _action = value;
                OnPropertyChanged("Action");
                OnPropertyChanged("Existing");
            }
        }

        [JsonIgnore]
        public string TableRelationName
        {
            get
            {
                return (SourceTableRelation != null && SourceTableRelation.RelatedTableName != null) ? SourceTableRelation.RelatedTableName : "";
            }
        }

        [JsonIgnore]
        public bool Existing
        {
            get { return Action == CubeDimensionObjectAction.Existing; }
        }

        [JsonIgnore]
        public override string DimensionActionDescription
        {
            get
            {
                string result = string.Empty;
                if (SourceTableRelation != null)
                {
                    if (SourceTableRelation.RelatedTableName != null)
                        result += "Related table: " + SourceTableRelation.RelatedTableName + System.Environment.NewLine;
                }

                result += DimensionInfo();
                result += FactDimRelationInfo();
                // The parts are concatenated without trimming, so any trailing line breaks from
                // the helper methods are kept.
                return result;
            }
        }
        #endregion

        [JsonConstructor]
        public CubeDimensionFromTable() { }
        /// <summary>
        /// sourceTableRelation is dereferenced at once. The new dimension object is built before
        /// Action is set to New, and the dimension is named after the related table.
        /// </summary>
        public CubeDimensionFromTable(TabularMeasureGroupObject parent, TableRelation<SourceTable, SourceColumn> sourceTableRelation) : base(parent, CustObjType.BI4CubeDimFromTable)
        {
            SourceTableRelation = sourceTableRelation;
            CreateNewDimensionObject(sourceTableRelation.RelatedTable);

            Action = CubeDimensionObjectAction.New;
            BI4Name = sourceTableRelation.RelatedTableName;
        }

        /// <summary>
        /// Relinks deserialized references to the live objects. It returns false only when
        /// RelatedTableID is not among DataSource4Customization.SourceTables. Pairs whose columns
        /// cannot be matched are dropped, and true is still returned.
        /// </summary>
        private bool SetSourceTableRelationAfterDeserialization()
        {
            var sTable = DataSource4Customization.SourceTables.FirstOrDefault(x => x.ID == SourceTableRelation.RelatedTableID);
            if (sTable != null)
                SourceTableRelation.RelatedTable = sTable;
            else
                return false;


            if (SourceTableRelation.RelatedFieldRelationships != null)
            {
                // Iterating backwards lets RemoveAt(i) leave unvisited indexes unchanged. For
                // example, with Count 3, removing index 2 still visits 1 and then 0.
                for (int i = SourceTableRelation.RelatedFieldRelationships.Count - 1; i >= 0; i--)
                {
                    var rel = SourceTableRelation.RelatedFieldRelationships[i];
                    var sCol = rel.Column;
                    // Finds the fact stage table whose source table ID equals the column's
                    // ParentTableId. If none exists, the fact-side column is left as deserialized
                    // and the pair is kept.
                    var stTable = (Parent.FactObject.Stage.Tables.FirstOrDefault(x => ((x as StageTableObject)?.SourceTable as SourceTable)?.ID == sCol.ParentTableId) as StageTableObject)?.SourceTable as SourceTable;
                    if (stTable != null)
                    {
                        var srcTableColumn = stTable.Columns.FirstOrDefault(c => c.ID == sCol.ID);
                        if (srcTableColumn != null)
                        {
                            rel.Column = srcTableColumn;
                        }
                        else
                        {
                            // After removal, continue skips the dimension-side relinking for this
                            // pair.
                            SourceTableRelation.RelatedFieldRelationships.RemoveAt(i);
                            continue;
                        }
                    }

                    var mCol = rel.RelationColumn;
                    // sTable is non-null here, because a missing table has already returned false,
                    // so the dimension-side column is always relinked or the pair removed.
                    if (sTable != null)
                    {
                        var dimTableColumn = sTable.Columns.FirstOrDefault(c => c.ID == mCol.ID);
                        if (dimTableColumn != null)
                        {
                            rel.RelationColumn = dimTableColumn;
                        }
                        else
                        {
                            SourceTableRelation.RelatedFieldRelationships.RemoveAt(i);
                            continue;
                        }
                    }
                }
            }

            // Related fixed-field pairs hold a fixed value on the fact side, so only
            // RelationColumn is relinked against the related table.
            if (SourceTableRelation.RelatedFixedFieldRelationships != null)
            {
                for (int i = SourceTableRelation.RelatedFixedFieldRelationships.Count - 1; i >= 0; i--)
                {
                    var rel = SourceTableRelation.RelatedFixedFieldRelationships[i];
                    var mCol = rel.RelationColumn;
                    if (sTable != null)
                    {
                        var dimTableColumn = sTable.Columns.FirstOrDefault(c => c.ID == mCol.ID);
                        if (dimTableColumn != null)
                        {
                            rel.RelationColumn = dimTableColumn;
                        }
                        else
                        {
                            SourceTableRelation.RelatedFixedFieldRelationships.RemoveAt(i);
                            continue;
                        }
                    }
                }
            }

            // Fixed-field pairs hold the fixed value in RelationColumn, so only the fact-side
            // Column is relinked.
            if (SourceTableRelation.FixedFieldRelationships != null)
            {
                for (int i = SourceTableRelation.FixedFieldRelationships.Count - 1; i >= 0; i--)
                {
                    var rel = SourceTableRelation.FixedFieldRelationships[i];
                    var sCol = rel.Column;
                    var stTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => ((x as StageTableObject)?.SourceTable as SourceTable)?.ID == sCol.ParentTableId) as StageTableObject;
                    var stTableSrc = stTable?.SourceTable as SourceTable;
                    if (stTableSrc != null)
                    {
                        var srcTableColumn = stTableSrc.Columns.FirstOrDefault(c => c.ID == sCol.ID);
                        if (srcTableColumn != null)
                        {
                            rel.Column = srcTableColumn;
                        }
                        else
                        {
                            SourceTableRelation.FixedFieldRelationships.RemoveAt(i);
                            continue;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A missing related table deselects a deployed item, removes it from the parent's
        /// CubeDimensionsFromTable and reports that. Otherwise the dimension is looked up by type
        /// BI4DimFromTable and a BI4Name equal to DimensionObjectName in the DimensionObjects three
        /// Parent levels up.
        /// </summary>
        protected internal override CubeDimDeserializationStatus SetDimensionObjectAfterJsonDeserialization()
        {
            if (!SetSourceTableRelationAfterDeserialization())
            {
                if (Deploy)
                    Deselect();
                Parent.CubeDimensionsFromTable.Remove(this);
                return CubeDimDeserializationStatus.DeselectedAndRemoved_MissingSourceTable;
            }

            var parentDim = Parent.Parent.Parent.DimensionObjects.FirstOrDefault(d => d.CustomizationType == CustObjType.BI4DimFromTable && d.BI4Name == DimensionObjectName);

            // A deployed item must find that dimension, or it is deselected and reported as having
            // no parent dimension while staying in the collection.
            if (Deploy)
            {
                if (parentDim != null)
                    SetDimensionObject(parentDim);
                else
                {
                    Deselect();
                    return CubeDimDeserializationStatus.Deselected_NoParentDim;
                }
            }
            else
            {
                // An undeployed item binds the looked-up dimension when Existing, or else rebuilds
                // a new one from the relinked related table.
                if (Existing)
                    SetDimensionObject(parentDim);
                else
                    CreateNewDimensionObject(SourceTableRelation.RelatedTable);
            }
            return CubeDimDeserializationStatus.Ok;
        }

        /// <summary>
        /// Does anything only when the base accepts the name. For items not yet added to the parent
        /// collection, a new (non-existing) dimension is renamed to match. Then the missing
        /// fact-dimension relation check runs first and the duplicate check second. The first
        /// failure sets its bad state and returns false, and passing both sets OK.
        /// </summary>
        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                if (!IsAddedInParentCollection)
                {
                    if (DimensionObject != null && !Existing)
                        DimensionObject.ChangeDimensionName(BI4Name);

                    if (Parent != null)
                    {
                        if (!FactDimensionRelation.HasAnyRelationshipCondition)
                        {
                            RefreshObjectState("Relation between dimension and fact is missing!", CustomizationObjectState.Bad_MissingFactDimRelation);
                            return false;
                        }
                        
                        string message;
                        if (!TabularValidators.CanAdd(Parent, this, out message))
                        {
                            RefreshObjectState(message, CustomizationObjectState.Bad_Duplicated);
                            return false;
                        }

                        RefreshObjectState("", CustomizationObjectState.OK);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// dimObject is used only in the Existing branch. The name is refreshed after either
        /// branch.
        /// </summary>
        public void OnCubeDimensionActionChanged(IDimensionObject dimObject = null)
        {
            if (Existing)
                OnExistingActionSelected(dimObject as TabularDimensionObject);
            else
                OnNewActionSelected();

            RefreshBI4Name();
        }
        /// <summary>
        /// Conditions tied to the previous dimension are cleared but not rebuilt here.
        /// </summary>
        public void OnExistingDimensionChanged()
        {
            FactDimensionRelation.Clear();
            RefreshBI4Name();
        }

        /// <summary>
        /// Falls back to the base language setup whenever no merge took place.
        /// </summary>
        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            if (!MergeTranslationsFromExistingRolePlayingDimension())
                base.InitializeLanguagesOnCubeDimensionSelected();
        }

        /// <summary>
        /// Merging from a role-playing dimension applies only to the Existing action. New
        /// dimensions report false so they get default languages.
        /// </summary>
        protected override bool MergeTranslationsFromExistingRolePlayingDimension()
        {
            if (this.Action == CubeDimensionObjectAction.Existing)
                return base.MergeTranslationsFromExistingRolePlayingDimension();

            return false;
        }

        private void OnNewActionSelected()
        {
            CreateNewDimensionObject(SourceTableRelation.RelatedTable);
        }

        /// <summary>
        /// The dimension is bound before the reload, because ReloadFactDimRelation reads
        /// DimensionObject.
        /// </summary>
        private void OnExistingActionSelected(TabularDimensionObject existingDim = null)
        {
            SetDimensionObject(existingDim);
            ReloadFactDimRelation();
        }

        /// <summary>
        /// Clears conditions, and only when DataSource4Customization is set, builds a
        /// BI4DimFromTable dimension from the table, named after it. It then adds one condition per
        /// resolvable pair from each of the three lists. InitializeDimensionFromTable returns the
        /// dimension's stage table, which is used to add missing attributes.
        /// </summary>
        private void CreateNewDimensionObject(SourceTable table)
        {
            FactDimensionRelation.Clear();

            if (DataSource4Customization != null)
            {
                TabularDimensionObject dimTable = new TabularDimensionObject(DataSource4Customization.TabularDatabaseObject, CustObjType.BI4DimFromTable, DataSource4Customization.AvailableLanguages);
                var stTable = dimTable.InitializeDimensionFromTable(table);
                dimTable.ChangeDimensionName(table.Name);
                SetDimensionObject(dimTable);


                if (SourceTableRelation.RelatedFieldRelationships != null)
                {
                    foreach (var relatedFieldRelation in this.SourceTableRelation.RelatedFieldRelationships)
                    {
                        // Looks for a dimension DWH column whose stage column's source column ID
                        // equals the pair's dimension-side column ID.
                        var dc = this.DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => (x.StageColumn != null && x.StageColumn != null && x.StageColumn.SourceColumn != null
                            //check only ID, rest is problem because of creation of duplicated objects when query and source column 
                            && x.StageColumn.SourceColumn.ID == relatedFieldRelation.RelationColumn.ID));


                        //ak sa to nepodari najst v existujúcich atribútoch tak ho pridáme do Related
                        if (dc == null)
                        {
                            // If no such column exists yet, the matching stage column of the new
                            // dimension is marked for use and analysis. A base attribute is added
                            // for it, and its DwhColumn becomes the condition target.
                            var dimStageColumn = stTable.Columns.FirstOrDefault(x => x.SourceColumn != null
                                        && x.SourceColumn.ID == relatedFieldRelation.RelationColumn.ID);
                            dimStageColumn.Use = true;
                            dimStageColumn.UseOnAnalysis = true;
                            var attribute = new BaseAttributeObject(this.DimensionObject, dimStageColumn, true, false);
                            this.DimensionObject.AddBaseAttribute(attribute, false);
                            dc = attribute.DwhColumn;
                        }

                        //Nepridávame všetky stage stĺpce ale iba tie ktoré majú vzťah

                        var sTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == relatedFieldRelation.Column.Parent) as StageTableObject;
                        // The fact side is resolved by object reference: first the fact stage
                        // table whose SourceTable is the column's Parent, then its stage column
                        // wrapping that exact source column. This relies on the references
                        // relinked after deserialization.
                        var sc = sTable?.Columns.FirstOrDefault(y => y.SourceColumn == relatedFieldRelation.Column);

                        // A pair is skipped without notice when either side cannot be resolved.
                        if (sc != null && dc != null)
                        {
                            FactDimensionRelation.AddCondition(new StageColumnItem(sc), dc);

                        }
                    }
                }

                if (SourceTableRelation.RelatedFixedFieldRelationships != null)
                {
                    foreach (var relatedFixedFieldRelation in this.SourceTableRelation.RelatedFixedFieldRelationships)
                    {
                        var dc = this.DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => (x.StageColumn != null && x.StageColumn != null && x.StageColumn.SourceColumn != null
                            //check only ID, rest is problem because of creation of duplicated objects when query and source column 
                            && x.StageColumn.SourceColumn.ID == relatedFixedFieldRelation.RelationColumn.ID));


                        //ak sa to nepodari najst v existujúcich atribútoch tak ho pridáme do Related
                        if (dc == null)
                        {
                            var sc = stTable.Columns.FirstOrDefault(x => x.SourceColumn != null
                                        && x.SourceColumn.ID == relatedFixedFieldRelation.RelationColumn.ID);
                            sc.Use = true;
                            sc.UseOnAnalysis = true;
                            var attribute = new BaseAttributeObject(this.DimensionObject, sc, true, false);
                            this.DimensionObject.AddBaseAttribute(attribute, false);
                            dc = attribute.DwhColumn;
                        }

                        // In these pairs the relation's Column is the fixed value on the left of
                        // the condition, and the dimension column is on the right.
                        var fixedValue = relatedFixedFieldRelation.Column;


                        if (dc != null) 
                        {
                            FactDimensionRelation.AddCondition(fixedValue, dc);

                        }
                    }
                }

                if (SourceTableRelation.FixedFieldRelationships != null)
                {
                    foreach (var fixedFieldRelation in this.SourceTableRelation.FixedFieldRelationships)
                    {
                        // The roles are reversed here: the fact stage column goes on the left and
                        // RelationColumn is the fixed value on the right.
                        var fixedValue = fixedFieldRelation.RelationColumn;

                        var sTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == fixedFieldRelation.Column.Parent) as StageTableObject;
                        var sc = sTable?.Columns.FirstOrDefault(y => y.SourceColumn == fixedFieldRelation.Column);

                        if (sc != null) 
                        {
                            FactDimensionRelation.AddCondition(new StageColumnItem(sc), fixedValue);

                        }
                    }
                }

            }
        }

        /// <summary>
        /// Rebuilds conditions for an already bound dimension without adding attributes. A
        /// BI4DimFromTable dimension matches columns by source column identity. Any other dimension
        /// is used only if its DWH table name equals the related table name with spaces removed,
        /// ignoring case; for example, "Sales Region" matches "salesregion". Otherwise no
        /// conditions remain after the Clear.
        /// </summary>
        private void ReloadFactDimRelation()
        {
            FactDimensionRelation.Clear();

            if (DimensionObject != null)
            {
                if (this.DimensionObject.CustomizationType == CustObjType.BI4DimFromTable)
                {
                    if (SourceTableRelation.RelatedFieldRelationships != null)
                    {
                        foreach (var relatedFieldRelation in this.SourceTableRelation.RelatedFieldRelationships) 
                        {
                            // The exact GetType comparison excludes SourceColumn subclasses. The
                            // parent table ID must equal RelatedTableID, and the ID must equal the
                            // pair's dimension-side column ID.
                            var dc = this.DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn.SourceColumn != null &&
                                x.StageColumn.SourceColumn.GetType() == typeof(SourceColumn) && ((SourceColumn)x.StageColumn.SourceColumn).ParentTableId == this.SourceTableRelation.RelatedTableID
                                && x.StageColumn.SourceColumn.ID == relatedFieldRelation.RelationColumn.ID
                                    );

                            var sTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == relatedFieldRelation.Column.Parent) as StageTableObject;
                            var sc = sTable?.Columns.FirstOrDefault(y => y.SourceColumn == relatedFieldRelation.Column);

                            if (sc != null && dc != null)
                            {
                                FactDimensionRelation.AddCondition(new StageColumnItem(sc), dc);

                            }
                        }
                    }
                    
                    if (SourceTableRelation.RelatedFixedFieldRelationships != null)
                    {
                        foreach (var relatedFixedFieldRelation in this.SourceTableRelation.RelatedFixedFieldRelationships)
                        {
                            var dc = this.DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn.SourceColumn != null &&
                                x.StageColumn.SourceColumn.GetType() == typeof(SourceColumn) && ((SourceColumn)x.StageColumn.SourceColumn).ParentTableId == this.SourceTableRelation.RelatedTableID
                                && x.StageColumn.SourceColumn.ID == relatedFixedFieldRelation.RelationColumn.ID
                                );

                            var fixedValue = relatedFixedFieldRelation.Column;

                            if (dc != null)
                            {
                                FactDimensionRelation.AddCondition(fixedValue, dc);

                            }
                        }
                    }


                    if (SourceTableRelation.FixedFieldRelationships != null)
                    {
                        foreach (var fixedFieldRelation in this.SourceTableRelation.FixedFieldRelationships)
                        {
                            var fixedValue = fixedFieldRelation.RelationColumn;

                            var sTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == fixedFieldRelation.Column.Parent) as StageTableObject;
                            var sc = sTable?.Columns.FirstOrDefault(y => y.SourceColumn == fixedFieldRelation.Column);

                            if (sc != null)
                            {
                                FactDimensionRelation.AddCondition(new StageColumnItem(sc), fixedValue);

                            }
                        }
                    }
                }
                else if ((this.DimensionObject.DwhDimensionObject.DWHTableName.ToLowerInvariant()) == (this.SourceTableRelation.RelatedTableName.Replace(" ", "").ToLowerInvariant()))
                {
                    if (SourceTableRelation.RelatedFieldRelationships != null)
                    {
                        foreach (var relatedFieldRelation in this.SourceTableRelation.RelatedFieldRelationships)
                        {
                            // For name-matched dimensions, DWH columns are matched by ColumnName
                            // against RelationColumnName, ignoring case.
                            var dc = this.DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.ColumnName.ToLowerInvariant() == relatedFieldRelation.RelationColumnName.ToLowerInvariant());

                            var sTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == relatedFieldRelation.Column.Parent) as StageTableObject;
                            var sc = sTable?.Columns.FirstOrDefault(y => y.SourceColumn == relatedFieldRelation.Column);

                            if (sc != null && dc != null)
                            {
                                FactDimensionRelation.AddCondition(new StageColumnItem(sc), dc);

                            }
                        }
                    }
                    
                    if (SourceTableRelation.RelatedFixedFieldRelationships != null)
                    {
                        foreach (var relatedFixedFieldRelation in this.SourceTableRelation.RelatedFixedFieldRelationships)
                        {
                            // Only the dimension side needs resolving here, because the left side
                            // is the fixed value from Column.
                            var dc = this.DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.ColumnName.ToLowerInvariant() == relatedFixedFieldRelation.RelationColumnName.ToLowerInvariant());

                            var fixedValue = relatedFixedFieldRelation.Column;

                            if (dc != null)
                            {
                                FactDimensionRelation.AddCondition(fixedValue, dc);

                            }
                        }
                    }

                    if (SourceTableRelation.FixedFieldRelationships != null)
                    {
                        foreach (var fixedFieldRelation in this.SourceTableRelation.FixedFieldRelationships)
                        {
                            var fixedValue = fixedFieldRelation.RelationColumn;

                            // Same reference-based fact-side lookup as above, collapsed into one
                            // expression.
                            var sc = (Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == fixedFieldRelation.Column.Parent) as StageTableObject)?.Columns.FirstOrDefault(y => y.SourceColumn == fixedFieldRelation.Column);

                            if (sc != null)
                            {
                                FactDimensionRelation.AddCondition(new StageColumnItem(sc), fixedValue);

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Info is computed only for an Existing, not-yet-added item whose name state is OK or
        /// missing-relation and which has both Parent levels. In every other case it is cleared.
        /// </summary>
        protected override void RefreshRolePlayingDimensionsInfo()
        {
            if (!IsAddedInParentCollection
                && (NameState == CustomizationObjectState.OK || NameState == CustomizationObjectState.Bad_MissingFactDimRelation)
                && Action == CubeDimensionObjectAction.Existing
                && Parent != null && Parent.Parent != null)
            {
                var rolePlayingTables = Parent.Parent.Parent.ModelObject.GetRolePlayingTablesOnModel(this);
                // An empty result clears the info just as null does.
                if (rolePlayingTables != null && rolePlayingTables.Count() > 0)
                    RolePlayingDimensionsInfo = GenerateRolePlayingDimensionsInfoString(rolePlayingTables);
                else
                    RolePlayingDimensionsInfo = null;
            }
            else
                RolePlayingDimensionsInfo = null;

            // The notification is raised on every path, including the cleared ones.
            OnPropertyChanged("RolePlayingDimensionsInfo");
        }

        public override void OnAnalyticalComponentAddedInParentCollection()
        {
            // Sets the backing field directly, so no Action or Existing change notifications fire
            // before the base handling runs.
            _action = CubeDimensionObjectAction.Existing;
            base.OnAnalyticalComponentAddedInParentCollection();
        }
    }
}
