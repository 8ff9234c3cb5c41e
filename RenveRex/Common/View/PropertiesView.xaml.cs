using RenveRex.Common.Controls.TreeListView.Tree;
using RenveRex.Common.ViewModel;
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

        /// <summary>
        /// The menu entry picked in the tree chooses the settings page shown.
        /// </summary>
        private void Tree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PropertiesViewModel viewModel = DataContext as PropertiesViewModel;
            if (viewModel != null)
                viewModel.SelectionChanged(_tree.SelectedItem);
        }
    }
}
