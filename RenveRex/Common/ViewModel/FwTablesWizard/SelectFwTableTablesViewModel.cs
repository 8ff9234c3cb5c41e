/*
 * Wizard step for choosing the source tables that make up a framework table's stage, and for
 * editing the joins between them. OnSelected is the entry point: it rebuilds the list of source
 * types, reloads the source table view for the chosen type, and reloads the stage table list from
 * Parent.FrameworkTableObjectManaging.Stage. Adding a table runs
 * FrameworkTableObjectManaging.AddTable through a TaskRunner and then reloads the stage list.
 * Selecting a stage table points six CollectionContainers, all merged into one
 * CompositeCollection, at that table's relation condition lists. For non-table sources, primary
 * key columns can be edited in a dialog and then saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using RenveRex.Common.HelpClasses;
using RenveRex.Common.View.CubeWizard;
using RenveRex.Common.ViewModel.BaseClasses;
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Framework;
using RenveRex.Model.CustomizationModuleRepository.Metadata;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;

namespace RenveRex.Common.ViewModel.FwTablesWizard
{
    /// <summary>
    /// View model registered for the wizard through ViewExport; most state lives in Parent, and
    /// this class keeps only selections, view sources and the condition containers.
    /// </summary>
    [ViewExport(typeof(SelectFwTableTablesViewModel))]
    public class SelectFwTableTablesViewModel : FwTablesWizardStepViewModelBase, IFwTablesWizardViewModel, IWizardViewModel, IViewModel
    {
        #region Constructor

        /// <summary>
        /// Sets the tab caption, turns off back navigation, and builds the condition containers
        /// once, so later code only has to swap their Collection.
        /// </summary>
        public SelectFwTableTablesViewModel()
        {
            this.TabCaption = "Select Tables";
            CanGoBack = false;


            // The containers are added in a fixed order, and that order sets the order in which
            // the six kinds of condition appear in the merged list. The composite and its
            // containers are never replaced, so a binding to RelationConditionsCollection stays
            // valid when the selected table changes.
            RelationConditionsCollection = new CompositeCollection();
            RelatedFieldRelationshipsContainer = new CollectionContainer();
            RelatedFixedFieldRelationshipsContainer = new CollectionContainer();
            FixedFieldRelationshipsContainer = new CollectionContainer();
            RelatedStringRelationshipsContainer = new CollectionContainer();
            FixedStringRelationshipContainer = new CollectionContainer();
            StringStringRelationshipContainer = new CollectionContainer();
            RelationConditionsCollection.Add(RelatedFieldRelationshipsContainer);
            RelationConditionsCollection.Add(RelatedFixedFieldRelationshipsContainer);
            RelationConditionsCollection.Add(FixedFieldRelationshipsContainer);
            RelationConditionsCollection.Add(RelatedStringRelationshipsContainer);
            RelationConditionsCollection.Add(FixedStringRelationshipContainer);
            RelationConditionsCollection.Add(StringStringRelationshipContainer);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Each container shows one condition list of the selected table's TableRelation;
        /// ReloadConditionsCollectionForSelectedTableRelation points them at those lists or sets
        /// them to null.
        /// </summary>
        private CollectionContainer RelatedFieldRelationshipsContainer { get; set; }
        private CollectionContainer RelatedFixedFieldRelationshipsContainer { get; set; }
        private CollectionContainer FixedFieldRelationshipsContainer { get; set; }
        private CollectionContainer RelatedStringRelationshipsContainer { get; set; }
        private CollectionContainer FixedStringRelationshipContainer { get; set; }
        private CollectionContainer StringStringRelationshipContainer { get; set; }

        /// <summary>
        /// Created on first access; Reset sets it to null, so the next access yields a new, empty
        /// view source until RefreshSourceTablesList sets Source.
        /// </summary>
        private CollectionViewSource _sourceTablesViewSource = null;
        public CollectionViewSource SourceTablesViewSource
        {
            get
            {
                if (_sourceTablesViewSource == null)
                    _sourceTablesViewSource = new CollectionViewSource();

                return _sourceTablesViewSource;
            }
        }

        /// <summary>
        /// Filled only by InitAvailableSourceTableTypes; the collection instance is never replaced,
        /// only cleared and refilled.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<SourceTableType> _availableSourceTableTypes = new System.Collections.ObjectModel.ObservableCollection<RenveRex.Model.CustomizationModuleRepository.SourceStructures.SourceTableType>();
        public System.Collections.ObjectModel.ObservableCollection<SourceTableType> AvailableSourceTableTypes
        {
            get { return _availableSourceTableTypes; }
        }

        SourceTableType _selectedSourceType;
        private SourceObjectBase _selectedSourceTable = null;
        /// <summary>
        /// Also raises IsSourceTableSelected, because that value is derived from this one.
        /// </summary>
        public SourceObjectBase SelectedSourceTable
        {
            get { return _selectedSourceTable; }
            set
            {
                _selectedSourceTable = value;
                OnPropertyChanged("SelectedSourceTable");
                OnPropertyChanged("IsSourceTableSelected");
            }
        }

        /// <summary>
        /// Changing the type does not reload the table list; RefreshSourceTablesList does that, for
        /// example through AvailableSourceTablesSourceUpdatedCommand.
        /// </summary>
        public SourceTableType SelectedSourceType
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
        /// Count of tables for the current source type before any text filter; filtering does not
        /// change it.
        /// </summary>
        private int _totalNumberOfTables = 0;

        public int TotalNumberOfTables
        {
            get { return _totalNumberOfTables; }
        }

        /// <summary>
        /// Setting the text does not filter; FilterSourceTables reads it when it runs.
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

        public bool IsSourceTableSelected
        {
            get { return SelectedSourceTable != null; }
        }

        /// <summary>
        /// True for any selected type whose schema is not "stage", "dim" or "fact". Of the fixed
        /// entries, "setup" and "metadata" give true and "stage" gives false.
        /// </summary>
        public bool IsFwOtherTablesAddPkColumnsButtonVisible
        {
            get
            {
                return SelectedSourceType != null && SelectedSourceType.SchemaName != "stage" && SelectedSourceType.SchemaName != "dim" && SelectedSourceType.SchemaName != "fact";
            }
        }

        private System.Windows.Data.CollectionViewSource _selectedStageTablesViewSource = null;
        /// <summary>
        /// Wraps the stage table list; RefreshSelectedStageTables sets its Source and refreshes its
        /// view.
        /// </summary>
        public System.Windows.Data.CollectionViewSource SelectedStageTablesViewSource
        {
            get
            {
                if (_selectedStageTablesViewSource == null)
                    _selectedStageTablesViewSource = new System.Windows.Data.CollectionViewSource();

                return _selectedStageTablesViewSource;
            }
        }
        /// <summary>
        /// Refers to the same List as Parent.FrameworkTableObjectManaging.Stage.Tables, not a copy,
        /// and stays null until RefreshSelectedStageTables first runs.
        /// </summary>
        protected List<StageTableObject> _selectedStageTables = null;
        public List<StageTableObject> SelectedStageTables
        {
            get
            {
                return _selectedStageTables;
            }
        }

        private StageTableObject _selectedStageTable = null;
        /// <summary>
        /// A new selection changes every value derived from it, so all of those are raised here,
        /// and the condition containers are pointed at the new table's relation.
        /// </summary>
        public StageTableObject SelectedStageTable
        {
            get { return _selectedStageTable; }
            set
            {
                _selectedStageTable = value;
                OnPropertyChanged("SelectedStageTable");
                OnPropertyChanged("IsStageTableSelected");
                OnPropertyChanged("IsShowRelatedTablesEnabled");
                OnPropertyChanged("CanRemoveTable");
                OnPropertyChanged("HasTableRelation");
                OnPropertyChanged("RelationsEditEnabled");
                OnPropertyChanged("CanMoveStageTableObjectUp");
                OnPropertyChanged("CanMoveStageTableObjectDown");
                ReloadConditionsCollectionForSelectedTableRelation();
            }
        }

        public bool IsStageTableSelected
        {
            get { return _selectedStageTable != null; }
        }

        /// <summary>
        /// Enabled only when the selected stage table comes from a plain source table and the
        /// source type picker is on the "stage" schema.
        /// </summary>
        public bool IsShowRelatedTablesEnabled
        {
            get
            {
                if (SelectedStageTable != null && SelectedStageTable.SourceTable != null &&
                   SelectedStageTable.SourceTable.SourceType == SourceType.Table && SelectedSourceType?.SchemaName == "stage")
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// The main table can never be removed.
        /// </summary>
        public bool CanRemoveTable
        {
            get
            {
                return IsStageTableSelected && !SelectedStageTable.IsMainTable;
            }
        }

        /// <summary>
        /// True only from position 2 on, so nothing moves into position 0. Example: in [A, B, C], C
        /// at index 2 can move up, while B at index 1 cannot.
        /// </summary>
        public bool CanMoveStageTableObjectUp
        {
            get
            {
                return IsStageTableSelected && !SelectedStageTable.IsMainTable && SelectedStageTables.IndexOf(SelectedStageTable) > 1;
            }
        }

        /// <summary>
        /// The last table cannot move down. Example: with 3 tables, index 2 is not less than 2, so
        /// the result is false.
        /// </summary>
        public bool CanMoveStageTableObjectDown
        {
            get
            {
                return IsStageTableSelected && !SelectedStageTable.IsMainTable && SelectedStageTables.IndexOf(SelectedStageTable) < SelectedStageTables.Count - 1;
            }
        }

        /// <summary>
        /// Every JoinType value, in declaration order, for a picker.
        /// </summary>
        public IEnumerable<JoinType> JoinTypesCollection
        {
            get
            {
                return Enum.GetValues(typeof(JoinType)).Cast<JoinType>();
            }
        }

        /// <summary>
        /// Relation of the selected stage table; null when no table is selected or the table has no
        /// relation.
        /// </summary>
        public TableRelation<StageTableObject, StageColumnObject> TableRelation
        {
            get
            {
                return SelectedStageTable?.TableRelation;
            }
        }

        public bool HasTableRelation
        {
            get { return TableRelation != null; }
        }

        /// <summary>
        /// Cross joins are excluded, so relation conditions can be edited only for the other join
        /// types.
        /// </summary>
        public bool RelationsEditEnabled
        {
            get { return HasTableRelation && TableRelation.JoinType != JoinType.Cross; }
        }

        public CompositeCollection RelationConditionsCollection { get; set; }

        private object _selectedRelationCondition = null;
        /// <summary>
        /// Typed as object because the selected item can come from any of the six condition lists.
        /// </summary>
        public object SelectedRelationCondition
        {
            get { return _selectedRelationCondition; }
            set
            {
                _selectedRelationCondition = value;
                OnPropertyChanged("SelectedRelationCondition");
                OnPropertyChanged("IsRelationConditionSelected");
            }

        }

        public bool IsRelationConditionSelected
        {
            get { return _selectedRelationCondition != null; }
        }

        #endregion

        #region Commands

        private DelegateCommand _availableSourceTablesSourceUpdatedCommand = null;
        /// <summary>
        /// Reloads the source table list when the source type source is updated.
        /// </summary>
        public DelegateCommand AvailableSourceTablesSourceUpdatedCommand
        {
            get
            {
                if (_availableSourceTablesSourceUpdatedCommand == null)
                    _availableSourceTablesSourceUpdatedCommand = new DelegateCommand(RefreshSourceTablesList);

                return _availableSourceTablesSourceUpdatedCommand;
            }
        }

        private DelegateCommand _sourceTablesTargetUpdatedCommand = null;
        /// <summary>
        /// Applies the text filter at once, with no delay.
        /// </summary>
        public DelegateCommand SourceTablesTargetUpdatedCommand
        {
            get
            {
                if (_sourceTablesTargetUpdatedCommand == null)
                    _sourceTablesTargetUpdatedCommand = new DelegateCommand(FilterSourceTables);

                return _sourceTablesTargetUpdatedCommand;
            }
        }

        private DelegateCommand _filterSourceTableSourceUpdatedCommand = null;
        /// <summary>
        /// Runs the delayed filter, so typing does not filter on every change.
        /// </summary>
        public DelegateCommand FilterSourceTableSourceUpdatedCommand
        {
            get
            {
                if (_filterSourceTableSourceUpdatedCommand == null)
                    _filterSourceTableSourceUpdatedCommand = new DelegateCommand(() => OnFilterSourceTableSourceUpdatedCommand());

                return _filterSourceTableSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// Wait before the text filter runs after the filter text changes.
        /// </summary>
        readonly TimeSpan searchDelay = TimeSpan.FromMilliseconds(400);
        private DeferredAction deferredAction;
        /// <summary>
        /// The DeferredAction is created on the first call and reused. Each call asks it to defer
        /// FilterSourceTables by searchDelay.
        /// </summary>
        private void OnFilterSourceTableSourceUpdatedCommand()
        {
            if (deferredAction == null)
                deferredAction = DeferredAction.Create(() => FilterSourceTables());

            deferredAction.Defer(searchDelay);
        }

        private DelegateCommand<SourceObjectBase> _addTableToFwTableCommand = null;
        public DelegateCommand<SourceObjectBase> AddTableToFwTableCommand
        {
            get
            {
                if (_addTableToFwTableCommand == null)
                    _addTableToFwTableCommand = new DelegateCommand<SourceObjectBase>(OnAddTableToFwTableCommand);

                return _addTableToFwTableCommand;
            }
        }
        /// <summary>
        /// Runs AddTableToFwTable on a TaskRunner. AddTableToFwTableFinished and
        /// AddTableToFwTableException are passed as its completion and error callbacks.
        /// </summary>
        public void OnAddTableToFwTableCommand(SourceObjectBase sourceTable)
        {
            TaskRunner takRunner = new TaskRunner(null, AddTableToFwTableFinished, null, AddTableToFwTableException);
            takRunner.AddQueue(AddTableToFwTable, sourceTable);

            takRunner.Run();
        }

        private void AddTableToFwTable(SourceObjectBase sourceTable)
        {
            // The new table is passed with the fact decimal precision and the current stage table
            // selection. If Parent or its manager is null, nothing is added.
            Parent?.FrameworkTableObjectManaging?.AddTable(sourceTable, Parent.Instance.DecimalPrecisionFact, SelectedStageTable);
        }

        private void AddTableToFwTableFinished(object t)
        {
            // With its default argument, the refresh selects the last table in the stage list.
            RefreshSelectedStageTables();

            CanGoNext = CanGoToNextStep();
        }

        private void AddTableToFwTableException(object exception)
        {
            // Logs the error, clears the busy state and the info banner, and then shows the error
            // to the user.
            LoggerService.LogMessage(exception);

            OnTaskExecuted(false);
            OnShowInfo(false, "", "");

            LoggerService.ShowError(exception);
        }

        private DelegateCommand _showFwTablePropertiesCommand = null;
        public DelegateCommand ShowFwTablePropertiesCommand
        {
            get
            {
                if (_showFwTablePropertiesCommand == null)
                    _showFwTablePropertiesCommand = new DelegateCommand(() => { });

                return _showFwTablePropertiesCommand;
            }
        }

        /// <summary>
        /// Re-evaluates whether the wizard may go on after a rename.
        /// </summary>
        public void MeasureGroupRenamed()
        {
            CanGoNext = this.CanGoToNextStep();
        }

        private DelegateCommand _showSuggestedTablesCommand = null;
        public DelegateCommand ShowSuggestedTablesCommand
        {
            get
            {
                if (_showSuggestedTablesCommand == null)
                    _showSuggestedTablesCommand = new DelegateCommand(ShowSuggestedTables);

                return _showSuggestedTablesCommand;
            }
        }

        private DelegateCommand _addRelatedTableCommand = null;
        public DelegateCommand AddRelatedTableCommand
        {
            get
            {
                if (_addRelatedTableCommand == null)
                    _addRelatedTableCommand = new DelegateCommand(AddRelatedTable);

                return _addRelatedTableCommand;
            }
        }

        private DelegateCommand<StageTableObject> _removeSelectedTableCommand = null;
        public DelegateCommand<StageTableObject> RemoveSelectedTableCommand
        {
            get
            {
                if (_removeSelectedTableCommand == null)
                    _removeSelectedTableCommand = new DelegateCommand<StageTableObject>(RemoveTableFromFact);

                return _removeSelectedTableCommand;
            }
        }

        private DelegateCommand<StageTableObject> _moveStageTableUpCommand = null;
        public DelegateCommand<StageTableObject> MoveStageTableUpCommand
        {
            get
            {
                if (_moveStageTableUpCommand == null)
                    _moveStageTableUpCommand = new DelegateCommand<StageTableObject>(MoveTableUp);

                return _moveStageTableUpCommand;
            }
        }

        private DelegateCommand<StageTableObject> _moveStageTableDownCommand = null;
        public DelegateCommand<StageTableObject> MoveStageTableDownCommand
        {
            get
            {
                if (_moveStageTableDownCommand == null)
                    _moveStageTableDownCommand = new DelegateCommand<StageTableObject>(MoveTableDown);

                return _moveStageTableDownCommand;
            }
        }

        private DelegateCommand _removeRelatedTableCommand = null;
        public DelegateCommand RemoveRelatedTableCommand
        {
            get
            {
                if (_removeRelatedTableCommand == null)
                    _removeRelatedTableCommand = new DelegateCommand(RemoveRelatedTable);

                return _removeRelatedTableCommand;
            }
        }

        private DelegateCommand _addConditionCommand = null;
        public DelegateCommand AddConditionCommand
        {
            get
            {
                if (_addConditionCommand == null)
                    _addConditionCommand = new DelegateCommand(AddCondition);

                return _addConditionCommand;
            }
        }

        private DelegateCommand<object> _removeConditionCommand = null;
        public DelegateCommand<object> RemoveConditionCommand
        {
            get
            {
                if (_removeConditionCommand == null)
                    _removeConditionCommand = new DelegateCommand<object>(RemoveCondition);

                return _removeConditionCommand;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Hides both banners first. The dialog opens only for a selected source that is not a
        /// plain table. On OK, two queued steps run in order: the first rebuilds the in-memory
        /// primary key, and the second saves it. The order matters, because the datamart branch of
        /// EditPkColumns saves the key built by the first step.
        /// </summary>
        public void ShowTablePkColumnsEditor()
        {
            OnShowInfo(false, "", "");
            OnShowWarning(false, "", "");

            if (SelectedSourceTable != null && SelectedSourceTable.SourceType != SourceType.Table)
            {
                EditCustomTablePkColumnsView view = new EditCustomTablePkColumnsView(SelectedSourceTable, Parent.App.MainWindow);
                var showDialog = view.ShowDialog();
                if (showDialog == true)
                {
                    OnTaskStarted();

                    TaskRunner taskNew = new TaskRunner(null, EditPkColumnsFinished, null, EditPkColumnsException);

                    taskNew.AddQueue(SetPkColumnsOnSelectedTable, view.ViewModel);
                    // The checked columns string is built here, before the task runs, and passed
                    // to EditPkColumns as its parameter.
                    taskNew.AddQueue(EditPkColumns, view.ViewModel.GetCheckedColumnsString());

                    taskNew.Run();
                }
            }
        }

        /// <summary>
        /// Saves the key for the selected source. A framework table sends the schema, the name and
        /// the column string to DataSource.SetTablePrimaryKey. A datamart table builds a metadata
        /// object with one index (KeyNo 1) and writes it under the instance path. The type checks
        /// use exact types, so subclasses match neither branch.
        /// </summary>
        private void EditPkColumns(object cancelationToken, object param)
        {
            if (SelectedSourceTable != null)
            {
                if (SelectedSourceTable.GetType() == typeof(SourceFrameworkTable))
                {
                    string primaryKeyColumns = param.ToString();
                    Parent.DataSource.SetTablePrimaryKey((SelectedSourceTable as SourceFrameworkTable).Schema, (SelectedSourceTable as SourceFrameworkTable).Name, primaryKeyColumns);
                }
                else if (SelectedSourceTable.GetType() == typeof(SourcePbiDatamartTable))
                {
                    var t = SelectedSourceTable as SourcePbiDatamartTable;

                    // A datamart table with no key columns is not saved at all.
                    if (t.PrimaryKey != null && t.PrimaryKey.KeyColumns.Any())
                    {
                        DatamartProfileFive tableObject = new DatamartProfileFive
                        {
                            TableName = t.Name,
                            Schema = t.SourceSchema
                        };

                        DatamartProfileFiveIndex datamartIndex = new DatamartProfileFiveIndex { KeyNo = 1 };

                        // Sequence numbers start at 1 and follow the key column order. Example:
                        // key columns [Id, Date] give Id = 1 and Date = 2.
                        for (int i = 0; i < t.PrimaryKey.KeyColumns.Count; i++)
                        {
                            datamartIndex.Columns.Add(new DatamartProfileFiveIndexColumn { KeyFieldSequenceNo = i + 1, FieldName = t.PrimaryKey.KeyColumns[i].Name });
                        }

                        tableObject.Indexes.Add(datamartIndex);

                        FileHelper.SaveSourceTableMetadataProfileFive(tableObject, Parent.Instance.InstancePath);
                    }
                }
            }
        }

        /// <summary>
        /// Creates an index if the table has none, or clears the existing one, and then adds each
        /// column checked as part of the key. Dialog columns are matched to table columns by exact
        /// name, and names with no match are skipped.
        /// </summary>
        private void SetPkColumnsOnSelectedTable(object cancelationToken, object param)
        {
            if (SelectedSourceTable != null)
            {
                EditCustomTablePkColumnsViewModel viewModel = param as EditCustomTablePkColumnsViewModel;

                if (SelectedSourceTable.GetType() == typeof(SourceFrameworkTable))
                {
                    SourceFrameworkTable ss = SelectedSourceTable as SourceFrameworkTable;

                    if (ss.PrimaryKey == null)
                        ss.AddIndex();
                    else
                        ss.PrimaryKey.ClearIndex();

                    foreach (var col in viewModel.SelectedTableColumns.Where(x => x.IsPartOfPk))
                    {
                        SourceFrameworkColumn c = ss.Columns.FirstOrDefault(x => x.Name == col.Name);
                        if (c != null)
                            ss.PrimaryKey.AddKeyColumn(c);
                    }
                }
                else if (SelectedSourceTable.GetType() == typeof(SourcePbiDatamartTable))
                {
                    var t = SelectedSourceTable as SourcePbiDatamartTable;

                    if (t.PrimaryKey == null)
                        t.AddIndex();
                    else
                        t.PrimaryKey.ClearIndex();

                    foreach (var col in viewModel.SelectedTableColumns.Where(x => x.IsPartOfPk))
                    {
                        SourcePbiDatamartColumn c = t.Columns.FirstOrDefault(x => x.Name == col.Name);
                        if (c != null)
                            t.PrimaryKey.AddKeyColumn(c);
                    }
                }
            }
        }

        private void EditPkColumnsFinished(object t)
        {
            OnTaskExecuted();

            // A leading space is added so that the message reads "on table Sales." when a table is
            // selected and "on table." when none is.
            string tableName = SelectedSourceTable != null ? " " + SelectedSourceTable.Name : "";
            OnShowInfo(true, "Primary key changed", "Primary key was successfully changed on table" + tableName + ".");
        }

        /// <summary>
        /// Logs the error, clears the busy state and the info banner, and then shows the error.
        /// </summary>
        private void EditPkColumnsException(object exception)
        {
            LoggerService.LogMessage(exception);

            OnTaskExecuted();
            OnShowInfo(false, "", "");

            LoggerService.ShowError(exception);
        }

        /// <summary>
        /// Builds the picker in a fixed order: stage, setup and metadata first, then each distinct
        /// filterable schema, then each distinct datamart schema, each group sorted in descending
        /// order. Example: schemas "a" and "b" appear as "b", "a".
        /// </summary>
        private void InitAvailableSourceTypesList()
        {
            _availableSourceTableTypes.Clear();

            _availableSourceTableTypes.Add(new SourceTableType
            {
                Type = SourceType.Table,
                SchemaName = "stage"
            });

            _availableSourceTableTypes.Add(new SourceTableType
            {
                Type = SourceType.FrameworkTableSetup,
                SchemaName = "setup"
            });

            _availableSourceTableTypes.Add(new SourceTableType
            {
                Type = SourceType.FrameworkTableMetadata,
                SchemaName = "metadata"
            });

            if (Parent.DataSource.FrameworkTables != null)
            {
                var filterableSchemaNames = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.FrameworkTableFilterable).Select(y => y.SourceSchema).Distinct();

                if (filterableSchemaNames != null && filterableSchemaNames.Any())
                {
                    foreach (string schema in filterableSchemaNames.OrderByDescending(x => x))
                        _availableSourceTableTypes.Add(new SourceTableType
                        {
                            Type = SourceType.FrameworkTableFilterable,
                            SchemaName = schema
                        });
                }
            }

            if (Parent.DataSource.PbiDatamartTables != null)
            {
                var datamartSchemaNames = Parent.DataSource.PbiDatamartTables.Select(y => y.SourceSchema).Distinct();

                if (datamartSchemaNames != null && datamartSchemaNames.Any())
                {
                    foreach (string schema in datamartSchemaNames.OrderByDescending(x => x))
                        _availableSourceTableTypes.Add(new SourceTableType
                        {
                            Type = SourceType.PbiDatamart,
                            SchemaName = schema
                        });
                }
            }

            OnPropertyChanged("AvailableSourceTableTypes");

            // An existing choice is kept; the first entry, stage, is chosen only when nothing is
            // selected yet.
            if (SelectedSourceType == null)
                SelectedSourceType = AvailableSourceTableTypes.FirstOrDefault();
        }

        /// <summary>
        /// Starts from an empty list, so with no Parent or no source type the view is empty and the
        /// count is 0. Each source type takes its matching tables. Filterable and datamart types
        /// also require the schema to equal the selected one, so each schema entry lists only its
        /// own tables. A type with no branch also gives an empty list.
        /// </summary>
        public void RefreshSourceTablesList()
        {
            IEnumerable<SourceObjectBase> tables = new List<SourceObjectBase>();

            if (Parent != null && SelectedSourceType != null)
            {
                if (SelectedSourceType.Type == SourceType.Table)
                {
                    tables = Parent.DataSource.SourceTables;
                }
                else if (SelectedSourceType.Type == SourceType.FrameworkTableDimension)
                {
                    tables = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.FrameworkTableDimension);
                }
                else if (SelectedSourceType.Type == SourceType.FrameworkTableSetup)
                {
                    tables = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.FrameworkTableSetup);
                }
                else if (SelectedSourceType.Type == SourceType.FrameworkTableFact)
                {
                    tables = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.FrameworkTableFact);
                }
                else if (SelectedSourceType.Type == SourceType.FrameworkTabularReport)
                {
                    tables = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.FrameworkTabularReport);
                }
                else if (SelectedSourceType.Type == SourceType.FrameworkTableMetadata)
                {
                    tables = Parent.DataSource.FrameworkTables.Where(x => x.SourceType == SourceType.FrameworkTableMetadata);
                }
                else if (SelectedSourceType.Type == SourceType.FrameworkTableFilterable)
                {
                    tables = Parent.DataSource.FrameworkTables.Where(
                           x => x.SourceType == SourceType.FrameworkTableFilterable &&
                                x.SourceSchema == SelectedSourceType.SchemaName);
                }
                else if (SelectedSourceType.Type == SourceType.PbiDatamart)
                {
                    tables = Parent.DataSource.PbiDatamartTables.Where(
                           x => x.SourceType == SourceType.PbiDatamart &&
                                x.SourceSchema == SelectedSourceType.SchemaName);
                }
            }

            // A new source can give the view source a new view, so a filter set earlier may not
            // carry over; FilterSourceTables or ShowSuggestedTables sets it again.
            SourceTablesViewSource.Source = tables;

            // Count() runs the Where query to get the total before filtering.
            _totalNumberOfTables = tables.Count();
            OnPropertyChanged("TotalNumberOfTables");
            OnPropertyChanged("IsShowRelatedTablesEnabled");
        }

        /// <summary>
        /// Case-insensitive substring match on the table name or its ID as text. An empty filter
        /// matches every table, because every string contains the empty string. Items that are not
        /// SourceObjectBase are hidden. If the view does not exist yet, nothing happens.
        /// </summary>
        public void FilterSourceTables()
        {
            string filterText = TablesFilterText.ToLowerInvariant();

            if (SourceTablesViewSource.View != null)
            {
                SourceTablesViewSource.View.Filter = obj =>
                {
                    SourceObjectBase table = obj as SourceObjectBase;

                    if (table != null)
                    {
                        return table.Name.ToLowerInvariant().Contains(filterText) ||
                               table.ID.ToString().ToLowerInvariant().Contains(filterText);
                    }
                    return false;
                };
                SourceTablesViewSource.View.Refresh();
            }
        }

        /// <summary>
        /// Moves the current SelectedStageTable within the given framework table's stage. The move
        /// commands are built from the StageTableObject overloads below, not from this one.
        /// </summary>
        private void MoveTableUp(FrameworkTableObject fwTable)
        {
            if (fwTable.Stage.MoveTableUp(SelectedStageTable))
            {
                // Passing false keeps the moved table selected; only the up and down flags are
                // raised again, because its position changed.
                RefreshSelectedStageTables(false);
                OnPropertyChanged("CanMoveStageTableObjectUp");
                OnPropertyChanged("CanMoveStageTableObjectDown");
            }
        }

        private void MoveTableDown(FrameworkTableObject fwTable)
        {
            if (fwTable.Stage.MoveTableDown(SelectedStageTable))
            {
                RefreshSelectedStageTables(false);
                OnPropertyChanged("CanMoveStageTableObjectUp");
                OnPropertyChanged("CanMoveStageTableObjectDown");
            }
        }

        /// <summary>
        /// A null argument removes nothing but still reloads the list. After a removal, the last
        /// stage table becomes the selection.
        /// </summary>
        public virtual void RemoveTableFromFact(StageTableObject stageTableObject)
        {
            if (stageTableObject != null)
                Parent?.FrameworkTableObjectManaging?.RemoveTable(stageTableObject);

            RefreshSelectedStageTables();

            CanGoNext = CanGoToNextStep();
        }

        /// <summary>
        /// Replaces the name filter with one that shows only the source tables related to the
        /// selected stage table, either by that table's ID or through the selected table's own
        /// relations. It applies only to a plain SourceTable while the "stage" table type is shown.
        /// </summary>
        public void ShowSuggestedTables()
        {
            if (SelectedStageTable != null && SelectedStageTable.SourceTable != null &&
                SelectedStageTable.SourceTable.GetType() == typeof(SourceTable) &&
                SelectedSourceType.Type == SourceType.Table)
            {
                SourceTablesViewSource.View.Filter =
                    x => ((SourceTable)x).IsTableRelatedTo(SelectedStageTable.ID) ||
                         (SelectedStageTable.SourceTable as SourceTable).IsTableInTableRelations((SourceTable)x);
                SourceTablesViewSource.View.Refresh();
            }
        }

        /// <summary>
        /// Takes the list from the stage manager again. The view is refreshed by hand because a
        /// List does not report changes to bindings. When refreshSelectedTable is true, the last
        /// table becomes the selection; when it is false, the selection is left as it is.
        /// </summary>
        internal virtual void RefreshSelectedStageTables(bool refreshSelectedTable = true)
        {
            _selectedStageTables = Parent.FrameworkTableObjectManaging.Stage.Tables;
            SelectedStageTablesViewSource.Source = _selectedStageTables;

            if (SelectedStageTablesViewSource.Source != null)
                SelectedStageTablesViewSource.View.Refresh();

            if (refreshSelectedTable)
            {
                if (SelectedStageTables != null)
                    SelectedStageTable = SelectedStageTables.LastOrDefault();
                else
                    SelectedStageTable = null;
            }
        }

        /// <summary>
        /// Asks the stage to move the table up. Only when the move succeeds is the list view
        /// refreshed, keeping the current selection.
        /// </summary>
        private void MoveTableUp(StageTableObject stageTableObject)
        {
            if (Parent.FrameworkTableObjectManaging.Stage.MoveTableUp(stageTableObject))
            {
                RefreshSelectedStageTables(false);
                OnPropertyChanged("CanMoveStageTableObjectUp");
                OnPropertyChanged("CanMoveStageTableObjectDown");
            }
        }

        /// <summary>
        /// Same as moving up, in the other direction; the stage decides whether a move is possible.
        /// </summary>
        private void MoveTableDown(StageTableObject stageTableObject)
        {
            if (Parent.FrameworkTableObjectManaging.Stage.MoveTableDown(stageTableObject))
            {
                RefreshSelectedStageTables(false);
                OnPropertyChanged("CanMoveStageTableObjectUp");
                OnPropertyChanged("CanMoveStageTableObjectDown");
            }
        }

        /// <summary>
        /// Offers every other stage table as a join partner. With only one table in the stage, no
        /// dialog opens. On OK, the relation flags are raised again so the relation editor updates.
        /// </summary>
        public void AddRelatedTable()
        {
            if (SelectedStageTable != null)
            {
                IEnumerable<StageTableObject> sourceTables = SelectedStageTables.Where(x => x != SelectedStageTable).ToList();
                if (sourceTables.Count() > 0)
                {
                    var addRelationView = new AddRelationWindow(sourceTables, SelectedStageTable, Parent.App.MainWindow);
                    if (addRelationView.ShowDialog() == true)
                    {
                        OnPropertyChanged("HasTableRelation");
                        OnPropertyChanged("RelationsEditEnabled");
                    }
                }
            }
        }

        /// <summary>
        /// After the relation is removed, the condition containers are reloaded, and they end up
        /// empty because there is no relation.
        /// </summary>
        public void RemoveRelatedTable()
        {
            if (SelectedStageTable != null)
            {
                SelectedStageTable.RemoveRelatedTable();
                ReloadConditionsCollectionForSelectedTableRelation();
                OnPropertyChanged("HasTableRelation");
                OnPropertyChanged("RelationsEditEnabled");
            }
        }

        /// <summary>
        /// The dialog receives the selected table, its relation and the stage manager; the
        /// containers are reloaded only when it returns OK.
        /// </summary>
        public void AddCondition()
        {
            if (SelectedStageTable != null && SelectedStageTable.TableRelation != null)
            {
                AddConditionWindow addConditionView = new AddConditionWindow(SelectedStageTable, SelectedStageTable.TableRelation, Parent.FrameworkTableObjectManaging, Parent.App.MainWindow);
                if (addConditionView.ShowDialog() == true)
                {
                    ReloadConditionsCollectionForSelectedTableRelation();
                }
            }
        }

        /// <summary>
        /// Removes the condition from the relation and reloads the containers. The selected
        /// condition is cleared in every case, even when nothing was removed.
        /// </summary>
        public void RemoveCondition(object condition)
        {
            if (SelectedStageTable != null && SelectedStageTable.TableRelation != null && condition != null)
            {
                SelectedStageTable.TableRelation.RemoveConditionFromTableRelation(condition);
                ReloadConditionsCollectionForSelectedTableRelation();
            }

            RefreshSelectedRelationConditions();
        }

        /// <summary>
        /// All six containers are set to null first, so a table with no relation shows an empty
        /// list instead of the previous table's conditions.
        /// </summary>
        private void ReloadConditionsCollectionForSelectedTableRelation()
        {
            RelatedFieldRelationshipsContainer.Collection = null;
            RelatedFixedFieldRelationshipsContainer.Collection = null;
            FixedFieldRelationshipsContainer.Collection = null;
            RelatedStringRelationshipsContainer.Collection = null;
            FixedStringRelationshipContainer.Collection = null;
            StringStringRelationshipContainer.Collection = null;

            if (SelectedStageTable != null && SelectedStageTable.TableRelation != null)
            {
                RelatedFieldRelationshipsContainer.Collection = SelectedStageTable.TableRelation.RelatedFieldRelationships;
                RelatedFixedFieldRelationshipsContainer.Collection = SelectedStageTable.TableRelation.RelatedFixedFieldRelationships;
                FixedFieldRelationshipsContainer.Collection = SelectedStageTable.TableRelation.FixedFieldRelationships;
                RelatedStringRelationshipsContainer.Collection = SelectedStageTable.TableRelation.RelatedStringFieldRelationships;
                FixedStringRelationshipContainer.Collection = SelectedStageTable.TableRelation.FixedStringFieldRelationships;
                StringStringRelationshipContainer.Collection = SelectedStageTable.TableRelation.StringStringRelationships;
            }

            OnPropertyChanged("RelationConditionsCollection");
        }

        private void RefreshSelectedRelationConditions()
        {
            SelectedRelationCondition = null;
        }

        /// <summary>
        /// Always true here; it is virtual, so derived steps can add their own check.
        /// </summary>
        public virtual bool CanGoToNextStep()
        {
            return true;
        }

        #endregion

        #region IFwTablesWizardViewModel Members

        public string ViewName { get { return "Select tables"; } }

        /// <summary>
        /// Position of this step in the wizard, compared with each wizard button in Execute.
        /// </summary>
        public int ViewSquenceNumber { get { return 2; } }

        /// <summary>
        /// Marks every wizard button after this step as finished, and this step and all earlier
        /// ones as not finished, then returns true. Example: with steps 1, 2 and 3, step 3 is
        /// marked finished and steps 1 and 2 are not.
        /// </summary>
        public bool? Execute()
        {
            foreach (WizardButton w in Parent.WizardButtons.Where(x => x.ViewSquenceNumber > this.ViewSquenceNumber))
                w.IsFinished = true;

            foreach (WizardButton w in Parent.WizardButtons.Where(x => x.ViewSquenceNumber <= this.ViewSquenceNumber))
                w.IsFinished = false;

            return true;
        }

        /// <summary>
        /// The source types are built first, because RefreshSourceTablesList needs
        /// SelectedSourceType. The filter text is cleared before the reload, and the stage list is
        /// refreshed, which selects its last table.
        /// </summary>
        public void OnSelected()
        {
            InitAvailableSourceTypesList();
            TablesFilterText = string.Empty;

            RefreshSourceTablesList();
            RefreshSelectedStageTables();

            CanGoNext = CanGoToNextStep();

            OnPropertyChanged("SourceTablesViewSource");
            OnPropertyChanged("Parent");
        }

        /// <summary>
        /// Clears the selected source table without a change notice and drops the view source, so
        /// the next access creates a new one; the stage tables are not touched.
        /// </summary>
        public void Reset()
        {
            _selectedSourceTable = null;
            _sourceTablesViewSource = null;
        }

        #endregion
    }
}
