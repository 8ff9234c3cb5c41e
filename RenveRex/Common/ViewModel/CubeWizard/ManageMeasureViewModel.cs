/*
 * Backs the measures step of the cube wizard for multidimensional instances. Everything it shows
 * comes from the parent wizard's managed measure group, which is read on each access and not
 * cached. The base, custom and extended measure lists feed the shared base view model; the
 * extended measure and translation actions forward the current selection to its commands.
 * Duplicating a measure adds a numbered clone to the base measures. Deleting a duplicate removes
 * its id from the group's definition and the measure object itself, then refreshes the base list.
 */
using RenveRex.Common.View.CubeWizard;
using RenveRex.Common.ViewModel.CubeWizard.Core;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Measures step of the cube wizard for multidimensional instances: the base, custom and
    /// extended measures of the managed measure group, and duplicates of base measures.
    /// </summary>
    [ViewExport(typeof(ManageMeasureViewModel))]
    public class ManageMeasureViewModel : ManageMeasureViewModelCore, ICubeWizardViewModel
    {
        /// <summary>
        /// Null when there is no Parent or when the managed group is not a MeasureGroupObject.
        /// Every member below then yields null.
        /// </summary>
        private MeasureGroupObject SelectedMeasureGroup => Parent?.MeasureGroupObjectManaging as MeasureGroupObject;

        protected override IEnumerable<IMeasureObject> MeasureItems => SelectedMeasureGroup?.MeasureObjects;
        protected override IEnumerable<IMeasureObject> CustomMeasureItems => SelectedMeasureGroup?.CustomMeasureObjects;
        protected override IEnumerable<IExtendedMeasureObject> ExtendedMeasureItems => SelectedMeasureGroup?.ExtendedMeasures;

        public override IEnumerable<IDisplayFolder> AvailableDisplayFolders => SelectedMeasureGroup?.AvailableMeasureGroupDisplayFolders;

        public override string SelectedMeasureGroupId => SelectedMeasureGroup != null ? SelectedMeasureGroup.BI4Name : null;

        public void AddExtendedMeasure()
        {
            // The selection is passed as IMeasureObjectBase, so a selection of another type
            // reaches the command as null.
            AddExtendedMeasureCommand.Execute(SelectedMeasureObject as IMeasureObjectBase);
        }

        public void DeleteExtendedMeasure()
        {
            DeleteExtendedMeasureCommand.Execute(SelectedExtendedMeasure);
        }

        /// <summary>
        /// Adds a copy of the selected base measure, numbered after the measure it copies, to the
        /// base measures.
        /// </summary>
        public void DuplicateMeasure()
        {
            MeasureObject measure = SelectedMeasureObject as MeasureObject;
            if (measure == null || SelectedMeasureGroup == null)
                return;

            // The clone receives the index GetDuplicateMeasureIndex returns for the measure being
            // copied. The base collection is then refreshed so the new row appears.
            SelectedMeasureGroup.AddBaseMeasureObject(measure.Clone(measure.GetDuplicateMeasureIndex()));
            RefreshMeasuresCollection("base");
            RefreshMeasures();
        }

        /// <summary>
        /// Only a duplicate is removed; the base measures of the fact stay.
        /// </summary>
        public void DeleteDuplicateMeasure()
        {
            MeasureObject measure = SelectedMeasureObject as MeasureObject;
            if (measure == null || !measure.IsDuplicate || SelectedMeasureGroup == null)
                return;

            // The id is removed from the group's measure id list only when that list exists and
            // holds it. The measure object is removed from MeasureObjects in every case that gets
            // past the guard.
            if (SelectedMeasureGroup.MeasureGroup != null && SelectedMeasureGroup.MeasureGroup.Measures.Contains(measure.AnalyticalObjectId))
                SelectedMeasureGroup.MeasureGroup.Measures.Remove(measure.AnalyticalObjectId);
            SelectedMeasureGroup.MeasureObjects.Remove(measure);
            // The deleted measure is no longer in the list, so the selection is cleared before the
            // lists refresh.
            SelectedMeasureObject = null;
            RefreshMeasuresCollection("base");
            RefreshMeasures();
        }

        public void ShowTranslations()
        {
            ShowMeasureTranslationsCommand.Execute(SelectedMeasureObject as IWizTranslationObject);
        }

        /// <summary>
        /// Works only on a MeasureObject selection. Any other selection is left untouched.
        /// </summary>
        internal void RemoveDisplayFolderOnBaseMeasure()
        {
            MeasureObject measure = SelectedMeasureObject as MeasureObject;
            if (measure != null)
                measure.DisplayFolderObject = null;
        }

        internal override void RemoveDisplayFolderOnCustomMeasure()
        {
            MeasureObject measure = SelectedCustomMeasureObject as MeasureObject;
            if (measure != null)
                measure.DisplayFolderObject = null;
        }
    }
}
