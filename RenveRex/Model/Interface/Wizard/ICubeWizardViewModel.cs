/*
 * Cube wizard steps extend IWizardViewModel with a main-window back-link and Reset.
 */
using RenveRex.Model.UI;
using RenveRex.Common.ViewModel.Wizard;

namespace RenveRex.Model.Interface.Wizard
{
    public interface ICubeWizardViewModel : IWizardViewModel
    {
        CubeWizardMainWindowViewModel Parent { get; set; }

        void Reset();
    }
}
