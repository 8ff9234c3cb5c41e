/*
 * Code-behind for the wizard step that edits dimensions and calculation groups. MEF exports it as
 * an IDimensionWizardView, and its imported locator setter puts a DimensionsViewModel into
 * DataContext. The button and check box handlers forward to the view model held in DataContext,
 * and the button handlers then scroll any selected row into view. Each of the two filter text
 * boxes owns a DeferredAction, created on first use, that runs the matching filter method with the
 * 400 ms search delay.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Common.ViewModel.DimensionWizard;
using RenveRex.Common.ViewModel.DimensionWizard.Core;
using RenveRex.Common.ViewModel.DimensionWizard.Tabular;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.DimensionWizard
{
    /// <summary>
    /// Interaction logic for DimensionsView.xaml
    /// </summary>
    [Export(typeof(IDimensionWizardView))]
    public partial class DimensionsView : UserControl, IDimensionWizardView
    {
        /// <summary>
        /// Separate deferred actions for the dimension filter box and the standard dimension filter
        /// box; each stays null until its box first changes.
        /// </summary>
        private DeferredAction deferredAction;
        private DeferredAction deferredActionStdDims;
        readonly TimeSpan searchDelay = TimeSpan.FromMilliseconds(400);

        /// <summary>
        /// View model of this wizard step.
        /// </summary>
        public IWizardViewModel ViewModel
        {
            // Null when DataContext does not implement IWizardViewModel.
            get { return this.DataContext as IWizardViewModel; }
        }

        /// <summary>

        /// The step starts on the multidimensional view model; the wizard's SetStartup swaps it for

        /// the instance's mode.

        /// </summary>

        [Import(typeof(RenveRex.Model.IViewModelLocator))]

        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.DimensionWizard.DimensionsViewModel>(); } }


        public DimensionsView()
        {
            InitializeComponent();
        }

        private void NewDimensionButton_Click(object sender, RoutedEventArgs e)
        {
            ((this.ViewModel as DimensionsViewModelCore)).CreateNewDimension();
            // Scroll only when a row is selected after the view model has created the dimension.
            if (DimensionsDataGrid.SelectedItem != null)
                DimensionsDataGrid.ScrollIntoView(DimensionsDataGrid.SelectedItem);
        }

        private void FieldsDimensionsText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (deferredAction == null)
            {
                // Created on the first keystroke and reused after that; later changes only call
                // Defer again with the same delay.
                deferredAction = DeferredAction.Create(() => ApplyDimensionsFilterCriteria());
            }

            deferredAction.Defer(searchDelay);
        }

        void ApplyDimensionsFilterCriteria()
        {
            (this.DataContext as DimensionsViewModelCore).FilterDimensions();
        }

        private void StdDimensionsText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (deferredActionStdDims == null)
            {
                deferredActionStdDims = DeferredAction.Create(() => ApplyStdDimensionFilterCriteria());
            }

            deferredActionStdDims.Defer(searchDelay);
        }

        /// <summary>
        /// Standard dimension filtering goes through DimensionsViewModel, not the core type that
        /// the other handlers cast to.
        /// </summary>
        void ApplyStdDimensionFilterCriteria()
        {
            (this.DataContext as DimensionsViewModel).FilterStdDimensions();
        }

        private void CheckBox_UpdateNow_Click(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as DimensionsViewModelCore).RefreshUpdateNowButton();
        }

        private void NewCalcGroupButton_Click(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as TabularDimensionsViewModel).CreateNewCalculationGroup();
            // Same pattern as the dimension button: scroll to the calculation group row that is
            // selected after creation.
            if (CalcGroupsDataGrid.SelectedItem != null)
            if (CalcGroupsDataGrid.SelectedItem != null)
                CalcGroupsDataGrid.ScrollIntoView(CalcGroupsDataGrid.SelectedItem);
        }
    }
}
