/*
 * Code-behind for a WPF user control whose constructor just loads its XAML.
 */
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    public partial class Configuration : UserControl
    {
        public Configuration()
        {
            InitializeComponent();
        }
    }
}
