/*
 * Backs a dialog that builds one new custom attribute for a dimension and then adds it to that
 * dimension. The constructor picks the attribute kind from the dimension type: a regular-usage
 * DimensionAttributeObject for a DimensionObject, or a CustomAttributeObject for a
 * TabularDimensionObject. Each name edit should call CustomAttributeNameChanged, which refreshes
 * the default column name and re-evaluates IsAddButtonEnabled. AddCustomAttributeToDimension then
 * initializes languages from the dimension and attaches the attribute.
 */
using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using RenveRex.Utility;

namespace RenveRex.Common.ViewModel.DimensionWizard
{
    public class AddCustomAttributeViewModel : ViewModelBase<AddCustomAttributeViewModel>
    {
        public IDimensionObject SelectedDimensionObject { get; set; }

        public IDimAtt SelectedCustomAttribute { get; set; }

        public bool IsAddButtonEnabled
        {
            // Add is enabled only once an attribute exists and its name state is OK.
            get { return ((SelectedCustomAttribute != null) && ((SelectedCustomAttribute as IWizValidator).NameState == CustomizationObjectState.OK)); }
        }

        public AddCustomAttributeViewModel(DimensionObject dimensionObject)
        {
            SelectedDimensionObject = dimensionObject;
            SelectedCustomAttribute = new DimensionAttributeObject(dimensionObject, Microsoft.AnalysisServices.AttributeUsage.Regular);
        }

        public AddCustomAttributeViewModel(TabularDimensionObject dimensionObject)
        {
            SelectedDimensionObject = dimensionObject;
            SelectedCustomAttribute = new CustomAttributeObject(dimensionObject, true);
        }

        public void CustomAttributeNameChanged()
        {
            // The default column name is recomputed from the new name before the button state is
            // read again.
            SelectedCustomAttribute.SetDefaultDwhColumnName();
            RefreshButtonProperties();
        }

        private void RefreshButtonProperties()
        {
            OnPropertyChanged(nameof(IsAddButtonEnabled));
        }

        public void AddCustomAttributeToDimension()
        {
            if (SelectedDimensionObject != null)
            {
                // Languages come from the dimension before the attribute is attached. Without a
                // dimension, the method does nothing.
                SelectedCustomAttribute.InitializeLanguagesFromParentComponentObject(SelectedDimensionObject);
                SelectedDimensionObject.AddCustomDimensionAttributeObject(SelectedCustomAttribute);
            }
        }
    }
}
