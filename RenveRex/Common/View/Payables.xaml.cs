/*
 * WPF user control whose constructor only loads its XAML-defined layout and adds no code of its
 * own.
 */
using RenveRex.Common.Controls;
using RenveRex.Common.ViewModel;
using RenveRex.Model.Entities;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for Payables.xaml
    /// </summary>
    public partial class Payables : UserControl
    {
        public Payables()
        {
            // Any later constructor code that touches named elements must follow this call.
            InitializeComponent();
        }
    }
}
