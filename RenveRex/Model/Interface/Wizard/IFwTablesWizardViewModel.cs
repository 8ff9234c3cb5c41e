/*
 * Extends the IWizardViewModel contract with a Reset method for this wizard's view model.
 */
using RenveRex.Model.UI;

namespace RenveRex.Model.Interface.Wizard
{
    public interface IFwTablesWizardViewModel : IWizardViewModel
    {
        void Reset();
    }
}
