/*
 * Partitions wizard view model that adds a Reset call to IWizardViewModel.
 */
namespace RenveRex.Model.Interface.Wizard
{
    public interface IPartitionsWizardViewModel: UI.IWizardViewModel
    {
        void Reset();
    }
}
