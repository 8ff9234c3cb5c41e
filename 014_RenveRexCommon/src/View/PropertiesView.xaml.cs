using RenveRex.Common.Controls.TreeListView.Tree;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for PropertiesView.xaml
    /// </summary>
    public partial class PropertiesView : UserControl
    {

        public PropertiesView()
        {
            // Until this runs, _tree and tab1 to tab13 are null.
            this.InitializeComponent();
        }
    }
}
