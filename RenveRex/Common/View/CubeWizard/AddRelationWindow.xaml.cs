/*
 * Dialog code-behind for adding a table to relations. The items source and the selected stage
 * table pass untyped to the view model. Confirming calls AddTableToRelations before closing with a
 * true result, and cancel closes with false.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using System.Windows;

namespace RenveRex.Common.View.CubeWizard
{
    public partial class AddRelationWindow : Window
    {
        public AddRelationViewModel ViewModel { get { return DataContext as AddRelationViewModel; } }

        public AddRelationWindow(object tablesItemsSource, object selectedStageTable, Window owner = null)
        {
            InitializeComponent();
            DataContext = new AddRelationViewModel(tablesItemsSource, selectedStageTable);
            if (owner != null)
                Owner = owner;
        }

        private void AddRelationButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.AddTableToRelations();
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
