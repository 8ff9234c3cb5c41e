/*
 * Code-behind for the table selection step. MEF exports it as an IDimensionWizardView, and its
 * imported locator setter puts a SelectDimensionTablesViewModelCore into DataContext. Binding
 * events drive the view model: editing the dimension name calls OnDimensionRename, and a source
 * type update refreshes the source table list. A target update on the table grid reapplies the
 * filter at once. Updates from the table filter box instead go through a DeferredAction, created
 * on first use, with a 400 ms delay before FilterTables runs.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Common.ViewModel;
using RenveRex.Common.ViewModel.DimensionWizard.Core;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.DimensionWizard
{
    /// <summary>
    /// Interaction logic for SelectDimensionTablesView.xaml
    /// </summary>
    [Export(typeof(IDimensionWizardView))]
    public partial class SelectDimensionTablesView : UserControl, IDimensionWizardView
    {
        private DeferredAction deferredAction;
        readonly TimeSpan searchDelay = TimeSpan.FromMilliseconds(400);

        /// <summary>
        /// View model of this wizard step.
        /// </summary>
        public IWizardViewModel ViewModel
        {
            get => this.DataContext as IWizardViewModel;
        }

        /// <summary>

        /// The step starts on the view model both instance modes share.

        /// </summary>

        [Import(typeof(RenveRex.Model.IViewModelLocator))]

        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<RenveRex.Common.ViewModel.DimensionWizard.Core.SelectDimensionTablesViewModelCore>(); } }


        public SelectDimensionTablesView()
        {
            InitializeComponent();
        }

        private void DimensionName_TextChanged(object sender, TextChangedEventArgs e)
        {
            (this.ViewModel as SelectDimensionTablesViewModelCore).OnDimensionRename();
        }

        private void AvailableSourceTableTypesComboBox_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            (this.DataContext as SelectDimensionTablesViewModelCore).RefreshSourceTablesList();
        }

        /// <summary>
        /// Runs at once, without the search delay, so the table list is filtered again as soon as
        /// the grid receives new data.
        /// </summary>
        private void SourceTablesDataGrid_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            ApplyFilterCriteria();
        }

        /// <summary>
        /// Fires on SourceUpdated of the filter binding; the deferred action is created once and
        /// reused, and each update calls Defer again.
        /// </summary>
        private void TablesFilterText_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            if (deferredAction == null)
            {
                deferredAction = DeferredAction.Create(() => ApplyFilterCriteria());
            }

            deferredAction.Defer(searchDelay);
        }

        /// <summary>
        /// The null-conditional call skips filtering when the view model is not a
        /// SelectDimensionTablesViewModelCore.
        /// </summary>
        void ApplyFilterCriteria()
        {
            (this.ViewModel as SelectDimensionTablesViewModelCore)?.FilterTables();
        }
    }
}
