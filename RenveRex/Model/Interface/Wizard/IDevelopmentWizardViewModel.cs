/*
 * Development wizard steps extend IWizardViewModel with a settable DevelopmentModule, a Reset
 * method and a settable link to the main window view model.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Model.UI;
using RenveRex.Common.ViewModel.Wizard;

namespace RenveRex.Model.Interface.Wizard
{
    public interface IDevelopmentWizardViewModel : IWizardViewModel
    {
        DevelopmentModule DevelopmentModule { get; set; }

        void Reset();

        DevelopmentWizardMainWindowViewModel Parent { get; set; }
    }
}
