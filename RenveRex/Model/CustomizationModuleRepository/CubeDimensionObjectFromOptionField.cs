/*
 * Models a cube dimension on a measure group that is built from an option field stage column,
 * where Action chooses between generating a new dimension object from that column and attaching an
 * existing one. The constructor and SetPropertiesAfterJsonDeserialization both end in
 * CreateNewDimensionObject or SetExistingDimensionObject. Their overrides then call
 * ReloadFactDimRelation, which rebuilds the join between the fact's option field and the
 * dimension's option field column. Name edits go through OnBI4NameChanged, which renames the
 * generated attribute, validates through RefreshDimensionObject and rebuilds the role-playing hint
 * text. Selecting and deselecting also detach the item from Parent through
 * RemoveDimensionActionItemLeaveDimension.
 */
using Microsoft.AnalysisServices;
using System;
using System.Collections.Generic;
using System.Linq;
using RenveRex.Model.Enums;
using RenveRex.Model.CustomizationModuleRepository.Core;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class CubeDimensionObjectFromOptionField : CubeDimensionObjectFromFieldBase, ICubeDimFromOptionField
    {
        /// <summary>
        /// Backing field for Action. The setter only stores the value and raises the "Action"
        /// notification; rebuilding the dimension object for the new choice is left to
        /// OnCubeDimensionActionChanged.
        /// </summary>
        private CubeDimensionObjectAction _action;
        public CubeDimensionObjectAction Action
        {
            get => _action;
            set
            {
                _action = value;
                OnPropertyChanged("Action");
            }
        }
        
        /// <summary>
        /// Filled only by the parameterized constructor. An instance made through the JSON
        /// constructor holds whatever the serialized data supplies.
        /// </summary>
        public List<CubeDimensionObjectAction> ActionList { get; set; }

        /// <summary>
        /// Leaves the dimension object unbuilt; SetPropertiesAfterJsonDeserialization must run
        /// afterwards to attach or regenerate it.
        /// </summary>
        [JsonConstructor]
        public CubeDimensionObjectFromOptionField() : base() { }

        public CubeDimensionObjectFromOptionField(MeasureGroupObject parent, StageColumnObject stageColumn, CustomizationType customizationType = CustomizationType.CustomDimFromOptionField) 
            : base(parent, stageColumn, customizationType)
        {
            // ActionList is created and filled before Action is set, so the list of choices
            // already holds New when it becomes the current value.
            ActionList = new List<CubeDimensionObjectAction>();
            InitializeActionListValues();
            Action = CubeDimensionObjectAction.New;
            BI4Name = Utils.GenerateNameForCubeDimensionFromOptionField(stageColumn);

            // The id is generated even when stageColumn is null, but the dimension is created only
            // if the base constructor left StageColumn set.
            string newDimensionObjectID = Utils.GenerateNameForDimensionFromOptionField(stageColumn);
            if (StageColumn != null)
                CreateNewDimensionObject(newDimensionObjectID, stageColumn);
        }

        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();
            // Checks for the exact SourceColumn type, so a subclass fails here just like a missing
            // column or absent OptionFieldValues.
            if (StageColumn == null || StageColumn.SourceColumn == null || StageColumn.SourceColumn.GetType() != typeof(SourceColumn) ||
                (StageColumn.SourceColumn as SourceColumn).OptionFieldValues == null)
            {
                throw new NullReferenceException("Missing source option field!");
            }
            
            // Looks up the database dimension whose AnalyticalObjectId matches the stored
            // DimensionObjectAnalyticalID; the result is null if none matches.
            var dimensionObject = Parent.ParentCubeObject.Parent.DimensionObjects.FirstOrDefault(d => d.AnalyticalObjectId == DimensionObjectAnalyticalID);
            // A deployed item reattaches the stored dimension when it is found. If it is missing,
            // the item is deselected instead of failing.
            if (Deploy)
            {
                if (dimensionObject != null)
                    SetDimensionObjectAfterJsonDeserialization(dimensionObject);
                else
                    DeselectActionItemWithoutDimensionObject();
            }
            else
            {
                // An undeployed New item regenerates its dimension from the stage column rather
                // than reusing the stored one.
                if (Action == CubeDimensionObjectAction.New)
                {
                    var DimensionObjectID = StageColumn != null ? Utils.GenerateNameForDimensionFromOptionField(StageColumn) : DimensionObjectAnalyticalID.Replace("BI4", "");
                    if (StageColumn != null)
                        CreateNewDimensionObject(DimensionObjectID, StageColumn);
                }
                else
                {
                    // An undeployed Existing item is attached to the lookup result, which may be
                    // null.
                    SetDimensionObjectAfterJsonDeserialization(dimensionObject);
                }
            }
            // Runs last so the name reflects whichever dimension object the branches above
            // attached.
            RefreshBI4Name();
        }

        public override void RemoveCubeDimensionObject()
        {
            // Detaches the item from the parent measure group before the base removal runs.
            Parent.RemoveDimensionActionItemLeaveDimension(this);
            base.RemoveCubeDimensionObject();
        }

        public override DwhColumnObject GenerateDwhColumnOnFact()
        {
            // The fact column takes the data type of the dimension's DWH primary key, so both
            // sides of the join share a type. DimensionObject must be set.
            return new DwhColumnObject(StageColumn, ColumnOnFactName, DimensionObject.DwhDimensionObject.TablePrimaryKey.ColumnDataType, true);
        }

        public override void OnBI4NameChanged()
        {
            base.OnBI4NameChanged();
            // Renaming and validation only apply while the item is not yet in the parent
            // collection. The role-playing text below is refreshed in either case.
            if (!this.IsAddedInParentCollection)
            {
                // Only a generated (New) dimension has its descriptive attribute renamed to follow
                // BI4Name.
                if (this.Action == CubeDimensionObjectAction.New)
                    SetFieldAttributeName(BI4Name);
                
                if (NameState == CustomizationObjectState.OK
                    && this.DataSource4Customization != null)
                    RefreshDimensionObject();
            }
            RefreshRolePlayingDimensionsInfo();
        }

        /// <summary>
        /// Renames the first non-key attribute whose DWH column has no stage column behind it. Key
        /// attributes and attributes fed from staging keep their names.
        /// </summary>
        private void SetFieldAttributeName(string name)
        {
            if (DimensionObject != null && DimensionObject.DimensionAttributes != null)
            {
                var attr = DimensionObject.DimensionAttributes.FirstOrDefault(x =>
                    x.DimensionAttribute.Usage != AttributeUsage.Key && x.DwhColumn != null && x.DwhColumn.StageColumn == null);
                if (attr != null)
                {
                    attr.BI4Name = name;
                }
            }
        }

        public override void RefreshRolePlayingDimensionsInfo()
        {
            // Role-playing hints apply only to an Existing choice that is not yet added, has a
            // valid name and has a parent cube.
            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK && Action == CubeDimensionObjectAction.Existing && Parent != null && Parent.ParentCubeObject != null)
            {
                // Candidates are cube dimensions built on the same database dimension whose cube
                // dimension ID is not yet on this measure group. For example, if dimensions "A"
                // and "B" both use that database dimension and the measure group already has "A",
                // only "B" is listed.
                var roleDimensions = Parent.ParentCubeObject.Cube.Dimensions.Cast<CubeDimension>().Where(x =>
                   x.DimensionID != null
                   && x.DimensionID == DimensionObjectAnalyticalID
                   && !Parent.MeasureGroup.Dimensions.Contains(x.ID)
                ).ToList();
                if (roleDimensions != null && roleDimensions.Count > 0)
                {
                    RolePlayingDimensionsInfo =
                        DimensionOnCubeString() +
                        Environment.NewLine + Environment.NewLine +
                        $"An existing Cube Dimensions can be used by entering it's name (blank spaces are ignored)" + Environment.NewLine +
                        $"or a new Role-Playing Dimension can be created by entering a new name." + Environment.NewLine + Environment.NewLine +
                        $"Available Cube Dimensions:";
                    // Each candidate name is appended on its own tab-indented line under the
                    // "Available Cube Dimensions:" heading.
                    foreach (var roleDim in roleDimensions)
                    {
                        RolePlayingDimensionsInfo += Environment.NewLine + "\t" + roleDim.Name;
                    }
                }
                else
                    RolePlayingDimensionsInfo = null;
            }
            else
                RolePlayingDimensionsInfo = null;
        }

        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            // Base language initialization runs only when no translations could be borrowed from
            // an existing source.
            if (!TryMergeTranslationsFromExistingCubeDimension())
                base.InitializeLanguagesOnCubeDimensionSelected();
        }

        /// <summary>
        /// Translation sources are tried in order. The first is a deployed option field item with
        /// the same AnalyticalObjectId on another CustomFact measure group. The second is the cube
        /// dimension whose ID equals AnalyticalObjectId, provided it has at least one translation.
        /// It returns false for a New action, when neither source matches, or on any exception.
        /// </summary>
        private bool TryMergeTranslationsFromExistingCubeDimension()
        {
            if (Action == CubeDimensionObjectAction.Existing)
            {
                try
                {
                    var factMGs = Parent.ParentCubeObject.MeasureGroupObjects.Where(x => x != Parent && x.CustomizationType == CustomizationType.CustomFact);
                    if (factMGs != null && factMGs.Count() > 0)
                    {
                        var dimOptionDeployed = factMGs.Where(mg => mg.DimensionActionItemsFromOptionField != null)
                                .SelectMany(x => x.DimensionActionItemsFromOptionField).FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);
                        if (dimOptionDeployed != null)
                        {
                            SetLanguagesFromDimensionAction(dimOptionDeployed);
                            return true;
                        }
                    }

                    var cubeDim = Parent.ParentCubeObject.Cube.Dimensions.Find(AnalyticalObjectId);

                    if (cubeDim != null && cubeDim.Translations != null && cubeDim.Translations.Count > 0)
                    {
                        SetLanguagesFromCubeDimension(cubeDim);
                        return true;
                    }

                    return false;
                }
                catch (Exception) { return false; }
            }
            return false;
        }

        public void OnCubeDimensionActionChanged(IDimensionObject dimObject = null)
        {
            // A dimObject that is not a DimensionObject is passed on as null.
            if (Action == CubeDimensionObjectAction.Existing)
                OnExistingActionSelected(dimObject as DimensionObject);
            else
                OnNewActionSelected();
            RefreshBI4Name();
        }
        public void OnNewActionSelected()
        {
            // Each switch to New replaces the current dimension with a fresh one named from the
            // stage column.
            string newDimensionObjectName = Utils.GenerateNameForDimensionFromOptionField(StageColumn);
            if (StageColumn != null)
                CreateNewDimensionObject(newDimensionObjectName, StageColumn);
        }
        public void OnExistingActionSelected(DimensionObject existingDim)
        {
            SetExistingDimensionObject(existingDim);
        }

        /// <summary>
        /// Unlike OnNewActionSelected, a New item is rebuilt here under the stored
        /// DimensionObjectAnalyticalID rather than a regenerated name. An Existing item is left
        /// with no dimension.
        /// </summary>
        public void DeselectActionItemWithoutDimensionObject()
        {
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
                // Action is set only after the base call succeeds. On an ArgumentException it
                // keeps its previous value, which decides whether a New dimension is rebuilt
                // below.
                base.SelectDimensionActionItem();
                Action = CubeDimensionObjectAction.Existing;
            }
            catch (ArgumentException)
            {
                // Deploy is cleared before deselecting, so the item leaves the deploy set and is
                // detached from the parent.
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
            Parent.RemoveDimensionActionItemLeaveDimension(this);
            base.DeselectDimensionActionItem();
        }
        public void OnExistingDimensionChanged()
        {
            ReloadFactDimRelation();
            RefreshBI4Name();
        }

        /// <summary>
        /// Overridden so the fact-to-dimension join is rebuilt whenever a new dimension object is
        /// generated.
        /// </summary>
        internal override void CreateNewDimensionObject(string id, StageColumnObject sc)
        {
            base.CreateNewDimensionObject(id, sc);
            ReloadFactDimRelation();
        }

        /// <summary>
        /// Overridden so the join also follows a switch to an existing dimension.
        /// </summary>
        internal override void SetExistingDimensionObject(DimensionObject existingDimensionObject)
        {
            base.SetExistingDimensionObject(existingDimensionObject);
            ReloadFactDimRelation();
        }

        public void ReloadFactDimRelation()
        {
            // Cleared first, so the relation stays empty whenever any lookup below fails.
            FactDimensionRelation.Clear();
            if (StageColumn != null && StageColumn.SourceColumn != null 
                && StageColumn.SourceColumn.GetType() == typeof(SourceColumn) 
                && DimensionObject != null)
            {
                var sourceCol = StageColumn.SourceColumn as SourceColumn;
                if (DimensionObject != null)
                {
                    // Finds the staged copy of the table that owns the option field by matching
                    // source table IDs. Tables that are not StageTableObject are skipped.
                    var optionTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable.ID == sourceCol.Parent.ID) as StageTableObject;
                    if (optionTable != null)
                    {
                        var optionField = optionTable.Columns.FirstOrDefault(y => y.SourceColumn == sourceCol);

                        // Uses the first dimension attribute whose DWH column traces back to a
                        // source column carrying option values. That column is the dimension-side
                        // key of the single join condition.
                        var dimCol = DimensionObject.DimensionAttributes
                            .FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.StageColumn != null
                                && x.DwhColumn.StageColumn.SourceColumn != null 
                                && x.DwhColumn.StageColumn.SourceColumn.GetType() == typeof(SourceColumn)
                                && (x.DwhColumn.StageColumn.SourceColumn as SourceColumn).OptionFieldValues != null);
                        if (dimCol != null && dimCol.DwhColumn != null)
                        {
                            var dimOptionField = dimCol.DwhColumn;
                            if (optionField != null && dimOptionField != null)
                            {
                                FactDimensionRelation.AddCondition(new StageColumnItem(optionField), dimOptionField);
                            }
                        }
                    }
                }                
            }
        }

        /// <summary>
        /// Stops at the first failed check, records its message and state, and returns false. It
        /// returns true only when every check passes.
        /// </summary>
        private bool RefreshDimensionObject()
        {
            if (DimensionObject == null)
            {
                RefreshObjectState("Dimension for action item is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                return false;
            }
            var cd = Parent.ParentCubeObject.FindCubeDimensionOnCube(CubeDimension);
            // A New dimension, or an Existing one not yet on the cube, must pass the cube's
            // duplicate check before it can be added.
            if (Action == CubeDimensionObjectAction.New
                || (Action == CubeDimensionObjectAction.Existing && cd == null))
            {
                string errorMessage = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                if (errorMessage != null)
                {
                    RefreshObjectState(errorMessage, CustomizationObjectState.Bad_Duplicated);
                    return false;
                }
            }
            else if (Action == CubeDimensionObjectAction.Existing && cd != null && cd.DimensionID != null
                && DataSource4Customization != null)
            {
                // For an Existing dimension already on the cube, the duplicate check is repeated
                // only when its database dimension was not itself made from an option field.
                var dimObject = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.Find(x => x.Dimension.ID == cd.DimensionID);
                if (dimObject != null && dimObject.CustomizationType != CustomizationType.CustomDimFromOptionField)
                {
                    string errorMessage = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                    if (errorMessage != null)
                    {
                        RefreshObjectState(errorMessage, CustomizationObjectState.Bad_Duplicated);
                        return false;
                    }
                }
            }

            if (DimensionObject != null && Action == CubeDimensionObjectAction.New)
            {
                // The item's name is copied to the generated dimension first, so the dimension's
                // own name validation and database duplicate check see the current name.
                DimensionObject.BI4Name = BI4Name;
                if (DimensionObject.NameState != CustomizationObjectState.OK)
                {
                    RefreshObjectState(DimensionObject.Error, CustomizationObjectState.Bad);
                    return false;
                }

                var errorMessage = Parent.ParentCubeObject.Parent.CanAddDimensionToDatabase(DimensionObject.Dimension);
                if (errorMessage != null)
                {
                    RefreshObjectState(errorMessage, CustomizationObjectState.Bad_Duplicated);
                    return false;
                }
            }
            return true;
        }

        private void InitializeActionListValues()
        {
            // Fixes the order of choices as New followed by Existing.
            ActionList.AddRange(new CubeDimensionObjectAction[]
            {
                CubeDimensionObjectAction.New,
                CubeDimensionObjectAction.Existing
            });
        }
    }
}
