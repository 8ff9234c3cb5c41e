/*
 * Represents a cube dimension action item on a measure group that reuses an existing dimension
 * object and keeps its own fact-to-dimension relation conditions instead of the inherited
 * FactDimensionRelation. The constructor binds the dimension object and points the cube dimension
 * at it. After JSON load, the item reconnects by DimensionObjectAnalyticalID, or deselects itself
 * if no match is found. A BI4Name change runs the missing-object and duplicate check first, then
 * the relation check, recording the first failure through RefreshObjectState, and then rebuilds
 * the role-playing hint text. Selecting copies translations from matching deployed items in other
 * custom measure groups, and deselecting may reset the shared cube dimension description.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Microsoft.AnalysisServices;
using Newtonsoft.Json;

using RenveRex.Model.CustomizationModuleRepository.Core;

using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Custom cube dimension item whose validity depends on both a bound DimensionObject and at
    /// least one relationship condition in CustomFactDimensionRelation.
    /// </summary>
    public class CubeDimensionObjectCustom : CubeDimensionObjectBase, ICubeDimCustom
    {
        #region Properties
        /// <summary>
        /// Conditions entered for the dimension-to-fact link. When this is null or has no
        /// relationship condition, IsActionItemFactDimensionRelationValid sets the state to
        /// Bad_MissingFactDimRelation.
        /// </summary>
        public CustomFactDimRelation CustomFactDimensionRelation { get; set; }

        /// <summary>
        /// Computed display text, so it is excluded from JSON. It joins DimensionInfo,
        /// FactDimRelationInfo and, when a custom relation exists, a header followed by one
        /// bulleted line per condition, each on a new line after two tabs. For example, the
        /// conditions ["F.Key = D.Key"] add "Dimension vs Fact Relation:" then a new line with
        /// "\t\t● F.Key = D.Key". The header is still added when Conditions is null.
        /// </summary>
        [JsonIgnore]
        public override string DimensionActionDescription
        {
            get
            {
                string s = string.Empty;

                s += DimensionInfo();
                s += FactDimRelationInfo();

                if (CustomFactDimensionRelation != null)
                {
                    s += "Dimension vs Fact Relation:";

                    if (CustomFactDimensionRelation.Conditions != null)
                    {
                        foreach (string c in CustomFactDimensionRelation.Conditions)
                            s += Environment.NewLine + "\t\t" + "\u25CF " + string.Format("{0}", c);
                    }
                }

                return s;
            }
        }
        #endregion
        #region Constructors/Init
        /// <summary>
        /// Used by Newtonsoft.Json. The parent links and the dimension binding are restored later
        /// in SetPropertiesAfterJsonDeserialization.
        /// </summary>
        [JsonConstructor]
        public CubeDimensionObjectCustom()
        {
        }

        /// <summary>
        /// InitDimensionObject runs first so that CubeDimension.DimensionID already points at the
        /// existing dimension. BI4Name is copied from that dimension, or left empty if it is null.
        /// The inherited FactDimensionRelation is cleared because this item keeps its conditions in
        /// CustomFactDimensionRelation.
        /// </summary>
        public CubeDimensionObjectCustom(MeasureGroupObject parent, DimensionObject existingDim) :
            base(parent, CustomizationType.CustomCubeDimCustom)
        {
            InitDimensionObject(existingDim);

            BI4Name = (existingDim != null) ? existingDim.BI4Name : string.Empty;
            CustomFactDimensionRelation = new CustomFactDimRelation();
            FactDimensionRelation = null;
        }
        #endregion
        #region Methods
        #region Protected
        /// <summary>
        /// Needs the full Parent.ParentCubeObject.Parent chain to be set. The base restore runs
        /// first, then the dimension object is looked up by DimensionObjectAnalyticalID. If none
        /// matches, the item is deselected and left without a DimensionObject.
        /// </summary>
        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();

            DimensionObject dimensionObject = Parent.ParentCubeObject.Parent.DimensionObjects.FirstOrDefault(d => d.AnalyticalObjectId == DimensionObjectAnalyticalID);

            if (dimensionObject != null)
            {
                // we have a succesfull connection
                SetDimensionObjectAfterJsonDeserialization(dimensionObject);
            }
            else
            {
                DeselectActionItemWithoutDimensionObject();
            }
        }

        /// <summary>
        /// Validation only runs for an item that is not already in the parent collection and whose
        /// name state is OK. The relation check runs only if RefreshDimensionObject passed, so the
        /// first failing check decides the recorded state. The role-playing hint is refreshed on
        /// every call.
        /// </summary>
        public override void OnBI4NameChanged()
        {
            base.OnBI4NameChanged();

            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK)
            {
                if (RefreshDimensionObject())
                {
                    // The return value is not used; this call matters for the state it records
                    // through RefreshObjectState.
                    if (IsActionItemFactDimensionRelationValid())
                    {
                    }
                }
            }

            RefreshRolePlayingDimensionsInfo();
        }

        /// <summary>
        /// Unlike the from-field item, the hint is also built when the state is
        /// Bad_MissingFactDimRelation. Every other state, a detached item, or a missing parent
        /// chain sets the hint to null.
        /// </summary>
        public override void RefreshRolePlayingDimensionsInfo()
        {
            if (!IsAddedInParentCollection && (NameState == CustomizationObjectState.OK ||
                NameState == CustomizationObjectState.Bad_MissingFactDimRelation)
                && Parent != null && Parent.ParentCubeObject != null)
            {
                // Selects the cube dimensions built on the same dimension that this measure group
                // does not use yet. For example, if the cube has "Customer" and "Ship Customer" on
                // the same DimensionID and the measure group already contains the ID of
                // "Customer", only "Ship Customer" is listed.
                List<CubeDimension> dims = Parent.ParentCubeObject.Cube.Dimensions.Cast<CubeDimension>().Where(x => x.DimensionID != null &&
                                            x.DimensionID == DimensionObjectAnalyticalID && !Parent.MeasureGroup.Dimensions.Contains(x.ID)).ToList();

                if (dims != null && dims.Count > 0)
                {
                    // The header text is followed by one tab-indented line per candidate name. If
                    // there are no candidates, the hint is set to null.
                    RolePlayingDimensionsInfo = DimensionOnCubeString() + Environment.NewLine + Environment.NewLine +
                        "An existing Cube Dimensions can be used by entering it's name (blank spaces are ignored)" + Environment.NewLine +
                        "or a new Role-Playing Dimension can be created by entering a new name." + Environment.NewLine + Environment.NewLine +
                        "Available Cube Dimensions:";

                    foreach (CubeDimension dim in dims)
                    {
                        RolePlayingDimensionsInfo = RolePlayingDimensionsInfo + Environment.NewLine + "\t" + dim.Name;
                    }
                }
                else
                    RolePlayingDimensionsInfo = null;
            }
            else
                RolePlayingDimensionsInfo = null;
        }

        /// <summary>
        /// Merged translations take precedence; the base initialization runs only when no merge
        /// source was found or the merge threw.
        /// </summary>
        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            if (!TryMergeTranslationsFromExistingCubeDimension()) // if we can't merge then initialize as usual
                base.InitializeLanguagesOnCubeDimensionSelected();
        }

        #endregion

        //Merge translations from an existing cube dimension if there is one. Part of the dimension merging feature.
        private bool TryMergeTranslationsFromExistingCubeDimension()
        {
            // Checks other CustomFact measure groups in this order: from-relation items, then
            // custom items, then many-to-many items. Each time it takes the first deployed item
            // with the same AnalyticalObjectId, so the first source found wins. Otherwise it falls
            // back to a cube dimension found by AnalyticalObjectId, and any exception yields
            // false.
            try
            {
                // Excludes this item's own measure group, so the item never copies translations
                // from its own siblings.
                IEnumerable<MeasureGroupObject> measureGroups = Parent.ParentCubeObject.MeasureGroupObjects.Where(x => x != Parent && x.CustomizationType == CustomizationType.CustomFact);
                if (measureGroups != null && measureGroups.Count() > 0)
                {
                    //try fromRelation
                    CubeDimensionObjectBase existingCubeDimension = measureGroups.Where(mg => mg.DimensionActionItemsFromRelation != null).SelectMany(x => x.DimensionActionItemsFromRelation).FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);
                    if (existingCubeDimension != null)
                    {
                        SetLanguagesFromDimensionAction(existingCubeDimension);
                        return true;
                    }

                    //try custom
                    existingCubeDimension = measureGroups.Where(mg => mg.DimensionActionItemsCustom != null).SelectMany(x => x.DimensionActionItemsCustom).FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);
                    if (existingCubeDimension != null)
                    {
                        SetLanguagesFromDimensionAction(existingCubeDimension);
                        return true;
                    }

                    //try manyToMany
                    existingCubeDimension = measureGroups.Where(mg => mg.DimensionActionItemsManyToMany != null).SelectMany(x => x.DimensionActionItemsManyToMany).FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);
                    if (existingCubeDimension != null)
                    {
                        SetLanguagesFromDimensionAction(existingCubeDimension);
                        return true;
                    }
                }

                //We didn't find any suitable dimension object so we search all cube dimensions.
                CubeDimension candidate = Parent.ParentCubeObject.Cube.Dimensions.Find(AnalyticalObjectId);
                // A matching cube dimension with no translations does not count as a merge source;
                // the method then returns false.
                if (candidate != null && candidate.Translations != null && candidate.Translations.Count > 0)
                {
                    SetLanguagesFromCubeDimension(candidate);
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
        /// Drops every relation condition and then recomputes BI4Name for the newly chosen
        /// dimension.
        /// </summary>
        public void OnExistingDimensionChanged()
        {
            if (CustomFactDimensionRelation != null)
                CustomFactDimensionRelation.Clear();

            RefreshBI4Name();
        }

        /// <summary>
        /// Deselect runs while DimensionObject is still set; the binding is cleared only
        /// afterwards.
        /// </summary>
        public void DeselectActionItemWithoutDimensionObject()
        {
            Deselect();

            this.DimensionObject = null;
        }

        /// <summary>
        /// Returns false with Bad_MissingAnalysisObject when nothing is bound. If the cube
        /// dimension is found on the cube with a DimensionID and a data source is available, the
        /// duplicate check runs only when the backing dimension is built from a field or an option
        /// field. If either is missing, the duplicate check always runs. Returns true when no check
        /// fails.
        /// </summary>
        private bool RefreshDimensionObject()
        {
            if (this.DimensionObject == null)
            {
                RefreshObjectState("Dimension for action item is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                return false;
            }
            else
            {
                CubeDimension cd = Parent.ParentCubeObject.FindCubeDimensionOnCube(CubeDimension);
                if (cd != null && cd.DimensionID != null && DataSource4Customization != null)
                {
                    DimensionObject dimObj = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.Find(x => x.Dimension.ID == cd.DimensionID);

                    if (dimObj != null)
                    {
                        if (dimObj.CustomizationType == CustomizationType.CustomDimFromField ||
                              dimObj.CustomizationType == CustomizationType.CustomDimFromOptionField)
                        {
                            // CanAddCubeDimensionToCube returns null when the cube dimension may
                            // be added; any other value is the message stored with Bad_Duplicated.
                            string complete = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                            if (complete != null)
                            {
                                RefreshObjectState(complete, CustomizationObjectState.Bad_Duplicated);
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    string complete = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                    if (complete != null)
                    {
                        RefreshObjectState(complete, CustomizationObjectState.Bad_Duplicated);
                        return false;
                    }
                }
                
                return true;
            }
        }

        /// <summary>
        /// A relation counts as valid only when it exists and HasAnyRelationshipCondition is true.
        /// Both outcomes write the state, so a valid relation also clears an earlier error.
        /// </summary>
        private bool IsActionItemFactDimensionRelationValid()
        {
            if (CustomFactDimensionRelation == null ||
               (CustomFactDimensionRelation != null && !CustomFactDimensionRelation.HasAnyRelationshipCondition))
            {
                RefreshObjectState("Relation between dimension and fact is missing!", CustomizationObjectState.Bad_MissingFactDimRelation);
                return false;
            }
            else
            {
                //keep this happy flow - needed for cases when there is a custom cube dimension that is using an existing dimension and that has automatically lost the fact-relation
                RefreshObjectState("", CustomizationObjectState.OK);
                return true;
            }
        }

        /// <summary>
        /// Removes this item from its measure group but keeps the dimension. For a
        /// StandardGlobalDim binding, it then looks across all measure groups for deployed custom
        /// items bound to the same dimension object ID. The base deselection runs last.
        /// </summary>
        public override void DeselectDimensionActionItem()
        {
            Parent.RemoveDimensionActionItemLeaveDimension(this);

            if (DimensionObject != null && DimensionObject.CustomizationType == CustomizationType.StandardGlobalDim)
            {
                //check if needed to preserve the description of staging col
                IEnumerable<CubeDimensionObjectCustom> others = Parent.ParentCubeObject.MeasureGroupObjects.
                                                         Where(y => y.DimensionActionItemsCustom != null).
                                                         SelectMany(cd => cd.DimensionActionItemsCustom).
                                                         Where(x => x.Deploy
                                                            && x.DimensionObject != null
                                                            && x.DimensionObject.CustomizationType == CustomizationType.StandardGlobalDim
                                                            && x.DimensionObject.ID == DimensionObject.ID);

                // All on an empty sequence is true, so the description is reset when no such item
                // remains. For example, if another deployed item still uses the same BI4Name, the
                // description stays unchanged.
                if (others.All(x => x.BI4Name != BI4Name)) // => it's the last dimension from this stage column selected which is not using the standard dimension
                    CubeDimension.Description = RenveRex.Model.Enums.EnumHelper.GetEnumDescription(CustomizationType.CustomGlobalCubeDim);
            }

            base.DeselectDimensionActionItem();
        }

        /// <summary>
        /// An ArgumentException thrown during the base selection is caught here. The item is then
        /// set to not deploy and is fully deselected instead of staying half selected.
        /// </summary>
        public override void SelectDimensionActionItem()
        {
            try
            {
                base.SelectDimensionActionItem();
            }
            catch (System.ArgumentException)
            {
                //continue removing action
                Deploy = false;
                DeselectDimensionActionItem();
            }
        }

        /// <summary>
        /// Binding a non-null dimension also sets CubeDimension.DimensionID to its
        /// AnalyticalObjectId. A null argument clears the binding but leaves DimensionID unchanged.
        /// </summary>
        public void InitDimensionObject(DimensionObject existingDim)
        {
            this.DimensionObject = existingDim;
            if (existingDim != null)
            {
                CubeDimension.DimensionID = existingDim.AnalyticalObjectId;
            }
        }
        #endregion
    }
}
