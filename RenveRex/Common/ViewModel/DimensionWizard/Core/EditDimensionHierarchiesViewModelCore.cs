/*
 * Drives the wizard step where hierarchies and their levels are added to or removed from the
 * managed dimension. Adding a hierarchy or level, removing a level and filling both lists are
 * empty virtual hooks that model-specific subclasses implement. This class routes the commands to
 * those hooks, ignores null arguments, and after each change raises notifications so bindings
 * re-read the hierarchies and the selection. OnSelected reloads attributes and then hierarchies
 * and selects the first hierarchy; Execute only updates the finished state of the steps.
 */
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Utility;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RenveRex.Common.ViewModel.DimensionWizard.Core
{
    /// <summary>
    /// Last dimension wizard step: the hierarchies of the managed dimension and their levels, built
    /// from the attributes added on the dimension. The multidimensional and tabular steps create
    /// the model-specific hierarchy and level objects.
    /// </summary>
    public class EditDimensionHierarchiesViewModelCore : DimensionWizardStepViewModelBase
    {
        protected List<IDimAtt> _availableDimensionAttributes = new List<IDimAtt>();
        /// <summary>
        /// An ObservableCollection, so adding or removing a hierarchy reaches bound views without
        /// replacing the collection; replacing it, as Reset and the reloads do, needs a property
        /// notification instead.
        /// </summary>
        protected ObservableCollection<IHierarchyObject> _availableDimensionHierarchies = new ObservableCollection<IHierarchyObject>();
        private IHierarchyObject _selectedHierarchy;

        /// <summary>
        /// Each command is created on first access of its property and reused afterwards.
        /// </summary>
        private DelegateCommand _addHierarchyCommand = null;
        private DelegateCommand<IHierarchyObject> _removeHierarchyCommand = null;
        private DelegateCommand<IHierarchyObject> _addLevelCommand = null;
        private DelegateCommand<ILevelObject> _removeLevelCommand = null;

        public List<IDimAtt> AvailableDimensionAttributes => _availableDimensionAttributes;

        public ObservableCollection<IHierarchyObject> AvailableDimensionHierarchies => _availableDimensionHierarchies;

        public IHierarchyObject SelectedHierarchy
        {
            get { return _selectedHierarchy; }
            set
            {
                _selectedHierarchy = value;
                OnPropertyChanged("SelectedHierarchy");
            }
        }

        public DelegateCommand AddHierarchyCommand => _addHierarchyCommand ?? (_addHierarchyCommand = new DelegateCommand(AddDimensionHierarchy));
        public DelegateCommand<IHierarchyObject> RemoveHierarchyCommand => _removeHierarchyCommand ?? (_removeHierarchyCommand = new DelegateCommand<IHierarchyObject>(RemoveDimensionHierarchy));
        public DelegateCommand<IHierarchyObject> AddLevelCommand => _addLevelCommand ?? (_addLevelCommand = new DelegateCommand<IHierarchyObject>(OnAddLevel));
        public DelegateCommand<ILevelObject> RemoveLevelCommand => _removeLevelCommand ?? (_removeLevelCommand = new DelegateCommand<ILevelObject>(OnRemoveLevel));

        public string ViewName => "Dimension Hierarchies";
        public int ViewSquenceNumber => 5;

        /// <summary>
        /// Left empty here: without an override, the add-hierarchy and add-level commands change
        /// nothing but still raise the refresh notifications.
        /// </summary>
        protected virtual void AddDimensionHierarchy()
        { }

        protected virtual void AddNewLevelOnHierarchy(IHierarchyObject hierarchyObject)
        { }

        protected virtual void RemoveLevelFromHierarchy(ILevelObject levelObject)
        { }

        protected virtual void ReloadAvailableDimensionAttributes()
        { }

        protected virtual void ReloadAvailableDimensionHierarchies()
        { }

        private void RemoveDimensionHierarchy(IHierarchyObject hierarchyObject)
        {
            if (hierarchyObject == null || Parent.DimensionObjectManaging == null)
                return;

            // The hierarchy is removed from the dimension and then from the listed collection, so
            // the list matches the dimension without a reload.
            Parent.DimensionObjectManaging.RemoveDimensionHierarchyObject(hierarchyObject);
            AvailableDimensionHierarchies.Remove(hierarchyObject);
            RefreshDimensionHierarchies();
        }

        private void OnAddLevel(IHierarchyObject hierarchyObject)
        {
            if (hierarchyObject == null)
                return;

            AddNewLevelOnHierarchy(hierarchyObject);
            RefreshDimensionHierarchies();
        }

        private void OnRemoveLevel(ILevelObject levelObject)
        {
            if (levelObject == null)
                return;

            RemoveLevelFromHierarchy(levelObject);
            RefreshDimensionHierarchies();
        }

        /// <summary>
        /// Raises notifications for the collection and the selection without replacing either, so
        /// bindings re-read them after a hierarchy or level changed.
        /// </summary>
        protected void RefreshDimensionHierarchies()
        {
            OnPropertyChanged("AvailableDimensionHierarchies");
            OnPropertyChanged("SelectedHierarchy");
        }

        public virtual void OnSelected()
        {
            // Both lists are rebuilt each time the step is shown, so changes made in earlier steps
            // appear; the first hierarchy, or null when there are none, becomes selected.
            ReloadAvailableDimensionAttributes();
            ReloadAvailableDimensionHierarchies();
            SelectedHierarchy = AvailableDimensionHierarchies.FirstOrDefault();
        }

        /// <summary>
        /// Marks the steps after this one finished and this one and those before it unfinished,
        /// as the other dimension steps do.
        /// </summary>
        public virtual bool? Execute()
        {
            // Unlike the attributes step, nothing is rebuilt here; the step returns true in every
            // case.
            MarkFollowingStepsFinished(ViewSquenceNumber);

            return true;
        }

        public virtual void Reset()
        {
            // Both lists are replaced without change notifications for them; only
            // SelectedHierarchy notifies.
            _availableDimensionAttributes = new List<IDimAtt>();
            _availableDimensionHierarchies = new ObservableCollection<IHierarchyObject>();
            SelectedHierarchy = null;
        }
    }
}
