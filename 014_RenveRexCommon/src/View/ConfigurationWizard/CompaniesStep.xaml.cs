using System.ComponentModel.Composition;
using System.Windows.Controls;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Common.ViewModel;
using RenveRex.Model.UI;

namespace RenveRex.Common.View.ConfigurationWizard
{
    [Export(typeof(IInstanceWizardView))]
    public partial class CompaniesStep : UserControl, IInstanceWizardView
    {
        public CompaniesStep()
        {
            InitializeComponent();
            Loaded += CompaniesStep_Loaded;
        }

        private void CompaniesStep_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        public IWizardViewModel ViewModel
        {
            get 
            {
                // Reading ViewModel also resets the duplicate button's visibility: it is shown
                // only when the upper-cased licence key matches. Throws unless DataContext is a
                // CompaniesViewViewModel with Instance and LicenseKey set.
                this.duplicateToAllCompanies.Visibility = (DataContext as CompaniesViewViewModel).Instance.LicenseKey.ToUpper() == "ASDF-LKJH-ASDF-LKJA" ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                return DataContext as IWizardViewModel; 
            }
        }    
    }
}
