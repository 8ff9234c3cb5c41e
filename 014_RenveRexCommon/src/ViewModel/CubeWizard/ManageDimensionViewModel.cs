using RenveRex.Common.ViewModel.CubeWizard.Core;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System;
using System.Collections.Generic;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Dimensions step of the cube wizard for multidimensional instances: adds to the shared steps
    /// the many-to-many cube dimensions of the managed measure group, each joined through an
    /// intermediate measure group.
    /// </summary>
    [ViewExport(typeof(ManageDimensionViewModel))]
    public class ManageDimensionViewModel : ManageDimensionViewModelCore, ICubeWizardViewModel
    {
        private CubeDimensionObjectManyToMany _selectedActionItemManyToMany;

        private MeasureGroupObject SelectedMeasureGroup => Parent?.MeasureGroupObjectManaging as MeasureGroupObject;

        public IEnumerable<CubeDimensionObjectManyToMany> ActionItemsManyToMany => SelectedMeasureGroup?.DimensionActionItemsManyToMany;

        public CubeDimensionObjectManyToMany SelectedActionItemManyToMany
        {
            get { return _selectedActionItemManyToMany; }
            set
            {
                _selectedActionItemManyToMany = value;
                OnPropertyChanged(nameof(SelectedActionItemManyToMany));
                OnPropertyChanged(nameof(CanCreateDimensionManyToMany));
            }
        }

        public bool CanCreateDimensionManyToMany => SelectedActionItemManyToMany != null && SelectedActionItemManyToMany.IntermediateMeasureGroupObject != null;

        public void AddActionItemManyToMany()
        {
            if (SelectedMeasureGroup == null)
                return;

            var actionItem = new CubeDimensionObjectManyToMany(SelectedMeasureGroup, null);
            SelectedMeasureGroup.AddManyToManyDimensionActionItem(actionItem);
            OnPropertyChanged(nameof(ActionItemsManyToMany));
            SelectedActionItemManyToMany = actionItem;
        }

        public void DeleteActionItemManyToMany()
        {
            if (SelectedMeasureGroup == null || SelectedActionItemManyToMany == null)
                return;

            SelectedMeasureGroup.RemoveDimensionActionItem(SelectedActionItemManyToMany);
            SelectedActionItemManyToMany = null;
            OnPropertyChanged(nameof(ActionItemsManyToMany));
        }

        internal void OnActionItemManyToManyExistingDimensionChanged()
        {
            SelectedActionItemManyToMany?.RefreshBI4Name();
            OnPropertyChanged(nameof(CanCreateDimensionManyToMany));
        }

        internal void OnIntermediateMeasureGroupObjectChanged()
        {
            SelectedActionItemManyToMany?.RefreshBI4Name();
            OnPropertyChanged(nameof(CanCreateDimensionManyToMany));
        }

        /// <summary>
        /// Selects the many-to-many cube dimension for deployment, as the other action items are
        /// selected.
        /// </summary>
        internal void OnCreateDimensionManyToMany()
        {
            if (SelectedActionItemManyToMany == null)
                return;

            try
            {
                SelectedActionItemManyToMany.Select();
            }
            catch (ArgumentException ex)
            {
                OnShowInfo(false, "", "");
                LoggerService.ShowError(ex);
            }

            SelectedActionItemManyToMany = null;
            OnPropertyChanged(nameof(ActionItemsManyToMany));
            ReloadSelectedDimensionsActionItemsCollection();
            CanGoNext = CanGoToNextStep();
        }
    }
}
