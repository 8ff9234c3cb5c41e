/*
 * Dialog where columns of two SQL tables are paired for a custom dimension; the window builds its
 * own TablesColumnsSetupWindowViewModel from both tables and the dimension. When a combo box gains
 * focus in a row whose two columns are both chosen, the view model adds standard conditions and
 * then a new columns row. The OK button commits through OKCommand and closes, while the close
 * button closes without committing.
 */
using RenveRex.Model.General.DevelopmentWizard;
using RenveRex.Model.SqlObjects;
using RenveRex.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RenveRex.Common.View.DevelopmentWizard
{
    public partial class TablesColumnsSetupWindow : Window
    {
        public TablesColumnsSetupWindow(SqlTable table1, SqlTable table2, CustomDimension customdDimension)
        {
            InitializeComponent();
            DataContext = new ViewModel.DevelopmentWizard.TablesColumnsSetupWindowViewModel(table1, table2, customdDimension);
        }

        ViewModel.DevelopmentWizard.TablesColumnsSetupWindowViewModel ViewModel
        {
            get { return DataContext as ViewModel.DevelopmentWizard.TablesColumnsSetupWindowViewModel; }
        }

        /// <summary>
        /// This runs on every focus of a completed row, not just the first, and conditions are
        /// added before the new row.
        /// </summary>
        private void ComboBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is ComboBox)
            {
                var cb = sender as ComboBox;
                if (cb.DataContext is SqlColumnsRow)
                {
                    var scr = cb.DataContext as SqlColumnsRow;
                    if (scr.Table2SelectedColumn != null && scr.Table1SelectedColumn != null)
                    {
                        ViewModel.AddStandardConditions();
                        ViewModel.AddColumnsRow();
                    }
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.OKCommand();
            this.Close();
        }

        /// <summary>
        /// Lets the user drag the window by this grid.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void Button_CloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
