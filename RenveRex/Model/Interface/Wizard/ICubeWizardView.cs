/*
 * Cube wizard view with a selection callback and a settable untyped DataContext.
 */
using System.Windows.Controls;

namespace RenveRex.Model.Interface.Wizard
{
    public interface ICubeWizardView: UI.IWizardView
    {
        void OnSelected();
        object DataContext { get; set; }
    }
}
