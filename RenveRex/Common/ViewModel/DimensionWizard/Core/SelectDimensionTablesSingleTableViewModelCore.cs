/*
 * Drives a wizard step that lists the tables of a stage, lets the user pick one, reorder it,
 * remove it, and edit its join relation and conditions to other tables. RefreshSelectedStageTables
 * does nothing here; the protected SetSelectedStageTables rebuilds the list from a Stage and is
 * there for a derived override to call. Selecting a table raises change notices for every flag
 * that depends on it and rebinds five condition containers inside one CompositeCollection to that
 * table's relation. Relations and conditions are added through modal windows. After a removal the
 * RefreshCanGoNext event reports CanGoToNextStep, which returns false unless overridden.
 */
using RenveRex.Common.View.CubeWizard;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.DimensionWizard.Core
{
    public class SelectDimensionTablesSingleTableViewModelCore : ViewModelBase<SelectDimensionTablesSingleTableViewModelCore>, ISelectedTablesViewModel
    {
        /// <summary>
        /// Created once on first read, so the view binds to one object; SetSelectedStageTables only
        /// swaps its Source.
        /// </summary>
        private CollectionViewSource _selectedStageTablesViewSource = null;
        public CollectionViewSource SelectedStageTablesViewSource
        {
            get
            {
                if (_selectedStageTablesViewSource == null)
                    _selectedStageTablesViewSource = new CollectionViewSource();

                return _selectedStageTablesViewSource;
            }
        }

        /// <summary>
        /// Stays null until SetSelectedStageTables first runs; it is a separate list copied from
        /// the stage, so it must be rebuilt after the stage changes.
        /// </summary>
        protected List<StageTableObject> _selectedStageTables = null;
        protected List<StageTableObject> SelectedStageTables => _selectedStageTables;

        private StageTableObject _selectedStageTable = null;
        public StageTableObject SelectedStageTable
        {
            get
            {
                return _selectedStageTable;
            }
            set
            {
                // The field is set before the notices so that each dependent getter reads the new
                // table. The conditions reload comes last so the grid follows the new table's
                // relation, or empties when it has none.
                _selectedStageTable = value;
                OnPropertyChanged(nameof(SelectedStageTable));
                OnPropertyChanged(nameof(IsStageTableSelected));
                OnPropertyChanged(nameof(IsShowRelatedTablesEnabled));
                OnPropertyChanged(nameof(CanRemoveTable));
                OnPropertyChanged(nameof(TableRelation));
                OnPropertyChanged(nameof(HasTableRelation));
                OnPropertyChanged(nameof(RelationsEditEnabled));
                OnPropertyChanged(nameof(CanMoveStageTableObjectUp));
                OnPropertyChanged(nameof(CanMoveStageTableObjectDown));
                ReloadConditionsCollectionForSelectedTableRelation();
            }
        }
        public bool IsStageTableSelected
        {
            get
            {
                return _selectedStageTable != null;
            }
        }

        public bool IsShowRelatedTablesEnabled
        {
            get
            {
                // Related tables can be shown only for a selected table whose source is an
                // AX table.
                if (SelectedStageTable != null && SelectedStageTable.SourceTable != null && SelectedStageTable.SourceTable.SourceType == Model.Enums.SourceType.Ax)
                    return true;
                else
                    return false;
            }
        }

        public bool CanRemoveTable
        {
            get
            {
                // A locked table cannot be removed even when selected.
                return IsStageTableSelected && !SelectedStageTable.IsLocked;
            }
        }

        public bool CanMoveStageTableObjectUp
        {
            get
            {
                // The index must be above 1, so nothing is ever moved into index 0. For tables [A,
                // B, C], C at index 2 can move up but B at index 1 cannot. A main table never
                // moves, and a table missing from the list has index -1, which gives false.
                return IsStageTableSelected && !SelectedStageTable.IsMainTable && SelectedStageTables.IndexOf(SelectedStageTable) > 1;
            }
        }

        public bool CanMoveStageTableObjectDown
        {
            get
            {
                // For tables [A, B, C], B at index 1 is below Count - 1 = 2 and can move down; C
                // at index 2 cannot.
                return IsStageTableSelected && !SelectedStageTable.IsMainTable && SelectedStageTables.IndexOf(SelectedStageTable) < SelectedStageTables.Count - 1;
            }
        }

        /// <summary>
        /// Builds the full list of JoinType values on each read, for the join type choices.
        /// </summary>
        public IEnumerable<JoinType> JoinTypesCollection => Enum.GetValues(typeof(JoinType)).Cast<JoinType>();

        public TableRelation<ISqlTable, StageColumnObject> TableRelation => SelectedStageTable?.TableRelation;

        public bool HasTableRelation => TableRelation != null;
        /// <summary>
        /// A relation whose join type is Cross turns condition editing off.
        /// </summary>
        public bool RelationsEditEnabled => HasTableRelation && TableRelation.JoinType != JoinType.Cross;

        #region Ralted Field Relationships ContainerCollection
        /// <summary>
        /// Each container points at one condition list of the selected relation;
        /// ReloadConditionsCollectionForSelectedTableRelation swaps their Collection, while the
        /// composite holding them never changes.
        /// </summary>
        private CollectionContainer RelatedFieldRelationshipsContainer { get; set; } = new CollectionContainer();
        private CollectionContainer RelatedFixedFieldRelationshipsContainer { get; set; } = new CollectionContainer();
        private CollectionContainer FixedFieldRelationshipsContainer { get; set; } = new CollectionContainer();
        private CollectionContainer RelatedStringRelationshipsContainer { get; set; } = new CollectionContainer();
        private CollectionContainer FixedStringRelationshipContainer { get; set; } = new CollectionContainer();

        public CompositeCollection RelationConditionsCollection { get; set; } = new CompositeCollection();
        #endregion

        private object _selectedRelationCondition = null;

        public object SelectedRelationCondition
        {
            get
            {
                return _selectedRelationCondition;
            }
            set
            {
                _selectedRelationCondition = value;
                OnPropertyChanged(nameof(SelectedRelationCondition));
                OnPropertyChanged(nameof(IsRelationConditionSelected));
                OnPropertyChanged(nameof(CanRemoveCondition));
            }
        }
        public bool IsRelationConditionSelected
        {
            get => _selectedRelationCondition != null;
        }
        public bool CanRemoveCondition
        {
            // A locked condition cannot be removed even when selected.
            get => IsRelationConditionSelected && !(_selectedRelationCondition as RelationConditionBase).IsLocked;
        }

        public DimensionWizardMainWindowViewModel Parent { get; set; }

        public LoggerService LoggerService { get; set; }
        public event RefreshCanGoNextEventHandler RefreshCanGoNext;
        public event ShowRelatedTablesEventHandler ShowRelatedTablesEvent;

        public SelectDimensionTablesSingleTableViewModelCore(DimensionWizardMainWindowViewModel parent, LoggerService loggerService)
        {
            // The order of these adds is the order in which the five kinds of condition appear in
            // the combined list.
            RelationConditionsCollection.Add(RelatedFieldRelationshipsContainer);
            RelationConditionsCollection.Add(RelatedFixedFieldRelationshipsContainer);
            RelationConditionsCollection.Add(FixedFieldRelationshipsContainer);
            RelationConditionsCollection.Add(RelatedStringRelationshipsContainer);
            RelationConditionsCollection.Add(FixedStringRelationshipContainer);

            Parent = parent;
            LoggerService = loggerService;
        }

        #region Commands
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

        private DelegateCommand<StageTableObject> _showRelatedTablesCommand = null;
        public DelegateCommand<StageTableObject> ShowRelatedTablesCommand
        {
            get
            {
                if (_showRelatedTablesCommand == null)
                    _showRelatedTablesCommand = new DelegateCommand<StageTableObject>(t => { ShowRelatedTablesEvent?.Invoke(t); });

                return _showRelatedTablesCommand;
            }
        }

        private DelegateCommand _removeTableFromDimensionCommand = null;
        public DelegateCommand RemoveTableFromDimensionCommand
        {
            get
            {
                if (_removeTableFromDimensionCommand == null)
                    _removeTableFromDimensionCommand = new DelegateCommand(RemoveTableFromDimension);

                return _removeTableFromDimensionCommand;
            }
        }

        private DelegateCommand<DwhDimensionSingleTableCore> _moveStageTableUpCommand = null;
        public DelegateCommand<DwhDimensionSingleTableCore> MoveStageTableUpCommand
        {
            get
            {
                if (_moveStageTableUpCommand == null)
                    _moveStageTableUpCommand = new DelegateCommand<DwhDimensionSingleTableCore>(MoveTableUp);                    

                return _moveStageTableUpCommand;
            }
        }

        private DelegateCommand<DwhDimensionSingleTableCore> _moveStageTableDownCommand = null;
        public DelegateCommand<DwhDimensionSingleTableCore> MoveStageTableDownCommand
        {
            get
            {
                if (_moveStageTableDownCommand == null)
                    _moveStageTableDownCommand = new DelegateCommand<DwhDimensionSingleTableCore>(MoveTableDown);                    

                return _moveStageTableDownCommand;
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
        private DelegateCommand _removeConditionCommand = null;
        public DelegateCommand RemoveConditionCommand
        {
            get
            {
                if (_removeConditionCommand == null)
                    _removeConditionCommand = new DelegateCommand(RemoveCondition);

                return _removeConditionCommand;
            }
        }

        private DelegateCommand _joinTypeChangedCommand = null;
        public DelegateCommand JoinTypeChangedCommand
        {
            get
            {
                if (_joinTypeChangedCommand == null)
                    _joinTypeChangedCommand = new DelegateCommand(() => OnPropertyChanged(nameof(RelationsEditEnabled)));

                return _joinTypeChangedCommand;
            }
        }
        #endregion

        private void MoveTableUp(DwhDimensionSingleTableCore  dwhDim)
        {
            // Refreshes only when the stage reports a move, passing false so the selection stays
            // on the moved table. The two move flags are raised by hand because the index changed
            // while the selection did not, so the SelectedStageTable setter never ran.
            if (dwhDim.Stage.MoveTableUp(SelectedStageTable))
            {
                RefreshSelectedStageTables(false);
                OnPropertyChanged(nameof(CanMoveStageTableObjectUp));
                OnPropertyChanged(nameof(CanMoveStageTableObjectDown));
            }
        }

        private void MoveTableDown(DwhDimensionSingleTableCore dwhDim)
        {
            if (dwhDim.Stage.MoveTableDown(SelectedStageTable))
            {
                // Same steps as MoveTableUp, for a move toward the end of the list.
                RefreshSelectedStageTables(false);
                OnPropertyChanged(nameof(CanMoveStageTableObjectUp));
                OnPropertyChanged(nameof(CanMoveStageTableObjectDown));
            }
        }

        public void AddTableToDimension(SourceObjectBase sourceTable)
        {
            // Passes the current selection along with the new source table; the list is not
            // refreshed here.
            if (sourceTable != null && Parent != null && Parent.DimensionObjectManaging != null)
                Parent.DimensionObjectManaging.AddDimensionTable(sourceTable, SelectedStageTable);
        }

        private void RemoveTableFromDimension()
        {
            if (SelectedStageTable != null && Parent != null && Parent.DimensionObjectManaging != null)
                Parent.DimensionObjectManaging.RemoveDimensionTable(SelectedStageTable);

            // Runs even when nothing was removed; passing true moves the selection to the last
            // table left, or to null when the list is empty.
            RefreshSelectedStageTables(refreshSelectedTable: true);            
            RefreshCanGoNext?.Invoke(CanGoToNextStep());
        }

        public virtual void RefreshSelectedStageTables(bool refreshSelectedTable = true)
        {
            // to override
        }

        /// <summary>
        /// Shows the given stage's tables; when refreshSelectedTable is true the last table is
        /// selected (adds and removes), else the selection stays (moves).
        /// </summary>
        protected void SetSelectedStageTables(Stage stage, bool refreshSelectedTable)
        {
            // Keeps only the StageTableObject entries of stage.Tables; a null stage gives an empty
            // list rather than null.
            _selectedStageTables = stage != null ? stage.Tables.OfType<StageTableObject>().ToList() : new List<StageTableObject>();
            SelectedStageTablesViewSource.Source = _selectedStageTables;
            // View can still be null before the view has bound to the source, hence the null
            // check.
            SelectedStageTablesViewSource.View?.Refresh();

            if (refreshSelectedTable)
                SelectedStageTable = _selectedStageTables.LastOrDefault();
        }

        private void AddRelatedTable()
        {
            if (SelectedStageTable != null)
            {
                // Every other table in the list is a join candidate. The query is lazy, so Count
                // and the window each enumerate it.
                var availableTables = SelectedStageTables.Where(x => x != SelectedStageTable);
                if (availableTables.Count() > 0)
                {
                    var addRelationWindow = new AddRelationWindow(availableTables, SelectedStageTable, Parent.App.MainWindow);

                    // ShowDialog returns true only when the dialog was accepted; just the relation
                    // flags are raised then, and the condition containers are not reloaded.
                    if (addRelationWindow.ShowDialog() == true)
                    {
                        OnPropertyChanged(nameof(TableRelation));
                        OnPropertyChanged(nameof(HasTableRelation));
                        OnPropertyChanged(nameof(RelationsEditEnabled));
                    }
                }
            }
        }

        private void RemoveRelatedTable()
        {
            if (SelectedStageTable != null)
            {
                // The containers are reloaded before the notices so they follow the relation as it
                // stands after removal.
                SelectedStageTable.RemoveRelatedTable();
                ReloadConditionsCollectionForSelectedTableRelation();

                OnPropertyChanged(nameof(TableRelation));
                OnPropertyChanged(nameof(HasTableRelation));
                OnPropertyChanged(nameof(RelationsEditEnabled));
            }
        }

        private void AddCondition()
        {
            if (SelectedStageTable != null && SelectedStageTable.TableRelation != null)
            {
                AddConditionWindow addConditionWindow = new AddConditionWindow(SelectedStageTable, SelectedStageTable.TableRelation, Parent.App.MainWindow);

                if (addConditionWindow.ShowDialog() == true)
                {
                    // Reloading rebinds the containers so the new condition shows in the combined
                    // list.
                    ReloadConditionsCollectionForSelectedTableRelation();
                }
            }
        }

        private void RemoveCondition()
        {
            if (SelectedStageTable != null && SelectedStageTable.TableRelation != null && SelectedRelationCondition != null)
            {
                // The selected object is passed as it is; the relation decides which of its lists
                // it comes out of.
                SelectedStageTable.TableRelation.RemoveConditionFromTableRelation(SelectedRelationCondition);
                ReloadConditionsCollectionForSelectedTableRelation();
            }
            // The condition selection is cleared even when nothing was removed.
            RefreshSelectedRelationConditions();
        }

        private void ReloadConditionsCollectionForSelectedTableRelation()
        {
            // All five are cleared first so that a table without a relation shows an empty list,
            // not the previous table's conditions.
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

            // The composite object itself does not change, yet the notice is raised so bindings
            // read it again after the containers change.
            OnPropertyChanged(nameof(RelationConditionsCollection));
        }

        private void RefreshSelectedRelationConditions()
        {
            // Goes through the property so the dependent remove flags are raised as well.
            SelectedRelationCondition = null;
        }

        /// <summary>
        /// The base step never allows going on; a derived class decides by overriding this.
        /// </summary>
        public virtual bool CanGoToNextStep()
        {
            return false;
        }
    }
}
