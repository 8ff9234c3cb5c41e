/*
 * Code-behind for a dimension wizard view that selects multiple tables; it only loads its XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.DimensionWizard
{
    /// <summary>
    /// Interaction logic for SelectDimensionTablesMultipleTablesView.xaml
    /// </summary>
    public partial class SelectDimensionTablesMultipleTablesView : UserControl
    {
        public SelectDimensionTablesMultipleTablesView()
        {
            InitializeComponent();
        }
    }
}
