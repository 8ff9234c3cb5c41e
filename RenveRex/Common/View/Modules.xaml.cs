/*
 * Code-behind for a WPF user control that does nothing beyond loading its XAML.
 */
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    public partial class Modules : UserControl
    {
        public Modules()
        {
            InitializeComponent();
        }
    }
}
