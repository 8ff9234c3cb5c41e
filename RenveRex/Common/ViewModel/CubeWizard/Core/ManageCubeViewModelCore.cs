/*
 * Drives the wizard step that manages business areas and their facts: it exposes sorted collection
 * views, computed flags for binding, and commands built on first use. Long-running commands share
 * one pattern: mark the task started, post an info message, show the info column and panel, close
 * the logger info, then build a TaskRunner with a finished and an exception callback, queue the
 * work and run it. Shared state lives on Parent, mainly CubeObjectManaging and
 * MeasureGroupObjectManaging, which the finished callbacks read for their messages, and in the
 * Tasking field, which each such command replaces. Many hooks here are virtual with empty bodies,
 * so on their own they do nothing.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Common.ViewModel.CubeWizard.Core;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Common.View.CubeWizard;
using RenveRex.Mef;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.RoboticTests;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.CustomMessageBox;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.CubeWizard.Core
{
    public partial class ManageCubeViewModelCore : CubeWizardStepViewModelBase, ICubeWizardViewModelCore
    {
        /* Different objects from base definition */
        public CollectionViewSource CubesCollection => _cubesCollection ??
           (_cubesCollection = new CollectionViewSource { SortDescriptions = { new SortDescription("BI4Name", ListSortDirection.Ascending) } });
        /// <summary>
        /// Starts empty in the constructor, so DeleteCubeFinished can query it even before any
        /// reload has filled it.
        /// </summary>
        public List<ICubeObject> CubesList { get; private set; }

        /// <summary>
        /// Built on first access and cached, like CubesCollection, so every binding shares one
        /// view, sorted ascending by BI4Name.
        /// </summary>
        public CollectionViewSource CubeMeasureGroups => _cubeMeasureGroups ??
           (_cubeMeasureGroups = new CollectionViewSource { SortDescriptions = { new SortDescription("BI4Name", ListSortDirection.Ascending) } });

        /// <summary>
        /// Holds the runner of the most recent long-running command; each command replaces it, and
        /// OnCancelUpdateFact reads it to stop a running fact update.
        /// </summary>
        protected TaskRunner Tasking { get; set; }

        /// <summary>
        /// These three strings are combined into every caption and message of the step, e.g.
        /// ViewName becomes "Manage Areas".
        /// </summary>
        public string CubeNomenclature => "area";
        public string CubeNomenclatureCap => "Area";
        public string CubeNomenclatureFull => "Business Area";

        /// <summary>
        /// Null-safe on Parent, so the flag is false before the step is attached to a wizard.
        /// </summary>
        public bool IsCubeSelected => Parent?.CubeObjectManaging != null;
        /// <summary>
        /// The managed cube must implement IWizValidator, because the explicit cast throws
        /// otherwise; the &amp;&amp; stops the cast when no cube is selected.
        /// </summary>
        public bool IsCubeNameValid => IsCubeSelected && ((IWizValidator)Parent.CubeObjectManaging).NameState == CustomizationObjectState.OK;
        /// <summary>
        /// The base answers false and does not check the cube itself; derived types can override
        /// it.
        /// </summary>
        public virtual bool IsCubeValid => false;
        public virtual bool CanDeleteCube => IsCubeSelected;
        /// <summary>
        /// The base reports no custom child elements.
        /// </summary>
        public virtual bool HasCubeCustomChildElements => false;
        public bool IsFactSelected => Parent?.MeasureGroupObjectManaging != null;
        /// <summary>
        /// By default a fact is editable whenever one is selected.
        /// </summary>
        public virtual bool IsFactEditable => IsFactSelected;

        public bool CanGenerateAll
        {
            // Null and empty both count as no errors; if the field holds a deferred query, it is
            // evaluated again on every read.
            get => _notOkStructuredCubes == null || !_notOkStructuredCubes.Any();
        }

        public string NotOkStructuredCubesInfo
        {
            get
            {
                // Returns an empty string when generation is allowed, which also keeps the loop
                // below from running over a null field.
                if (CanGenerateAll)
                    return string.Empty;

                // For cubes named A and B this builds "Areas in error: A, B, ".
                var res = CubeNomenclatureCap + "s in error: ";
                foreach (var d in _notOkStructuredCubes)
                    res += $"{d.BI4Name}, ";

                // Trim drops the trailing space and TrimEnd the comma, giving "Areas in error: A,
                // B".
                res = res.Trim().TrimEnd(',');
                return res;
            }
        }

        /// <summary>
        /// MEF fills this import only when the view model is composed; it has to be set before an
        /// update command runs.
        /// </summary>
        [Import(typeof(IUpdateFactsService))]
        private IUpdateFactsService UpdateFactsService { get; set; }

        /* Class variables */
        private CollectionViewSource _cubesCollection = null;
        private CollectionViewSource _cubeMeasureGroups = null;
        /// <summary>
        /// Read by CanGenerateAll and NotOkStructuredCubesInfo; a null value means no cube is in
        /// error.
        /// </summary>
        protected IEnumerable<ICubeObject> _notOkStructuredCubes = null;
        /// <summary>
        /// Each command field is null until its public property is read for the first time.
        /// </summary>
        private DelegateCommand<object> _saveCubeCommand = null;
        private DelegateCommand<object> _showCubeDisplayFoldersCommand = null;
        private DelegateCommand _generateCubeScriptsCommand = null;
        private DelegateCommand _deleteCubeCommand = null;
        private DelegateCommand _clearScriptsCommand = null;
        private DelegateCommand _generateAllCubesScritpsCommand = null;

        private DelegateCommand _addNewFact = null;
        private DelegateCommand<object> _editFactCommand = null;
        private DelegateCommand<object> _deleteFactCommand = null;
        private DelegateCommand<object> _updateFactCommand = null;
        private DelegateCommand _cancelUpdateFactCommand = null;

        /* Interface requested variables*/
        public string ViewName { get => $"Manage {CubeNomenclatureCap}s"; }
        /// <summary>
        /// Compared with each wizard button's own sequence number in OnEditFactCommand to decide
        /// which steps count as finished.
        /// </summary>
        public int ViewSquenceNumber => 1;

        /* Class methods */
        public ManageCubeViewModelCore()
        {
            // ViewName is computed, so the tab caption is "Manage Areas".
            TabCaption = ViewName;

            // This step hides the wizard's navigation buttons and relies on its own commands
            // instead.
            WizardButtonsVisible = Visibility.Hidden;
            CubesList = new List<ICubeObject>();
        }

        /* Commands */
        public DelegateCommand<object> SaveCubeCommand => _saveCubeCommand ??
            (_saveCubeCommand = new DelegateCommand<object>(OnSaveCubeCommand));
        /// <summary>
        /// Each command property creates its DelegateCommand on first read and returns that cached
        /// instance afterwards.
        /// </summary>
        public DelegateCommand<object> ShowCubeDisplayFoldersCommand => _showCubeDisplayFoldersCommand ??
            (_showCubeDisplayFoldersCommand = new DelegateCommand<object>(OnShowCubeDisplayFoldersCommand));
        public DelegateCommand GenerateCubeScritpsCommand => _generateCubeScriptsCommand ??
            (_generateCubeScriptsCommand = new DelegateCommand(OnGenerateScriptsCommand));
        public DelegateCommand DeleteCubeCommand => _deleteCubeCommand ??
            (_deleteCubeCommand = new DelegateCommand(OnDeleteCubeCommand));
        public DelegateCommand ClearCubeScriptsCommand => _clearScriptsCommand ??
            (_clearScriptsCommand = new DelegateCommand(OnClearScriptsCommand));
        public DelegateCommand GenerateAllCubesScritpsCommand => _generateAllCubesScritpsCommand ??
            (_generateAllCubesScritpsCommand = new DelegateCommand(OnGenerateAllCubesScriptsCommand));

        /* Facts Commands */
        public DelegateCommand AddNewFactCommand => _addNewFact ?? (_addNewFact = new DelegateCommand(OnAddNewFactCommand));
        public DelegateCommand<object> EditFactCommand => _editFactCommand ?? (_editFactCommand = new DelegateCommand<object>(OnEditFactCommand));
        public DelegateCommand<object> DeleteFactCommand => _deleteFactCommand ?? (_deleteFactCommand = new DelegateCommand<object>(OnDeleteFactCommand));
        public DelegateCommand<object> UpdateFactCommand => _updateFactCommand ?? (_updateFactCommand = new DelegateCommand<object>(OnUpdateFactCommand));
        /// <summary>
        /// Private because it is handed only to the progress view built in OnUpdateFactCommand.
        /// </summary>
        private DelegateCommand CancelUpdateFactCommand => _cancelUpdateFactCommand ?? (_cancelUpdateFactCommand = new DelegateCommand(OnCancelUpdateFact));

        /* Events */
        internal virtual void ReloadCubesFromDataSource()
        { }

        /// <summary>
        /// Base hook with no behaviour; derived types supply the add-cube step.
        /// </summary>
        internal virtual void OnAddNewCubeCommand()
        { }

        private void OnSaveCubeCommand(object cubeObj)
        {
            // The command parameter must be an ICubeObject: "as" yields null otherwise, and the
            // message on the next lines reads its name.
            ICubeObject cubeObject = cubeObj as ICubeObject;

            // Marks the task as running before the info panel is shown.
            OnTaskStarted(false);
            OnShowInfo(true, "Saving ...", $"Saving '{cubeObject.BI4Name}' {CubeNomenclature} configuration.");

            // Shows the info column and panel and closes the logger's info pane, so the progress
            // message is the one the user sees.
            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

            // Positions are progress, finished, canceled and exception callbacks, as the
            // fact-update command shows; saving passes no progress and no cancel handler.
            Tasking = new TaskRunner(null,
                SaveCubeFinished,
                null,
                ManageCubeViewModelCommandsException);

            // The queued work receives the cube object passed to the command.
            Tasking.AddQueue(SaveCubeAndRelatedDimsConfiguration, cubeObject);
            Tasking.Run(true);
        }

        private void SaveCubeFinished(object t)
        {
            OnTaskExecuted(false);
            // The message names Parent.CubeObjectManaging, not the object that was passed to the
            // save command.
            OnShowInfo(true, $"{CubeNomenclatureCap} saved", $"{CubeNomenclatureFull} '{Parent.CubeObjectManaging.BI4Name}' has been successfully saved to the Wizard folder!");
        }

        /// <summary>
        /// Empty hook run on the task queue; derived types provide the saving itself.
        /// </summary>
        protected virtual void SaveCubeAndRelatedDimsConfiguration(ICubeObject cubeObj)
        { }

        protected virtual void OnShowCubeDisplayFoldersCommand(object cubeObject)
        {
            // Any parameter that is not an ICubeObject is ignored without a message.
            if (cubeObject != null && cubeObject is ICubeObject)
            {
                // The dialog takes the current target mode and is owned by the main window, so it
                // is modal to the application.
                DisplayFoldersWindow win = new DisplayFoldersWindow(cubeObject as ICubeObject, CurrentInstanceTargetMode, Parent.App.MainWindow);
                win.ShowDialog();
            }
        }

        private void OnGenerateScriptsCommand()
        {
            OnTaskStarted(false);
            // Reads CubeObjectManaging directly, so a cube has to be selected before this command
            // runs.
            OnShowInfo(true, "Generating ...", $"Generating new scripts for the '{Parent.CubeObjectManaging.BI4Name}' {CubeNomenclature}.");

            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

            Tasking = new TaskRunner(null,
                GenerateCubeScriptsFinished,
                null,
                ManageCubeViewModelCommandsException);

            // GenerateCubeScripts is an empty hook here, so the actual script generation depends
            // on an override.
            Tasking.AddQueue(GenerateCubeScripts);
            Tasking.Run(true);
        }

        protected virtual void GenerateCubeScripts()
        { }

        private void GenerateCubeScriptsFinished(object t)
        {
            OnTaskExecuted(false);
            OnShowInfo(true, "Generation finished", $"{CubeNomenclatureCap} '{Parent.CubeObjectManaging.BI4Name}' has been saved to the Wizard folder!\nSQL Scripts have been successfully generated!");
        }

        protected void OnDeleteCubeCommand()
        {
            // Clears any earlier info message before asking for confirmation.
            OnShowInfo(false, "", "");

            if (Parent?.CubeObjectManaging != null)
            {
                // Receives the index of the option the user picked in the dialog; -1 stays in
                // place until the dialog sets it.
                int deleteCubeAndTheDimensionsInUse = -1;
                // The two option labels are passed in the order the switch below expects: index 0
                // for the area alone, index 1 for the area and its dimensions.
                MessageBoxResult dialogResult = CustomMessageBox.Show($"Do you really want to delete this {CubeNomenclatureFull}?",
                    "Warning",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning,
                    new string[] { $"{CubeNomenclatureCap}", $"{CubeNomenclatureCap} and the dimensions it uses" },
                    out deleteCubeAndTheDimensionsInUse);

                // Answering No leaves the task state and panels untouched.
                if (dialogResult == MessageBoxResult.Yes)
                {
                    OnTaskStarted(false);

                    Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
                    Parent.InfoPanel.Visibility = Visibility.Visible;
                    Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

                    Tasking = new TaskRunner(null,
                        DeleteCubeFinished,
                        null,
                        ManageCubeViewModelCommandsException);

                    // The progress message is posted per case, so it describes the delete that was
                    // actually queued.
                    switch (deleteCubeAndTheDimensionsInUse)
                    {
                        case 0:
                            OnShowInfo(true, "Deleting ...", $"Deleting '{Parent.CubeObjectManaging.BI4Name}' {CubeNomenclature} and its related scripts.");
                            // Index 0 removes the area and its scripts only.
                            Tasking.AddQueue(DeleteCube);
                            break;

                        case 1:
                            OnShowInfo(true, "Deleting ...", $"Deleting related scripts for '{Parent.CubeObjectManaging.BI4Name}' {CubeNomenclature} and the dimensions used on it.");
                            // Index 1 also removes the dimensions the area uses.
                            Tasking.AddQueue(DeleteCubeAndDimensionsOnCube);
                            break;
                    }
                    Tasking.Run(true);
                }
            }
        }

        protected void DeleteCube()
        {
            // Checked again because this runs later on the task queue; the data source receives
            // the id built from the managed cube, not the object itself.
            if (Parent.CubeObjectManaging != null)
                Parent.WizardDataSources.DeleteCube(Parent.CubeObjectManaging.GenerateNamedObjectId());
        }

        protected void DeleteCubeAndDimensionsOnCube()
        {
            if (Parent.CubeObjectManaging != null)
                Parent.WizardDataSources.DeleteCubeAndDimensionsOnCube(Parent.CubeObjectManaging.GenerateNamedObjectId());
        }

        private void DeleteCubeFinished(object t)
        {
            // Captured before the managed cube is replaced below, so the final message still names
            // the deleted area.
            string objName = Parent.CubeObjectManaging.BI4Name;

            // CubesList has not been reloaded yet at this point, so this picks the last other entry
            // of the list as it was before the delete. It is null when no other area is listed.
            Parent.CubeObjectManaging = CubesList.LastOrDefault(x => x != Parent.CubeObjectManaging);
            // Measure groups are reloaded for the newly chosen cube; with [A, B, C] and C deleted,
            // B becomes managed.
            ReloadMeasureGroupsFromCube();
            OnPropertyChanged("SelectedCube");

            // The list is reloaded only after a new selection exists, then the generate-all flags
            // are raised again.
            ReloadCubesFromDataSource();
            RefreshGenerateAll();
            OnTaskExecuted(false);
            OnShowInfo(true, $"{CubeNomenclatureCap} deleted", $"{CubeNomenclatureCap} '{objName}' and its related scripts have been successfully deleted!");
        }

        protected virtual void OnClearScriptsCommand()
        {
            OnTaskStarted(false);
            // Like generating scripts, this reads CubeObjectManaging's name and needs a selected
            // cube.
            OnShowInfo(true, "Clearing ...", $"Deleting the scripts of the '{Parent.CubeObjectManaging.BI4Name}' {CubeNomenclature}.");

            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

            Tasking = new TaskRunner(null,
                ClearScriptsFinished,
                null,
                ManageCubeViewModelCommandsException);

            Tasking.AddQueue(ClearCubeScripts);
            Tasking.Run(true);
        }

        /// <summary>
        /// Empty hook executed on the task queue.
        /// </summary>
        protected virtual void ClearCubeScripts()
        { }

        protected void ClearScriptsFinished(object t)
        {
            OnTaskExecuted(false);
            // The message names the cube still managed, which clearing scripts does not change.
            OnShowInfo(true, "Scripts cleared", $"{CubeNomenclatureCap} scripts for '{Parent.CubeObjectManaging.BI4Name}' have been deleted!");
        }

        private void OnGenerateAllCubesScriptsCommand()
        {
            OnTaskStarted(false);
            // Works over all custom areas, so no cube selection is needed.
            OnShowInfo(true, "Generating all ...", $"New scripts are being generated for all custom {CubeNomenclatureFull}s.");

            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

            Tasking = new TaskRunner(null,
                 GenerateAllCubesScriptsFinished,
                 null,
                 ManageCubeViewModelCommandsException);

            Tasking.AddQueue(GenerateAllCubesScripts);
            Tasking.Run(true);
        }

        private void GenerateAllCubesScripts()
        {
            // Delegates the whole batch to the wizard's data sources in one call.
            Parent.WizardDataSources.GenerateAllCubesScripts();
        }

        private void GenerateAllCubesScriptsFinished(object t)
        {
            OnTaskExecuted(false);
            OnShowInfo(true, "Generate all finished", $"All custom {CubeNomenclatureFull}s have been saved to the Wizard folder!" + Environment.NewLine + "SQL Scripts have been successfully generated!");
            // Writes a completion entry to the robotic test log after the user has been told.
            RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.GenerateAllCubesScripts, LogTypeEnum.Info, "Generate All Cubes Scripts Finished");
        }

        internal void ShowCubeTranslations()
        {
            // Without a managed cube the command does nothing.
            if (Parent.CubeObjectManaging != null)
            {
                TranslationsWindow win = new TranslationsWindow(Parent.CubeObjectManaging, Parent.App.MainWindow);
                win.ShowDialog();
            }
        }

        /* base edits */
        protected virtual void SetSelectedCubeObject(ICubeObject cubeObj)
        { }

        /* Columns visibility setting */
        internal void RefreshSelectedCube()
        {
            // Only raises the two validity flags; RefreshCommandButtonsProperties covers the wider
            // set.
            OnPropertyChanged("IsCubeNameValid");
            OnPropertyChanged("IsCubeValid");
        }

        /* Facts methods*/
        private void OnAddNewFactCommand()
        {
            // Null-safe on Parent; without a managed cube no dialog opens.
            if (Parent != null && Parent.CubeObjectManaging != null)
            {
                // The dialog is built for the instance's target mode and for the managed cube.
                AddNewFactWindow win = new AddNewFactWindow(Parent.Instance.InstanceTargetMode, Parent.CubeObjectManaging, Parent.App.MainWindow);
                win.ShowDialog();

                // DialogResult is a nullable bool; only an explicit true continues, so closing the
                // dialog does nothing.
                if (win.DialogResult == true)
                {
                    // The groups are reloaded and the new one selected only when AddFactObject
                    // reports success.
                    if (win.ViewModel.AddFactObject())
                    {
                        ReloadMeasureGroupsFromCube();
                        SetSelectedMeasureGroup(win.ViewModel.NewMeasureGroupObject);
                    }

                    // Button flags and generate-all state are refreshed whenever the dialog was
                    // confirmed, even if adding failed.
                    RefreshCommandButtonsProperties();
                    RefreshGenerateAll();
                }
            }
        }

        private void OnCancelUpdateFact()
        {
            // Tasking is the runner built in OnUpdateFactCommand, whose progress view carries this
            // command; a runner that has already stopped is left alone.
            if (Tasking.IsExecuting)
            {
                Tasking.Cancel();
                LoggerService.LogInfo("INFO_0", true);
            }
        }

        private void OnEditFactCommand(object factObject)
        {
            if (factObject != null)
            {
                // Steps after this one are marked finished, and this one and earlier steps
                // unfinished, before the wizard moves on.
                foreach (WizardButton b in Parent.WizardButtons.Where(x => x.ViewSquenceNumber > this.ViewSquenceNumber))
                    b.IsFinished = true;

                foreach (WizardButton b in Parent.WizardButtons.Where(x => x.ViewSquenceNumber <= this.ViewSquenceNumber))
                    b.IsFinished = false;

                // Only a non-null argument triggers the step change.
                Parent.StepTo(2);
            }
        }

        protected virtual void OnDeleteFactCommand(object factObject)
        {
            OnShowInfo(false, "", "");

            // The check and the message use the managed fact, while the queued delete receives the
            // command argument.
            if (Parent.MeasureGroupObjectManaging != null)
            {
                // show warning
                if (WindowMessage.ShowTaskWarning("Do you really want to delete this fact?", null, "", false, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    OnTaskStarted(false);
                    OnShowInfo(true, "Deleting ...", "Deleting " + Parent.MeasureGroupObjectManaging.BI4Name + " fact and related scripts.");

                    Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
                    Parent.InfoPanel.Visibility = Visibility.Visible;
                    Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

                    // Uses the shared exception handler; DeleteMeasureGroupFinished is an empty
                    // hook here.
                    Tasking = new TaskRunner(null, DeleteMeasureGroupFinished, null, ManageCubeViewModelCommandsException);
                    Tasking.AddQueue(DeleteMeasureGroup, factObject);
                    Tasking.Run(true);
                }
            }
        }

        /// <summary>
        /// Base version does nothing once the delete finishes.
        /// </summary>
        protected virtual void DeleteMeasureGroupFinished(object t)
        { }

        protected virtual void DeleteMeasureGroup(object measureGroup)
        { }

        /// <summary>
        /// Updates the given fact now (stage, warehouse and analysis as the update service is set);
        /// the progress view's cancel button stops it.
        /// </summary>
        private void OnUpdateFactCommand(object factObject)
        {
            IMeasureGroupObject fact = factObject as IMeasureGroupObject;
            if (fact == null)
                return;

            // Set first so UpdateFactFinished can read the fact's name from Parent.
            Parent.MeasureGroupObjectManaging = fact;
            OnTaskStarted(false);
            OnShowInfo(true, "Updating ...", $"Updating fact '{fact.BI4Name}'.");
            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

            // Clearing before adding leaves this fact as the only object queued for the update.
            UpdateFactsService.ClearObjectsToUpdate();
            UpdateFactsService.AddFactToUpdate(fact);
            // The progress view receives the cancel command, and canceled and failed updates get
            // their own callbacks.
            Tasking = new TaskRunner(ProgressHelper.GetMainProgress(CancelUpdateFactCommand), UpdateFactFinished, UpdateFactCanceled, UpdateFactException);
            // The service's ExecuteUpdateNow is the queued work, running on the list prepared just
            // above.
            Tasking.AddQueue(UpdateFactsService.ExecuteUpdateNow);
            Tasking.Run(true);
        }

        private void UpdateFactFinished(object t)
        {
            string factName = Parent.MeasureGroupObjectManaging.BI4Name;

            OnTaskExecuted(false);
            string infoMessage = $"Fact {factName} has been successfully updated!";
            // The row count line appears only when the service recorded a last processed fact; N0
            // prints 1234567 as 1,234,567 where commas group digits.
            if (UpdateFactsService.LastProcessedFact != null)
                infoMessage += Environment.NewLine + $"Total rows updated/inserted: {UpdateFactsService.LastProcessedFact.Item2:N0}";

            OnShowInfo(true, "Fact update finished", infoMessage);
            // Each of the three end callbacks empties the service's list, so the next update
            // starts from nothing.
            UpdateFactsService.ClearObjectsToUpdate();
            RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.UpdateFact, LogTypeEnum.Info, "Update fact finished");
        }

        private void UpdateFactCanceled(object t)
        {
            LoggerService.LogInfo("INFO_WIZ_27", true);
            // Clears the inherited executing flag before the task-executed notice.
            IsExecuting = false;

            OnTaskExecuted(false);
            OnShowInfo(true, "Update Now canceled", "");
            UpdateFactsService.ClearObjectsToUpdate();
        }

        private void UpdateFactException(object exception)
        {
            OnTaskExecuted(false);
            // Hides the progress message before the error is shown.
            OnShowInfo(false, "", "");
            LoggerService.ShowError(exception);
            UpdateFactsService.ClearObjectsToUpdate();
            RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.UpdateFact, LogTypeEnum.Error, "Update fact exception");
        }

        internal void ShowMeasureGroupTranslations()
        {
            if (Parent.MeasureGroupObjectManaging != null)
            {
                // Opens the same translations dialog as for cubes, here for the managed fact.
                TranslationsWindow win = new TranslationsWindow(Parent.MeasureGroupObjectManaging, Parent.App.MainWindow);
                win.ShowDialog();
            }
        }

        /// <summary>
        /// Empty hook; OnAddNewFactCommand calls it to select the fact it just created.
        /// </summary>
        protected virtual void SetSelectedMeasureGroup(IMeasureGroupObject measureGroupObj)
        { }

        /// <summary>
        /// Empty hook; called after adding a fact and after deleting a cube.
        /// </summary>
        protected virtual void ReloadMeasureGroupsFromCube()
        { }

        /* general methods */
        protected void ManageCubeViewModelCommandsException(object exception)
        {
            // Logs first, then resets task and info state, then shows the error to the user.
            LoggerService.LogMessage(exception);
            OnTaskExecuted(false);
            OnShowInfo(false, "", "");
            LoggerService.ShowError(exception);
            // Every failure is recorded under the GenerateAllCubesScripts step, whichever command
            // raised it.
            RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.GenerateAllCubesScripts, LogTypeEnum.Error, "Manage Cube View Model Commands Exception");
        }

        /// <summary>
        /// These properties are computed and have no setters, so bindings re-read them only when
        /// change events like these are raised.
        /// </summary>
        protected virtual void RefreshCommandButtonsProperties()
        {
            OnPropertyChanged("IsCubeSelected");
            OnPropertyChanged("IsCubeNameValid");
            OnPropertyChanged("IsCubeValid");
            OnPropertyChanged("CanDeleteCube");
            OnPropertyChanged("HasCubeCustomChildElements");


            OnPropertyChanged("IsFactSelected");
            OnPropertyChanged("IsFactEditable");
        }

        protected virtual void RefreshGenerateAll()
        {
            // Raises both together, because the info text depends on CanGenerateAll.
            OnPropertyChanged("CanGenerateAll");
            OnPropertyChanged("NotOkStructuredCubesInfo");
        }

        /* IWizardView or IWizardViewModel methods */
        public override void Refresh(string propertyName = "")
        { }

        /// <summary>
        /// Base reset does nothing.
        /// </summary>
        public virtual void Reset()
        { }

        /// <summary>
        /// Lists the cubes of the data source and refreshes all bound state each time the step is
        /// shown, then clears the info panel.
        /// </summary>
        public virtual void OnSelected()
        {
            // The cubes are reloaded first so the flags raised after it reflect the fresh data.
            ReloadCubesFromDataSource();
            RefreshCommandButtonsProperties();
            RefreshGenerateAll();
            OnPropertyChanged("CurrentInstanceTargetMode");
            OnPropertyChanged("SelectedMeasureGroup");

            // Clears any message left from an earlier visit to the step.
            OnShowInfo(false, "", "");
        }

        public virtual bool? Execute()
        {
            // Null means this step reports no result of its own to the wizard.
            return null;
        }
    }
}
