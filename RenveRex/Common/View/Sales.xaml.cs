/*
 * Code-behind of a WPF user control that only loads its XAML-declared content.
 */
using RenveRex.Common.ViewModel;
using RenveRex.Model.Entities;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for Sales.xaml
    /// </summary>
    public partial class Sales : UserControl
    {
        public Sales()
        {
            // Loads the markup into this instance before it is shown.
            InitializeComponent();
        }
    }
}
