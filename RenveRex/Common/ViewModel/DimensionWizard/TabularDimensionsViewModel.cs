/*
 * Backs the tabular step of the dimension wizard. It lists the parent data source's tabular
 * dimensions and dimension calculation groups, and lets the user add, edit, delete and save them.
 * It writes their configuration files, scripts and the tabular model to the instance folder.
 * Almost every member reads through Parent (DataSource, Instance, App, CurrentStep), and
 * SelectedDimension is derived from it. Deleting a dimension and generating all calculation groups
 * run on a TaskRunner whose finish and exception callbacks reset the info panel. Access and IO
 * failures are rethrown as WizardException with code ERROR_W12 or ERROR_W13, and some methods add
 * ERROR_W15 for anything else.
 */
using RenveRex.Common.View.DimensionWizard;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Windows;
using DelegateCommand = RenveRex.Utility.DelegateCommand;

namespace RenveRex.Common.ViewModel.DimensionWizard
{
    using System.ComponentModel.Composition;

    [ViewExport(typeof(TabularDimensionsViewModel))]
    public partial class TabularDimensionsViewModel : DimensionsViewModelCore, ITabularDimensionWizardViewModel
    {
        public TabularDimensionObject SelectedDimension
        {
            // Returns the parent's managed dimension only when it is a TabularDimensionObject. A
            // missing parent, no managed object or an object of another type gives null, so
            // callers check for null before use.
            get { return ((Parent != null && Parent.DimensionObjectManaging != null) ? Parent.DimensionObjectManaging as TabularDimensionObject : null); }
        }

        private TabularDimCalcGroupObject _selectedDimCalcGroupObject;
        public TabularDimCalcGroupObject SelectedDimCalcGroupObject
        {
            get { return _selectedDimCalcGroupObject; }
            // The setter raises the change notification on every assignment, even when the same
            // object is assigned again.
            set
            {
                _selectedDimCalcGroupObject = value;
                OnPropertyChanged("SelectedDimCalcGroupObject");
            }
        }

        public IEnumerable<TmslScriptCommandType> AvailableTmslCommandTypes
        {
            // Builds a new sequence of every TmslScriptCommandType value on each read, in the
            // enum's declared order.
            get { return Enum.GetValues(typeof(TmslScriptCommandType)).Cast<TmslScriptCommandType>(); }
        }

        public override bool CanEditDimension
        {
            // Only plain tabular dimensions are editable. TabularDimListTable dimensions, which
            // ReloadDimensionsFromDataSource also loads, return false. The && short circuit keeps
            // SelectedDimension from being read unless IsDimensionSelected is true.
            get { return IsDimensionSelected && SelectedDimension.CustomizationType == CustObjType.DimensionForTabular; }
        }

        public override bool CanEditHierarchies
        {
            // Hierarchy editing is gated on a valid dimension name rather than on the selection
            // check used by CanEditDimension.
            get { return IsDimensionNameValid && SelectedDimension.CustomizationType == CustObjType.DimensionForTabular; }
        }

        /// <summary>
        /// Filled by MEF import. The calculation group completion and failure handlers use it to
        /// clear queued update objects.
        /// </summary>
        [Import(typeof(IUpdateDimCalcGroupsService))]
        private IUpdateDimCalcGroupsService UpdateDimCalcGroupsService { get; set; }

        /// <summary>
        /// Bound by the view. OnSelected refills it, CreateNewCalculationGroup appends to it and
        /// OnDeleteCalcGroup removes from it.
        /// </summary>
        public ObservableCollection<TabularDimCalcGroupObject> DimCalcGroupObjects { get; set; } = new ObservableCollection<TabularDimCalcGroupObject>();

        /// <summary>
        /// Each command is built lazily the first time its property is read and is then cached
        /// here, so bindings always see the same instance.
        /// </summary>
        private DelegateCommand<TabularDimCalcGroupObject> _editCalcGroupCommand = null;
        private DelegateCommand<TabularDimCalcGroupObject> _saveCalcGroupCommand = null;
        private DelegateCommand<TabularDimCalcGroupObject> _deleteCalcGroupCommand = null;
        private DelegateCommand<TabularDimCalcGroupObject> _execContentCalcGroupCommand = null;
        private DelegateCommand _generateAllCalcGroupsCommand = null;

        public TabularDimensionsViewModel() : base()
        {
        }

        protected override void OnDeleteDimensionCommand()
        {
            // Clears any earlier info message first. The panel is emptied even when nothing is
            // selected or the user answers No.
            OnShowInfo(false, "", "");
            if (SelectedDimension != null)
            {
                if (WindowMessage.ShowTaskWarning("Do you really want to delete this dimension?", null, WindowMessageCodes.RemoveDimension, false, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    OnTaskStarted(false);
                    OnShowInfo(true, "Deleting ...", "Deleting " + SelectedDimension.BI4Name + " dimension with related scripts.");
                    Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
                    Parent.InfoPanel.Visibility = Visibility.Visible;
                    Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();
                    // DeleteDimensionFinished runs on success and
                    // DimensionsViewModelCommandsException receives any failure, including the
                    // WizardException that DeleteDimension rethrows.
                    Tasking = new TaskRunner(null, DeleteDimensionFinished, null, DimensionsViewModelCommandsException);
                    Tasking.AddQueue(this.DeleteDimension);
                    Tasking.Run(true);
                }
            }
        }

        public DelegateCommand<TabularDimCalcGroupObject> EditCalcGroupCommand
        {
            get
            {
                return _editCalcGroupCommand
                    ?? (_editCalcGroupCommand = new DelegateCommand<TabularDimCalcGroupObject>(OnEditCalcGroup));
            }
        }

        public DelegateCommand<TabularDimCalcGroupObject> SaveCalcGroupCommand
        {
            get
            {
                return _saveCalcGroupCommand ?? (
                    _saveCalcGroupCommand = new DelegateCommand<TabularDimCalcGroupObject>(OnSaveCalcGroup));
            }
        }

        public DelegateCommand<TabularDimCalcGroupObject> DeleteCalcGroupCommand
        {
            get
            {
                return _deleteCalcGroupCommand ?? (
                    _deleteCalcGroupCommand = new DelegateCommand<TabularDimCalcGroupObject>(OnDeleteCalcGroup));
            }
        }

        public DelegateCommand<TabularDimCalcGroupObject> ExecContentCalcGroupCommand
        {
            get
            {
                return _execContentCalcGroupCommand ?? (
                    _execContentCalcGroupCommand = new DelegateCommand<TabularDimCalcGroupObject>(OnExecContentCalcGroup));
            }
        }

        /// <summary>
        /// Unlike the other commands, this one takes no parameter because it acts on all
        /// calculation groups at once.
        /// </summary>
        public DelegateCommand GenerateAllCalcGroupsCommand
        {
            get
            {
                return _generateAllCalcGroupsCommand ?? (
                    _generateAllCalcGroupsCommand = new DelegateCommand(OnGenerateAllDimCalcGroups));
            }
        }

        public override void CreateNewDimension()
        {
            AddNewDimensionWindow newDim = new AddNewDimensionWindow(Parent.Instance.InstanceTargetMode, Parent.DataSource.TabularDatabaseObject, Parent.DataSource.AvailableLanguages, Parent.App.MainWindow);
            // A dimension is added only when the dialog returns true and AddDimension reports
            // success. Cancelling or a failed add leaves the list unchanged.
            if (newDim.ShowDialog() == true)
            {
                if (newDim.ViewModel.AddDimension())
                {
                    TabularDimensionObject newTabularDim = newDim.ViewModel.NewDimensionObjectCore as TabularDimensionObject;
                    CustomizationDimensionItem item = new CustomizationDimensionItem(newTabularDim);
                    DimensionsList.Add(item);
                    RefreshDimensionsCollectionSource();

                    // Selecting the new item after the refresh makes the editor show the dimension
                    // that was just created.
                    SelectedDimensionItem = item;
                }
            }
        }

        private void DeleteDimension()
        {
            // Runs on the task queue. It removes the dimension and its related selected cube
            // dimensions from the database object, then clears its scripts, then deletes its
            // configuration file, whose name is built from the dimension's GenerateNamedObjectId.
            try
            {
                Parent.DataSource.TabularDatabaseObject.RemoveDimensionObjectAndRelatedSelectedCubeDimensions(SelectedDimension);
                ClearDimensionScripts(SelectedDimension);

                FileHelper.DeleteWizardDimensionConfigurationFile(Parent.Instance.InstancePath, SelectedDimension.GenerateNamedObjectId(), Instance.InstanceTargetMode);
            }
            catch (WizardException wex)
            {
                // Keeps the original code and message but replaces the method name with this
                // method's name.
                throw new WizardException(wex.Code, wex.Message, wex.InnerException, "TabularDimensionsViewModel.DeleteDimension");
            }
            catch (UnauthorizedAccessException uex)
            {
                throw new WizardException("ERROR_W12", uex.Message4BI(), uex.InnerException, "TabularDimensionsViewModel.DeleteDimension");
            }
            catch (IOException ioex)
            {
                throw new WizardException("ERROR_W13", ioex.Message4BI(), ioex.InnerException, "TabularDimensionsViewModel.DeleteDimension");
            }
        }

        protected override void SaveDimensionConfiguration()
        {
            // With no tabular dimension selected, nothing is saved and no error is raised.
            if (SelectedDimension != null)
            {
                SaveDimensionConfiguration(SelectedDimension);
            }
        }

        private void SaveDimensionConfiguration(TabularDimensionObject tabularDim)
        {
            // Writes the dimension's configuration file. The general Exception catch comes last so
            // that access and IO errors still get their specific codes (W12 and W13), and only
            // other errors get ERROR_W15.
            try
            {
                FileHelper.SaveWizardDimensionConfigurationFile(Parent.Instance.InstancePath, tabularDim);
            }
            catch (WizardException wex)
            {
                throw new WizardException(wex.Code, wex.Message4BI(), wex.InnerException, "TabularDimensionsViewModel.SaveDimensionConfiguration");
            }
            catch (UnauthorizedAccessException uex)
            {
                throw new WizardException("ERROR_W12", uex.Message4BI(), uex.InnerException, "TabularDimensionsViewModel.SaveDimensionConfiguration");
            }
            catch (IOException ioex)
            {
                throw new WizardException("ERROR_W13", ioex.Message4BI(), ioex.InnerException, "TabularDimensionsViewModel.SaveDimensionConfiguration");
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W15", ex.Message4BI(), ex.InnerException, "TabularDimensionsViewModel.SaveDimensionConfiguration");
            }
        }

        protected override void GenerateDimensionScripts()
        {
            if (SelectedDimension != null)
            {
                // Steps run in order: rebuild the dimension in the model, check its structure,
                // save its configuration, write its scripts, save the whole tabular model, then
                // reload the execution plan. The structure check comes before any write, so a
                // badly structured dimension leaves no new files.
                try
                {
                    Parent.DataSource.TabularDatabaseObject.ModelObject.RebuildDimension(SelectedDimension);
                    if (!SelectedDimension.IsDimensionOkStructured())
                        throw new WizardException("ERROR_W32", "Dimension is not structured ok. Please check attributes configuration.", null, "TabularDimensionsViewModel.GenerateDimensionScripts");

                    SaveDimensionConfiguration();

                    FileHelper.SaveWizardDimensionScripts(Parent.Instance.InstancePath, SelectedDimension, CurrentInstanceTargetMode);

                    FileHelper.SaveTabularModel(Parent.Instance.InstancePath, Parent.DataSource.TabularDatabaseObject.ModelObject);

                    //pokud byla zmena relevantni pro selectnuty ep, pak se ma obnovit celkovy konfiguracny stav ...
                    Parent.ReloadSelectedProcessExecutionPlan();
                }
                catch (WizardException wex)
                {
                    // Rethrows with the original code, message and method name, so the error still
                    // points to where it began.
                    throw new WizardException(wex.Code, wex.Message, wex.InnerException, wex.MethodName);
                }
                catch (UnauthorizedAccessException uex)
                {
                    throw new WizardException("ERROR_W12", uex.Message4BI(), uex.InnerException, "TabularDimensionsViewModel.GenerateDimensionScripts");
                }
                catch (IOException ioex)
                {
                    throw new WizardException("ERROR_W13", ioex.Message4BI(), ioex.InnerException, "TabularDimensionsViewModel.GenerateDimensionScripts");
                }
            }
        }

        protected override void GenerateAllDimensionScripts()
        {
            // Holds the name of the dimension currently being processed, so a failure message can
            // say which dimension broke.
            string wrongDimension = "";
            if (DimensionsList != null)
            {
                try
                {
                    // Each dimension goes through the same rebuild, check, save and script steps
                    // as in GenerateDimensionScripts. The tabular model is saved only once, after
                    // the loop. If a later dimension fails, earlier ones keep the files already
                    // written for them. A null DimensionsList makes the method do nothing.
                    foreach (TabularDimensionObject tabularDimensionObject in DimensionsList.Select(x => x.DimensionObject))
                    {
                        wrongDimension = tabularDimensionObject.BI4Name;
                        Parent.DataSource.TabularDatabaseObject.ModelObject.RebuildDimension(tabularDimensionObject);
                        if (!tabularDimensionObject.IsDimensionOkStructured())
                            throw new WizardException("ERROR_W32", "Dimension is not structured ok. Please check attributes configuration.", null, "TabularDimensionsViewModel.GenerateAllDimensionScripts");

                        SaveDimensionConfiguration(tabularDimensionObject);

                        FileHelper.SaveWizardDimensionScripts(Parent.Instance.InstancePath, tabularDimensionObject, CurrentInstanceTargetMode);
                    }

                    FileHelper.SaveTabularModel(Parent.Instance.InstancePath, Parent.DataSource.TabularDatabaseObject.ModelObject);

                    //pokud byla zmena relevantni pro selectnuty ep, pak se ma obnovit celkovy konfiguracny stav ...
                    Parent.ReloadSelectedProcessExecutionPlan();
                }
                catch (WizardException wex)
                {
                    // An exception with an empty code falls back to ERROR_W32. For example, if
                    // dimension "Customer" fails its structure check, the message becomes
                    // "Dimension: Customer", a newline, then the original text.
                    string code = (!string.IsNullOrEmpty(wex.Code) ? wex.Code : "ERROR_W32");
                    string message = string.IsNullOrWhiteSpace(wrongDimension) ? wex.Message : "Dimension: " + wrongDimension + Environment.NewLine + wex.Message;
                    throw new WizardException(code, message, wex.InnerException, wex.MethodName);
                }
                catch (UnauthorizedAccessException uex)
                {
                    throw new WizardException("ERROR_W12", uex.Message4BI(), uex.InnerException, "TabularDimensionsViewModel.GenerateAllDimensionScripts");
                }
                catch (IOException ioex)
                {
                    throw new WizardException("ERROR_W13", ioex.Message4BI(), ioex.InnerException, "TabularDimensionsViewModel.GenerateAllDimensionScripts");
                }
            }
        }

        protected override void ReloadDimensionsFromDataSource()
        {
            // The list is cleared first. With no parent, data source or database object it stays
            // empty, but the collection source is still refreshed so the view shows the empty
            // list.
            DimensionsList.Clear();

            if ((Parent != null) && (Parent.DataSource != null) && (Parent.DataSource.TabularDatabaseObject != null))
            {
                // Loads plain tabular and list-table dimensions. When two share a BI4Name, only
                // the first one found is added.
                foreach (TabularDimensionObject tabularDim in Parent.DataSource.TabularDatabaseObject.DimensionObjects.Where(x => x.CustomizationType == CustObjType.DimensionForTabular || x.CustomizationType == CustObjType.TabularDimListTable))
                {
                    if (!DimensionsList.Select(x => x.DimensionObject.BI4Name).Contains(tabularDim.BI4Name))
                        DimensionsList.Add(new CustomizationDimensionItem(tabularDim));
                }
            }
            RefreshDimensionsCollectionSource();
        }

        protected override void CollectSelectedDimensions()
        {
            // Only items flagged UpdateNow are queued. A null list returns early, while a list
            // with no flagged items still calls AddObjectsToUpdate with an empty list.
            List<IDimensionObject> dimObjects = DimensionsList != null ? DimensionsList.Where(x => x.UpdateNow == true).Select(d => d.DimensionObject).ToList<IDimensionObject>() : null;
            if (dimObjects == null)
                return;

            UpdateDimensionsService.AddObjectsToUpdate(dimObjects, null);
        }

        internal void CreateNewCalculationGroup()
        {
            AddNewDimensionCalculationGroupWindow newDimCalculationGroup = new AddNewDimensionCalculationGroupWindow(Parent.Instance.InstanceTargetMode, Parent.DataSource.TabularDatabaseObject, Parent.DataSource.AvailableLanguages, Parent.App.MainWindow);
            // Follows the same pattern as CreateNewDimension. The group is added and selected only
            // when the dialog returns true and AddDimCalcGroup succeeds.
            if (newDimCalculationGroup.ShowDialog() == true)
            {
                if (newDimCalculationGroup.ViewModel.AddDimCalcGroup())
                {
                    TabularDimCalcGroupObject newTabularDimCalcGroupObject = newDimCalculationGroup.ViewModel.CalcGroupObject;
                    DimCalcGroupObjects.Add(newTabularDimCalcGroupObject);

                    SelectedDimCalcGroupObject = newTabularDimCalcGroupObject;

                    // Raises a notification for the collection property itself, on top of the
                    // change the ObservableCollection already reports.
                    OnPropertyChanged("DimCalcGroupObjects");
                }
            }
        }

        private void OnEditCalcGroup(TabularDimCalcGroupObject tabularDimCalcGroupObject)
        {
            // Opens the dialog with the existing group passed in for editing.
            AddNewDimensionCalculationGroupWindow newDimCalculationGroup = new AddNewDimensionCalculationGroupWindow(Parent.Instance.InstanceTargetMode, Parent.DataSource.TabularDatabaseObject, Parent.DataSource.AvailableLanguages, tabularDimCalcGroupObject, Parent.App.MainWindow);
            if (newDimCalculationGroup.ShowDialog() == true)
            {
                TabularDimCalcGroupObject tDimCalcGroupObject = newDimCalculationGroup.ViewModel.CalcGroupObject;
                // Updates the passed group in place from the dialog's TMSL command script. The
                // same object stays in DimCalcGroupObjects, so bindings to it continue to work.
                tabularDimCalcGroupObject.CreateFromTmslCommandScript(newDimCalculationGroup.ViewModel.TmslCommand);
            }
        }

        private void OnSaveCalcGroup(TabularDimCalcGroupObject tabularDimCalcGroupObject)
        {
            try
            {
                // Writes the group's configuration file. Errors are mapped the same way as in
                // SaveDimensionConfiguration, including the ERROR_W15 fallback.
                FileHelper.SaveWizardDimensionCalcGroupConfigurationFile(Parent.Instance.InstancePath, tabularDimCalcGroupObject);
            }
            catch (WizardException wex)
            {
                throw new WizardException(wex.Code, wex.Message4BI(), wex.InnerException, "TabularDimensionsViewModel.OnSaveCalcGroup");
            }
            catch (UnauthorizedAccessException uex)
            {
                throw new WizardException("ERROR_W12", uex.Message4BI(), uex.InnerException, "TabularDimensionsViewModel.OnSaveCalcGroup");
            }
            catch (IOException ioex)
            {
                throw new WizardException("ERROR_W13", ioex.Message4BI(), ioex.InnerException, "TabularDimensionsViewModel.OnSaveCalcGroup");
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W15", ex.Message4BI(), ex.InnerException, "TabularDimensionsViewModel.OnSaveCalcGroup");
            }
        }

        private void OnDeleteCalcGroup(TabularDimCalcGroupObject tabularDimCalcGroupObject)
        {
            try
            {
                // The model entry and the file are removed before the view list. If either step
                // throws, DimCalcGroupObjects and the selection stay as they were.
                Parent.DataSource.TabularDatabaseObject.RemoveDimensionCalcGroupObject(tabularDimCalcGroupObject);
                FileHelper.DeleteWizardDimensionCalcGroupConfigurationFile(Parent.Instance.InstancePath, tabularDimCalcGroupObject);

                if (DimCalcGroupObjects.Contains(tabularDimCalcGroupObject))
                {
                    DimCalcGroupObjects.Remove(tabularDimCalcGroupObject);
                    // Selection moves to the last remaining group, or to null when none are left.
                    SelectedDimCalcGroupObject = DimCalcGroupObjects.LastOrDefault();
                    OnPropertyChanged("DimCalcGroupObjects");
                }
            }
            catch (WizardException wex)
            {
                throw new WizardException(wex.Code, wex.Message, wex.InnerException, "TabularDimensionsViewModel.OnDeleteCalcGroup");
            }
            catch (UnauthorizedAccessException uex)
            {
                throw new WizardException("ERROR_W12", uex.Message4BI(), uex.InnerException, "TabularDimensionsViewModel.OnDeleteCalcGroup");
            }
            catch (IOException ioex)
            {
                throw new WizardException("ERROR_W13", ioex.Message4BI(), ioex.InnerException, "TabularDimensionsViewModel.OnDeleteCalcGroup");
            }
        }

        private void ExecContentCalcGroupFinished(object t)
        {
            // Success callback for a calculation group content run. It logs, ends the task state
            // and shows a success message.
            LoggerService.LogInfo("INFO_WIZ_53", true);
            OnTaskExecuted(false);
            string infoMessage = "Dimension calculation group has been successfully updated.";
            OnShowInfo(true, "Update finished", infoMessage);

            (UpdateDimCalcGroupsService as Model.Interface.Services.IWizardUpdateServiceBase).ClearObjectsToUpdate();
        }

        private void ExecContentCalcGroupException(object ex)
        {
            // Failure callback. It ends the task state, hides the info message and shows the
            // error.
            OnTaskExecuted(false);
            OnShowInfo(false, "", "");

            LoggerService.ShowError(ex);

            (UpdateDimCalcGroupsService as Model.Interface.Services.IWizardUpdateServiceBase).ClearObjectsToUpdate();
        }

        private void OnGenerateAllDimCalcGroups()
        {
            // Sets up the info panel the same way as dimension deletion before starting the
            // background task.
            OnTaskStarted(false);
            OnShowInfo(true, "Generating dimension calculation groups ...", "New scripts are being generated for all dimension calculation groups.");
            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();
            Tasking = new TaskRunner(null, GenerateAllDimensionCalculationGroupsFinished,
            null, (ex) => { OnTaskExecuted(false); OnShowInfo(false, "", ""); LoggerService.ShowError(ex); });
            Tasking.AddQueue(this.GenerateAllDimensionCalculationGroups);
            Tasking.Run(true);
        }

        private void GenerateAllDimensionCalculationGroups()
        {
            // Runs on the task queue. It asks the wizard data sources to generate scripts for
            // every dimension calculation group.
            Parent.WizardDataSources.GenerateAllDimCalcGroupsScripts();
        }

        private void GenerateAllDimensionCalculationGroupsFinished(object t)
        {
            OnTaskExecuted(false);
            // Runs only after GenerateAllDimensionCalculationGroups finishes without throwing.
            OnShowInfo(true, "Generate all finished", "All dimension calculation groups configurations have been saved to the Wizard folder! Analysis model has been successfully generated!");
        }


        public override void OnSelected()
        {
            // Rebuilds the calculation group list each time the step is selected, so groups
            // changed elsewhere appear.
            DimCalcGroupObjects.Clear();

            if ((Parent != null) && (Parent.DataSource != null) && (Parent.DataSource.TabularDatabaseObject != null))
            {
                // Keeps only DimCalcGroupForTabular groups. When two share a BI4Name, only the
                // first one found is added.
                foreach (TabularDimCalcGroupObject dimCalcGroup in Parent.DataSource.TabularDatabaseObject.DimCalcGroups.Where(x => x.CustomizationType == CustObjType.DimCalcGroupForTabular))
                {
                    if (!DimCalcGroupObjects.Any(x => x.BI4Name == dimCalcGroup.BI4Name))
                        DimCalcGroupObjects.Add(dimCalcGroup);
                }
            }

            // The base handler runs last, after the calculation group list has already been
            // refilled.
            base.OnSelected();
        }
    }
}
