/*
 * Code-behind for a WPF user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    public partial class Analysis : UserControl
    {
        public Analysis()
        {
            InitializeComponent();
        }
    }
}
