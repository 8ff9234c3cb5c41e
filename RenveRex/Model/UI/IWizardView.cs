/*
 * Wizard view contract exposing its IWizardViewModel as read-only.
 */
namespace RenveRex.Model.UI
{
    public interface IWizardView
    {
        IWizardViewModel ViewModel { get; }
    }
}
