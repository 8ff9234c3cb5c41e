/*
 * Runs a wizard step in which the user picks source tables by type or schema, adds them to a
 * dimension as an ordered list of stage tables, and edits the joins and join conditions between
 * them. OnSelected builds the source-type list, clears the filter and loads the matching tables
 * into SourceTablesViewSource. FilterTables and ShowSuggestedTables each replace that view's
 * filter. Adding a table and changing a primary key run on a TaskRunner, with callbacks for
 * completion and failure. Join conditions appear through one CompositeCollection of six
 * containers, which are repointed whenever SelectedStageTable changes.
 */
using RenveRex.Common.View.CubeWizard;
using RenveRex.Common.View.DimensionWizard;
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Metadata;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.DimensionWizard
{
  /// <summary>
  /// Refreshing the stage table list and deciding whether Next is allowed are virtual: the bodies
  /// here are empty or return false, so those steps do nothing unless an override replaces them.
  /// </summary>
  public class SelectDimensionTablesViewModelCore : DimensionWizardStepViewModelBase, IDimensionWizardViewModelCore, RenveRex.Model.UI.IWizardViewModel, RenveRex.Model.UI.IViewModel
  {
    private SourceTableType _selectedSourceType;
    /// <summary>
    /// This class never assigns this list. CanMoveStageTableObjectUp, CanMoveStageTableObjectDown
    /// and AddRelatedTable read it, so it must be set before any of them runs.
    /// </summary>
    protected List<StageTableObject> _selectedStageTables;
    /// <summary>
    /// Created on first read through SourceTablesViewSource. Reset sets it to null, so the next
    /// read builds a fresh view source with no filter.
    /// </summary>
    private System.Windows.Data.CollectionViewSource _sourceTablesViewSource = null;
    private ObservableCollection<SourceTableType> _availableSourceTableTypes = new ObservableCollection<SourceTableType>();
    private SourceObjectBase _selectedSourceTable = null;
    /// <summary>
    /// Updated only by RefreshSourceTablesList, which then raises TotalNumberOfTables.
    /// </summary>
    private int _totalNumberOfTables = 0;
    private string _tablesFilterText = string.Empty;
    private System.Windows.Data.CollectionViewSource _selectedStageTablesViewSource = null;
    private StageTableObject _selectedStageTable = null;
    /// <summary>
    /// Typed as object because it can be any of the six condition kinds in
    /// RelationConditionsCollection. CanRemoveCondition reads it as a RelationConditionBase.
    /// </summary>
    private object _selectedRelationCondition = null;
    private DelegateCommand _addTableToDimensionCommand = null;
    private DelegateCommand _removeTableFromDimensionCommand = null;
    private DelegateCommand _showSuggestedTablesCommand = null;
    private DelegateCommand _addRelatedTableCommand = null;
    private DelegateCommand _removeRelatedTableCommand = null;
    private DelegateCommand _addConditionCommand = null;
    private DelegateCommand _removeConditionCommand = null;
    private DelegateCommand<DwhDimensionCore> _showDimPropertiesCommand = null;
    private DelegateCommand _editPkColumnsCommand = null;
    private DelegateCommand<DwhDimensionCore> _moveStageTableUpCommand = null;
    private DelegateCommand<DwhDimensionCore> _moveStageTableDownCommand = null;
    private DelegateCommand _joinTypeChangedCommand = null;

    /// <summary>
    /// The six containers are created once and added to RelationConditionsCollection in the
    /// constructor. Reloading changes only their Collection, so the composite keeps the same
    /// identity for bindings.
    /// </summary>
    private CollectionContainer RelatedFieldRelationshipsContainer { get; set; }

    private CollectionContainer RelatedFixedFieldRelationshipsContainer { get; set; }

    private CollectionContainer FixedFieldRelationshipsContainer { get; set; }

    private CollectionContainer RelatedStringRelationshipsContainer { get; set; }

    private CollectionContainer FixedStringRelationshipContainer { get; set; }

    private CollectionContainer StringStringRelationshipContainer { get; set; }

    public System.Windows.Data.CollectionViewSource SourceTablesViewSource
    {
      get
      {
        if (this._sourceTablesViewSource == null)
          this._sourceTablesViewSource = new System.Windows.Data.CollectionViewSource();
        return this._sourceTablesViewSource;
      }
    }

    public ObservableCollection<SourceTableType> AvailableSourceTableTypes => this._availableSourceTableTypes;

    /// <summary>
    /// IsSourceTableSelected is computed from this value, so the setter raises a change for it as
    /// well.
    /// </summary>
    public SourceObjectBase SelectedSourceTable
    {
      get => this._selectedSourceTable;
      set
      {
        this._selectedSourceTable = value;
        this.OnPropertyChanged(nameof (SelectedSourceTable));
        this.OnPropertyChanged("IsSourceTableSelected");
      }
    }

    /// <summary>
    /// Changing the type does not reload the table list; RefreshSourceTablesList has to be called
    /// for that. The button visibility depends on this value, so it is raised too.
    /// </summary>
    public SourceTableType SelectedSourceType
    {
      get => this._selectedSourceType;
      set
      {
        this._selectedSourceType = value;
        this.OnPropertyChanged(nameof (SelectedSourceType));
        this.OnPropertyChanged("IsFwOtherTablesAddPkColumnsButtonVisible");
      }
    }

    /// <summary>
    /// Setting the text does not apply it. FilterTables reads it when called.
    /// </summary>
    public string TablesFilterText
    {
      get => this._tablesFilterText;
      set
      {
        this._tablesFilterText = value;
        this.OnPropertyChanged(nameof (TablesFilterText));
      }
    }

    public bool IsSourceTableSelected => this.SelectedSourceTable != null;

    public int TotalNumberOfTables => this._totalNumberOfTables;

    /// <summary>
    /// Returns false when no type is selected and for the Uknown (stage), Dim and Fact entries. For
    /// example, the "help" entry or an Other schema entry returns true.
    /// </summary>
    public bool IsFwOtherTablesAddPkColumnsButtonVisible
    {
      get
      {
        return this.SelectedSourceType != null && this.SelectedSourceType.Type != SourceType.Uknown && this.SelectedSourceType.Type != SourceType.Dim && this.SelectedSourceType.Type != SourceType.Fact;
      }
    }

    public System.Windows.Data.CollectionViewSource SelectedStageTablesViewSource
    {
      get
      {
        if (this._selectedStageTablesViewSource == null)
          this._selectedStageTablesViewSource = new System.Windows.Data.CollectionViewSource();
        return this._selectedStageTablesViewSource;
      }
    }

    protected List<StageTableObject> SelectedStageTables => this._selectedStageTables;

    /// <summary>
    /// Raises all seven properties computed from the selection, then repoints the condition
    /// containers so the condition list always shows the new table's relation. A null value empties
    /// all six containers.
    /// </summary>
    public StageTableObject SelectedStageTable
    {
      get => this._selectedStageTable;
      set
      {
        this._selectedStageTable = value;
        this.OnPropertyChanged(nameof (SelectedStageTable));
        this.OnPropertyChanged("IsStageTableSelected");
        this.OnPropertyChanged("IsShowRelatedTablesEnabled");
        this.OnPropertyChanged("CanRemoveTable");
        this.OnPropertyChanged("HasTableRelation");
        this.OnPropertyChanged("RelationsEditEnabled");
        this.OnPropertyChanged("CanMoveStageTableObjectUp");
        this.OnPropertyChanged("CanMoveStageTableObjectDown");
        this.ReloadConditionsCollectionForSelectedTableRelation();
      }
    }

    public bool IsStageTableSelected => this._selectedStageTable != null;

    /// <summary>
    /// Both the selected stage table's source and the chosen source type must be Uknown. For
    /// example, a stage table built from a framework table returns false, even while the "stage"
    /// type is selected.
    /// </summary>
    public bool IsShowRelatedTablesEnabled
    {
      get
      {
        StageTableObject selectedStageTable = this.SelectedStageTable;
        if ((selectedStageTable != null ? (selectedStageTable.SourceTable != null ? 1 : 0) : 0) != 0 && this.SelectedStageTable.SourceTable.SourceType == SourceType.Uknown)
        {
          SourceTableType selectedSourceType = this.SelectedSourceType;
          if ((selectedSourceType != null ? (selectedSourceType.Type == SourceType.Uknown ? 1 : 0) : 0) != 0)
            return true;
        }
        return false;
      }
    }

    public bool CanRemoveTable => this.IsStageTableSelected && !this.SelectedStageTable.IsLocked;

    /// <summary>
    /// The index must be above 1, so a table at index 1 cannot move up and position 0 is never
    /// swapped into. For example, index 2 gives true and index 1 gives false. The main table is
    /// excluded regardless of its index.
    /// </summary>
    public bool CanMoveStageTableObjectUp
    {
      get
      {
        return this.IsStageTableSelected && !this.SelectedStageTable.IsMainTable && this.SelectedStageTables.IndexOf(this.SelectedStageTable) > 1;
      }
    }

    /// <summary>
    /// With four stage tables, index 2 can move down and index 3 (the last) cannot. The main table
    /// is excluded.
    /// </summary>
    public bool CanMoveStageTableObjectDown
    {
      get
      {
        return this.IsStageTableSelected && !this.SelectedStageTable.IsMainTable && this.SelectedStageTables.IndexOf(this.SelectedStageTable) < this.SelectedStageTables.Count - 1;
      }
    }

    /// <summary>
    /// Builds the list from every JoinType value each time it is read.
    /// </summary>
    public IEnumerable<JoinType> JoinTypesCollection => Enum.GetValues(typeof (JoinType)).Cast<JoinType>();

    public TableRelation<StageTableObject, StageColumnObject> TableRelation
    {
      get => this.SelectedStageTable != null ? this.SelectedStageTable.TableRelation : (TableRelation<StageTableObject, StageColumnObject>) null;
    }

    public bool HasTableRelation => this.TableRelation != null;

    /// <summary>
    /// False when there is no relation or the join is Cross. JoinTypeChangedCommand re-raises this
    /// property because this class has no other hook for a change of join type.
    /// </summary>
    public bool RelationsEditEnabled
    {
      get => this.HasTableRelation && this.TableRelation.JoinType != JoinType.Cross;
    }

    public CompositeCollection RelationConditionsCollection { get; set; }

    public object SelectedRelationCondition
    {
      get => this._selectedRelationCondition;
      set
      {
        this._selectedRelationCondition = value;
        this.OnPropertyChanged(nameof (SelectedRelationCondition));
        this.OnPropertyChanged("IsRelationConditionSelected");
        this.OnPropertyChanged("CanRemoveCondition");
      }
    }

    public bool IsRelationConditionSelected => this._selectedRelationCondition != null;

    /// <summary>
    /// Locked conditions cannot be removed. This reads IsLocked through a RelationConditionBase
    /// cast of the selection.
    /// </summary>
    public bool CanRemoveCondition
    {
      get
      {
        return this.IsRelationConditionSelected && !(this._selectedRelationCondition as RelationConditionBase).IsLocked;
      }
    }

    /// <summary>
    /// A new runner is created for each background operation, and only the most recent one is kept.
    /// </summary>
    private RenveRex.TaskNew.TaskRunner Tasking { get; set; }

    /// <summary>
    /// Back navigation is off for this step. The order in which the containers are added fixes the
    /// order of the condition kinds in the combined list.
    /// </summary>
    public SelectDimensionTablesViewModelCore()
    {
      this.TabCaption = "Select Dimension Tables";
      this.CanGoBack = false;
      this.RelationConditionsCollection = new CompositeCollection();
      this.RelatedFieldRelationshipsContainer = new System.Windows.Data.CollectionContainer();
      this.RelatedFixedFieldRelationshipsContainer = new System.Windows.Data.CollectionContainer();
      this.FixedFieldRelationshipsContainer = new System.Windows.Data.CollectionContainer();
      this.RelatedStringRelationshipsContainer = new System.Windows.Data.CollectionContainer();
      this.FixedStringRelationshipContainer = new System.Windows.Data.CollectionContainer();
      this.StringStringRelationshipContainer = new System.Windows.Data.CollectionContainer();
      this.RelationConditionsCollection.Add(this.RelatedFieldRelationshipsContainer);
      this.RelationConditionsCollection.Add(this.RelatedFixedFieldRelationshipsContainer);
      this.RelationConditionsCollection.Add(this.FixedFieldRelationshipsContainer);
      this.RelationConditionsCollection.Add(this.RelatedStringRelationshipsContainer);
      this.RelationConditionsCollection.Add(this.FixedStringRelationshipContainer);
      this.RelationConditionsCollection.Add(this.StringStringRelationshipContainer);
    }

    /// <summary>
    /// Each command is created on first access and the same instance is reused afterwards; the
    /// command properties below follow the same pattern.
    /// </summary>
    public DelegateCommand AddTableToDimensionCommand
    {
      get
      {
        if (this._addTableToDimensionCommand == null)
          this._addTableToDimensionCommand = new DelegateCommand(new Action(this.OnAddTableToDimensionCommand));
        return this._addTableToDimensionCommand;
      }
    }

    /// <summary>
    /// Does nothing without a selected source table. Otherwise it marks the task started, queues
    /// AddTableToDimension on a new runner, and routes completion to AddTableToDimensionFinished
    /// and failures to OnTaskException, both of which end the task state.
    /// </summary>
    protected virtual void OnAddTableToDimensionCommand()
    {
      if (this.SelectedSourceTable == null)
        return;
      this.OnTaskStarted(false);
      this.Tasking = new RenveRex.TaskNew.TaskRunner((IProgressView)null, new Action<object>(this.AddTableToDimensionFinished), (Action<object>) null, new Action<object>(this.OnTaskException));
      this.Tasking.AddQueue(new Action(this.AddTableToDimension));
      this.Tasking.Run(true);
    }

    /// <summary>
    /// Runs after the queued add. It refreshes the stage list with the selection reset allowed,
    /// recomputes CanGoNext, and only then ends the task state.
    /// </summary>
    private void AddTableToDimensionFinished(object t)
    {
      this.RefreshSelectedStageTables(true);
      this.CanGoNext = this.CanGoToNextStep();
      this.OnTaskExecuted(false);
    }

    public DelegateCommand RemoveTableFromDimensionCommand
    {
      get
      {
        if (this._removeTableFromDimensionCommand == null)
          this._removeTableFromDimensionCommand = new DelegateCommand(new Action(this.RemoveTableFromDimension));
        return this._removeTableFromDimensionCommand;
      }
    }

    public DelegateCommand ShowSuggestedTablesCommand
    {
      get
      {
        if (this._showSuggestedTablesCommand == null)
          this._showSuggestedTablesCommand = new DelegateCommand(new Action(this.ShowSuggestedTables));
        return this._showSuggestedTablesCommand;
      }
    }

    public DelegateCommand AddRelatedTableCommand
    {
      get
      {
        if (this._addRelatedTableCommand == null)
          this._addRelatedTableCommand = new DelegateCommand(new Action(this.AddRelatedTable));
        return this._addRelatedTableCommand;
      }
    }

    public DelegateCommand RemoveRelatedTableCommand
    {
      get
      {
        if (this._removeRelatedTableCommand == null)
          this._removeRelatedTableCommand = new DelegateCommand(new Action(this.RemoveRelatedTable));
        return this._removeRelatedTableCommand;
      }
    }

    public DelegateCommand AddConditionCommand
    {
      get
      {
        if (this._addConditionCommand == null)
          this._addConditionCommand = new DelegateCommand(new Action(this.AddCondition));
        return this._addConditionCommand;
      }
    }

    public DelegateCommand RemoveConditionCommand
    {
      get
      {
        if (this._removeConditionCommand == null)
          this._removeConditionCommand = new DelegateCommand(new Action(this.RemoveCondition));
        return this._removeConditionCommand;
      }
    }

    public DelegateCommand<DwhDimensionCore> ShowDimPropertiesCommand
    {
      get
      {
        if (this._showDimPropertiesCommand == null)
          this._showDimPropertiesCommand = new DelegateCommand<DwhDimensionCore>(new Action<DwhDimensionCore>(this.ShowDimProperties));
        return this._showDimPropertiesCommand;
      }
    }

    public DelegateCommand EditPkColumnsCommand
    {
      get
      {
        if (this._editPkColumnsCommand == null)
          this._editPkColumnsCommand = new DelegateCommand(new Action(this.OnEditPkColumnsCommand));
        return this._editPkColumnsCommand;
      }
    }

    public DelegateCommand<DwhDimensionCore> MoveStageTableUpCommand
    {
      get
      {
        if (this._moveStageTableUpCommand == null)
          this._moveStageTableUpCommand = new DelegateCommand<DwhDimensionCore>(new Action<DwhDimensionCore>(this.MoveTableUp));
        return this._moveStageTableUpCommand;
      }
    }

    public DelegateCommand<DwhDimensionCore> MoveStageTableDownCommand
    {
      get
      {
        if (this._moveStageTableDownCommand == null)
          this._moveStageTableDownCommand = new DelegateCommand<DwhDimensionCore>(new Action<DwhDimensionCore>(this.MoveTableDown));
        return this._moveStageTableDownCommand;
      }
    }

    public DelegateCommand JoinTypeChangedCommand
    {
      get
      {
        if (this._joinTypeChangedCommand == null)
          this._joinTypeChangedCommand = new DelegateCommand((Action) (() => this.OnPropertyChanged("RelationsEditEnabled")));
        return this._joinTypeChangedCommand;
      }
    }

    /// <summary>
    /// Clears any shown messages first. Tables of the Uknown (stage) type are excluded, and nothing
    /// runs unless the dialog returns true. Two steps are queued in this order:
    /// SetPkColumnsOnSelectedTable updates the in-memory key from the dialog's view model, then
    /// EditPkColumns saves it. The string of checked columns is captured here, before the runner
    /// starts.
    /// </summary>
    private void OnEditPkColumnsCommand()
    {
      this.OnShowInfo(false, "", "");
      this.OnShowWarning(false, "", "");
      if (this.SelectedSourceTable == null || this.SelectedSourceTable.SourceType == SourceType.Uknown)
        return;
      EditCustomTablePkColumnsView customTablePkColumnsView = new EditCustomTablePkColumnsView(this.SelectedSourceTable, this.Parent.App.MainWindow);
      if (customTablePkColumnsView.ShowDialog() != true)
        return;
      this.OnTaskStarted(false);
      this.Tasking = new RenveRex.TaskNew.TaskRunner((IProgressView)null, new Action<object>(this.EditPkColumnsFinished), (Action<object>) null, new Action<object>(this.OnTaskException));
      this.Tasking.AddQueue(new Action<object, object>(this.SetPkColumnsOnSelectedTable), (object) customTablePkColumnsView.ViewModel);
      this.Tasking.AddQueue(new Action<object, object>(this.EditPkColumns), (object) customTablePkColumnsView.ViewModel.GetCheckedColumnsString());
      this.Tasking.Run(true);
    }

    /// <summary>
    /// With a selected table named Orders the message ends "on table Orders."; with no selection it
    /// ends "on table.", because the suffix carries its own leading space.
    /// </summary>
    private void EditPkColumnsFinished(object t)
    {
      this.OnTaskExecuted(false);
      string tableSuffix = this.SelectedSourceTable != null ? " " + this.SelectedSourceTable.Name : "";
      this.OnShowInfo(true, "Primary key changed", "Primary key was successfully changed on table" + tableSuffix + ".");
    }

    /// <summary>
    /// Logs the exception, ends the task state and hides the info message before showing the error.
    /// </summary>
    private void OnTaskException(object exception)
    {
      LoggerService.LogMessage(exception);
      this.OnTaskExecuted(false);
      this.OnShowInfo(false, "", "");
      LoggerService.ShowError(exception);
    }

    /// <summary>
    /// Picks the list for the selected type. Uknown uses all DataSource.SourceTables. Help, Setup,
    /// Dim, Fact and Metadata filter FrameworkTables by type only. Other and PbiDatamart also
    /// require SourceSchema to equal the entry's SchemaName, so an Other entry for schema "ext"
    /// shows only framework tables in "ext". With no type selected, or an unmatched type, the list
    /// is empty and the count is 0.
    /// </summary>
    internal void RefreshSourceTablesList()
    {
      IEnumerable<SourceObjectBase> source = (IEnumerable<SourceObjectBase>) new List<SourceObjectBase>();
      if (this.SelectedSourceType != null)
      {
        if (this.SelectedSourceType.Type == SourceType.Uknown)
          source = (IEnumerable<SourceObjectBase>) this.Parent.DataSource.SourceTables;
        else if (this.SelectedSourceType.Type == SourceType.Help)
          source = (IEnumerable<SourceObjectBase>) ((IEnumerable<SourceFrameworkTable>) this.Parent.DataSource.FrameworkTables).Where<SourceFrameworkTable>((Func<SourceFrameworkTable, bool>) (x => x.SourceType == SourceType.Help));
        else if (this.SelectedSourceType.Type == SourceType.Setup)
          source = (IEnumerable<SourceObjectBase>) ((IEnumerable<SourceFrameworkTable>) this.Parent.DataSource.FrameworkTables).Where<SourceFrameworkTable>((Func<SourceFrameworkTable, bool>) (x => x.SourceType == SourceType.Setup));
        else if (this.SelectedSourceType.Type == SourceType.Dim)
          source = (IEnumerable<SourceObjectBase>) ((IEnumerable<SourceFrameworkTable>) this.Parent.DataSource.FrameworkTables).Where<SourceFrameworkTable>((Func<SourceFrameworkTable, bool>) (x => x.SourceType == SourceType.Dim));
        else if (this.SelectedSourceType.Type == SourceType.Fact)
          source = (IEnumerable<SourceObjectBase>) ((IEnumerable<SourceFrameworkTable>) this.Parent.DataSource.FrameworkTables).Where<SourceFrameworkTable>((Func<SourceFrameworkTable, bool>) (x => x.SourceType == SourceType.Fact));
        else if (this.SelectedSourceType.Type == SourceType.Metadata)
          source = (IEnumerable<SourceObjectBase>) ((IEnumerable<SourceFrameworkTable>) this.Parent.DataSource.FrameworkTables).Where<SourceFrameworkTable>((Func<SourceFrameworkTable, bool>) (x => x.SourceType == SourceType.Metadata));
        else if (this.SelectedSourceType.Type == SourceType.Other)
          source = (IEnumerable<SourceObjectBase>) ((IEnumerable<SourceFrameworkTable>) this.Parent.DataSource.FrameworkTables).Where<SourceFrameworkTable>((Func<SourceFrameworkTable, bool>) (x =>
          {
            if (x.SourceType != SourceType.Other)
              return false;
            return x.SourceSchema == this.SelectedSourceType.SchemaName;
          }));
        else if (this.SelectedSourceType.Type == SourceType.PbiDatamart)
          source = (IEnumerable<SourceObjectBase>) ((IEnumerable<SourcePbiDatamartTable>) this.Parent.DataSource.PbiDatamartTables).Where<SourcePbiDatamartTable>((Func<SourcePbiDatamartTable, bool>) (x =>
          {
            if (x.SourceType != SourceType.PbiDatamart)
              return false;
            return x.SourceSchema == this.SelectedSourceType.SchemaName;
          }));
      }
      // The filtered sources are lazy queries, so the view evaluates them against the live
      // collections, and Count walks the query once more.
      this.SourceTablesViewSource.Source = source;
      this._totalNumberOfTables = source.Count<SourceObjectBase>();
      this.OnPropertyChanged("TotalNumberOfTables");
      this.OnPropertyChanged("IsShowRelatedTablesEnabled");
    }

    /// <summary>
    /// Does nothing until the view exists, which happens after a Source has been assigned. The
    /// lowercased text is captured once, and matching is a case-insensitive substring test on Name
    /// or on the ID's text. For example, "cus" matches "Customer". Empty text matches every
    /// SourceObjectBase, and items of other types are always hidden.
    /// </summary>
    internal void FilterTables()
    {
      string filterText = this.TablesFilterText.ToLowerInvariant();
      if (this.SourceTablesViewSource.View == null)
        return;
      this.SourceTablesViewSource.View.Filter = (Predicate<object>) (obj =>
      {
        SourceObjectBase sourceObjectBase = obj as SourceObjectBase;
        if (sourceObjectBase != null)
          return sourceObjectBase.Name.ToLowerInvariant().Contains(filterText) || sourceObjectBase.ID.ToString().ToLowerInvariant().Contains(filterText);
        return false;
      });
      this.SourceTablesViewSource.View.Refresh();
    }

    /// <summary>
    /// The Stage object does the reordering, and nothing is refreshed if it reports failure. The
    /// move flags are raised here because the selected table's position changed while
    /// SelectedStageTable stayed the same, so its setter did not fire.
    /// </summary>
    private void MoveTableUp(DwhDimensionCore dwhDim)
    {
      if (!dwhDim.Stage.MoveTableUp(this.SelectedStageTable))
        return;
      // Passes false for refreshSelectedTable, where adding and removing tables pass true.
      this.RefreshSelectedStageTables(false);
      this.OnPropertyChanged("CanMoveStageTableObjectUp");
      this.OnPropertyChanged("CanMoveStageTableObjectDown");
    }

    private void MoveTableDown(DwhDimensionCore dwhDim)
    {
      if (!dwhDim.Stage.MoveTableDown(this.SelectedStageTable))
        return;
      this.RefreshSelectedStageTables(false);
      this.OnPropertyChanged("CanMoveStageTableObjectUp");
      this.OnPropertyChanged("CanMoveStageTableObjectDown");
    }

    /// <summary>
    /// Runs inside the TaskRunner. The current stage selection is passed together with the source
    /// table.
    /// </summary>
    private void AddTableToDimension()
    {
      if (this.SelectedSourceTable == null || this.Parent == null || this.Parent.DimensionObjectManaging == null)
        return;
      this.Parent.DimensionObjectManaging.AddDimensionTable(this.SelectedSourceTable, this.SelectedStageTable);
    }

    /// <summary>
    /// Runs synchronously. The list is refreshed and CanGoNext recomputed even when the guard
    /// skipped the removal.
    /// </summary>
    private void RemoveTableFromDimension()
    {
      if (this.SelectedStageTable != null && this.Parent != null && this.Parent.DimensionObjectManaging != null)
        this.Parent.DimensionObjectManaging.RemoveDimensionTable(this.SelectedStageTable);
      this.RefreshSelectedStageTables(true);
      this.CanGoNext = this.CanGoToNextStep();
    }

    /// <summary>
    /// Applies only when the stage table's source is exactly a SourceTable and the "stage" type is
    /// selected. It replaces any name filter: a candidate is shown if either table records a
    /// relation to the other, and the table itself is excluded by ID. Calling FilterTables again
    /// restores filtering by name.
    /// </summary>
    private void ShowSuggestedTables()
    {
      if (this.SelectedStageTable != null && this.SelectedStageTable.SourceTable != null && this.SelectedStageTable.SourceTable.GetType() == typeof (SourceTable) && this.SelectedSourceType.Type == SourceType.Uknown)
      {
        this.SourceTablesViewSource.View.Filter = (Predicate<object>) (x =>
        {
          SourceTable candidate = (SourceTable) x;
          if (!candidate.IsTableRelatedTo(this.SelectedStageTable.ID) && !(this.SelectedStageTable.SourceTable as SourceTable).IsTableInTableRelations(candidate))
            return false;
          return !(this.SelectedStageTable.SourceTable.ID == candidate.ID);
        });
        this.SourceTablesViewSource.View.Refresh();
      }
    }

    /// <summary>
    /// Virtual with an empty body, so calls here have no effect unless a derived class overrides
    /// it.
    /// </summary>
    protected virtual void RefreshSelectedStageTables(bool refreshSelectedTable = true)
    {
    }

    /// <summary>
    /// Candidates are every other stage table, compared by reference. With no other table the
    /// dialog is not shown. A confirmed dialog only raises the relation flags; the condition
    /// containers are not reloaded here.
    /// </summary>
    private void AddRelatedTable()
    {
      if (this.SelectedStageTable == null)
        return;
      IEnumerable<StageTableObject> source = this.SelectedStageTables.Where<StageTableObject>((Func<StageTableObject, bool>) (x => !object.ReferenceEquals(x, this.SelectedStageTable)));
      if (source.Count<StageTableObject>() <= 0)
        return;
      AddRelationWindow addRelationWindow = new AddRelationWindow(source, this.SelectedStageTable, this.Parent.App.MainWindow);
      if (addRelationWindow.ShowDialog() != true)
        return;
      this.OnPropertyChanged("HasTableRelation");
      this.OnPropertyChanged("RelationsEditEnabled");
    }

    /// <summary>
    /// Reloads the containers after removal, so the condition list empties along with the relation.
    /// </summary>
    private void RemoveRelatedTable()
    {
      if (this.SelectedStageTable == null)
        return;
      this.SelectedStageTable.RemoveRelatedTable();
      this.ReloadConditionsCollectionForSelectedTableRelation();
      this.OnPropertyChanged("HasTableRelation");
      this.OnPropertyChanged("RelationsEditEnabled");
    }

    /// <summary>
    /// Requires an existing relation. The dialog receives the dimension manager, and the list is
    /// reloaded only when the dialog returns true.
    /// </summary>
    private void AddCondition()
    {
      if (this.SelectedStageTable == null || this.SelectedStageTable.TableRelation == null)
        return;
      AddConditionWindow addConditionWindow = new AddConditionWindow(this.SelectedStageTable, this.SelectedStageTable.TableRelation, this.Parent.DimensionObjectManaging, this.Parent.App.MainWindow);
      if (addConditionWindow.ShowDialog() != true)
        return;
      this.ReloadConditionsCollectionForSelectedTableRelation();
    }

    /// <summary>
    /// The selection is cleared afterwards even when the guard skipped the removal.
    /// </summary>
    private void RemoveCondition()
    {
      if (this.SelectedStageTable != null && this.SelectedStageTable.TableRelation != null && this.SelectedRelationCondition != null)
      {
        this.SelectedStageTable.TableRelation.RemoveConditionFromTableRelation(this.SelectedRelationCondition);
        this.ReloadConditionsCollectionForSelectedTableRelation();
      }
      this.RefreshSelectedRelationConditions();
    }

    /// <summary>
    /// All six are set to null first, so a table without a relation shows an empty list instead of
    /// the previous table's conditions.
    /// </summary>
    private void ReloadConditionsCollectionForSelectedTableRelation()
    {
      this.RelatedFieldRelationshipsContainer.Collection = (IEnumerable) null;
      this.RelatedFixedFieldRelationshipsContainer.Collection = (IEnumerable) null;
      this.FixedFieldRelationshipsContainer.Collection = (IEnumerable) null;
      this.RelatedStringRelationshipsContainer.Collection = (IEnumerable) null;
      this.FixedStringRelationshipContainer.Collection = (IEnumerable) null;
      this.StringStringRelationshipContainer.Collection = (IEnumerable) null;
      if (this.SelectedStageTable != null && this.SelectedStageTable.TableRelation != null)
      {
        this.RelatedFieldRelationshipsContainer.Collection = (IEnumerable) this.SelectedStageTable.TableRelation.RelatedFieldRelationships;
        this.RelatedFixedFieldRelationshipsContainer.Collection = (IEnumerable) this.SelectedStageTable.TableRelation.RelatedFixedFieldRelationships;
        this.FixedFieldRelationshipsContainer.Collection = (IEnumerable) this.SelectedStageTable.TableRelation.FixedFieldRelationships;
        this.RelatedStringRelationshipsContainer.Collection = (IEnumerable) this.SelectedStageTable.TableRelation.RelatedStringFieldRelationships;
        this.FixedStringRelationshipContainer.Collection = (IEnumerable) this.SelectedStageTable.TableRelation.FixedStringFieldRelationships;
        this.StringStringRelationshipContainer.Collection = (IEnumerable) this.SelectedStageTable.TableRelation.StringStringRelationships;
      }
      this.OnPropertyChanged("RelationConditionsCollection");
    }

    private void RefreshSelectedRelationConditions() => this.SelectedRelationCondition = null;

    /// <summary>
    /// A rename can change whether Next is allowed, so the check is run again.
    /// </summary>
    internal void OnDimensionRename() => this.CanGoNext = this.CanGoToNextStep();

    private void ShowDimProperties(DwhDimensionCore dwhDim)
    {
      new DimPropertiesWindow(dwhDim, this.Parent.App.MainWindow).ShowDialog();
    }

    /// <summary>
    /// The checks compare exact types, so subclasses of either table type are skipped. For a
    /// framework table, the checked-column string is sent to SetTablePrimaryKey. For a datamart
    /// table, param is ignored and the key is read from PrimaryKey, which
    /// SetPkColumnsOnSelectedTable has already updated.
    /// </summary>
    private void EditPkColumns(object cancelationToken, object param)
    {
      if (this.SelectedSourceTable == null)
        return;
      if (this.SelectedSourceTable.GetType() == typeof (SourceFrameworkTable))
      {
        string pkColumns = param.ToString();
        this.Parent.DataSource.SetTablePrimaryKey((this.SelectedSourceTable as SourceFrameworkTable).Schema, (this.SelectedSourceTable as SourceFrameworkTable).Name, pkColumns);
      }
      else
      {
        if (!(this.SelectedSourceTable.GetType() == typeof (SourcePbiDatamartTable)))
          return;
        SourcePbiDatamartTable sourceTable = this.SelectedSourceTable as SourcePbiDatamartTable;
        // An empty or missing key saves nothing.
        if (sourceTable.PrimaryKey == null || !sourceTable.PrimaryKey.KeyColumns.Any<SourcePbiDatamartColumn>())
          return;
        DatamartProfileFive datamartProfileFive = new DatamartProfileFive()
        {
          TableName = sourceTable.Name,
          Schema = sourceTable.SourceSchema
        };
        // A single index, KeyNo 1, with columns numbered from 1 in key order. For example, key
        // columns [Id, Region] give sequence 1 Id and 2 Region.
        DatamartProfileFiveIndex profileFiveIndex1 = new DatamartProfileFiveIndex();
        profileFiveIndex1.KeyNo = 1;
        DatamartProfileFiveIndex profileFiveIndex2 = profileFiveIndex1;
        for (int index = 0; index < sourceTable.PrimaryKey.KeyColumns.Count; ++index)
          profileFiveIndex2.Columns.Add(new DatamartProfileFiveIndexColumn()
          {
            KeyFieldSequenceNo = index + 1,
            FieldName = sourceTable.PrimaryKey.KeyColumns[index].Name
          });
        datamartProfileFive.Indexes.Add(profileFiveIndex2);
        FileHelper.SaveSourceTableMetadataProfileFive(datamartProfileFive, this.Parent.Instance.InstancePath);
      }
    }

    /// <summary>
    /// If the table has no key, index 1 is created; otherwise the existing key is emptied. Each
    /// column the dialog marks IsPartOfPk is then matched to a table column by exact name, and
    /// names with no match are skipped.
    /// </summary>
    private void SetPkColumnsOnSelectedTable(object cancelationToken, object param)
    {
      if (this.SelectedSourceTable == null)
        return;
      EditCustomTablePkColumnsViewModel pkColumnsViewModel = param as EditCustomTablePkColumnsViewModel;
      if (this.SelectedSourceTable.GetType() == typeof (SourceFrameworkTable))
      {
        SourceFrameworkTable sourceTable = this.SelectedSourceTable as SourceFrameworkTable;
        if (sourceTable.PrimaryKey == null)
          sourceTable.AddIndex(1);
        else
          sourceTable.PrimaryKey.ClearIndex();
        foreach (SourceColumnPk sourceColumnPk in pkColumnsViewModel.SelectedTableColumns.Where<SourceColumnPk>((Func<SourceColumnPk, bool>) (x => x.IsPartOfPk)))
        {
          SourceColumnPk col = sourceColumnPk;
          SourceFrameworkColumn frameworkColumn = (this.SelectedSourceTable as SourceFrameworkTable).Columns.FirstOrDefault<SourceFrameworkColumn>((Func<SourceFrameworkColumn, bool>) (x => x.Name == col.Name));
          if (frameworkColumn != null)
            sourceTable.PrimaryKey.AddKeyColumn(frameworkColumn);
        }
      }
      else
      {
        if (!(this.SelectedSourceTable.GetType() == typeof (SourcePbiDatamartTable)))
          return;
        SourcePbiDatamartTable sourceTable = this.SelectedSourceTable as SourcePbiDatamartTable;
        if (sourceTable.PrimaryKey == null)
          sourceTable.AddIndex(1);
        else
          sourceTable.PrimaryKey.ClearIndex();
        foreach (SourceColumnPk sourceColumnPk in pkColumnsViewModel.SelectedTableColumns.Where<SourceColumnPk>((Func<SourceColumnPk, bool>) (x => x.IsPartOfPk)))
        {
          SourceColumnPk col = sourceColumnPk;
          SourcePbiDatamartColumn pbiDatamartColumn = sourceTable.Columns.FirstOrDefault<SourcePbiDatamartColumn>((Func<SourcePbiDatamartColumn, bool>) (x => x.Name == col.Name));
          if (pbiDatamartColumn != null)
            sourceTable.PrimaryKey.AddKeyColumn(pbiDatamartColumn);
        }
      }
    }

    /// <summary>
    /// Rebuilds the list on every call: six fixed entries first, then one entry per distinct Other
    /// schema and then one per distinct datamart schema, each group in descending order. For
    /// example, schemas a, b, a give entries b, a. An existing SelectedSourceType is kept; only a
    /// null one defaults to the first entry, "stage".
    /// </summary>
    private void InitAvailableSourceTypesList()
    {
      this._availableSourceTableTypes.Clear();
      this._availableSourceTableTypes.Add(new SourceTableType()
      {
        Type = SourceType.Uknown,
        SchemaName = "stage"
      });
      this._availableSourceTableTypes.Add(new SourceTableType()
      {
        Type = SourceType.Help,
        SchemaName = "help"
      });
      this._availableSourceTableTypes.Add(new SourceTableType()
      {
        Type = SourceType.Setup,
        SchemaName = "setup"
      });
      this._availableSourceTableTypes.Add(new SourceTableType()
      {
        Type = SourceType.Dim,
        SchemaName = "dim"
      });
      this._availableSourceTableTypes.Add(new SourceTableType()
      {
        Type = SourceType.Fact,
        SchemaName = "fact"
      });
      this._availableSourceTableTypes.Add(new SourceTableType()
      {
        Type = SourceType.Metadata,
        SchemaName = "metadata"
      });
      if (this.Parent.DataSource.FrameworkTables != null)
      {
        IEnumerable<string> source = ((IEnumerable<SourceFrameworkTable>) this.Parent.DataSource.FrameworkTables).Where<SourceFrameworkTable>((Func<SourceFrameworkTable, bool>) (x => x.SourceType == SourceType.Other)).Select<SourceFrameworkTable, string>((Func<SourceFrameworkTable, string>) (y => y.SourceSchema)).Distinct<string>();
        if (source != null && source.Any<string>())
        {
          foreach (string schema in source.OrderByDescending<string, string>((Func<string, string>) (x => x)))
            this._availableSourceTableTypes.Add(new SourceTableType()
            {
              Type = SourceType.Other,
              SchemaName = schema
            });
        }
      }
      if (this.Parent.DataSource.PbiDatamartTables != null)
      {
        IEnumerable<string> source = ((IEnumerable<SourcePbiDatamartTable>) this.Parent.DataSource.PbiDatamartTables).Select<SourcePbiDatamartTable, string>((Func<SourcePbiDatamartTable, string>) (y => y.SourceSchema)).Distinct<string>();
        if (source != null && source.Any<string>())
        {
          foreach (string schema in source.OrderByDescending<string, string>((Func<string, string>) (x => x)))
            this._availableSourceTableTypes.Add(new SourceTableType()
            {
              Type = SourceType.PbiDatamart,
              SchemaName = schema
            });
        }
      }
      this.OnPropertyChanged("AvailableSourceTableTypes");
      if (this.SelectedSourceType == null)
        this.SelectedSourceType = this.AvailableSourceTableTypes.FirstOrDefault<SourceTableType>();
    }

    /// <summary>
    /// Returns false here, so Next stays disabled unless an override decides otherwise.
    /// </summary>
    protected virtual bool CanGoToNextStep() => false;

    public override void Refresh(string propertyName = "")
    {
    }

    /// <summary>
    /// Clears the backing fields without raising changes. The next read of SourceTablesViewSource
    /// builds a new, unfiltered view source.
    /// </summary>
    public virtual void Reset()
    {
      this._selectedSourceTable = (SourceObjectBase) null;
      this._sourceTablesViewSource = (System.Windows.Data.CollectionViewSource) null;
    }

    /// <summary>
    /// The type list must be built before RefreshSourceTablesList, because building it may set the
    /// first SelectedSourceType. SourceTablesViewSource is raised so that bindings pick up a view
    /// source rebuilt after Reset.
    /// </summary>
    public virtual void OnSelected()
    {
      this.InitAvailableSourceTypesList();
      this.TablesFilterText = string.Empty;
      this.RefreshSourceTablesList();
      this.RefreshSelectedStageTables();
      this.CanGoNext = this.CanGoToNextStep();
      this.OnPropertyChanged("SourceTablesViewSource");
      this.OnPropertyChanged("CurrentInstanceTargetMode");
      this.OnPropertyChanged("SelectedDimensionObject");
      this.OnShowInfo(false, "", "");
    }

    /// <summary>
    /// With this step's number 2, buttons numbered 3 and up are marked finished and buttons 1 and 2
    /// are marked unfinished. The method then returns true.
    /// </summary>
    public virtual bool? Execute()
    {
      foreach (WizardButton wizardButton in this.Parent.WizardButtons.Where<WizardButton>((Func<WizardButton, bool>) (x => x.ViewSquenceNumber > this.ViewSquenceNumber)))
        wizardButton.IsFinished = new bool?(true);
      foreach (WizardButton wizardButton in this.Parent.WizardButtons.Where<WizardButton>((Func<WizardButton, bool>) (x => x.ViewSquenceNumber <= this.ViewSquenceNumber)))
        wizardButton.IsFinished = new bool?(false);
      return new bool?(true);
    }

    public string ViewName => "Dimension Tables";

    public int ViewSquenceNumber => 2;

    /// <summary>
    /// The interface event forwards add and remove to the base class's ChangeSaveStateEvent.
    /// </summary>
    event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
    {
      add => base.ChangeSaveStateEvent += value;
      remove => base.ChangeSaveStateEvent -= value;
    }
  }
}
