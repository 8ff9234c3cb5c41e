/*
 * Shows a modal dialog that edits a column SQL expression through a view model seeded with the
 * existing expression. OK and Cancel only set DialogResult, which closes the window, and the
 * caller reads the edited value through ViewModel afterwards.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using System.Windows;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Interaction logic for ColumnSqlExpressionWindow.xaml
    /// </summary>
    public partial class ColumnSqlExpressionWindow : Window
    {
        public ColumnSqlExpressionViewModel ViewModel
        {
            // Returns null if DataContext holds anything other than this view model.
            get { return DataContext as ColumnSqlExpressionViewModel; }
        }

        public ColumnSqlExpressionWindow(string existingSqlExpression, Window owner = null)
        {
            InitializeComponent();

            DataContext = new ColumnSqlExpressionViewModel(existingSqlExpression);

            if (owner != null)
                Owner = owner;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
