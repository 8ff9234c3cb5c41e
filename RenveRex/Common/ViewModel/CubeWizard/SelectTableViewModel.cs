using RenveRex.Common.View.CubeWizard;
using RenveRex.Common.ViewModel.CubeWizard.Core;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Utility;
using System.Linq;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Wizard screen for adding stage tables to, and removing them from, the fact of the managed
    /// measure group.
    /// </summary>
    [ViewExport(typeof(SelectTableViewModel))]
    public class SelectTableViewModel : SelectTableViewModelCore, ICubeWizardViewModel, IViewModel
    {

        public RenveRex.Model.CustomizationModuleRepository.MeasureGroupObject SelectedMeasureGroup
        {
            get { return Parent != null ? Parent.MeasureGroupObjectManaging as RenveRex.Model.CustomizationModuleRepository.MeasureGroupObject : null; }

        }

        /// <summary>
        /// Creates a new instance of the <see cref="SelectTableViewModel">SelectTableViewModel</see> class.
        /// </summary>
        public SelectTableViewModel()
        {
        }

        /// <summary>
        /// Adds the selected table to the fact object.
        /// </summary>
        protected override void AddTableToFact()
        {
            // Only the source table is checked; SelectedMeasureGroup is assumed to be non-null
            // here.
            if (SelectedSourceTable != null)
                SelectedMeasureGroup.AddTableOnFact(SelectedSourceTable, SelectedStageTable);
        }

        /// <summary>
        /// Removes the selected table from the fact object.
        /// </summary>
        protected override void RemoveTableFromFact()
        {
            if (SelectedStageTable != null)
                SelectedMeasureGroup.RemoveFactTable(SelectedStageTable);
        }

        internal override void RefreshSelectedStageTables(bool refreshSelectedTable = true)
        {
            // Falls back to null when any part of the measure group, fact, stage or table chain is
            // missing.
            if (SelectedMeasureGroup != null && SelectedMeasureGroup.FactObject != null && SelectedMeasureGroup.FactObject.Stage != null && SelectedMeasureGroup.FactObject.Stage.Tables != null)
                _selectedStageTables = SelectedMeasureGroup.FactObject.Stage.Tables.Cast<StageTableObject>().ToList();
            else
                _selectedStageTables = null;

            // The view is refreshed only when a source was set, because with a null source there
            // is no view to refresh.
            SelectedStageTablesViewSource.Source = _selectedStageTables;

            if (SelectedStageTablesViewSource.Source != null)
                SelectedStageTablesViewSource.View.Refresh();

            // When refreshSelectedTable is false, the current selection is kept unchanged.
            if (refreshSelectedTable)
            {
                if (SelectedStageTables != null)
                    SelectedStageTable = SelectedStageTables.LastOrDefault();
                else
                    SelectedStageTable = null;
            }
        }

        /// <summary>
        /// Determines whether wizard can go to next screen.
        /// </summary>
        /// <returns>Returns true if it is possible to go to next screen, otherwise false.</returns>
        protected override bool CanGoToNextStep()
        {
            // Advancing needs at least one stage table and a name in the OK state.
            if (SelectedMeasureGroup != null && SelectedMeasureGroup.FactObject != null && SelectedMeasureGroup.FactObject.Stage != null && SelectedMeasureGroup.FactObject.Stage.Tables != null && SelectedMeasureGroup.FactObject.Stage.Tables.Count > 0 && SelectedMeasureGroup.NameState == Model.Enums.CustomizationObjectState.OK)
                return true;
            else
                return false;
        }

        public override void OnSelected()
        {
            base.OnSelected();
            // Refreshes the IXRAVEL name after the base selection logic has run. This assumes a
            // measure group is present.
            SelectedMeasureGroup.RefreshBI4Name();
        }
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
