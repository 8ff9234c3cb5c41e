/*
 * Supplies the field-selection wizard step with its data, all read from the fact object of the
 * measure group that the parent wizard is managing, and lets the user add or remove extra "other"
 * DWH columns on that fact. Each data property returns null when the parent, the measure group,
 * the fact or the needed child collection is missing, so the base class receives null sources in
 * those cases. Adding opens a modal dialog and removing calls the fact directly; both then refresh
 * the other-columns source and move the selection.
 */
using RenveRex.Common.View.CubeWizard;
using RenveRex.Common.ViewModel.CubeWizard.Core;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Utility;
using RenveRex.Utility.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    [ViewExport(typeof(SelectFieldsViewModel))]
    public class SelectFieldsViewModel : SelectFieldsViewModelCore, ICubeWizardViewModel, IViewModel
    {

        /// <summary>
        /// Null when there is no parent, or when the object the parent manages is not a
        /// MeasureGroupObject, because of the as cast.
        /// </summary>
        public MeasureGroupObject SelectedMeasureGroup
        {
            get { return Parent != null ? Parent.MeasureGroupObjectManaging as MeasureGroupObject : null; }

        }

        public override IEnumerable<ISqlTable> StageTables
        {
            // Each read wraps the stage tables in a new ObservableCollection rather than handing
            // out the stage's own collection.
            get { return SelectedMeasureGroup != null && SelectedMeasureGroup.FactObject != null && SelectedMeasureGroup.FactObject.Stage != null ? new ObservableCollection<ISqlTable>(SelectedMeasureGroup.FactObject.Stage.Tables) : null; }
        }

        protected override IEnumerable<StageColumnObject> StageColumns
        {
            // Flattens the columns of every stage table, skipping tables that are not
            // StageTableObject and columns flagged IsSystem; for example, tables with 3 and 2
            // non-system columns give 5 columns.
            get { return SelectedMeasureGroup != null && SelectedMeasureGroup.FactObject != null && SelectedMeasureGroup.FactObject.Stage != null ? SelectedMeasureGroup.FactObject.Stage.Tables.SelectMany(tab => tab is StageTableObject ? (tab as StageTableObject).Columns.Where(x => !x.IsSystem) : Enumerable.Empty<StageColumnObject>()) : null; }
        }

        protected override IEnumerable<DwhWhereConditionObject> WhereConditions
        {
            // Copies the fact's conditions into a new list on every read.
            get { return SelectedMeasureGroup != null && SelectedMeasureGroup.FactObject != null && SelectedMeasureGroup.FactObject.WhereConditions != null ? new List<DwhWhereConditionObject>(SelectedMeasureGroup.FactObject.WhereConditions) : null; }
        }

        protected override IEnumerable<StageColumnObject> OtherColumnObjects
        {
            // Unlike the other sources, this returns the fact's own collection without copying it.
            get { return SelectedMeasureGroup != null && SelectedMeasureGroup.FactObject != null && SelectedMeasureGroup.FactObject.OtherColumnObjects != null ? SelectedMeasureGroup.FactObject.OtherColumnObjects : null; }
        }

        public SelectFieldsViewModel()
        {
        }

        internal override void AddNewOtherColumn()
        {
            var createOtherColumn = new AddOtherDwhColumnWindow(SelectedMeasureGroup.FactObject, Parent.App.MainWindow);
            // ShowDialog returns a nullable bool, so only an explicit true counts; cancelling or
            // closing the dialog leaves the columns and the selection unchanged.
            if (createOtherColumn.ShowDialog() == true)
            {
                RefreshOtherColumnsSource();
                // The selection is set after the refresh so that the new column is already in the
                // refreshed source.
                SelectedOtherColumnObject = createOtherColumn.ViewModel.OtherDwhColumnObject;
            }
        }

        internal override void RemoveOtherColumn()
        {
            if (SelectedOtherColumnObject != null)
            {
                if (OtherColumnObjects != null && SelectedMeasureGroup != null && SelectedMeasureGroup.FactObject != null)
                {
                    SelectedMeasureGroup.FactObject.RemoveOtherDwhColumn(SelectedOtherColumnObject);
                    RefreshOtherColumnsSource();
                    // After removal the selection moves to the last remaining column, or to null
                    // when none are left.
                    SelectedOtherColumnObject = OtherColumnObjects != null ? OtherColumnObjects.LastOrDefault() : null;
                }
            }
        }
        /// <summary>
        /// The explicit interface event forwards to the base event, so handlers added through
        /// IViewModel join the same invocation list as direct subscribers.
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
