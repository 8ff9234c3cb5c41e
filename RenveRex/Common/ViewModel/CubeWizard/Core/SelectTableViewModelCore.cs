/*
 * Drives the wizard step where the user browses source tables, builds the ordered list of stage
 * tables, and edits each table's join relation and its conditions. OnSelected rebuilds the
 * source-type list, reloads and sorts the browsable tables for the current type, asks a derived
 * class to refresh the stage tables, and recomputes CanGoNext. The text filter, the extension
 * filter and the suggested-tables command each replace the filter on the same
 * SourceTablesViewSource view. Adding and removing tables run the virtual hooks through a
 * TaskRunner and refresh afterwards. SelectedStageTable is the shared state: setting it re-raises
 * the dependent flags and reloads the condition containers of its relation.
 */
using RenveRex.Common.View.CubeWizard;
using RenveRex.Common.View.CubeWizard.OtherWindows;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.CubeWizard.Core
{
    /// <summary>
    /// Base view model for the table-selection step. The add, remove and stage-refresh hooks are
    /// empty virtual methods here, and CanGoToNextStep always returns true.
    /// </summary>
    public class SelectTableViewModelCore : CubeWizardStepViewModelBase, ICubeWizardViewModelCore
    {
        #region Private Variables

        /// <summary>
        /// Created on first access of SourceTablesViewSource. Reset sets it back to null, so the
        /// next access builds a fresh instance with no Source.
        /// </summary>
        private CollectionViewSource _sourceTablesViewSource = null;
        /// <summary>
        /// Stays null until InitAvailableSourceTypesList builds it.
        /// </summary>
        private List<string> _availableSourceTableTypes = null;
        public bool CanMoveStageTableObjectUp
        {
            // Index 0 is excluded as well as the main table, so a row can rise only from index 2
            // upward. With four tables, rows 2 and 3 can move up and row 1 cannot.
            get => IsStageTableSelected && !SelectedStageTable.IsMainTable && SelectedStageTables.IndexOf(SelectedStageTable) > 1;
        }

        public bool CanMoveStageTableObjectDown
        {
            // The last row cannot move down. With four tables, rows 0 to 2 qualify unless they are
            // the main table.
            get => IsStageTableSelected && !SelectedStageTable.IsMainTable && SelectedStageTables.IndexOf(SelectedStageTable) < SelectedStageTables.Count - 1;
        }

        private SourceObjectBase _selectedSourceTable = null;
        /// <summary>
        /// Starts on "stage". RefreshSourceTablesList compares this string against the fixed type
        /// names, and any other non-empty value is treated as a schema name.
        /// </summary>
        private string _selectedSourceType = "stage";
        private string _tableFilterText = string.Empty;
        private string _TableExtensionFilterText = string.Empty;
        /// <summary>
        /// Only RefreshSourceTablesList writes this; it raises TotalNumberOfTables afterwards.
        /// </summary>
        private int _totalNumberOfTables = 0;

        private CollectionViewSource _selectedStageTablesViewSource = null;
        /// <summary>
        /// Nothing in this class assigns this list. The move checks, AddRelation and
        /// SelectedStageTables all read it, so a derived class must fill it before those run.
        /// </summary>
        protected List<StageTableObject> _selectedStageTables = null;
        private StageTableObject _selectedStageTable = null;

        /// <summary>
        /// The constructor adds these five containers to RelationConditionsCollection once, in a
        /// fixed order. After that, only their Collection targets are swapped, by
        /// ReloadConditionsCollectionForSelectedTableRelation.
        /// </summary>
        private CollectionContainer RelatedFieldRelationshipsContainer { get; set; }
        private CollectionContainer RelatedFixedFieldRelationshipsContainer { get; set; }
        private CollectionContainer FixedFieldRelationshipsContainer { get; set; }
        private CollectionContainer RelatedStringRelationshipsContainer { get; set; }
        private CollectionContainer FixedStringRelationshipContainer { get; set; }
        private object _selectedRelationCondition = null;

        #endregion

        #region Public Properties


        
        /// <summary>
        /// Each add or remove command replaces this with a new runner.
        /// </summary>
        protected TaskRunner Tasking { get; set; }
        
        public CollectionViewSource SourceTablesViewSource
        {
            get
            {
                if (_sourceTablesViewSource == null)
                {
                    _sourceTablesViewSource = new CollectionViewSource();
                    // Sorting is attached once when the view source is created, so it survives
                    // every later change of Source and filter.
                    _sourceTablesViewSource.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                }

                return _sourceTablesViewSource;
            }
        }

        public List<string> AvailableSourceTableTypes
        {
            get => _availableSourceTableTypes;
        }

        public SourceObjectBase SelectedSourceTable
        {
            get => _selectedSourceTable;

            set
            {
                _selectedSourceTable = value;
                OnPropertyChanged("SelectedSourceTable");
            }
        }

        public string SelectedSourceType
        {
            get => _selectedSourceType;

            set
            {
                _selectedSourceType = value;
                OnPropertyChanged("SelectedSourceType");
            }
        }

        public string TableFilterText
        {
            get => _tableFilterText;

            set
            {
                _tableFilterText = value;
                OnPropertyChanged("TableFilterText");
            }
        }

        public string TableExtensionFilterText
        {
            get => _TableExtensionFilterText;

            set
            {
                _TableExtensionFilterText = value;
                OnPropertyChanged("TableExtensionFilterText");
            }
        }

        public int TotalNumberOfTables
        {
            get => _totalNumberOfTables;
        }

        public CollectionViewSource SelectedStageTablesViewSource
        {
            get
            {
                // Lazily created, without a sort.
                if (_selectedStageTablesViewSource == null) _selectedStageTablesViewSource = new CollectionViewSource();
                return _selectedStageTablesViewSource;
            }
        }


        protected List<StageTableObject> SelectedStageTables
        {
            get => _selectedStageTables;
        }

        public StageTableObject SelectedStageTable
        {
            get => _selectedStageTable;

            set
            {
                // Every flag that depends on the selection is re-raised here, because none of them
                // notifies on its own.
                _selectedStageTable = value;
                OnPropertyChanged("SelectedStageTable");
                OnPropertyChanged("IsStageTableSelected");
                OnPropertyChanged("IsShowRelatedTablesEnabled");
                OnPropertyChanged("CanRemoveTable");
                OnPropertyChanged("HasTableRelation");
                OnPropertyChanged("RelationsEditEnabled");
                OnPropertyChanged("CanMoveStageTableObjectUp");
                OnPropertyChanged("CanMoveStageTableObjectDown");
                // The condition containers must follow the new selection. Without this reload, the
                // conditions of the previous table's relation would stay on screen.
                ReloadConditionsCollectionForSelectedTableRelation();
            }
        }

        public bool IsStageTableSelected
        {
            get => _selectedStageTable != null;
        }

        public bool IsShowRelatedTablesEnabled
        {
            get
            {
                // Enabled only for a Nav source table while the "stage" list is shown. That
                // matches the two conditions OnShowSuggestedTablesCommand checks before it
                // filters.
                if(SelectedStageTable != null && SelectedStageTable.SourceTable != null && SelectedStageTable.SourceTable.SourceType == SourceType.Nav && SelectedSourceType == "stage")
                    return true;
                else
                    return false;
            }
        }

        public bool CanRemoveTable
        {
            // The main table can never be removed. Any other selected table can.
            get => IsStageTableSelected && !SelectedStageTable.IsMainTable;
        }

        /// <summary>
        /// Null when nothing is selected or the selected table has no relation.
        /// </summary>
        public StageTableRelation<ISqlTable, StageColumnObject> TableRelation => SelectedStageTable?.TableRelation;

        public IEnumerable<JoinType> JoinTypesCollection => Enum.GetValues(typeof(JoinType)).Cast<JoinType>();

        public bool HasTableRelation => TableRelation != null;

        /// <summary>
        /// Editing is off when there is no relation or its join is Cross. JoinTypeChangedCommand
        /// re-raises this after the join type changes.
        /// </summary>
        public bool RelationsEditEnabled => HasTableRelation && TableRelation.JoinType != JoinType.Cross;

        public object SelectedRelationCondition
        {
            get => _selectedRelationCondition;
            set
            {
                _selectedRelationCondition = value;
                OnPropertyChanged("SelectedRelationCondition");
                // IsRelationConditionSelected is derived from the same field, so it is raised
                // together with it.
                OnPropertyChanged("IsRelationConditionSelected");
            }
        }

        public CompositeCollection RelationConditionsCollection { get; set; }

        public bool IsRelationConditionSelected => _selectedRelationCondition != null;


        #endregion

        #region Constructor

        public SelectTableViewModelCore() : base()
        {
            TabCaption = "Select Table";
            // This is the step with which the wizard's back navigation starts, so going back is
            // disabled.
            CanGoBack = false;

            // The composite shows the five containers' items one after another, in the order they
            // are added below.
            RelationConditionsCollection = new CompositeCollection();

            RelatedFieldRelationshipsContainer = new CollectionContainer();
            RelatedFixedFieldRelationshipsContainer = new CollectionContainer();
            FixedFieldRelationshipsContainer = new CollectionContainer();
            RelatedStringRelationshipsContainer = new CollectionContainer();
            FixedStringRelationshipContainer = new CollectionContainer();

            RelationConditionsCollection.Add(RelatedFieldRelationshipsContainer);
            RelationConditionsCollection.Add(RelatedFixedFieldRelationshipsContainer);
            RelationConditionsCollection.Add(FixedFieldRelationshipsContainer);
            RelationConditionsCollection.Add(RelatedStringRelationshipsContainer);
            RelationConditionsCollection.Add(FixedStringRelationshipContainer);
            
        }

        #endregion

        #region Public Commands

        private DelegateCommand<FactObjectCore> _showFactPropertiesCommand = null;
        public DelegateCommand<FactObjectCore> ShowFactPropertiesCommand
        {
            get
            {
                // Each command is created on first access and then reused.
                if (_showFactPropertiesCommand == null) _showFactPropertiesCommand = new DelegateCommand<FactObjectCore>(ShowFactProp);
                return _showFactPropertiesCommand;
            }
        }

        private DelegateCommand _showSuggestedTablesCommand = null;
        public DelegateCommand ShowSuggestedTablesCommand
        {
            get
            {
                if (_showSuggestedTablesCommand == null) _showSuggestedTablesCommand = new DelegateCommand(OnShowSuggestedTablesCommand);
                return _showSuggestedTablesCommand;
            }
        }

        private DelegateCommand _addTableToFactCommand = null;
        public DelegateCommand AddTableToFactCommand
        {
            get
            {
                if (_addTableToFactCommand == null) _addTableToFactCommand = new DelegateCommand(OnAddTableToFactCommand);
                return _addTableToFactCommand;
            }
        }

        private DelegateCommand _removeTableFromFactCommand = null;
        public DelegateCommand RemoveTableFromFactCommand
        {
            get
            {
                if (_removeTableFromFactCommand == null) _removeTableFromFactCommand = new DelegateCommand(OnRemoveTableFromFactCommand);
                return _removeTableFromFactCommand;
            }
        }

        private DelegateCommand<FactObjectCore> _moveStageTableUpCommand = null;
        public DelegateCommand<FactObjectCore> MoveStageTableUpCommand
        {
            get
            {
                if (_moveStageTableUpCommand == null) _moveStageTableUpCommand = new DelegateCommand<FactObjectCore>(MoveTableUp);
                return _moveStageTableUpCommand;
            }
        }

        private DelegateCommand<FactObjectCore> _moveStageTableDownCommand = null;
        public DelegateCommand<FactObjectCore> MoveStageTableDownCommand
        {
            get
            {
                if (_moveStageTableDownCommand == null) _moveStageTableDownCommand = new DelegateCommand<FactObjectCore>(MoveTableDown);
                return _moveStageTableDownCommand;
            }
        }

        private DelegateCommand _joinTypeChangedCommand = null;
        public DelegateCommand JoinTypeChangedCommand
        {
            get
            {
                // Changing the join type only needs RelationsEditEnabled re-evaluated, since Cross
                // disables editing.
                if (_joinTypeChangedCommand == null) _joinTypeChangedCommand = new DelegateCommand(() => OnPropertyChanged("RelationsEditEnabled"));
                return _joinTypeChangedCommand;
            }
        }

        #endregion

        #region Command Methods   

        private void ShowFactProp(FactObjectCore fact)
        {
            // Opens a modal properties window for the parent's measure group, owned by the main
            // window.
            FactPropertiesWindow fp = new FactPropertiesWindow(this.Parent.MeasureGroupObjectManaging, this.Parent.App.MainWindow);
            fp.ShowDialog();
        }

        internal void OnMeasureGroupRenamed()
        {
            // A rename can change whether the step is complete, so the next-step flag is
            // recomputed.
            CanGoNext = CanGoToNextStep();
        }

        private void OnShowSuggestedTablesCommand()
        {
            {
                // The type is matched exactly with GetType, so subclasses of SourceTable do not
                // qualify. The check also requires the stage list, because the filter below casts
                // every row to SourceTable.
                if (SelectedStageTable != null && SelectedStageTable.SourceTable != null && SelectedStageTable.SourceTable.GetType() == typeof(RenveRex.Model.CustomizationModuleRepository.SourceTable) && SelectedSourceType == "stage")
                {
                    // A row stays visible if it is related to the selected stage table with
                    // matching keys, or if the selected table's relation includes that row with
                    // matching keys.
                    SourceTablesViewSource.View.Filter = (x) => ((RenveRex.Model.CustomizationModuleRepository.SourceTable)x).IsTableRelatedAndHasMatchingKeys(SelectedStageTable) ||
                    (SelectedStageTable.SourceTable as SourceTable).IsTableInTableRelationAndHasMatchingKeys((RenveRex.Model.CustomizationModuleRepository.SourceTable)x);
                    // Refresh re-runs the new predicate over the current rows.
                    SourceTablesViewSource.View.Refresh();
                }
            }
        }

        internal void ShowDataSourceExtensionsWindows()
        {
            List<ModuleNameExternal> ModuleExtensions = new List<ModuleNameExternal>();

            // Only data sources whose version number is 11 or higher are scanned for extension
            // modules.
            foreach (var itemDS in Parent.App.Instance.DataSources.Where(l => l.DataSorceVersionDouble >= 11))
            {
                // The data source's ID is appended to each module's details string after a comma.
                var dsID = Parent.App.Instance.DataSources.Where(l => l == itemDS).FirstOrDefault().ID;

                int itemDSIndex = Parent.App.Instance.DataSources.ToList().IndexOf(itemDS);
                // Keeps only tables with extension details, and projects each one to its module
                // name plus "details,ID".
                var ExtModuleNames = Parent.App.Instance.DataSources[itemDSIndex].TableList.Where(l => !string.IsNullOrEmpty(l.ExtensionDetails)).Select(o => new ModuleNameExternal()
                {
                    ModuleName = o.TableModuleName,
                    ModuleNameDetails = $"{o.ExtensionDetails},{dsID}"
                }).Distinct().ToList();

                foreach (var itemDST in ExtModuleNames)
                {
                    // Module names are de-duplicated across data sources, and the first data
                    // source wins. If two sources both expose module "X", only the details
                    // carrying the first source's ID are kept.
                    if (!ModuleExtensions.Exists(l => l.ModuleName == itemDST.ModuleName))
                    {
                        ModuleExtensions.Add(new ModuleNameExternal()
                        {
                            ModuleName = itemDST.ModuleName,
                            ModuleNameDetails = itemDST.ModuleNameDetails
                        });
                    }
                }
            }

            DisplayDataSourceExtensionsViewModel dEvm = new DisplayDataSourceExtensionsViewModel(ModuleExtensions, Parent.App);
            dEvm.IsCWVM = true;
            // The two flags are set as opposites, which marks the dialog as opened from the cube
            // wizard.
            dEvm.IsTablesColumnsVM = !dEvm.IsCWVM;
            DisplayDataSourceExtensionsWindow dew = new DisplayDataSourceExtensionsWindow(dEvm);

            // On OK, the list keeps rows whose lower-cased name or ID contains any selected module
            // name. With nothing selected, every row is hidden.
            if (dew.ShowDialog() == true)
            {
                List<string> filtered = dEvm.DSModuleNamesFiltered.Where(l => l.IsSelected).Select(l => l.ModuleName).ToList();
                if (SourceTablesViewSource.View != null)
                {
                    SourceTablesViewSource.View.Filter =
                        (obj) =>
                        {
                            var item = obj as RenveRex.Model.CustomizationModuleRepository.SourceObjectBase;
                            if (item != null && filtered != null)
                            {
                                foreach (string m in filtered)
                                {
                                    if (item.Name.ToLowerInvariant().Contains(m) || item.ID.ToString().ToLowerInvariant().Contains(m)) return true;
                                }
                            }
                            return false;
                        };
                }
            }
            else
            {
                List<string> filtered = dEvm.DSModuleNamesFiltered.Where(l => l.IsSelected).Select(l => l.ModuleName).ToList();
                List<int> tablesfiltered =
                    Parent.DataSource.SourceTables.Where(tbl => !string.IsNullOrEmpty(tbl.SourceExtModuleName) && filtered.Exists(l => l.ToLowerInvariant() == tbl.SourceExtModuleName.ToLowerInvariant())).Select(tbl => tbl.ID).ToList();

                // When the dialog is not confirmed, the ordinary text-based filter is applied
                // again.
                FilterTables();
            }
        }

        private void InitAvailableSourceTypesList()
        {
            // The current selection is captured so that rebuilding the list does not reset it.
            string prevSelectedType = SelectedSourceType;

            // The list is rebuilt on every call. Six fixed type names come first, then the
            // distinct schemas of the Framework_Other tables.
            _availableSourceTableTypes = new List<string>();
            _availableSourceTableTypes.Add("stage");
            _availableSourceTableTypes.Add("help");
            _availableSourceTableTypes.Add("setup");
            _availableSourceTableTypes.Add("dim");
            _availableSourceTableTypes.Add("fact");
            _availableSourceTableTypes.Add("metadata");

            if (Parent.DataSource.FrameworkTables != null)
            {
                var sources = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.Framework_Other).Select(y => y.SourceSchema).Distinct();
                if (sources != null && sources.Any())
                {
                    // Schemas are appended in descending order. For example, "abc" and "xyz" are
                    // added as "xyz", then "abc".
                    foreach (var source in sources.OrderByDescending(x => x)) _availableSourceTableTypes.Add(source);
                }
            }

            OnPropertyChanged("AvailableSourceTableTypes");

            // The previous choice is restored even if it is no longer in the list. Only an empty
            // value falls back to "stage". The backing field is set directly, and the event is
            // raised by hand.
            _selectedSourceType = string.IsNullOrEmpty(prevSelectedType) ? "stage" : prevSelectedType;
            OnPropertyChanged("SelectedSourceType");
        }

        /// <summary>
        /// Points the view source at the tables of the current type and records their count. Any
        /// unrecognised non-empty type is treated as a Framework_Other schema name. An empty type
        /// leaves both the source and the count unchanged.
        /// </summary>
        internal void RefreshSourceTablesList()
        {
            if (Parent != null && Parent.DataSource != null)
            {
                if (SelectedSourceType == "stage")
                {
                    // The stage case binds the SourceTables collection itself. The other cases
                    // bind filtered queries over FrameworkTables.
                    SourceTablesViewSource.Source = Parent.DataSource.SourceTables;
                    _totalNumberOfTables = Parent.DataSource.SourceTables.Count;
                }
                else if (SelectedSourceType == "help")
                {
                    var model = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.Framework_Help);
                    SourceTablesViewSource.Source = model;
                    // Count enumerates the query once more to get the total shown in the header.
                    _totalNumberOfTables = model.Count();
                }
                else if (SelectedSourceType == "setup")
                {
                    var model = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.Framework_Setup);
                    SourceTablesViewSource.Source = model;
                    _totalNumberOfTables = model.Count();
                }
                else if (SelectedSourceType == "dim")
                {
                    var model = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.Framework_Dim);
                    SourceTablesViewSource.Source = model;
                    _totalNumberOfTables = model.Count();
                }
                else if (SelectedSourceType == "fact")
                {
                    var model = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.Framework_Fact);
                    SourceTablesViewSource.Source = model;
                    _totalNumberOfTables = model.Count();
                }
                else if (SelectedSourceType == "metadata")
                {
                    var model = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.Framework_Metadata);
                    SourceTablesViewSource.Source = model;
                    _totalNumberOfTables = model.Count();
                }
                else if (!string.IsNullOrEmpty(SelectedSourceType))
                {
                    var model = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.Framework_Other && x.SourceSchema == SelectedSourceType);
                    SourceTablesViewSource.Source = model;
                    _totalNumberOfTables = model.Count();
                }
            }
            else
            {
                // Without a parent data source, the list is emptied and the count is zeroed.
                SourceTablesViewSource.Source = null;
                _totalNumberOfTables = 0;
            }

            OnPropertyChanged("TotalNumberOfTables");
            // The related-tables flag depends on SelectedSourceType, so it is re-evaluated after a
            // type change.
            OnPropertyChanged("IsShowRelatedTablesEnabled");
        }

        private void OnAddTableToFactCommand()
        {
            // Passes the finish handler and TaskException to the runner, queues the virtual
            // AddTableToFact, and then runs it.
            Tasking = new TaskRunner(null, AddTableToFactFinished, null, TaskException);
            Tasking.AddQueue(() => AddTableToFact());
            Tasking.Run(true);
        }

        /// <summary>
        /// Empty here. Derived classes supply the actual add.
        /// </summary>
        protected virtual void AddTableToFact()
        {

        }

        private void AddTableToFactFinished(object t)
        {
            // After the add, the stage list is rebuilt with selection refresh, then step
            // completion is re-evaluated.
            RefreshSelectedStageTables(true);
            CanGoNext = CanGoToNextStep();
        }

        private void OnRemoveTableFromFactCommand()
        {
            // Same pattern as adding: the runner gets the finish handler and TaskException, and
            // the removal is queued and run.
            Tasking = new TaskRunner(null, RemoveTableFromFactFinished, null, TaskException);
            Tasking.AddQueue(() => RemoveTableFromFact());
            Tasking.Run(true);
        }

        protected virtual void RemoveTableFromFact()
        {
         
        }

        private void RemoveTableFromFactFinished(object t)
        {
            RefreshSelectedStageTables(true);            
            CanGoNext = CanGoToNextStep();
        }

        /// <summary>
        /// Empty hook. The argument is true after an add or remove, and false after a reorder.
        /// </summary>
        internal virtual void RefreshSelectedStageTables(bool refreshSelectedTable = true)
        {

        }

        internal void FilterTables()
        {
            // With both filter texts empty, the filter passes every SourceObjectBase and rejects
            // anything else.
            if (string.IsNullOrEmpty(TableExtensionFilterText) && string.IsNullOrEmpty(TableFilterText))
            {
                if (SourceTablesViewSource.View != null)
                {
                    SourceTablesViewSource.View.Filter = (item) =>
                    {
                        SourceObjectBase model = item as SourceObjectBase;
                        if (model != null)
                        {
                            return true;
                        }
                        return false;
                    };
                }
                return;
            }

            string filterTextTable = TableFilterText.ToLowerInvariant();
            // The extension text is lower-cased only when present, so the flags below test it as
            // empty or non-empty.
            string filterTextExtTable = string.IsNullOrEmpty(TableExtensionFilterText) ? "" : TableExtensionFilterText.ToLowerInvariant();

            // searchBoth needs both texts. A row then matches only if its extension module name
            // contains the extension text, and its name or ID contains the table text.
            bool searchBoth = !string.IsNullOrEmpty(filterTextTable) && !string.IsNullOrEmpty(filterTextExtTable);
            bool searchTable = !string.IsNullOrEmpty(filterTextTable);
            bool searchExt = !string.IsNullOrEmpty(TableExtensionFilterText);

            if (SourceTablesViewSource.View != null)
            {
                SourceTablesViewSource.View.Filter = (obj) =>
                {
                    var item = obj as SourceObjectBase;
                    if (item != null)
                    {
                        if (searchBoth)
                        {
                            return ((!string.IsNullOrEmpty(item.SourceExtModuleName) && (item.SourceExtModuleName.ToLowerInvariant().Contains(filterTextExtTable) && item.Name.ToLowerInvariant().Contains(filterTextTable)) ||
                                    (!string.IsNullOrEmpty(item.SourceExtModuleName) && (item.SourceExtModuleName.ToLowerInvariant().Contains(filterTextExtTable) &&
                                    item.ID.ToString().ToLowerInvariant().Contains(filterTextTable)))));

                        }
                        else
                        {
                            // With a single text, only that field is tested. The table text
                            // matches name or ID, for example "18" matches ID 18 or "Table18". The
                            // extension text matches the module name.
                            if (searchTable && !searchExt)
                                return item.Name.ToLowerInvariant().Contains(filterTextTable) || item.ID.ToString().ToLowerInvariant().Contains(filterTextTable);
                            else if (!searchTable && searchExt)
                                return !string.IsNullOrEmpty(item.SourceExtModuleName) && item.SourceExtModuleName.ToLowerInvariant().Contains(filterTextExtTable);

                        }

                    }
                    // Non-SourceObjectBase rows, and every case not matched above, are rejected.
                    return false;
                };
            }

        }


        private void MoveTableUp(FactObjectCore fact)
        {
            // The stage reports whether anything moved. Only then is the list refreshed, keeping
            // the selection, and the move flags re-raised.
            if (fact.Stage.MoveTableUp(SelectedStageTable))
            {
                RefreshSelectedStageTables(false);
                OnPropertyChanged("CanMoveStageTableObjectUp");
                OnPropertyChanged("CanMoveStageTableObjectDown");
            }
        }

        private void MoveTableDown(FactObjectCore fact)
        {
            if (fact.Stage.MoveTableDown(SelectedStageTable))
            {
                RefreshSelectedStageTables(false);
                OnPropertyChanged("CanMoveStageTableObjectUp");
                OnPropertyChanged("CanMoveStageTableObjectDown");
            }
        }


        internal void AddRelation()
        {
            if (SelectedStageTable != null)
            {
                // Every other stage table is a candidate partner. The dialog opens only when at
                // least one other table exists.
                var tables = SelectedStageTables.Where(x => x != SelectedStageTable);

                if (tables.Count() > 0)
                {
                    AddRelationWindow rw = new AddRelationWindow(tables, SelectedStageTable, Parent.App.MainWindow);
                    // The relation flags are re-raised only after a confirmed dialog.
                    if (rw.ShowDialog() == true)
                    {
                        OnPropertyChanged("HasTableRelation");
                        OnPropertyChanged("RelationsEditEnabled");
                    }
                }
            }
        }

        internal void RemoveRelation()
        {
            if (SelectedStageTable != null)
            {
                // After the relation is removed, the conditions are reloaded so the emptied
                // containers clear the grid.
                SelectedStageTable.RemoveRelatedTable();
                ReloadConditionsCollectionForSelectedTableRelation();
                OnPropertyChanged("HasTableRelation");
                OnPropertyChanged("RelationsEditEnabled");
            }
        }

        internal void AddCondition()
        {
            if (SelectedStageTable != null && SelectedStageTable.TableRelation != null)
            {
                AddConditionWindow aw = new AddConditionWindow(SelectedStageTable, SelectedStageTable.TableRelation, Parent.App.MainWindow);
                if (aw.ShowDialog() == true)
                {
                    ReloadConditionsCollectionForSelectedTableRelation();
                }
            }
        }

        internal void RemoveCondition()
        {
            // A condition can be removed only when there is a selected table, a relation and a
            // selected condition.
            if (SelectedStageTable != null && SelectedStageTable.TableRelation != null && SelectedRelationCondition != null)
            {
                SelectedStageTable.TableRelation.RemoveConditionFromTableRelation(SelectedRelationCondition);
                ReloadConditionsCollectionForSelectedTableRelation();
            }
            // The condition selection is cleared even when nothing was removed.
            RefreshSelectedRelationConditions();

        }

        private void RefreshSelectedRelationConditions()
        {
            SelectedRelationCondition = null;
        }

        private void ReloadConditionsCollectionForSelectedTableRelation()
        {
            // All containers are cleared first, so a table without a relation shows no conditions
            // from the previous selection.
            RelatedFieldRelationshipsContainer.Collection = null;
            RelatedFixedFieldRelationshipsContainer.Collection = null;
            FixedFieldRelationshipsContainer.Collection = null;
            RelatedStringRelationshipsContainer.Collection = null;
            FixedStringRelationshipContainer.Collection = null;
            if (SelectedStageTable != null && SelectedStageTable.TableRelation != null)
            {
                RelatedFieldRelationshipsContainer.Collection = SelectedStageTable.TableRelation.RelatedFieldRelationships;
                RelatedFixedFieldRelationshipsContainer.Collection = SelectedStageTable.TableRelation.RelatedFixedFieldRelationships;
                FixedFieldRelationshipsContainer.Collection = SelectedStageTable.TableRelation.FixedFieldRelationships;
                RelatedStringRelationshipsContainer.Collection = SelectedStageTable.TableRelation.RelatedStringFieldRelationships;
                FixedStringRelationshipContainer.Collection = SelectedStageTable.TableRelation.FixedStringFieldRelationships;
            }
            // The composite instance itself is unchanged, so its name is raised to make bindings
            // pick up the swapped contents.
            OnPropertyChanged("RelationConditionsCollection");
        }

        private void TaskException(object exception)
        {
            // The exception is logged first. Then the task is reported as not executed, the info
            // display is cleared with empty texts, and the error is shown.
            LoggerService.LogMessage(exception);
            OnTaskExecuted(false);
            OnShowInfo(false, "", "");
            LoggerService.ShowError(exception);
        }

        #endregion

        #region Utilities Methods
        /// <summary>
        /// Always true here. Derived classes decide when the step is complete.
        /// </summary>
        protected virtual bool CanGoToNextStep()
        {
            return true;
        }

        #endregion

        #region Public Methods

        public override void Refresh(string propertyName = "") { }

        public virtual void Reset()
        {
            // Only the source selection and the view source are reset. The stage tables and the
            // filter texts keep their values.
            _selectedSourceTable = null;
            _sourceTablesViewSource = null;
        }

        public virtual void OnSelected()
        {
            // The type list is built first, so SelectedSourceType holds a value before
            // RefreshSourceTablesList dispatches on it. The table filter text is cleared before
            // the list is reloaded.
            InitAvailableSourceTypesList();
            TableFilterText = string.Empty;
            RefreshSourceTablesList();
            RefreshSelectedStageTables(true);
            CanGoNext = CanGoToNextStep();
            // The view source may be a new instance after Reset, so its name is raised for the
            // binding.
            OnPropertyChanged("SourceTablesViewSource");
            OnPropertyChanged("CurrentInstanceTargetMode");
            OnPropertyChanged("SelectedMeasureGroup");
        }

        public virtual bool? Execute()
        {
            // Steps after this one are marked finished, and this step and earlier ones are marked
            // unfinished. With sequence number 2, step 3 onward is finished, and steps 1 and 2 are
            // not.
            foreach (WizardButton step in Parent.WizardButtons.Where(x => x.ViewSquenceNumber > ViewSquenceNumber)) step.IsFinished = true;
            foreach (WizardButton step in Parent.WizardButtons.Where(x => x.ViewSquenceNumber <= ViewSquenceNumber)) step.IsFinished = false;

            return true;
        }

        #endregion

        #region ICubeWizardViewModelCore Members

        public string ViewName
        {
            get { return "Select Source Tables"; }
        }

        public int ViewSquenceNumber
        {
            // Fixed position of this step among the wizard steps. Execute compares it with each
            // button's number.
            get { return 2; }
        }

        /// <summary>
        /// The interface event is forwarded to the inherited ChangeSaveStateEvent, so subscribers
        /// through either name share one handler list.
        /// </summary>
        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
        {
            add { this.ChangeSaveStateEvent += value; }
            remove { this.ChangeSaveStateEvent -= value; }
        }

        #endregion


    }
}
