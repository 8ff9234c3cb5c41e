/*
 * Fills the attributes step for a multidimensional dimension: the managed dimension is read as a
 * DimensionObject, and its regular attributes followed by its custom attributes make up the list.
 */
using RenveRex.Common.ViewModel.DimensionWizard.Core;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.Collections.Generic;

namespace RenveRex.Common.ViewModel.DimensionWizard
{
    /// <summary>
    /// Attributes step of a multidimensional instance: the dimension's own and custom attributes.
    /// </summary>
    [ViewExport(typeof(EditDimensionAttributesViewModel))]
    public class EditDimensionAttributesViewModel : EditDimensionAttributesViewModelCore, IDimensionWizardViewModel, IDimensionWizardViewModelCore, IWizardViewModel, IViewModel
    {
        /// <summary>
        /// Null when no dimension is managed or it is not a DimensionObject; the reload then yields
        /// an empty list.
        /// </summary>
        public DimensionObject SelectedDimensionObject => Parent?.DimensionObjectManaging as DimensionObject;

        protected override void ReloadDimensionAttributes()
        {
            // A new list on every reload, so repeated reloads do not duplicate entries.
            _dimensionAttributes = new List<INamedObject>();
            if (SelectedDimensionObject?.DimensionAttributes != null) _dimensionAttributes.AddRange(SelectedDimensionObject.DimensionAttributes);
            if (SelectedDimensionObject?.CustomDimensionAttributes != null) _dimensionAttributes.AddRange(SelectedDimensionObject.CustomDimensionAttributes);
            OnPropertyChanged(nameof(DimensionAttributes));
        }
    }
}
