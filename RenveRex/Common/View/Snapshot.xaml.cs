/*
 * Code-behind for a WPF user control that only initializes its XAML-defined content.
 */
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    public partial class Snapshot : UserControl
    {
        public Snapshot()
        {
            InitializeComponent();
        }
    }
}
