/*
 * Models a cube-dimension customization item that ties a dimension to its parent measure group
 * through an intermediate measure group, which is Analysis Services' many-to-many link. When its
 * name changes, it checks the name, the intermediate group and duplicates against the parent
 * measure group and the cube, and it builds a hint listing cube dimensions that could be reused.
 * When selected, it copies translations from a matching deployed item or an existing cube
 * dimension and registers itself with the parent. After JSON load, the intermediate group
 * reference must point to an instance already attached to the cube.
 */
namespace RenveRex.Model.CustomizationModuleRepository
{
    using Microsoft.AnalysisServices;
    using Newtonsoft.Json;
    using System;
    using System.Linq;
    using RenveRex.Model.Enums;

    public class CubeDimensionObjectManyToMany : CubeDimensionObjectBase
    {
        /// <summary>
        /// Backing field; the property setter raises a change notification on every assignment,
        /// including when the value is set to null.
        /// </summary>
        private MeasureGroupObject _intermediateMeasureGroupObject;
        public MeasureGroupObject IntermediateMeasureGroupObject
        {
            get { return _intermediateMeasureGroupObject; }
            set { _intermediateMeasureGroupObject = value; OnPropertyChanged("IntermediateMeasureGroupObject"); }
        }

        #region JsonIgnore properties

        [JsonIgnore]
        public override string DimensionActionDescription
        {
            // Appends the intermediate group's name straight after DimensionInfo() with no
            // separator, and only when both the group and its BI4Name are non-null.
            get
            {
                string description = string.Empty;
                description += DimensionInfo();
                if (IntermediateMeasureGroupObject != null)
                {
                    if(IntermediateMeasureGroupObject.BI4Name != null)
                        description = description + "Intermediate measure group: " + IntermediateMeasureGroupObject.BI4Name;
                }
                return description;
            }
        }

        #endregion

        #region Constructors

        [JsonConstructor]
        public CubeDimensionObjectManyToMany() { }

        /// <summary>
        /// With a null existingDim, the name becomes empty and CubeDimension.DimensionID is left
        /// unchanged. FactDimensionRelation is cleared, so this item carries no fact relation of
        /// its own.
        /// </summary>
        public CubeDimensionObjectManyToMany(MeasureGroupObject parent, DimensionObject existingDim) : base(parent, CustomizationType.CustomManyToManyCubeDim)
        {
            InitDimensionObject(existingDim);
            BI4Name = existingDim != null ? existingDim.BI4Name : string.Empty;

            FactDimensionRelation = null;
        }

        #endregion

        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();

            // Looks up the dimension by DimensionObjectAnalyticalID through Parent,
            // ParentCubeObject and its Parent. None of these links are null-checked here.
            var dim = Parent.ParentCubeObject.Parent.DimensionObjects.FirstOrDefault(d => d.AnalyticalObjectId == this.DimensionObjectAnalyticalID);
            if (dim != null)
            {
                // The intermediate group is checked before the dimension is set, so an unattached
                // intermediate group throws and leaves DimensionObject unset.
                this.CheckIntermediateMeasureGroupObjectAfterDeserialization();
                SetDimensionObjectAfterJsonDeserialization(dim);
            }
            else
            {
                // If no dimension matches the stored ID, the item is deselected and loses both its
                // dimension and its intermediate group.
                DeselectActionItemWithoutDimensionObject();
            }
        }

        private void CheckIntermediateMeasureGroupObjectAfterDeserialization()
        {
            // This passes only when the reference is to a group already in its parent collection;
            // otherwise it throws NullReferenceException.
            if(IntermediateMeasureGroupObject != null && IntermediateMeasureGroupObject.IsAddedInParentCollection)
            {
                this.OnPropertyChanged("IntermediateMeasureGroupObject");
            }
            else
            {
                throw new NullReferenceException("Intermediate Measure Group's source is not added to Cube!");
            }
        }

        internal void SetIntermediateMeasureGroupObjectAfterDeserialization()
        {
            if (Parent != null && Parent.ParentCubeObject != null && Parent.ParentCubeObject.MeasureGroupObjects != null)
            {
                // Matches by AnalyticalObjectId, so the deserialized reference is replaced by the
                // instance held in the cube's MeasureGroupObjects. A missing match, or any missing
                // parent link, throws.
                var newIntMGObj = Parent.ParentCubeObject.MeasureGroupObjects.Find(x => x.AnalyticalObjectId == this.IntermediateMeasureGroupObject.AnalyticalObjectId);
                if (newIntMGObj != null)
                    this.IntermediateMeasureGroupObject = newIntMGObj;
                else
                    throw new NullReferenceException("Intermediate Measure Group's source is not added to Cube!");
            }
            else
            {
                throw new NullReferenceException("Missing parent object for CubeDimensionObject!");
            }
        }

        public override void OnBI4NameChanged()
        {
            // An ArgumentException from the base marks the item Bad_Invalid and returns early, so
            // the role-playing hint is not refreshed in that case.
            try
            {
                base.OnBI4NameChanged();
            }
            catch (ArgumentException ex)
            {
                RefreshObjectState(ex.Message, CustomizationObjectState.Bad_Invalid);
                return;
            }

            // Further checks run only for items not yet added whose name is valid.
            // IsIntermediateMeasureGroupObjectValid resets the state, which is then possibly
            // overwritten by the duplicate or dimension checks.
            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK)
            {
                if (IsIntermediateMeasureGroupObjectValid())
                {
                    var dupMessage = Parent.CanAddManyToManyMeasureGroupDimensionToMeasureGroup(CubeDimension, this.IntermediateMeasureGroupObject.MeasureGroup);
                    if (dupMessage != null) //also null if adding the same object
                        RefreshObjectState(dupMessage, CustomizationObjectState.Bad_Duplicated);
                    else
                        RefreshDimensionObject();
                }
            }

            RefreshRolePlayingDimensionsInfo();
        }

        public override void Rebuild()
        {
            // Rebuilding this item only rebuilds its translations.
            RebuildTranslations();
        }

        public override void RefreshRolePlayingDimensionsInfo()
        {
            // Bad_MissingIntermediateMeasureGroup is accepted alongside OK, so the hint still
            // appears while the intermediate group has not been chosen yet.
            if (!IsAddedInParentCollection &&
                (NameState == CustomizationObjectState.OK || NameState == CustomizationObjectState.Bad_MissingIntermediateMeasureGroup) &&
                Parent != null && Parent.ParentCubeObject != null)
            {
                // Candidates are cube dimensions built on the same dimension that the parent
                // measure group does not use yet. Example: if the cube has "Date" and "Ship Date"
                // on that dimension and the group already uses "Date", only "Ship Date" is listed.
                var availableCubeDims = Parent.ParentCubeObject.Cube.Dimensions.Cast<CubeDimension>().Where(x => x.DimensionID != null 
                    && x.DimensionID == this.DimensionObjectAnalyticalID
                    && !Parent.MeasureGroup.Dimensions.Contains(x.ID)).ToList();

                if (availableCubeDims != null && availableCubeDims.Count > 0)
                {
                    RolePlayingDimensionsInfo = DimensionOnCubeString() +
                        Environment.NewLine + Environment.NewLine +
                        "An existing Cube Dimensions can be used by entering it's name (blank spaces are ignored)" +
                        Environment.NewLine + "or a new Role-Playing Dimension can be created by entering a new name." +
                        Environment.NewLine + Environment.NewLine + "Available Cube Dimensions:";

                    foreach (var item in availableCubeDims)
                    {
                        // Each candidate is appended on its own line with a tab indent.
                        RolePlayingDimensionsInfo += Environment.NewLine + "\t" + item.Name;
                    }
                }
                else RolePlayingDimensionsInfo = null;
            }
            else RolePlayingDimensionsInfo = null;
        }

        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            // Falls back to the base language setup only when no translation source is found.
            if (!TryMergeTranslationsFromExistingCubeDimension())
                base.InitializeLanguagesOnCubeDimensionSelected();
        }

        /// <summary>
        /// The search order is: deployed items with the same AnalyticalObjectId on other CustomFact
        /// measure groups (excluding the parent), checking relation items, then custom items, then
        /// many-to-many items; after that, a cube dimension whose ID equals AnalyticalObjectId and
        /// which has translations. The first hit wins.
        /// </summary>
        private bool TryMergeTranslationsFromExistingCubeDimension()
        {
            try
            {
                var CustomFacts = Parent.ParentCubeObject.MeasureGroupObjects.Where(x => x != this.Parent && x.CustomizationType == CustomizationType.CustomFact);
                if (CustomFacts != null && CustomFacts.Count() > 0)
                {
                    //look in action items
                    CubeDimensionObjectBase existingActionItem = CustomFacts.Where(mg => mg.DimensionActionItemsFromRelation != null).SelectMany(x => x.DimensionActionItemsFromRelation).FirstOrDefault(d => d.Deploy == true && d.AnalyticalObjectId == this.AnalyticalObjectId);
                    if (existingActionItem != null)
                    {
                        SetLanguagesFromDimensionAction(existingActionItem);
                        return true;
                    }

                    existingActionItem = CustomFacts.Where(mg => mg.DimensionActionItemsCustom != null).SelectMany(x => x.DimensionActionItemsCustom).FirstOrDefault(d => d.Deploy == true && d.AnalyticalObjectId == this.AnalyticalObjectId);
                    if (existingActionItem != null)
                    {
                        SetLanguagesFromDimensionAction(existingActionItem);
                        return true;
                    }
                    existingActionItem = CustomFacts.Where(mg => mg.DimensionActionItemsManyToMany != null).SelectMany(x => x.DimensionActionItemsManyToMany).FirstOrDefault(d => d.Deploy == true && d.AnalyticalObjectId == this.AnalyticalObjectId);
                    if (existingActionItem != null)
                    {
                        SetLanguagesFromDimensionAction(existingActionItem);
                        return true;
                    }
                }

                //try get already existing cube dimension
                CubeDimension existingCubeDim = this.Parent.ParentCubeObject.Cube.Dimensions.Find(this.AnalyticalObjectId);
                // A cube dimension with no translations is not used as a source, and the method
                // falls through to return false.
                if (existingCubeDim != null)
                {
                    //cubeDimension translations = dimension translations
                    if (existingCubeDim.Translations != null && existingCubeDim.Translations.Count > 0)
                    {
                        SetLanguagesFromCubeDimension(existingCubeDim);
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                // Any exception during the search counts as "not found", which triggers the base
                // initialization.
                return false;
            }
        }

        public void DeselectActionItemWithoutDimensionObject()
        {
            // Deselect runs before the references are cleared; both assignments raise change
            // notifications.
            this.Deselect();
            this.DimensionObject = null;
            this.IntermediateMeasureGroupObject = null;
        }

        public override void SelectDimensionActionItem()
        {
            try
            {
                // Languages are set up first; registration with the parent happens only if the
                // name state is OK afterwards.
                this.InitializeLanguagesOnCubeDimensionSelected();
                if (NameState == CustomizationObjectState.OK)
                {
                    //if no cubeDim created by current customization we make a reference to the existing one
                    CubeDimension existingCubeDim = Parent.ParentCubeObject.Cube.Dimensions.Find(this.CubeDimension.ID);
                    // When the cube already has a dimension with this ID, it becomes the model
                    // component, so the existing dimension is referenced instead of created.
                    if (existingCubeDim != null)
                        AnalyticalModelComponent = existingCubeDim;

                    Parent.AddManyToManyDimensionActionItem(this);
                }
            }
            catch (ArgumentException)
            {
                // A rejected selection is undone by turning off Deploy and running the full
                // deselect path.
                Deploy = false;
                DeselectDimensionActionItem();
            }
        }

        public override void DeselectDimensionActionItem()
        {
            // The item is removed from the parent before the base deselect runs.
            Parent.RemoveDimensionActionItemLeaveDimension(this);
            base.DeselectDimensionActionItem();
        }

        private bool RefreshDimensionObject()
        {
            // A missing dimension is reported as Bad_MissingAnalysisObject and stops the check.
            if (DimensionObject == null)
            {
                RefreshObjectState("Dimension for action item is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                return false;
            }
            else
            {
                var cubeDim = Parent.ParentCubeObject.FindCubeDimensionOnCube(this.CubeDimension);
                // The cube-level duplicate check runs only when the cube dimension is not yet on
                // the cube and DataSource4Customization is set. A dimension already on the cube
                // counts as valid.
                if (cubeDim == null && DataSource4Customization != null)
                {
                    var dupMessage = Parent.ParentCubeObject.CanAddCubeDimensionToCube(this.CubeDimension);
                    if (dupMessage != null) //also null if adding the same object
                    {
                        RefreshObjectState(dupMessage, CustomizationObjectState.Bad_Duplicated);
                        return false;
                    }
                }
                return true;
            }
        }

        private void InitDimensionObject(DimensionObject existingDim)
        {
            this.DimensionObject = existingDim;
            if (existingDim != null)
            {
                // Ties the cube dimension to the chosen dimension's ID, which the role-playing
                // lookup compares against.
                this.CubeDimension.DimensionID = existingDim.AnalyticalObjectId;
            }
        }

        private bool IsIntermediateMeasureGroupObjectValid()
        {
            if (IntermediateMeasureGroupObject == null)
            {
                RefreshObjectState("Intermediate Measure Group is missing!", CustomizationObjectState.Bad_MissingIntermediateMeasureGroup);
                return false;
            }

            //rebuild OK state
            RefreshObjectState("", CustomizationObjectState.OK);
            return true;
        }
    }
}
