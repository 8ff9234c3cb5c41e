/*
 * A WPF view model for the tabular branch of the cube wizard. It lists the cubes of the data
 * source's tabular database and keeps the selected cube and measure group in the Parent wizard's
 * shared managing slots rather than in its own fields. Through FileHelper it writes configuration
 * and script files under the instance path. Script generation saves dimension and then cube
 * configuration, rebuilds the model, and then saves dimension scripts, cube scripts and the model.
 * Deleting a fact removes it from the cube and its scripts, then removes or strips each related
 * dimension before the cube configuration is saved again.
 */
using RenveRex.Common.View.CubeWizard;
using RenveRex.Data;
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Interface;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace RenveRex.Common.ViewModel.CubeWizard.Tabular
{
    [ViewExport(typeof(ManageTabularCubeViewModel))]
    public class ManageTabularCubeViewModel : Core.ManageCubeViewModelCore, Model.Interface.Wizard.ITabularCubeWizardViewModel
    {

        /// <summary>
        /// Reads and writes Parent.CubeObjectManaging, so the getter yields null when there is no
        /// Parent or when the managed cube is not a TabularCubeObject. Without a Parent the setter
        /// drops the value, and the reload that follows then sees null.
        /// </summary>
        public TabularCubeObject SelectedCube
        {
            get { return Parent != null ? Parent.CubeObjectManaging as TabularCubeObject : null; }
            set
            {
                if (Parent != null)
                    Parent.CubeObjectManaging = value;

                // ReloadMeasureGroupsFromCube reads SelectedCube back through the getter, so it
                // has to run after Parent has been updated. Otherwise the previous cube's measure
                // groups would stay bound.
                ReloadMeasureGroupsFromCube();

                OnPropertyChanged("SelectedCube");

                RefreshCommandButtonsProperties();
            }
        }

        /// <summary>
        /// Uses the same pattern as SelectedCube, backed by Parent.MeasureGroupObjectManaging and
        /// cast to TabularMeasureGroupObject.
        /// </summary>
        public TabularMeasureGroupObject SelectedMeasureGroup
        {
            get { return Parent != null ? Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject : null; }
            set
            {
                if (Parent != null)
                    Parent.MeasureGroupObjectManaging = value;

                OnPropertyChanged("SelectedMeasureGroup");
                // Raised together with SelectedMeasureGroup so that bindings on IsFactEditable
                // re-read it whenever the fact selection changes.
                OnPropertyChanged("IsFactEditable");
            }
        }

        /// <summary>
        /// IsOkStructured is evaluated only when IsCubeSelected is true.
        /// </summary>
        public override bool IsCubeValid => IsCubeSelected && SelectedCube.IsOkStructured();

        public override bool CanDeleteCube => SelectedCube != null;

        public override bool HasCubeCustomChildElements => this.IsCubeSelected && SelectedCube.MeasureGroupObjects.Any();

        public ManageTabularCubeViewModel()
        {
        }

        #region override abstract method

        /// <summary>
        /// The list is cleared first, so it stays empty when any of Parent, DataSource or
        /// TabularDatabaseObject is null. It is rebound and refreshed in either case.
        /// </summary>
        internal override void ReloadCubesFromDataSource()
        {
            CubesList.Clear();
            if (Parent != null && Parent.DataSource != null && Parent.DataSource.TabularDatabaseObject != null)
                CubesList.AddRange(Parent.DataSource.TabularDatabaseObject.GetAllCubesUsed());

            CubesCollection.Source = CubesList;

            if (CubesCollection.Source != null)
                CubesCollection.View.Refresh();
        }

        /// <summary>
        /// The dialog receives the tabular database, target mode, languages and main window as
        /// owner. Its outcome is checked only after ShowDialog returns.
        /// </summary>
        internal override void OnAddNewCubeCommand()
        {
            AddNewCubeObjectWindow addCubeWindow = new AddNewCubeObjectWindow(Parent.DataSource.TabularDatabaseObject, CurrentInstanceTargetMode, Parent.DataSource.AvailableLanguages, Parent.App.MainWindow);
            addCubeWindow.ShowDialog();

            // DialogResult is nullable, so a cancelled or closed window (false or null) leaves the
            // list and the selection untouched.
            if (addCubeWindow.DialogResult == true)
            {
                // The list is reloaded before selecting, so the new cube is already in CubesList
                // when it becomes SelectedCube.
                ReloadCubesFromDataSource();

                SetSelectedCubeObject(addCubeWindow.ViewModel.NewCubeObject);
            }
        }

        /// <summary>
        /// Saves every wizard dimension used on the cube and then the cube's own configuration. An
        /// object that is not a TabularCubeObject makes this a silent no-op.
        /// </summary>
        protected override void SaveCubeAndRelatedDimsConfiguration(ICubeObject cubeObj)
        {
            try
            {
                TabularCubeObject tabCubeObj = cubeObj as TabularCubeObject;

                if (tabCubeObj != null)
                {
                    List<TabularDimensionObject> dimObjects = tabCubeObj.GetWizardDimensionsUsedOnCube();

                    //save also all related dims used on cube.
                    foreach (TabularDimensionObject dimObj in dimObjects)
                    {
                        SaveDimensionConfiguration(dimObj);
                    }

                    //save cube configuration
                    FileHelper.SaveWizardCubeConfigurationFile(Parent.Instance.InstancePath, tabCubeObj as ICubeObject);
                }
            }
            catch (WizardException ex)
            {
                // A WizardException keeps its code, but the message goes through Message4BI and
                // the method name is replaced with this method's. Other exceptions are mapped by
                // type to ERROR_W12 (access), ERROR_W13 (I/O) or ERROR_W14 (anything else).
                throw new WizardException(ex.Code, ex.Message4BI(), ex.InnerException, "ManageTabularCubeViewModel.SaveCubeConfiguration");
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "ManageTabularCubeViewModel.SaveCubeConfiguration");
            }
            catch (IOException ex)
            {
                throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "ManageTabularCubeViewModel.SaveCubeConfiguration");
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W14", ex.Message4BI(), ex.InnerException, "ManageTabularCubeViewModel.SaveCubeConfiguration");
            }
        }

        protected override void GenerateCubeScripts()
        {
            // Holds the label of the object currently being written, so a WizardException message
            // can name it. For example, a failure while writing dimension Foo becomes "Dimension:
            // Foo" plus a newline plus the original message.
            string objectWhichLock = "";

            try
            {
                // With no cube selected, nothing is written and nothing is rebuilt.
                if (SelectedCube != null)
                {
                    List<TabularDimensionObject> dimObjects = SelectedCube.GetWizardDimensionsUsedOnCube();

                    //save also all related dims used on cube.
                    foreach (TabularDimensionObject dimObj in dimObjects)
                    {
                        // The label is set before each write, so after a failure it names the
                        // object whose write threw.
                        objectWhichLock = "Dimension: " + dimObj.BI4Name;
                        FileHelper.SaveWizardDimensionConfigurationFile(Parent.Instance.InstancePath, dimObj, this.CurrentInstanceTargetMode);
                    }

                    //save cube configuration
                    objectWhichLock = "Cube: " + SelectedCube.BI4Name;
                    FileHelper.SaveWizardCubeConfigurationFile(Parent.Instance.InstancePath, SelectedCube as ICubeObject);

                    // The label is blanked before the model rebuild, so a WizardException raised
                    // there keeps its message without a prefix.
                    objectWhichLock = string.Empty;

                    // rebuild DW
                    Parent.DataSource.TabularDatabaseObject.ModelObject.RebuildCubeAndDimensions(SelectedCube, dimObjects);

                    //save dimObjects Scripts
                    foreach (TabularDimensionObject dimObj in dimObjects)
                    {
                        objectWhichLock = "Dimension: " + dimObj.BI4Name;
                        FileHelper.SaveWizardDimensionScripts(Parent.Instance.InstancePath, dimObj, this.CurrentInstanceTargetMode);
                    }

                    //save cube Scripts
                    objectWhichLock = "Cube: " + SelectedCube.BI4Name;
                    FileHelper.SaveWizardCubeScripts(Parent.Instance.InstancePath, SelectedCube as ICubeObject, this.CurrentInstanceTargetMode);

                    // The model is written after the rebuild and all the script files, then the
                    // parent reloads its process execution plan.
                    FileHelper.SaveTabularModel(Parent.Instance.InstancePath, Parent.DataSource.TabularDatabaseObject.ModelObject);

                    Parent.ReloadSelectedProcessExecutionPlan();
                }
            }
            catch (WizardException ex)
            {
                // Unlike the save methods, only WizardException, UnauthorizedAccessException and
                // IOException are caught here. Other exception types propagate unchanged.
                string message = string.IsNullOrWhiteSpace(objectWhichLock) ? ex.Message : (objectWhichLock + Environment.NewLine + ex.Message);
                throw new WizardException(ex.Code, message, ex.InnerException, ex.MethodName);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "ManageTabularCubeViewModel.GenerateCubeScripts");
            }
            catch (IOException ex)
            {
                throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "ManageTabularCubeViewModel.GenerateCubeScripts");
            }
        }

        protected override void ClearCubeScripts()
        {
            // Delegates to a WizardTabularCube built from the instance, the selected cube and the
            // data sources.
            new WizardTabularCube(Parent.Instance, SelectedCube, Parent.DataSource, Parent.WizardDataSources).ClearCubeScripts();
        }

        protected override void RefreshGenerateAll()
        {
            // Where is deferred, so the sequence is evaluated against CubesList each time it is
            // enumerated rather than once here.
            this._notOkStructuredCubes = CubesList != null ? CubesList.Where(c => !c.IsOkStructured()) : null;

            base.RefreshGenerateAll();
        }

        protected override void SetSelectedCubeObject(ICubeObject cubeObj)
        {
            SelectedCube = cubeObj as TabularCubeObject;
        }

        #region Fact Handling
        protected override void DeleteMeasureGroupFinished(object t)
        {
            // The name is captured first because RefreshMeasureGroupsOnCubeCollection sets
            // SelectedMeasureGroup to null, after which BI4Name could no longer be read for the
            // message.
            string measureGroupName = SelectedMeasureGroup.BI4Name;

            RefreshMeasureGroupsOnCubeCollection();

            RefreshCommandButtonsProperties();
            RefreshGenerateAll();

            // Signals the end of the task before the success message is shown.
            OnTaskExecuted(false);

            OnShowInfo(true, "Fact deleted", "Fact " + measureGroupName + " with related scripts has been successfully deleted!");
        }

        protected override void DeleteMeasureGroup(object measureGroup)
        {
            // The as cast yields null for any object that is not a TabularMeasureGroupObject.
            TabularMeasureGroupObject measureGroupObj = measureGroup as TabularMeasureGroupObject;

            if (SelectedCube != null)
            {
                // remove measure group from cube - remove measure group scripts
                List<string> dimNames = SelectedCube.RemoveMeasureGroupObject(measureGroupObj);

                //REMOVE Fact scripts
                FileHelper.DeleteWizardMeasureGroupScripts(Parent.Instance.InstancePath, SelectedCube.GenerateNamedObjectId(), measureGroupObj.GenerateNamedObjectId());

                //check for related dims - if dimension was created by this wizard - REMOVE dimension scripts or REMOVE relationships
                foreach (string dimName in dimNames)
                {
                    // Dimensions are matched by BI4Name, and the first match wins. A name with no
                    // match falls through to the script-only branch below.
                    TabularDimensionObject dimObject = Parent.DataSource.TabularDatabaseObject.DimensionObjects.FirstOrDefault(x => x.BI4Name == dimName);

                    //REMOVE Dim
                    if (dimObject != null && (dimObject.CustomizationType == CustObjType.BI4DimFromField || dimObject.CustomizationType == CustObjType.BI4DimFromOtherColumn || dimObject.CustomizationType == CustObjType.BI4DimFromOptionField || dimObject.CustomizationType == CustObjType.BI4DimFromMultipleTables))
                        DeleteDimension(dimObject);
                    //REMOVE Dim scripts (and configuration for parametric SCD)
                    else
                        DeleteDimensionScriptsAndConfig(TabularUtils.DimensionNamedObjectId(dimName));
                }

                // The cube configuration is saved again after the dimension changes, so the
                // written files no longer reference the removed fact.
                SaveCubeAndRelatedDimsConfiguration(SelectedCube);
            }
        }

        protected override void SetSelectedMeasureGroup(IMeasureGroupObject measureGroupObj)
        {
            SelectedMeasureGroup = measureGroupObj as TabularMeasureGroupObject;
        }
        #endregion

        protected override void ReloadMeasureGroupsFromCube()
        {
            // With no cube the source becomes null, and View.Refresh is skipped because there is
            // no view to refresh.
            this.CubeMeasureGroups.Source = SelectedCube != null ? SelectedCube.MeasureGroupObjects : null;

            if (this.CubeMeasureGroups.Source != null)
                this.CubeMeasureGroups.View.Refresh();
        }
        #endregion

        private void RefreshMeasureGroupsOnCubeCollection()
        {
            // Reloads the cube's measure groups first, then clears the fact selection, which also
            // raises IsFactEditable.
            ReloadMeasureGroupsFromCube();

            SelectedMeasureGroup = null;
        }

        /// <summary>
        /// Uses the same exception mapping as SaveCubeAndRelatedDimsConfiguration, tagged with this
        /// method's name.
        /// </summary>
        private void SaveDimensionConfiguration(TabularDimensionObject tabularDim)
        {
            try
            {
                FileHelper.SaveWizardDimensionConfigurationFile(Parent.Instance.InstancePath, tabularDim, this.CurrentInstanceTargetMode);
            }
            catch (WizardException ex)
            {
                throw new WizardException(ex.Code, ex.Message4BI(), ex.InnerException, "ManageTabularCubeViewModel.SaveDimensionConfiguration");
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "ManageTabularCubeViewModel.SaveDimensionConfiguration");
            }
            catch (IOException ex)
            {
                throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "ManageTabularCubeViewModel.SaveDimensionConfiguration");
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W14", ex.Message4BI(), ex.InnerException, "ManageTabularCubeViewModel.SaveDimensionConfiguration");
            }
        }

        private void DeleteDimension(TabularDimensionObject dimObject)
        {
            // Files are deleted only when RemoveDimensionObject reports a removal, and the
            // dimension's own generated id is used for them.
            if (dimObject != null && Parent.DataSource.TabularDatabaseObject.RemoveDimensionObject(dimObject))
                DeleteDimensionScriptsAndConfig(dimObject.GenerateNamedObjectId());
        }

        /// <summary>
        /// Deletes the scripts and then the configuration file. A WizardException thrown by
        /// ClearDimensionScripts is not caught here and passes through unchanged.
        /// </summary>
        private void DeleteDimensionScriptsAndConfig(string dimId)
        {
            try
            {
                //DELETE dim scripts, parametric dimension configuration and EmptyRow
                ClearDimensionScripts(dimId);

                //Delete dimension config
                FileHelper.DeleteWizardDimensionConfigurationFile(Parent.Instance.InstancePath, dimId, this.CurrentInstanceTargetMode);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "ManageTabularCubeViewModel.DeleteDimensionScriptsAndConfig");
            }
            catch (IOException ex)
            {
                throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "ManageTabularCubeViewModel.DeleteDimensionScriptsAndConfig");
            }
        }

        private void ClearDimensionScripts(string dimId)
        {
            try
            {
                // Only access and I/O errors are rewrapped. Other exceptions propagate as thrown.
                FileHelper.DeleteWizardDimensionScripts(Parent.Instance.InstancePath, dimId, this.CurrentInstanceTargetMode);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, "ManageTabularCubeViewModel.ClearDimensionScripts");
            }
            catch (IOException ex)
            {
                throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, "ManageTabularCubeViewModel.ClearDimensionScripts");
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
        }

        public override void Reset()
        {
            // Resetting goes through the setter, so the Parent slot is cleared, the measure group
            // source is set to null and the buttons are refreshed.
            this.SelectedCube = null;
        }
    }
}
