/*
 * Modal dialog for creating or editing a datamart data source. The owner-only constructor starts
 * an empty view model, and the other constructor wraps an existing PbiDatamartDataSource. The
 * caller reads the result through ViewModel once the dialog closes. The buttons only set
 * DialogResult, and the password box is the one field copied into the view model by hand.
 */
using RenveRex.Common.ViewModel.PbiDatamart;
using RenveRex.Model.General.PBI;
using System.Windows;

namespace RenveRex.Common.View.PbiDatamart
{
    /// <summary>
    /// Interaction logic for AddOrEditPbiDatamartSourceWindow.xaml
    /// </summary>
    public partial class AddOrEditPbiDatamartSourceWindow : Window
    {
        /// <summary>
        /// Null when DataContext holds any other type.
        /// </summary>
        public AddOrEditPbiDatamartSourceViewModel ViewModel => DataContext as AddOrEditPbiDatamartSourceViewModel;

        public AddOrEditPbiDatamartSourceWindow(Window owner)
        {
            InitializeComponent();
            this.Owner = owner;
            DataContext = new AddOrEditPbiDatamartSourceViewModel();
        }

        public AddOrEditPbiDatamartSourceWindow(PbiDatamartDataSource pbiDmDataSource, Window owner)
        {
            InitializeComponent();
            this.Owner = owner;
            DataContext = new AddOrEditPbiDatamartSourceViewModel(pbiDmDataSource);
        }

        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password is not a dependency property and cannot be bound, so each
            // change is copied into the credentials here. A null Source, data source or
            // Credentials along the chain throws.
            ViewModel.Source.PbiDatamartDatabaseDataSource.Credentials.Password = ((System.Windows.Controls.PasswordBox)sender).Password;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {

            // Setting DialogResult closes a dialog opened with ShowDialog and makes that call
            // return true. On a window shown with Show it throws instead.
            this.DialogResult = true;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
