/*
 * WPF user control code-behind with no logic beyond loading the controls described in its XAML
 * markup.
 */
using RenveRex.Common.Controls;
using RenveRex.Common.ViewModel;
using RenveRex.Model.Entities;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for Receivables.xaml
    /// </summary>
    public partial class Receivables : UserControl
    {
        public Receivables()
        {
            // Without this call the control would render empty.
            InitializeComponent();
        }
    }
}
