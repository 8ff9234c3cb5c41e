/*
 * Dimension-wizard step for editing the hierarchies and levels of the dimension the wizard
 * manages, filling in the add, remove and reload hooks of EditDimensionHierarchiesViewModelCore
 * for DimensionObject and its level type. Add operations catch ArgumentException and show its
 * message in an error box instead of letting it escape. The reload methods rebuild the attribute
 * and hierarchy lists from the dimension and raise change notifications. Execute replaces
 * placeholder captions on custom levels before handing over to the base step.
 */
using RenveRex.Common.View.DimensionWizard;
using RenveRex.Common.ViewModel.DimensionWizard.Core;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace RenveRex.Common.ViewModel.DimensionWizard
{
    [ViewExport(typeof(EditDimensionHierarchiesViewModel))]
    public class EditDimensionHierarchiesViewModel : EditDimensionHierarchiesViewModelCore, IDimensionWizardViewModel, IDimensionWizardViewModelCore, IWizardViewModel, IViewModel
    {
        public DimensionObject SelectedDimensionObject
        {
            // The as cast yields null when the managed object is not a DimensionObject.
            get { return Parent != null && Parent.DimensionObjectManaging != null ? Parent.DimensionObjectManaging as DimensionObject : null; }
        }

        public EditDimensionHierarchiesViewModel() : base()
        {
        }

        private DelegateCommand<DimensionHierarchyLevelObject> _showLevelAdvancedPropertiesCommand = null;
        public DelegateCommand<DimensionHierarchyLevelObject> ShowLevelAdvancedPropertiesCommand
        {
            get
            {
                // Created once on first read; the bound level arrives as the command parameter.
                if (_showLevelAdvancedPropertiesCommand == null) _showLevelAdvancedPropertiesCommand = new DelegateCommand<DimensionHierarchyLevelObject>(ShowLevelAdvancedProperties);
                return _showLevelAdvancedPropertiesCommand;
            }
        }

        protected override void AddDimensionHierarchy()
        {
            try
            {
                // The hierarchy is added to the dimension before the shown list, so if the
                // dimension rejects it with ArgumentException the list is left unchanged.
                DimensionHierarchyObject newHierarchy = new DimensionHierarchyObject(SelectedDimensionObject);
                SelectedDimensionObject.AddDimensionHierarchyObject(newHierarchy);

                AvailableDimensionHierarchies.Add(newHierarchy);
                RefreshDimensionHierarchies();
            }
            catch (ArgumentException ex) { WindowMessage.ShowError(ex.Message, false, System.Windows.MessageBoxButton.OK); }
        }

        protected override void AddNewLevelOnHierarchy(IHierarchyObject hierarchyObject)
        {
            try { hierarchyObject.AddHierarchyLevelObject(new DimensionHierarchyLevelObject(hierarchyObject as DimensionHierarchyObject)); }
            catch (ArgumentException ex) { WindowMessage.ShowError(ex.Message, false, System.Windows.MessageBoxButton.OK); }
        }

        protected override void RemoveLevelFromHierarchy(ILevelObject levelObject)
        {
            DimensionHierarchyLevelObject level = levelObject as DimensionHierarchyLevelObject;
            // Removal goes through the level's own parent hierarchy; a level with no parent is
            // left alone.
            DimensionHierarchyObject hierarchy = level.Parent;
            if (hierarchy != null) hierarchy.RemoveHierarchyLevelObject(level);
        }

        private void ShowLevelAdvancedProperties(DimensionHierarchyLevelObject level)
        {
            if (level != null)
            {
                // Shown modally over the main window; a null level opens nothing.
                LevelSettingsWindow lsw = new LevelSettingsWindow(level, Parent.App.MainWindow);
                lsw.ShowDialog();
            }
        }

        protected override void ReloadAvailableDimensionAttributes()
        {
            // Rebuilt from scratch: regular attributes first, then custom ones, keeping only those
            // with IsAddedOnDimension, then sorted by BI4Name.
            _availableDimensionAttributes = new System.Collections.Generic.List<RenveRex.Model.CustomizationModuleRepository.Core.IDimAtt>();
            if (SelectedDimensionObject != null)
            {
                if (SelectedDimensionObject.DimensionAttributes != null) AvailableDimensionAttributes.AddRange(SelectedDimensionObject.DimensionAttributes.Where(a => a.IsAddedOnDimension));
                if (SelectedDimensionObject.CustomDimensionAttributes != null) AvailableDimensionAttributes.AddRange(SelectedDimensionObject.CustomDimensionAttributes.Where(a => a.IsAddedOnDimension));
            }
            _availableDimensionAttributes = _availableDimensionAttributes.OrderBy(x => x.BI4Name).ToList();
            OnPropertyChanged("AvailableDimensionAttributes");
        }

        protected override void ReloadAvailableDimensionHierarchies()
        {
            // A new collection replaces the old one and receives the dimension's hierarchies in
            // their stored order.
            _availableDimensionHierarchies = new System.Collections.ObjectModel.ObservableCollection<RenveRex.Model.CustomizationModuleRepository.Core.IHierarchyObject>();
            if (SelectedDimensionObject != null)
            {
                if (SelectedDimensionObject != null && SelectedDimensionObject.DimensionHierarchies != null)
                {
                    foreach (var h in SelectedDimensionObject.DimensionHierarchies)
                    {
                        AvailableDimensionHierarchies.Add(h);
                    }
                }
            }
            OnPropertyChanged("AvailableDimensionHierarchies");
        }

        /// <summary>
        /// Before the base step runs, wizard-made levels whose caption translations are still
        /// "(Empty)" get the generated default caption.
        /// </summary>
        public override bool? Execute()
        {
            if (Parent != null && Parent.DimensionObjectManaging != null && SelectedDimensionObject != null && SelectedDimensionObject.DimensionHierarchies != null)
            {
                foreach (DimensionHierarchyObject hierarchy in SelectedDimensionObject.DimensionHierarchies)
                {
                    if (hierarchy.HierarchyLevels != null)
                        foreach (var l in hierarchy.HierarchyLevels.Where(x => x.CustomizationType == Model.Enums.CustomizationType.CustomDimHierarchyLevel))
                        {
                            // Levels whose BI4Name starts with "BI4Level" are skipped; e.g. a
                            // level "Year" with translations 1033 "(Empty)" and 1031 "Jahr" gets
                            // only its 1033 value replaced.
                            if (!l.BI4Name.StartsWith("BI4Level"))
                            {
                                // Translations are visited by position with ElementAt rather than
                                // by foreach while EditTranslation writes to them.
                                for (int i = 0; i < l.Translations.Count; i++)
                                {
                                    KeyValuePair<int, string> des = l.Translations.ElementAt(i);
                                    if (des.Value == "(Empty)") l.EditTranslation(des.Key, l.GenerateDefaultCaptionValue());
                                }
                            }
                        }
                }
            }

            return base.Execute();
        }

        /// <summary>
        /// Handlers added or removed through IViewModel are forwarded to the base class event.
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
    }
}
