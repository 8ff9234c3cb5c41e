using RenveRex.Common.ViewModel.Wizard;

namespace RenveRex.Common.ViewModel.BaseClasses
{
    /// <summary>
    /// Base for framework-tables wizard steps.
    /// </summary>
    public class FwTablesWizardStepViewModelBase : WizardStepViewModelBase<FwTablesWizardMainWindowViewModel>
    {
    }
}
