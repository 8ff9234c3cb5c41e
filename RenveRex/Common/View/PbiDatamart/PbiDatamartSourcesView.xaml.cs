/*
 * Sources step of the PbiDatamart wizard, exported to MEF as an IPbiDatamartWizardView, with its
 * view model supplied through the locator import. Each of the four filter text boxes has its own
 * DeferredAction, created on its first change and deferred by searchDelay on every change. The
 * table and schema boxes both end in FilterTables, and the column and data type boxes both end in
 * FilterColumns. The column checkbox calls OnSelectColumns.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using RenveRex.Model.Interface.Wizard;
using System;
using RenveRex.Model.UI;
using System.Data.SqlClient;
using RenveRex.Model.General;
using RenveRex.Common.Controls;
using RenveRex.ADF.Model.Helpers.DB;
using RenveRex.Common.ViewModel.PbiDatamart;
using RenveRex.Common.HelpClasses;
using RenveRex.Model;

namespace RenveRex.Common.View.PbiDatamart
{
    /// <summary>
    /// Interaction logic for PbiDatamartSourcesView.xaml
    /// </summary>
    [Export(typeof(IPbiDatamartWizardView))]
    public partial class PbiDatamartSourcesView : UserControl, IPbiDatamartWizardView
    {
        /// <summary>
        /// One pending action per filter box, each null until its box first changes.
        /// </summary>
        DeferredAction deferredActionTable;
        DeferredAction deferredActionSchema;
        DeferredAction deferredActionColumn;
        DeferredAction deferredActionDataType;
        /// <summary>
        /// The 100 ms delay passed to every Defer call.
        /// </summary>
        private readonly TimeSpan searchDelay = TimeSpan.FromMilliseconds(100);


        public PbiDatamartSourcesView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF hands in the view model locator when it composes the step; the step starts on its
        /// view model.
        /// </summary>
        [Import(typeof(IViewModelLocator))]
        private IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<PbiDatamartSourcesViewModel>(); } }

        /// <summary>
        /// Returns null when the DataContext is not an IWizardViewModel.
        /// </summary>
        public IWizardViewModel ViewModel
        {
            get { return this.DataContext as IWizardViewModel; }
        }

        private void PbiDatamartDatasourcesGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
           
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Reaches OnSelectColumns by casting ViewModel to the concrete
        /// PbiDatamartSourcesViewModel.
        /// </summary>
        private void SelectColumn_CheckBox_Click(object sender, RoutedEventArgs e)
        {
             (ViewModel as PbiDatamartSourcesViewModel).OnSelectColumns();
        }

        private void SelectAllColumn_CheckBox_Click(object sender, RoutedEventArgs e)
        {
        }

        private void TablesFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The deferred action is built on the first change and reused afterwards, so later
            // changes go through the same object.
            if (deferredActionTable == null)
            {
                deferredActionTable = DeferredAction.Create(() => ApplyFilterTableCriteria());
            }

            // Execute in .1s
            deferredActionTable.Defer(searchDelay);
        }

        /// <summary>
        /// No filter text is passed, so FilterTables takes its criteria from the view model's own
        /// state.
        /// </summary>
        private void ApplyFilterTableCriteria()
        {
            (this.DataContext as PbiDatamartSourcesViewModel).FilterTables();
        }

        private void SchemaFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (deferredActionSchema == null)
            {
                deferredActionSchema = DeferredAction.Create(() => ApplyFilterSchemaCriteria());
            }

            // Execute in .1s
            deferredActionSchema.Defer(searchDelay);
        }

        /// <summary>
        /// Same call as the table filter: schema text narrows the table list rather than a separate
        /// list.
        /// </summary>
        private void ApplyFilterSchemaCriteria()
        {
            (this.DataContext as PbiDatamartSourcesViewModel).FilterTables();
        }

        private void ColumnsFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (deferredActionColumn == null)
            {
                deferredActionColumn = DeferredAction.Create(() => ApplyFilterColumnCriteria());
            }

            // Execute in .1s
            deferredActionColumn.Defer(searchDelay);
        }

        /// <summary>
        /// The column and data type boxes both refilter through FilterColumns, which also takes its
        /// criteria from the view model.
        /// </summary>
        private void ApplyFilterColumnCriteria()
        {
            (this.DataContext as PbiDatamartSourcesViewModel).FilterColumns();
        }

        private void DatatypeFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (deferredActionDataType == null)
            {
                deferredActionDataType = DeferredAction.Create(() => ApplyFilterDataTypeCriteria());
            }

            // Execute in .1s
            deferredActionDataType.Defer(searchDelay);
        }

        private void ApplyFilterDataTypeCriteria()
        {
            (this.DataContext as PbiDatamartSourcesViewModel).FilterColumns();
        }
    }
}
