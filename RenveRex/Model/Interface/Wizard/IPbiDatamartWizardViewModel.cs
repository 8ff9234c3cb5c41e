using RenveRex.Model.UI;

namespace RenveRex.Model.Interface.Wizard
{
    /// <summary>
    /// View model of a page of the Power BI datamart wizard.
    /// </summary>
    public interface IPbiDatamartWizardViewModel : IWizardViewModel
    {
    }
}
