/*
 * Backs the cubes step of the cube wizard for multidimensional instances. The selected cube and
 * measure group are not kept here: the properties read and write the parent wizard's managed
 * objects. Because of that, every selection change also reloads the fact, MDX measure and distinct
 * count lists. Saving writes the wizard dimension files the database uses and then the cube file.
 * Script generation saves first, then rebuilds the cube, writes its scripts and reloads the
 * parent's execution plan. Deleting a fact undeploys its cube dimensions, drops its scripts and
 * saves the cube again.
 */
using RenveRex.Common.View.CubeWizard;
using RenveRex.Common.ViewModel.CubeWizard.Core;
using RenveRex.Data;
using RenveRex.Data.Wizard;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Cubes step of the cube wizard for multidimensional instances: the cubes of the analysis
    /// database with their facts, MDX calculated measures and distinct count measure groups.
    /// </summary>
    [ViewExport(typeof(ManageCubeViewModel))]
    public class ManageCubeViewModel : ManageCubeViewModelCore, ICubeWizardViewModel
    {
        /// <summary>
        /// Created lazily by the MdxCalculatedMeasures getter. Its Source is swapped on every
        /// reload of the selected cube.
        /// </summary>
        private CollectionViewSource _mdxCalculatedMeasures;
        private CollectionViewSource _distinctCountMeasureGroups;

        /// <summary>
        /// Null when there is no Parent or when the managed object is not a CubeObject. Setting it
        /// goes through SetSelectedCubeObject, so it also reloads the cube's lists and the button
        /// states.
        /// </summary>
        public CubeObject SelectedCube
        {
            get { return Parent?.CubeObjectManaging as CubeObject; }
            set { SetSelectedCubeObject(value); }
        }

        /// <summary>
        /// Read back from the parent after SetSelectedMeasureGroup stores the value, so it is null
        /// whenever the managed object is not a MeasureGroupObject.
        /// </summary>
        public MeasureGroupObject SelectedMeasureGroup
        {
            get { return Parent?.MeasureGroupObjectManaging as MeasureGroupObject; }
            set { SetSelectedMeasureGroup(value); }
        }

        public CollectionViewSource MdxCalculatedMeasures => _mdxCalculatedMeasures ?? (_mdxCalculatedMeasures = new CollectionViewSource());
        public MdxCalculatedMeasureObject SelectedMdxCalculatedMeasure { get; set; }

        public CollectionViewSource DistinctCountMeasureGroups => _distinctCountMeasureGroups ?? (_distinctCountMeasureGroups = new CollectionViewSource());
        public DistinctCountMeasureGroupObject SelectedDistinctCountMeasureGroup { get; set; }

        /// <summary>
        /// Short-circuits, so IsOkStructured runs only when IsCubeSelected is true.
        /// </summary>
        public override bool IsCubeValid => IsCubeSelected && SelectedCube.IsOkStructured();

        public override bool HasCubeCustomChildElements => IsCubeSelected && SelectedCube.MeasureGroupObjects.Any();

        /// <summary>
        /// Rebuilds the cube list in place from the analysis database's used cubes. If the parent,
        /// its data source or its database is missing, the list is left empty.
        /// </summary>
        internal override void ReloadCubesFromDataSource()
        {
            CubesList.Clear();
            if (Parent != null && Parent.DataSource != null && Parent.DataSource.AnalysisDatabaseObject != null)
                CubesList.AddRange(Parent.DataSource.AnalysisDatabaseObject.GetAllCubesUsed());

            // The list was changed in place, so the view is refreshed to show the new contents.
            CubesCollection.Source = CubesList;
            if (CubesCollection.Source != null)
                CubesCollection.View.Refresh();
        }

        internal override void OnAddNewCubeCommand()
        {
            // The dialog is modal and owned by the main window. The new cube is picked up only
            // when the user confirms it.
            AddNewCubeObjectWindow addCubeWindow = new AddNewCubeObjectWindow(Parent.DataSource.AnalysisDatabaseObject, CurrentInstanceTargetMode, Parent.DataSource.AvailableLanguages, Parent.App.MainWindow);
            addCubeWindow.ShowDialog();

            if (addCubeWindow.DialogResult == true)
            {
                // The list is reloaded before the new cube is selected, so the selection points at
                // an item the view already contains.
                ReloadCubesFromDataSource();
                SetSelectedCubeObject(addCubeWindow.ViewModel.NewCubeObject);
            }
        }

        /// <summary>
        /// Writes one configuration file for each wizard dimension used on the database, then the
        /// cube file. A null cube writes nothing.
        /// </summary>
        protected override void SaveCubeAndRelatedDimsConfiguration(ICubeObject cubeObj)
        {
            try
            {
                if (cubeObj != null)
                {
                    //save also the wizard dimensions the custom cubes use (a dimension made from a field).
                    foreach (IDimensionObject dimObj in Parent.DataSource.AnalysisDatabaseObject.GetAllWizardDimensionObjectsUsedOnDb())
                        FileHelper.SaveWizardDimensionConfigurationFile(Parent.Instance.InstancePath, dimObj);
                    FileHelper.SaveWizardCubeConfigurationFile(Parent.Instance.InstancePath, cubeObj);
                }
            }
            catch (WizardException ex)
            {
                throw new WizardException(ex.Code, ex.Message4BI(), ex.InnerException, "ManageCubeViewModel.SaveCubeConfiguration");
            }
            catch (UnauthorizedAccessException ex)
            {
                // UnauthorizedAccessException and IOException get distinct codes. IOException must
                // come before the general Exception catch, or it would never be reached.
                throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "ManageCubeViewModel.SaveCubeConfiguration");
            }
            catch (IOException ex)
            {
                throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "ManageCubeViewModel.SaveCubeConfiguration");
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W14", ex.Message4BI(), ex.InnerException, "ManageCubeViewModel.SaveCubeConfiguration");
            }
        }

        /// <summary>
        /// The configuration is saved, the cube rebuilt (its facts' scripts), then the scripts are
        /// saved, and the execution plan is reloaded only after both writes succeed.
        /// </summary>
        protected override void GenerateCubeScripts()
        {
            if (SelectedCube == null)
                return;

            // Called outside the try, so a WizardException from saving reaches the caller
            // unchanged. Exceptions from Rebuild other than access and I/O errors are not wrapped
            // either.
            SaveCubeAndRelatedDimsConfiguration(SelectedCube);
            try
            {
                SelectedCube.Rebuild();
                FileHelper.SaveWizardCubeScripts(Parent.Instance.InstancePath, SelectedCube, CurrentInstanceTargetMode);
                Parent.ReloadSelectedProcessExecutionPlan();
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "ManageCubeViewModel.GenerateCubeScripts");
            }
            catch (IOException ex)
            {
                throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "ManageCubeViewModel.GenerateCubeScripts");
            }
        }

        protected override void ClearCubeScripts()
        {
            // Builds a WizardCube helper from the parent's instance and data sources only to clear
            // the selected cube's scripts.
            new WizardCube(Parent.Instance, SelectedCube, Parent.DataSource, Parent.WizardDataSources).ClearCubeScripts();
        }

        protected override void RefreshGenerateAll()
        {
            // Where is deferred, so the cubes are checked against the list's contents when the
            // base class enumerates the result, not at this line.
            _notOkStructuredCubes = CubesList != null ? CubesList.Where(c => !c.IsOkStructured()) : null;
            base.RefreshGenerateAll();
        }

        /// <summary>
        /// The parent must be updated first: SelectedCube, and so the reload, read the cube back
        /// from Parent.CubeObjectManaging. With no Parent, every list source becomes null.
        /// </summary>
        protected override void SetSelectedCubeObject(ICubeObject cubeObj)
        {
            if (Parent != null)
                Parent.CubeObjectManaging = cubeObj;
            ReloadMeasureGroupsFromCube();
            OnPropertyChanged("SelectedCube");
            RefreshCommandButtonsProperties();
        }

        protected override void DeleteMeasureGroupFinished(object t)
        {
            // The name is captured first because setting SelectedMeasureGroup to null clears the
            // parent's managed fact. After that the name could no longer be read.
            string measureGroupName = SelectedMeasureGroup.BI4Name;

            ReloadMeasureGroupsFromCube();
            SelectedMeasureGroup = null;

            RefreshCommandButtonsProperties();
            RefreshGenerateAll();
            OnTaskExecuted(false);
            OnShowInfo(true, "Fact deleted", "Fact " + measureGroupName + " with related scripts has been successfully deleted!");
        }

        /// <summary>
        /// The fact's deployed cube dimensions from field, option field and tables union leave the
        /// cube as when their column leaves the fact (with the scripts of the dimensions made
        /// for them), then the fact leaves the cube with its scripts and the cube is saved.
        /// </summary>
        protected override void DeleteMeasureGroup(object measureGroup)
        {
            // The Concat type argument lets the field, option field and tables union item lists be
            // chained as one sequence of their common base type.
            MeasureGroupObject measureGroupObj = measureGroup as MeasureGroupObject;
            if (SelectedCube == null)
                return;

            foreach (CubeDimensionObjectBase dimActionItem in measureGroupObj.DimensionActionItemsFromField.Concat<CubeDimensionObjectBase>(measureGroupObj.DimensionActionItemsFromOptionField)
                                                                 .Concat(measureGroupObj.DimensionActionItemsFromTablesUnion).Where(x => x.Deploy).ToList())
            {
                dimActionItem.Deploy = false;
                dimActionItem.RemoveCubeDimensionObject();
            }

            SelectedCube.RemoveMeasureGroupObject(measureGroupObj);
            // Script folders are addressed by the generated ids of the cube and the fact. The fact
            // is already out of the cube when its id is generated.
            FileHelper.DeleteWizardMeasureGroupScripts(Parent.Instance.InstancePath, SelectedCube.GenerateNamedObjectId(), measureGroupObj.GenerateNamedObjectId());
            SaveCubeAndRelatedDimsConfiguration(SelectedCube);
        }

        protected override void SetSelectedMeasureGroup(IMeasureGroupObject measureGroupObj)
        {
            Parent.MeasureGroupObjectManaging = measureGroupObj;
            OnPropertyChanged("SelectedMeasureGroup");
            // IsFactEditable depends on the selected fact, so its binding is refreshed along with
            // it.
            OnPropertyChanged("IsFactEditable");
        }

        protected override void ReloadMeasureGroupsFromCube()
        {
            // With no cube selected all three sources become null and the lists show nothing.
            CubeMeasureGroups.Source = SelectedCube?.MeasureGroupObjects;
            if (CubeMeasureGroups.Source != null)
                CubeMeasureGroups.View.Refresh();

            MdxCalculatedMeasures.Source = SelectedCube?.MdxCalculatedMeasures;
            DistinctCountMeasureGroups.Source = SelectedCube?.DistinctCountMeasureGroups;
            RefreshCollection(MdxCalculatedMeasures);
            RefreshCollection(DistinctCountMeasureGroups);
        }

        /// <summary>
        /// Clears the selection, which also resets the facts and the buttons.
        /// </summary>
        public override void Reset()
        {
            SelectedCube = null;
        }

        /// <summary>
        /// View is null while a CollectionViewSource has no source, so the refresh is skipped in
        /// that case.
        /// </summary>
        private static void RefreshCollection(CollectionViewSource collection)
        {
            if (collection.View != null)
                collection.View.Refresh();
        }

        #region MDX calculated measures

        internal void AddNewMdxCalculatedMeasure()
        {
            // The list is refreshed only when the dialog returns true. A cancelled or closed
            // dialog leaves it as it was.
            if (SelectedCube != null && new ManageMdxCalculatedMeasureWindow(SelectedCube, Parent.App.MainWindow).ShowDialog() == true)
                RefreshCollection(MdxCalculatedMeasures);
        }

        internal void EditMdxCalculatedMeasure()
        {
            if (SelectedCube != null && SelectedMdxCalculatedMeasure != null
                && new ManageMdxCalculatedMeasureWindow(SelectedCube, SelectedMdxCalculatedMeasure, Parent.App.MainWindow).ShowDialog() == true)
                RefreshCollection(MdxCalculatedMeasures);
        }

        internal void ShowMdxCalculatedMeasureTranslations()
        {
            if (SelectedMdxCalculatedMeasure != null)
                new TranslationsWindow(SelectedMdxCalculatedMeasure, Parent.App.MainWindow).ShowDialog();
        }

        internal void FilterMdxMeasures(string filterText)
        {
            if (MdxCalculatedMeasures.View == null)
                return;

            // An empty or null filter removes filtering. Otherwise the match is a case-insensitive
            // substring: for example "sales" matches a measure named "Net Sales".
            if (string.IsNullOrEmpty(filterText)) MdxCalculatedMeasures.View.Filter = null;
            else MdxCalculatedMeasures.View.Filter = x => (x as MdxCalculatedMeasureObject).CalculatedMemberObjectName.ToLowerInvariant().Contains(filterText.ToLowerInvariant());
            MdxCalculatedMeasures.View.Refresh();
        }

        #endregion

        #region Distinct count measure groups

        internal void AddNewDistinctCountMeasureGroup()
        {
            // Works like the MDX measure actions: a modal dialog on the selected cube, with the
            // list refreshed only on a true dialog result.
            if (SelectedCube != null && new DistinctCountMeasureGroupView(SelectedCube, Parent.App.MainWindow).ShowDialog() == true)
                RefreshCollection(DistinctCountMeasureGroups);
        }

        internal void EditDistinctCountMeasureGroup()
        {
            if (SelectedCube != null && SelectedDistinctCountMeasureGroup != null
                && new DistinctCountMeasureGroupView(SelectedCube, SelectedDistinctCountMeasureGroup, Parent.App.MainWindow).ShowDialog() == true)
                RefreshCollection(DistinctCountMeasureGroups);
        }

        internal void ShowDistinctCountMeasureGroupTranslations()
        {
            if (SelectedDistinctCountMeasureGroup != null)
                new TranslationsWindow(SelectedDistinctCountMeasureGroup, Parent.App.MainWindow).ShowDialog();
        }

        #endregion
    }
}
