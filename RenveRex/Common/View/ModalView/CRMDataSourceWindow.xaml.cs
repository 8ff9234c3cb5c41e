/*
 * Modal dialog for adding or editing a CRM data source. The view model type chosen by the caller
 * selects the constructor, which sets the title and the confirm button's label.
 */
using System.Windows;
using RenveRex.Common.ViewModel.ModalViewModel;

namespace RenveRex.Common.View.ModalView
{
    public partial class CRMDataSourceWindow : Window
    {
        public CRMDataSourceWindow(Window owner, CrmDataSourceWindowViewModel viewModel)
        {
            InitializeComponent();
            Owner = owner;
            DataContext = viewModel;
            Title = "Add CRM Data Source";
            btnAddCrmDS.Content = "Add Data Source";        

        }
        public CRMDataSourceWindow(Window owner, EditCrmDataSourceWindowViewModel viewModel)
        {
            InitializeComponent();
            Owner = owner;
            DataContext = viewModel;
            Title = "Edit Data Source";
            btnAddCrmDS.Content = "Save";

        }

        /// <summary>
        /// Forwards each PasswordBox change to the edit view model's command, passing the box
        /// itself as the parameter.
        /// </summary>
        private void AdminPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (DataContext as EditCrmDataSourceWindowViewModel).CrmSynapseAdminPasswordChangedCommand.Execute(sender);
        }

        private void AddCrmDS_click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true makes ShowDialog return true to the caller.
            DialogResult = true;
            Close();
        }
    }
}
