using RenveRex.Common.View.External;
using RenveRex.Common.ViewModel.BaseClasses;
using RenveRex.Model.General.External;
using RenveRex.Model.UI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace RenveRex.Common.ViewModel.External
{
    /// <summary>
    /// The one step of the external data source wizard: the instance's external sources, the
    /// tables and columns of the selected one, and a preview of the ticked columns.
    /// </summary>
    [ViewExport(typeof(ExternalDataSourcesViewModel))]
    public class ExternalDataSourcesViewModel : ExternalDataSourceStepViewModelBase, IWizardViewModel
    {
        private DataTable columnsPreview;

        public ExternalDataSourcesViewModel()
        {
            TabCaption = "External Data Sources";
        }

        public override ObservableCollection<ExternalDataSource> DataSources => Parent?.Instance?.ExternalDataSources;

        public DataTable ColumnsPreview
        {
            get => columnsPreview;
            set
            {
                columnsPreview = value;
                OnPropertyChanged(nameof(ColumnsPreview));
            }
        }

        public string ViewName => "External Data Sources";

        protected override List<ExternalDataSourceTable> BindTables(ExternalDataSource source) => CustomizationService.BindExternalDataSourceTables(source);

        protected override List<ExternalDataSourceColumn> BindColumns(ExternalDataSource source, ExternalDataSourceTable table) => CustomizationService.BindExternalDataSourceColumns(source, table);

        protected override bool IsTableShown(ExternalDataSourceTable table) => Matches(table.TableName, TableFilter) && Matches(table.Schema, SchemaFilter);

        protected override bool IsColumnShown(ExternalDataSourceColumn column) => Matches(column.ColumnName, ColumnFilter) && Matches(column.ColumnType, DataTypeFilter);

        protected override string SourceName(ExternalDataSource source) => source.FriendlyName;

        /// <summary>
        /// A new source gets the next free id.
        /// </summary>
        protected override void OnAddDataSource()
        {
            AddOrEditExternalDataSourceWindow window = new AddOrEditExternalDataSourceWindow(Parent.App.MainWindow);
            if (window.ShowDialog() != true)
                return;

            window.ViewModel.Source.ExternalDataSourceId = DataSources.Select(x => x.ExternalDataSourceId).DefaultIfEmpty(0).Max() + 1;
            AddDataSource(window.ViewModel.Source);
        }

        /// <summary>
        /// The metadata of the sources that are no longer in the instance is dropped.
        /// </summary>
        protected override void GetMetadata(ExternalDataSource source)
        {
            CustomizationService.GetExternalDataSourceMetaData(source, string.Join(",", DataSources.Select(x => x.ExternalDataSourceId)));
        }

        protected override void Deploy(ExternalDataSource source) => CustomizationService.DeployExternalDataSourceTables(source);

        protected override void Process(ExternalDataSource source) => CustomizationService.ProcessExternalDataSourceTable(source);

        /// <summary>
        /// Shows the rows of the selected table for the ticked columns.
        /// </summary>
        public override void OnSelectColumns()
        {
            List<ExternalDataSourceColumn> selected = AllColumns.Where(x => x.IsChecked).ToList();
            ColumnsPreview = SelectedTable == null || selected.Count == 0 ? null
                : CustomizationService.BindExternalDataSourceColumnsWithPreview(SelectedDataSource, SelectedTable, selected);
        }
    }
}
