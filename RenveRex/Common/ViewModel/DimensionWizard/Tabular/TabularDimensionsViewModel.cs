/*
 * Backs the tabular dimension step of the wizard. It lists the manageable dimensions and
 * calculation groups found on the data source's tabular database object, and it creates and edits
 * them through modal dialogs. It also deletes them, saves their configuration files and generates
 * their scripts. Most work goes through the shared Parent wizard host and its DataSource and
 * Instance, while DimensionsList, DimCalcGroupObjects and the current selection hold the screen's
 * state. Longer operations are queued on a TaskRunner stored in Tasking, whose finished or
 * exception callback ends the task and updates the info panel.
 */
using RenveRex.Common.View.DimensionWizard;
using RenveRex.Common.ViewModel.DimensionWizard.Core;
using RenveRex.Data;
using RenveRex.Mef;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.RoboticTests;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using Microsoft.AnalysisServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace RenveRex.Common.ViewModel.DimensionWizard.Tabular
{
    [ViewExport(typeof(TabularDimensionsViewModel))]
    public partial class TabularDimensionsViewModel : DimensionsViewModelCore, ITabularDimensionWizardViewModel
    {
        /// <summary>
        /// Hides the base member with a tabular-typed view. It yields null when there is no Parent,
        /// when Parent manages no dimension, or when the managed object is not a
        /// TabularDimensionObject, because the `as` cast gives null. The `SelectedDimension !=
        /// null` checks below therefore cover all three cases.
        /// </summary>
        public new TabularDimensionObject SelectedDimension
        {
            get { return Parent != null && Parent.DimensionObjectManaging != null ? Parent.DimensionObjectManaging as TabularDimensionObject : null; }
        }

        private TabularDimCalcGroupObject _selectedDimCalcGroupObject;
        /// <summary>
        /// The setter raises the change notification on every assignment, even when the same object
        /// is assigned again.
        /// </summary>
        public TabularDimCalcGroupObject SelectedDimCalcGroupObject
        {
            get { return _selectedDimCalcGroupObject; }
            set
            {
                _selectedDimCalcGroupObject = value;
                OnPropertyChanged(nameof(SelectedDimCalcGroupObject));
            }
        }
        /// <summary>
        /// Builds a new sequence of every TmslScriptCommandType value on each read, for use as a
        /// list of choices.
        /// </summary>
        public IEnumerable<TmslScriptCommandType> AvailableTmslCommandTypes
        {
            get { return Enum.GetValues(typeof(TmslScriptCommandType)).Cast<TmslScriptCommandType>(); }
        }

        #region Overrides
        /// <summary>
        /// Only dimensions from a table can be edited; other customization types stay read-only in
        /// this screen.
        /// </summary>
        public override bool CanEditDimension { get { return IsDimensionSelected && SelectedDimension.CustomizationType == CustObjType.BI4DimFromTable; } }
        /// <summary>
        /// Hierarchy editing needs a valid name as well as a dimension from a table.
        /// </summary>
        public override bool CanEditHierarchies { get { return IsDimensionNameValid && SelectedDimension.CustomizationType == CustObjType.BI4DimFromTable; } }
        #endregion

        #region Properties

        /// <summary>
        /// Filled by MEF composition through the Import attribute. OnExecContentCalcGroup and both
        /// of its callbacks call it without a null check.
        /// </summary>
        [Import(typeof(IUpdateDimCalcGroupsService))]
        private IUpdateDimCalcGroupsService UpdateDimCalcGroupsService { get; set; }

        /// <summary>
        /// OnSelected clears and refills this same instance rather than replacing it. Create and
        /// delete calls add to it and remove from it.
        /// </summary>
        public ObservableCollection<TabularDimCalcGroupObject> DimCalcGroupObjects { get; set; } = new ObservableCollection<TabularDimCalcGroupObject>();

        #endregion

        #region Command instances
        /// <summary>
        /// Each command field stays null until its property is first read. It is then created once
        /// and reused.
        /// </summary>
        private DelegateCommand<TabularDimCalcGroupObject> _editCalcGroupCommand = null;
        private DelegateCommand<TabularDimCalcGroupObject> _saveCalcGroupCommand = null;
        private DelegateCommand<TabularDimCalcGroupObject> _deleteCalcGroupCommand = null;
        private DelegateCommand<TabularDimCalcGroupObject> _execContentCalcGroupCommand = null;
        private DelegateCommand _generateAllCalcGroupsCommand = null;
        #endregion

        #region Ctor

        public TabularDimensionsViewModel()
        {
        }

        #endregion

        #region Commands for calc groups
        /// <summary>
        /// Each command is created lazily on first read, and later reads return the same instance.
        /// </summary>
        public DelegateCommand<TabularDimCalcGroupObject> EditCalcGroupCommand
        {
            get
            {
                if (_editCalcGroupCommand == null) _editCalcGroupCommand = new DelegateCommand<TabularDimCalcGroupObject>(OnEditCalcGroup);
                return _editCalcGroupCommand;
            }
        }

        public DelegateCommand<TabularDimCalcGroupObject> SaveCalcGroupCommand
        {
            get
            {
                if (_saveCalcGroupCommand == null) _saveCalcGroupCommand = new DelegateCommand<TabularDimCalcGroupObject>(OnSaveCalcGroup);
                return _saveCalcGroupCommand;
            }
        }

        public DelegateCommand<TabularDimCalcGroupObject> DeleteCalcGroupCommand
        {
            get
            {
                if (_deleteCalcGroupCommand == null) _deleteCalcGroupCommand = new DelegateCommand<TabularDimCalcGroupObject>(OnDeleteCalcGroup);
                return _deleteCalcGroupCommand;
            }
        }

        public DelegateCommand<TabularDimCalcGroupObject> ExecContentCalcGroupCommand
        {
            get
            {
                if (_execContentCalcGroupCommand == null) _execContentCalcGroupCommand = new DelegateCommand<TabularDimCalcGroupObject>(OnExecContentCalcGroup);
                return _execContentCalcGroupCommand;
            }
        }

        public DelegateCommand GenerateAllCalcGroupsCommand
        {
            get
            {
                if (_generateAllCalcGroupsCommand == null) _generateAllCalcGroupsCommand = new DelegateCommand(OnGenerateAllDimCalcGroups);
                return _generateAllCalcGroupsCommand;
            }
        }



        #endregion

        #region Methods

        /// <summary>
        /// Opens a modal dialog owned by the main window, passing the tabular database object, the
        /// target mode and the available languages. Only a `true` result adds the new dimension. A
        /// cancel or a close (false or null) changes nothing.
        /// </summary>
        public override void CreateNewDimension()
        {
            AddNewDimensionWindow addNewDimension = new AddNewDimensionWindow(Parent.DataSource.TabularDatabaseObject, Parent.Instance.InstanceTargetMode, Parent.DataSource.AvailableLanguages, Parent.App.MainWindow);

            bool? dialogResult = addNewDimension.ShowDialog();
            if (dialogResult == true)
            {
                TabularDimensionObject newDimensionObject = addNewDimension.ViewModel.NewDimensionObjectCore as TabularDimensionObject;

                CustomizationDimensionItem newDimensionItem = new CustomizationDimensionItem(newDimensionObject);

                // The item is added, the view over the list is refreshed, and only then is it
                // selected, so the selection refers to an item already in the view.
                DimensionsList.Add(newDimensionItem);
                RefreshDimensionsCollectionSource();
                SelectedDimensionItem = newDimensionItem;
            }
        }

        /// <summary>
        /// Clears the info area first. Nothing happens when no dimension is selected or when the
        /// user answers No. Otherwise a task is started, the info column and panel are shown, and
        /// DeleteDimension is queued with DeleteDimensionFinished and
        /// DimensionsViewModelCommandsException as its callbacks.
        /// </summary>
        protected override void OnDeleteDimensionCommand()
        {
            OnShowInfo(false, "", "");

            if (SelectedDimension != null)
            {
                if (WindowMessage.ShowTaskWarning("Do you really want to delete this dimension?", null, "", false, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    OnTaskStarted(false);
                    OnShowInfo(true, "Deleting ...", "Deleting " + SelectedDimension.BI4Name + " dimension with related scripts.");

                    Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
                    Parent.InfoPanel.Visibility = Visibility.Visible;
                    Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

                    // A new TaskRunner replaces Tasking on every delete, so only the latest run's
                    // callbacks are wired.
                    Tasking = new TaskRunner(null, DeleteDimensionFinished, null, DimensionsViewModelCommandsException);
                    Tasking.AddQueue(DeleteDimension);
                    Tasking.Run(true);
                }
            }
        }

        /// <summary>
        /// Removes the dimension from the model together with its related selected cube dimensions,
        /// then clears its scripts, then deletes its configuration file. Each step finds the
        /// dimension by the id from GenerateNamedObjectId. A WizardException is rethrown with its
        /// code and this method's name. Access-denied errors become ERROR_W12 and I/O errors become
        /// ERROR_W13. Any other exception passes through unchanged to the runner's exception
        /// callback.
        /// </summary>
        void DeleteDimension()
        {
            try
            {
                Parent.DataSource.TabularDatabaseObject.RemoveDimensionObjectAndRelatedSelectedCubeDimensions(SelectedDimension);
                ClearDimensionScripts(SelectedDimension.GenerateNamedObjectId());
                FileHelper.DeleteWizardDimensionConfigurationFile(Parent.Instance.InstancePath, SelectedDimension.GenerateNamedObjectId(), Instance.InstanceTargetMode);
            }
            catch (WizardException wEx)
            {
                throw new WizardException(wEx.Code, wEx.Message, wEx.InnerException, "TabularDimensionsViewModel.DeleteDimension");
            }
            catch (System.UnauthorizedAccessException uaEx)
            {
                throw new WizardException("ERROR_W12", uaEx.Message4BI(), uaEx.InnerException, "TabularDimensionsViewModel.DeleteDimension");
            }
            catch (System.IO.IOException ioEx)
            {
                throw new WizardException("ERROR_W13", ioEx.Message4BI(), ioEx.InnerException, "TabularDimensionsViewModel.DeleteDimension");
            }
        }

        /// <summary>
        /// Silently does nothing when no dimension is selected.
        /// </summary>
        protected override void SaveDimensionConfiguration()
        {
            if (SelectedDimension != null)
                SaveDimensionConfiguration(SelectedDimension);
        }

        /// <summary>
        /// Writes the dimension's wizard configuration file for the current target mode. Errors are
        /// mapped like those in DeleteDimension, except that any other exception is also wrapped,
        /// as ERROR_W15.
        /// </summary>
        void SaveDimensionConfiguration(TabularDimensionObject tabularDim)
        {
            try
            {
                FileHelper.SaveWizardDimensionConfigurationFile(Parent.Instance.InstancePath, tabularDim, CurrentInstanceTargetMode);
            }
            catch (WizardException wEx)
            {
                throw new WizardException(wEx.Code, wEx.Message4BI(), wEx.InnerException, "TabularDimensionsViewModel.SaveDimensionConfiguration");
            }
            catch (System.UnauthorizedAccessException uaEx)
            {
                throw new WizardException("ERROR_W12", (uaEx.Message4BI()), uaEx.InnerException, "TabularDimensionsViewModel.SaveDimensionConfiguration");
            }
            catch (System.IO.IOException ioEx)
            {
                throw new WizardException("ERROR_W13", ioEx.Message4BI(), ioEx.InnerException, "TabularDimensionsViewModel.SaveDimensionConfiguration");
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W15", ex.Message4BI(), ex.InnerException, "TabularDimensionsViewModel.SaveDimensionConfiguration");
            }
        }


        /// <summary>
        /// Does nothing when no dimension is selected. The model's dimension is rebuilt first, so
        /// the model file saved afterwards reflects the current dimension. Then the configuration,
        /// the dimension scripts and the tabular model are saved in that order, and finally the
        /// parent reloads the selected process execution plan.
        /// </summary>
        protected override void GenerateDimensionScripts()
        {
            if (SelectedDimension != null)
            {
                try
                {
                    //re-build TOM object
                    Parent.DataSource.TabularDatabaseObject.ModelObject.RebuildDimension(SelectedDimension);

                    // Calls the parameterless overload, which reads SelectedDimension from Parent
                    // again.
                    SaveDimensionConfiguration();

                    FileHelper.SaveWizardDimensionScripts(Parent.Instance.InstancePath, SelectedDimension, CurrentInstanceTargetMode);

                    FileHelper.SaveTabularModel(Parent.Instance.InstancePath, Parent.DataSource.TabularDatabaseObject.ModelObject);

                    Parent.ReloadSelectedProcessExecutionPlan();
                }
                catch (WizardException wEx)
                {
                    // Unlike the other handlers, this one keeps the original exception's
                    // MethodName instead of replacing it with this method's name.
                    throw new WizardException(wEx.Code, wEx.Message, wEx.InnerException, wEx.MethodName);
                }
                catch (System.UnauthorizedAccessException uaEx)
                {
                    throw new WizardException("ERROR_W12", uaEx.Message4BI(), uaEx.InnerException, "TabularDimensionsViewModel.GenerateDimensionScripts");
                }
                catch (System.IO.IOException ioEx)
                {
                    throw new WizardException("ERROR_W13", ioEx.Message4BI(), ioEx.InnerException, "TabularDimensionsViewModel.GenerateDimensionScripts");
                }
                catch (Exception ex)
                {
                    // Any exception not caught above becomes ERROR_W32, carrying the plain Message
                    // rather than Message4BI.
                    throw new WizardException("ERROR_W32", ex.Message, ex.InnerException, "TabularDimensionsViewModel.GenerateDimensionScripts");
                }
            }
        }

        /// <summary>
        /// Clears the list before the data source check. With no Parent, no DataSource or no
        /// tabular database object, the list ends empty, and the view is still refreshed.
        /// </summary>
        protected override void ReloadDimensionsFromDataSource()
        {
            DimensionsList.Clear();

            if (Parent != null && Parent.DataSource != null && Parent.DataSource.TabularDatabaseObject != null)
            {
                IEnumerable<IDimensionObject> availableDimensions = Parent.DataSource.TabularDatabaseObject.GetManageableDimensions();

                // The foreach casts each element to TabularDimensionObject, so an element of any
                // other type raises InvalidCastException.
                foreach (TabularDimensionObject d in availableDimensions)
                {
                    // Deduplicates by BI4Name, keeping the first one. For dimensions named A, B,
                    // A, the list ends as A, B.
                    if (!DimensionsList.Select(x => x.DimensionObject.BI4Name).Contains(d.BI4Name))
                        DimensionsList.Add(new CustomizationDimensionItem(d));
                }
            }
            RefreshDimensionsCollectionSource();
        }

        /// <summary>
        /// Passes the dimension objects of the items flagged UpdateNow to UpdateDimensionsService,
        /// with null as the second argument. When no item is flagged, an empty list is still
        /// passed. The method returns early only when DimensionsList itself is null.
        /// </summary>
        protected override void CollectSelectedDimensions()
        {
            List<IDimensionObject> updateDims = DimensionsList != null ? DimensionsList.Where(x => x.UpdateNow).Select(d => d.DimensionObject as IDimensionObject).ToList() : null;

            if (updateDims == null)
                return;

            UpdateDimensionsService.AddObjectsToUpdate(updateDims, null);
        }

        /// <summary>
        /// Opens the calculation group dialog for a new group. The group is added and selected only
        /// when the dialog returns true and the dialog view model's AddDimCalcGroup also returns
        /// true.
        /// </summary>
        internal void CreateNewCalculationGroup()
        {
            AddNewDimensionCalculationGroupWindow addNewDimension = new AddNewDimensionCalculationGroupWindow(Parent.Instance.InstanceTargetMode, Parent.DataSource.TabularDatabaseObject,
                Parent.DataSource.AvailableLanguages, Parent.App.MainWindow);

            bool? dialogResult = addNewDimension.ShowDialog();
            if (dialogResult == true)
            {
                if (addNewDimension.ViewModel.AddDimCalcGroup())
                {
                    TabularDimCalcGroupObject newDimensionObject = addNewDimension.ViewModel.CalcGroupObject;

                    DimCalcGroupObjects.Add(newDimensionObject);
                    SelectedDimCalcGroupObject = newDimensionObject;

                    // A property change for the whole collection is raised in addition to the
                    // collection's own change notification.
                    OnPropertyChanged(nameof(DimCalcGroupObjects));
                }
            }
        }


        #region Calc groups
        /// <summary>
        /// Reopens the calculation group dialog on an existing object. On OK, the passed object is
        /// rebuilt in place from the dialog's TMSL command. A failure is shown in an error box and
        /// is not rethrown.
        /// </summary>
        void OnEditCalcGroup(TabularDimCalcGroupObject tabularDimCalcGroupObject)
        {
            AddNewDimensionCalculationGroupWindow addNewDimension = new AddNewDimensionCalculationGroupWindow(Parent.Instance.InstanceTargetMode, Parent.DataSource.TabularDatabaseObject,
                Parent.DataSource.AvailableLanguages, tabularDimCalcGroupObject, Parent.App.MainWindow);

            bool? dialogResult = addNewDimension.ShowDialog();
            if (dialogResult == true)
            {
                TabularDimCalcGroupObject newDimensionObject = addNewDimension.ViewModel.CalcGroupObject;

                try
                {
                    tabularDimCalcGroupObject.CreateFromTmslCommandScript(addNewDimension.ViewModel.TmslCommand);
                }
                catch(Exception ex)
                {
                    WindowMessage.ShowError("Cannot save edited object. " + ex.Message, false, MessageBoxButton.OK);
                }
            }
        }

        /// <summary>
        /// Writes the group's wizard configuration file directly in the command handler, not
        /// through a TaskRunner. Errors are mapped to ERROR_W12, ERROR_W13 or ERROR_W15 and
        /// rethrown to the caller.
        /// </summary>
        void OnSaveCalcGroup(TabularDimCalcGroupObject tabularDimCalcGroupObject)
        {
            try
            {
                FileHelper.SaveWizardDimensionCalcGroupConfigurationFile(Parent.Instance.InstancePath, tabularDimCalcGroupObject);
            }
            catch (WizardException wEx)
            {
                throw new WizardException(wEx.Code, wEx.Message4BI(), wEx.InnerException, "TabularDimensionsViewModel.OnSaveCalcGroup");
            }
            catch (System.UnauthorizedAccessException uaEx)
            {
                throw new WizardException("ERROR_W12", uaEx.Message4BI(), uaEx.InnerException, "TabularDimensionsViewModel.OnSaveCalcGroup");
            }
            catch (System.IO.IOException ioEx)
            {
                throw new WizardException("ERROR_W13", ioEx.Message4BI(), ioEx.InnerException, "TabularDimensionsViewModel.OnSaveCalcGroup");
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W15", ex.Message4BI(), ex.InnerException, "TabularDimensionsViewModel.OnSaveCalcGroup");
            }
        }

        /// <summary>
        /// Removes the group from the model, deletes its configuration file, and then removes it
        /// from the list if it is there. The selection moves to the last remaining group, or to
        /// null when the list becomes empty. For example, deleting Y from X, Y, Z selects Z.
        /// </summary>
        void OnDeleteCalcGroup(TabularDimCalcGroupObject tabularDimCalcGroupObject)
        {
            try
            {
                Parent.DataSource.TabularDatabaseObject.RemoveDimensionCalcGroupObject(tabularDimCalcGroupObject);
                FileHelper.DeleteWizardDimensionCalcGroupConfigurationFile(Parent.Instance.InstancePath, tabularDimCalcGroupObject);

                if (DimCalcGroupObjects.Contains(tabularDimCalcGroupObject))
                {
                    DimCalcGroupObjects.Remove(tabularDimCalcGroupObject);
                    SelectedDimCalcGroupObject = DimCalcGroupObjects.LastOrDefault();
                    OnPropertyChanged(nameof(DimCalcGroupObjects));
                }
            }
            catch (WizardException wEx)
            {
                throw new WizardException(wEx.Code, wEx.Message, wEx.InnerException, "TabularDimensionsViewModel.OnDeleteCalcGroup");
            }
            catch (System.UnauthorizedAccessException uaEx)
            {
                throw new WizardException("ERROR_W12", uaEx.Message4BI(), uaEx.InnerException, "TabularDimensionsViewModel.OnDeleteCalcGroup");
            }
            catch (System.IO.IOException ioEx)
            {
                throw new WizardException("ERROR_W13", ioEx.Message4BI(), ioEx.InnerException, "TabularDimensionsViewModel.OnDeleteCalcGroup");
            }
        }

        /// <summary>
        /// Runs the calculation group's TMSL command on Analysis Services.
        /// </summary>
        void OnExecContentCalcGroup(TabularDimCalcGroupObject tabularDimCalcGroupObject)
        {
            // The command parameter may be null, and then nothing is started.
            if (tabularDimCalcGroupObject == null)
                return;

            OnTaskStarted(false);
            OnShowInfo(true, "Updating dimension calculation group ...", "The calculation group is being sent to Analysis Services.");
            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

            // The update queue is cleared before adding, so only this group is sent. Both
            // callbacks clear it again, so a run that finishes or fails leaves nothing queued for
            // the next one.
            UpdateDimCalcGroupsService.ClearObjectsToUpdate();
            UpdateDimCalcGroupsService.AddDimCalcGroupToUpdate(tabularDimCalcGroupObject);
            Tasking = new TaskRunner(null, ExecContentCalcGroupFinished, null, ExecContentCalcGroupException);
            // Queues the service's own update method, which reports its result through
            // ExecContentCalcGroupFinished or ExecContentCalcGroupException.
            Tasking.AddQueue(UpdateDimCalcGroupsService.ExecuteUpdateNow);
            Tasking.Run(true);
        }

        /// <summary>
        /// Logs the success entry, ends the task and shows the success message before the update
        /// queue is emptied.
        /// </summary>
        void ExecContentCalcGroupFinished(object t)
        {
            LoggerService.LogInfo("INFO_WIZ_53", true);
            OnTaskExecuted(false);
            string message = "Dimension calculation group has been successfully updated.";
            OnShowInfo(true, "Update finished", message);

            UpdateDimCalcGroupsService.ClearObjectsToUpdate();
        }

        /// <summary>
        /// Ends the task, hides the info area and shows the error through the logger service.
        /// </summary>
        void ExecContentCalcGroupException(object ex)
        {
            OnTaskExecuted(false);
            OnShowInfo(false, "", "");
            LoggerService.ShowError(ex);

            UpdateDimCalcGroupsService.ClearObjectsToUpdate();
        }

        /// <summary>
        /// Prepares the UI in the same way as the other long-running commands, then queues
        /// generation of the scripts for every calculation group. Its inline exception handler ends
        /// the task, hides the info area and shows the error.
        /// </summary>
        void OnGenerateAllDimCalcGroups()
        {
            OnTaskStarted(false);
            OnShowInfo(true, "Generating dimension calculation groups ...", "New scripts are being generated for all dimension calculation groups.");

            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

            Tasking = new TaskRunner(null, GenerateAllDimensionCalculationGroupsFinished, null, ex =>
            {
                OnTaskExecuted(false);
                OnShowInfo(false, "", "");
                LoggerService.ShowError(ex);
            });

            Tasking.AddQueue(() =>
            {
                GenerateAllDimensionCalculationGroups();
            });

            Tasking.Run(true);
        }

        void GenerateAllDimensionCalculationGroups()
        {
            // Delegates all the generation to the wizard data sources. DimCalcGroupObjects is not
            // reloaded here.
            Parent.WizardDataSources.GenerateAllDimCalcGroupsScripts();
        }

        /// <summary>
        /// Besides ending the task and showing the result, this adds a completion entry to the
        /// robotic tests log under the instance name.
        /// </summary>
        void GenerateAllDimensionCalculationGroupsFinished(object t)
        {           
            OnTaskExecuted(false);
            OnShowInfo(true, "Generate all finished", "All dimension calculation groups configurations have been saved to the Wizard folder! Analysis model has been successfully generated!");

            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TabularGenerate, LogTypeEnum.GenerateAllScript, "Generate All Calc Group Script Completed");
        }

        /// <summary>
        /// Rebuilds DimCalcGroupObjects from the tabular database object each time the step is
        /// selected. The list is cleared first, so with no data source it ends empty.
        /// </summary>
        public override void OnSelected()
        {
            DimCalcGroupObjects.Clear();

            if (Parent != null && Parent.DataSource != null && Parent.DataSource.TabularDatabaseObject != null)
            {
                // Only calculation groups of customization type BI4DimFromCalculationGroup are listed,
                // and a repeated BI4Name keeps only the first occurrence.
                foreach (TabularDimCalcGroupObject dimCalcGroup in Parent.DataSource.TabularDatabaseObject.DimCalcGroups.Where(x => x.CustomizationType == CustObjType.BI4DimFromCalculationGroup))
                {
                    if (!DimCalcGroupObjects.Any(x => x.BI4Name == dimCalcGroup.BI4Name))
                        DimCalcGroupObjects.Add(dimCalcGroup);
                }
            }
            // The base handling runs only after the calculation group list is filled.
            base.OnSelected();
        }




        #endregion

        #endregion

        #region IViewModel interface
                
        /// <summary>
        /// The explicit IViewModel event forwards add and remove to the class's
        /// ChangeSaveStateEvent, so subscribers through either path share one handler list.
        /// </summary>
        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
        {
            add { ChangeSaveStateEvent += value; }
            remove { ChangeSaveStateEvent -= value; }
        }
        #endregion
    }
}
