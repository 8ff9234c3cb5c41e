/*
 * Code-behind for the external data source wizard step, exported through MEF as
 * IExternalDataSourceWizardView. Its DataContext comes from the imported view model locator, and
 * the handlers pass user actions to ExternalDataSourcesViewModel by casting DataContext. Each of
 * the four filter text boxes has its own DeferredAction, created lazily and given the 100 ms delay
 * on every text change. The table and schema filters both end in FilterTables, and the column and
 * data type filters both end in FilterColumns.
 */
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.External
{
    /// <summary>
    /// Interaction logic for ExternalDataSourcesView.xaml
    /// </summary>
    [Export(typeof(IExternalDataSourceWizardView))]
    
    public partial class ExternalDataSourcesView : UserControl, IExternalDataSourceWizardView
    {
        /// <summary>
        /// Yields null when DataContext is not an IWizardViewModel.
        /// </summary>
        public IWizardViewModel ViewModel => this.DataContext as IWizardViewModel;

        /// <summary>
        /// MEF hands in the view model locator when it composes the step; the step starts on its
        /// view model.
        /// </summary>
        [Import(typeof(RenveRex.Model.IViewModelLocator))]
        private RenveRex.Model.IViewModelLocator ViewModelLocator { set { DataContext = value.GetViewModel<ViewModel.External.ExternalDataSourcesViewModel>(); } }

        /// <summary>
        /// Delay passed to every Defer call; all four filter boxes share the same value.
        /// </summary>
        private readonly TimeSpan searchDelay = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Each of these is created on the first text change of its box and reused afterwards, one
        /// per filter box.
        /// </summary>
        private Common.HelpClasses.DeferredAction deferredActionTable;
        private Common.HelpClasses.DeferredAction deferredActionSchema;
        private Common.HelpClasses.DeferredAction deferredActionColumn;
        private Common.HelpClasses.DeferredAction deferredActionDataType;

        public ExternalDataSourcesView()
        {
            InitializeComponent();
        }

        private void ExternalDatasourcesGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Requires DataContext to be an ExternalDataSourcesViewModel whenever a column check box
        /// is clicked.
        /// </summary>
        private void SelectColumn_CheckBox_Click(object sender, RoutedEventArgs e)
        {
            (this.ViewModel as ViewModel.External.ExternalDataSourcesViewModel).OnSelectColumns();
        }

        private void SelectAllColumn_CheckBox_Click(object sender, RoutedEventArgs e)
        {

        }

        private void TablesFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Creating the action only once keeps a single instance per box, so repeated
            // keystrokes call Defer on the same object.
            if (deferredActionTable == null)
            {
                deferredActionTable = Common.HelpClasses.DeferredAction.Create(() => ApplyFilterTableCriteria());
            }

            // Defer the execution
            deferredActionTable.Defer(this.searchDelay);
        }

        /// <summary>
        /// Runs through the deferred action rather than directly from the text handler.
        /// </summary>
        private void ApplyFilterTableCriteria()
        {
            (this.DataContext as ViewModel.External.ExternalDataSourcesViewModel).FilterTables();
        }
        private void SchemaFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (deferredActionSchema == null)
            {
                deferredActionSchema = Common.HelpClasses.DeferredAction.Create(() => ApplyFilterSchemaCriteria());
            }

            // Defer the execution
            deferredActionSchema.Defer(this.searchDelay);
        }

        /// <summary>
        /// Schema filtering shares FilterTables with the table filter.
        /// </summary>
        private void ApplyFilterSchemaCriteria()
        {
            (this.DataContext as ViewModel.External.ExternalDataSourcesViewModel).FilterTables();
        }

        private void ColumnsFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (deferredActionColumn == null)
            {
                deferredActionColumn = Common.HelpClasses.DeferredAction.Create(() => ApplyFilterColumnCriteria());
            }

            // Defer the execution
            deferredActionColumn.Defer(this.searchDelay);
        }

        /// <summary>
        /// Runs through the column box's deferred action after the delay.
        /// </summary>
        private void ApplyFilterColumnCriteria()
        {
            (this.DataContext as ViewModel.External.ExternalDataSourcesViewModel).FilterColumns();
        }
        private void DatatypeFilterText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (deferredActionDataType == null)
            {
                deferredActionDataType = Common.HelpClasses.DeferredAction.Create(() => ApplyFilterDataTypeCriteria());
            }

            // Defer the execution
            deferredActionDataType.Defer(this.searchDelay);
        }

        /// <summary>
        /// Data type filtering shares FilterColumns with the column filter.
        /// </summary>
        private void ApplyFilterDataTypeCriteria()
        {
            (this.DataContext as ViewModel.External.ExternalDataSourcesViewModel).FilterColumns();
        }
    }
}
