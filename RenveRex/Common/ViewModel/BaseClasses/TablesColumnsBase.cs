/*
 * Base view model for screens that choose which merged tables and columns take part in the stage,
 * with both lists shown through filterable CollectionViewSources. OnImportsSatisfied or
 * SetMergedTables binds the tables view to the instance's MergedTableCollection. Picking a table
 * refreshes its index include columns, lets the instance enable or disable primary-key and
 * image-source columns, drops the column selection and resets the column filter. Column check
 * changes run through OnColumnsStateChangedCommand into ColumnStateChanged. That method keeps the
 * table's selected flag and every stage index's include columns in line with the columns, and
 * records the table in the instance's pending change list. Instance state lives on the imported
 * AppInstance, which must be set before any member reading Instance is used.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.BaseClasses
{
    public delegate void IsTableChangedHandler(bool isTableSelected);

    public class TablesColumnsBase : Model.UI.WorkspaceViewModel
    {
        private MergedTable _currentSelectedTable;
        private MergedColumn _currentSelectedColumn;

        [Import("LoggerService")]
        protected LoggerService logger;

        /// <summary>
        /// Created lazily by CurrentTableMergedColumns and then pointed at each newly selected
        /// table's columns. FilterColumns does nothing while this is still null.
        /// </summary>
        private CollectionViewSource currentTableMergedColumns = null;
        /// <summary>
        /// Created up front. OnImportsSatisfied and SetMergedTables later set its Source to the
        /// instance's table collection.
        /// </summary>
        private CollectionViewSource mergedTables = new CollectionViewSource();

        private string _columnFilterText = string.Empty;
        private string _tablesFilterText = string.Empty;
        private bool _isTableSelected = false;
        private int _maxWidth = 0;
        private bool showOnlySelectedTables = false;
        private bool showOnlySelectedColumns = false;

        public TablesColumnsBase()
        {
        }
        [Import("AppInstance")]
        protected AppInstance App { get; set; }

        /// <summary>
        /// Reads and writes go through the imported AppInstance, so this throws until that import
        /// is satisfied.
        /// </summary>
        public RalreTo Instance
        {
            get { return App.Instance; }
            set
            {
                App.Instance = value;
                OnPropertyChanged("Instance");
            }
        }

        public int MaxWidth50
        {
            get { return _maxWidth; }
            set
            {
                _maxWidth = 50;
                OnPropertyChanged("MaxWidth");
            }
        }
        public int MaxWidth
        {
            get { return _maxWidth; }
            set
            {
                _maxWidth = value;
                OnPropertyChanged("MaxWidth");
            }
        }

        /// <summary>
        /// Creates the instance's pending list on first read, so callers can add to it without a
        /// null check.
        /// </summary>
        public List<MergedTable> ChangesOnTables
        {
            get
            {
                if (Instance.ChangesOnMergedTables.IsNull())
                    Instance.ChangesOnMergedTables = new List<MergedTable>();
                return Instance.ChangesOnMergedTables;
            }
        }

        /// <summary>
        /// True when the table, not a column, has focus. The table setter sets it and a non-null
        /// column choice clears it.
        /// </summary>
        public bool IsTableSelected
        {
            get
            {
                return _isTableSelected;
            }
            set
            {
                _isTableSelected = value;
                // Subscribers get the new value before bound views get the change notification.
                if (IsTableChanged != null)
                    IsTableChanged(value);
                OnPropertyChanged(nameof(IsTableSelected));
            }
        }

        /// <summary>
        /// Each read builds a new collection from the instance's data sources, so a binding sees a
        /// snapshot, not a live list.
        /// </summary>
        public ObservableCollection<string> DataSourcesIds
        {
            get
            {
                return new ObservableCollection<string>(Instance.DataSources.Select(x => x.ID));
            }
        }

        public ObservableCollection<DatabaseDataSource> DataSources
        {
            get
            {
                return new ObservableCollection<DatabaseDataSource>(Instance.DataSources);
            }
        }
        /// <summary>
        /// Leaves out data sources whose IsTenantMode is true.
        /// </summary>
        public ObservableCollection<DatabaseDataSource> DataSourcesMultiTenant
        {
            get
            {
                return new ObservableCollection<DatabaseDataSource>(Instance.DataSources.Where(o => o.IsTenantMode == false).ToArray());
            }
        }

        public MergedTable CurrentSelectedTable
        {
            get
            {
                return _currentSelectedTable;
            }
            set
            {
                CurrentSelectedColumn = null;
                if (value != null)
                {
                    _currentSelectedTable = value;
                    // The field is cleared directly because the CurrentSelectedColumn setter
                    // returns early on null.
                    _currentSelectedColumn = null;
                    OnPropertyChanged(nameof(CurrentSelectedColumn));
                    foreach (TableIndex ti in value.StageIndex)
                    {
                        ti.RefreshIndexIncludeColumns();
                    }
                    // These calls run after the field is assigned because both read
                    // CurrentSelectedTable.
                    Instance.EnableDisablePKColumns(CurrentSelectedTable, -1, -1);
                    Instance.DisableImageSourceColumns(CurrentSelectedTable);
                }

                CurrentSelectedColumn = null;
                // This runs even when null was passed, in which case the previous table stays
                // current.
                IsTableSelected = true;
                ColumnFilterText = "";

                // These notifications make bound views re-read the table, its indexes, its data
                // source references and its column view. Re-reading the column view points its
                // Source at this table's columns.
                OnPropertyChanged("CurrentTableStageIndexes");
                OnPropertyChanged("CurrentSelectedTable");
                OnPropertyChanged("CurrentDataSourceReferences");
                OnPropertyChanged("CurrentTableMergedColumns");
            }
        }

        public MergedColumn CurrentSelectedColumn
        {
            get { return _currentSelectedColumn; }
            set
            {
                // Null is ignored, so a column stays current until the table setter clears the
                // field directly.
                if (value != null)
                    _currentSelectedColumn = value;
                else
                    return;
                if (_currentSelectedColumn != null)
                {
                    // Picking a column takes focus from the table, which also raises
                    // IsTableChanged(false).
                    IsTableSelected = false;
                }
                OnPropertyChanged("CurrentSelectedColumn");
                OnPropertyChanged("CurrentDataSourceReferences");
            }
        }

        public CollectionViewSource CurrentTableMergedColumns
        {
            get
            {
                // Returns null until an instance, its table collection and a current table all
                // exist.
                if (Instance.IsNull() || Instance.MergedTableCollection.IsNull() || CurrentSelectedTable.IsNull())
                    return null;
                if (currentTableMergedColumns == null)
                {
                    currentTableMergedColumns = new CollectionViewSource();
                    currentTableMergedColumns.Source = CurrentSelectedTable.MergedColumns;
                }

                // Reuses one CollectionViewSource and repoints it at the current table's columns
                // instead of building a new one per table.
                if (currentTableMergedColumns.Source != CurrentSelectedTable.MergedColumns)
                    currentTableMergedColumns.Source = CurrentSelectedTable.MergedColumns;

                return currentTableMergedColumns;
            }
        }
        public CollectionViewSource MergedTables
        {
            get
            {
                // Returns null until the instance has a table collection. FilterTables uses that
                // null to skip filtering.
                if (Instance.IsNull() || Instance.MergedTableCollection.IsNull())
                    return null;
                else
                    return mergedTables;
            }
        }

        public string ColumnFilterText
        {
            get { return _columnFilterText; }
            set
            {
                _columnFilterText = value;

                // The filter is applied on every change, including the empty string that
                // SetMergedTables and the table setter assign.
                FilterColumns(value);

                OnPropertyChanged("ColumnFilterText");
            }
        }

        public string TableFilterText
        {
            get
            {
                return _tablesFilterText;
            }
            set
            {
                _tablesFilterText = value;
                OnPropertyChanged(nameof(TableFilterText));
                FilterTables(_tablesFilterText);
            }
        }
        public bool ShowOnlySelectedTables
        {
            get => showOnlySelectedTables;
            set
            {
                showOnlySelectedTables = value;
                // Runs the table filter again with the current text so the toggle takes effect at
                // once.
                FilterTables(_tablesFilterText);
                OnPropertyChanged(nameof(ShowOnlySelectedTables));
            }
        }
        public bool ShowOnlySelectedColumns
        {
            get => showOnlySelectedColumns;
            set
            {
                showOnlySelectedColumns = value;
                FilterColumns(_columnFilterText);
                OnPropertyChanged(nameof(ShowOnlySelectedColumns));
            }
        }

        private void FilterTables(string filter)
        {
            if (!Instance.IsNull() && !MergedTables.IsNull())
            {
                // The text is lower-cased and all spaces are removed, so typing "Cust Trans" gives
                // "custtrans", which matches a stage name such as "CustTrans".
                filter = filter.ToLowerInvariant();
                filter = filter.Replace(" ", "");
                // The lambda captures the normalized text and the current ShowOnlySelectedTables
                // value. Toggling that option calls FilterTables again to replace the lambda.
                MergedTables.View.Filter = x => TableNameFilter(x, filter, ShowOnlySelectedTables);
                MergedTables.View.Refresh();
            }
        }

        private bool TableNameFilter(object item, string filter, bool sel)
        {
            MergedTable mt = item as MergedTable;
            if (mt == null)
                return false;

            // With blank text, every table passes, or only selected ones when sel is true. With
            // text, the lower-cased stage name must contain it and TableID must be above zero, so
            // a table with ID 0 is hidden whenever any filter is typed.
            if (string.IsNullOrWhiteSpace(filter))
                if (!sel) return true; else return mt.IsSelected == sel;
            else
            {
                if (!sel) return mt.TableNameStage.ToLowerInvariant().Contains(filter) && mt.TableID > 0; else return mt.TableNameStage.ToLowerInvariant().Contains(filter) && mt.TableID > 0 && mt.IsSelected == sel;
            }
        }

        private void FilterColumns(string filter)
        {
            // Checks the backing field, so nothing is filtered before CurrentTableMergedColumns
            // has been read once. The predicate itself comes from UIFilters.
            if (!Instance.IsNull() && !currentTableMergedColumns.IsNull())
            {
                CurrentTableMergedColumns.View.Filter = UIFilters.FilterMergedClumns(filter, ShowOnlySelectedColumns);
                CurrentTableMergedColumns.View.Refresh();
            }
        }

        protected void UpdateChangedTablesList(string tableNameStage, MergedTable changedTable)
        {
            // A table is added only when no pending entry has the same stage name, so repeated
            // edits on one table record it once. SingleOrDefault throws if two entries already
            // share that name.
            MergedTable chTable = ChangesOnTables.SingleOrDefault(cT => cT.TableNameStage == tableNameStage);
            if (chTable == null)
            {
                ChangesOnTables.Add(changedTable);
            }
        }

        /// <summary>
        /// Binds the table view to the instance's current collection, clears both filters, makes
        /// the first table current and refreshes the view.
        /// </summary>
        public void SetMergedTables()
        {
            // Source is assigned only when the collection differs, because assigning a
            // CollectionViewSource a new Source gives it a new view.
            if (mergedTables.Source != Instance.MergedTableCollection)
                mergedTables.Source = Instance.MergedTableCollection;

            ColumnFilterText = string.Empty;
            TableFilterText = string.Empty;

            if (Instance.MergedTableCollection != null && Instance.MergedTableCollection.Count > 0)
                CurrentSelectedTable = Instance.MergedTableCollection.First();

            if (mergedTables.View != null)
                mergedTables.View.Refresh();
        }

        /// <summary>
        /// Copies only the current table's custom stage indexes onto the matching selected table.
        /// The match is found by stage name unless one is passed in. Nothing happens when no table
        /// is current or no match exists.
        /// </summary>
        protected void RefreshSelectedTableIndexes(MergedTable s = null)
        {
            if (CurrentSelectedTable.IsNull()) return;
            if (s == null)
                s = Instance.SelectedTables.SingleOrDefault(t => t.TableNameStage == CurrentSelectedTable.TableNameStage);

            if (s != null)
                s.StageIndex = CurrentSelectedTable.StageIndex.Where(ti => ti.IsCustom == true).ToList();
        }

        protected virtual void OnTablesCheckStateCommand(MergedTable table)
        {
            // Does nothing while no table is current, even if a different table was clicked.
            if (CurrentSelectedTable.IsNull()) return;
            // Switches to the clicked table when it differs, so the loop and the primary-key
            // update below act on that table.
            if (CurrentSelectedTable.TableNameStage != table.TableNameStage)
                CurrentSelectedTable = table;
            foreach (MergedColumn mc in CurrentSelectedTable.MergedColumns)
            {
                // Every column takes the table's check state and goes through ColumnStateChanged,
                // so the include columns follow. This path does not set Instance.IsDirty, unlike
                // the single-column command.
                mc.IsSelected = CurrentSelectedTable.IsSelected;
                ColumnStateChanged(mc);
            }

            Instance.EnableDisablePKColumns(CurrentSelectedTable, -1, -1);
        }

        protected virtual void OnColumnsStateChangedCommand(MergedColumn v)
        {
            // The instance updates the table's primary-key columns for this column first. The
            // include columns and table flag follow, then the instance is marked dirty.
            Instance.UpdateSelectedTablePKColumns(CurrentSelectedTable, v);

            ColumnStateChanged(v);
            OnPropertyChanged("CurrentTableIncludeColumns");

            Instance.IsDirty = true;
        }

        private void ColumnStateChanged(MergedColumn v)
        {
            if (v.IsNull() || CurrentSelectedTable.IsNull()) return;
            // The table's stage changes are pending (ChangesOnMergedTables) for the stage deploy
            // and update. Selecting a column also selects its table and adds the column as an
            // include column to every stage index. Clearing the last selected column clears the table.
            UpdateChangedTablesList(CurrentSelectedTable.TableNameStage, CurrentSelectedTable);
            if (v.IsSelected)
            {
                if (!CurrentSelectedTable.IsSelected)
                    CurrentSelectedTable.IsSelected = true;

                foreach (TableIndex ti in CurrentSelectedTable.StageIndex)
                {
                    ti.AddIndexIncludeColumn(v.ColumnNameStage, false, false);
                }
            }
            else
            {
                // For example, with columns A and B selected, clearing A keeps the table selected,
                // and clearing B afterwards clears it.
                if (CurrentSelectedTable.MergedColumns.Count(mc => mc.IsSelected == true) == 0)
                    CurrentSelectedTable.IsSelected = false;

                // The column is removed from every stage index's include list, whether or not the
                // table stays selected.
                foreach (TableIndex ti in CurrentSelectedTable.StageIndex)
                {
                    ti.RemoveIndexIncludeColumns(v.ColumnNameStage);
                }
            }
        }

        private void SetPKColumnSelectedProperty(bool val)
        {
            if (Instance is BI4AXInstance || CurrentSelectedTable.IsNull())
                return;
            foreach (MergedColumn mc in CurrentSelectedTable.MergedColumns.Where(mc => (mc.IsSelected == !val && mc.IsPartOfPrimaryKey == "1") || mc.ColumnNameStage == "timestamp" || mc.ColumnNameStage == "timestamp2"))
            {
                mc.IsSelected = val;
            }
        }

        private DelegateCommand<MergedTable> _tablesCheckStateCommand = null;
        /// <summary>
        /// Each command is created on first read and then reused, so bindings always get the same
        /// instance.
        /// </summary>
        public DelegateCommand<MergedTable> TablesCheckStateCommand
        {
            get
            {
                if (_tablesCheckStateCommand == null)
                    _tablesCheckStateCommand = new DelegateCommand<MergedTable>(OnTablesCheckStateCommand);
                return _tablesCheckStateCommand;
            }
        }

        private DelegateCommand<MergedColumn> _columnsStateChangedCommand = null;
        public DelegateCommand<MergedColumn> ColumnsStateChangedCommand
        {
            get
            {
                if (_columnsStateChangedCommand == null)
                    _columnsStateChangedCommand = new DelegateCommand<MergedColumn>(OnColumnsStateChangedCommand);
                return _columnsStateChangedCommand;
            }
        }

        private DelegateCommand _selectAllColumns = null;
        public DelegateCommand SelectAllColumns
        {
            get
            {
                if (_selectAllColumns == null)
                    _selectAllColumns = new DelegateCommand(OnSelectAllColumns);
                return _selectAllColumns;
            }
        }

        void OnSelectAllColumns()
        {
            if (CurrentSelectedTable.IsNull()) return;
            // Only unchecked columns change, each through the single-column handler, so primary
            // keys, include columns and the dirty flag update as they would for a click.
            foreach (MergedColumn mc in CurrentSelectedTable.MergedColumns)
            {
                if (!mc.IsSelected)
                {
                    mc.IsSelected = true;
                    OnColumnsStateChangedCommand(mc);
                }
            }

            OnPropertyChanged("CurrentSelectedTable");
        }

        DelegateCommand _deselectAllColumns = null;
        public DelegateCommand DeselectAllColumns
        {
            get
            {
                if (_deselectAllColumns == null)
                    _deselectAllColumns = new DelegateCommand(OnDeselectAllColumns);
                return _deselectAllColumns;
            }
        }
        void OnDeselectAllColumns()
        {
            if (CurrentSelectedTable.IsNull()) return;
            foreach (MergedColumn mc in CurrentSelectedTable.MergedColumns)
            {
                // A column that any stage index uses as a key or include column keeps its check,
                // so deselect-all leaves it selected and skips the handler.
                if (CurrentSelectedTable.StageIndex.Any(x => x.Columns.Any(y => y.Name == mc.ColumnNameStage && (y.IsInclude || y.IsIndex))))
                {
                    continue;
                }
                mc.IsSelected = false;
                OnColumnsStateChangedCommand(mc);
            }

            OnPropertyChanged("CurrentSelectedTable");
        }

        DelegateCommand _invertColumns = null;
        public DelegateCommand InvertColumns
        {
            get
            {
                if (_invertColumns == null)
                    _invertColumns = new DelegateCommand(OnInvertColumns);
                return _invertColumns;
            }
        }
        void OnInvertColumns()
        {
            if (CurrentSelectedTable.IsNull()) return;
            foreach (MergedColumn mc in CurrentSelectedTable.MergedColumns)
            {
                if (mc.IsSelected)
                {
                    // A selected column used by a stage index stays as it is. Every other column
                    // flips and goes through the single-column handler.
                    if (CurrentSelectedTable.StageIndex.Any(x => x.Columns.Any(y => y.Name == mc.ColumnNameStage && (y.IsInclude || y.IsIndex))))
                    {
                        continue;
                    }
                    mc.IsSelected = false;
                }
                else
                {
                    mc.IsSelected = true;
                }
                OnColumnsStateChangedCommand(mc);
            }

            OnPropertyChanged("CurrentSelectedTable");
        }

        public event IsTableChangedHandler IsTableChanged;

        public override void OnImportsSatisfied()
        {
            // Without an instance, this only raises the notifications below.
            if (Instance != null)
            {
                mergedTables.Source = Instance.MergedTableCollection;
                if (DataSourcesIds.Count > 0)
                {
                    // The width is eight per character of the longest data source ID, so a longest
                    // ID of 12 characters gives 96.
                    MaxWidth = DataSourcesIds.Max(w => w.Length) * 8;
                }
                // Makes the view's current item the current table. For a fresh view this is its
                // first table.
                if (MergedTables != null && MergedTables.View.Cast<MergedTable>().Count() > 0)
                {
                    CurrentSelectedTable = MergedTables.View.CurrentItem as MergedTable;
                }
            }
            OnPropertyChanged(nameof(DataSources));
            OnPropertyChanged(nameof(DataSourcesMultiTenant));
            OnPropertyChanged(nameof(OnPropertyChanged));
            OnPropertyChanged(nameof(CurrentTableMergedColumns));
        }

        public override void Refresh(string propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }
    }
}
