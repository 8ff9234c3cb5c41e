/*
 * WPF user control code-behind that adds no logic beyond loading its XAML layout.
 */
using RenveRex.Common.Controls;
using RenveRex.Common.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for Date.xaml
    /// </summary>
    public partial class Date : UserControl
    {
        public Date()
        {
            // Must run first in the constructor so the markup's elements exist.
            InitializeComponent();
        }
    }
}
