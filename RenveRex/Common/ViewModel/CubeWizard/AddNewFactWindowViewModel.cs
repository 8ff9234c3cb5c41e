/*
 * A view model for a dialog that creates a new measure group and adds it to a cube. The
 * constructor picks a tabular or a multidimensional measure group object from the target mode. The
 * add button's enabled state comes from the new object's name validation. AddFactObject lets the
 * parent cube accept or reject the object before adding it.
 */
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using RenveRex.Utility;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class AddNewFactWindowViewModel : ViewModelBase<AddNewFactWindowViewModel>
    {
        // Properties
        public IMeasureGroupObject NewMeasureGroupObject { get; set; }

        public ICubeObject ParentCubeObject { get; private set; }

        /// <summary>
        /// True only while the new object's name state is OK; views learn of changes only through
        /// RefreshButtonProperties.
        /// </summary>
        public virtual bool IsAddButtonEnabled
        {
            get { return ((IWizValidator)NewMeasureGroupObject).NameState == CustomizationObjectState.OK; }
        }

        public AddNewFactWindowViewModel(object parentObject, Model.InstanceTargetMode instanceTargetMode)
        {
            // The `as` cast leaves ParentCubeObject null when the parent is not an ICubeObject.
            ParentCubeObject=parentObject as ICubeObject;

            
            // Both tabular and PBI XMLA endpoint modes get a TabularMeasureGroupObject; every
            // other mode gets a MeasureGroupObject marked as a custom fact.
            if (instanceTargetMode == Model.InstanceTargetMode.Analysis_Tabular ||instanceTargetMode== Model.InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                NewMeasureGroupObject = new TabularMeasureGroupObject(parentObject as TabularCubeObject);
            else
                NewMeasureGroupObject = new MeasureGroupObject(parentObject as CubeObject, CustomizationType.CustomFact);

            // Raised once here so a bound button starts in the right enabled state.
            RefreshButtonProperties();
            
        }

        internal void RefreshButtonProperties()
        {
            OnPropertyChanged("IsAddButtonEnabled");
        }

        /// <summary>
        /// Returns false and leaves the cube unchanged when CanAddMeasureGroupObject rejects the
        /// new object.
        /// </summary>
        public virtual bool AddFactObject()
        {
            if (ParentCubeObject.CanAddMeasureGroupObject(NewMeasureGroupObject))
            {
                ParentCubeObject.AddMeasureGroupObject(NewMeasureGroupObject);
                return true;
            }
            return false;
        }

    }
}
