using RenveRex.Common.View.PbiDatamart;
using RenveRex.Common.ViewModel.BaseClasses;
using RenveRex.Model.General.PBI;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace RenveRex.Common.ViewModel.PbiDatamart
{
    /// <summary>
    /// The one step of the Power BI datamart wizard: the instance's datamart sources, the tables
    /// and columns of the selected one, and a preview of the ticked columns.
    /// </summary>
    [ViewExport(typeof(PbiDatamartSourcesViewModel))]
    public class PbiDatamartSourcesViewModel : PbiDatamartStepViewModelBase, IPbiDatamartWizardViewModel
    {
        private DataTable columnsPreview;

        public PbiDatamartSourcesViewModel()
        {
            TabCaption = "PowerBI Datamart";
        }

        public override ObservableCollection<PbiDatamartDataSource> DataSources => Parent?.Instance?.PbiDatamartDataSources;

        public DataTable ColumnsPreview
        {
            get => columnsPreview;
            set
            {
                columnsPreview = value;
                OnPropertyChanged(nameof(ColumnsPreview));
            }
        }

        public string ViewName => "Datamart Sources";

        protected override List<PbiDatamartTable> BindTables(PbiDatamartDataSource source) => CustomizationService.BindPbiDatamartSourceTables(source);

        protected override List<PbiDatamartColumn> BindColumns(PbiDatamartDataSource source, PbiDatamartTable table) => CustomizationService.BindPbiDatamartSourceColumns(source, table);

        protected override bool IsTableShown(PbiDatamartTable table) => Matches(table.TableName, TableFilter) && Matches(table.Schema, SchemaFilter);

        protected override bool IsColumnShown(PbiDatamartColumn column) => Matches(column.ColumnName, ColumnFilter) && Matches(column.ColumnType, DataTypeFilter);

        protected override string SourceName(PbiDatamartDataSource source) => source.FriendlyName;

        /// <summary>
        /// A new source gets the next free datamart id.
        /// </summary>
        protected override void OnAddDataSource()
        {
            AddOrEditPbiDatamartSourceWindow window = new AddOrEditPbiDatamartSourceWindow(Parent.App.MainWindow);
            if (window.ShowDialog() != true)
                return;

            window.ViewModel.Source.DatamartId = DataSources.Select(x => x.DatamartId).DefaultIfEmpty(0).Max() + 1;
            AddDataSource(window.ViewModel.Source);
        }

        /// <summary>
        /// The metadata of the datamarts that are no longer sources of the instance is dropped.
        /// </summary>
        protected override void GetMetadata(PbiDatamartDataSource source)
        {
            CustomizationService.GetPbiDatamartSourceMetaData(source, string.Join(",", DataSources.Select(x => x.DatamartId)));
        }

        protected override void Deploy(PbiDatamartDataSource source) => CustomizationService.DeployPbiDatamartSourceTables(source);

        protected override void Process(PbiDatamartDataSource source) => CustomizationService.ProcessPbiDatamartSourceTable(source);

        /// <summary>
        /// Shows the rows of the selected table for the ticked columns.
        /// </summary>
        public override void OnSelectColumns()
        {
            List<PbiDatamartColumn> selected = AllColumns.Where(x => x.IsChecked).ToList();
            ColumnsPreview = SelectedTable == null || selected.Count == 0 ? null
                : CustomizationService.BindPbiDatamartSourceColumnsWithPreview(SelectedDataSource, SelectedTable, selected);
        }
    }
}
