/*
 * Implements the hierarchy step hooks for a tabular dimension: hierarchies and levels are created
 * as tabular objects and added to the dimension, and the two lists are rebuilt from it. When an
 * addition throws ArgumentException, its message is shown in an error box instead of being passed
 * on, and the lists stay as they were.
 */
using RenveRex.Common.ViewModel.DimensionWizard.Core;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RenveRex.Common.ViewModel.DimensionWizard.Tabular
{
    /// <summary>
    /// Last dimension wizard step of a tabular instance: the hierarchies and levels of the managed
    /// tabular dimension.
    /// </summary>
    [ViewExport(typeof(EditTabularDimensionHierarchiesViewModel))]
    public class EditTabularDimensionHierarchiesViewModel : EditDimensionHierarchiesViewModelCore, ITabularDimensionWizardViewModel, IDimensionWizardViewModelCore, IWizardViewModel, IViewModel
    {
        public TabularDimensionObject SelectedDimensionObject => Parent?.DimensionObjectManaging as TabularDimensionObject;

        protected override void AddDimensionHierarchy()
        {
            try
            {
                HierarchyObject newHierarchy = new HierarchyObject(SelectedDimensionObject);
                SelectedDimensionObject.AddDimensionHierarchyObject(newHierarchy);
                // Added to the listed collection only after the dimension accepted it, so a
                // rejected hierarchy is not shown.
                AvailableDimensionHierarchies.Add(newHierarchy);
                RefreshDimensionHierarchies();
            }
            catch (ArgumentException ex) { WindowMessage.ShowError(ex.Message, false, System.Windows.MessageBoxButton.OK); }
        }

        protected override void AddNewLevelOnHierarchy(IHierarchyObject hierarchyObject)
        {
            // The as cast gives the new level a null parent when the hierarchy is not a
            // HierarchyObject.
            try { hierarchyObject.AddHierarchyLevelObject(new LevelObject(hierarchyObject as HierarchyObject)); }
            catch (ArgumentException ex) { WindowMessage.ShowError(ex.Message, false, System.Windows.MessageBoxButton.OK); }
        }

        /// <summary>
        /// The level is removed through its parent hierarchy; a level that is not a LevelObject, or
        /// has no parent, stays where it is.
        /// </summary>
        protected override void RemoveLevelFromHierarchy(ILevelObject levelObject)
        {
            (levelObject as LevelObject)?.Parent?.RemoveHierarchyLevelObject(levelObject);
        }

        /// <summary>
        /// Only attributes added on the dimension are offered, sorted by name.
        /// </summary>
        protected override void ReloadAvailableDimensionAttributes()
        {
            _availableDimensionAttributes = new List<IDimAtt>();
            if (SelectedDimensionObject != null)
            {
                // Only attributes already added in their parent collection are offered; calculated
                // attributes are not offered at all.
                if (SelectedDimensionObject.BaseAttributes != null) _availableDimensionAttributes.AddRange(SelectedDimensionObject.BaseAttributes.Where(a => a.IsAddedInParentCollection));
                if (SelectedDimensionObject.CustomAttributes != null) _availableDimensionAttributes.AddRange(SelectedDimensionObject.CustomAttributes.Where(a => a.IsAddedInParentCollection));
            }
            // Sorted by BI4Name across both groups, so base and custom attributes mix: base B and
            // A with custom C come out as A, B, C.
            _availableDimensionAttributes = _availableDimensionAttributes.OrderBy(x => x.BI4Name).ToList();
            OnPropertyChanged(nameof(AvailableDimensionAttributes));
        }

        protected override void ReloadAvailableDimensionHierarchies()
        {
            // A new collection copied from the dimension's hierarchies, so adds and removes in
            // this step update both it and the dimension.
            _availableDimensionHierarchies = new ObservableCollection<IHierarchyObject>();
            if (SelectedDimensionObject?.Hierarchies != null)
            {
                foreach (var h in SelectedDimensionObject.Hierarchies)
                    _availableDimensionHierarchies.Add(h);
            }
            OnPropertyChanged(nameof(AvailableDimensionHierarchies));
        }
    }
}
