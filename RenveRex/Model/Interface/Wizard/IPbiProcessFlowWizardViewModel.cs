using RenveRex.Model.UI;

namespace RenveRex.Model.Interface.Wizard
{
    /// <summary>
    /// View model of a page of the Power BI process-flow wizard.
    /// </summary>
    public interface IPbiProcessFlowWizardViewModel : IWizardViewModel
    {
    }
}
