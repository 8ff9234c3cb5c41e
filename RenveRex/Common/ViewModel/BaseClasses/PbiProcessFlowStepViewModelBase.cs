using RenveRex.Common.ViewModel.Wizard;

namespace RenveRex.Common.ViewModel.BaseClasses
{
    /// <summary>
    /// Base for Power BI process flow wizard steps.
    /// </summary>
    public class PbiProcessFlowStepViewModelBase : WizardStepViewModelBase<PbiProcessFlowMainWindowViewModel>
    {
    }
}
