/*
 * Code-behind for one cube wizard step, exported through MEF as an ICubeWizardView, whose
 * DataContext is set to a ManageCubeViewModel when the imported locator is assigned. The button
 * handlers cast ViewModel to ManageCubeViewModelCore or ManageCubeViewModel and call one method on
 * it. The add and edit handlers for cubes, calculated members and distinct count measure groups
 * then scroll the grid to its selected row. Typing in the MDX measure filter is debounced before
 * the view model filters. OnSelected moves and relabels the generate button according to the
 * instance target mode.
 */
using RenveRex.Common.Controls.TreeListView.Tree;
using RenveRex.Common.HelpClasses;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI.TreeView;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace RenveRex.Common.View.CubeWizard
{
    [Export(typeof(ICubeWizardView))]
    /// <summary>
    /// Interaction logic for ManageCubeView.xaml
    /// </summary>
    public partial class ManageCubeView : UserControl, ICubeWizardView
    {
        /// <summary>
        /// Cube wizard view
        /// </summary>
        public Model.UI.IWizardViewModel ViewModel
        {
            // Returns null while DataContext is not an IWizardViewModel, for example before the
            // locator import has run; the handlers below assume it is set.
            get { return DataContext as Model.UI.IWizardViewModel; }
        }


        /// <summary>
        /// Created on the first keystroke and then reused, so each later keystroke restarts the
        /// same pending action instead of queuing another filter run.
        /// </summary>
        private DeferredAction _deferredActionMdx;
        /// <summary>
        /// Quiet period after the last keystroke before the filter is applied.
        /// </summary>
        private readonly TimeSpan _searchDelay = TimeSpan.FromMilliseconds(400);
        /// <summary>
        /// MEF hands in the view model locator when it composes the step; the step starts on its
        /// view model, which the wizard's SetStartup reads and swaps for the instance's mode.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.CubeWizard.ManageCubeViewModel>(); } }


        /// <summary>
        /// Constructor
        /// </summary>
        public ManageCubeView()
        {
            InitializeComponent();
        }

        //-------------------------- HELP METHODS
        /// <summary>
        /// Block double click - shows edit mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Block_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click acts; a single click leaves the node as it is.
            if (e.ClickCount == 2)
            {
                TextBlock t = sender as TextBlock;
                // Tag carries the bound tree node; any other Tag value is ignored.
                if (t.Tag is TreeListViewNode)
                {
                    (t.Tag as TreeListViewNode).IsInEditMode = true;
                }
            }
        }

        //-------------------------- BUTTON CLICK METHODS
        private void Button_NewCube_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as ViewModel.CubeWizard.Core.ManageCubeViewModelCore).OnAddNewCubeCommand();
            // If a row is selected after the add, it is brought into view in the cubes grid.
            if (this.CubesDataGrid.SelectedItem != null) this.CubesDataGrid.ScrollIntoView(this.CubesDataGrid.SelectedItem);
        }

        private void CubeTranslationsButton_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as ViewModel.CubeWizard.Core.ManageCubeViewModelCore).ShowCubeTranslations();
        }

        private void MeasureGroupTranslationsButton_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as ViewModel.CubeWizard.Core.ManageCubeViewModelCore).ShowMeasureGroupTranslations();
        }

        private void Button_AddCalculatedMember_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as ViewModel.CubeWizard.ManageCubeViewModel).AddNewMdxCalculatedMeasure();
            // Same scrolling as for new cubes, applied to the calculations grid.
            if (this.CalculationsDataGrid.SelectedItem != null) this.CalculationsDataGrid.ScrollIntoView(this.CalculationsDataGrid.SelectedItem);
        }

        private void Button_EditCalculatedMember_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as ViewModel.CubeWizard.ManageCubeViewModel).EditMdxCalculatedMeasure();
        }

        private void MdxCalcMeasuresTranslations_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as ViewModel.CubeWizard.ManageCubeViewModel).ShowMdxCalculatedMeasureTranslations();
        }

        private void MdxMeasuresFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Built lazily so that the view model is only reached once the user actually types.
            if (_deferredActionMdx == null)
                _deferredActionMdx = DeferredAction.Create(() => ApplyMdxFilterCriteria());

            // Typing "abc" quickly defers the action three times, so ApplyMdxFilterCriteria runs
            // once, 400 ms after "c".
            _deferredActionMdx.Defer(_searchDelay);
        }

        private void ApplyMdxFilterCriteria()
        {
            // The text is lowercased with invariant culture before it reaches the view model, so
            // "ABC" and "abc" filter the same way.
            string filterText = this.MdxMeasuresFilterText.Text.ToLowerInvariant();

            (ViewModel as ViewModel.CubeWizard.ManageCubeViewModel).FilterMdxMeasures(filterText);
        }

        private void Button_AddDistinctCountMeasureGroup_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as ViewModel.CubeWizard.ManageCubeViewModel).AddNewDistinctCountMeasureGroup();
        }

        private void Button_EditDistinctCountMeasureGroup_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as ViewModel.CubeWizard.ManageCubeViewModel).EditDistinctCountMeasureGroup();
            // Scrolls to the selected distinct count measure group after the edit, if a row is
            // selected.
            if (this.DistinctCountMeasureGroupDataGrid.SelectedItem != null) this.DistinctCountMeasureGroupDataGrid.ScrollIntoView(this.DistinctCountMeasureGroupDataGrid.SelectedItem);
        }

        private void DistinctCountMeasureGroupTranslations_Click(object sender, RoutedEventArgs e)
        {
            (ViewModel as ViewModel.CubeWizard.ManageCubeViewModel).ShowDistinctCountMeasureGroupTranslations();
        }

        /// <summary>
        /// Handle position and caption of generation buttons
        /// </summary>
        public void OnSelected()
        {
            // In Dwh mode the button sits at row 0, column 3 and reads "Generate". In any other
            // mode it moves to row 1 of the same column and reads "Gener. All". Only the row and
            // caption differ.
            if ((ViewModel as ViewModel.CubeWizard.Core.ManageCubeViewModelCore).CurrentInstanceTargetMode == InstanceTargetMode.Dwh)
            {
                Button_GenerateAllCubeScripts.SetValue(Grid.RowProperty, 0);
                Button_GenerateAllCubeScripts.SetValue(Grid.ColumnProperty, 3);
                Button_GenerateAllCubeScripts.Content = "Generate";
            }
            else
            {
                Button_GenerateAllCubeScripts.SetValue(Grid.RowProperty, 1);
                Button_GenerateAllCubeScripts.SetValue(Grid.ColumnProperty, 3);
                Button_GenerateAllCubeScripts.Content = "Gener. All";
            }
        }
    }
}
