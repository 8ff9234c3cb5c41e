/*
 * A wizard step view model that shows three measure lists (base, custom and extended), each
 * through a lazily created CollectionViewSource whose Source is reassigned from a virtual item
 * sequence. The item sequences return null in this class, so the lists stay empty unless a derived
 * class overrides them. Edits go through Parent.MeasureGroupObjectManaging, after which the
 * affected list is re-sourced and RefreshMeasures recomputes CanGoNext from every item's
 * NameState. OnSelected clears the filters, generates the base measures and refreshes all lists,
 * so it must run before the lists show current data.
 */
using RenveRex.Common.View.CubeWizard;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Utility;
using System;
using System.Linq;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.CubeWizard.Core
{
    public class ManageMeasureViewModelCore : CubeWizardStepViewModelBase, ICubeWizardViewModelCore
    {
        /// <summary>
        /// Created on first read and then kept, so views bound to MeasureItemsCollection keep the
        /// same object while RefreshBaseMeasuresSource swaps its Source.
        /// </summary>
        private CollectionViewSource _measureItemsCollection = null;
        public CollectionViewSource MeasureItemsCollection
        {
            get
            {
                if (_measureItemsCollection is null)
                    _measureItemsCollection = new CollectionViewSource();
                return _measureItemsCollection;
            }
        }
        /// <summary>
        /// Null in this class; RefreshMeasures and CanGoToNextStep check for null before
        /// enumerating it.
        /// </summary>
        protected virtual System.Collections.Generic.IEnumerable<IMeasureObject> MeasureItems { get { return null; } }
        
        IMeasureObject _selectedMeasureObject = null;
        public IMeasureObject SelectedMeasureObject
        {
            get
            {
                return _selectedMeasureObject;
            }
            set
            {
                // There is no equality check, so every assignment raises a change notification,
                // even assigning the same value.
                _selectedMeasureObject = value;
                OnPropertyChanged(nameof(SelectedMeasureObject));
            }
        }

        #region CustomMeasures
        CollectionViewSource _customMeasureItemsCollection = null;
        public CollectionViewSource CustomMeasureItemsCollection
        {
            get
            {
                if (_customMeasureItemsCollection is null)
                    _customMeasureItemsCollection = new CollectionViewSource();
                return _customMeasureItemsCollection;
            }
        }

        protected virtual System.Collections.Generic.IEnumerable<IMeasureObject> CustomMeasureItems { get { return null; } }

        IMeasureObject _selectedCustomMeasureObject = null;
        public IMeasureObject SelectedCustomMeasureObject
        {
            get
            {
                return _selectedCustomMeasureObject;
            }
            set
            {
                _selectedCustomMeasureObject = value;
                // IsCustomMeasureObjectSelected is computed from this field and has no setter, so
                // its notification must be raised here or bound views would keep a stale value.
                OnPropertyChanged(nameof(SelectedCustomMeasureObject));
                OnPropertyChanged(nameof(IsCustomMeasureObjectSelected));
            }
        }

        public bool IsCustomMeasureObjectSelected => SelectedCustomMeasureObject != null;
        #endregion

        #region ExtendedMeasures
        CollectionViewSource _extendedMeasureItemsCollection = null;
        public CollectionViewSource ExtendedMeasureItemsCollection
        {
            get
            {
                if (_extendedMeasureItemsCollection is null)
                    _extendedMeasureItemsCollection = new CollectionViewSource();
                return _extendedMeasureItemsCollection;
            }
        }

        /// <summary>
        /// Null in this class; RefreshExtendedMeasuresSource only refreshes the view when the
        /// resulting Source is non-null.
        /// </summary>
        protected virtual System.Collections.Generic.IEnumerable<IExtendedMeasureObject> ExtendedMeasureItems { get { return null; } }

        IExtendedMeasureObject _selectedExtendedMeasure = null;
        public IExtendedMeasureObject SelectedExtendedMeasure
        {
            get
            {
                return _selectedExtendedMeasure;
            }
            set
            {
                _selectedExtendedMeasure = value;
                OnPropertyChanged(nameof(SelectedExtendedMeasure));
            }
        }

        /// <summary>
        /// Built anew from every defined ExtendedMeasureOperation value on each read, so the enum
        /// itself is the only list of operations.
        /// </summary>
        public virtual System.Collections.Generic.IEnumerable<ExtendedMeasureOperation> ExtendedMeasureOperationsCollection => System.Enum.GetValues(typeof(ExtendedMeasureOperation)).Cast<ExtendedMeasureOperation>();
        #endregion

        /// <summary>
        /// Null in this class; RefreshAvailableDisplayFolders raises a change notification so bound
        /// views read this property again.
        /// </summary>
        public virtual System.Collections.Generic.IEnumerable<IDisplayFolder> AvailableDisplayFolders 
        { 
            get
            {
                return null;
            }
        }

        public virtual string SelectedMeasureGroupId => string.Empty;
        /// <summary>
        /// An empty filter lets every item through, because Contains with an empty string returns
        /// true.
        /// </summary>
        string _baseMeasureFilter = string.Empty;
        string _customMeasureFilter = string.Empty;

        public ManageMeasureViewModelCore() : base()
        {
            TabCaption = "Manage Measures";
        }

        #region Commands
        #region AddExtendedMeasureCommand

        DelegateCommand<IMeasureObjectBase> _addExtendedMeasureCommand = null;
        /// <summary>
        /// Created lazily and then reused, so bindings always receive the same command instance.
        /// </summary>
        public DelegateCommand<IMeasureObjectBase> AddExtendedMeasureCommand
        {
            get
            {
                if (this._addExtendedMeasureCommand is null)
                    this._addExtendedMeasureCommand = new DelegateCommand<IMeasureObjectBase>(OnAddExtendedMeasure);

                return this._addExtendedMeasureCommand;
            }
        }

        private void OnAddExtendedMeasure(IMeasureObjectBase measureObj)
        {
            // If the argument, Parent or the manager is null, nothing happens; after a real add
            // only the extended list is re-sourced, and CanGoNext is not recomputed.
            if (measureObj != null && Parent != null && Parent.MeasureGroupObjectManaging != null)
            {
                Parent.MeasureGroupObjectManaging.AddExtendedMeasure(measureObj);
                RefreshMeasuresCollection("ext");
            }
        }
        #endregion

        #region DeleteExtendedMeasureCommand

        DelegateCommand<IExtendedMeasureObject> _deleteExtendedMeasureCommand = null;
        public DelegateCommand<IExtendedMeasureObject> DeleteExtendedMeasureCommand
        {
            get
            {
                if (this._deleteExtendedMeasureCommand is null)
                    this._deleteExtendedMeasureCommand = new DelegateCommand<IExtendedMeasureObject>(OnDeleteExtendedMeasure);

                return this._deleteExtendedMeasureCommand;
            }
        }

        private void OnDeleteExtendedMeasure(IExtendedMeasureObject extendedMeasureObj)
        {
            // Same guards as the add path; the base and custom lists are left as they are.
            if (extendedMeasureObj != null && Parent != null && Parent.MeasureGroupObjectManaging != null)
            {
                Parent.MeasureGroupObjectManaging.RemoveExtendedMeasure(extendedMeasureObj);
                RefreshMeasuresCollection("ext");
            }
        }
        #endregion

        #region ShowMeasureTranslationsCommand
        DelegateCommand<IWizTranslationObject> _showMeasureTranslationsCommand = null;
        public DelegateCommand<IWizTranslationObject> ShowMeasureTranslationsCommand
        {
            get
            {
                if (this._showMeasureTranslationsCommand == null)
                    _showMeasureTranslationsCommand = new DelegateCommand<IWizTranslationObject>(OnShowMeasureTranslations);

                return _showMeasureTranslationsCommand;
            }
        }

        private void OnShowMeasureTranslations(IWizTranslationObject measureObj)
        {
            // Opens a modal dialog and blocks until it closes; no list is refreshed afterwards.
            if (measureObj != null)
            {
                TranslationsWindow w = new TranslationsWindow(measureObj, Parent.App.MainWindow);
                w.ShowDialog();
            }
        }
        #endregion

        #region UseOnAnalysisClickedCommand
        DelegateCommand<IMeasureObject> _useOnAnalysisClickedCommand = null;
        public DelegateCommand<IMeasureObject> UseOnAnalysisClickedCommand
        {
            get
            {
                if (this._useOnAnalysisClickedCommand == null)
                    this._useOnAnalysisClickedCommand = new DelegateCommand<IMeasureObject>(UseOnAnalysisClicked);

                return this._useOnAnalysisClickedCommand;
            }
        }

        /// <summary>
        /// Empty here, so UseOnAnalysisClickedCommand does nothing unless a derived class overrides
        /// this method.
        /// </summary>
        protected virtual void UseOnAnalysisClicked(IMeasureObject measureObject)
        {
            
        }
        #endregion

        #endregion

        #region Methods
        /// <summary>
        /// Only "base", "custom" and "ext" choose a single list; any other key, including the empty
        /// default, refreshes all three. For example, "custom" re-sources only
        /// CustomMeasureItemsCollection.
        /// </summary>
        protected virtual void RefreshMeasuresCollection(string collection = "")
        {
            switch (collection)
            {
                case "base":
                    RefreshBaseMeasuresSource(MeasureItems);
                    break;
                case "custom":
                    RefreshCustomMeasuresSource(CustomMeasureItems);
                    break;
                case "ext":
                    RefreshExtendedMeasuresSource(ExtendedMeasureItems);
                    break;
                default:
                    RefreshAllMeasuresSources();
                    break;
            }
        }

        protected virtual void RefreshAllMeasuresSources()
        {
            RefreshBaseMeasuresSource(MeasureItems);
            RefreshCustomMeasuresSource(CustomMeasureItems);
            RefreshExtendedMeasuresSource(ExtendedMeasureItems);
        }

        protected virtual void RefreshMeasures()
        {
            // Calls RefreshBI4Name on the base and custom items, but not the extended ones, and
            // recomputes CanGoNext only after all names are refreshed.
            if (MeasureItems != null)
            {
                foreach (var item in MeasureItems)
                    item.RefreshBI4Name();
            }

            if (CustomMeasureItems != null)
            {
                foreach (var item in CustomMeasureItems)
                    item.RefreshBI4Name();
            }

            CanGoNext = CanGoToNextStep();
        }
        
        protected virtual bool CanGoToNextStep()
        {
            // Each item is cast to IWizValidator, so every base and custom item must implement it.
            // Examples: two base measures with NameState OK and no custom ones give true; one
            // custom measure with a state other than OK gives false; both lists null or empty give
            // false.
            bool hasBaseMeasures = MeasureItems != null && MeasureItems.Any();
            bool hasCustomMeasures = CustomMeasureItems != null && CustomMeasureItems.Any();

            if(hasBaseMeasures || hasCustomMeasures)
            {
                if (hasBaseMeasures && MeasureItems.Any(x => ((IWizValidator)x).NameState != CustomizationObjectState.OK))
                    return false;
                else if (hasCustomMeasures && CustomMeasureItems.Any(x => ((IWizValidator)x).NameState != CustomizationObjectState.OK))
                    return false;
                else
                    return true;
            }

            return false;
        }

        internal void OnAddNewDisplayFolder()
        {
            // The folder list is re-announced whatever the dialog returns, because the dialog
            // works directly on the manager.
            AddDisplayFolderWindow w = new AddDisplayFolderWindow(Parent.MeasureGroupObjectManaging, Parent.Instance.InstanceTargetMode, Parent.App.MainWindow);
            w.ShowDialog();
            RefreshAvailableDisplayFolders();
        }

        void RefreshAvailableDisplayFolders()
        {
            OnPropertyChanged(nameof(AvailableDisplayFolders));
        }

        #region BaseMeasures
        /// <summary>
        /// Refreshes the base measures collection
        /// </summary>
        /// <param name="source"></param>
        protected void RefreshBaseMeasuresSource(object source)
        {
            // Assigning Source gives the CollectionViewSource a new View, so the filter has to be
            // set again after each assignment or the new view would show every item.
            MeasureItemsCollection.Source = source;
            FilterBaseMeasures();
        }

        /// <summary>
        /// Checks the name state of the selected measure and if it is not already in the parent collection, it is added
        /// </summary>
        public void OnMeasureNameTextBoxTextChanged()
        {
            // With an invalid name, CanGoNext is set to false at once. With a valid name, the
            // measure is added to the manager once (guarded by IsAddedInParentCollection), then
            // the whole step is checked again.
            if (SelectedMeasureObject != null)
            {
                if (((IWizValidator)SelectedMeasureObject).NameState != CustomizationObjectState.OK)
                {
                    CanGoNext = false;
                }
                else
                {
                    if (!SelectedMeasureObject.IsAddedInParentCollection)
                    {
                        Parent.MeasureGroupObjectManaging.AddBaseMeasureObject(SelectedMeasureObject);
                    }

                    RefreshMeasures();
                }
            }
        }
        /// <summary>
        /// Method to filter the measures collection
        /// </summary>
        /// <param name="text"></param>
        public void OnBaseMeasureFilterTextChanged(string text)
        {
            // The text is kept in a field so later re-sourcing applies the same filter.
            _baseMeasureFilter = text;
            FilterBaseMeasures();
        }

        /// <summary>
        /// Looks at the StageColumn Name and GUI name as well as the BI 4 Name of the base measures and filters accordingly
        /// </summary>
        private void FilterBaseMeasures()
        {
            if (MeasureItemsCollection.View != null)
            {
                // The predicate reads _baseMeasureFilter each time it runs, and compares in
                // lowercase against StageColumn.Name, StageColumn.ColumnNameGUI or BI4Name.
                // Example: filter "Sal" matches BI4Name "Total Sales" because "total sales"
                // contains "sal". When StageColumn is null, only BI4Name is tested.
                MeasureItemsCollection.View.Filter = new Predicate<object>(x =>
                (((IMeasureObject)x).StageColumn != null &&
                ((IMeasureObject)x).StageColumn.Name.ToLowerInvariant().Contains(_baseMeasureFilter.ToLowerInvariant())) ||
                (((IMeasureObject)x).StageColumn != null &&
                ((IMeasureObject)x).StageColumn.ColumnNameGUI.ToLowerInvariant().Contains(_baseMeasureFilter.ToLowerInvariant())) ||
                ((IMeasureObject)x).BI4Name.ToLowerInvariant().Contains(_baseMeasureFilter.ToLowerInvariant()));

                // Refresh runs the predicate again over the current items.
                MeasureItemsCollection.View.Refresh();
            }
        }
        #endregion

        #region CustomMeasures
        /// <summary>
        /// Refreshes the custom measures collection
        /// </summary>
        /// <param name="source"></param>
        private void RefreshCustomMeasuresSource(object source)
        {
            // The same source-then-filter order as RefreshBaseMeasuresSource, for the same reason.
            CustomMeasureItemsCollection.Source = source;
            FilterCustomMeasures();
        }

        /// <summary>
        /// Checks if the selected custom measure has a NameState valid. If not Step is Invalid
        /// </summary>
        public void OnCustomMeasureNameChanged()
        {
            if(SelectedCustomMeasureObject != null)
            {
                // Unlike the base measure path, a valid custom measure is not added to the manager
                // here; only the step state is recomputed.
                if (((IWizValidator)SelectedCustomMeasureObject).NameState != CustomizationObjectState.OK)
                {
                    CanGoNext = false;
                }
                else
                    RefreshMeasures();
            }
        }

        /// <summary>
        /// Method to filter the custom measure collection
        /// </summary>
        /// <param name="text"></param>
        public void OnCustomMeasureFilterTextChanged(string text)
        {
            _customMeasureFilter = text;
            FilterCustomMeasures();
        }

        /// <summary>
        /// Looks at the custom measures BI 4 Name filters accordingly
        /// </summary>
        private void FilterCustomMeasures()
        {
            if (CustomMeasureItemsCollection.View != null)
            {
                // Custom measures match only on BI4Name, compared in lowercase, so "sum" matches
                // "Revenue SUM".
                CustomMeasureItemsCollection.View.Filter = new Predicate<object>(x => ((IMeasureObject)x).BI4Name.ToLowerInvariant().Contains(_customMeasureFilter.ToLowerInvariant()));

                CustomMeasureItemsCollection.View.Refresh();
            }
        }

        /// <summary>
        /// Shows the MeasureSqlExpressionWindow and saves the changed expression to the measure
        /// </summary>
        public void ShowCustomMeasureSqlExpression()
        {
            if(SelectedCustomMeasureObject != null)
            {
                // The edited expression is written back only when ShowDialog returns true;
                // cancelling gives false or null, and the measure is left unchanged.
                MeasureSqlExpressionWindow w = new MeasureSqlExpressionWindow(SelectedCustomMeasureObject.CustomSqlViewExpression, MeasureExpressionType.Custom, Parent.App.MainWindow);
                var result = w.ShowDialog();
                if(result == true)
                {
                    SelectedCustomMeasureObject.CustomSqlViewExpression = w.ViewModel.Expression;
                }
            }

        }

        /// <summary>
        /// Empty here; it has an effect only when a derived class overrides it.
        /// </summary>
        internal virtual void RemoveDisplayFolderOnCustomMeasure()
        {

        }
        /// <summary>
        /// Opens the addnewcustommeasure window
        /// </summary>
        public void AddCustomMeasure()
        {
            if(Parent.MeasureGroupObjectManaging != null)
            {
                // On OK the new object becomes the selection through an "as" cast, so it is null
                // if the object does not implement IMeasureObject. The custom list is then
                // re-sourced and CanGoNext is recomputed.
                AddCustomMeasureWindow w = new AddCustomMeasureWindow(Parent.MeasureGroupObjectManaging, "custom", Parent.App.MainWindow);
                var result = w.ShowDialog();
                if (result == true)
                {
                    SelectedCustomMeasureObject = w.ViewModel.CustomMeasureObject as IMeasureObject;
                    RefreshMeasuresCollection("custom");
                    RefreshMeasures();
                }
            }

        }

        /// <summary>
        /// Removes the SelectedCustomMeasureObject from the parent collection
        /// </summary>
        public void RemoveCustomMeasure()
        {
            if(SelectedCustomMeasureObject != null && Parent.MeasureGroupObjectManaging != null)
            {
                // The extended list is re-sourced only when the manager reports that the measure
                // was removed. The selection is cleared and the custom list refreshed in either
                // case.
                if (Parent.MeasureGroupObjectManaging.RemoveCustomMeasureObject(SelectedCustomMeasureObject))
                    RefreshMeasuresCollection("ext");

                SelectedCustomMeasureObject = null;
                RefreshMeasuresCollection("custom");
                RefreshMeasures();
            }
        }
        #endregion


        #region ExtendedMeasures
        /// <summary>
        /// Refreshes the extended measures collection
        /// </summary>
        /// <param name="source"></param>
        protected void RefreshExtendedMeasuresSource(object source)
        {
            // No filter is applied to extended measures, so every item in the source is shown.
            ExtendedMeasureItemsCollection.Source = source;
            if (ExtendedMeasureItemsCollection.Source != null)
                ExtendedMeasureItemsCollection.View.Refresh();
        }
        #endregion
        #endregion

        #region IWizardViewModel


        /// <summary>
        /// Empty override, so calling Refresh has no effect on this step.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
        }


        /// <summary>
        /// Only the three selections are cleared; the filters and list sources keep their values
        /// until OnSelected runs.
        /// </summary>
        public virtual void Reset()
        {
            SelectedMeasureObject = null;
            SelectedCustomMeasureObject = null;
            SelectedExtendedMeasure = null;
        }

        public virtual void OnSelected()
        {
            OnPropertyChanged(nameof(SelectedMeasureGroupId));
            // The filters are cleared before re-sourcing, so the refreshed lists start unfiltered
            // instead of keeping text from the previous visit.
            _baseMeasureFilter = string.Empty;
            _customMeasureFilter = string.Empty;
            // The base measures are generated before RefreshMeasuresCollection() hits its default
            // branch, so the re-sourced lists and CanGoNext reflect the new measures.
            Parent.MeasureGroupObjectManaging.GenerateBaseMeasures();
            RefreshMeasuresCollection();
            RefreshMeasures();
            RefreshAvailableDisplayFolders();
            OnPropertyChanged(nameof(CurrentInstanceTargetMode));
        }

        /// <summary>
        /// Always returns true, so this step never blocks execution itself; the checks are done
        /// through CanGoNext.
        /// </summary>
        public virtual bool? Execute()
        {
            return true;
        }
        public string ViewName => "Manage Measures";

        /// <summary>
        /// A fixed value of 5 for this view.
        /// </summary>
        public int ViewSquenceNumber => 5;
        #endregion
    }
}
