/*
 * Code-behind of a WPF user control whose visible content all comes from the accompanying XAML.
 */
using RenveRex.Common.ViewModel;
using RenveRex.Model.Entities;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for Inventory.xaml
    /// </summary>
    public partial class Inventory : UserControl
    {
        public Inventory()
        {
            // Parses the XAML tree and attaches it to this control.
            InitializeComponent();
        }
    }
}
