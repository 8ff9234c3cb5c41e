/*
 * Code-behind for a WPF user control; its constructor only builds the XAML content.
 */
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    public partial class Datawarehouse : UserControl
    {
        public Datawarehouse()
        {
            InitializeComponent();
        }
    }
}
