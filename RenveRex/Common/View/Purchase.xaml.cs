/*
 * Code-behind for a WPF user control whose layout and content are declared in its XAML file.
 */
using RenveRex.Common.ViewModel;
using RenveRex.Model.Entities;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for Purchase.xaml
    /// </summary>
    public partial class Purchase : UserControl
    {
        public Purchase()
        {
            // Creates the elements declared in the XAML and assigns them to this control.
            InitializeComponent();
        }
    }
}
