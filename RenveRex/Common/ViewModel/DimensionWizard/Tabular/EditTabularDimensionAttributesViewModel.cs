/*
 * Fills the attributes step for a tabular dimension by reading the managed dimension as a
 * TabularDimensionObject and listing its base, custom and calculated attributes, in that order.
 */
using RenveRex.Common.ViewModel.DimensionWizard.Core;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.Collections.Generic;

namespace RenveRex.Common.ViewModel.DimensionWizard.Tabular
{
    /// <summary>
    /// Attributes step of a tabular instance: the dimension's base, custom and calculated attributes.
    /// </summary>
    [ViewExport(typeof(EditTabularDimensionAttributesViewModel))]
    public class EditTabularDimensionAttributesViewModel : EditDimensionAttributesViewModelCore, ITabularDimensionWizardViewModel, IDimensionWizardViewModelCore, IWizardViewModel, IViewModel
    {
        /// <summary>
        /// Null when nothing is managed or the dimension is not tabular.
        /// </summary>
        public TabularDimensionObject SelectedDimensionObject => Parent?.DimensionObjectManaging as TabularDimensionObject;

        protected override void ReloadDimensionAttributes()
        {
            _dimensionAttributes = new List<INamedObject>();
            // Each null collection is skipped, so the list may end up empty but is not null.
            if (SelectedDimensionObject?.BaseAttributes != null) _dimensionAttributes.AddRange(SelectedDimensionObject.BaseAttributes);
            if (SelectedDimensionObject?.CustomAttributes != null) _dimensionAttributes.AddRange(SelectedDimensionObject.CustomAttributes);
            if (SelectedDimensionObject?.CalculatedAttributes != null) _dimensionAttributes.AddRange(SelectedDimensionObject.CalculatedAttributes);
            // The list is replaced rather than changed in place, so this notification is what
            // makes the view show the new attributes.
            OnPropertyChanged(nameof(DimensionAttributes));
        }
    }
}
