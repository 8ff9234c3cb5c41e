/*
 * Drives the cube wizard step where cube dimensions are picked for a measure group, across four
 * tabs indexed 0 to 3: from a field, from a union of tables, from a relation, and custom. Each tab
 * has a lazily created CollectionViewSource, a filter text kept per tab, and a selected item whose
 * setter reloads that item's fact-dimension conditions and raises the matching CanCreate and
 * Is...Selected flags. Selecting an item calls its Select, clears the selection, asks for
 * refreshed lists and rebuilds the sorted, filtered view over SelectedActionItemsToDeploy, then
 * recomputes CanGoNext. OnSelected prepares the step by generating candidates and resetting
 * filters and views.
 */
namespace RenveRex.Common.ViewModel.CubeWizard.Core
{
    #region Dependencies

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Data;
    using RenveRex.Common.View.CubeWizard;
    using RenveRex.Model;
    using RenveRex.Model.CustomizationModuleRepository;
    using RenveRex.Model.CustomizationModuleRepository.Core;
    using RenveRex.Model.Enums;
    using RenveRex.Model.Interface;
    using RenveRex.Model.Interface.Wizard;
    using RenveRex.Model.UI;
    using RenveRex.TaskNew;
    using RenveRex.Utility;

    #endregion

    /// <summary>
    /// Several members here are empty or return null (RefreshActionItemsCollections, the
    /// Existing... lists, SetTranslationsForDimensionActionItemsWithSameCubeDimension, Refresh),
    /// and the four tab lists stay empty until their Source is set through the protected
    /// Refresh...Source methods. Tab indexes 0 to 3 are used in the same meaning by
    /// OnTabControlIndexChanged, OnCubeDimensionRenamed, OnCubeDimensionFilterTextChanged and
    /// OnSelectCubeDimension.
    /// </summary>
    public class ManageDimensionViewModelCore : CubeWizardStepViewModelBase, ICubeWizardViewModelCore, IWizardViewModel, IViewModel
    {
        /// <summary>
        /// Backing fields for the current item in each tab and in the selected list. The condition
        /// selections are typed object for the union and relation tabs, whose condition lists are
        /// CompositeCollections, and string for the custom tab, whose selected condition is handed
        /// as is to RemoveConditionFromRelation.
        /// </summary>
        private ICubeDimFromField _selectedDimensionActionItemFromField;
        private ICubeDimFromMultipleTables _selectedDimensionActionItemFromTablesUnion;
        private object _selectedFactDimConditionActionFromTablesUnion;
        private ICubeDimFromRelation _selectedDimensionActionItemFromRelation;
        private object _selectedFactDimConditionActionFromRelation;
        private ICubeDimCustom _selectedDimensionActionItemCustom;
        private string _selectedFactDimConditionActionItemCustom;
        private ICubeDimBase _selectedDimensionActionItemSelected;

        /// <summary>
        /// The view sources are created on first access of their properties. Each View stays null
        /// until a Source is assigned, which is why every Filter... method checks View before
        /// setting a predicate.
        /// </summary>
        private CollectionViewSource _cubeDimensionsFromFieldCollection = null;
        private CollectionViewSource _cubeDimensionsFromTablesUnionCollection = null;
        private CollectionViewSource _dimensionActionItemsFromRelationCollection = null;
        private CollectionViewSource _dimensionActionItemsCustomCollection = null;
        /// <summary>
        /// Containers that plug the lists of the selected item's FactDimensionRelation into the
        /// composite condition lists. They are created once in the constructor and afterwards only
        /// their Collection is swapped, so bindings to the composites keep pointing at the same
        /// objects.
        /// </summary>
        private CollectionContainer _actionFromTablesUnionRelatedFieldRelationshipsContainer = null;
        private CompositeCollection _factDimConditionsActionFromRelationCollection = null;
        private CollectionContainer _actionFromRelationRelatedFieldRelationshipsContainer = null;
        private CollectionContainer _actionFromRelationRelatedFixedFieldRelationshipsContainer = null;
        private CollectionContainer _actionFromRelationFixedFieldRelationshipsContainer = null;
        private CollectionContainer _actionFromRelationRelatedStringFieldRelationshipsContainer = null;
        private CollectionContainer _actionFromRelationFixedStringFieldRelationshipsContainer = null;
        private CollectionViewSource _cubeDimensionsSelectedCollection = null;

        /// <summary>
        /// The property with dimension actions collection from field
        /// </summary>
        public CollectionViewSource CubeDimensionsFromFieldCollection
        {
            // Created on first read and reused afterwards, so a binding and
            // RefreshCubeDimensionsFromFieldSource always work on the same view source.
            get
            {
                if (_cubeDimensionsFromFieldCollection is null)
                    _cubeDimensionsFromFieldCollection = new CollectionViewSource();

                return _cubeDimensionsFromFieldCollection;
            }
        }

        /// <summary>
        /// The property with selected dimension action to deploy from FIELD
        /// </summary>
        public ICubeDimFromField SelectedDimensionActionItemFromField
        {
            get { return _selectedDimensionActionItemFromField; }
            set
            {
                // CanCreateDimensionFromField is computed from the selection rather than stored,
                // so it is re-raised on every change of the selected item, including clearing it
                // to null.
                _selectedDimensionActionItemFromField = value;
                OnPropertyChanged(nameof(SelectedDimensionActionItemFromField));
                OnPropertyChanged(nameof(CanCreateDimensionFromField));
            }
        }

        /// <summary>
        /// The property indicating whether dimension from field can be created
        /// </summary>
        public virtual bool CanCreateDimensionFromField
        {
            get
            {
                // True only for a non-null item whose name validation state is OK. The item is
                // cast to IWizValidator, so any item shown in this tab must implement that
                // interface or the getter throws InvalidCastException.
                return SelectedDimensionActionItemFromField != null &&
                    ((IWizValidator)SelectedDimensionActionItemFromField).NameState == CustomizationObjectState.OK;
            }
        }

        /// <summary>
        /// The property with collection of dimension actions fromTablesUnion
        /// </summary>
        public CollectionViewSource CubeDimensionsFromTablesUnionCollection
        {
            get
            {
                if (_cubeDimensionsFromTablesUnionCollection is null)
                    _cubeDimensionsFromTablesUnionCollection = new CollectionViewSource();

                return _cubeDimensionsFromTablesUnionCollection;
            }
        }

        /// <summary>
        /// The property with fact dimension relationships collection for the fromTablesUnion actions
        /// </summary>
        public CompositeCollection FactDimConditionsActionFromTablesUnionCollection { get; set; }

        /// <summary>
        /// The property with selected dimension action to deploy from fromTablesUnion
        /// </summary>
        public ICubeDimFromMultipleTables SelectedDimensionActionItemFromTablesUnion
        {
            get { return _selectedDimensionActionItemFromTablesUnion; }
            set
            {
                // The condition list is reloaded before the notifications, so anything reacting to
                // the new selection already sees that item's conditions; setting null leaves the
                // container empty.
                _selectedDimensionActionItemFromTablesUnion = value;
                ReloadFactDimConditionsCollectionForSelectedActionFromTablesUnion();
                OnPropertyChanged(nameof(SelectedDimensionActionItemFromTablesUnion));
                OnPropertyChanged(nameof(CanCreateDimensionFromTablesUnion));
                OnPropertyChanged(nameof(IsDimensionActionItemFromTablesUnionSelected));
            }
        }

        /// <summary>
        /// The property with selected dimension action to deploy from fromTablesUnion
        /// </summary>
        public object SelectedFactDimConditionActionFromTablesUnion
        {
            get { return _selectedFactDimConditionActionFromTablesUnion; }
            set
            {
                // Holds one entry of the union condition list;
                // OnRemoveFactDimRelationCubeDimTablesUnion removes exactly this object and then
                // sets it back to null.
                _selectedFactDimConditionActionFromTablesUnion = value;
                OnPropertyChanged(nameof(SelectedFactDimConditionActionFromTablesUnion));
                OnPropertyChanged(nameof(IsFactDimConditionActionFromTablesUnionSelected));
            }
        }

        /// <summary>
        /// The property indicating whether operation can be executed
        /// </summary>
        public bool IsDimensionActionItemFromTablesUnionSelected
        {
            // Lets the view enable its commands for the union tab; re-raised by the
            // SelectedDimensionActionItemFromTablesUnion setter.
            get { return SelectedDimensionActionItemFromTablesUnion != null; }
        }

        /// <summary>
        /// The property indicating whether operation can be executed
        /// </summary>
        public bool IsFactDimConditionActionFromTablesUnionSelected
        {
            get { return SelectedFactDimConditionActionFromTablesUnion != null; }
        }

        /// <summary>
        /// The property indicating whether dimension from fromTablesUnion can be created
        /// </summary>
        public virtual bool CanCreateDimensionFromTablesUnion
        {
            get
            {
                // Same rule as the field tab: a selected item whose IWizValidator name state is
                // OK. The add and remove condition handlers re-raise it because a change in
                // conditions can change the name state.
                return SelectedDimensionActionItemFromTablesUnion != null &&
                    ((IWizValidator)SelectedDimensionActionItemFromTablesUnion).NameState == CustomizationObjectState.OK;
            }
        }

        /// <summary>
        /// The property with collection of dimension actions from relation
        /// </summary>
        public CollectionViewSource CubeDimensionsFromRelationCollection
        {
            get
            {
                // Lazily created like the other tab sources;
                // RefreshCubeDimensionsFromRelationSource sets its Source.
                if (_dimensionActionItemsFromRelationCollection is null)
                    _dimensionActionItemsFromRelationCollection = new CollectionViewSource();

                return _dimensionActionItemsFromRelationCollection;
            }
        }

        /// <summary>
        /// The property with fact dimension relationships collection for the fromRelation actions
        /// </summary>
        public CompositeCollection FactDimConditionsActionFromRelationCollection
        {
            // Written as lazy, but the constructor reads this property, so the instance exists
            // from construction on and always holds the five relation containers in a fixed order.
            get
            {
                if (_factDimConditionsActionFromRelationCollection is null)
                    _factDimConditionsActionFromRelationCollection = new CompositeCollection();

                return _factDimConditionsActionFromRelationCollection;
            }
        }

        /// <summary>
        /// The property with selected dimension action to deploy from relation
        /// </summary>
        public ICubeDimFromRelation SelectedDimensionActionItemFromRelation
        {
            get { return _selectedDimensionActionItemFromRelation; }
            set
            {
                // The five relation containers are refilled before the notifications go out, so
                // the condition list already matches the new item, or is empty when the item is
                // null.
                _selectedDimensionActionItemFromRelation = value;
                ReloadFactDimConditionsCollectionForSelectedActionFromRelation();
                OnPropertyChanged(nameof(SelectedDimensionActionItemFromRelation));
                OnPropertyChanged(nameof(CanCreateDimensionFromRelation));
                OnPropertyChanged(nameof(IsDimensionActionItemFromRelationSelected));
            }
        }

        /// <summary>
        /// The property with selected dimension action to deploy from fromRelation
        /// </summary>
        public object SelectedFactDimConditionActionFromRelation
        {
            get { return _selectedFactDimConditionActionFromRelation; }
            set
            {
                // Can be any entry from the five merged relationship lists; removal hands it back
                // to the relation's RemoveConditionFromRelation.
                _selectedFactDimConditionActionFromRelation = value;
                OnPropertyChanged(nameof(SelectedFactDimConditionActionFromRelation));
                OnPropertyChanged(nameof(IsFactDimConditionActionFromRelationSelected));
            }
        }

        /// <summary>
        /// The property indicating whether action from relation is selected
        /// </summary>
        public bool IsDimensionActionItemFromRelationSelected
        {
            get { return SelectedDimensionActionItemFromRelation != null; }
        }

        /// <summary>
        /// The property indicating whether dimension from relation can be created
        /// </summary>
        public virtual bool CanCreateDimensionFromRelation
        {
            get
            {
                // True only for a selected relation item whose name validation state is OK;
                // re-raised after renames, action changes and condition edits.
                return SelectedDimensionActionItemFromRelation != null &&
                    ((IWizValidator)SelectedDimensionActionItemFromRelation).NameState == CustomizationObjectState.OK;
            }
        }

        /// <summary>
        /// The property indicating whether operation can be executed
        /// </summary>
        public bool IsFactDimConditionActionFromRelationSelected
        {
            get { return SelectedFactDimConditionActionFromRelation != null; }
        }

        /// <summary>
        /// The property with collection of dimension actions custom
        /// </summary>
        public CollectionViewSource CubeDimensionsCustomCollection
        {
            get
            {
                if (_dimensionActionItemsCustomCollection is null)
                    _dimensionActionItemsCustomCollection = new CollectionViewSource();

                return _dimensionActionItemsCustomCollection;
            }
        }

        /// <summary>
        /// The property with fact dimension relationships collection for the custom actions
        /// </summary>
        public ListCollectionView FactDimConditionsActionCustomCollection
        {
            // Builds a new ListCollectionView over the custom relation's Conditions on every read,
            // so each raise from ReloadFactDimConditionsCollectionForSelectedActionItemCustom
            // gives the view a fresh view of the current list. Any sort or filter set on an
            // earlier view does not carry over. Returns null when there is no custom item, no
            // CustomFactDimensionRelation or no Conditions list.
            get
            {
                return SelectedDimensionActionItemCustom != null &&
                    SelectedDimensionActionItemCustom.CustomFactDimensionRelation != null &&
                    SelectedDimensionActionItemCustom.CustomFactDimensionRelation.Conditions != null
                        ? new ListCollectionView(SelectedDimensionActionItemCustom.CustomFactDimensionRelation.Conditions)
                        : null;
            }
        }

        /// <summary>
        /// The property with selected dimension action to deploy CUSTOM
        /// </summary>
        public ICubeDimCustom SelectedDimensionActionItemCustom
        {
            get { return _selectedDimensionActionItemCustom; }
            set
            {
                // Raising the change of FactDimConditionsActionCustomCollection here makes the
                // bound condition list rebuild for the newly selected custom item.
                _selectedDimensionActionItemCustom = value;
                ReloadFactDimConditionsCollectionForSelectedActionItemCustom();
                OnPropertyChanged(nameof(SelectedDimensionActionItemCustom));
                OnPropertyChanged(nameof(CanCreateDimensionCustom));
                OnPropertyChanged(nameof(IsDimensionActionItemCustomSelected));
            }
        }

        /// <summary>
        /// The property with selected dimension action to deploy CUSTOM
        /// </summary>
        public string SelectedFactDimConditionActionItemCustom
        {
            get { return _selectedFactDimConditionActionItemCustom; }
            set
            {
                // The custom condition is handled as a string; edit and remove both require it to
                // be non-null before they act.
                _selectedFactDimConditionActionItemCustom = value;
                OnPropertyChanged(nameof(SelectedFactDimConditionActionItemCustom));
                OnPropertyChanged(nameof(IsFactDimConditionActionItemCustomSelected));
            }
        }

        /// <summary>
        /// The property indicating whether operation can be executed
        /// </summary>
        public bool IsDimensionActionItemCustomSelected
        {
            get { return SelectedDimensionActionItemCustom != null; }
        }

        /// <summary>
        /// The property indicating whether custom dimension can be created
        /// </summary>
        public virtual bool CanCreateDimensionCustom
        {
            get
            {
                // Same IWizValidator name state check as the other tabs, applied to the custom
                // item; CustomJoinTypeChangedCommand also re-raises it.
                return SelectedDimensionActionItemCustom != null &&
                    ((IWizValidator)SelectedDimensionActionItemCustom).NameState == CustomizationObjectState.OK;
            }
        }

        /// <summary>
        /// The property indicating whether operation can be executed
        /// </summary>
        public bool IsFactDimConditionActionItemCustomSelected
        {
            get { return SelectedFactDimConditionActionItemCustom != null; }
        }

        /// <summary>
        /// The property with collection of selected cube dimensions
        /// </summary>
        protected List<ICubeDimBase> SelectedActionItemsToDeploy { get; private set; }

        /// <summary>
        /// The property with collection of selected dimension actions
        /// </summary>
        public CollectionViewSource CubeDimensionsSelectedCollection
        {
            get
            {
                // The sort description is added only when the source is first created; it stays on
                // the source, so the selected list is shown ordered by BI4Name ascending whatever
                // the order of SelectedActionItemsToDeploy. The path string must match a property
                // named BI4Name on the items.
                if (_cubeDimensionsSelectedCollection is null)
                {
                    _cubeDimensionsSelectedCollection = new CollectionViewSource();
                    _cubeDimensionsSelectedCollection.SortDescriptions.Add(
                        new System.ComponentModel.SortDescription("BI4Name",
                                                                System.ComponentModel.ListSortDirection.Ascending));
                }

                return _cubeDimensionsSelectedCollection;
            }
        }

        /// <summary>
        /// The property with selected dimension action to be edited
        /// </summary>
        public ICubeDimBase SelectedDimensionActionItemSelected
        {
            get { return _selectedDimensionActionItemSelected; }
            set
            {
                // IsSelectedDimensionActionItemSelected is derived from this value and is raised
                // with it so commands on the selected list update.
                _selectedDimensionActionItemSelected = value;
                OnPropertyChanged(nameof(SelectedDimensionActionItemSelected));
                OnPropertyChanged(nameof(IsSelectedDimensionActionItemSelected));
            }
        }

        /// <summary>
        /// The filter text for filtering cube dimensions
        /// </summary>
        public string CubeDimensionsSelectedFilter
        {
            // Setting the text only notifies; the selected view is refiltered when
            // OnCubeDimensionsSelectedFilterTextChanged or
            // ReloadSelectedDimensionsActionItemsCollection runs, and the predicate reads this
            // property each time it is evaluated.
            get { return _cubeDimensionsSelectedFilter; }
            set
            {
                _cubeDimensionsSelectedFilter = value;
                OnPropertyChanged(nameof(CubeDimensionsSelectedFilter));
            }
        }

        /// <summary>
        /// The property indicating whether operation can be executed
        /// </summary>
        public bool IsSelectedDimensionActionItemSelected
        {
            get { return SelectedDimensionActionItemSelected != null; }
        }

        /// <summary>
        /// The filter text for filtering cube dims (any tab)
        /// </summary>
        public string CubeDimTextBoxFilter
        {
            // One text shared by the four tabs. OnTabControlIndexChanged loads it with the stored
            // filter of the tab being shown, while OnCubeDimensionFilterTextChanged stores typed
            // text in the per-tab field without writing it here.
            get
            {
                return _cubeDimTextBoxFilter;
            }
            set
            {
                _cubeDimTextBoxFilter = value;
                OnPropertyChanged(nameof(CubeDimTextBoxFilter));
            }
        }

        /// <summary>
        /// The property with count of all selected dimension action candidates
        /// </summary>
        public int TotalSelectedDimensions
        {
            // Returns 0 when the list is null; ReloadSelectedDimensionsActionItemsCollection
            // raises this after each rebuild, so the count follows the list.
            get { return SelectedActionItemsToDeploy != null ? SelectedActionItemsToDeploy.Count : 0; }
        }

        /// <summary>
        /// The property with actions collection
        /// </summary>
        public virtual IEnumerable<IDimensionObject> ExistingDimensions
        {
            // Returns null here; AddActionItemCustom opens its window only when this is non-null.
            get { return null; }
        }

        /// <summary>
        /// The property with dimensions collection
        /// </summary>
        public virtual IEnumerable<IDimensionObject> ExistingDimensionsFromTable
        {
            // Returns null here; OnActionItemFromRelationActionChanged calls FirstOrDefault on it
            // when the relation item is Existing, so that path needs a non-null sequence.
            get { return null; }   
        }

        /// <summary>
        /// The property with dimensions collection
        /// </summary>
        public virtual IEnumerable<IDimensionObject> ExistingDimensionsFromOptionField
        {
            // Returns null here; read with FirstOrDefault by
            // OnActionItemFromOptionFieldActionChanged when an option field item switches to
            // Existing, so that path needs a non-null sequence.
            get { return null; }
        }

        /// <summary>
        /// The property with dimensions collection
        /// </summary>
        public virtual IEnumerable<IDimensionObject> ExistingDimensionsFromTablesUnion
        {
            // Returns null here; read with FirstOrDefault by
            // OnActionItemFromTablesUnionActionChanged when a union item switches to Existing, so
            // that path needs a non-null sequence.
            get { return null; }
        }

        /// <summary>
        /// The property with cube dimension object action item action for fromField cube dims
        /// </summary>
        public IEnumerable<CubeDimensionObjectAction> ActionList
        {
            get
            {
                // The enum values are read once and the lazy Cast sequence is cached, then
                // enumerated in the order Enum.GetValues gives.
                if (_actionList == null)
                    _actionList = Enum.GetValues(typeof(CubeDimensionObjectAction)).Cast<CubeDimensionObjectAction>();

                return _actionList;
            }
        }

        /// <summary>
        /// The property with available join types
        /// </summary>
        public IEnumerable<JoinType> JoinTypesCollection
        {
            get
            {
                // Not cached: every read builds a new sequence from the JoinType values.
                return Enum.GetValues(typeof(JoinType)).Cast<JoinType>();
            }
        }

        /// <summary>
        /// The property with available tables for appending global dims
        /// </summary>
        public List<ISqlTable> AvailableTablesForAppendingGlobalDimensions
        {
            // Null until ReloadAvailableGlobalDimensions runs for a fact object.
            get { return _availableTablesForAppendingGlobalDimensions; }
        }

        private IEnumerable<CubeDimensionObjectAction> _actionList = null;
        private List<ISqlTable> _availableTablesForAppendingGlobalDimensions = null;

        /// <summary>
        /// Each command is created on first access of its property and reused. The generic ones
        /// receive a FactObjectCore as command parameter; their handlers do nothing with a null
        /// parameter except re-raise the CanCreate flag.
        /// </summary>
        private DelegateCommand<FactObjectCore> _addFactDimRelationCubeDimTablesUnionCommand = null;
        private DelegateCommand _removeFactDimRelationCubeDimTablesUnionCommand = null;
        private DelegateCommand<FactObjectCore> _addFactDimRelationCubeDimFromRelatedTableCommand = null;
        private DelegateCommand _removeFactDimRelationCubeDimFromRelatedTableCommand = null;
        private DelegateCommand<FactObjectCore> _addFactDimRelationCubeDimCustomCommand = null;
        private DelegateCommand<FactObjectCore> _editFactDimRelationCubeDimCustomCommand = null;
        private DelegateCommand _removeFactDimRelationCubeDimCustomCommand = null;
        private DelegateCommand _deselectCubeDimensionCommand = null;
        private DelegateCommand _customJoinTypeChangedCommand = null;

        /// <summary>
        /// Runs OnAddFactDimRelationCubeDimTablesUnion with the fact object passed by the view.
        /// </summary>
        public DelegateCommand<FactObjectCore> AddFactDimRelationCubeDimTablesUnionCommand
        {
            get
            {
                if (_addFactDimRelationCubeDimTablesUnionCommand is null)
                    _addFactDimRelationCubeDimTablesUnionCommand = new DelegateCommand<FactObjectCore>(OnAddFactDimRelationCubeDimTablesUnion);

                return _addFactDimRelationCubeDimTablesUnionCommand;
            }
        }

        /// <summary>
        /// Runs OnRemoveFactDimRelationCubeDimTablesUnion on the currently selected union
        /// condition.
        /// </summary>
        public DelegateCommand RemoveFactDimRelationCubeDimTablesUnionCommand
        {
            get
            {
                if (_removeFactDimRelationCubeDimTablesUnionCommand is null)
                    _removeFactDimRelationCubeDimTablesUnionCommand = new DelegateCommand(OnRemoveFactDimRelationCubeDimTablesUnion);

                return _removeFactDimRelationCubeDimTablesUnionCommand;
            }
        }

        /// <summary>
        /// Runs OnAddFactDimRelationCubeDimFromRelatedTable with the fact object passed by the
        /// view.
        /// </summary>
        public DelegateCommand<FactObjectCore> AddFactDimRelationCubeDimFromRelatedTableCommand
        {
            get
            {
                if (_addFactDimRelationCubeDimFromRelatedTableCommand is null)
                    _addFactDimRelationCubeDimFromRelatedTableCommand = new DelegateCommand<FactObjectCore>(OnAddFactDimRelationCubeDimFromRelatedTable);

                return _addFactDimRelationCubeDimFromRelatedTableCommand;
            }
        }

        public DelegateCommand RemoveFactDimRelationCubeDimFromRelatedTableCommand
        {
            get
            {
                if (_removeFactDimRelationCubeDimFromRelatedTableCommand is null)
                    _removeFactDimRelationCubeDimFromRelatedTableCommand = new DelegateCommand(OnRemoveFactDimRelationCubeDimFromRelatedTableCommand);

                return _removeFactDimRelationCubeDimFromRelatedTableCommand;
            }
        }

        /// <summary>
        /// Runs OnAddFactDimRelationCubeDimCustom, which opens the custom condition window for the
        /// given fact object.
        /// </summary>
        public DelegateCommand<FactObjectCore> AddFactDimRelationCubeDimCustomCommand
        {
            get
            {
                if (_addFactDimRelationCubeDimCustomCommand is null)
                    _addFactDimRelationCubeDimCustomCommand = new DelegateCommand<FactObjectCore>(OnAddFactDimRelationCubeDimCustom);

                return _addFactDimRelationCubeDimCustomCommand;
            }
        }

        /// <summary>
        /// Runs OnEditFactDimRelationCubeDimCustom, which also needs a selected custom condition
        /// string.
        /// </summary>
        public DelegateCommand<FactObjectCore> EditFactDimRelationCubeDimCustomCommand
        {
            get
            {
                if (_editFactDimRelationCubeDimCustomCommand is null)
                    _editFactDimRelationCubeDimCustomCommand = new DelegateCommand<FactObjectCore>(OnEditFactDimRelationCubeDimCustom);

                return _editFactDimRelationCubeDimCustomCommand;
            }
        }

        public DelegateCommand RemoveFactDimRelationCubeDimCustomCommand
        {
            get
            {
                if (_removeFactDimRelationCubeDimCustomCommand is null)
                    _removeFactDimRelationCubeDimCustomCommand = new DelegateCommand(OnRemoveFactDimRelationCubeDimCustom);

                return _removeFactDimRelationCubeDimCustomCommand;
            }
        }

        /// <summary>
        /// Runs the deselection through Parent.Task, see OnDeselectCubeDimensionCommand.
        /// </summary>
        public DelegateCommand DeselectCubeDimensionCommand
        {
            get
            {
                if (_deselectCubeDimensionCommand is null)
                    _deselectCubeDimensionCommand = new DelegateCommand(OnDeselectCubeDimensionCommand);

                return _deselectCubeDimensionCommand;
            }
        }

        public DelegateCommand CustomJoinTypeChangedCommand
        {
            get
            {
                // After a join type change the custom item's BI4Name is recomputed and
                // CanCreateDimensionCustom re-raised, since the name state feeds that flag. With
                // no custom item selected, the null-conditional skips the refresh and only the
                // notification is raised.
                if (_customJoinTypeChangedCommand is null)
                    _customJoinTypeChangedCommand = new DelegateCommand(() =>
                    {
                        SelectedDimensionActionItemCustom?.RefreshBI4Name();
                        OnPropertyChanged(nameof(CanCreateDimensionCustom));
                    });

                return _customJoinTypeChangedCommand;
            }
        }

        /// <summary>
        /// Filter texts remembered per tab so switching tabs restores them. An empty string keeps
        /// every item, since Contains with an empty string returns true.
        /// </summary>
        private string _cubeDimensionsFromFieldFilter = string.Empty;
        private string _cubeDimensionsFromMultipleTablesFilter = string.Empty;
        private string _cubeDimensionsFromRelationFilter = string.Empty;
        private string _cubeDimensionsCustomFilter = string.Empty;
        private string _cubeDimTextBoxFilter = string.Empty;
        private string _cubeDimensionsSelectedFilter = string.Empty;

        #region Constructors

        public ManageDimensionViewModelCore()
        {
            // TabCaption is set to "Manage Dimension" while ViewName returns "Manage Dimensions";
            // the two are separate values.
            TabCaption = "Manage Dimension";
            // Created here so CanGoToNextStep, TotalSelectedDimensions and the selected view never
            // start with a null list.
            SelectedActionItemsToDeploy = new List<ICubeDimBase>();

            // The union composite gets one container, filled later by
            // ReloadFactDimConditionsCollectionForSelectedActionFromTablesUnion.
            FactDimConditionsActionFromTablesUnionCollection = new CompositeCollection();
            _actionFromTablesUnionRelatedFieldRelationshipsContainer = new CollectionContainer();
            FactDimConditionsActionFromTablesUnionCollection.Add(_actionFromTablesUnionRelatedFieldRelationshipsContainer);

            // The order of these Add calls sets the order in which the relation list shows
            // conditions: related field, related fixed field, fixed field, related string field,
            // fixed string field.
            _actionFromRelationRelatedFieldRelationshipsContainer = new CollectionContainer();
            _actionFromRelationRelatedFixedFieldRelationshipsContainer = new CollectionContainer();
            _actionFromRelationFixedFieldRelationshipsContainer = new CollectionContainer();
            _actionFromRelationRelatedStringFieldRelationshipsContainer = new CollectionContainer();
            _actionFromRelationFixedStringFieldRelationshipsContainer = new CollectionContainer();
            FactDimConditionsActionFromRelationCollection.Add(_actionFromRelationRelatedFieldRelationshipsContainer);
            FactDimConditionsActionFromRelationCollection.Add(_actionFromRelationRelatedFixedFieldRelationshipsContainer);
            FactDimConditionsActionFromRelationCollection.Add(_actionFromRelationFixedFieldRelationshipsContainer);
            FactDimConditionsActionFromRelationCollection.Add(_actionFromRelationRelatedStringFieldRelationshipsContainer);
            FactDimConditionsActionFromRelationCollection.Add(_actionFromRelationFixedStringFieldRelationshipsContainer);
        }

        #endregion

        private void ManageDimensionViewModelCommandsException(object ex)
        {
        }

        #region Common

        /// <summary>
        /// This method is used to execute any additional action or operation in
        /// sequence of those executed on certain action from view
        /// </summary>
        /// <param name="dimInd">Index of the dim</param>
        internal virtual void OnTabControlIndexChanged(int dimInd)
        {
            // Indexes 0 to 3 map to field, tables union, relation and custom; any other index does
            // nothing. The shared text box gets the tab's stored filter and that tab's view is
            // refiltered. For example, switching to index 2 with "sales" stored for relations puts
            // "sales" in the box and keeps only items whose TableRelationName or BI4Name contains
            // it, in any letter case.
            switch (dimInd)
            {
                case 0://fromField
                    CubeDimTextBoxFilter = _cubeDimensionsFromFieldFilter;
                    FilterCubeDimensionsFromField();
                    break;
                case 1://fromTablesUnion
                    CubeDimTextBoxFilter = _cubeDimensionsFromMultipleTablesFilter;
                    FilterCubeDimensionsFromTablesUnion();
                    break;
                case 2://fromRelation
                    CubeDimTextBoxFilter = _cubeDimensionsFromRelationFilter;
                    FilterCubeDimensionsFromRelation();
                    break;
                case 3://custom
                    CubeDimTextBoxFilter = _cubeDimensionsCustomFilter;
                    FilterCubeDimensionsCustom();
                    break;
            }

        }

        /// <summary>
        /// This method refreshes the collections of action items
        /// </summary>
        protected virtual void RefreshActionItemsCollections(string refreshCollection = "")
        {
        }

        /// <summary>
        /// Equivalent to "every selected item has name state OK", so an empty selection allows
        /// moving on. For example, three selected items with one not OK give Any true and the
        /// result false; three OK items give true.
        /// </summary>
        protected bool CanGoToNextStep()
        {
            return SelectedActionItemsToDeploy.Count == 0 || !SelectedActionItemsToDeploy.Any(x => ((IWizValidator)x).NameState != CustomizationObjectState.OK);
        }

        /// <summary>
        /// This method is used to execute any additional action or operation in
        /// sequence of those executed on certain action from view when editing NAME
        /// </summary>
        internal virtual void OnCubeDimensionRenamed(int dimInd)
        {
            // The name state is read live by the CanCreate getters, so after a rename only the
            // flag of the edited tab needs re-raising.
            switch (dimInd)
            {
                case 0://fromField
                    OnPropertyChanged(nameof(CanCreateDimensionFromField));
                    break;
                case 1://fromTablesUnion
                    OnPropertyChanged(nameof(CanCreateDimensionFromTablesUnion));
                    break;
                case 2://fromRelation
                    OnPropertyChanged(nameof(CanCreateDimensionFromRelation));
                    break;
                case 3://custom
                    OnPropertyChanged(nameof(CanCreateDimensionCustom));
                    break;
            }

        }

        /// <summary>
        /// This method is used to execute any additional action or operation in
        /// sequence of those executed on certain action from view when editing CubeDimFilterTextBox
        /// </summary>
        /// <param name="filterText">The filter text</param>
        /// <param name="dimInd">Index of the dim</param>
        internal virtual void OnCubeDimensionFilterTextChanged(string filterText, int dimInd)
        {
            // The new text is stored in the tab's field before refiltering; the filter predicates
            // read these fields at evaluation time, so the stored text is what the following
            // Refresh applies.
            switch (dimInd)
            {
                case 0://fromField
                    _cubeDimensionsFromFieldFilter = filterText;
                    FilterCubeDimensionsFromField();
                    break;
                case 1://fromTablesUnion
                    _cubeDimensionsFromMultipleTablesFilter = filterText;
                    FilterCubeDimensionsFromTablesUnion();
                    break;
                case 2://fromRelation
                    _cubeDimensionsFromRelationFilter = filterText;
                    FilterCubeDimensionsFromRelation();
                    break;
                case 3://custom
                    _cubeDimensionsCustomFilter = filterText;
                    FilterCubeDimensionsCustom();
                    break;
            }

        }

        /// <summary>
        /// Clears the four tab texts and the selected-list text, the last through its property so
        /// its binding updates. CubeDimTextBoxFilter is left as is, and no view is refiltered here.
        /// </summary>
        protected virtual void ResetFilters()
        {
            _cubeDimensionsFromFieldFilter = string.Empty;
            _cubeDimensionsFromMultipleTablesFilter = string.Empty;
            _cubeDimensionsFromRelationFilter = string.Empty;
            _cubeDimensionsCustomFilter = string.Empty;
            CubeDimensionsSelectedFilter = string.Empty;
        }

        internal virtual void OnSelectCubeDimension(int dimInd)
        {
            // Dispatches the select action of the given tab index; other values are ignored.
            switch (dimInd)
            {
                case 0://fromField
                    OnSelectCubeDimensionFromField();
                    break;
                case 1://fromTablesUnion
                    OnSelectDimensionFromTablesUnion();
                    break;
                case 2://fromRelation
                    OnSelectCubeDimensionFromRelation();
                    break;
                case 3: //custom
                    OnSelectCubeDimensionCustom();
                    break;
            }
        }

        #endregion

        #region CubeDimensinosFromOptionFieldAction

        /// <summary>
        /// Assigning a new Source gives the source a new View without the earlier filter, so the
        /// filter is applied again right after.
        /// </summary>
        protected void RefreshCubeDimensionsFromFieldSource(object source)
        {
            CubeDimensionsFromFieldCollection.Source = source;
            FilterCubeDimensionsFromField();
        }

        private void FilterCubeDimensionsFromField()
        {
            if (CubeDimensionsFromFieldCollection.View != null)
            {
                // Case-insensitive match of the field tab text against the stage column Name, its
                // ColumnNameGUI or the BI4Name. For example, text "cust" keeps an item whose
                // column is "CustomerId". All three strings must be non-null for the predicate to
                // evaluate.
                CubeDimensionsFromFieldCollection.View.Filter = new Predicate<object>(x => ((x as ICubeDimFromField).StageColumn.Name.ToLowerInvariant().Contains(_cubeDimensionsFromFieldFilter.ToLowerInvariant()) ||
                                                                                         (x as ICubeDimFromField).StageColumn.ColumnNameGUI.ToLowerInvariant().Contains(_cubeDimensionsFromFieldFilter.ToLowerInvariant())) ||
                                                                                         (x as ICubeDimFromField).BI4Name.ToLowerInvariant().Contains(_cubeDimensionsFromFieldFilter.ToLowerInvariant()));
                CubeDimensionsFromFieldCollection.View.Refresh();
            }
        }

        /// <summary>
        /// This method is used to execute any additional action or operation in
        /// sequence of those executed on certain action from view when editing
        /// ActionItemFromOptionFieldAction.
        /// </summary>
        internal void OnActionItemFromOptionFieldActionChanged()
        {
            if (SelectedDimensionActionItemFromField != null)
            {
                // Only items that are ICubeDimFromOptionField react. For Existing the first
                // existing option-field dimension is handed over as default; for other actions
                // null is passed.
                if (SelectedDimensionActionItemFromField is ICubeDimFromOptionField optionAction)
                {
                    IDimensionObject dimObject = null;
                    if (optionAction.Action == CubeDimensionObjectAction.Existing)
                        dimObject = ExistingDimensionsFromOptionField.FirstOrDefault();
                    optionAction.OnCubeDimensionActionChanged(dimObject);
                    OnPropertyChanged(nameof(CanCreateDimensionFromField));
                }
            }
        }

        /// <summary>
        /// This method is used to execute any additional action or operation in
        /// sequence of those executed on certain action from view when editing
        /// ActionItemFromOptionFieldExistingDimension.
        /// </summary>
        internal void OnActionItemFromOptionFieldExistingDimensionChanged()
        {
            if (SelectedDimensionActionItemFromField != null)
            {
                // Lets an option field item react to a new existing dimension choice, then
                // re-raises CanCreateDimensionFromField as the name state may change.
                if (SelectedDimensionActionItemFromField is ICubeDimFromOptionField optionAction)
                {
                    optionAction.OnExistingDimensionChanged();
                    OnPropertyChanged(nameof(CanCreateDimensionFromField));
                }
            }
        }

        /// <summary>
        /// This method adds selected cube dimension to be executed from FromField
        /// for instance deploying
        /// </summary>
        private void OnSelectCubeDimensionFromField()
        {
            if (SelectedDimensionActionItemFromField != null)
            {
                // An ArgumentException from Select is reported through OnShowInfo and
                // LoggerService.ShowError and not rethrown, so the steps below run whether or not
                // selection succeeded.
                try
                {
                    (SelectedDimensionActionItemFromField as ICubeDimBase).Select();
                }
                catch (ArgumentException ex)
                {
                    OnShowInfo(false, "", "");
                    LoggerService.ShowError(ex);
                }

                // Clearing the selection also raises CanCreateDimensionFromField, which turns
                // false. The "field" key tells RefreshActionItemsCollections and
                // ReloadSelectedDimensionsActionItemsCollection which tab changed; CanGoNext is
                // recomputed last, after the selected list is rebuilt.
                SelectedDimensionActionItemFromField = null;
                RefreshActionItemsCollections("field");
                ReloadSelectedDimensionsActionItemsCollection("field");
                CanGoNext = CanGoToNextStep();
            }
        }

        #endregion

        #region CubeDimensinosFromTablesUnionAction

        protected void RefreshCubeDimensinosFromTablesUnionSource(object source)
        {
            // As for the field tab, the new Source gets a new View, so the union filter is applied
            // again.
            CubeDimensionsFromTablesUnionCollection.Source = source;
            FilterCubeDimensionsFromTablesUnion();
        }

        private void FilterCubeDimensionsFromTablesUnion()
        {
            if (CubeDimensionsFromTablesUnionCollection.View != null)
            {
                // Matches the union tab text, case-insensitively, against the same three strings
                // as the field tab, reading each item through ICubeDimFromField.
                CubeDimensionsFromTablesUnionCollection.View.Filter = new Predicate<object>(x => ((x as ICubeDimFromField).StageColumn.Name.ToLowerInvariant().Contains(_cubeDimensionsFromMultipleTablesFilter.ToLowerInvariant()) ||
                                                                                               (x as ICubeDimFromField).StageColumn.ColumnNameGUI.ToLowerInvariant().Contains(_cubeDimensionsFromMultipleTablesFilter.ToLowerInvariant())) ||
                                                                                               (x as ICubeDimFromField).BI4Name.ToLowerInvariant().Contains(_cubeDimensionsFromMultipleTablesFilter.ToLowerInvariant()));
                CubeDimensionsFromTablesUnionCollection.View.Refresh();
            }
        }

        /// <summary>
        /// This method is used to execute any additional action or operation in
        /// sequence of those executed on certain action from view when editing
        /// ActionItemFromOptionStatus.
        /// </summary>
        internal virtual void OnActionItemFromTablesUnionActionChanged()
        {
            if (SelectedDimensionActionItemFromTablesUnion != null)
            {
                IDimensionObject dimObject = null;
                // For Existing the first existing union dimension is handed over as default;
                // otherwise null is passed.
                if (SelectedDimensionActionItemFromTablesUnion.Action == CubeDimensionObjectAction.Existing)
                    dimObject = ExistingDimensionsFromTablesUnion.FirstOrDefault();
                SelectedDimensionActionItemFromTablesUnion.OnCubeDimensionActionChanged(dimObject);
                OnPropertyChanged(nameof(CanCreateDimensionFromTablesUnion));
            }

            // Runs even with nothing selected, in which case it just empties the union condition
            // list.
            ReloadFactDimConditionsCollectionForSelectedActionFromTablesUnion();
        }

        /// <summary>
        /// This method is used to execute any additional action or operation in
        /// sequence of those executed on certain action from view when editing
        /// ActionItemFromOptionStatusExistingDimension.
        /// </summary>
        internal void OnActionItemFromTablesUnionExistingDimensionChanged()
        {
            if (SelectedDimensionActionItemFromTablesUnion != null)
            {
                // The item updates itself for the new existing dimension first, so the reloaded
                // conditions and the CanCreate flag reflect that choice.
                SelectedDimensionActionItemFromTablesUnion.OnExistingDimensionChanged();
                ReloadFactDimConditionsCollectionForSelectedActionFromTablesUnion();
                OnPropertyChanged(nameof(CanCreateDimensionFromTablesUnion));
            }
        }

        /// <summary>
        /// This method is used to execute command for adding fact dimension relation to cube dim to be executed from fromTablesUnion
        /// for instance deploying
        /// </summary>
        private void OnAddFactDimRelationCubeDimTablesUnion(FactObjectCore factObject)
        {
            // Opens the modal AddFactDimConditionWindow for the fact object and selected item,
            // owned by the main window. This method does not add the condition itself; only a
            // confirmed dialog (ShowDialog true) leads to reloading the list and recomputing
            // BI4Name. Cancel, or a null selection or fact object, changes nothing.
            if (SelectedDimensionActionItemFromTablesUnion != null && factObject != null)
            {
                AddFactDimConditionWindow conditionWindow = new AddFactDimConditionWindow(factObject, SelectedDimensionActionItemFromTablesUnion, CurrentInstanceTargetMode, Parent.App.MainWindow);
                if (conditionWindow.ShowDialog() == true)
                {
                    ReloadFactDimConditionsCollectionForSelectedActionFromTablesUnion();
                    SelectedDimensionActionItemFromTablesUnion.RefreshBI4Name();
                }
            }
            // Raised on every path, including cancel and null input.
            OnPropertyChanged(nameof(CanCreateDimensionFromTablesUnion));
        }

        /// <summary>
        /// This method is used to execute command for removing fact dimension relation from cube dim to be executed from fromTablesUnion
        /// for instance deploying
        /// </summary>
        private void OnRemoveFactDimRelationCubeDimTablesUnion()
        {
            // Removes exactly the selected condition object from the item's FactDimensionRelation
            // and reloads the list.
            if (SelectedDimensionActionItemFromTablesUnion != null && SelectedFactDimConditionActionFromTablesUnion != null)
            {
                SelectedDimensionActionItemFromTablesUnion.FactDimensionRelation.RemoveConditionFromRelation(SelectedFactDimConditionActionFromTablesUnion);
                ReloadFactDimConditionsCollectionForSelectedActionFromTablesUnion();
            }

            // The condition selection is cleared in every case, so the remove command needs a
            // fresh pick before it acts again.
            SelectedFactDimConditionActionFromTablesUnion = null;
            OnPropertyChanged(nameof(CanCreateDimensionFromTablesUnion));
        }

        protected void ReloadFactDimConditionsCollectionForSelectedActionFromTablesUnion()
        {
            // Set to null first so the composite drops the old list even when the new item holds
            // the same collection instance; assigning an identical value would not notify.
            _actionFromTablesUnionRelatedFieldRelationshipsContainer.Collection = null;

            if (SelectedDimensionActionItemFromTablesUnion != null)
            {
                _actionFromTablesUnionRelatedFieldRelationshipsContainer.Collection =
                        SelectedDimensionActionItemFromTablesUnion.FactDimensionRelation.RelatedFieldRelationships;
            }

            OnPropertyChanged(nameof(FactDimConditionsActionFromTablesUnionCollection));
        }

        /// <summary>
        /// This method adds selected action item from multiple tables to be executed from fromTablesUnion
        /// for instance deploying
        /// </summary>
        private void OnSelectDimensionFromTablesUnion()
        {
            // Same flow as the field tab: an ArgumentException from Select is logged and shown,
            // then the selection is cleared, lists refreshed with key "tablesUnion" and CanGoNext
            // recomputed.
            if (SelectedDimensionActionItemFromTablesUnion != null)
            {
                try
                {
                    (SelectedDimensionActionItemFromTablesUnion as ICubeDimBase).Select();
                }
                catch (ArgumentException ex)
                {
                    OnShowInfo(false, "", "");
                    LoggerService.ShowError(ex);
                }

                // Clearing the selection also empties the union condition list through the setter.
                SelectedDimensionActionItemFromTablesUnion = null;
                RefreshActionItemsCollections("tablesUnion");
                ReloadSelectedDimensionsActionItemsCollection("tablesUnion");
                CanGoNext = CanGoToNextStep();
            }
        }

        #endregion

        #region CubeDimensinosFromRelationAction

        protected void RefreshCubeDimensionsFromRelationSource(object source)
        {
            // New Source, new View: the relation filter is applied again.
            CubeDimensionsFromRelationCollection.Source = source;
            FilterCubeDimensionsFromRelation();
        }

        private void FilterCubeDimensionsFromRelation()
        {
            if (CubeDimensionsFromRelationCollection.View != null)
            {
                // Case-insensitive match of the relation tab text against TableRelationName or
                // BI4Name; both must be non-null.
                CubeDimensionsFromRelationCollection.View.Filter = new Predicate<object>(x => (x as ICubeDimFromRelation).TableRelationName.ToLowerInvariant().Contains(_cubeDimensionsFromRelationFilter.ToLowerInvariant())
                                                                                           || (x as ICubeDimFromRelation).BI4Name.ToLowerInvariant().Contains(_cubeDimensionsFromRelationFilter.ToLowerInvariant()));
                CubeDimensionsFromRelationCollection.View.Refresh();
            }
        }

        /// <summary>
        /// This method is used to execute any additional action or operation in
        /// sequence of those executed on certain action from view when editing
        /// ActionItemFromRelationAction.
        /// </summary>
        internal void OnActionItemFromRelationActionChanged()
        {
            if (SelectedDimensionActionItemFromRelation != null)
            {
                IDimensionObject dimObject = null;
                // For an Existing item the existing dimension is picked by name: BI4Name and
                // TableRelationName both go through LettersOnly(false, true) and ToLowerInvariant
                // and must be equal. When none matches, the first existing dimension is used, and
                // null when the list is empty.
                if (SelectedDimensionActionItemFromRelation.Existing)
                {
                    dimObject = ExistingDimensionsFromTable.FirstOrDefault(x => x.BI4Name.LettersOnly(false, true).ToLowerInvariant() == SelectedDimensionActionItemFromRelation.TableRelationName.LettersOnly(false, true).ToLowerInvariant());
                    if (dimObject is null)
                        dimObject = ExistingDimensionsFromTable.FirstOrDefault();
                }
                SelectedDimensionActionItemFromRelation.OnCubeDimensionActionChanged(dimObject);
                OnPropertyChanged(nameof(CanCreateDimensionFromRelation));
            }

            // Runs even with no selection, emptying all five relation containers.
            ReloadFactDimConditionsCollectionForSelectedActionFromRelation();
        }

        /// <summary>
        /// This method is used to execute any additional action or operation in
        /// sequence of those executed on certain action from view when editing
        /// ActionItemFromRelationExistingDimension.
        /// </summary>
        internal void OnActionItemFromRelationExistingDimensionChanged()
        {
            if (SelectedDimensionActionItemFromRelation != null)
            {
                // The item updates itself first, so the reloaded conditions and CanCreate flag
                // reflect the new existing dimension.
                SelectedDimensionActionItemFromRelation.OnExistingDimensionChanged();
                ReloadFactDimConditionsCollectionForSelectedActionFromRelation();
                OnPropertyChanged(nameof(CanCreateDimensionFromRelation));
            }
        }

        /// <summary>
        /// This method is used to execute command for adding fact dimension relation to cube dim to be executed from FromRelation
        /// for instance deploying
        /// </summary>
        private void OnAddFactDimRelationCubeDimFromRelatedTable(FactObjectCore factObject)
        {
            // Opens the modal condition window for the relation item; only on a confirmed dialog
            // are the five lists reloaded and BI4Name recomputed. The condition is not added by
            // this method.
            if (SelectedDimensionActionItemFromRelation != null && factObject != null)
            {
                AddFactDimConditionWindow conditionWindow = new AddFactDimConditionWindow(factObject, SelectedDimensionActionItemFromRelation, CurrentInstanceTargetMode, Parent.App.MainWindow);
                if (conditionWindow.ShowDialog() == true)
                {
                    ReloadFactDimConditionsCollectionForSelectedActionFromRelation();
                    SelectedDimensionActionItemFromRelation.RefreshBI4Name();
                }
            }
            OnPropertyChanged(nameof(CanCreateDimensionFromRelation));
        }

        /// <summary>
        /// This method is used to execute command for removing fact dimension relation from cube dim to be executed from FromRelation
        /// for instance deploying
        /// </summary>
        private void OnRemoveFactDimRelationCubeDimFromRelatedTableCommand()
        {
            // Removes the selected condition object from whichever of the five lists holds it, as
            // decided by RemoveConditionFromRelation, then reloads and recomputes BI4Name.
            if (SelectedDimensionActionItemFromRelation != null && SelectedFactDimConditionActionFromRelation != null)
            {
                SelectedDimensionActionItemFromRelation.FactDimensionRelation.RemoveConditionFromRelation(SelectedFactDimConditionActionFromRelation);
                ReloadFactDimConditionsCollectionForSelectedActionFromRelation();
                SelectedDimensionActionItemFromRelation.RefreshBI4Name();
            }

            // The condition selection is cleared even when nothing was removed.
            SelectedFactDimConditionActionFromRelation = null;
            OnPropertyChanged(nameof(CanCreateDimensionFromRelation));
        }

        protected void ReloadFactDimConditionsCollectionForSelectedActionFromRelation()
        {
            // All five containers are cleared before refilling so each one notifies even when it
            // gets back the same list instance, and so a null selection leaves the composite
            // empty.
            _actionFromRelationRelatedFieldRelationshipsContainer.Collection = null;
            _actionFromRelationRelatedFixedFieldRelationshipsContainer.Collection = null;
            _actionFromRelationFixedFieldRelationshipsContainer.Collection = null;
            _actionFromRelationRelatedStringFieldRelationshipsContainer.Collection = null;
            _actionFromRelationFixedStringFieldRelationshipsContainer.Collection = null;

            if (SelectedDimensionActionItemFromRelation != null)
            {
                // Each container takes one list of the item's FactDimensionRelation; the composite
                // shows them one after another in the order set up by the constructor.
                _actionFromRelationRelatedFieldRelationshipsContainer.Collection =
                        SelectedDimensionActionItemFromRelation.FactDimensionRelation.RelatedFieldRelationships;
                _actionFromRelationRelatedFixedFieldRelationshipsContainer.Collection =
                        SelectedDimensionActionItemFromRelation.FactDimensionRelation.RelatedFixedFieldRelationships;
                _actionFromRelationFixedFieldRelationshipsContainer.Collection =
                        SelectedDimensionActionItemFromRelation.FactDimensionRelation.FixedFieldRelationships;
                _actionFromRelationRelatedStringFieldRelationshipsContainer.Collection =
                        SelectedDimensionActionItemFromRelation.FactDimensionRelation.RelatedStringFieldRelationships;
                _actionFromRelationFixedStringFieldRelationshipsContainer.Collection =
                        SelectedDimensionActionItemFromRelation.FactDimensionRelation.FixedStringFieldRelationships;
            }
            OnPropertyChanged(nameof(FactDimConditionsActionFromRelationCollection));
        }

        /// <summary>
        /// This method adds selected action item from relation to be executed from FromRelation
        /// for instance deploying
        /// </summary>
        private void OnSelectCubeDimensionFromRelation()
        {
            if (SelectedDimensionActionItemFromRelation != null)
            {
                // Same select flow as the other tabs with key "relation"; an ArgumentException is
                // logged and shown, and cleanup continues.
                try
                {
                    (SelectedDimensionActionItemFromRelation as ICubeDimBase).Select();
                }
                catch (ArgumentException ex)
                {
                    OnShowInfo(false, "", "");
                    LoggerService.ShowError(ex);
                }

                SelectedDimensionActionItemFromRelation = null;
                RefreshActionItemsCollections("relation");
                ReloadSelectedDimensionsActionItemsCollection("relation");
                CanGoNext = CanGoToNextStep();
            }
        }

        #endregion

        #region CubeDimensinosCustomAction

        protected void RefreshCubeDimensionsCustomSource(object source)
        {
            // New Source, new View: the custom filter is applied again.
            CubeDimensionsCustomCollection.Source = source;
            FilterCubeDimensionsCustom();
        }

        private void FilterCubeDimensionsCustom()
        {
            if (CubeDimensionsCustomCollection.View != null)
            {
                // Custom items are matched only on BI4Name, case-insensitively; for example text
                // "geo" keeps "Geography".
                CubeDimensionsCustomCollection.View.Filter = new Predicate<object>(x => (x as ICubeDimCustom).BI4Name.ToLowerInvariant().Contains(_cubeDimensionsCustomFilter.ToLowerInvariant()));
                CubeDimensionsCustomCollection.View.Refresh();
            }
        }

        /// <summary>
        /// This method is used to execute any additional action or operation in
        /// sequence of those executed on certain action from view when editing
        /// ActionItemCustomExistingDimension.
        /// </summary>
        internal void OnActionItemCustomExistingDimensionChanged()
        {
            if (SelectedDimensionActionItemCustom != null)
            {
                // The item updates itself first; the condition list is then rebuilt and
                // CanCreateDimensionCustom re-raised.
                SelectedDimensionActionItemCustom.OnExistingDimensionChanged();
                ReloadFactDimConditionsCollectionForSelectedActionItemCustom();
                OnPropertyChanged(nameof(CanCreateDimensionCustom));
            }
        }

        /// <summary>
        /// This method is used to execute command for adding fact dimension relation to cube dim to be executed custom
        /// for instance deploying
        /// </summary>
        private void OnAddFactDimRelationCubeDimCustom(FactObjectCore factObject)
        {
            if (SelectedDimensionActionItemCustom != null && factObject != null)
            {
                // Opens AddCustomFactDimConditionWindow for the fact object and custom item. On a
                // confirmed dialog the condition is added explicitly through the window's view
                // model before the list is rebuilt and BI4Name recomputed; cancel or null input
                // changes nothing.
                AddCustomFactDimConditionWindow conditionWindow = new AddCustomFactDimConditionWindow(factObject, SelectedDimensionActionItemCustom, CurrentInstanceTargetMode, Parent.App.MainWindow);
                if (conditionWindow.ShowDialog() == true)
                {
                    conditionWindow.ViewModel.AddFactDimConditionToRelation();
                    ReloadFactDimConditionsCollectionForSelectedActionItemCustom();
                    SelectedDimensionActionItemCustom.RefreshBI4Name();
                }
            }
            OnPropertyChanged(nameof(CanCreateDimensionCustom));
        }

        /// <summary>
        /// This method is used to execute command for editing fact dimension relation of cube dim to be executed custom
        /// for instance deploying
        /// </summary>
        private void OnEditFactDimRelationCubeDimCustom(FactObjectCore factObject)
        {
            // Editing needs a custom item, a fact object and a selected condition string, which is
            // passed to the window as the condition being edited.
            if (SelectedDimensionActionItemCustom != null && factObject != null && SelectedFactDimConditionActionItemCustom != null)
            {
                var conditionWindow = new AddCustomFactDimConditionWindow(factObject, SelectedDimensionActionItemCustom, SelectedFactDimConditionActionItemCustom, CurrentInstanceTargetMode, Parent.App.MainWindow);
                if (conditionWindow.ShowDialog() == true)
                {
                    // An edit is done as remove then add: the old string leaves the relation and
                    // the window's Expression is added as a new condition, after which the list is
                    // rebuilt.
                    SelectedDimensionActionItemCustom.CustomFactDimensionRelation.RemoveConditionFromRelation(SelectedFactDimConditionActionItemCustom);
                    //Add new one relation
                    SelectedDimensionActionItemCustom.CustomFactDimensionRelation.AddCondition(conditionWindow.ViewModel.Expression);

                    ReloadFactDimConditionsCollectionForSelectedActionItemCustom();
                    SelectedDimensionActionItemCustom.RefreshBI4Name();
                }
            }
            OnPropertyChanged(nameof(CanCreateDimensionCustom));
        }

        /// <summary>
        /// This method is used to execute command for removing fact dimension relation from cube dim to be executed Custom
        /// for instance deploying
        /// </summary>
        private void OnRemoveFactDimRelationCubeDimCustom()
        {
            // Removes the selected condition string, rebuilds the list and recomputes BI4Name; the
            // selection is then cleared in every case.
            if (SelectedDimensionActionItemCustom != null && SelectedFactDimConditionActionItemCustom != null)
            {
                SelectedDimensionActionItemCustom.CustomFactDimensionRelation.RemoveConditionFromRelation(SelectedFactDimConditionActionItemCustom);
                ReloadFactDimConditionsCollectionForSelectedActionItemCustom();
                SelectedDimensionActionItemCustom.RefreshBI4Name();
            }
            SelectedFactDimConditionActionItemCustom = null;
            OnPropertyChanged(nameof(CanCreateDimensionCustom));
        }

        /// <summary>
        /// This method adds selected custom action item to be executed
        /// for instance deploying
        /// </summary>
        private void OnSelectCubeDimensionCustom()
        {
            if (SelectedDimensionActionItemCustom != null)
            {
                // Same select flow as the other tabs with key "custom"; an ArgumentException is
                // logged and shown, and cleanup continues.
                try
                {
                    (SelectedDimensionActionItemCustom as ICubeDimBase).Select();
                }
                catch (ArgumentException ex)
                {
                    OnShowInfo(false, "", "");
                    LoggerService.ShowError(ex);
                }

                SelectedDimensionActionItemCustom = null;
                RefreshActionItemsCollections("custom");
                ReloadSelectedDimensionsActionItemsCollection("custom");
                CanGoNext = CanGoToNextStep();
            }
        }

        /// <summary>
        /// Only raises the notification; the getter of FactDimConditionsActionCustomCollection
        /// builds the new view from the current item.
        /// </summary>
        private void ReloadFactDimConditionsCollectionForSelectedActionItemCustom()
        {
            OnPropertyChanged(nameof(FactDimConditionsActionCustomCollection));
        }

        public void AddActionItemCustom()
        {
            // Needs a parent, a managed measure group and non-null ExistingDimensions; otherwise
            // nothing happens.
            if (Parent != null && Parent.MeasureGroupObjectManaging != null && ExistingDimensions != null)
            {
                AddDimensionActionItemCustomWindow createDimensionActionItemCustomWindow = new AddDimensionActionItemCustomWindow(Parent.MeasureGroupObjectManaging, ExistingDimensions, CurrentInstanceTargetMode, Parent.App.MainWindow);
                if (createDimensionActionItemCustomWindow.ShowDialog() == true)
                {
                    // On a confirmed dialog the window's view model creates the custom item on the
                    // measure group. The custom list is refreshed before the new item is made the
                    // selection, and that assignment reloads its conditions and flags.
                    var customDimensionActionItem = createDimensionActionItemCustomWindow.ViewModel.CreateCustomDimensionActionItemOnMeasureGroup();
                    ReloadFactDimConditionsCollectionForSelectedActionItemCustom();
                    RefreshActionItemsCollections("custom");
                    SelectedDimensionActionItemCustom = customDimensionActionItem;
                }
            }
        }

        public void DeleteActionItemCustom()
        {
            // Removes the selected custom item from the managed measure group; clearing the
            // selection empties the condition list and flags before the custom list is refreshed.
            if (Parent != null && Parent.MeasureGroupObjectManaging != null && SelectedDimensionActionItemCustom != null)
            {
                Parent.MeasureGroupObjectManaging.RemoveCustomCubeDimension(SelectedDimensionActionItemCustom);
                SelectedDimensionActionItemCustom = null;
                RefreshActionItemsCollections("custom");
            }
        }

        #endregion

        #region Append Tables To JSON Definition
        protected void ReloadAvailableGlobalDimensions(FactObjectCore factObject)
        {
            // Asks the fact object for tables that can be joined for global dimensions, passing
            // the data source version as a double; factObject, Parent and its data source metadata
            // must be non-null. The list is replaced, not merged.
            _availableTablesForAppendingGlobalDimensions = factObject.GetAvailableTablesForJoiningGlobalDims(Parent.DataSource.MetadataDataSource.DataSorceVersionDouble);

            OnPropertyChanged(nameof(AvailableTablesForAppendingGlobalDimensions));
        }
        #endregion

        #region CubeDimensionsSelectedAction

        /// <summary>
        /// This method is used to execute command for deselecting cube dim
        /// for instance deploying
        /// </summary>
        private void OnDeselectCubeDimensionCommand()
        {
            // Deselection runs through a TaskRunner stored in Parent.Task, with a finished and an
            // exception callback, and DeselectCubeDimension queued as the work.
            Parent.Task = new TaskNew.TaskRunner(null, DeselectCubeDimensionFinished, null, DeselectCubeDimensionException);
            Parent.Task.AddQueue(() => DeselectCubeDimension());
            Parent.Task.Run(true);
        }

        protected virtual void DeselectCubeDimension()
        {
            // Does nothing when no item in the selected list is picked.
            SelectedDimensionActionItemSelected?.Deselect();
        }

        /// <summary>
        /// Both callbacks do the same cleanup, so the selection is cleared, lists rebuilt and
        /// CanGoNext recomputed whether Deselect succeeds or throws.
        /// </summary>
        private void DeselectCubeDimensionFinished(object t)
        {
            SelectedDimensionActionItemSelected = null;
            RefreshActionItemsCollections();
            ReloadSelectedDimensionsActionItemsCollection();
            CanGoNext = CanGoToNextStep();
        }

        /// <summary>
        /// Mirrors DeselectCubeDimensionFinished; the exception object is not used.
        /// </summary>
        private void DeselectCubeDimensionException(object ex)
        {
            SelectedDimensionActionItemSelected = null;
            RefreshActionItemsCollections();
            ReloadSelectedDimensionsActionItemsCollection();
            CanGoNext = CanGoToNextStep();
        }

        protected virtual void ReloadSelectedDimensionsActionItemsCollection(string reloadCollection = "")
        {
            // A List<T> sends no change notifications, so the View.Refresh inside
            // FilterCubeDimensionsSelected is what makes the view show items added or removed
            // since the last reload. The reloadCollection key is not used here.
            CubeDimensionsSelectedCollection.Source = SelectedActionItemsToDeploy;
            FilterCubeDimensionsSelected();
            OnPropertyChanged("SelectedDimensionActionItemsCollection");
            OnPropertyChanged(nameof(TotalSelectedDimensions));
        }

        /// <summary>
        /// This method is used to execute action item for filtering cube dim selected
        /// for instance deploying
        /// </summary>
        internal void OnCubeDimensionsSelectedFilterTextChanged()
        {
            // Called by the view after CubeDimensionsSelectedFilter changes, because its setter
            // only notifies.
            FilterCubeDimensionsSelected();
        }

        private void FilterCubeDimensionsSelected()
        {
            if (CubeDimensionsSelectedCollection.View != null)
            {
                // Case-insensitive match of CubeDimensionsSelectedFilter against each selected
                // item's BI4Name; the text is read at evaluation time.
                CubeDimensionsSelectedCollection.View.Filter = new Predicate<object>(x => (x as ICubeDimBase).BI4Name.ToLowerInvariant().Contains(CubeDimensionsSelectedFilter.ToLowerInvariant()));
                CubeDimensionsSelectedCollection.View.Refresh();
            }
        }

        /// <summary>
        /// This method shows translations of the selected cube dimension
        /// </summary>
        internal void OnShowCubeDimensionObjectTranslations()
        {
            if (SelectedDimensionActionItemSelected != null)
            {
                // Opens the modal translations window for the selected item; only a confirmed
                // dialog passes the item to
                // SetTranslationsForDimensionActionItemsWithSameCubeDimension.
                TranslationsWindow translationsModal = new TranslationsWindow(SelectedDimensionActionItemSelected, Parent.App.MainWindow);
                if (translationsModal.ShowDialog() == true)
                {
                    SetTranslationsForDimensionActionItemsWithSameCubeDimension(SelectedDimensionActionItemSelected);
                }
            }
        }

        /// <summary>
        /// Empty here; called only after translations were confirmed for the selected item.
        /// </summary>
        protected virtual void SetTranslationsForDimensionActionItemsWithSameCubeDimension(ICubeDimBase dimAction)
        {
        }

        #endregion

        #region Other operations

        public override void Refresh(string propertyName = "")
        {
        }

        public virtual void Reset()
        {
            // Clears every selection through the setters, so notifications fire and the union,
            // relation and custom condition lists are emptied; filters and lists are left as they
            // are.
            SelectedDimensionActionItemFromField = null;
            SelectedDimensionActionItemFromTablesUnion = null;
            SelectedDimensionActionItemFromRelation = null;
            SelectedDimensionActionItemCustom = null;
            SelectedDimensionActionItemSelected = null;
        }

        public virtual void OnSelected()
        {
            // The candidates are generated against tabular dimensions for tabular and Power BI
            // targets, and against analysis dimensions otherwise.
            IEnumerable<IDimensionObject> dimensionObjectsOnDataSource = null;
            if (CurrentInstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint || CurrentInstanceTargetMode == InstanceTargetMode.Analysis_Tabular)
                dimensionObjectsOnDataSource = Parent.DataSource.TabularDatabaseObject.DimensionObjects;
            else
                dimensionObjectsOnDataSource = Parent.DataSource.AnalysisDatabaseObject.DimensionObjects;

            // Candidates are generated on the managed measure group from the chosen dimension
            // objects; Parent, its DataSource and MeasureGroupObjectManaging must be non-null
            // here.
            Parent.MeasureGroupObjectManaging.GenerateCubeDimensionCandidates(dimensionObjectsOnDataSource);

            //Clean
            ResetFilters();

            RefreshActionItemsCollections();

            //Prepare selected CubeDims candidates
            ReloadSelectedDimensionsActionItemsCollection();

            // With nothing selected yet CanGoToNextStep returns true, so the step can be left
            // without picking dimensions.
            CanGoNext = CanGoToNextStep();
            OnPropertyChanged("SelectedMeasureGroup");
            OnPropertyChanged(nameof(CurrentInstanceTargetMode));
        }

        public bool? Execute()
        {
            // Returns true unconditionally; this step does no work of its own when executed.
            return true;
        }

        public string ViewName
        {
            get { return "Manage Dimensions"; }
        }

        public int ViewSquenceNumber
        {
            // Fixed sequence number 4 exposed with ViewName.
            get { return 4; }
        }

        /// <summary>
        /// The explicit IViewModel event forwards add and remove to the base class event, so
        /// subscribers attached through the interface receive the base class notifications.
        /// </summary>
        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
        {
            add { base.ChangeSaveStateEvent += value; }
            remove { base.ChangeSaveStateEvent -= value; }
        }

        #endregion

    }
}
