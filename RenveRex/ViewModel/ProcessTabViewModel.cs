/*
 * Drives the processing ribbon tab for the current instance, which is read from and written to the
 * shared App.Instance. It has two families of commands. One edits process flows, which are
 * execution plans holding ordered steps: there is a standard family and an SSIS family, and
 * App.Instance.IsSSISEditPFEnabled decides which one is shown and used. The other runs processing
 * jobs. Run commands go through RunProcess, which stores a TaskRunner so that the cancel and pause
 * commands can reach the running job. Most edits finish by raising property changes here and
 * refreshing ProcessFlowViewModel or ProcessFlowSSISViewModel, so the open flow editors show the
 * new state.
 */
#region

using RenveRex.Common.View.ModalView;
using RenveRex.Common.ViewModel;
using RenveRex.Common.HelpClasses;
using RenveRex.Data;
using RenveRex.Data.Helper;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.Enums;
using ModuleType = RenveRex.Model.General.ModuleType;
using RenveRex.Model.General.Instance;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Path;
using Microsoft.SqlServer.Management.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

using System.Windows.Forms;
using Microsoft.SqlServer.Management.Smo;
using RenveRex.Common.View.CubeWizard.OtherWindows;
using RenveRex.Module.Classes.Base;
using RenveRex.Module.Classes.ProcessFlow;
using AXServerConnector.Model;
using static RenveRex.Data.Wizard.WizardDataSources;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Mef;
using RenveRex.Data.Wizard;

#endregion

namespace RenveRex.ViewModel
{
    [ViewExport(typeof(ProcessTabViewModel))]
    public partial class ProcessTabViewModel : WorkspaceViewModel, IRibbonViewModel, IViewModel
    {

        /// <summary>
        /// Imported lazily, so the processing service is resolved on first use. Every run command,
        /// the stage-event wiring and the database process-type change go through it.
        /// </summary>
        [Import]
        private Lazy<IProcessService> processService;

        /// <summary>
        /// Holds the runner of the most recent processing job started by RunProcess.
        /// OnCancelProcess and OnPauseProcess act on this field, so a new run replaces the one they
        /// control.
        /// </summary>
        TaskRunner TaskRunner;

#region Public Properties Selected

        /// <summary>
        /// Backing field for IsEnabled; only that property reads or writes it.
        /// </summary>
        private bool _IsEnabled;

        /// <summary>
        /// Backing field for SelectedCustomModuleType. Storing a value here also pushes it to the
        /// selected SSIS plan when both are non-null.
        /// </summary>
        private ModuleTypeModel _SelectedCustomModuleType;

        /// <summary>
        /// Job description that OnCreateAgentJobCommand fills with the instance name and plan id
        /// before it asks AgentJobService to create the job.
        /// </summary>
        [Import("DatabaseAgentJob")]
        public DatabaseAgentJob DatabaseAgentJob { get; set; }
        [Import(typeof(IAgentJobService))]
        public IAgentJobService AgentJobService { get; set; }

        #endregion

        /// <summary>
        /// Lazy import used by the quick-update flow. ReloadWizardDataSources fills it, and
        /// OnReloadWizardCompleted then reads its cube objects.
        /// </summary>
        [Import(typeof(IWizardDataSources))]
        private Lazy<IWizardDataSources> wizardDataSources { get; set; }

        /// <summary>
        /// Progress view of the current run, set in RunProcess. Value_ExecutionStageStartedEvent
        /// inspects it when tabular processing begins.
        /// </summary>
        private IProgressView Progress;

        private string _newProcessPlanName = string.Empty;

        /// <summary>
        /// Falls back to Analysis_Tabular while no instance is loaded, so bindings get a value even
        /// before an instance exists.
        /// </summary>
        public InstanceTargetMode CurrentInstanceTargetMode => Instance != null ? Instance.InstanceTargetMode : InstanceTargetMode.Analysis_Tabular;

        public ProcessTabViewModel()
        {

        }

        public event TabOpenHandler OpenTab;
        /// <summary>
        /// The tab-open flags below are set to true by the show-flow commands and never reset in
        /// this class.
        /// </summary>
        private bool _isStandardProcessFlowTabOpen = false;
        private bool _isSSISProcessFlowTabOpen = false;
        private bool _isProcessFlowTabOpen = false;

        /// <summary>
        /// Shortcut to the application's main window; processing completion handlers focus it
        /// again.
        /// </summary>
        public Window MainWindow => App.MainWindow;

        public string NewProcessPlanName
        {
            get => _newProcessPlanName;
            set
            {
                _newProcessPlanName = value;
                OnPropertyChanged("NewProcessPlanName");
            }
        }

        private DelegateCommand _AddCustomSSISPackageFiles = null;
        private DelegateCommand _RemoveSelectedCustomSSISPackageFile = null;

        [Import]
        public ILicenseProvider LicenseProvider { get; set; }


        #region Processing
        private bool _instanceProcessTypeFull = false;
        private bool _instanceProcessTypeInc = false;

        private DelegateCommand _cancelProcessCommand = null;
        private DelegateCommand _pauseProcessCommand = null;
        private DelegateCommand _showProcessFlowCommand = null;
        private DelegateCommand _moveProcessFlowUpCommand = null;
        private DelegateCommand _moveProcessFlowDownCommand = null;
        private string _NewProcessPlanSSISName = string.Empty;
        private IEnumerable<TabularProcessType> _availableTabularProcessTypes = null;
        private IEnumerable<TabularProcessMode> _availableTabularProcessModes = null;
        private DelegateCommand _showProcessFlowSSISCommand = null;
        private DelegateCommand _loadCustomProcessFlowSSISCommand = null;
        private DelegateCommand _createDefaultProcessFlowSSISCommand = null;
        private DelegateCommand _moveProcessFlowUpSSISCommand = null;
        private DelegateCommand _moveProcessFlowDownSSISCommand = null;
        private DelegateCommand _RemoveModuleTypeCommand = null;
        private string _newCustomModuleType = string.Empty;
        private DelegateCommand _AddNewModuleTypeCommand = null;
        private DelegateCommand _createNewProcessFlowSSISCommand = null;
        private DelegateCommand _RemoveProcessFlowSSISCommand = null;
        private DelegateCommand _createDefaultProcessFlowCommand = null;
        private DelegateCommand _createNewProcessFlowCommand = null;
        private DelegateCommand _removeProcessFlowCommand = null;
        private DelegateCommand _loadCustomProcessFlowCommand = null;
        private DelegateCommand _processAllCommand = null;
        private DelegateCommand _processStageCommand = null;
        private DelegateCommand _processDatawareHouseCommand = null;
        private DelegateCommand _processAnalysisDatabaseCommand = null;
        private DelegateCommand _processTypeChangedCommand = null;

        private DelegateCommand _createAgentJobCommand = null;
        private DelegateCommand _showQuickUpdateWindow = null;

        /// <summary>
        /// Set when ShowProcessFlow opens the standard editor tab.
        /// </summary>
        public bool IsStandardProcessFlowTabOpen
        {
            get => _isStandardProcessFlowTabOpen;
            set
            {
                _isStandardProcessFlowTabOpen = value;
                OnPropertyChanged("IsStandardProcessFlowTabOpen");
            }
        }

        /// <summary>
        /// Set when ShowProcessFlowSSIS opens the SSIS editor tab.
        /// </summary>
        public bool IsSSISProcessFlowTabOpen
        {
            get => _isSSISProcessFlowTabOpen;
            set
            {
                _isSSISProcessFlowTabOpen = value;
                OnPropertyChanged("IsSSISProcessFlowTabOpen");
            }
        }



        /// <summary>
        /// Set by both show-flow commands, so it is true once either editor tab has been opened.
        /// </summary>
        public bool IsProcessFlowTabOpen
        {
            get => _isProcessFlowTabOpen;
            set
            {
                _isProcessFlowTabOpen = value;
                OnPropertyChanged("IsProcessFlowTabOpen");
            }
        }

        /// <summary>
        /// The getter also changes state. Before it answers, it syncs InstanceProcessTypeFull with
        /// the instance, and it downgrades an instance to Full when the license allows only Full.
        /// Example: license Full with instance Incremental logs WARNING_100, sets Full, and returns
        /// false.
        /// </summary>
        public bool UseIncremental
        {
            get
            {
                // With no license loaded it returns false at once and skips the sync below.
                if (LicenseProvider.License == null) return false;

                if (LicenseProvider.License.ProcessType == Model.License.ProcessType.Full && Instance.ProcessType == Model.General.Instance.ProcessType.Incremental)
                {
                    Logger.LogInfo("WARNING_100", "Process type is set to incremental, but the license does not allow it. Resetting to Full.");
                    InstanceProcessTypeFull = true;
                    Instance.ProcessType = Model.General.Instance.ProcessType.Full;
                }
                else InstanceProcessTypeFull = (Instance.ProcessType == Model.General.Instance.ProcessType.Incremental) ? false : true;

                return LicenseProvider.License.ProcessType == Model.License.ProcessType.Incremental;
            }
        }

        /// <summary>
        /// ShowStandardProcessFlow and ShowSSISProcessFlow are always opposites, so exactly one
        /// flow editor is offered for the current mode.
        /// </summary>
        public bool ShowStandardProcessFlow => !App.Instance.IsSSISEditPFEnabled;

        public bool ShowSSISProcessFlow => App.Instance.IsSSISEditPFEnabled;

        public DelegateCommand AddCustomSSISPackageFiles
        {
            get
            {
                if (_AddCustomSSISPackageFiles == null)
                {
                    _AddCustomSSISPackageFiles = new DelegateCommand(OnAddCustomSSISPackageFilesComand, CanAddCustomSSISPackageFiles);
                }
                return _AddCustomSSISPackageFiles;
            }
        }

        /// <summary>
        /// Enabled only while an SSIS plan and a module type in it are both selected, because
        /// copied packages become steps of that module type.
        /// </summary>
        private bool CanAddCustomSSISPackageFiles()
        {
            if (SelectedProcessExecutionSSISPlan == null || SelectedProcessExecutionSSISPlan.SelectedModuleType == null) return false;
            return true;
        }

        /// <summary>
        /// Copies the .dtsx files the user picks into the plan's custom SSIS folder, then adds one
        /// SSIS step per file under the selected module type. Example: picking C:\pkgs\Load.dtsx
        /// for plan P1 copies the file under the P1 folder and adds the step path "0
        /// Setup\SSIS\Custom\P1\Load.dtsx".
        /// </summary>
        private void OnAddCustomSSISPackageFilesComand()
        {
            if (SelectedProcessExecutionSSISPlan != null && SelectedProcessExecutionSSISPlan.SelectedModuleType == null) return;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "SSIS pcakage *.dtsx|*.dtsx";
            openFileDialog.Title = "Select SSIS packages";
            openFileDialog.Multiselect = true;

            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Cancelling the dialog or returning no usable first name leaves the plan unchanged.
            if (string.IsNullOrWhiteSpace(openFileDialog.FileNames.FirstOrDefault())) return;

            try
            {
                var listUserSelectedFiles = openFileDialog.FileNames.ToList();
                var ssisFileSteps = new List<String>();

                foreach (var userSelectedFile in listUserSelectedFiles)
                {
                    // Keeps only the text after the last backslash, so "C:\pkgs\Load.dtsx" becomes
                    // "Load.dtsx".
                    var fileNamed = userSelectedFile.Substring(userSelectedFile.LastIndexOf(@"\") + 1);
                    var ssisFilePath = Path.Combine(
                        new InstancePath(Instance.InstancePath).SSISCustomFolder,
                        SelectedProcessExecutionSSISPlan.PlanId, fileNamed);

                    ssisFileSteps.Add(fileNamed);

                    var targetDirectory = Path.Combine(new InstancePath(Instance.InstancePath).SSISCustomFolder,
                        SelectedProcessExecutionSSISPlan.PlanId);

                    // Creates the per-plan folder on first use, so the copy below has a target
                    // directory.
                    if (!FileSystemProxy.DirectoryExists(targetDirectory))
                    {
                        FileSystemProxy.CreateDirectory(targetDirectory);
                    }


                    // Overwrite is true, so picking a file whose name already exists in the folder
                    // replaces that file.
                    File.Copy(userSelectedFile, Path.Combine(Instance.InstancePath, ssisFilePath), true);
                }

                // Steps are added only after every copy has succeeded. If a copy throws, the files
                // copied before it stay on disk, but none of the picked files becomes a step.
                foreach (var ssisFileStep in ssisFileSteps)
                {
                    // The step records a path relative to the instance folder, built from fixed
                    // folder names plus the plan id and file name.
                    var fileNamePath = Path.Combine("0 Setup", "SSIS", "Custom", SelectedProcessExecutionSSISPlan.PlanId, ssisFileStep);
                    SelectedProcessExecutionSSISPlan.AddNewSSISStep(fileNamePath,
                        new ScriptType
                        {
                            ModuleType = SelectedProcessExecutionSSISPlan.SelectedModuleType.ModuleName,
                            ScriptName = ssisFileStep
                        }, SelectedProcessExecutionSSISPlan.SelectedModuleType.ModuleName, EModuleType.SSIS.ToString(), SqlType.SSIS, DBType.Dwh, true);
                }

            }
            catch (Exception exc)
            {
                // The logged message names the module type and the plan id, so the failing copy
                // can be traced to its plan.
                var message =
                    $"Module name {SelectedProcessExecutionSSISPlan.SelectedModuleType.ModuleName}{Environment.NewLine}Process Flow Id{SelectedProcessExecutionSSISPlan.PlanId}{Environment.NewLine}{exc.Message}";
                Logger.LogFullError("ERROR_1113", exc.Message4BI(), exc.StackTrace, message);

                App.RefreshView<ProcessFlowSSISViewModel>();
                return;
            }

            // Renumbers the steps after the additions, then refreshes this tab and the SSIS editor
            // so both show the new steps.
            SelectedProcessExecutionSSISPlan.RefreshIndexes();
            OnPropertyChanged(nameof(SelectedProcessExecutionSSISPlan));
            App.RefreshView<ProcessFlowSSISViewModel>("SelectedExecutionSSISPlan");
            App.RefreshView<ProcessFlowSSISViewModel>();

        }

        public DelegateCommand RemoveSelectedCustomSSISPackageFile
        {
            get
            {
                if (_RemoveSelectedCustomSSISPackageFile == null)
                {
                    _RemoveSelectedCustomSSISPackageFile = new DelegateCommand(OnRemoveSelectedCustomSSISPackageFile, CanRemoveSelectedCustomSSISPackageFiles);
                }
                return _RemoveSelectedCustomSSISPackageFile;
            }
        }

        /// <summary>
        /// Enabled only when every selected step is a custom SSIS package. An empty selection still
        /// passes All, so the handler also checks the count itself.
        /// </summary>
        private bool CanRemoveSelectedCustomSSISPackageFiles()
        {
            if (SelectedProcessExecutionSSISPlan == null || SelectedProcessExecutionSSISPlan.SelectedModuleType == null || SelectedProcessExecutionSSISPlan.SelectedSteps == null
                || !SelectedProcessExecutionSSISPlan.SelectedSteps.All(l => l.IsSSISCustomPackage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// After a confirmation that shows the selected step count and the plan's custom folder,
        /// deletes each selected step's file under the instance path and removes those steps from
        /// the plan.
        /// </summary>
        private void OnRemoveSelectedCustomSSISPackageFile()
        {
            if (SelectedProcessExecutionSSISPlan.IsNull() && SelectedProcessExecutionSSISPlan.SelectedModuleType.IsNull() && SelectedProcessExecutionSSISPlan.SelectedStep.IsNull()) return;

            if (SelectedProcessExecutionSSISPlan.SelectedSteps.IsNull())
            {
                return;
            }

            // With no selected steps it returns before any dialog is shown.
            if (SelectedProcessExecutionSSISPlan.SelectedSteps.Count < 1)
            {
                return;
            }

            try
            {
                var messageboxResultSelectedOption = MessageBoxResult.None;

                var targetDirectory = Path.Combine(Instance.InstancePath, "0 Setup", "SSIS", "Custom", SelectedProcessExecutionSSISPlan.PlanId);
                var message = Logger.LogWarning("WARNING_64", SelectedProcessExecutionSSISPlan.SelectedSteps.Count.ToString(), targetDirectory);
                messageboxResultSelectedOption = WindowMessage.ShowWarning(message);

                if (messageboxResultSelectedOption == MessageBoxResult.Yes)
                {
                    foreach (var selectedSSISfile in SelectedProcessExecutionSSISPlan.SelectedSteps)
                    {
                        // A file that is already missing is skipped, so its step is still removed.
                        if (File.Exists(Path.Combine(Instance.InstancePath, selectedSSISfile.Name)))
                        {
                            File.Delete(Path.Combine(Instance.InstancePath, selectedSSISfile.Name));
                        }
                    }

                    SelectedProcessExecutionSSISPlan.RemoveSteps(SelectedProcessExecutionSSISPlan.SelectedSteps.ToList());
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            // The selection is cleared whatever the user answered, so a declined deletion also
            // leaves nothing selected.
            SelectedProcessExecutionSSISPlan.SelectedSteps.Clear();
            OnPropertyChanged(nameof(SelectedProcessExecutionSSISPlan));
            App.RefreshView<ProcessFlowSSISViewModel>();
        }

        /// <summary>
        /// Setting this flag rewrites Instance.ProcessType: true gives Full, false gives
        /// Incremental. Unlike InstanceProcessTypeInc, it does not push the change to the database.
        /// </summary>
        public bool InstanceProcessTypeFull
        {
            get => _instanceProcessTypeFull;
            set
            {
                _instanceProcessTypeFull = value;
                Instance.ProcessType = _instanceProcessTypeFull ? Model.General.Instance.ProcessType.Full : Model.General.Instance.ProcessType.Incremental;
                OnPropertyChanged("InstanceProcessTypeFull");
            }
        }

        /// <summary>
        /// Setting this flag rewrites Instance.ProcessType and also starts a background update of
        /// the process type on the database through ChangeIncrementalUpdateOnDatabase.
        /// </summary>
        public bool InstanceProcessTypeInc
        {
            get => _instanceProcessTypeInc;
            set
            {
                _instanceProcessTypeInc = value;
                Instance.ProcessType = _instanceProcessTypeInc ? Model.General.Instance.ProcessType.Incremental : Model.General.Instance.ProcessType.Full;
                // The database call reads InstanceProcessTypeInc, so the field must be stored
                // before this call.
                ChangeIncrementalUpdateOnDatabase();
                OnPropertyChanged("InstanceProcessTypeInc");
            }
        }

        /// <summary>
        /// The getter returns null when there is no instance. The setter marks the matching plan
        /// selected and clears IsSelected on every other plan, then refreshes the standard editor.
        /// A value that is not in the instance's plans is ignored.
        /// </summary>
        public ProcessExecutionPlan SelectedProcessExecutionPlan
        {
            get => !Instance.IsNull() ? Instance?.SelectedProcessExecutionPlan : null;
            set
            {
                var plan = Instance.ProcessExecutionPlans.FirstOrDefault(x => x.Equals(value));
                if (plan != null)
                {
                    value.IsSelected = true;
                    var others = Instance.ProcessExecutionPlans.Where(x => !x.Equals(plan));
                    foreach (ProcessExecutionPlan op in others)
                        op.IsSelected = false;
                    OnPropertyChanged("SelectedProcessExecutionPlan");
                    ProcessFlowViewModel.Refresh();
                }
            }
        }

        /// <summary>
        /// Each get builds a new collection from the instance's plans, so adding to or removing
        /// from the result does not change the instance. Views get a fresh copy only when this
        /// property is raised.
        /// </summary>
        public ObservableCollection<ProcessExecutionPlan> ProcessExecutionPlans => new ObservableCollection<ProcessExecutionPlan>(Instance.ProcessExecutionPlans);

        #endregion

        public DelegateCommand CancelProcessCommand
        {
            get
            {
                if (_cancelProcessCommand == null)
                {
                    _cancelProcessCommand = new DelegateCommand(OnCancelProcess);
                }
                return _cancelProcessCommand;
            }
        }

        /// <summary>
        /// Does nothing unless the stored runner is running, so pressing cancel with no active job
        /// is harmless.
        /// </summary>
        private void OnCancelProcess()
        {
            if (TaskRunner?.IsExecuting == true)
                TaskRunner.Cancel();
        }

        public DelegateCommand PauseProcessCommand
        {
            get
            {
                if (_pauseProcessCommand == null)
                {
                    _pauseProcessCommand = new DelegateCommand(OnPauseProcess);
                }
                return _pauseProcessCommand;
            }
        }

        /// <summary>
        /// One command toggles both ways. A paused runner fires its resumed event and then resumes.
        /// A running one re-enables the ribbon, pauses, and then fires its paused event.
        /// </summary>
        private void OnPauseProcess()
        {
            if (TaskRunner?.IsInPause == true)
            {
                TaskRunner.FireResumedEvent();
                TaskRunner.Resume();
            }
            else if (TaskRunner?.IsExecuting == true)
            {
                EnableDisableRibbon(true);
                TaskRunner.Pause();
                TaskRunner.FirePausedEvent();
            }
        }

        public DelegateCommand ShowProcessFlowCommand
        {
            get
            {
                if (_showProcessFlowCommand == null)
                {
                    _showProcessFlowCommand = new DelegateCommand(ShowProcessFlow);
                }
                return _showProcessFlowCommand;
            }
        }


        /// <summary>
        /// Opens the standard editor as a tab, asks the main window to re-check whether the flow
        /// can be edited, and then sets both tab flags.
        /// </summary>
        private void ShowProcessFlow()
        {
            OpenTab(ProcessFlowViewModel);
            App.RefreshView<MainWindowViewModel>("CanEditProcessFlow");
            IsStandardProcessFlowTabOpen = true;
            IsProcessFlowTabOpen = true;
        }

        public DelegateCommand MoveProcessFlowUpCommand
        {
            get
            {
                if (_moveProcessFlowUpCommand == null)
                {
                    _moveProcessFlowUpCommand = new DelegateCommand(MoveProcessFlowUp);
                }
                return _moveProcessFlowUpCommand;
            }
        }

        /// <summary>
        /// Moves a step in the selected standard plan and refreshes the step grid view. The plan's
        /// MoveStepUp chooses which step moves, since no step is passed here.
        /// </summary>
        private void MoveProcessFlowUp()
        {
            if (Instance.SelectedProcessExecutionPlan == null) return;
            Instance.SelectedProcessExecutionPlan.MoveStepUp();
            ProcessFlowViewModel.PlanSteps.View.Refresh();
            App.RefreshView<ProcessFlowViewModel>("SelectedStep");
        }

        public DelegateCommand MoveProcessFlowDownCommand
        {
            get
            {
                if (_moveProcessFlowDownCommand == null)
                {
                    _moveProcessFlowDownCommand = new DelegateCommand(MoveProcessFlowDown);
                }
                return _moveProcessFlowDownCommand;
            }
        }

        private void MoveProcessFlowDown()
        {
            if (Instance.SelectedProcessExecutionPlan == null) return;
            Instance.SelectedProcessExecutionPlan.MoveStepDown();
            ProcessFlowViewModel.PlanSteps.View.Refresh();
            App.RefreshView<ProcessFlowViewModel>("SelectedStep");
        }

        public string NewProcessPlanSSISName
        {
            get => _NewProcessPlanSSISName;
            set
            {
                _NewProcessPlanSSISName = value;
                OnPropertyChanged("NewProcessPlanSSISName");
            }
        }

        /// <summary>
        /// Returns null when there is no instance or no selected SSIS plan. The setter works like
        /// the standard one: it marks the matching SSIS plan and clears the others, then refreshes
        /// both this tab and the SSIS editor, including its module types.
        /// </summary>
        public ProcessExecutionPlan SelectedProcessExecutionSSISPlan
        {
            get
            {
                if (!Instance.IsNull() && Instance.SelectedProcessExecutionSSISPlan != null)
                {
                    return Instance.SelectedProcessExecutionSSISPlan;
                }
                return null;
            }

            set
            {
                var plan = Instance.ProcessExecutionSSISPlans.FirstOrDefault(x => x.Equals(value));
                if (plan != null)
                {
                    value.IsSelected = true;
                    var others = Instance.ProcessExecutionSSISPlans.Where(x => !x.Equals(plan));
                    foreach (ProcessExecutionPlan op in others)
                        op.IsSelected = false;
                    OnPropertyChanged("SelectedProcessExecutionSSISPlan");
                    App.RefreshView<ProcessFlowSSISViewModel>();
                    App.RefreshView<ProcessTabViewModel>("SelectedProcessExecutionSSISPlan");
                    ProcessFlowSSISViewModel.Refresh("ModuleTypes");
                    OnPropertyChanged("ModuleTypes");
                }

            }
        }

        /// <summary>
        /// The enum values are sorted by name on first use and cached, so later reads reuse the
        /// same sequence.
        /// </summary>
        public IEnumerable<TabularProcessType> AvailableTabularProcessTypes
        {
            get
            {
                if (_availableTabularProcessTypes == null)
                    _availableTabularProcessTypes = Enum.GetValues(typeof(TabularProcessType))
                                                        .Cast<Model.General.Instance.TabularProcessType>()
                                                        .OrderBy(x => x.ToString());

                return _availableTabularProcessTypes;
            }
        }

        /// <summary>
        /// Cached the same way, sorted by the enum names, not by their numeric values.
        /// </summary>
        public IEnumerable<TabularProcessMode> AvailableTabularProcessModes
        {
            get
            {
                if(_availableTabularProcessModes == null)
                    _availableTabularProcessModes = Enum.GetValues(typeof(TabularProcessMode))
                                                            .Cast<TabularProcessMode>()
                                                            .OrderBy(x => x.ToString());

                return _availableTabularProcessModes;
            }
        }

        #region Processing

        public bool IsEnabled
        {
            get => _IsEnabled;
            set
            {
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Like ProcessExecutionPlans, each get builds a new collection from the instance's SSIS
        /// plans.
        /// </summary>
        public ObservableCollection<ProcessExecutionPlan> ProcessExecutionSSISPlans => new ObservableCollection<ProcessExecutionPlan>(Instance.ProcessExecutionSSISPlans);

        public DelegateCommand ShowProcessFlowSSISCommand
        {
            get
            {
                if (_showProcessFlowSSISCommand == null)
                {
                    _showProcessFlowSSISCommand = new DelegateCommand(ShowProcessFlowSSIS);
                }
                return _showProcessFlowSSISCommand;
            }
        }

        /// <summary>
        /// Before opening the SSIS editor, clears the selected module type and marks as custom
        /// every module type of every SSIS plan whose name is not among the built-in ones from a
        /// new ModuleType.
        /// </summary>
        private void ShowProcessFlowSSIS()
        {
            if (SelectedProcessExecutionSSISPlan != null)
            {
                SelectedProcessExecutionSSISPlan.SelectedModuleType = null;

                var newObjectGroup = new ModuleType();
                foreach (ProcessExecutionPlan plan in App.Instance.ProcessExecutionSSISPlans)
                {
                    foreach (var itemMT in plan.ModuleTypes)
                    {
                        if (!newObjectGroup.ModuleTypes.Exists(l => l.ModuleName == itemMT.ModuleName))
                        {
                            itemMT.IsCustom = true;
                        }
                    }
                }
            }

            // The tab opens first. If the instance then has no SSIS plans, one is created and made
            // both selected and default, so the editor always ends up with a plan to show.
            OpenTab(ProcessFlowSSISViewModel);
            IsSSISProcessFlowTabOpen = true;
            IsProcessFlowTabOpen = true;

            if (App.Instance.ProcessExecutionSSISPlans == null || App.Instance.ProcessExecutionSSISPlans.Count < 1)
            {
                moduleManagment.CreateProcessFlow(true, null, true);
                App.Instance.SelectedProcessExecutionSSISPlan.IsSelected = true;
                App.Instance.SelectedProcessExecutionSSISPlan.IsDefault = true;
                App.RefreshView<ProcessFlowSSISViewModel>();
            }

            OnPropertyChanged("ProcessExecutionSSISPlans");
            OnPropertyChanged("SelectedProcessExecutionSSISPlan");
            App.RefreshView<ProcessFlowViewModel>("SelectedExecutionPlan");
            App.RefreshView<ProcessFlowSSISViewModel>("SelectedExecutionSSISPlan");
            App.RefreshView<MainWindowViewModel>("CanEditProcessFlowSSIS");
        }

        public DelegateCommand LoadCustomProcessFlowSSISCommand
        {
            get
            {
                if (_loadCustomProcessFlowSSISCommand == null)
                {
                    _loadCustomProcessFlowSSISCommand = new DelegateCommand(OnLoadCustomProcessFlowSSISCommand);
                }
                return _loadCustomProcessFlowSSISCommand;
            }
        }

        /// <summary>
        /// Re-scans the custom procedure folders for the selected SSIS plan: old custom steps are
        /// removed first, then the current files are added again. The instance is marked dirty so
        /// the change gets saved.
        /// </summary>
        private void OnLoadCustomProcessFlowSSISCommand()
        {
            RemoveOldCustomProcedures(true);
            LoadCustomProcedures(true);

            Instance.IsDirty = true;
            var currentOG = new ModuleTypeModel();
            // The editor's module type is saved and cleared around the reload, then put back, so
            // its filter applies again to the rebuilt steps.
            currentOG = ProcessFlowSSISViewModel.SelectedModuleType;
            ProcessFlowSSISViewModel.SelectedModuleType = null;

            // The cast requires the grid source to be a List of steps; any other source type
            // throws. Every step is reset to not executed.
            var dataGridSource = (List<ProcessExecutionStep>)ProcessFlowSSISViewModel.PlanSteps.Source;
            dataGridSource.ForEach(l => l.IsExecuted = false);


            OnPropertyChanged(nameof(ProcessExecutionSSISPlans));
            OnPropertyChanged(nameof(SelectedCustomModuleType));
            ProcessFlowSSISViewModel.SelectedModuleType = currentOG;
            OnPropertyChanged(nameof(SelectedCustomModuleType));
            ProcessFlowSSISViewModel.PlanSteps.View.Refresh();
            Refresh();
        }

        public DelegateCommand CreateDefaultProcessFlowSSISCommand
        {
            get
            {
                if (_createDefaultProcessFlowSSISCommand == null)
                {
                    _createDefaultProcessFlowSSISCommand = new DelegateCommand(OnCreateDefaultProcessFlowSSISCommand);
                }
                return _createDefaultProcessFlowSSISCommand;
            }
        }

        /// <summary>
        /// Rebuilds the selected SSIS plan with its defaults after a Yes/No confirmation; only an
        /// explicit No stops it. If a deploy package is selected, that package is applied again
        /// through the deploy view instead of calling CreateProcessFlow directly.
        /// </summary>
        public void OnCreateDefaultProcessFlowSSISCommand()
        {
            DialogResult dilogResult = System.Windows.Forms.MessageBox.Show(
                String.Format("Do you want to reset the '{0}' process flow?", SelectedProcessExecutionSSISPlan?.PlanId),
                            "Confirmation",
                            MessageBoxButtons.YesNo);

            if (dilogResult == DialogResult.No) return;

            // The editor's module type is kept and cleared while the steps are rebuilt, then put
            // back before the editor is refreshed.
            var currentOG = ProcessFlowSSISViewModel.SelectedModuleType;
            ProcessFlowSSISViewModel.SelectedModuleType = null;

            var notEmptyPackage = App.GetViewModel<DeployViewViewModel>().AllPackages.Where(l => l.IsSelected).FirstOrDefault();
            if (notEmptyPackage != null)
            {
                App.GetViewModel<DeployViewViewModel>().OnSelectPackageCommand(notEmptyPackage);
            }
            else
            {
                moduleManagment.CreateProcessFlow(true, SelectedProcessExecutionSSISPlan?.PlanId, true, false);
            }

            ProcessFlowSSISViewModel.SetProcessFlowSteps();

            ProcessFlowSSISViewModel.SelectedModuleType = currentOG;

            ProcessFlowSSISViewModel.Refresh("GetFilteredModuleSteps");

            ProcessFlowSSISViewModel.Refresh("SelectedExecutionSSISPlan");
            ProcessFlowSSISViewModel.Refresh();
            OnPropertyChanged("SelectedProcessExecutionSSISPlan");
            OnPropertyChanged("ProcessExecutionSSISPlans");
            OnPropertyChanged(nameof(ModuleTypes));
            OnPropertyChanged("SelectedCustomModuleType");
        }

        public DelegateCommand MoveProcessFlowUpSSISCommand
        {
            get
            {
                if (_moveProcessFlowUpSSISCommand == null)
                {
                    _moveProcessFlowUpSSISCommand = new DelegateCommand(OnMoveProcessFlowSSISUp);
                }
                return _moveProcessFlowUpSSISCommand;
            }
        }

        /// <summary>
        /// Needs a selected plan and step, and passes that step to MoveStepUp. The step grid and
        /// the editor's selected step are then refreshed.
        /// </summary>
        private void OnMoveProcessFlowSSISUp()
        {
            if (SelectedProcessExecutionSSISPlan == null || SelectedProcessExecutionSSISPlan.SelectedStep == null) return;
            SelectedProcessExecutionSSISPlan.MoveStepUp(SelectedProcessExecutionSSISPlan.SelectedStep);
            ProcessFlowSSISViewModel.PlanSteps.View.Refresh();
            App.RefreshView<ProcessFlowSSISViewModel>("SelectedStep");
            ProcessFlowSSISViewModel.Refresh();
        }

        public DelegateCommand MoveProcessFlowDownSSISCommand
        {
            get
            {
                if (_moveProcessFlowDownSSISCommand == null)
                {
                    _moveProcessFlowDownSSISCommand = new DelegateCommand(OnMoveProcessFlowSSISDown);
                }
                return _moveProcessFlowDownSSISCommand;
            }
        }

        /// <summary>
        /// Needs only a selected plan. MoveStepDown takes no step here, so the plan decides which
        /// step moves.
        /// </summary>
        private void OnMoveProcessFlowSSISDown()
        {
            if (SelectedProcessExecutionSSISPlan == null) return;
            SelectedProcessExecutionSSISPlan.MoveStepDown();
            ProcessFlowSSISViewModel.PlanSteps.View.Refresh();
            App.RefreshView<ProcessFlowSSISViewModel>("SelectedStep");
            ProcessFlowSSISViewModel.Refresh();
        }

        public DelegateCommand RemoveModuleTypeCommand
        {
            get
            {
                if (_RemoveModuleTypeCommand == null)
                {
                    _RemoveModuleTypeCommand = new DelegateCommand(OnRemoveModuleTypeCommand, CanRemoveModuleType);
                }
                return _RemoveModuleTypeCommand;
            }
        }


        /// <summary>
        /// Needs a selected SSIS plan whose IsSelected flag is set and that has a selected module
        /// type.
        /// </summary>
        private bool CanRemoveModuleType()
        {
            if (SelectedProcessExecutionSSISPlan != null && SelectedProcessExecutionSSISPlan.IsSelected && SelectedProcessExecutionSSISPlan.SelectedModuleType != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes a user-added module type from the selected SSIS plan. Built-in types from a new
        /// ModuleType are refused with WARNING_65. If steps belong to the type, the user must
        /// confirm; their files are then deleted and the steps removed before the type itself.
        /// </summary>
        private void OnRemoveModuleTypeCommand()
        {
            if (SelectedProcessExecutionSSISPlan.SelectedModuleType != null)
            {
                string SelModuleName = SelectedProcessExecutionSSISPlan.SelectedModuleType.ModuleName;

                if (SelectedProcessExecutionSSISPlan != null)
                {
                    var newObjectGroup = new ModuleType();
                    if (!newObjectGroup.ModuleTypes.Select(o => o.ModuleName).ToList().Contains(SelModuleName))
                    {
                        if (SelectedProcessExecutionSSISPlan.Steps.Where(l => l.SqlText.ModuleType == SelectedProcessExecutionSSISPlan.SelectedModuleType.ModuleName).Count() > 0)
                        {
                            DialogResult dilogResult2 = System.Windows.Forms.MessageBox.Show(
                                String.Format("Delete module type '{0}' will also delete steps?", SelModuleName),
                                            "Confirmation",
                                            MessageBoxButtons.YesNo);

                            if (dilogResult2 == DialogResult.No)
                            {
                                return;
                            }

                            // Steps are matched on the module type stored in each step's SqlText.
                            // A step's file is deleted only if it exists under the instance path.
                            var stepsForRemove = SelectedProcessExecutionSSISPlan.Steps.Where(l => l.SqlText.ModuleType == SelModuleName).ToList();
                            foreach (var stepForRemove in stepsForRemove)
                            {
                                if (File.Exists(Path.Combine(Instance.InstancePath, stepForRemove.Name)))
                                {
                                    File.Delete(Path.Combine(Instance.InstancePath, stepForRemove.Name));
                                }
                            }
                            SelectedProcessExecutionSSISPlan.RemoveSteps(stepsForRemove);
                        }

                        // After the removal the remaining types are renumbered. Example: removing
                        // the type at OrderID 2 of 4 leaves three types to be reindexed.
                        int index = SelectedProcessExecutionSSISPlan.ModuleTypes.FindIndex(p => p.ModuleName == SelectedProcessExecutionSSISPlan.SelectedModuleType.ModuleName);

                        if (index >= 0)
                        {
                            SelectedProcessExecutionSSISPlan.ModuleTypes.RemoveAt(index);
                            SelectedProcessExecutionSSISPlan.ReindexModuleTypeOrderID();
                        }
                    }
                    else
                    {
                        Logger.ShowWarning("WARNING_65", SelModuleName);
                        return;
                    }
                }

                // Clears the plan's selected module type, logs INFO_141, and refreshes this tab
                // and the SSIS editor.
                SelectedProcessExecutionSSISPlan.SelectedModuleType = null;
                Logger.LogInfo("INFO_141", true, SelModuleName);
                OnPropertyChanged("SelectedProcessExecutionSSISPlan");
                OnPropertyChanged("ProcessExecutionSSISPlans");
                OnPropertyChanged("ModuleTypes");
                ProcessFlowSSISViewModel.Refresh("ModuleTypes");
                ProcessFlowSSISViewModel.Refresh();

            }
        }

        public string NewCustomModuleType
        {
            get => _newCustomModuleType;
            set
            {
                _newCustomModuleType = value;
                OnPropertyChanged("NewCustomModuleType");
            }
        }

        public DelegateCommand AddNewModuleTypeCommand
        {
            get
            {
                if (_AddNewModuleTypeCommand == null)
                {
                    _AddNewModuleTypeCommand = new DelegateCommand(OnAddNewModuleTypeCommand, CanAddModuleType);
                }
                return _AddNewModuleTypeCommand;
            }
        }

        /// <summary>
        /// Enabled for any non-empty text. The handler separately ignores text that is only
        /// whitespace.
        /// </summary>
        private bool CanAddModuleType()
        {
            if (!String.IsNullOrEmpty(NewCustomModuleType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a custom module type to the selected SSIS plan with OrderID one past the current
        /// count; with 4 types the new one gets 5. A name that is already present returns without
        /// any message and keeps the typed text.
        /// </summary>
        private void OnAddNewModuleTypeCommand()
        {
            if (!(String.IsNullOrWhiteSpace(NewCustomModuleType)))
            {
                if (SelectedProcessExecutionSSISPlan != null)
                {
                    if (!ModuleTypes.Select(o => o.ModuleName).ToList().Contains(NewCustomModuleType))
                    {
                        // The prefix check ignores case. "Dimension2" and "FACTS" are refused,
                        // while "MyDim" is accepted.
                        var notAllowed = new List<string> { "snapshot", "dim", "fact", "custom" };

                        if (!notAllowed.Exists(l => NewCustomModuleType.ToLowerInvariant().StartsWith(l.ToLowerInvariant())))
                        {
                            SelectedProcessExecutionSSISPlan.ModuleTypes.Add(new ModuleTypeModel()
                            { OrderID = SelectedProcessExecutionSSISPlan.ModuleTypes.Count + 1, ModuleName = NewCustomModuleType, IsCustom = true });
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("Forbidden Object Group Name can not start from any of this 'Sanpshot' or 'dim' or 'fact' or 'custom'", "Forbidden Object Group Name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                // This point is reached after an add, after the forbidden-name warning, and also
                // when no SSIS plan is selected. In each case the name is logged and the input is
                // cleared.
                Logger.LogInfo("INFO_142", NewCustomModuleType);

                NewCustomModuleType = String.Empty;
                OnPropertyChanged("ModuleTypes");
                OnPropertyChanged("SelectedProcessExecutionSSISPlan");
                OnPropertyChanged("ProcessExecutionSSISPlans");
                ProcessFlowSSISViewModel.Refresh("SelectedExecutionSSISPlan");
                ProcessFlowSSISViewModel.Refresh("ModuleTypes");
            }
        }

        /// <summary>
        /// If the selected SSIS plan has no module type list yet, it is given a copy of the
        /// built-in types first. Each get returns a new collection, or an empty one when no SSIS
        /// plan is selected.
        /// </summary>
        public ObservableCollection<ModuleTypeModel> ModuleTypes
        {
            get
            {
                if (Instance.SelectedProcessExecutionSSISPlan != null)
                {
                    var result = SelectedProcessExecutionSSISPlan.ModuleTypes;
                    if (Instance.SelectedProcessExecutionSSISPlan.ModuleTypes == null)
                    {
                        var moduleType = new ModuleType();
                        Instance.SelectedProcessExecutionSSISPlan.ModuleTypes = new List<ModuleTypeModel>(moduleType.ModuleTypes);
                        return new ObservableCollection<ModuleTypeModel>(Instance.SelectedProcessExecutionSSISPlan.ModuleTypes.ToList());
                    }
                    return new ObservableCollection<ModuleTypeModel>(Instance.SelectedProcessExecutionSSISPlan.ModuleTypes.ToList());

                }
                return new ObservableCollection<ModuleTypeModel>();
            }
        }

        /// <summary>
        /// A null value is stored here but is not passed to the plan, so clearing this selection
        /// keeps the plan's current module type.
        /// </summary>
        public ModuleTypeModel SelectedCustomModuleType
        {
            get { return _SelectedCustomModuleType; }
            set
            {
                _SelectedCustomModuleType = value;
                if (SelectedProcessExecutionSSISPlan != null && _SelectedCustomModuleType != null)
                {
                    SelectedProcessExecutionSSISPlan.SelectedModuleType = _SelectedCustomModuleType;
                    OnPropertyChanged("GetFilteredModuleSteps");
                }

                OnPropertyChanged("SelectedCustomModuleType");

            }
        }

        public DelegateCommand CreateNewProcessFlowSSISCommand
        {
            get
            {
                if (_createNewProcessFlowSSISCommand == null)
                {
                    _createNewProcessFlowSSISCommand = new DelegateCommand(OnCreateNewProcessFlowSSISCommand, CanAddSSISProcessFlow);
                }
                return _createNewProcessFlowSSISCommand;
            }
        }

        /// <summary>
        /// The name must be non-empty, and no SSIS plan may already have exactly this id; that
        /// comparison is case-sensitive. Example: "nightly " is enabled even when "Nightly" exists,
        /// and the handler then catches it.
        /// </summary>
        private bool CanAddSSISProcessFlow()
        {
            if (!String.IsNullOrEmpty(NewProcessPlanSSISName) && Instance != null && Instance.ProcessExecutionSSISPlans != null
                && Instance.ProcessExecutionSSISPlans.Where(l => l.PlanId == NewProcessPlanSSISName).FirstOrDefault() == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A trimmed, case-insensitive match with an existing id shows WARNING_7, and only No
        /// cancels. On any other answer the new flow is created, and the custom SSIS folder of the
        /// currently selected plan is made to exist.
        /// </summary>
        private void OnCreateNewProcessFlowSSISCommand()
        {
            if (!(String.IsNullOrWhiteSpace(NewProcessPlanSSISName)))
            {
                if (Instance.ProcessExecutionSSISPlans.Any(x => String.Equals(x.PlanId.Trim(), NewProcessPlanSSISName.Trim(), StringComparison.InvariantCultureIgnoreCase)))
                {
                    MessageBoxResult dialogResult = WindowMessage.ShowWarning(ResourceMessages.Message("WARNING_7", "WARNING"));

                    if (dialogResult == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                moduleManagment.CreateProcessFlow(false, NewProcessPlanSSISName, true);

                var expectedFilesFolder = Path.Combine(Instance.InstancePath, "0 Setup", "SSIS", "Custom", SelectedProcessExecutionSSISPlan.PlanId);

                if (!FileSystemProxy.DirectoryExists(expectedFilesFolder))
                {
                    FileSystemProxy.CreateDirectory(expectedFilesFolder);
                }

                NewProcessPlanSSISName = string.Empty;
            }
            OnPropertyChanged("SelectedProcessExecutionSSISPlan");
            OnPropertyChanged("ProcessExecutionSSISPlans");
            ProcessFlowSSISViewModel.Refresh("ModuleTypes");


            // The editor's steps are rebuilt even when the name was blank and nothing was created.
            ProcessFlowSSISViewModel.SetProcessFlowSteps();
            ProcessFlowSSISViewModel.Refresh("SelectedExecutionSSISPlan");
        }

        public DelegateCommand RemoveProcessFlowSSISCommand
        {
            get
            {
                if (_RemoveProcessFlowSSISCommand == null)
                {
                    _RemoveProcessFlowSSISCommand = new DelegateCommand(OnRemoveProcessFlowSSISCommand, CanRemovePlanSSIS);
                }
                return _RemoveProcessFlowSSISCommand;
            }
        }

        /// <summary>
        /// The plan with id "RenveRex" can never be removed, and at least one SSIS plan always
        /// remains.
        /// </summary>
        private bool CanRemovePlanSSIS()
        {
            if (SelectedProcessExecutionSSISPlan != null && SelectedProcessExecutionSSISPlan.PlanId != "RenveRex" && Instance.ProcessExecutionSSISPlans.Count > 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the selected SSIS plan when more than one exists, then selects the plan flagged
        /// IsDefault, if there is one. INFO_29 logs the id, which is read before the removal.
        /// </summary>
        private void OnRemoveProcessFlowSSISCommand()
        {
            if (ProcessExecutionSSISPlans.Count > 1)
            {
                var id = SelectedProcessExecutionSSISPlan.PlanId;
                Instance.ProcessExecutionSSISPlans.Remove(SelectedProcessExecutionSSISPlan);
                var plan = Instance.ProcessExecutionSSISPlans.FirstOrDefault(x => x.IsDefault);
                if (plan != null) plan.IsSelected = true;
                OnPropertyChanged("SelectedProcessExecutionSSISPlan");
                OnPropertyChanged("ProcessExecutionSSISPlans");

                ProcessFlowSSISViewModel.SetProcessFlowSteps();
                ProcessFlowSSISViewModel.Refresh("SelectedExecutionSSISPlan");

                Logger.LogInfo("INFO_29", id);

                ProcessFlowSSISViewModel.Refresh();
            }
        }

        /// <summary>
        /// Resolved from App on every access instead of being stored.
        /// </summary>
        public ProcessFlowSSISViewModel ProcessFlowSSISViewModel => App.GetViewModel<ProcessFlowSSISViewModel>();

        #endregion

        #region Process Flow

        public DelegateCommand CreateDefaultProcessFlowCommand
        {
            get
            {
                if (_createDefaultProcessFlowCommand == null)
                {
                    _createDefaultProcessFlowCommand = new DelegateCommand(OnCreateDefaultProcessFlowCommand);
                }
                return _createDefaultProcessFlowCommand;
            }
        }

        /// <summary>
        /// The plan id comes from the active mode, SSIS or standard. The last argument to
        /// CreateProcessFlow is true only when a plan is selected. A selected deploy package is
        /// applied first and the flow is still created afterwards, unlike the SSIS reset, which
        /// does one or the other.
        /// </summary>
        public void OnCreateDefaultProcessFlowCommand()
        {
            var targetPlanId = App.Instance.IsSSISEditPFEnabled ? SelectedProcessExecutionSSISPlan?.PlanId : SelectedProcessExecutionPlan?.PlanId;

            var notEmptyPackage = App.GetViewModel<DeployViewViewModel>().AllPackages.Where(l => l.IsSelected).FirstOrDefault();
            if (notEmptyPackage != null)
            {
                App.GetViewModel<DeployViewViewModel>().OnSelectPackageCommand(notEmptyPackage);
            }

            moduleManagment.CreateProcessFlow(true, targetPlanId, App.Instance.IsSSISEditPFEnabled, targetPlanId != null);
            ProcessFlowViewModel.SetProcessFlowSteps();
            OnPropertyChanged("SelectedExecutionPlan");
            OnPropertyChanged("SelectedProcessExecutionPlan");
            OnPropertyChanged("ProcessExecutionPlans");
        }

        public DelegateCommand CreateNewProcessFlowCommand
        {
            get
            {
                if (_createNewProcessFlowCommand == null)
                {
                    _createNewProcessFlowCommand = new DelegateCommand(OnCreateNewProcessFlowCommand, CanCreateNewProcessFlow);
                }
                return _createNewProcessFlowCommand;
            }
        }

        private bool CanCreateNewProcessFlow()
        {
            if (!String.IsNullOrEmpty(NewProcessPlanName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same trimmed, case-insensitive duplicate check and WARNING_7 prompt as the SSIS
        /// version, but creates a standard flow and no folder.
        /// </summary>
        private void OnCreateNewProcessFlowCommand()
        {
            if (!(String.IsNullOrWhiteSpace(NewProcessPlanName)))
            {
                if (Instance.ProcessExecutionPlans.Any(x => String.Equals(x.PlanId.Trim(), NewProcessPlanName.Trim(), StringComparison.InvariantCultureIgnoreCase)))
                {
                    MessageBoxResult dialogResult = WindowMessage.ShowWarning(ResourceMessages.Message("WARNING_7", "WARNING"));

                    if (dialogResult == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                moduleManagment.CreateProcessFlow(false, NewProcessPlanName, false);

                NewProcessPlanName = string.Empty;
            }
            OnPropertyChanged("NewProcessPlanName");
            OnPropertyChanged("SelectedProcessExecutionPlan");
            OnPropertyChanged("ProcessExecutionPlans");
            ProcessFlowViewModel.SetProcessFlowSteps();
        }

        public DelegateCommand RemoveProcessFlowCommand
        {
            get
            {
                if (_removeProcessFlowCommand == null)
                {
                    _removeProcessFlowCommand = new DelegateCommand(OnRemoveProcessFlowCommand, CanRemovePlan);
                }
                return _removeProcessFlowCommand;
            }
        }

        /// <summary>
        /// The default plan can never be removed, and nothing can be removed while no plan is
        /// selected.
        /// </summary>
        private bool CanRemovePlan()
        {
            if (SelectedProcessExecutionPlan != null)
                return !SelectedProcessExecutionPlan.IsDefault;

            return false;
        }

        /// <summary>
        /// After the removal the default plan is selected, and the editor's steps and selected plan
        /// are refreshed. INFO_29 logs the id, which is read before the removal.
        /// </summary>
        private void OnRemoveProcessFlowCommand()
        {
            if (!SelectedProcessExecutionPlan.IsDefault)
            {
                var id = SelectedProcessExecutionPlan.PlanId;
                Instance.ProcessExecutionPlans.Remove(SelectedProcessExecutionPlan);
                var plan = Instance.ProcessExecutionPlans.FirstOrDefault(x => x.IsDefault);
                if (plan != null) plan.IsSelected = true;
                OnPropertyChanged("SelectedProcessExecutionPlan");
                OnPropertyChanged("ProcessExecutionPlans");

                ProcessFlowViewModel.SetProcessFlowSteps();
                ProcessFlowViewModel.Refresh("SelectedExecutionPlan");

                Logger.LogInfo("INFO_29", id);
            }
        }

        public DelegateCommand LoadCustomProcessFlowCommand
        {
            get
            {
                if (_loadCustomProcessFlowCommand == null)
                {
                    _loadCustomProcessFlowCommand = new DelegateCommand(OnLoadCustomProcessFlowCommand);
                }
                return _loadCustomProcessFlowCommand;
            }
        }

        /// <summary>
        /// Re-scans custom procedures for the selected standard plan: stale steps are removed
        /// before the current files are added, and the instance is marked dirty.
        /// </summary>
        private void OnLoadCustomProcessFlowCommand()
        {
            RemoveOldCustomProcedures();
            LoadCustomProcedures();

            Instance.IsDirty = true;
            Refresh();

            ProcessFlowViewModel.PlanSteps.View.Refresh();
            OnPropertyChanged(nameof(ProcessExecutionPlans));
        }

        public DelegateCommand ProcessAllCommand
        {
            get
            {
                if (_processAllCommand == null)
                    _processAllCommand = new DelegateCommand(OnProcessAllCommand);
                return _processAllCommand;
            }
        }

        /// <summary>
        /// When tabular processing starts and the progress view is a ProgressView2, its properties
        /// are set again with the cancel command and null in the place where RunProcess gives the
        /// pause command.
        /// </summary>
        private void Value_ExecutionStageStartedEvent(ProcessExecutionStage ExecutionStage)
        {
            if (ExecutionStage == ProcessExecutionStage.TabularProcessing)
            {
                if (Progress is RenveRex.Common.View.ModalView.ProgressView2)
                    (Progress as RenveRex.Common.View.ModalView.ProgressView2).SetProperties(CancelProcessCommand, null, Logger);
            }
        }

        /// <summary>
        /// Every completion path (finished, cancelled, exception) detaches the stage handler. A
        /// path that skipped this would leave the handler attached for later runs.
        /// </summary>
        /// <summary>
        /// Each process command runs its service call on a TaskRunner with the main progress
        /// window, which can cancel and pause it.
        /// </summary>
        private void OnProcessAllCommand()
        {
            // The stage handler is attached only for a full run. Each of the three handlers passed
            // here detaches it again.
            processService.Value.ExecutionStageStartedEvent += Value_ExecutionStageStartedEvent;
            RunProcess(processService.Value.ProcessAll, OnProcessAllFinished, OnProcessAllCancaled, OnProcessAllException);
        }

        private void OnProcessStageCommand()
        {
            // The stage, warehouse and analysis runs share the full run's cancel handler.
            // Detaching a handler that was never attached has no effect on a standard .NET event.
            RunProcess(processService.Value.ProcessStage, OnProcessStageFinished, OnProcessAllCancaled, x => Logger.ShowError(x));
        }

        private void OnProcessDatawareHouseCommand()
        {
            RunProcess(processService.Value.ProcessDatawarehouse, OnProcessDWHFinished, OnProcessAllCancaled, x => Logger.ShowError(x));
        }

        private void OnProcessAnalysisDatabaseCommand()
        {
            RunProcess(processService.Value.ProcessAnalysisDatabase, OnProcessAnalysisDBFinished, OnProcessAllCancaled, x => Logger.ShowError(x));
        }

        /// <summary>
        /// Order matters. The log is shown first. The progress view gets the cancel and pause
        /// commands, and the runner is stored in the field they use. The runner's database-cancel
        /// event is wired to the service, so a cancel also stops the running command. Finally the
        /// single process is queued and started.
        /// </summary>
        private void RunProcess(Action<object> process, Action<object> finished, Action<object> canceled, Action<object> exception)
        {
            ShowLog();
            Progress = ProgressHelper.GetMainProgress(CancelProcessCommand, PauseProcessCommand);
            TaskRunner = new TaskRunner(Progress, finished, canceled, exception);
            TaskRunner.TaskCancelDatabaseExecution += processService.Value.CancelCurrentCommand;
            TaskRunner.AddQueue(process);
            TaskRunner.Run();
        }

        /// <summary>
        /// Runs on its own runner with no progress view, so it does not replace the stored
        /// processing runner.
        /// </summary>
        private void ChangeIncrementalUpdateOnDatabase()
        {
            TaskRunner runner = new TaskRunner(null, x => ChangeIncrementalUpdateOnDatabaseCompleted(), null, ChangeIncrementalUpdateOnDatabaseException);
            // The flag is copied into a local first, so the queued work uses the value chosen now,
            // not a later read of the property.
            bool isIncremental = InstanceProcessTypeInc;
            runner.AddQueue(() => processService.Value.ChangeProcessTypeOnDatabase(isIncremental));
            runner.Run();
        }

        /// <summary>
        /// Only successful completions save the instance; a cancelled or failed run does not.
        /// </summary>
        private void OnProcessAllFinished(object result)
        {
            processService.Value.ExecutionStageStartedEvent -= Value_ExecutionStageStartedEvent;
            MainWindow.Focus();
            Logger.LogInfo("INFO_30", true);
            SaveInstance();
        }

        private void OnProcessAllCancaled(object result)
        {
            processService.Value.ExecutionStageStartedEvent -= Value_ExecutionStageStartedEvent;
            Logger.LogWarning("WARNING_9");
        }

        private void OnProcessAllException(object result)
        {
            processService.Value.ExecutionStageStartedEvent -= Value_ExecutionStageStartedEvent;
            Logger.ShowError(result);
        }

        public DelegateCommand ProcessStageCommand
        {
            get
            {
                if (_processStageCommand == null)
                    _processStageCommand = new DelegateCommand(OnProcessStageCommand);
                return _processStageCommand;
            }
        }

        private void OnProcessStageFinished(object param)
        {
            Logger.LogInfo("INFO_31", true);
            OnProcessFinished();
        }

        /// <summary>
        /// Shared by the stage, warehouse and analysis completions: the instance is saved, then the
        /// main window is focused if there is one.
        /// </summary>
        private void OnProcessFinished()
        {
            SaveInstance();
            if (MainWindow != null) MainWindow.Focus();
        }

        public DelegateCommand ProcessDatawareHouseCommand
        {
            get
            {
                if (_processDatawareHouseCommand == null)
                    _processDatawareHouseCommand = new DelegateCommand(OnProcessDatawareHouseCommand);
                return _processDatawareHouseCommand;
            }
        }

        private void OnProcessDWHFinished(object param)
        {
            Logger.LogInfo("INFO_32", true);
            OnProcessFinished();
        }

        public DelegateCommand ProcessAnalysisDatabaseCommand
        {
            get
            {
                if (_processAnalysisDatabaseCommand == null)
                    _processAnalysisDatabaseCommand = new DelegateCommand(OnProcessAnalysisDatabaseCommand);
                return _processAnalysisDatabaseCommand;
            }
        }

        /// <summary>
        /// Unlike the other completions, this one logs no info message before saving.
        /// </summary>
        private void OnProcessAnalysisDBFinished(object param)
        {
            OnProcessFinished();
        }

        public DelegateCommand ProcessTypeChangedCommand
        {
            get
            {
                if (_processTypeChangedCommand == null)
                {
                    _processTypeChangedCommand = new DelegateCommand(OnProcessTypeChangedCommand);
                }
                return _processTypeChangedCommand;
            }
        }

        /// <summary>
        /// Marks the instance dirty so the process type choice gets saved, then raises
        /// InstanceProcessType and refreshes the tab.
        /// </summary>
        private void OnProcessTypeChangedCommand()
        {
            Instance.IsDirty = true;
            OnPropertyChanged("InstanceProcessType");
            Refresh();
        }

        public DelegateCommand CreateAgentJobCommand
        {
            get
            {
                if (_createAgentJobCommand == null)
                    _createAgentJobCommand = new DelegateCommand(OnCreateAgentJobCommand);
                return _createAgentJobCommand;
            }
        }

        public DelegateCommand ShowQuickUpdateWindow
        {
            get
            {
                if (_showQuickUpdateWindow == null) _showQuickUpdateWindow = new DelegateCommand(OnShowQuickUpdateWindow);
                return _showQuickUpdateWindow;
            }
        }

        /// <summary>
        /// Names the agent job after the current instance and raises the change for bindings.
        /// </summary>
        public void RefreshAgentJob()
        {
            DatabaseAgentJob.Name = Instance.Name;
            OnPropertyChanged("DatabaseAgentJob");
        }

        /// <summary>
        /// The job's process flow name follows the same SSIS or standard choice as the rest of the
        /// tab; with no flow selected the service creates no job. The frequency is always once a day. Only AgentJobException is caught here; other
        /// exceptions propagate to the caller.
        /// </summary>
        private void OnCreateAgentJobCommand()
        {
            // The name is refreshed first, so the job always carries the current instance name.
            RefreshAgentJob();
            DatabaseAgentJob.ProcessFlowName = App.Instance.IsSSISEditPFEnabled ?
                                                Instance.SelectedProcessExecutionSSISPlan?.PlanId : Instance.SelectedProcessExecutionPlan?.PlanId;
            try
            {
                AgentJobService.CreateAgentJob(AgentjobFrequency.OnceADay);
            }
            catch (AgentJobException exception)
            {
                Logger.LogError(exception.Code, exception.Message4BI(), exception.StackTrace);
            }
        }

        private void OnShowQuickUpdateWindow()
        {
            PreQuickUpdateReloadWizardSourcesTask();
        }

        /// <summary>
        /// Two steps are queued in order on a separate runner: a start message, then the wizard
        /// reload. The quick-update window opens only from the completion handler, after the data
        /// sources hold fresh cube objects.
        /// </summary>
        private void PreQuickUpdateReloadWizardSourcesTask()
        {
            ShowLog();

            TaskRunner preUpdateTaskRunner = new TaskRunner(null, OnReloadWizardCompleted, null, ReloadWizardSourcesException);
            preUpdateTaskRunner.AddQueue(() =>
            {
                Logger.LogInfo("INFO_WIZ_7", true);
            });

            preUpdateTaskRunner.AddQueue(() => ReloadWizardDataSources());
            preUpdateTaskRunner.Run(true);
        }

        private void ReloadWizardDataSources()
        {
            wizardDataSources.Value.ReloadWizardDataSources(false);
        }

        /// <summary>
        /// Builds the quick-update window from the main window, the instance's full name and a list
        /// copy of the reloaded tabular cube objects, and shows it modally.
        /// </summary>
        private void OnReloadWizardCompleted(object t)
        {
            Logger.LogInfo("INFO_WIZ_8", true);
            Thread.Sleep(100);

            var agentJobWindow = new GenerateQuickUpdateAgentJob(App?.MainWindow,
                                                                 App?.Instance?.InstanceFullName,
                                                                 wizardDataSources.Value.DataSource.TabularDatabaseObject.CubeObjects.ToList());
            agentJobWindow.ShowDialog();
        }

        /// <summary>
        /// A failed reload shows the error and refreshes every view; the quick-update window is not
        /// opened.
        /// </summary>
        private void ReloadWizardSourcesException(Object ex)
        {
            Logger.ShowError(ex);
            App.RefreshAll();
        }

        private void ChangeIncrementalUpdateOnDatabaseCompleted()
        {
            Logger.LogInfo("INFO_119", true);
        }

        /// <summary>
        /// A failed database update only logs WARNING_57. Instance.ProcessType keeps the value that
        /// was already set.
        /// </summary>
        private void ChangeIncrementalUpdateOnDatabaseException(object exception)
        {
            Logger.LogWarning("WARNING_57");
        }

        /// <summary>
        /// Removes custom steps whose procedures are no longer in the snapshot, dimension and fact
        /// folders. For SSIS it also checks that plan's own custom package folder. The steps are
        /// then renumbered. It returns early when the targeted plan is not selected.
        /// </summary>
        private void RemoveOldCustomProcedures(bool isSSIS = false)
        {
            if (isSSIS)
            {
                if (SelectedProcessExecutionSSISPlan == null) return;

                var fileHelper = new FileHelper(Logger);
                Instance.SelectedProcessExecutionSSISPlan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.Snapshot, Instance.InstancePath), EModuleType.Snapshot);
                Instance.SelectedProcessExecutionSSISPlan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.Dimensions, Instance.InstancePath), EModuleType.Dimension);
                Instance.SelectedProcessExecutionSSISPlan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.Facts, Instance.InstancePath), EModuleType.Fact);

                Instance.SelectedProcessExecutionSSISPlan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.CustomizationSSISPackages, Instance.InstancePath, Instance.SelectedProcessExecutionSSISPlan.PlanId), EModuleType.SSIS);

                Instance.SelectedProcessExecutionSSISPlan.RefreshIndexes();
                return;
            }

            if (Instance.SelectedProcessExecutionPlan == null) return;

            var fileHelper2 = new FileHelper(Logger);
            Instance.SelectedProcessExecutionPlan.RemoveOldCustomProcedures(fileHelper2.GetCustomProcedures(InstanceFolderType.Snapshot, Instance.InstancePath), EModuleType.Snapshot);
            Instance.SelectedProcessExecutionPlan.RemoveOldCustomProcedures(fileHelper2.GetCustomProcedures(InstanceFolderType.Dimensions, Instance.InstancePath), EModuleType.Dimension);
            Instance.SelectedProcessExecutionPlan.RemoveOldCustomProcedures(fileHelper2.GetCustomProcedures(InstanceFolderType.Facts, Instance.InstancePath), EModuleType.Fact);
            Instance.SelectedProcessExecutionPlan.RefreshIndexes();
        }

        /// <summary>
        /// Adds the custom procedures found in the snapshot, dimension and fact folders as steps,
        /// plus the plan's custom SSIS packages in SSIS mode, then renumbers. Only
        /// FileHelperException is caught and logged as ERROR_24; other errors propagate.
        /// </summary>
        private void LoadCustomProcedures(bool isSSIS = false)
        {
            // Each mode checks only the plan it uses, so a missing standard plan does not stop an
            // SSIS load.
            if (Instance.SelectedProcessExecutionPlan == null && !isSSIS) return;
            if (SelectedProcessExecutionSSISPlan == null && isSSIS) return;
            try
            {
                var fileHelper = new FileHelper(Logger);
                if (isSSIS)
                {
                    string planId = Instance.SelectedProcessExecutionSSISPlan.PlanId;
                    Instance.SelectedProcessExecutionSSISPlan.AddSnapshotSteps(fileHelper.GetCustomProcedures(InstanceFolderType.Snapshot, Instance.InstancePath));
                    Instance.SelectedProcessExecutionSSISPlan.AddDimensionSteps(fileHelper.GetCustomProcedures(InstanceFolderType.Dimensions, Instance.InstancePath));
                    Instance.SelectedProcessExecutionSSISPlan.AddFactSteps(fileHelper.GetCustomProcedures(InstanceFolderType.Facts, Instance.InstancePath));

                    Instance.SelectedProcessExecutionSSISPlan.AddSSISSteps(fileHelper.GetCustomProcedures(InstanceFolderType.CustomizationSSISPackages, Instance.InstancePath, planId));
                    Instance.SelectedProcessExecutionSSISPlan.RefreshIndexes();
                }
                else
                {
                    Instance.SelectedProcessExecutionPlan.AddSnapshotSteps(fileHelper.GetCustomProcedures(InstanceFolderType.Snapshot, Instance.InstancePath));
                    Instance.SelectedProcessExecutionPlan.AddDimensionSteps(fileHelper.GetCustomProcedures(InstanceFolderType.Dimensions, Instance.InstancePath));
                    Instance.SelectedProcessExecutionPlan.AddFactSteps(fileHelper.GetCustomProcedures(InstanceFolderType.Facts, Instance.InstancePath));
                    Instance.SelectedProcessExecutionPlan.RefreshIndexes();
                }
            }
            catch (FileHelperException)
            {
                Logger.LogError("ERROR_24");
            }
        }

        public ProcessFlowViewModel ProcessFlowViewModel => App.GetViewModel<ProcessFlowViewModel>();

        #endregion

        /// <summary>
        /// Reads and writes the shared App.Instance, so setting it here changes the instance that
        /// every other view model sees.
        /// </summary>
        public RenveRex.Model.RalreTo Instance
        {
            get { return App.Instance; }
            set
            {
                App.Instance = value;
                OnPropertyChanged("Instance");
            }
        }

        [Import("AppInstance")]
        AppInstance App { get; set; }

        [Import("LoggerService")]
        public LoggerService Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        [Import("LicenseCheck")]
        public ILicenseCheck LicenseCheck { get; set; }

        public event ShowLogHandler ShowLog;

        [Import]
        public ModuleManagment moduleManagment
        {
            get { return _moduleManagment; }
            set { _moduleManagment = value; }
        }

        /// <summary>
        /// Selected-plan changes are raised only when an instance exists. The given name and
        /// Instance are always raised.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            if (Instance != null)
            {
                OnPropertyChanged(nameof(SelectedProcessExecutionPlan));
                OnPropertyChanged(nameof(SelectedProcessExecutionSSISPlan));
            }

            OnPropertyChanged(propertyName);
            OnPropertyChanged(nameof(Instance));
        }

        /// <summary>
        /// Called when the tab is selected. The radio flags are set only when they differ from the
        /// instance, so that reselecting the tab does not set InstanceProcessTypeInc again and
        /// start another database update.
        /// </summary>
        public void OnSelected()
        {
            if (Instance != null)
            {
                if (InstanceProcessTypeFull != (Instance.ProcessType == Model.General.Instance.ProcessType.Full))
                    InstanceProcessTypeFull = (Instance.ProcessType == Model.General.Instance.ProcessType.Full);
                if (InstanceProcessTypeInc != (Instance.ProcessType == Model.General.Instance.ProcessType.Incremental))
                    InstanceProcessTypeInc = (Instance.ProcessType == Model.General.Instance.ProcessType.Incremental);
            }

            OnPropertyChanged(nameof(AvailableTabularProcessTypes));
            OnPropertyChanged(nameof(AvailableTabularProcessModes));

            Refresh();
        }

        private LoggerService _logger;
        private ModuleManagment _moduleManagment;

        /// <summary>
        /// The explicit interface events forward subscriptions to this object's own events, so
        /// ribbon and view listeners attach to the same handlers.
        /// </summary>
        event SaveInstanceHandler IRibbonViewModel.SaveInstanceEvent
        {
            add
            {
                this.SaveInstanceEvent += value;
            }
            remove
            {
                this.SaveInstanceEvent -= value;
            }
        }

        event EnableDisableRibbonHandler IRibbonViewModel.EnableDisableRibbonEvent
        {
            add
            {
                this.EnableDisableRibbonEvent += value;
            }
            remove
            {
                this.EnableDisableRibbonEvent -= value;
            }
        }

        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
        {
            add
            {
                this.ChangeSaveStateEvent += value;
            }
            remove
            {
                this.ChangeSaveStateEvent -= value;
            }
        }
    }
}
