/*
 * Runs the dimensions step of the cube wizard for the measure group the parent wizard manages,
 * which may be multidimensional or tabular. CubeDimensions maps a tab name to that group's cube
 * dimension candidates. RefreshActionItemsCollections fills each tab with the candidates whose
 * Deploy is false, and ReloadSelectedDimensionsActionItemsCollection gathers those whose Deploy is
 * true into the chosen list. Many-to-many candidates come only from a multidimensional group: they
 * are added through a dialog, given an intermediate measure group from the same cube, and moved to
 * the chosen list by OnCreateDimensionManyToMany.
 */
using RenveRex.Common.View.CubeWizard;
using RenveRex.Common.ViewModel.CubeWizard.Core;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Dimensions step of the cube wizard (tabular instances keep it too): fills the shared tabs
    /// from the managed measure group and adds its many-to-many cube dimensions, each joined
    /// through an intermediate measure group.
    /// </summary>
    [ViewExport(typeof(ManageDimensionViewModel))]
    public class ManageDimensionViewModel : ManageDimensionViewModelCore, ICubeWizardViewModel
    {
        /// <summary>
        /// Backs SelectedActionItemManyToMany; each change also re-raises
        /// CanCreateDimensionManyToMany.
        /// </summary>
        private CubeDimensionObjectManyToMany _selectedActionItemManyToMany;

        /// <summary>
        /// Each of these two casts is null when Parent is null or the managed measure group is not
        /// of its type.
        /// </summary>
        private MeasureGroupObject SelectedMeasureGroup => Parent?.MeasureGroupObjectManaging as MeasureGroupObject;
        private TabularMeasureGroupObject SelectedTabularMeasureGroup => Parent?.MeasureGroupObjectManaging as TabularMeasureGroupObject;
        /// <summary>
        /// Only the Power BI XMLA endpoint and Analysis Tabular modes count as tabular; every other
        /// mode reads the analysis (multidimensional) database.
        /// </summary>
        private bool IsTabularBasedInstance => CurrentInstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint || CurrentInstanceTargetMode == InstanceTargetMode.Analysis_Tabular;

        /// <summary>
        /// The cast gives both branches of the conditional one type, since the two databases expose
        /// differently typed dimension lists.
        /// </summary>
        public override IEnumerable<IDimensionObject> ExistingDimensions => IsTabularBasedInstance ? (IEnumerable<IDimensionObject>)Parent.DataSource.TabularDatabaseObject.DimensionObjects : Parent.DataSource.AnalysisDatabaseObject.DimensionObjects;
        /// <summary>
        /// Tabular dimensions are matched on a CustObjType and multidimensional ones on a
        /// CustomizationType, so each kind passes one value of each.
        /// </summary>
        public override IEnumerable<IDimensionObject> ExistingDimensionsFromOptionField => ExistingDimensionsOfKind(CustObjType.BI4DimFromOptionField, CustomizationType.CustomDimFromOptionField);
        public override IEnumerable<IDimensionObject> ExistingDimensionsFromTable => ExistingDimensionsOfKind(CustObjType.BI4DimFromTable, CustomizationType.CustomDimFromTable);
        public override IEnumerable<IDimensionObject> ExistingDimensionsFromTablesUnion => ExistingDimensionsOfKind(CustObjType.BI4DimFromMultipleTables, CustomizationType.CustomDimFromTablesUnion);

        /// <summary>
        /// The dimensions of one kind in the instance's tabular or multidimensional database, as
        /// OnSelected picks the database.
        /// </summary>
        private IEnumerable<IDimensionObject> ExistingDimensionsOfKind(CustObjType tabularKind, CustomizationType kind)
        {
            // The cast gives both branches of the conditional one type.
            return IsTabularBasedInstance ? Parent.DataSource.TabularDatabaseObject.DimensionObjects.Where(x => x.CustomizationType == tabularKind)
                                          : (IEnumerable<IDimensionObject>)Parent.DataSource.AnalysisDatabaseObject.DimensionObjects.Where(x => x.CustomizationType == kind);
        }

        /// <summary>
        /// The managed measure group's cube dimension candidates of one tab ("field" holds those
        /// from field, other column and option field; "tablesUnion", "relation", "custom"), any
        /// other name its many-to-many ones; multidimensional or tabular measure group alike.
        /// </summary>
        private IEnumerable<ICubeDimBase> CubeDimensions(string collection)
        {
            MeasureGroupObject mg = SelectedMeasureGroup;
            TabularMeasureGroupObject tmg = SelectedTabularMeasureGroup;
            switch (collection)
            {
                // Chains three lists into the field tab; with no measure group of either type the
                // result is null.
                case "field": return mg != null ? mg.DimensionActionItemsFromField.Concat<ICubeDimBase>(mg.DimensionActionItemsFromOtherColumn).Concat(mg.DimensionActionItemsFromOptionField)
                                                : tmg?.CubeDimensionsFromField.Concat<ICubeDimBase>(tmg.CubeDimensionsFromOtherColumn).Concat(tmg.CubeDimensionsFromOptionField);
                // The ?? falls through to the tabular list only when no multidimensional group is
                // managed; with neither group the result is null.
                case "tablesUnion": return (IEnumerable<ICubeDimBase>)mg?.DimensionActionItemsFromTablesUnion ?? tmg?.CubeDimensionsFromTablesUnion;
                case "relation": return (IEnumerable<ICubeDimBase>)mg?.DimensionActionItemsFromRelation ?? tmg?.CubeDimensionsFromTable;
                case "custom": return (IEnumerable<ICubeDimBase>)mg?.DimensionActionItemsCustom ?? tmg?.CubeDimensionsCustom;
                // Any other name, "manyToMany" included, lands here; a tabular group has no
                // many-to-many list, so it yields an empty sequence instead of null.
                default: return (IEnumerable<ICubeDimBase>)mg?.DimensionActionItemsManyToMany ?? Enumerable.Empty<ICubeDimBase>();
            }
        }

        /// <summary>
        /// Each tab lists the candidates not yet chosen; an empty name refreshes every tab.
        /// </summary>
        protected override void RefreshActionItemsCollections(string refreshCollection = "")
        {
            // The ?. passes null rather than a list when neither measure group is set.
            if (refreshCollection == "" || refreshCollection == "field")
                RefreshCubeDimensionsFromFieldSource(CubeDimensions("field")?.Where(x => !x.Deploy).ToList());
            if (refreshCollection == "" || refreshCollection == "tablesUnion")
                RefreshCubeDimensinosFromTablesUnionSource(CubeDimensions("tablesUnion")?.Where(x => !x.Deploy).ToList());
            if (refreshCollection == "" || refreshCollection == "relation")
                RefreshCubeDimensionsFromRelationSource(CubeDimensions("relation")?.Where(x => !x.Deploy).ToList());
            if (refreshCollection == "" || refreshCollection == "custom")
                RefreshCubeDimensionsCustomSource(CubeDimensions("custom")?.Where(x => !x.Deploy).ToList());
            // ActionItemsManyToMany is computed on each read, so a change notice is all it needs;
            // only a full refresh raises it.
            if (refreshCollection == "")
                OnPropertyChanged(nameof(ActionItemsManyToMany));
        }

        /// <summary>
        /// The chosen list holds every candidate of the measure group selected for deployment.
        /// </summary>
        protected override void ReloadSelectedDimensionsActionItemsCollection(string reloadCollection = "")
        {
            // The chosen list is rebuilt from scratch each time, so a candidate whose Deploy was
            // cleared drops out.
            SelectedActionItemsToDeploy.Clear();
            // Runs all five tab names through CubeDimensions; for example a tabular group
            // contributes nothing for "manyToMany" because that branch returns an empty sequence.
            SelectedActionItemsToDeploy.AddRange(new[] { "field", "tablesUnion", "relation", "custom", "manyToMany" }.SelectMany(CubeDimensions).Where(x => x.Deploy));
            // The base runs after the chosen list is filled, so it works on the current selection.
            base.ReloadSelectedDimensionsActionItemsCollection(reloadCollection);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            // Takes the fact of the multidimensional group when there is one, otherwise that of
            // the tabular group.
            ReloadAvailableGlobalDimensions((FactObjectCore)SelectedMeasureGroup?.FactObject ?? SelectedTabularMeasureGroup.FactObject);
        }

        /// <summary>
        /// The stage table of the managed fact the global dimensions are joined to.
        /// </summary>
        public ISqlTable SelectedStageTableForGlobalDimensions
        {
            // Reads the fact the same way OnSelected does, and yields null when neither group is
            // set.
            get { return ((FactObjectCore)SelectedMeasureGroup?.FactObject ?? SelectedTabularMeasureGroup?.FactObject)?.TableForJoiningGlobalDimensions; }
            // The value is cast with as, so a table that is not a StageTableObject is stored as
            // null.
            set { ((FactObjectCore)SelectedMeasureGroup?.FactObject ?? SelectedTabularMeasureGroup.FactObject).TableForJoiningGlobalDimensions = value as StageTableObject; }
        }

        /// <summary>
        /// The many-to-many candidates not yet chosen, as the other tabs list theirs.
        /// </summary>
        public IEnumerable<CubeDimensionObjectManyToMany> ActionItemsManyToMany => SelectedMeasureGroup?.DimensionActionItemsManyToMany.Where(x => !x.Deploy);

        /// <summary>
        /// The cube's other measure groups, which each many-to-many row picks its intermediate
        /// measure group from.
        /// </summary>
        public IEnumerable<MeasureGroupObject> IntermediateMeasureGroups => SelectedMeasureGroup?.ParentCubeObject.MeasureGroupObjects.Where(x => x != SelectedMeasureGroup);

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

        /// <summary>
        /// A row can be created only once it has an intermediate measure group.
        /// </summary>
        public bool CanCreateDimensionManyToMany => SelectedActionItemManyToMany != null && SelectedActionItemManyToMany.IntermediateMeasureGroupObject != null;

        public void AddActionItemManyToMany()
        {
            // Many-to-many rows exist only on a multidimensional group, so a tabular group leaves
            // this as a no-op.
            if (SelectedMeasureGroup == null)
                return;

            // The dialog is owned by the application's main window and offers the existing
            // dimensions of the instance's database.
            var window = new AddDimensionActionItemCustomWindow(SelectedMeasureGroup, ExistingDimensions, CurrentInstanceTargetMode, Parent.App.MainWindow);
            if (window.ShowDialog() != true)
                return;

            // The row is created only after the dialog returns true; cancelling changes nothing.
            window.ViewModel.CreateManyToManyDimensionActionItemOnMeasureGroup();
            OnPropertyChanged(nameof(ActionItemsManyToMany));
            // Selects the last row of the many-to-many list, or null if it is empty.
            SelectedActionItemManyToMany = SelectedMeasureGroup.DimensionActionItemsManyToMany.LastOrDefault();
        }

        public void DeleteActionItemManyToMany()
        {
            if (SelectedMeasureGroup == null || SelectedActionItemManyToMany == null)
                return;

            // Removes the row from the measure group itself, not only from the displayed list.
            SelectedMeasureGroup.DimensionActionItemsManyToMany.Remove(SelectedActionItemManyToMany);
            // Clearing the selection also re-raises CanCreateDimensionManyToMany.
            SelectedActionItemManyToMany = null;
            OnPropertyChanged(nameof(ActionItemsManyToMany));
        }

        internal void OnActionItemManyToManyExistingDimensionChanged()
        {
            // Calls RefreshBI4Name on the edited row, then re-raises CanCreateDimensionManyToMany
            // so the create button follows the row.
            SelectedActionItemManyToMany?.RefreshBI4Name();
            OnPropertyChanged(nameof(CanCreateDimensionManyToMany));
        }

        internal void OnIntermediateMeasureGroupObjectChanged()
        {
            // Same steps as for a changed existing dimension; choosing an intermediate group can
            // be what enables creation.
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
                // Select marks the row for deployment the way the other tabs' action items are
                // marked.
                SelectedActionItemManyToMany.Select();
            }
            catch (ArgumentException ex)
            {
                // Hides the info panel before showing the error; the steps after the catch still
                // run, so the row is deselected and the lists reloaded whether or not Select
                // threw.
                OnShowInfo(false, "", "");
                LoggerService.ShowError(ex);
            }

            SelectedActionItemManyToMany = null;
            OnPropertyChanged(nameof(ActionItemsManyToMany));
            // Moves the row from the many-to-many list into the chosen list.
            ReloadSelectedDimensionsActionItemsCollection();
            // Adding a dimension can change whether the wizard may leave this step.
            CanGoNext = CanGoToNextStep();
        }
    }
}
