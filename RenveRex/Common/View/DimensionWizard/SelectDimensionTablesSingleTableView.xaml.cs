/*
 * Code-behind for the single-table table selection view; a change in the join type selection runs
 * the view model's JoinTypeChangedCommand.
 */
using System.Windows.Controls;

namespace RenveRex.Common.View.DimensionWizard
{
    /// <summary>
    /// Interaction logic for SelectDimensionTablesSingleTableView.xaml
    /// </summary>
    public partial class SelectDimensionTablesSingleTableView : UserControl
    {
        public SelectDimensionTablesSingleTableView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing when DataContext is not a SelectDimensionTablesSingleTableViewModelCore.
        /// </summary>
        private void JoinType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as RenveRex.Common.ViewModel.DimensionWizard.Core.SelectDimensionTablesSingleTableViewModelCore)?.JoinTypeChangedCommand.Execute();
        }
    }
}
