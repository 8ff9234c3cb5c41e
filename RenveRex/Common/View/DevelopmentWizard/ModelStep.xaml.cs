using RenveRex.Common.Controls.TreeListView.Tree;
using RenveRex.Common.HelpClasses;
using RenveRex.Common.ViewModel.DevelopmentWizard;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Model.UI.TreeView;
using RenveRex.Module.Classes;
using RenveRex.Utility;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace RenveRex.Common.View.DevelopmentWizard
{
    /// <summary>
    /// Interaction logic for ModelStep.xaml
    /// </summary>
    [Export(typeof(IDevelopmentWizardView))]
    public partial class ModelStep : UserControl, IDevelopmentWizardView
    {
        /// <summary>
        /// MEF hands in the view model locator when it composes the step, which gives the step its view model.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.DevelopmentWizard.ModelStepViewModel>(); } }

        public ModelStep()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when the DataContext is not an IWizardViewModel, so callers must check before use.
        /// </summary>
        public IWizardViewModel ViewModel
        {
            get
            {
                return DataContext as IWizardViewModel;
            }
        }

        /// <summary>
        /// The tree row the user picks becomes the step's selected node.
        /// </summary>
        private void Tree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = DataContext as ModelStepViewModel;
            if (viewModel != null)
                viewModel.ItemSelectedCommand.Execute(_tree1.SelectedItem as TreeNode);
        }

        /// <summary>
        /// Shared by both name templates; a double click puts the bound tree node into edit mode so
        /// it can be renamed.
        /// </summary>
        private void Block_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                // Tag carries the bound data item, set by the templates through Tag="{Binding}".
                var tb = sender as TextBlock;

                // Items that are not TreeListViewNode are ignored, so a double click on them does
                // nothing.
                if (tb.Tag is TreeListViewNode)
                {
                    (tb.Tag as TreeListViewNode).IsInEditMode = true;
                }
            }
        }
    }
}
