using RenveRex.Model.UI;

namespace RenveRex.Model.Interface.Wizard
{
    /// <summary>
    /// A page of the Power BI process-flow wizard; the wizard imports every export of this type.
    /// </summary>
    public interface IPbiProcessFlowWizardView : IWizardView
    {
    }
}
