/*
 * Gives DataGrid columns, which sit outside the visual tree, the grid's DataContext. The static
 * constructor makes DataGridColumn an owner of the property and hooks DataContext changes on every
 * DataGrid; each change copies the new value onto that grid's columns.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.HelpClasses
{
    public class DataGridContextHelper
    {
        static DataGridContextHelper()
        {
            DependencyProperty dp = FrameworkElement.DataContextProperty.AddOwner(typeof(DataGridColumn));

            FrameworkElement.DataContextProperty.OverrideMetadata(
                typeof(DataGrid),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnDataContextChanged));
        }

        public static void OnDataContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataGrid g = d as DataGrid;

            if (g != null)
            {
                foreach (DataGridColumn col in g.Columns)
                {
                    col.SetValue(FrameworkElement.DataContextProperty, e.NewValue);
                }
            }
        }
    }
}
