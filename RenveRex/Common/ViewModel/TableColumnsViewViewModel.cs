using RenveRex.Common.ViewModel.BaseClasses;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.UI;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace RenveRex.Common.ViewModel
{
    /// <summary>
    /// The tables and columns of the instance, with the data source references of the selected
    /// table or column, and the data filters set on the columns.
    /// </summary>
    [ViewExport(typeof(TableColumnsViewViewModel))]
    public class TableColumnsViewViewModel : TablesColumnsBase
    {
        [Import(typeof(ICustomizationService))]
        private ICustomizationService customizationService { get; set; }

        public TableColumnsViewViewModel()
        {
            TabCaption = "Tables and Columns";
        }

        public List<DataSourceReference> CurrentDataSourceReferences
        {
            get { return IsTableSelected ? CurrentSelectedTable?.DataSourceReferences : CurrentSelectedColumn?.DataSourceReferences; }
        }

        public List<TableIndex> CurrentTableStageIndexes
        {
            get { return CurrentSelectedTable?.StageIndex; }
        }

        /// <summary>
        /// Loads the tables and columns the user changed and saved into the tac files of the given
        /// instance folder.
        /// </summary>
        public void ImportCustomisedTablesColumns(InstanceFolderType folderType)
        {
            FileHelper fileHelper = new FileHelper(logger, "");
            customizationService.ImportTablesColumns(fileHelper.AutoImportTacFiles(Instance.InstancePath, folderType).FileAndTACListToTACListOnly(), null);
        }

        /// <summary>
        /// Shows only the tables that have a column with a data filter.
        /// </summary>
        public void FilterTablesColumnValue()
        {
            MergedTables.View.Filter = x => ((MergedTable)x).MergedColumns.Any(HasDataFilter);
            MergedTables.View.Refresh();
        }

        /// <summary>
        /// Shows only the columns of the selected table that have a data filter.
        /// </summary>
        public void ShowColumnFilterData()
        {
            if (CurrentTableMergedColumns == null)
                return;

            CurrentTableMergedColumns.View.Filter = x => HasDataFilter((MergedColumn)x);
            CurrentTableMergedColumns.View.Refresh();
        }

        /// <summary>
        /// Back to the tables and columns the filter boxes show.
        /// </summary>
        public void RemoveTableFilterData()
        {
            TableFilterText = TableFilterText;
            ColumnFilterText = ColumnFilterText;
        }

        /// <summary>
        /// An instance opened or created since the view was made (the refresh that follows it)
        /// brings its own tables into the view.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            if (MergedTables != null && MergedTables.Source != Instance.MergedTableCollection)
                SetMergedTables();
            base.Refresh(propertyName);
        }

        private static bool HasDataFilter(MergedColumn column)
        {
            return column.DataSourceReferences.Any(x => x.IsFilterAdded && !string.IsNullOrEmpty(x.ColumnFilterData));
        }
    }
}
