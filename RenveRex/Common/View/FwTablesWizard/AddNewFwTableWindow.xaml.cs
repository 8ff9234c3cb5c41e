/*
 * Dialog for a new framework table of a data source; unlike the other dialogs it takes no owner,
 * and Add only sets a true result.
 */
using RenveRex.Common.ViewModel.FwTablesWizard;
using RenveRex.Model;
using System.Windows;

namespace RenveRex.Common.View.FwTablesWizard
{
    /// <summary>
    /// Interaction logic for AddNewFwTableWindow.xaml
    /// </summary>
    public partial class AddNewFwTableWindow : Window
    {
        public AddNewFwTableViewModel ViewModel => DataContext as AddNewFwTableViewModel;

        public AddNewFwTableWindow(DataSource4Customization dataSource)
        {
            InitializeComponent();
            DataContext = new AddNewFwTableViewModel(dataSource);
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
