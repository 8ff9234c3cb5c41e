/*
 * A wizard step view exported through MEF as an IInstanceWizardView; it exposes its DataContext as
 * the view model and opens clicked links outside the app.
 */
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;

namespace RenveRex.Common.View.ConfigurationWizard
{
    [Export(typeof(IInstanceWizardView))]
    public partial class CongratulationsStep : UserControl, IInstanceWizardView
    {
        public CongratulationsStep()
        {
            InitializeComponent();
        }

        public IWizardViewModel ViewModel
        {
            // Null when DataContext is unset or isn't an IWizardViewModel.
            get { return DataContext as IWizardViewModel; }
        }
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link's URI is passed as a string to Process.Start.
            Process.Start(e.Uri.ToString());
        }

    }
}
