/*
 * Attaches an existing dimension object to a measure group as a cube dimension action item whose
 * fact-to-dimension link is a custom relation, not the base FactDimensionRelation. An item is
 * built in one of two ways: from a parent measure group and a chosen dimension, or by JSON loading
 * through the parameterless constructor. After JSON loading, SetPropertiesAfterJsonDeserialization
 * re-links the dimension by its analytical ID. Renaming runs OnBI4NameChanged, which checks the
 * dimension for duplicates on the cube, then checks the relation, sets the object state, and
 * refreshes role-playing info. Translations come from another custom fact's deployed item with the
 * same analytical ID, or else from the cube dimension, before base defaults apply.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class DimensionActionItemCustom : DimensionActionItemBase, ICubeDimCustom
    {
        /// <summary>
        /// Holds the custom relation conditions. The constructor creates an empty one.
        /// IsActionItemFactDimensionRelationValid gives state OK only when it has at least one
        /// condition, and OnExistingDimensionChanged clears it.
        /// </summary>
        public CustomFactDimRelation CustomFactDimensionRelation { get; set; }

        /// <summary>
        /// Built from DimensionInfo and FactDimRelationInfo, then a relation header with each
        /// condition on its own line. For example, conditions ["A = B", "C = D"] add "Dimension vs
        /// Fact Relation:" followed by two lines "\t\t● A = B" and "\t\t● C = D". The header is
        /// added whenever the relation object exists, even when Conditions is null.
        /// </summary>
        [JsonIgnore]
        public override string DimensionActionDescription
        {
            get
            {
                string str = string.Empty;

                //dimension
                str += DimensionInfo();
                str += FactDimRelationInfo();

                if (CustomFactDimensionRelation != null)
                {
                    str += "Dimension vs Fact Relation:";
                    if (CustomFactDimensionRelation.Conditions != null)
                    {
                        foreach (string s in CustomFactDimensionRelation.Conditions)
                            str += Environment.NewLine + "\t\t● " + s;
                    }
                }

                return str;
            }
        }

        /// <summary>
        /// Used by JSON loading; the dimension and relation links are resolved later in
        /// SetPropertiesAfterJsonDeserialization.
        /// </summary>
        [JsonConstructor]
        public DimensionActionItemCustom() : base()
        {
        }

        public DimensionActionItemCustom(MeasureGroupObject parent, DimensionObject existingDim)
            : base(parent, CustomizationType.CustomCubeDimCustom)
        {
            // Sets DimensionObject and points the cube dimension's DimensionID at it before the
            // name is copied; a null dimension leaves an empty BI4Name.
            InitDimensionObject(existingDim);
            BI4Name = existingDim != null ? existingDim.BI4Name : string.Empty;
            CustomFactDimensionRelation = new CustomFactDimRelation();
            // The base relation is set to null because this item keeps its relation in
            // CustomFactDimensionRelation.
            FactDimensionRelation = null;
        }

        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();
            DimensionObject foundDimension = null;

            // The lookup goes through Parent.ParentCubeObject.Parent, so Parent must already be
            // set when this runs. When no dimension has the stored analytical ID, the item is
            // deselected and left without a dimension.
            foundDimension = Parent.ParentCubeObject.Parent.DimensionObjects.FirstOrDefault(d => d.AnalyticalObjectId == DimensionObjectAnalyticalID);
            
            if (foundDimension != null)
            {
                SetDimensionObjectAfterJsonDeserialization(foundDimension);
            }
            else
            {
                DeselectActionItemWithoutDimensionObject();
            }
            // Runs after the dimension is resolved, so name checks see the linked dimension or its
            // absence.
            RefreshBI4Name();
        }

        public override void OnBI4NameChanged()
        {
            base.OnBI4NameChanged();
            // Validation runs only for items not yet added to the parent collection whose name
            // state is OK. The dimension check comes before the relation check, so a missing or
            // duplicated dimension is reported first. Each failing check sets the state and
            // returns, which skips the role-playing refresh.
            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK)
            {
                if (!RefreshDimensionObject())
                    return;

                if (!IsActionItemFactDimensionRelationValid())
                    return;
            }
            RefreshRolePlayingDimensionsInfo();
        }

        public override void Rebuild()
        {
            // Dimensions built from a table are rebuilt before the base rebuild. DimensionObject
            // is read without a null check, so it must be set.
            if (DimensionObject.CustomizationType == CustomizationType.CustomDimFromTable || DimensionObject.CustomizationType == CustomizationType.CustomOverridenDimFromTable)
                DimensionObject.Rebuild();

            base.Rebuild();
        }

        public override void RefreshRolePlayingDimensionsInfo()
        {
            // Also runs in the Bad_MissingFactDimRelation state, so role-playing info is still
            // shown while the relation is incomplete.
            if (!IsAddedInParentCollection && (NameState == CustomizationObjectState.OK || NameState == CustomizationObjectState.Bad_MissingFactDimRelation) && Parent != null && Parent.ParentCubeObject != null)
            {
                // Collects cube dimensions on the cube that use the same database dimension ID but
                // are not yet in this measure group; an empty result sets the info to null.
                var foundDim = Parent.ParentCubeObject.Cube.Dimensions.Cast<CubeDimension>().Where(x => x.DimensionID != null && x.DimensionID == DimensionObjectAnalyticalID && !Parent.MeasureGroup.Dimensions.Contains(x.ID)).ToList();

                if (foundDim != null && foundDim.Count > 0)
                {
                    RolePlayingDimensionsInfo = GenerateRolePlayingDimensionsInfoString(foundDim);
                }
                else RolePlayingDimensionsInfo = null;
            }
            else RolePlayingDimensionsInfo = null;
            OnPropertyChanged("RolePlayingDimensionsInfo");
        }

        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            if (!TryMergeTranslationsFromExistingCubeDimension())
                base.InitializeLanguagesOnCubeDimensionSelected();
        }

        /// <summary>
        /// Searches the cube's other custom-fact measure groups in a fixed order: relation items,
        /// then custom items, then many-to-many items. It takes the first deployed item with the
        /// same AnalyticalObjectId. If none is found, it falls back to the cube dimension with that
        /// ID when it has translations. Any exception returns false, so the caller uses base
        /// initialization.
        /// </summary>
        private bool TryMergeTranslationsFromExistingCubeDimension()
        {
            try
            {
                IEnumerable<MeasureGroupObject> existingMeasureGroups = Parent.ParentCubeObject.MeasureGroupObjects.Where(x => x != Parent && x.CustomizationType == CustomizationType.CustomFact);

                if (existingMeasureGroups != null && existingMeasureGroups.Count() > 0)
                {
                    DimensionActionItemBase foundDimensionActionItem;
                    
                    foundDimensionActionItem = existingMeasureGroups.Where(mg => mg.DimensionActionItemsFromRelation != null).SelectMany(x => x.DimensionActionItemsFromRelation).FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);
                    if (foundDimensionActionItem != null)
                    {
                        SetLanguagesFromDimensionAction(foundDimensionActionItem);
                        return true;
                    }

                    foundDimensionActionItem = existingMeasureGroups.Where(mg => mg.DimensionActionItemsCustom != null).SelectMany(x => x.DimensionActionItemsCustom).FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);
                    if (foundDimensionActionItem != null)
                    {
                        SetLanguagesFromDimensionAction(foundDimensionActionItem);
                        return true;
                    }

                    foundDimensionActionItem = existingMeasureGroups.Where(mg => mg.DimensionActionItemsManyToMany != null).SelectMany(x => x.DimensionActionItemsManyToMany).FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);
                    if (foundDimensionActionItem != null)
                    {
                        SetLanguagesFromDimensionAction(foundDimensionActionItem);
                        return true;
                    }
                }
                var foundCubeDim = Parent.ParentCubeObject.Cube.Dimensions.Find(AnalyticalObjectId);
                if (foundCubeDim != null && foundCubeDim.Translations != null && foundCubeDim.Translations.Count > 0)
                {
                    SetLanguagesFromCubeDimension(foundCubeDim);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Clears the relation conditions when the dimension changes, so conditions built for the
        /// previous dimension are not kept, then re-evaluates the name.
        /// </summary>
        public void OnExistingDimensionChanged()
        {
            if (CustomFactDimensionRelation != null)
                CustomFactDimensionRelation.Clear();
            RefreshBI4Name();
        }

        public void DeselectActionItemWithoutDimensionObject()
        {
            Deselect();
            DimensionObject = null;
        }

        /// <summary>
        /// If the cube dimension is already on the cube and maps to a database dimension built from
        /// a field or an enum, it must pass CanAddCubeDimensionToCube; other found types pass. If
        /// it is not on the cube, or no data source is set, the duplicate check always applies. A
        /// failure sets Bad_Duplicated and returns false.
        /// </summary>
        private bool RefreshDimensionObject()
        {
            if (DimensionObject == null)
            {
                RefreshObjectState("Dimension for action item is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                return false;
            }

            CubeDimension cd = Parent.ParentCubeObject.FindCubeDimensionOnCube(CubeDimension);
            string error;

            if (cd != null && cd.DimensionID != null && DataSource4Customization != null)
            {
                var foundDim = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.Find(x => x.Dimension.ID == cd.DimensionID);
                if (foundDim != null)
                {
                    if (foundDim.CustomizationType == CustomizationType.CustomDimFromField || foundDim.CustomizationType == CustomizationType.CustomDimFromEnum)
                    {
                        error = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                        if (error != null)
                        {
                            RefreshObjectState(error, CustomizationObjectState.Bad_Duplicated);
                            return false;
                        }
                    }
                }
            }
            else
            {
                error = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                if (error != null)
                {
                    RefreshObjectState(error, CustomizationObjectState.Bad_Duplicated);
                    return false;
                }
            }
            return true;
        }

        private bool IsActionItemFactDimensionRelationValid()
        {
            // A relation object with no conditions counts as missing. Success resets the state to
            // OK with an empty message.
            if (CustomFactDimensionRelation == null || (CustomFactDimensionRelation != null && !CustomFactDimensionRelation.HasAnyRelationshipCondition))
            {
                RefreshObjectState("Relation between dimension and fact is missing!", CustomizationObjectState.Bad_MissingFactDimRelation);
                return false;
            }
            else
            {
                RefreshObjectState("", CustomizationObjectState.OK);
                return true;
            }
        }

        public override void DeselectDimensionActionItem()
        {
            // Removes this item from the parent while leaving the dimension in place, before base
            // deselection.
            Parent.RemoveDimensionActionItemLeaveDimension(this);
            base.DeselectDimensionActionItem();
        }

        public override void SelectDimensionActionItem()
        {
            try
            {
                base.SelectDimensionActionItem();
            }
            catch (ArgumentException)
            {
                Deploy = false;
                DeselectDimensionActionItem();
            }
        }

        public void InitDimensionObject(DimensionObject existingDim)
        {
            DimensionObject = existingDim;
            if (existingDim != null)
            {
                // Links the cube dimension to the chosen database dimension; CubeDimension must
                // already exist when a dimension is given.
                CubeDimension.DimensionID = existingDim.AnalyticalObjectId;
            }
        }
    }
}
