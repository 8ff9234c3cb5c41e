/*
 * Dialog whose view model wraps the given source table; changes of the show-only-selected option
 * and unticked columns are passed to it, and OK only sets a true result.
 */
using RenveRex.Common.ViewModel.DimensionWizard;
using System.Windows;

namespace RenveRex.Common.View.DimensionWizard
{
    /// <summary>
    /// Picks the primary-key columns of a framework table; the caller writes them after a true result.
    /// </summary>
    public partial class EditCustomTablePkColumnsView : Window
    {
        public EditCustomTablePkColumnsViewModel ViewModel { get { return DataContext as EditCustomTablePkColumnsViewModel; } }

        public EditCustomTablePkColumnsView(object sourceTable, Window owner = null)
        {
            InitializeComponent();
            DataContext = new EditCustomTablePkColumnsViewModel(sourceTable);
            if (owner != null)
                Owner = owner;
        }

        /// <summary>
        /// SourceUpdated is raised after the binding has written the new value to its source, so
        /// the view model reads the flag already changed.
        /// </summary>
        private void ShowOnlySelected_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            ViewModel.OnShowOnlySelectedSourceUpdated();
        }

        private void Column_Unchecked(object sender, RoutedEventArgs e)
        {
            ViewModel.ColumnUnchecked();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
