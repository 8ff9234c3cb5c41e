using RenveRex.Model.UI;

namespace RenveRex.Model.Interface.Wizard
{
    /// <summary>
    /// View model of a page of the instance wizard.
    /// </summary>
    public interface IInstanceWizardViewModel : IWizardViewModel
    {
    }
}
