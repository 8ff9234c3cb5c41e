/*
 * Implements the tabular version of the wizard step that chooses fact fields. It points the shared
 * field-selection base class at the stage tables, stage columns, where conditions and extra
 * columns of the fact object of the tabular measure group being managed. Each list is copied into
 * a new List on every read. A list is null when the parent, the measure group, the fact object or
 * the needed collection is missing. Adding and removing extra columns goes through a dialog or the
 * fact object, then rebuilds the extra-column list and moves the selection.
 */
using RenveRex.Common.View.CubeWizard;
using RenveRex.Common.ViewModel.CubeWizard.Core;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Utility;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace RenveRex.Common.ViewModel.CubeWizard.Tabular
{
    [ViewExport(typeof(SelectTabularFieldsViewModel))]
    public class SelectTabularFieldsViewModel : SelectFieldsViewModelCore, ITabularCubeWizardViewModel
    {
        /// <summary>
        /// The as cast makes this null when the managed measure group is not a
        /// TabularMeasureGroupObject.
        /// </summary>
        public TabularMeasureGroupObject SelectedMeasureGroup => Parent != null && Parent.MeasureGroupObjectManaging != null ? Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject : null;


        public override IEnumerable<ISqlTable> StageTables => Parent != null && Parent.MeasureGroupObjectManaging != null &&
            (Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject != null && (Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject.Stage != null
            ? new List<ISqlTable>((Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject.Stage.Tables) : null;

        /// <summary>
        /// The columns of all stage tables are flattened into one list, keeping only columns whose
        /// ID is not zero.
        /// </summary>
        protected override IEnumerable<StageColumnObject> StageColumns => Parent != null && Parent.MeasureGroupObjectManaging != null &&
            (Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject != null && (Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject.Stage != null
            ? new List<StageColumnObject>((Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject.Stage.Tables.SelectMany(tab => (tab is StageTableObject stageTable) ?
                                                            stageTable.Columns.Where(x => x.ID != 0) : null)) : null;

        protected override IEnumerable<DwhWhereConditionObject> WhereConditions => Parent != null && Parent.MeasureGroupObjectManaging != null &&
            (Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject != null && (Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject.WhereConditions != null
            ? new List<DwhWhereConditionObject>((Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject.WhereConditions) : null;

        protected override IEnumerable<StageColumnObject> OtherColumnObjects => Parent != null && Parent.MeasureGroupObjectManaging != null &&
            (Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject != null && (Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject.OtherColumnObjects != null
            ? new List<StageColumnObject>((Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject.OtherColumnObjects) : null;

        internal override void AddNewOtherColumn()
        {
            // After OK, this view model only rebuilds the extra-column list and then selects the
            // dialog's new column, so the selection refers to an item of the rebuilt source.
            AddOtherDwhColumnWindow win = new AddOtherDwhColumnWindow((Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject, Parent.App.MainWindow);
            if (win.ShowDialog() == true)
            {
                RefreshOtherColumnsSource();
                SelectedOtherColumnObject = win.ViewModel.OtherDwhColumnObject;
            }
        }

        internal override void RemoveOtherColumn()
        {
            if (SelectedOtherColumnObject != null)
            {
                if (OtherColumnObjects != null && Parent != null && Parent.MeasureGroupObjectManaging != null && (Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject != null)
                {
                    (Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject).FactObject.RemoveOtherDwhColumn(SelectedOtherColumnObject);
                    RefreshOtherColumnsSource();
                    // After a removal, the last remaining extra column becomes the selection; an
                    // empty list gives null through LastOrDefault.
                    SelectedOtherColumnObject = OtherColumnObjects != null ? this.OtherColumnObjects.LastOrDefault() : null;
                }
            }
        }

        public override bool? Execute()
        {          
            // No tabular-specific behaviour is added here; the base result is returned unchanged.
            return base.Execute();
        }


        
    }
}
