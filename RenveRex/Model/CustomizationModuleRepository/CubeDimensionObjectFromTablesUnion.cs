/*
 * Manages a cube dimension built from a union of tables and attached to a measure group. Depending
 * on Action, it either creates a new dimension object from its stage column or points at an
 * existing one. A BI4Name change validates the item (missing dimension, duplicate names on the
 * cube or in the database, then the fact-dimension relation) and records the result as its object
 * state. It also rebuilds a role-playing hint that lists matching cube dimensions. After JSON
 * loading, the dimension object is found again by analytical ID or recreated. Translations may be
 * copied from another deployed union item or from the cube dimension.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class CubeDimensionObjectFromTablesUnion : CubeDimensionObjectFromFieldBase, ICubeDimFromMultipleTables
    {
        private CubeDimensionObjectAction _action;
        /// <summary>
        /// The setter raises the change notification on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public CubeDimensionObjectAction Action { get => _action; set { _action = value; OnPropertyChanged(); } }
        [Newtonsoft.Json.JsonIgnore]
        public override string DimensionActionDescription
        {
            get
            {
                // The relation info is appended on its own line. TrimEnd with the newline
                // characters strips every trailing CR or LF, so an empty relation text leaves no
                // dangling line break.
                return (base.DimensionActionDescription + Environment.NewLine + FactDimRelationInfo()).TrimEnd(Environment.NewLine.ToCharArray());
            }
        }

        /// <summary>
        /// Sets neither Action nor a dimension object. SetPropertiesAfterJsonDeserialization
        /// finishes the setup once parent links are restored.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public CubeDimensionObjectFromTablesUnion() : base() { }

        public CubeDimensionObjectFromTablesUnion(MeasureGroupObject parent, StageColumnObject stageColumn,
            CustomizationType customizationType = CustomizationType.CustomDimFromTablesUnion)
            : base(parent, stageColumn, customizationType)
        {
            Action = CubeDimensionObjectAction.New;

            // BI4Name and the dimension object's ID come from the same call, so a new item starts
            // with both values equal.
            BI4Name = Utils.GenerateNameForCubeDimensionFromTablesUnion(stageColumn);

            string dimObjectAnalyticalId = Utils.GenerateNameForCubeDimensionFromTablesUnion(stageColumn);

            // Tests the StageColumn property set by the base constructor, not the parameter. With
            // no stage column, no dimension object is created.
            if (StageColumn != null)
                CreateNewDimensionObject(dimObjectAnalyticalId, StageColumn);
        }

        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();

            // The dimension is looked up in the database that owns the cube, by the stored ID. The
            // result is null when nothing matches.
            DimensionObject dimensionObject = Parent.ParentCubeObject.Parent.DimensionObjects.FirstOrDefault(d => d.AnalyticalObjectId == DimensionObjectAnalyticalID);

            // A deployed item is relinked to the dimension it found or deselected. An undeployed
            // New item is rebuilt from its stage column. An undeployed Existing item takes
            // whatever the lookup returned.
            if (Deploy)
            {
                if (dimensionObject != null)
                    SetDimensionObjectAfterJsonDeserialization(dimensionObject);
                else
                    DeselectActionItemWithoutDimensionObject();
            }
            else
            {
                if (Action == CubeDimensionObjectAction.New)
                {
                    if (StageColumn != null)
                        CreateNewDimensionObject(DimensionObjectAnalyticalID, StageColumn);
                }
                else
                {
                    // dimensionObject can be null here. It is passed on as found.
                    SetDimensionObjectAfterJsonDeserialization(dimensionObject);
                }
            }
        }

        public override void RemoveCubeDimensionObject()
        {
            // The item leaves the parent's collection before the base removal runs, and the
            // dimension itself is kept.
            Parent.RemoveDimensionActionItemLeaveDimension(this);
            base.RemoveCubeDimensionObject();
        }


        public override void OnBI4NameChanged()
        {
            base.OnBI4NameChanged();

            // Validation runs only for an item not yet added to the parent collection whose name
            // is valid. The relation check runs only if the dimension checks pass, and that check
            // is what sets the final OK or missing-relation state.
            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK)
            {
                if (DataSource4Customization != null)
                {
                    if (RefresDimensionObject())
                    {
                        IsFactDimensionRelationValid();
                    }
                }
            }

            // Runs on every name change, whether or not validation ran, so the hint follows the
            // current state.
            RefreshRolePlayingDimensionsInfo();
        }

        public override void RefreshRolePlayingDimensionsInfo()
        {
            // The hint applies only to Existing items whose state is OK or only missing the fact
            // relation, and that have a parent cube.
            if (!IsAddedInParentCollection && (NameState == CustomizationObjectState.OK || NameState == CustomizationObjectState.Bad_MissingFactDimRelation) && Action == CubeDimensionObjectAction.Existing && Parent != null && Parent.ParentCubeObject != null)
            {
                // Collects cube dimensions built on this item's dimension that the measure group
                // does not use yet, i.e. the candidates for reuse.
                List<CubeDimension> sentDims = Parent.ParentCubeObject.Cube.Dimensions.Cast<CubeDimension>().Where(x => x.DimensionID != null && x.DimensionID == DimensionObjectAnalyticalID && !Parent.MeasureGroup.Dimensions.Contains(x.ID)).ToList();

                if (sentDims != null && sentDims.Count > 0)
                {
                    // With matches A and B, the text ends with "Available Cube Dimensions:"
                    // followed by one tab-indented line each for A and B.
                    RolePlayingDimensionsInfo = DimensionOnCubeString() + Environment.NewLine
                        + Environment.NewLine + "An existing Cube Dimensions can be used by entering it's name"
                        + Environment.NewLine + "or a new Role-Playing Dimension can be created by entering a new name." + Environment.NewLine
                        + Environment.NewLine + "Available Cube Dimensions:";

                    foreach (CubeDimension cDim in sentDims)
                    {
                        RolePlayingDimensionsInfo += Environment.NewLine + "\t" + cDim.Name;
                    }
                }
                else
                {
                    RolePlayingDimensionsInfo = null;
                }
            }
            else
            {
                RolePlayingDimensionsInfo = null;
            }
        }


        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            // Falls back to the base language setup when no translations could be merged.
            if (!TryMergeTranslationsFromExistingCubeDimension())
            {
                base.InitializeLanguagesOnCubeDimensionSelected();
            }
        }

        private bool TryMergeTranslationsFromExistingCubeDimension()
        {
            if (Action == CubeDimensionObjectAction.Existing)
            {
                try
                {
                    // Only other measure groups of the same cube with the CustomFact type are
                    // searched.
                    var _existingMgDimsFromCube = Parent.ParentCubeObject.MeasureGroupObjects.Where(x => x != Parent && x.CustomizationType == CustomizationType.CustomFact);

                    if (_existingMgDimsFromCube != null && _existingMgDimsFromCube.Count() > 0)
                    {
                        // Takes the first deployed union item in those groups with the same
                        // AnalyticalObjectId and copies its languages.
                        CubeDimensionObjectFromTablesUnion existing = _existingMgDimsFromCube.Where(mg => mg.DimensionActionItemsFromTablesUnion != null).SelectMany(x => x.DimensionActionItemsFromTablesUnion).FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);

                        if (existing != null)
                        {
                            SetLanguagesFromDimensionAction(existing);
                            return true;
                        }
                    }

                    // Second source: the cube dimension whose ID equals AnalyticalObjectId. It is
                    // used only if it has at least one translation.
                    CubeDimension coubeDim = Parent.ParentCubeObject.Cube.Dimensions.Find(AnalyticalObjectId);

                    if (coubeDim is CubeDimension && coubeDim.Translations != null && coubeDim.Translations.Count > 0)
                    {
                        SetLanguagesFromCubeDimension(coubeDim);
                        return true;
                    }
                    else
                        return false;
                }
                catch (Exception)
                {
                    // Any exception counts as "nothing merged", so the base initialization still
                    // runs.
                    return false;
                }
            }
            else
                return false;
        }

        public void OnCubeDimensionActionChanged(IDimensionObject dimObject = null)
        {
            // For any other Action value, only the name is refreshed.
            if (Action == CubeDimensionObjectAction.New)
                OnNewActionSelected();
            else if (Action == CubeDimensionObjectAction.Existing)
                OnExistingActionSelected(dimObject as DimensionObject);

            // Done last, because the name depends on the dimension object that was just created or
            // set.
            RefreshBI4Name();
        }

        private void OnNewActionSelected()
        {
            // The ID is generated before the null check, so the generator is called even without a
            // stage column.
            string analyticalObjectId = Utils.GenerateNameForDimensionFromTablesUnion(StageColumn);

            if (StageColumn != null)
                CreateNewDimensionObject(analyticalObjectId, StageColumn);
        }

        private void OnExistingActionSelected(DimensionObject existingDim)
        {
            SetExistingDimensionObject(existingDim);
        }

        public void DeselectActionItemWithoutDimensionObject()
        {
            // After deselecting, a New item gets a fresh dimension object under its stored ID, and
            // an Existing item loses its dimension object.
            Deselect();

            if (Action == CubeDimensionObjectAction.New)
            {
                if (StageColumn != null)
                    CreateNewDimensionObject(DimensionObjectAnalyticalID, StageColumn);
            }
            else
                DimensionObject = null;
        }

        public override void SelectDimensionActionItem()
        {
            try
            {
                base.SelectDimensionActionItem();
                // Action changes to Existing only if the base selection did not throw.
                Action = CubeDimensionObjectAction.Existing;
            }
            catch (ArgumentException)
            {
                // On an ArgumentException the item is undeployed and removed from the parent
                // collection. Action keeps its earlier value, so a New item is rebuilt from its
                // stage column.
                Deploy = false;
                DeselectDimensionActionItem();

                if (Action == CubeDimensionObjectAction.New)
                {
                    if (StageColumn != null)
                        CreateNewDimensionObject(DimensionObjectAnalyticalID, StageColumn);
                }
            }
        }

        public override void DeselectDimensionActionItem()
        {
            // Same order as removal: the item leaves the parent collection first, and the
            // dimension is kept.
            Parent.RemoveDimensionActionItemLeaveDimension(this);
            base.DeselectDimensionActionItem();
        }


        public void OnExistingDimensionChanged()
        {
            // A new existing dimension invalidates every relation condition before the name is
            // refreshed.
            ReloadFactDimRelationWithExistingDim();
            RefreshBI4Name();
        }


        internal override void CreateNewDimensionObject(string id, StageColumnObject sc)
        {
            base.CreateNewDimensionObject(id, sc);
            // Must follow the base call, because the relation reload reads the new dimension
            // object's data-warehouse columns.
            ReloadFactDimRelationFromMetada();
        }

        internal override void SetExistingDimensionObject(DimensionObject existingDimensionObject)
        {
            base.SetExistingDimensionObject(existingDimensionObject);
            // An existing dimension starts with no relation conditions.
            ReloadFactDimRelationWithExistingDim();
        }

        private void ReloadFactDimRelationFromMetada()
        {
            // Cleared first, so stale conditions are gone even when the metadata checks below
            // fail.
            FactDimensionRelation.Clear();
            
            // Requires the source column to be exactly SourceColumn (a subclass fails the check)
            // with a relation that has relation tables.
            if (StageColumn != null && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourceColumn) && (StageColumn.SourceColumn as SourceColumn).SourceRelation != null && (StageColumn.SourceColumn as SourceColumn).SourceRelation.RelationTables != null)
            {
                // Only the first relation table is used.
                var relSourceTable = (StageColumn.SourceColumn as SourceColumn).SourceRelation.RelationTables.FirstOrDefault();

                if (relSourceTable != null && relSourceTable.RelatedTable != null)
                {
                    //common
                    if (relSourceTable.RelatedFieldRelationships != null)
                    {
                        // For each related field, the dimension column has a name derived from the
                        // source column. The fact stage column is the one in the stage table for
                        // that column's parent table. A condition is added only when both are
                        // found.
                        foreach (var relatedFieldCondition in relSourceTable.RelatedFieldRelationships)
                        {
                            string tablesUnionColumnName = Utils.GenerateDwhColumnNameTablesUnion(relatedFieldCondition.Column);

                            DwhColumnObject factDwhField = DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.ColumnName == tablesUnionColumnName);

                            StageTableObject stg = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == relatedFieldCondition.Column.Parent) as StageTableObject;
                            StageColumnObject stageFactFld = stg?.Columns.FirstOrDefault(y => y.SourceColumn == relatedFieldCondition.Column);


                            if (factDwhField != null && stageFactFld != null)
                            {
                                FactDimensionRelation.AddCondition(new StageColumnItem(stageFactFld), factDwhField); 
                            }
                        }
                    }

                    //fixed
                    if (relSourceTable.FixedFieldRelationships != null)
                    {
                        // Only the first fixed relationship is used, and it is matched through the
                        // additional-column naming scheme.
                        var fixedFieldCondition = relSourceTable.FixedFieldRelationships.FirstOrDefault();

                        if (fixedFieldCondition != null)
                        {
                            string tablesUnionColumnName = Utils.GenerateDwhAditionalColumnNameTablesUnion(fixedFieldCondition.Column);

                            DwhColumnObject factDwhField = DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.ColumnName == tablesUnionColumnName);

                            StageTableObject stg = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == fixedFieldCondition.Column.Parent) as StageTableObject;
                            StageColumnObject stageFactFld = stg?.Columns.FirstOrDefault(y => y.SourceColumn == fixedFieldCondition.Column);


                            if (factDwhField != null && stageFactFld != null)
                            {
                                FactDimensionRelation.AddCondition(new StageColumnItem(stageFactFld), factDwhField);
                            }
                        }
                    }
                }
            }
        }

        public void ReloadFactDimRelationWithExistingDim()
        {
            // Only clears the conditions and adds none, so an Existing item fails the relation
            // check until conditions are added elsewhere.
            FactDimensionRelation.Clear();
        }

        private bool RefresDimensionObject()
        {
            if (DimensionObject == null)
            {
                // A missing dimension object stops validation with the missing-analysis-object
                // state.
                RefreshObjectState("Dimension for action item is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                return false;
            }

            // The cube dimension on the cube that matches this item's cube dimension. It is null
            // when it is not on the cube yet.
            CubeDimension cd = Parent.ParentCubeObject.FindCubeDimensionOnCube(CubeDimension);
            string duplicateCubeDimensionName;

            // A New item, or an Existing one not yet on the cube, must be addable to the cube. A
            // non-null return is a name, and it becomes the duplicate error text.
            if (Action == CubeDimensionObjectAction.New || (Action == CubeDimensionObjectAction.Existing && cd == null))
            {
                duplicateCubeDimensionName = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                if (duplicateCubeDimensionName != null)
                {
                    RefreshObjectState(duplicateCubeDimensionName, CustomizationObjectState.Bad_Duplicated);
                    return false;
                }
            }
            else if (Action == CubeDimensionObjectAction.Existing && cd != null && cd.DimensionID != null && DataSource4Customization != null)
            {
                DimensionObject existingDim = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.Find(x => x.Dimension.ID == cd.DimensionID);

                if (existingDim != null && existingDim.CustomizationType != CustomizationType.CustomDimFromTablesUnion)
                {
                    duplicateCubeDimensionName = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                    if (duplicateCubeDimensionName != null)
                    {
                        RefreshObjectState(duplicateCubeDimensionName, CustomizationObjectState.Bad_Duplicated);
                        return false;
                    }
                }
            }

            // A New item pushes its name onto its dimension object, then checks that dimension's
            // name state and database-level duplicates.
            if (DimensionObject != null && Action == CubeDimensionObjectAction.New)
            {
                DimensionObject.BI4Name = BI4Name;

                if (DimensionObject.NameState != CustomizationObjectState.OK)
                {
                    RefreshObjectState(DimensionObject.Error, CustomizationObjectState.Bad);
                    return false;
                }

                duplicateCubeDimensionName = Parent.ParentCubeObject.Parent.CanAddDimensionToDatabase(DimensionObject.Dimension);
                
                if (duplicateCubeDimensionName != null)
                {
                    RefreshObjectState(duplicateCubeDimensionName, CustomizationObjectState.Bad_Duplicated);
                    return false;
                }
            }

            // True means no failure was recorded. The state is not reset to OK here;
            // IsFactDimensionRelationValid does that.
            return true;
        }

        private bool IsFactDimensionRelationValid()
        {
            // With no relationship condition the state becomes Bad_MissingFactDimRelation.
            // Otherwise it becomes OK with an empty message.
            if (!FactDimensionRelation.HasAnyRelationshipCondition)
            {
                RefreshObjectState($"Relation between dimension and fact is missing!", CustomizationObjectState.Bad_MissingFactDimRelation);
                return false;
            }

            RefreshObjectState("", CustomizationObjectState.OK);
            return true;
        }
    }
}
