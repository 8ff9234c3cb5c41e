/*
 * Code-behind for a dimension wizard view that selects fields across multiple tables; it only
 * loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.DimensionWizard
{
    /// <summary>
    /// Interaction logic for SelectDimensionFieldsMultipleTablesView.xaml
    /// </summary>
    public partial class SelectDimensionFieldsMultipleTablesView : UserControl
    {
        public SelectDimensionFieldsMultipleTablesView()
        {
            InitializeComponent();
        }
    }
}
