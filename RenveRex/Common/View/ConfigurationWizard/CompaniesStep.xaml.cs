using System.ComponentModel.Composition;
using System.Windows.Controls;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Common.ViewModel;
using RenveRex.Model;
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

        /// <summary>
        /// Outside the instance wizard (in the companies view) ViewModel is not read, so the
        /// duplicate button's visibility is set here from the licence key.
        /// </summary>
        private void CompaniesStep_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((DataContext as CompaniesViewViewModel)?.Instance?.LicenseKey != null)
                SetDuplicateButtonVisibility();
        }

        /// <summary>
        /// The company picked in the tree is the one whose dimensions are shown and edited.
        /// </summary>
        private void Tree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as CompaniesStepViewModel)?.ItemSelectedCommand.Execute(_tree.SelectedItem);
        }

        /// <summary>
        /// A dimension row whose company dimension or global dimension was picked is mapped again;
        /// the selection a row's combo box takes as it loads is not a change.
        /// </summary>
        private void FinancialDimension_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox.IsLoaded)
                (DataContext as CompaniesStepViewModel)?.FinancialDimChangedCommand.Execute(comboBox.DataContext as CompanyObject);
        }

        public IWizardViewModel ViewModel
        {
            get 
            {
                // Reading ViewModel also resets the duplicate button's visibility. Throws unless
                // DataContext is a CompaniesViewViewModel with Instance and LicenseKey set.
                SetDuplicateButtonVisibility();
                return DataContext as IWizardViewModel; 
            }
        }    

        /// <summary>
        /// The duplicate button is shown only when the upper-cased licence key matches.
        /// </summary>
        private void SetDuplicateButtonVisibility()
        {
            this.duplicateToAllCompanies.Visibility = (DataContext as CompaniesViewViewModel).Instance.LicenseKey.ToUpper() == "ASDF-LKJH-ASDF-LKJA" ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }
}
