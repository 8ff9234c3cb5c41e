/*
 * Shared base for wizard steps that browse one kind of source. Selecting a source loads all its
 * tables through BindTables, and selecting a table loads its columns through BindColumns; each
 * full list is kept aside and copied into the bound collection through IsTableShown or
 * IsColumnShown. The metadata, deploy and process commands queue the subclass's action on the
 * selected source as a task, and TaskFinished reloads the tables and marks the instance unsaved.
 * Subclasses supply the source list, the binding, the filters and the actions, and Matches is the
 * case-insensitive substring test for the filter strings.
 */
using RenveRex.Model;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace RenveRex.Common.ViewModel.BaseClasses
{
    /// <summary>
    /// A wizard step over the instance's sources of one kind: the tables and columns of the
    /// selected source, narrowed by the filter boxes, and its metadata, deploy and process actions.
    /// </summary>
    public abstract class SourcesStepViewModelBase<TParent, TSource, TTable, TColumn> : WizardStepViewModelBase<TParent>
        where TSource : class where TTable : class
    {
        private TSource selectedDataSource;
        private TTable selectedTable;
        /// <summary>
        /// Unfiltered tables of the selected source; FilterTables rebuilds Tables from this list.
        /// </summary>
        private List<TTable> allTables = new List<TTable>();

        [Import(typeof(ICustomizationService))]
        protected ICustomizationService CustomizationService { get; set; }

        protected SourcesStepViewModelBase()
        {
            WizardButtonsVisible = Visibility.Hidden;
        }

        #region Properties
        public abstract ObservableCollection<TSource> DataSources { get; }

        public TSource SelectedDataSource
        {
            get => selectedDataSource;
            set
            {
                selectedDataSource = value;
                OnPropertyChanged(nameof(SelectedDataSource));
                // A null source gives an empty list, so FilterTables clears Tables; the selected
                // table is not reset here.
                allTables = value == null ? new List<TTable>() : BindTables(value);
                FilterTables();
            }
        }

        public ObservableCollection<TTable> Tables { get; } = new ObservableCollection<TTable>();

        public TTable SelectedTable
        {
            get => selectedTable;
            set
            {
                selectedTable = value;
                OnPropertyChanged(nameof(SelectedTable));
                // Columns are read with SelectedDataSource as it stands, which is null if a table
                // is set while no source is selected.
                AllColumns = value == null ? new List<TColumn>() : BindColumns(SelectedDataSource, value);
                FilterColumns();
                // Subclass hook, called after Columns has been rebuilt.
                OnSelectColumns();
            }
        }

        protected List<TColumn> AllColumns { get; private set; } = new List<TColumn>();

        public ObservableCollection<TColumn> Columns { get; } = new ObservableCollection<TColumn>();

        /// <summary>
        /// The filter strings are plain auto-properties that raise no change notice; FilterTables
        /// or FilterColumns has to be called after a change for the lists to update.
        /// </summary>
        public string TableFilter { get; set; } = string.Empty;
        public string SchemaFilter { get; set; } = string.Empty;
        public string ColumnFilter { get; set; } = string.Empty;
        public string DataTypeFilter { get; set; } = string.Empty;
        #endregion

        #region Commands
        DelegateCommand _addDataSourceCommand = null;
        public DelegateCommand AddDataSourceCommand
        {
            get
            {
                // Each command is created on first read and reused after that.
                if (_addDataSourceCommand == null)
                    _addDataSourceCommand = new DelegateCommand(OnAddDataSource);
                return _addDataSourceCommand;
            }
        }

        DelegateCommand _metadataCommand = null;
        public DelegateCommand MetadataCommand
        {
            get
            {
                if (_metadataCommand == null)
                    _metadataCommand = new DelegateCommand(() => RunOnSelected("Reading metadata ...", GetMetadata));
                return _metadataCommand;
            }
        }

        DelegateCommand _deployCommand = null;
        public DelegateCommand DeployCommand
        {
            get
            {
                if (_deployCommand == null)
                    _deployCommand = new DelegateCommand(() => RunOnSelected("Deploying ...", Deploy));
                return _deployCommand;
            }
        }

        DelegateCommand _processCommand = null;
        public DelegateCommand ProcessCommand
        {
            get
            {
                if (_processCommand == null)
                    _processCommand = new DelegateCommand(() => RunOnSelected("Processing ...", Process));
                return _processCommand;
            }
        }
        #endregion

        #region Methods
        protected abstract List<TTable> BindTables(TSource source);
        protected abstract List<TColumn> BindColumns(TSource source, TTable table);
        protected abstract bool IsTableShown(TTable table);
        protected abstract bool IsColumnShown(TColumn column);
        protected abstract void OnAddDataSource();
        protected abstract void GetMetadata(TSource source);
        protected abstract void Deploy(TSource source);
        protected abstract void Process(TSource source);
        protected abstract string SourceName(TSource source);

        /// <summary>
        /// Adds a new source to the instance and selects it; the instance is marked unsaved.
        /// </summary>
        protected void AddDataSource(TSource source)
        {
            // The source is added before it is selected, so the list already holds the item the
            // selection points to.
            DataSources.Add(source);
            SelectedDataSource = source;
            ChangeSaveState();
        }

        private void RunOnSelected(string title, Action<TSource> action)
        {
            // With no source selected the command does nothing; otherwise the action is queued on
            // a task titled with the step text and the source's name.
            if (SelectedDataSource == null)
                return;

            RunTask(title, SourceName(SelectedDataSource), tr => tr.AddQueue(action, SelectedDataSource));
        }

        /// <summary>
        /// The tables are read again, and the instance is marked unsaved, as the actions change
        /// the source's schemas.
        /// </summary>
        protected override void TaskFinished(object obj)
        {
            base.TaskFinished(obj);
            // Assigning the property to itself runs its setter, which rebinds and refilters the
            // tables of the same source.
            SelectedDataSource = SelectedDataSource;
            ChangeSaveState();
        }

        public void FilterTables()
        {
            // Clearing and re-adding keeps the same ObservableCollection instance the view is
            // bound to.
            Tables.Clear();
            foreach (TTable table in allTables.Where(IsTableShown))
                Tables.Add(table);
        }

        public void FilterColumns()
        {
            Columns.Clear();
            foreach (TColumn column in AllColumns.Where(IsColumnShown))
                Columns.Add(column);
        }

        public virtual void OnSelectColumns()
        {
        }

        protected static bool Matches(string value, string filter)
        {
            // A null or empty filter matches everything and a null value counts as empty; for
            // example Matches("SalesFact", "fact") is true and Matches(null, "x") is false.
            return string.IsNullOrEmpty(filter) || (value ?? string.Empty).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }
        #endregion

        #region IWizardViewModel
        /// <summary>
        /// Fixed at 1 for every sources step.
        /// </summary>
        public int ViewSquenceNumber => 1;

        public bool? Execute()
        {
            return null;
        }

        public void OnSelected()
        {
            // Raises a change for DataSources so the view reads the abstract collection again each
            // time the step is shown.
            OnPropertyChanged(nameof(DataSources));
        }
        #endregion
    }
}
