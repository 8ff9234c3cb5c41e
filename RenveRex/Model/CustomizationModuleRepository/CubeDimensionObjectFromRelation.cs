/*
 * Models a cube dimension action item that comes from a relation between a fact's source table and
 * a related source table. It either builds a new dimension object from the related table or
 * attaches an existing one. In both cases it rebuilds FactDimensionRelation from the relation's
 * three condition lists: column to column, fixed value to related column, and fact column to fixed
 * value. After JSON loading, SetPropertiesAfterJsonDeserialization first rebinds the relation's
 * columns to live source objects and then restores the dimension object according to Deploy and
 * Action. Name changes run a validation chain and then refresh the role-playing hint text;
 * translations for existing dimensions are taken from other deployed items or from the cube
 * dimension.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Holds one relation-based dimension choice inside a MeasureGroupObject (Parent); the
    /// dimension object, FactDimensionRelation and name state it works on come from
    /// CubeDimensionObjectBase.
    /// </summary>
    public class CubeDimensionObjectFromRelation : CubeDimensionObjectBase, ICubeDimFromRelation
    {
        #region 1. PROPERTIES

        /// <summary>
        /// Backing field for Action; SelectDimensionActionItem writes it directly, so that change
        /// raises no PropertyChanged notification.
        /// </summary>
        private CubeDimensionObjectAction _action;
        /// <summary>
        /// Setting Action raises PropertyChanged, but it does not rebuild the dimension object;
        /// callers run OnCubeDimensionActionChanged for that.
        /// </summary>
        public CubeDimensionObjectAction Action
        {
            get => _action;
            set
            {
                _action = value;
                OnPropertyChanged(nameof(Action));
            }
        }
        /// <summary>
        /// Serialized with the item; after loading, its RelatedTable and condition columns are
        /// replaced by live objects in SetSourceTableRelationAfterDeserialization, and conditions
        /// whose columns are gone are dropped.
        /// </summary>
        public TableRelation<SourceTable, SourceColumn> SourceTableRelation { get; set; }
        [JsonIgnore]
        public string TableRelationName => SourceTableRelation != null && SourceTableRelation.RelatedTableName != null ? SourceTableRelation.RelatedTableName : "";
        [JsonIgnore]
        public bool Existing => Action == Enums.CubeDimensionObjectAction.Existing;
        [JsonIgnore]
        public override string DimensionActionDescription
        {
            get
            {
                string descr = string.Empty;
                if (SourceTableRelation != null)
                {
                    if (SourceTableRelation.RelatedTableName != null)
                        descr += "Related table: " + SourceTableRelation.RelatedTableName + Environment.NewLine;
                }
                descr += DimensionInfo();
                descr += FactDimRelationInfo();
                return descr;
            }
        }

        #endregion

        #region 2. CONSTRUCTOR

        /// <summary>
        /// Used by JSON deserialization; SourceTableRelation and the dimension object are filled in
        /// afterwards by SetPropertiesAfterJsonDeserialization.
        /// </summary>
        [JsonConstructor]
        public CubeDimensionObjectFromRelation() : base()
        {

        }
        /// <summary>
        /// SourceTableRelation must be assigned before CreateNewDimensionObject, because the
        /// override reads its condition lists to build FactDimensionRelation; a null
        /// sourceTableRelation throws at the RelatedTable access.
        /// </summary>
        public CubeDimensionObjectFromRelation(MeasureGroupObject parent, TableRelation<SourceTable, SourceColumn> sourceTableRelation, CustomizationType customizationType = CustomizationType.CustomDimFromTable) : base(parent, customizationType)
        {
            SourceTableRelation = sourceTableRelation;
            CreateNewDimensionObject(sourceTableRelation.RelatedTable);
            // New items start with Action New and a name generated from the related table.
            Action = Enums.CubeDimensionObjectAction.New;
            BI4Name = Utils.GenerateNameForCubeDimensionFromRelatedTable(sourceTableRelation.RelatedTable);
        }

        #endregion

        #region 3. METHODS

        /// <summary>
        /// Restores runtime links after JSON loading; the relation is rebound first so that any
        /// dimension object rebuilt below sees live column objects.
        /// </summary>
        public override void SetPropertiesAfterJsonDeserialization()
        {
            // Throws NullReferenceException when the related table's ID is no longer among the
            // data source's tables, which stops the rest of the restore.
            SetSourceTableRelationAfterDeserialization();
            base.SetPropertiesAfterJsonDeserialization();
            // Looks up the saved dimension by DimensionObjectAnalyticalID in the database's
            // dimension objects; the result is null when none matches.
            DimensionObject dimObj = Parent.ParentCubeObject.Parent.DimensionObjects.FirstOrDefault(d => d.AnalyticalObjectId == this.DimensionObjectAnalyticalID);
            // A deployed item whose dimension no longer exists is deselected instead of restored,
            // as the existing comment explains.
            if (Deploy)
            {
                // check if cube dimension is removed, if yes remove from action items and leave the original dimension object 
                // otherwise cube will not be able to be built
                if (dimObj != null)
                    SetDimensionObjectAfterJsonDeserialization(dimObj);
                else
                    DeselectActionItemWithoutDimensionObject();
            }
            else
            {
                // For a non-deployed item, New rebuilds the dimension from the related table,
                // while Existing restores with dimObj as found, which may be null.
                if (Action == CubeDimensionObjectAction.New)
                    CreateNewDimensionObject(SourceTableRelation.RelatedTable);
                else
                    SetDimensionObjectAfterJsonDeserialization(dimObj);
            }
        }

        /// <summary>
        /// Replaces the deserialized column copies in every condition with the matching live
        /// columns, matched by ID, and removes conditions whose column no longer exists.
        /// </summary>
        private void SetSourceTableRelationAfterDeserialization()
        {
            SourceTable relatedSourceTable = DataSource4Customization.SourceTables.FirstOrDefault(x => x.ID == SourceTableRelation.RelatedTableID);
            if (relatedSourceTable != null)
            {
                SourceTableRelation.RelatedTable = relatedSourceTable;
            }
            else
                throw new NullReferenceException("Missing source for related table!");
            if (SourceTableRelation.RelatedFieldRelationships != null)
            {
                // Iterates from the end so RemoveAt(i) only shifts entries already visited; for
                // example, with three conditions, removing index 2 leaves indices 0 and 1 in
                // place.
                for (int i = SourceTableRelation.RelatedFieldRelationships.Count - 1; i >= 0; i--)
                {
                    RelationCondition<SourceColumn, SourceColumn> relation = SourceTableRelation.RelatedFieldRelationships[i];
                    SourceColumn relationColumnInitial = relation.Column;
                    // The fact-side table is the fact stage table whose SourceTable is exactly of
                    // type SourceTable (not a subtype) and whose stage table ID equals the
                    // column's ParentTableId.
                    SourceTable relationColumnTable = (Parent.FactObject.Stage.Tables
                        .FirstOrDefault(x => (x as StageTableObject)?.SourceTable.GetType() == typeof(SourceTable) && (x as StageTableObject)?.ID == relationColumnInitial.ParentTableId) as StageTableObject)
                        ?.SourceTable as SourceTable;
                    // When no such stage table is found, the fact-side column keeps its
                    // deserialized instance and the condition is kept.
                    if (relationColumnTable != null)
                    {
                        SourceColumn relationColumn = relationColumnTable.Columns.FirstOrDefault(c => c.ID == relationColumnInitial.ID);
                        if (relationColumn != null)
                            relation.Column = relationColumn;
                        else
                        {
                            SourceTableRelation.RelatedFieldRelationships.RemoveAt(i); // no column - invalid relation
                            continue;
                        }
                    }

                    SourceColumn relatedSourceColumn = relation.RelationColumn;
                    // This check always passes here, since a missing related table has already
                    // thrown above.
                    if (relatedSourceTable != null)
                    {
                        SourceColumn relationColumn = relatedSourceTable.Columns.FirstOrDefault(c => c.ID == relatedSourceColumn.ID);
                        if (relationColumn != null)
                            relation.RelationColumn = relationColumn;
                        else
                        {
                            SourceTableRelation.RelatedFieldRelationships.RemoveAt(i); // no column - invalid relation
                            continue;
                        }
                    }
                }
            }
            // Fixed-value-to-column conditions only have a related-table column to rebind; the
            // double value on the fact side is kept as loaded.
            if (SourceTableRelation.RelatedFixedFieldRelationships != null)
            {
                for (int i = SourceTableRelation.RelatedFixedFieldRelationships.Count - 1; i >= 0; i--)
                {
                    RelationCondition<double, SourceColumn> relation = SourceTableRelation.RelatedFixedFieldRelationships[i];
                    SourceColumn relatedSourceColumn = relation.RelationColumn;
                    if (relatedSourceTable != null)
                    {
                        SourceColumn relationColumn = relatedSourceTable.Columns.FirstOrDefault(c => c.ID == relatedSourceColumn.ID);
                        if (relationColumn != null)
                            relation.RelationColumn = relationColumn;
                        else
                        {
                            SourceTableRelation.RelatedFixedFieldRelationships.RemoveAt(i); // no column - invalid relation
                            continue;
                        }
                    }
                }
            }
            // Fact-column-to-fixed-value conditions only rebind the fact-side column, using the
            // same stage-table lookup as above; the condition is kept when the table is not found.
            if (SourceTableRelation.FixedFieldRelationships != null)
            {
                for (int i = SourceTableRelation.FixedFieldRelationships.Count - 1; i >= 0; i--)
                {
                    RelationCondition<SourceColumn, double> relation = SourceTableRelation.FixedFieldRelationships[i];
                    SourceColumn relationColumnInitial = relation.Column;
                    SourceTable relationColumnTable = (Parent.FactObject.Stage.Tables
                        .FirstOrDefault(x => (x as StageTableObject)?.SourceTable.GetType() == typeof(SourceTable) && (x as StageTableObject)?.ID == relationColumnInitial.ParentTableId) as StageTableObject)
                        ?.SourceTable as SourceTable;
                    if (relationColumnTable != null)
                    {
                        SourceColumn relationColumn = relationColumnTable.Columns.FirstOrDefault(c => c.ID == relationColumnInitial.ID);
                        if (relationColumn != null)
                            relation.Column = relationColumn;
                        else
                        {
                            SourceTableRelation.FixedFieldRelationships.RemoveAt(i); // no column - invalid relation
                            continue;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Runs the base handler first. Validation runs only for items not yet in the parent
        /// collection whose name state is OK, and it stops at the first failing check, which also
        /// skips the role-playing refresh. Other items go straight to the refresh.
        /// </summary>
        public override void OnBI4NameChanged()
        {
            base.OnBI4NameChanged();
            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK)
            {
                if (!RefreshActionItemDimensionObject())
                    return;
                if (!IsActionItemFactDimensionRelationValid())
                    return;
            }
            RefreshRolePlayingDimensionsInfo();
        }

        /// <summary>
        /// Builds a hint listing the cube dimensions that point to the same database dimension and
        /// that this measure group does not use yet. It applies only to Existing items not yet
        /// added, with name state OK or Bad_MissingFactDimRelation; otherwise the hint is cleared
        /// to null.
        /// </summary>
        public override void RefreshRolePlayingDimensionsInfo()
        {
            if (!IsAddedInParentCollection 
                && (NameState == CustomizationObjectState.OK || NameState == CustomizationObjectState.Bad_MissingFactDimRelation) 
                && Action == CubeDimensionObjectAction.Existing
                && Parent != null && Parent.ParentCubeObject != null)
            {
                // For example, if cube dimensions A and B both have this item's
                // DimensionObjectAnalyticalID as DimensionID and the measure group already
                // contains A, only B is listed.
                List<CubeDimension> existingCubeDimensions = Parent.ParentCubeObject.Cube.Dimensions.Cast<CubeDimension>()
                        .Where(x => x.DimensionID != null &&
                                    x.DimensionID == DimensionObjectAnalyticalID &&
                                    !Parent.MeasureGroup.Dimensions.Contains(x.ID)).ToList();
                // With no candidate cube dimensions the hint is cleared, so the user sees no
                // role-playing choice.
                if (existingCubeDimensions != null && existingCubeDimensions.Count > 0)
                {
                    RolePlayingDimensionsInfo = DimensionOnCubeString() + Environment.NewLine + Environment.NewLine
                        + "An existing Cube Dimensions can be used by entering it's name (blank spaces are ignored)" + Environment.NewLine
                        + "or a new Role-Playing Dimension can be created by entering a new name." + Environment.NewLine + Environment.NewLine
                        + "Available Cube Dimensions:";
                    foreach (CubeDimension item in existingCubeDimensions)
                    {
                        RolePlayingDimensionsInfo += Environment.NewLine + "\t" + item.Name;
                    }
                }
                else
                    RolePlayingDimensionsInfo = null;
            }
            else
                RolePlayingDimensionsInfo = null;
        }

        /// <summary>
        /// Translations found on an existing item or cube dimension take precedence; the base
        /// initialization runs only when none are found.
        /// </summary>
        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            if (!TryMergeTranslationsFromExistingCubeDimension())
                base.InitializeLanguagesOnCubeDimensionSelected();
        }
        /// <summary>
        /// Only Existing items look for translations. The search checks other custom-fact measure
        /// groups in this order: relation items, custom items, many-to-many items, each needing
        /// Deploy and the same AnalyticalObjectId. It then checks the cube dimension with that ID,
        /// which needs at least one translation. Any exception returns false, so the caller falls
        /// back to the base initialization.
        /// </summary>
        private bool TryMergeTranslationsFromExistingCubeDimension()
        {
            if (Action == CubeDimensionObjectAction.Existing)
            {
                try
                {
                    // Excludes this item's own measure group, so the item cannot match itself or
                    // its siblings.
                    IEnumerable<MeasureGroupObject> customFactGroups = Parent.ParentCubeObject.MeasureGroupObjects.Where(x => x != Parent && x.CustomizationType == CustomizationType.CustomFact);
                    if (customFactGroups != null && customFactGroups.Count() > 0)
                    {
                        CubeDimensionObjectBase existingCubeDimensionObject = customFactGroups.Where(mg => mg.DimensionActionItemsFromRelation != null).SelectMany(x => x.DimensionActionItemsFromRelation)
                                                                                    .FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);
                        if (existingCubeDimensionObject != null)
                        {
                            SetLanguagesFromDimensionAction(existingCubeDimensionObject);
                            return true;
                        }
                        existingCubeDimensionObject = customFactGroups.Where(mg => mg.DimensionActionItemsCustom != null).SelectMany(x => x.DimensionActionItemsCustom)
                                                                            .FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);
                        if (existingCubeDimensionObject != null)
                        {
                            SetLanguagesFromDimensionAction(existingCubeDimensionObject);
                            return true;
                        }
                        existingCubeDimensionObject = customFactGroups.Where(mg => mg.DimensionActionItemsManyToMany != null).SelectMany(x => x.DimensionActionItemsManyToMany)
                                                                            .FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);
                        if (existingCubeDimensionObject != null)
                        {
                            SetLanguagesFromDimensionAction(existingCubeDimensionObject);
                            return true;
                        }
                    }
                    // The cube dimension is found by AnalyticalObjectId used as the dimension ID.
                    CubeDimension existingCubeDimension = Parent.ParentCubeObject.Cube.Dimensions.Find(AnalyticalObjectId);
                    if (existingCubeDimension != null && existingCubeDimension.Translations != null && existingCubeDimension.Translations.Count > 0)
                    {
                        SetLanguagesFromCubeDimension(existingCubeDimension);
                        return true;
                    }

                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Switches the dimension object to match the current Action; dimObject is passed on as
        /// null when it is not a DimensionObject. The name is refreshed afterwards so that it
        /// reflects the new dimension.
        /// </summary>
        public void OnCubeDimensionActionChanged(IDimensionObject dimObject = null)
        {
            if (Existing)
                OnExistingActionSelected(dimObject as DimensionObject);
            else
                OnNewActionSelected();
            RefreshBI4Name();
        }
        private void OnNewActionSelected()
        {
            CreateNewDimensionObject(SourceTableRelation.RelatedTable);            
        }
        private void OnExistingActionSelected(DimensionObject existingDim = null)
        {
            SetExistingDimensionObject(existingDim);
        }
        /// <summary>
        /// Called after the chosen existing dimension changes: the fact-dimension conditions are
        /// rebuilt for it before the name is refreshed.
        /// </summary>
        public void OnExistingDimensionChanged()
        {
            ReloadFactDimRelationForExistingDimension();
            RefreshBI4Name();
        }
        /// <summary>
        /// Lets the base build a dimension from the table, then rebuilds FactDimensionRelation from
        /// scratch out of the three condition lists. Related-table columns that the new dimension
        /// lacks are added as attributes on all areas.
        /// </summary>
        internal override void CreateNewDimensionObject(SourceTable table)
        {
            base.CreateNewDimensionObject(table);
            FactDimensionRelation.Clear();
            if (SourceTableRelation.RelatedFieldRelationships != null)
            {
                foreach (RelationCondition<SourceColumn, SourceColumn> relatedFieldRelation in SourceTableRelation.RelatedFieldRelationships)
                {
                    // Matches the DWH column whose stage column's source column ID equals the
                    // related column's ID.
                    DwhColumnObject dwhColumn = DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn != null && x.StageColumn.SourceColumn != null && x.StageColumn.SourceColumn.ID == relatedFieldRelation.RelationColumn.ID);
                    if (dwhColumn == null)
                    {
                        // When no DWH column matches, the stage column is taken from the main
                        // table of the dimension's single-table DWH object, and a new attribute is
                        // built from it (stgColumn is null if nothing matches). The attribute's
                        // DwhColumn then serves as the dimension side.
                        StageColumnObject stgColumn = ((DimensionObject.DwhDimensionObject as DwhDimensionSingleTableObject).Stage.MainTable as StageTableObject)?.Columns
                                                        .FirstOrDefault(x => x.SourceColumn != null && x.SourceColumn.ID == relatedFieldRelation.RelationColumn.ID);
                        DimensionAttributeObject dimAttr = new DimensionAttributeObject(DimensionObject, stgColumn);
                        DimensionObject.AddDimensionAttributeObjectOnAllAreas(dimAttr);
                        dwhColumn = dimAttr.DwhColumn;
                    }
                    // The fact-side stage table is found by reference equality between its
                    // SourceTable and the condition column's Parent. The condition is added only
                    // when both the fact stage column and the DWH column resolve.
                    StageTableObject sourceTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == relatedFieldRelation.Column.Parent) as StageTableObject;
                    if (sourceTable != null)
                    {
                        StageColumnObject sourceColumn = sourceTable.Columns.FirstOrDefault(y => y.SourceColumn == relatedFieldRelation.Column);
                        if (sourceColumn != null && dwhColumn != null)
                            FactDimensionRelation.AddCondition(new StageColumnItem(sourceColumn), dwhColumn);
                    }
                }
            }
            if (SourceTableRelation.RelatedFixedFieldRelationships != null)
            {
                foreach (RelationCondition<double, SourceColumn> relatedFixedFieldRelation in SourceTableRelation.RelatedFixedFieldRelationships)
                {
                    DwhColumnObject dwhColumn = DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn != null && x.StageColumn.SourceColumn != null && x.StageColumn.SourceColumn.ID == relatedFixedFieldRelation.RelationColumn.ID);
                    if (dwhColumn == null)
                    {
                        StageColumnObject stgColumn = ((DimensionObject.DwhDimensionObject as DwhDimensionSingleTableObject).Stage.MainTable as StageTableObject)?.Columns
                                                        .FirstOrDefault(x => x.SourceColumn != null && x.SourceColumn.ID == relatedFixedFieldRelation.RelationColumn.ID);
                        DimensionAttributeObject dimAttr = new DimensionAttributeObject(DimensionObject, stgColumn);
                        DimensionObject.AddDimensionAttributeObjectOnAllAreas(dimAttr);
                        dwhColumn = dimAttr.DwhColumn;
                    }
                    // Here the constant stands on the fact side and is related to the dimension
                    // column; the condition is skipped when no DWH column is found.
                    double fixedRelationColumn = relatedFixedFieldRelation.Column;
                    if (dwhColumn != null)
                    {
                        FactDimensionRelation.AddCondition(fixedRelationColumn, dwhColumn);
                    }
                }
            }
            if (SourceTableRelation.FixedFieldRelationships != null)
            {
                foreach (RelationCondition<SourceColumn, double> fixedFieldRelation in SourceTableRelation.FixedFieldRelationships)
                {
                    // Relates a fact stage column to a constant; no dimension column is involved,
                    // so nothing is added to the dimension.
                    double fixedRelationColumn = fixedFieldRelation.RelationColumn;
                    StageTableObject sourceTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == fixedFieldRelation.Column.Parent) as StageTableObject;
                    if (sourceTable != null)
                    {
                        StageColumnObject sourceColumn = sourceTable.Columns.FirstOrDefault(y => y.SourceColumn == fixedFieldRelation.Column);
                        if (sourceColumn != null)
                        {
                            FactDimensionRelation.AddCondition(new StageColumnItem(sourceColumn), fixedRelationColumn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The base attaches the existing dimension first, because the reload reads DimensionObject
        /// to find its DWH columns.
        /// </summary>
        internal override void SetExistingDimensionObject(DimensionObject existingDimensionObject)
        {
            base.SetExistingDimensionObject(existingDimensionObject);
            ReloadFactDimRelationForExistingDimension();
        }

        /// <summary>
        /// Clears and rebuilds the conditions according to the existing dimension's customization
        /// type; any type other than the three handled leaves FactDimensionRelation empty.
        /// </summary>
        public void ReloadFactDimRelationForExistingDimension()
        {
            FactDimensionRelation.Clear();
            if (DimensionObject.CustomizationType == CustomizationType.CustomDimFromTable || DimensionObject.CustomizationType == CustomizationType.CustomOverridenDimFromTable)
                ReloadFactDimRelationForCustomExistingDimensionFromRelation();
            else if (DimensionObject.CustomizationType == CustomizationType.Standard)
                ReloadFactDimRelationForStandardExistingDimension();
        }
        /// <summary>
        /// Unlike CreateNewDimensionObject, this adds no attributes: a condition is simply skipped
        /// when the existing dimension has no matching column. A DWH column matches only if its
        /// source column is exactly a SourceColumn, belongs to the related table by ParentTableId
        /// and has the same ID, which keeps same-ID columns of other tables out.
        /// </summary>
        private void ReloadFactDimRelationForCustomExistingDimensionFromRelation()
        {
            if (SourceTableRelation != null)
            {
                if (SourceTableRelation.RelatedFieldRelationships != null)
                {
                    foreach (RelationCondition<SourceColumn, SourceColumn> relatedFieldRelation in SourceTableRelation.RelatedFieldRelationships)
                    {
                        DwhColumnObject dwhColumn = DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.StageColumn != null 
                                                                                                                        && x.StageColumn.SourceColumn != null 
                                                                                                                        && x.StageColumn.SourceColumn.GetType() == typeof(SourceColumn) 
                                                                                                                        && (x.StageColumn.SourceColumn as SourceColumn).ParentTableId == SourceTableRelation.RelatedTableID
                                                                                                                        && x.StageColumn.SourceColumn.ID == relatedFieldRelation.RelationColumn.ID);
                        StageTableObject sourceTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == relatedFieldRelation.Column.Parent) as StageTableObject;
                        if (sourceTable != null)
                        {
                            StageColumnObject sourceColumn = sourceTable.Columns.FirstOrDefault(y => y.SourceColumn == relatedFieldRelation.Column);
                            if (sourceColumn != null && dwhColumn != null)
                                FactDimensionRelation.AddCondition(new StageColumnItem(sourceColumn), dwhColumn);
                        }
                    }
                }


                if (SourceTableRelation.RelatedFixedFieldRelationships != null)
                {
                    foreach (RelationCondition<double, SourceColumn> relatedFixedFieldRelation in SourceTableRelation.RelatedFixedFieldRelationships)
                    {
                        DwhColumnObject dwhColumn = DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.StageColumn != null
                                                                                                                        && x.StageColumn.SourceColumn != null
                                                                                                                        && x.StageColumn.SourceColumn.GetType() == typeof(SourceColumn)
                                                                                                                        && (x.StageColumn.SourceColumn as SourceColumn).ParentTableId == SourceTableRelation.RelatedTableID
                                                                                                                        && x.StageColumn.SourceColumn.ID == relatedFixedFieldRelation.RelationColumn.ID);
                        double fixedRelationColumn = relatedFixedFieldRelation.Column;
                        if (dwhColumn != null)
                        {
                            FactDimensionRelation.AddCondition(fixedRelationColumn, dwhColumn);
                        }
                    }
                }


                if (SourceTableRelation.FixedFieldRelationships != null)
                {
                    foreach (RelationCondition<SourceColumn, double> fixedFieldRelation in SourceTableRelation.FixedFieldRelationships)
                    {
                        double fixedRelationColumn = fixedFieldRelation.RelationColumn;
                        StageTableObject sourceTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == fixedFieldRelation.Column.Parent) as StageTableObject;
                        if (sourceTable != null)
                        {
                            StageColumnObject sourceColumn = sourceTable.Columns.FirstOrDefault(y => y.SourceColumn == fixedFieldRelation.Column);
                            if (sourceColumn != null )
                            {
                                FactDimensionRelation.AddCondition(new StageColumnItem(sourceColumn), fixedRelationColumn);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Standard dimensions carry no source IDs to match. Conditions are built only when the DWH
        /// table name equals the related table name after LettersOnly(false, true) and invariant
        /// lower-casing on both sides; otherwise the relation stays empty.
        /// </summary>
        private void ReloadFactDimRelationForStandardExistingDimension()
        {
            if (SourceTableRelation != null && DimensionObject.DwhDimensionObject.DWHTableName.LettersOnly(false, true).ToLowerInvariant() == SourceTableRelation.RelatedTableName.LettersOnly(false, true).ToLowerInvariant())
            {
                if (SourceTableRelation.RelatedFieldRelationships != null)
                {
                    foreach (RelationCondition<SourceColumn, SourceColumn> relatedFieldRelation in SourceTableRelation.RelatedFieldRelationships)
                    {
                        // Columns are matched by name with the same normalization, and the first
                        // DWH column whose normalized name is equal is used.
                        DwhColumnObject dwhColumn = DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.ColumnName.LettersOnly(false, true).ToLowerInvariant() == relatedFieldRelation.RelationColumn.Name.LettersOnly(false, true).ToLowerInvariant());
                        StageTableObject sourceTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == relatedFieldRelation.Column.Parent) as StageTableObject;
                        if (sourceTable != null)
                        {
                            StageColumnObject sourceColumn = sourceTable.Columns.FirstOrDefault(y => y.SourceColumn == relatedFieldRelation.Column);
                            if (sourceColumn != null && dwhColumn != null)
                                FactDimensionRelation.AddCondition(new StageColumnItem(sourceColumn), dwhColumn);
                        }
                    }
                }

                if (SourceTableRelation.RelatedFixedFieldRelationships != null)
                {
                    foreach (RelationCondition<double, SourceColumn> relatedFixedFieldRelation in SourceTableRelation.RelatedFixedFieldRelationships)
                    {
                        DwhColumnObject dwhColumn = DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.ColumnName.LettersOnly(false, true).ToLowerInvariant() == relatedFixedFieldRelation.RelationColumn.Name.LettersOnly(false, true).ToLowerInvariant());
                        double fixedRelationColumn = relatedFixedFieldRelation.Column;
                        if (dwhColumn != null)
                        {
                            FactDimensionRelation.AddCondition(fixedRelationColumn, dwhColumn);
                        }
                    }
                }

                if (SourceTableRelation.FixedFieldRelationships != null)
                {
                    foreach (RelationCondition<SourceColumn, double> fixedFieldRelation in SourceTableRelation.FixedFieldRelationships)
                    {
                        double fixedRelationColumn = fixedFieldRelation.RelationColumn;
                        StageTableObject sourceTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == fixedFieldRelation.Column.Parent) as StageTableObject;
                        if (sourceTable != null)
                        {
                            StageColumnObject sourceColumn = sourceTable.Columns.FirstOrDefault(y => y.SourceColumn == fixedFieldRelation.Column);
                            if (sourceColumn != null)
                                FactDimensionRelation.AddCondition(new StageColumnItem(sourceColumn), fixedRelationColumn);
                        }
                    }
                }
            }            
        }
        /// <summary>
        /// Checks the dimension object for the item's current action and records the first problem
        /// found in the object state. It returns false on the first failure and true when every
        /// check passes.
        /// </summary>
        private bool RefreshActionItemDimensionObject()
        {
            if (DimensionObject == null)
            {
                RefreshObjectState("Dimension for action item is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                return false;
            }
            // Looks up whether this item's cube dimension is already on the cube; a New item, or
            // an Existing one not yet on the cube, must pass the cube's add check.
            CubeDimension existingCubeDimension = Parent.ParentCubeObject.FindCubeDimensionOnCube(CubeDimension);
            if (Action == CubeDimensionObjectAction.New || (Action == CubeDimensionObjectAction.Existing && existingCubeDimension == null))
            {
                string validationDuplicateNewMessage = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                // A non-null message from CanAddCubeDimensionToCube means a conflict and marks the
                // item Bad_Duplicated.
                if (validationDuplicateNewMessage != null)
                {
                    RefreshObjectState(validationDuplicateNewMessage, CustomizationObjectState.Bad_Duplicated);
                    return false;
                }
            }
            else if (Action == CubeDimensionObjectAction.Existing && existingCubeDimension != null && existingCubeDimension.DimensionID != null)
            {
                // When the cube dimension already exists, the duplicate check runs again only if
                // its database dimension is of type CustomDimFromField or
                // CustomDimFromOptionField.
                if(DataSource4Customization != null)
                {
                    DimensionObject dimObj = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.Find(x => x.Dimension.ID == existingCubeDimension.DimensionID);
                    if (dimObj != null)
                    {
                        if (dimObj.CustomizationType == CustomizationType.CustomDimFromField || dimObj.CustomizationType == CustomizationType.CustomDimFromOptionField)
                        {
                            string validationDuplicateNewMessage = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                            if (validationDuplicateNewMessage != null)
                            {
                                RefreshObjectState(validationDuplicateNewMessage, CustomizationObjectState.Bad_Duplicated);
                                return false;
                            }
                        }
                    }
                }
            }
            // For New items, the item's name is first pushed into the dimension object. Its own
            // name state must be OK, and then the database must accept the new dimension.
            if (DimensionObject != null && Action == CubeDimensionObjectAction.New)
            {
                DimensionObject.BI4Name = BI4Name;
                if (DimensionObject.NameState != CustomizationObjectState.OK)
                {
                    RefreshObjectState(DimensionObject.Error, CustomizationObjectState.Bad);
                    return false;
                }
                string dimDBValidation = Parent.ParentCubeObject.Parent.CanAddDimensionToDatabase(DimensionObject.Dimension);
                if (dimDBValidation != null)
                {
                    RefreshObjectState(dimDBValidation, CustomizationObjectState.Bad_Duplicated);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This is the last check in the name-change chain: with no relationship condition the
        /// state becomes Bad_MissingFactDimRelation, and otherwise it is reset to OK with an empty
        /// message.
        /// </summary>
        private bool IsActionItemFactDimensionRelationValid()
        {
            if (!FactDimensionRelation.HasAnyRelationshipCondition)
            {
                RefreshObjectState("Relation between dimension and fact is missing!", CustomizationObjectState.Bad_MissingFactDimRelation);
                return false;
            }
            RefreshObjectState("", CustomizationObjectState.OK);
            return true;
        }

        /// <summary>
        /// Deselects a deployed item whose dimension vanished. A New item gets a fresh dimension
        /// from the related table, while an Existing item is left with no dimension object.
        /// </summary>
        public void DeselectActionItemWithoutDimensionObject()
        {
            Deselect();
            if (Action == CubeDimensionObjectAction.New)
                CreateNewDimensionObject(SourceTableRelation.RelatedTable);
            else
                DimensionObject = null;
        }
        /// <summary>
        /// The parent removes this item while leaving its dimension in place, and only then does
        /// the base deselection run.
        /// </summary>
        public override void DeselectDimensionActionItem()
        {
            Parent.RemoveDimensionActionItemLeaveDimension(this);
            base.DeselectDimensionActionItem();
        }
        /// <summary>
        /// On success, Action becomes Existing through the backing field, so no PropertyChanged is
        /// raised. If the base throws ArgumentException, that assignment is skipped: the item is
        /// undeployed and deselected, and a New item gets its dimension rebuilt from the related
        /// table.
        /// </summary>
        public override void SelectDimensionActionItem()
        {
            try
            {
                base.SelectDimensionActionItem();
                _action = CubeDimensionObjectAction.Existing;
            }
            catch (ArgumentException)
            {
                Deploy = false;
                DeselectDimensionActionItem();
                if (Action == CubeDimensionObjectAction.New)
                    CreateNewDimensionObject(SourceTableRelation.RelatedTable);
            }
        }

        #endregion

    }


}
