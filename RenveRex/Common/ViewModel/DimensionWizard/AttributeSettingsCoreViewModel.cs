/*
 * Base view model for attribute settings: by default settings cannot be applied and applying does
 * nothing, and virtual members let subclasses change both.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Utility;

namespace RenveRex.Common.ViewModel.DimensionWizard
{
    public class AttributeSettingsCoreViewModel : ViewModelBase<AttributeSettingsCoreViewModel>
    {
        public virtual bool CanApplySettings
        {
            get
            {
                return false;
            }
        }
        public virtual void ApplySettings()
        {
        }
    }
}
