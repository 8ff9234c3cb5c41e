/*
 * Backs the dialog that links an existing dimension to a measure group as a custom or many-to-many
 * cube dimension. The user picks one dimension from a list sorted by name. The create methods then
 * branch on the instance target mode. MultiDim uses MeasureGroupObject and DimensionObject; any
 * other mode uses the tabular types. Each created object is registered on the parent measure
 * group, and the custom kind is also returned to the caller.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class AddDimensionActionItemCustomViewModel : RenveRex.Utility.ViewModelBase<AddDimensionActionItemCustomViewModel>
    {
        /// <summary>
        /// Defaults to multidimensional, but the constructor always overwrites it.
        /// </summary>
        private InstanceTargetMode _instanceTargetMode = InstanceTargetMode.Analysis_MultiDim;

        public IMeasureGroupObject SelectedMeasureGroupObject { get; set; }
        public IEnumerable<IDimensionObject> ExistingDimensions { get; set; }

        private IDimensionObject _selectedExistingDimension = null;
        public IDimensionObject SelectedDimensionObject
        {
            get
            {
                return _selectedExistingDimension;
            }
            set
            {
                // Raising CanCreateCustomDimensionActionItem here keeps the create button in step
                // with the selection.
                _selectedExistingDimension = (IDimensionObject)value;
                this.OnPropertyChanged("SelectedDimensionObject");
                this.OnPropertyChanged("CanCreateCustomDimensionActionItem");
            }
        }

        public bool CanCreateCustomDimensionActionItem
        {
            get
            {
                return SelectedDimensionObject != null;
            }
        }

        public AddDimensionActionItemCustomViewModel(IMeasureGroupObject selectedMeasureGroupObject, IEnumerable<IDimensionObject> existingDimensions, InstanceTargetMode instanceTargetMode)
        {
            this._instanceTargetMode = instanceTargetMode;
            this.SelectedMeasureGroupObject = selectedMeasureGroupObject;
            // OrderBy is deferred, so the sort runs again each time the sequence is enumerated,
            // against the current contents of existingDimensions.
            this.ExistingDimensions = existingDimensions.OrderBy(x => x.BI4Name);
        }

        /// <summary>
        /// Returns null when either selection is missing. Any mode other than MultiDim takes the
        /// tabular path, and the as casts expect the selections to match that mode's types.
        /// </summary>
        public ICubeDimCustom CreateCustomDimensionActionItemOnMeasureGroup()
        {
            if (this.SelectedDimensionObject != null && this.SelectedMeasureGroupObject != null)
            {
                if (_instanceTargetMode == InstanceTargetMode.Analysis_MultiDim)
                    return CreateCustomDimensionActionItemOnMeasureGroup(SelectedMeasureGroupObject as MeasureGroupObject, SelectedDimensionObject as DimensionObject);
                else
                    return CreateCustomCubeDimensionOnTabularMeasureGroup(SelectedMeasureGroupObject as TabularMeasureGroupObject, SelectedDimensionObject as TabularDimensionObject);
            }
            return null;
        }

        /// <summary>
        /// Creates the custom cube dimension and registers it on the parent before returning the
        /// same instance.
        /// </summary>
        private ICubeDimCustom CreateCustomDimensionActionItemOnMeasureGroup(MeasureGroupObject parent, DimensionObject existingDim)
        {
            var cubeDimActionItemObjectCustom = new CubeDimensionObjectCustom(parent, existingDim);
            parent.AddCustomCubeDimension(cubeDimActionItemObjectCustom);
            return cubeDimActionItemObjectCustom;
        }

        /// <summary>
        /// Acts only in MultiDim mode; in other modes, or without both selections, nothing is
        /// added. The new item is placed directly in the group's many-to-many list, and nothing is
        /// returned.
        /// </summary>
        public void CreateManyToManyDimensionActionItemOnMeasureGroup()
        {
            if (SelectedDimensionObject != null && SelectedMeasureGroupObject != null)
            {
                if (_instanceTargetMode == InstanceTargetMode.Analysis_MultiDim)
                    (SelectedMeasureGroupObject as MeasureGroupObject).DimensionActionItemsManyToMany.Add(new CubeDimensionObjectManyToMany(SelectedMeasureGroupObject as MeasureGroupObject, SelectedDimensionObject as DimensionObject));
            }
        }

        /// <summary>
        /// Tabular counterpart of the multidimensional creator: it builds the custom dimension,
        /// registers it on the parent and returns it.
        /// </summary>
        private ICubeDimCustom CreateCustomCubeDimensionOnTabularMeasureGroup(TabularMeasureGroupObject parent, TabularDimensionObject existingDim)
        {
            var cubeDimCustom = new CubeDimensionCustom(parent, existingDim);
            parent.AddCustomCubeDimension(cubeDimCustom);
            return cubeDimCustom;
        }
    }
}
