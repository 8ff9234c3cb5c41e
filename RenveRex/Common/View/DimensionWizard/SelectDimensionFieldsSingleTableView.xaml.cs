/*
 * Code-behind for the single-table field selection view; it loads its XAML and has an empty filter
 * handler.
 */
using RenveRex.Model.UI;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.DimensionWizard
{
    /// <summary>
    /// Interaction logic for SelectDimensionFieldsSingleTableView.xaml
    /// </summary>
    public partial class SelectDimensionFieldsSingleTableView : UserControl
    {
        public SelectDimensionFieldsSingleTableView()
        {
            InitializeComponent();
        }

        private void FieldsFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void SelectedTablesListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops it from reaching ancestors, so no enclosing scroll
            // viewer scrolls to bring the item into view.
            e.Handled = true;
        }
    }
}
