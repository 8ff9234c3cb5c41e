/*
 * Backs the wizard step where the user picks source tables for a dimension. It lists tables from
 * the parent's data source, sorted by name, for one source type at a time. That type is either a
 * fixed key ("stage", "help", "setup", "dim", "fact" or "metadata") or the schema name of a custom
 * framework table. The list can be narrowed by table text, by extension module, or to tables
 * related to a chosen stage table. Adding a table and editing a primary key run as queued
 * TaskRunner jobs with finish and exception callbacks. OnSelected builds the selected-tables view
 * model and attaches its events, and later steps rely on it; Execute detaches those events and
 * drops that view model.
 */
using RenveRex.Common.View.DimensionWizard;
using RenveRex.Common.ViewModel.DimensionWizard.Tabular;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.RoboticTests;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.DimensionWizard.Core
{
    /// <summary>
    /// Wizard step view model for dimension table selection; it delegates the dimension-side table
    /// list to an ISelectedTablesViewModel chosen by target mode.
    /// </summary>
    [ViewExport(typeof(SelectDimensionTablesViewModelCore))]
    public class SelectDimensionTablesViewModelCore : DimensionWizardStepViewModelBase, IDimensionWizardViewModelCore, IWizardViewModel, IViewModel
    {

        /// <summary>
        /// Created lazily on first access, with an ascending sort on Name added only at creation.
        /// Reset sets it to null, so the next access builds a fresh view and loses any filter set
        /// on the old one.
        /// </summary>
        private CollectionViewSource _sourceTablesViewSource = null;
        public CollectionViewSource SourceTablesViewSource
        {
            get
            {
                if (_sourceTablesViewSource == null)
                {
                    _sourceTablesViewSource = new CollectionViewSource();

                    _sourceTablesViewSource.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", ListSortDirection.Ascending));
                }
                return _sourceTablesViewSource;
            }
        }
        /// <summary>
        /// Null until InitAvailableSourceTypesList runs from OnSelected.
        /// </summary>
        private List<string> _availableSourceTableTypes = null;
        public List<string> AvailableSourceTableTypes
        {
            get { return _availableSourceTableTypes; }
        }

        private SourceObjectBase _selectedSourceTable = null;
        public SourceObjectBase SelectedSourceTable
        {
            get
            {
                return _selectedSourceTable;
            }
            set
            {
                _selectedSourceTable = value;
                OnPropertyChanged("SelectedSourceTable");
                OnPropertyChanged("IsSourceTableSelected");
            }
        }

        /// <summary>
        /// Holds a fixed key or a custom schema name, and defaults to "stage". The setter does not
        /// reload the table list; RefreshSourceTablesList must be called for the view to follow the
        /// new value.
        /// </summary>
        private string _selectedSourceType = "stage";
        public string SelectedSourceType
        {
            get
            {
                return _selectedSourceType;
            }
            set
            {
                _selectedSourceType = value;
                OnPropertyChanged("SelectedSourceType");
                OnPropertyChanged("IsFwOtherTablesAddPkColumnsButtonVisible");
            }
        }

        /// <summary>
        /// Read-only for bindings; it changes only through SetTotalNumberOfTables, which also
        /// raises the change notification.
        /// </summary>
        private int _totalNumberOfTables = 0;
        public int TotalNumberOfTables
        {
            get
            {
                return _totalNumberOfTables;
            }
        }

        /// <summary>
        /// Starts empty and is reset to empty in OnSelected; FilterTables reads it when it rebuilds
        /// the view filter.
        /// </summary>
        private string _tablesFilterText = string.Empty;
        public string TablesFilterText
        {
            get
            {
                return _tablesFilterText;
            }
            set
            {
                _tablesFilterText = value;
                OnPropertyChanged("TablesFilterText");
            }
        }

        /// <summary>
        /// Matched against each table's SourceExtModuleName in FilterTables; case is ignored
        /// because both sides are lowercased.
        /// </summary>
        private string _TableExtensionFilterText;
        public string TableExtensionFilterText
        {
            get
            {
                return _TableExtensionFilterText;
            }
            set
            {
                _TableExtensionFilterText = value;
                OnPropertyChanged("TableExtensionFilterText");
            }
        }

        public bool IsSourceTableSelected { get => SelectedSourceTable != null; }

        /// <summary>
        /// True for "help", "setup", "metadata" and any custom schema name; false for "stage",
        /// "dim", "fact" or null. For example, "setup" gives true and "fact" gives false.
        /// </summary>
        public bool IsFwOtherTablesAddPkColumnsButtonVisible { get => SelectedSourceType != null && SelectedSourceType != "stage" && SelectedSourceType != "dim" && SelectedSourceType != "fact"; }

        /// <summary>
        /// Assigned in OnSelected and set to null in Execute, so it is null outside the active
        /// step.
        /// </summary>
        private ISelectedTablesViewModel _selectedTablesViewModel;
        public ISelectedTablesViewModel SelectedTablesViewModel
        {
            get { return _selectedTablesViewModel; }

        }

        private DelegateCommand _editPkColumnsCommand = null;
        private DelegateCommand _addTableToDimensionCommand = null;
        private DelegateCommand<DwhDimensionSingleTableCore> _showDimPropertiesCommand = null;
        private DelegateCommand _showDataSourceExtensionsCommand = null;

        /// <summary>
        /// Back navigation is turned off for this step.
        /// </summary>
        public SelectDimensionTablesViewModelCore()
        {
            TabCaption = "Select Dimension Tables";
            CanGoBack = false;
        }

        public DelegateCommand EditPkColumnsCommand
        {
            get { if (_editPkColumnsCommand == null) _editPkColumnsCommand = new DelegateCommand(OnEditPkColumnsCommand); return _editPkColumnsCommand; }
        }

        /// <summary>
        /// Clears the info and warning banners, then opens the primary key dialog for any selected
        /// table that is not of the Nav source type. On OK, two steps run in order: the key is
        /// first written to the data source, then the in-memory table is updated. Both steps act
        /// only on SourceFrameworkTable, so other table types get the dialog but no change.
        /// </summary>
        private void OnEditPkColumnsCommand()
        {
            OnShowInfo(false, "", "");
            OnShowWarning(false, "", "");

            if (SelectedSourceTable != null
                && SelectedSourceTable.SourceType != SourceType.Nav)
            {
                EditCustomTablePkColumnsView w = new EditCustomTablePkColumnsView(SelectedSourceTable, Parent.App.MainWindow);
                bool? resultShowDailog = w.ShowDialog();
                if (resultShowDailog == true)
                {
                    OnTaskStarted(false);
                    // Passes null for the first and third callbacks; the completion callback
                    // reports success and the exception callback logs the error and shows it.
                    RenveRex.TaskNew.TaskRunner t = new TaskNew.TaskRunner(null, EditPkColumnsFinished, null, OnTaskException);
                    // The first queued step gets the checked columns as a single string; the
                    // second gets the dialog's view model so it can read each column's IsPartOfPk
                    // flag.
                    t.AddQueue(EditPkColumns, w.ViewModel.GetCheckedColumnsString());
                    t.AddQueue(SetPkColumnsOnSelectedTable, w.ViewModel);
                    t.Run(true);
                }
            }
        }

        /// <summary>
        /// Ends the busy state and reports success, adding the table name when a table is still
        /// selected. For a table named Customer the text ends "on table Customer.".
        /// </summary>
        private void EditPkColumnsFinished(object t)
        {
            OnTaskExecuted(false);
            string returnMsg = SelectedSourceTable != null ? " " + SelectedSourceTable.Name : "";
            OnShowInfo(true, "Primary key changed", "Primary key was successfully changed on table" + returnMsg + ".");
        }

        public DelegateCommand AddTableToDimensionCommand
        {
            get { if (_addTableToDimensionCommand == null) _addTableToDimensionCommand = new DelegateCommand(OnAddTableToDimensionCommand); return _addTableToDimensionCommand; }
        }

        /// <summary>
        /// Runs only when both a source table and the selected-tables view model exist. It queues
        /// AddTableToDimension for the selected table; AddTableToDimensionFinished then reloads the
        /// dimension's stage tables and recomputes CanGoNext.
        /// </summary>
        protected virtual void OnAddTableToDimensionCommand()
        {
            if (SelectedSourceTable != null && SelectedTablesViewModel != null)
            {
                OnTaskStarted(false);
                TaskNew.TaskRunner t = new TaskNew.TaskRunner(null, AddTableToDimensionFinished, null, OnTaskException);
                t.AddQueue<SourceObjectBase>(SelectedTablesViewModel.AddTableToDimension, SelectedSourceTable);
                t.Run(true);
            }
        }

        private void AddTableToDimensionFinished(object t)
        {
            SelectedTablesViewModel?.RefreshSelectedStageTables(true);
            // The next step stays disabled when no selected-tables view model exists.
            CanGoNext = SelectedTablesViewModel != null ? SelectedTablesViewModel.CanGoToNextStep() : false;
            OnTaskExecuted(false);
        }

        public DelegateCommand<DwhDimensionSingleTableCore> ShowDimPropertiesCommand
        {
            get { if (_showDimPropertiesCommand == null) _showDimPropertiesCommand = new DelegateCommand<DwhDimensionSingleTableCore>(ShowDimProperties); return _showDimPropertiesCommand; }
        }

        /// <summary>
        /// Shared failure handler for the queued tasks: it logs the exception, ends the busy state,
        /// hides the info banner and shows the error.
        /// </summary>
        private void OnTaskException(object exception)
        {
            LoggerService.LogMessage(exception);
            OnTaskExecuted(false);
            OnShowInfo(false, "", "");
            LoggerService.ShowError(exception);
        }


        /// <summary>
        /// Points the sorted view at the tables of the current source type. "stage" uses all
        /// SourceTables; the five framework keys filter FrameworkTables by their SourceType; any
        /// other non-empty value is treated as the schema of Framework_Other tables. A null or
        /// empty type leaves the source and the count unchanged.
        /// </summary>
        internal void RefreshSourceTablesList()
        {
            if (SelectedSourceType == "stage")
            {
                SourceTablesViewSource.Source = Parent.DataSource.SourceTables;
                SetTotalNumberOfTables(Parent.DataSource.SourceTables.Count);
            }
            else if (SelectedSourceType == "help")
            {
                // The view is given the deferred query itself, and Count() enumerates it once more
                // to set the total.
                var source = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.Framework_Help);
                SourceTablesViewSource.Source = source;
                SetTotalNumberOfTables(source.Count());
            }
            else if (SelectedSourceType == "setup")
            {
                var source = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.Framework_Setup);
                SourceTablesViewSource.Source = source;
                SetTotalNumberOfTables(source.Count());
            }
            else if (SelectedSourceType == "dim")
            {
                var source = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.Framework_Dim);
                SourceTablesViewSource.Source = source;
                SetTotalNumberOfTables(source.Count());
            }
            else if (SelectedSourceType == "fact")
            {
                var source = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.Framework_Fact);
                SourceTablesViewSource.Source = source;
                SetTotalNumberOfTables(source.Count());

            }
            else if (SelectedSourceType == "metadata")
            {
                var source = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.Framework_Metadata);
                SourceTablesViewSource.Source = source;
                SetTotalNumberOfTables(source.Count());

            }
            else
            {
                if (!string.IsNullOrEmpty(SelectedSourceType))
                {
                    var source = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.Framework_Other && x.SourceSchema == SelectedSourceType);
                    SourceTablesViewSource.Source = source;
                    SetTotalNumberOfTables(source.Count());
                }


            }

            // Tells bindings to re-read IsShowRelatedTablesEnabled after the source has changed.
            OnPropertyChanged("IsShowRelatedTablesEnabled");
        }

        /// <summary>
        /// When both filter texts are empty and a view exists, it installs a filter that keeps
        /// every SourceObjectBase item and returns early. This also clears any related-tables or
        /// extension-module filter that was set before.
        /// </summary>
        internal void FilterTables()
        {
            if (string.IsNullOrEmpty(TableExtensionFilterText) && string.IsNullOrEmpty(TablesFilterText) && SourceTablesViewSource.View != null)
            {
                SourceTablesViewSource.View.Filter = item =>
                {
                    SourceObjectBase table = item as SourceObjectBase;
                    if (table != null)
                    {
                        return true;
                    }

                    return false;
                };
                return;
            }

            var filterTextTable = TablesFilterText.ToLowerInvariant();
            var filterTextExtTable = string.IsNullOrEmpty(TableExtensionFilterText) ? "" : TableExtensionFilterText.ToLowerInvariant();

            // searchExt tests the raw extension text, but it is empty in exactly the cases where
            // filterTextExtTable is empty, so the two flags agree.
            var searchBoth = !string.IsNullOrEmpty(filterTextTable) && !string.IsNullOrEmpty(filterTextExtTable);
            var searchTable = !string.IsNullOrEmpty(filterTextTable);
            var searchExt = !string.IsNullOrEmpty(TableExtensionFilterText);

            if (SourceTablesViewSource.View != null)
            {
                SourceTablesViewSource.View.Filter = obj =>
                {
                    if (obj is SourceObjectBase table)
                    {
                        // Both texts are set: the module name must contain the extension text, and
                        // either the name or the ID must contain the table text. For example,
                        // extension "sales" with table text "cust" keeps a table Customer whose
                        // module is SalesExt.
                        if (searchBoth)
                        {
                            return (!string.IsNullOrEmpty(table.SourceExtModuleName) && table.SourceExtModuleName.ToLowerInvariant().Contains(filterTextExtTable)
                                && table.Name.ToLowerInvariant().Contains(filterTextTable))
                                || (!string.IsNullOrEmpty(table.SourceExtModuleName) && table.SourceExtModuleName.ToLowerInvariant().Contains(filterTextExtTable)
                                && table.ID.ToString().ToLowerInvariant().Contains(filterTextTable));
                        }

                        // Only table text is set: the name or the ID must contain it, ignoring
                        // case. For example, an ID of 1203 matches the filter "20".
                        if (searchTable && !searchExt)
                            return table.Name.ToLowerInvariant().Contains(filterTextTable)
                                || table.ID.ToString().ToLowerInvariant().Contains(filterTextTable);

                        if (!searchTable && searchExt)
                            return !string.IsNullOrEmpty(table.SourceExtModuleName)
                                && table.SourceExtModuleName.ToLowerInvariant().Contains(filterTextExtTable);
                    }
                    // Items that are not SourceObjectBase are hidden, as are tables that fail
                    // every branch above.
                    return false;
                };
            }
        }

        /// <summary>
        /// Handles ShowRelatedTablesEvent. It acts only in "stage" mode and only when the stage
        /// table's SourceTable is exactly a SourceTable. The filter keeps tables related to the
        /// stage table's ID, or tables that share a relation with matching keys, and always leaves
        /// out the source table itself. Each item is cast to SourceTable, which holds because the
        /// "stage" source is SourceTables.
        /// </summary>
        private void ShowRelatedTables(StageTableObject stageTable)
        {
            if (stageTable != null
                && stageTable.SourceTable != null
                && stageTable.SourceTable.GetType() == typeof(SourceTable)
                && SelectedSourceType == "stage")
            {
                SourceTablesViewSource.View.Filter = x =>
                    (((SourceTable)x).IsTableRelatedTo(stageTable.ID)
                    || ((stageTable.SourceTable as SourceTable).IsTableInTableRelationAndHasMatchingKeys((SourceTable)x)))
                    && !(stageTable.SourceTable.ID == ((SourceTable)x).ID);

                SourceTablesViewSource.View.Refresh();
            }

        }

        /// <summary>
        /// Renaming the dimension can change whether the step is complete, so CanGoNext is asked
        /// again from the selected-tables view model.
        /// </summary>
        internal void OnDimensionRename()
        {
            CanGoNext = SelectedTablesViewModel != null ? SelectedTablesViewModel.CanGoToNextStep() : false;
        }

        /// <summary>
        /// Opens the dimension properties dialog modally over the main window; the dialog result is
        /// ignored.
        /// </summary>
        private void ShowDimProperties(DwhDimensionSingleTableCore dwhDim)
        {
            DimPropertiesWindow w = new DimPropertiesWindow(dwhDim, Parent.App.MainWindow);
            w.ShowDialog();

        }

        /// <summary>
        /// First queued step, run by the TaskRunner. param is the column string from the dialog,
        /// and the key is written through the data source using the table's schema and name.
        /// </summary>
        private void EditPkColumns(object cancelationToken, object param)
        {
            if (SelectedSourceTable != null)
            {
                if (SelectedSourceTable.GetType() == typeof(SourceFrameworkTable))
                {
                    string columnsString = param.ToString();
                    Parent.DataSource.SetTablePrimaryKey((SelectedSourceTable as SourceFrameworkTable).SourceSchema, (SelectedSourceTable as SourceFrameworkTable).Name, columnsString);
                }
            }
        }

        /// <summary>
        /// Second queued step: it rebuilds the in-memory primary key so it matches what was saved.
        /// A table without a key gets a new one through AddIndex(1); an existing key is cleared.
        /// Then every column marked IsPartOfPk is looked up by name in the table's Columns and
        /// added in dialog order; names with no match are skipped.
        /// </summary>
        private void SetPkColumnsOnSelectedTable(object cancelationToken, object param)
        {
            if (SelectedSourceTable != null)
            {
                if (SelectedSourceTable.GetType() == typeof(SourceFrameworkTable))
                {
                    SourceFrameworkTable table = SelectedSourceTable as SourceFrameworkTable;

                    if (table.PrimaryKey == null)
                        table.AddIndex(1);
                    else
                        table.PrimaryKey.ClearIndex();

                    EditCustomTablePkColumnsViewModel vm = param as EditCustomTablePkColumnsViewModel;

                    foreach (SourceColumnPk col in vm.SelectedTableColumns.Where(x => x.IsPartOfPk))
                    {
                        var targetCol = (SelectedSourceTable as SourceFrameworkTable).Columns.FirstOrDefault(x => x.Name == col.Name);
                        if (targetCol != null)
                            table.PrimaryKey.AddKeyColumn(targetCol);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the type list: the six fixed keys first, then each distinct Framework_Other
        /// schema in descending order. For example, schemas "abc" and "xyz" are added after
        /// "metadata" as "xyz" then "abc".
        /// </summary>
        private void InitAvailableSourceTypesList()
        {
            string currentlySelectedSourceType = SelectedSourceType;

            _availableSourceTableTypes = new List<string>();
            _availableSourceTableTypes.Add("stage");
            _availableSourceTableTypes.Add("help");
            _availableSourceTableTypes.Add("setup");
            _availableSourceTableTypes.Add("dim");
            _availableSourceTableTypes.Add("fact");
            _availableSourceTableTypes.Add("metadata");


            if (Parent.DataSource.FrameworkTables != null)
            {
                var customSchemas = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.Framework_Other).Select(y => y.SourceSchema).Distinct();

                if (customSchemas != null && customSchemas.Any())
                {
                    foreach (var schema in customSchemas.OrderByDescending(x => x))
                        _availableSourceTableTypes.Add(schema);
                }
            }
            OnPropertyChanged("AvailableSourceTableTypes");

            // Keeps the current selection and falls back to "stage" only when it is null or empty.
            // The backing field is written directly, so only SelectedSourceType is raised, not the
            // button visibility property.
            _selectedSourceType = string.IsNullOrEmpty(currentlySelectedSourceType) ? "stage" : currentlySelectedSourceType;
            OnPropertyChanged("SelectedSourceType");
        }

        /// <summary>
        /// Stores the count and notifies bindings.
        /// </summary>
        protected void SetTotalNumberOfTables(int no)
        {
            _totalNumberOfTables = no;
            OnPropertyChanged("TotalNumberOfTables");
        }

        /// <summary>
        /// Handler for the selected-tables view model's RefreshCanGoNext event.
        /// </summary>
        private void RefreshCanGoToNextStep(bool canGoNext)
        {
            CanGoNext = canGoNext;
        }

        #region IViewModel methods

        /// <summary>
        /// Nothing to refresh here; the data is reloaded in OnSelected.
        /// </summary>
        public override void Refresh(string propertyName = "")
        { }

        #endregion

        #region IDimensionWizardViewModelCore methods

        /// <summary>
        /// Drops the selection and the view source without raising notifications; OnSelected later
        /// raises SourceTablesViewSource so bindings pick up the new view.
        /// </summary>
        public virtual void Reset()
        {
            _selectedSourceTable = null;
            _sourceTablesViewSource = null;
        }

        /// <summary>
        /// Uses the tabular implementation for Analysis_Tabular and Analysis_PBI_XMLAendpoint and
        /// the multidimensional one otherwise. Events are attached before any refresh, so events
        /// raised during the refresh reach this step. Types are set up before the list is loaded
        /// because RefreshSourceTablesList depends on SelectedSourceType.
        /// </summary>
        public virtual void OnSelected()
        {
            if (CurrentInstanceTargetMode == InstanceTargetMode.Analysis_Tabular
                || CurrentInstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
            {
                _selectedTablesViewModel = new SelectTabularDimensionTablesSingleTableViewModel(Parent, LoggerService);
            }
            else
            {
                _selectedTablesViewModel = new SelectMultiDimDimensionTablesSingleTableViewModel(Parent, LoggerService);
            }
            AttachSelectedTablesVmEvents();
            InitAvailableSourceTypesList();
            TablesFilterText = string.Empty;
            
            RefreshSourceTablesList();
            SelectedTablesViewModel?.RefreshSelectedStageTables(true);

            // The step's completion state comes from the selected-tables view model and is false
            // when there is none.
            CanGoNext = CanGoNext = SelectedTablesViewModel != null ? SelectedTablesViewModel.CanGoToNextStep() : false;
            OnPropertyChanged("SourceTablesViewSource");
            OnPropertyChanged("CurrentInstanceTargetMode");
            OnPropertyChanged("SelectedTablesViewModel");

            ((INamedObject)Parent.DimensionObjectManaging)?.RefreshBI4Name();

            OnShowInfo(false, "", "");
        }

        /// <summary>
        /// Marks the buttons of later steps (sequence number above 2) as finished and resets this
        /// step and earlier ones, then detaches and drops the selected-tables view model. It always
        /// returns true. OnSelected must have run first, because detaching reads
        /// SelectedTablesViewModel.
        /// </summary>
        public virtual bool? Execute()
        {
            foreach (WizardButton wizButton in Parent.WizardButtons.Where(x => x.ViewSquenceNumber > this.ViewSquenceNumber))
                wizButton.IsFinished = true;
            foreach (WizardButton wizButton in Parent.WizardButtons.Where(x => x.ViewSquenceNumber <= this.ViewSquenceNumber))
                wizButton.IsFinished = false;

            DetachSelectedTablesVmEvents();
            _selectedTablesViewModel = null;
            return true;
        }

        public string ViewName
        {
            get { return "Dimension Tables"; }
        }

        /// <summary>
        /// Fixed position 2, which Execute compares against each wizard button's sequence number.
        /// </summary>
        public int ViewSquenceNumber
        {
            get { return 2; }
        }

        #endregion

        #region IViewModel events

        /// <summary>
        /// Explicit interface event that forwards add and remove to the base class event.
        /// </summary>
        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
        {
            add
            {
                base.ChangeSaveStateEvent += value;
            }

            remove
            {
                base.ChangeSaveStateEvent -= value;
            }
        }

        #endregion

        #region eventhandlers

        /// <summary>
        /// Subscribes to the completion and related-tables events; SelectedTablesViewModel must
        /// already be assigned.
        /// </summary>
        private void AttachSelectedTablesVmEvents()
        {
            SelectedTablesViewModel.RefreshCanGoNext += RefreshCanGoToNextStep;
            SelectedTablesViewModel.ShowRelatedTablesEvent += ShowRelatedTables;
        }

        private void DetachSelectedTablesVmEvents()
        {
            SelectedTablesViewModel.RefreshCanGoNext -= RefreshCanGoToNextStep;
            SelectedTablesViewModel.ShowRelatedTablesEvent -= ShowRelatedTables;

        }
        #endregion

        public DelegateCommand ShowDataSourceExtensionsCommand
        {
            get { if (_showDataSourceExtensionsCommand == null) _showDataSourceExtensionsCommand = new DelegateCommand(OnShowDataSourceExtensionsCommand); return _showDataSourceExtensionsCommand; }
        }

        /// <summary>
        /// Collects the distinct non-empty module names from MergedTables and shows them in the
        /// extensions dialog in cube wizard mode. On OK, the view keeps a table when its lowercased
        /// name or ID contains any selected module name, so an empty selection hides every table.
        /// On cancel, FilterTables restores the text-based filter.
        /// </summary>
        private void OnShowDataSourceExtensionsCommand()
        {
            List<string> moduleNames = Parent.DataSource.MergedTables.Where(l => !string.IsNullOrEmpty(l.TableModuleName)).Select(o => o.TableModuleName).Distinct().ToList();

            List<ModuleNameExternal> moduleNamesExternal = new List<ModuleNameExternal>();

            foreach (string mn in moduleNames)
            {
                moduleNamesExternal.Add(new ModuleNameExternal() { ModuleName = mn });
            }

            DisplayDataSourceExtensionsViewModel viewModel = new DisplayDataSourceExtensionsViewModel(moduleNamesExternal, Parent.App);
            viewModel.IsCWVM = true;
            // The two mode flags are kept opposite, so the dialog runs only as the cube wizard
            // variant.
            viewModel.IsTablesColumnsVM = !viewModel.IsCWVM;
            RenveRex.Common.View.CubeWizard.OtherWindows.DisplayDataSourceExtensionsWindow w
                = new RenveRex.Common.View.CubeWizard.OtherWindows.DisplayDataSourceExtensionsWindow(viewModel);


            bool? resultShowDailog = w.ShowDialog();
            if (resultShowDailog == true)
            {
                var filtered = viewModel.DSModuleNamesFiltered.Where(l => l.IsSelected).Select(l => l.ModuleName).ToList();
                if (SourceTablesViewSource.View != null)
                {
                    SourceTablesViewSource.View.Filter = obj =>
                    {
                        if (obj is SourceObjectBase table)
                        {
                            foreach (string f in filtered)
                            {
                                if (table.Name.ToLowerInvariant().Contains(f)
                                                || table.ID.ToString().ToLowerInvariant().Contains(f))
                                    return true;
                            }
                        }
                        return false;
                    };
                }
            }
            else
            {
                FilterTables();
            }
        }
    }
}
