/*
 * Cube wizard view model that adds a Reset call to IWizardViewModel.
 */
using System.Windows;
using RenveRex.Model.UI;

namespace RenveRex.Model.Interface.Wizard
{
    public interface ICubeWizardViewModelCore: IWizardViewModel
    {
        void Reset();
    }
}
