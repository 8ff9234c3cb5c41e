/*
 * Backs the deploy ribbon tab: it adds, edits and removes database data sources on the current
 * instance, and it starts the deploy, process and schema-refresh jobs. Each long action raises
 * ShowLog, disables the ribbon and queues its work on a TaskRunner with the main progress view.
 * The runner then calls a finish, cancel or exception handler, and each of these enables the
 * ribbon again; most finish handlers also save the instance. The TaskRunner field always holds the
 * most recent runner, which is the one the cancel commands reach. An edit runs four queued steps
 * (save company and package selections, remove the old source, add the edited one, restore the
 * selections), and the two temp lists carry state between those steps and AddDataSource.
 */
using RenveRex.Common.ViewModel;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using RenveRex.Common.HelpClasses;
using System;
using System.Linq;
using System.Windows;
using RenveRex.Utility.Exceptions;
using RenveRex.Data.Module;
using RenveRex.Data.Helper;
using System.Collections.Generic;
using RenveRex.Model.UI;
using System.ComponentModel.Composition;
using RenveRex.RoboticTests;
using RenveRex.Model.Interface;

namespace RenveRex.ViewModel
{
    [ViewExport(typeof(DeployTabViewModel))]
    public partial class DeployTabViewModel : WorkspaceViewModel, IRibbonViewModel, IDeployTabViewModel
    {
        #region Imports
        /// <summary>
        /// Used only by AddDataSource, to select the saved packages again by module name.
        /// </summary>
        [Import]
        private ModuleManagment moduleManager { get; set; }

        /// <summary>
        /// Lazy, so the deployment service is created on the first read of Value, by a command or a
        /// handler.
        /// </summary>
        [Import(typeof(IDeploymentService))]
        private Lazy<IDeploymentService> deploymentService { get; set; }

        /// <summary>
        /// Reads and writes through the imported AppInstance; the setter also raises a change for
        /// Instance so bindings on the instance refresh.
        /// </summary>
        public RalreTo Instance
        {
            get { return App.Instance; }
            set
            {
                App.Instance = value;
                OnPropertyChanged("Instance");
            }
        }

        [Import("AppInstance")]
        private AppInstance App { get; set; }

        /// <summary>
        /// Falls back to an empty string while App is not yet imported. OnDeployedAllFinished
        /// writes this value into the instance.
        /// </summary>
        public string RenveRexVersion
        {
            get { return this.App != null ? this.App.RenveRexVersion : string.Empty; }
        }

        [Import]
        public ILicenseProvider LicenseProvider { get; set; }

        /// <summary>
        /// Resolved from App on each get; OnShowCompaniesCommand opens it as a tab.
        /// </summary>
        public CompaniesViewViewModel CompaniesViewViewModel
        {
            get
            {
                return App.GetViewModel<CompaniesStepViewModel>();
            }
        }

        /// <summary>
        /// Resolved from App on each get; OnShowModulesCommand opens it as a tab.
        /// </summary>
        public DeployViewViewModel DeployViewViewModel
        {
            get
            {
                return App.GetViewModel<DeployViewViewModel>();
            }
        }

        /// <summary>
        /// Resolved from App on each get; the finish handlers also fetch this view model directly
        /// to re-import custom tables.
        /// </summary>
        public TableColumnsViewViewModel TableColumnsViewViewModel
        {
            get
            {
                return App.GetViewModel<TableColumnsViewViewModel>();
            }
        }

        /// <summary>
        /// Read only by OnDeployAndProcessAll, which runs ProcessAll after DeployAll in the same
        /// queued action.
        /// </summary>
        [Import]
        private Lazy<IProcessService> processService;

        /// <summary>
        /// Backed by _logger. The handlers use it both to show errors to the user and to write them
        /// to the log.
        /// </summary>
        [Import("LoggerService")]
        public LoggerService Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        #endregion

        #region Collections

        /// <summary>
        /// Set as owner of the data source dialogs and focused again after deploy jobs finish or
        /// fail.
        /// </summary>
        public System.Windows.Window MainWindow
        {
            get { return App.MainWindow; }
        }

        /// <summary>
        /// The show and manage handlers call this event directly, so it must have a subscriber
        /// before those commands run.
        /// </summary>
        public event TabOpenHandler OpenTab;

        #endregion Collections

        #region Declarations

        /// <summary>
        /// Progress view of the latest deployment. RunDeployment creates it with the
        /// cancel-deployment command attached.
        /// </summary>
        private IProgressView Progress;
        private DatabaseDataSource _selectedDataSource = null;
        private bool _IsDeployOnlyManualScripts = false;
        /// <summary>
        /// Replaced by every new job. OnCancelProcess and OnCancelDeployment only act while this
        /// runner is executing.
        /// </summary>
        private TaskRunner TaskRunner = null;
        private bool _ManageResult = false;
        private LoggerService _logger;
        /// <summary>
        /// Filled by SaveCurrentCompanyPackageSettings, read by RestoreCurrentCompanyPackageSetting
        /// and set back to null at the end of the restore.
        /// </summary>
        private List<Company> tempSelectedCompanies = null;
        /// <summary>
        /// Holds the instance's packages only when the instance had exactly one source at save
        /// time; otherwise null, and AddDataSource then selects nothing.
        /// </summary>
        private List<string> tempSelectedPackages = null;


        [Import("LicenseCheck")]
        public ILicenseCheck LicenseCheck { get; set; }

        /// <summary>
        /// Carries out the adding, removing and saving of data sources and the setting of data
        /// versions on the instance.
        /// </summary>
        [Import]
        private IRalreToService instanceService;

        /// <summary>
        /// Passed to the dialog that edits a source which is not a cloud source.
        /// </summary>
        [Import]
        IConnector Connector;
        #endregion

        #region DataContext
        /// <summary>
        /// Target of the edit and remove commands, and null when nothing is selected, which both
        /// commands check first.
        /// </summary>
        public DatabaseDataSource SelectedDataSource
        {
            get { return _selectedDataSource; }
            set
            {
                _selectedDataSource = value;
                OnPropertyChanged("SelectedDataSource");
            }
        }
        /// <summary>
        /// Returns a new collection on every get, so adding to it does not change the instance's
        /// list. Returns null when there is no instance.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<DatabaseDataSource> DataSources
        {
            get
            {
                if (Instance == null) return null;
                return new System.Collections.ObjectModel.ObservableCollection<DatabaseDataSource>(Instance.DataSources);
            }
        }

        /// <summary>
        /// Only sources whose IsTenantMode is false. RemoveDatasource raises a change for this
        /// property so bindings rebuild it.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<DatabaseDataSource> DataSourcesMultiTenant
        {
            get
            {
                if (Instance == null) return null;
                return new System.Collections.ObjectModel.ObservableCollection<DatabaseDataSource>(Instance.DataSources.Where(o => o.IsTenantMode == false).ToArray());
            }
        }

        /// <summary>
        /// A new copy of the instance's plans on every get.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ProcessExecutionPlan> ProcessExecutionPlans
        {
            get
            {
                return new System.Collections.ObjectModel.ObservableCollection<ProcessExecutionPlan>(Instance.ProcessExecutionPlans);
            }
        }

        /// <summary>
        /// A new copy of the instance's SSIS plans on every get.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ProcessExecutionPlan> ProcessExecutionSSISPlans
        {
            get
            {
                return new System.Collections.ObjectModel.ObservableCollection<ProcessExecutionPlan>(Instance.ProcessExecutionSSISPlans);
            }
        }

        /// <summary>
        /// The value lives on App.Instance. The setter also raises a change for Instance so other
        /// bindings on the instance pick up the flag.
        /// </summary>
        public bool IsDeployOnlyManualScripts
        {
            get { return App.Instance.DeployOnlyManualScripts; }
            set
            {
                _IsDeployOnlyManualScripts = value;
                App.Instance.DeployOnlyManualScripts = value;
                OnPropertyChanged("Instance");
                OnPropertyChanged("IsDeployOnlyManualScripts");
            }
        }

        #endregion DataContext

        #region Commands

        /// <summary>
        /// Each command below is built on the first get and then cached, so every binding gets the
        /// same command object.
        /// </summary>
        private DelegateCommand _editDataSourceCommand = null;
        public DelegateCommand EditDataSourceCommand
        {
            get
            {
                if (_editDataSourceCommand == null)
                {
                    _editDataSourceCommand = new DelegateCommand(OnEditDataSourceCommand);
                }

                return _editDataSourceCommand;
            }
        }

        private DelegateCommand _addNewDataSourceCommand = null;
        public DelegateCommand AddNewDataSourceCommand
        {
            get
            {
                if (_addNewDataSourceCommand == null)
                    _addNewDataSourceCommand = new DelegateCommand(OnAddNewDataSource);

                return _addNewDataSourceCommand;
            }
        }
        private DelegateCommand _removeDataSourceCommand = null;
        public DelegateCommand RemoveDataSourceCommand
        {
            get
            {
                if (_removeDataSourceCommand == null)
                    _removeDataSourceCommand = new DelegateCommand(OnRemoveDataSourceCommand);

                return _removeDataSourceCommand;
            }
        }

        private DelegateCommand _showCompaniesCommand = null;
        public DelegateCommand ShowCompaniesCommand
        {
            get
            {
                if (_showCompaniesCommand == null)
                {
                    _showCompaniesCommand = new DelegateCommand(OnShowCompaniesCommand);
                }
                return _showCompaniesCommand;
            }
        }

        private DelegateCommand _showModulesCommand = null;
        public DelegateCommand ShowModulesCommand
        {
            get
            {
                if (_showModulesCommand == null)
                    _showModulesCommand = new DelegateCommand(OnShowModulesCommand);

                return _showModulesCommand;
            }
        }

        private DelegateCommand _deployModulesCommand = null;
        public DelegateCommand DeployModulesCommand
        {
            get
            {
                if (_deployModulesCommand == null)
                    _deployModulesCommand = new DelegateCommand(OnDeployModulesCommand);

                return _deployModulesCommand;
            }
        }

        private DelegateCommand _deployStageCommand = null;
        public DelegateCommand DeployStageCommand
        {
            get
            {
                if (_deployStageCommand == null)
                    _deployStageCommand = new DelegateCommand(OnDeployStageCommand);

                return _deployStageCommand;
            }
        }

        private DelegateCommand _deployFrameworkCommand = null;
        public DelegateCommand DeployFrameworkCommand
        {
            get
            {
                if (_deployFrameworkCommand == null)
                    _deployFrameworkCommand = new DelegateCommand(OnDeployFrameworkCommand);

                return _deployFrameworkCommand;
            }
        }

        /// <summary>
        /// Its schema-table refresh runs in GetDBTablesSchemas, and OnManageDWHFinished opens it as
        /// a tab.
        /// </summary>
        public SetupDeployViewModel ManageDeploy
        {
            get
            {
                return App.GetViewModel<SetupDeployViewModel>();
            }
        }

        private DelegateCommand _ManageDWHCommand = null;
        public DelegateCommand ManageDWHCommand
        {
            get
            {
                if (_ManageDWHCommand == null)
                    _ManageDWHCommand = new DelegateCommand(OnManageDWHCommand);

                return _ManageDWHCommand;
            }
        }

        /// <summary>
        /// A plain flag with no logic in this class.
        /// </summary>
        public bool ManageResult
        {
            get { return _ManageResult; }
            set { _ManageResult = value; }
        }

        /// <summary>
        /// Refreshes the schema tables on a background task and opens the schema management tab
        /// only when that finishes, with the ribbon enabled again.
        /// </summary>
        private void OnManageDWHCommand()
        {
            // Closes any open info message before the log is shown and the ribbon is disabled.
            App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();
            EnableDisableRibbon(false);
            ShowLog();
            IProgressView progress = ProgressHelper.GetMainProgress();
            // No handler for expected exceptions is given. An unexpected failure goes to
            // OnUnHandledActionException, which also enables the ribbon again.
            TaskRunner = new TaskRunner(progress, OnManageDWHFinished, null, OnUnHandledActionException);
            TaskRunner.AddQueue(() =>
            {
                GetDBTablesSchemas();
            });
            TaskRunner.Run();
        }

        /// <summary>
        /// Called as the single queued step of OnManageDWHCommand.
        /// </summary>
        public void GetDBTablesSchemas()
        {           
            try
            {
                // Any exception from the refresh is discarded here, so the instance is still saved
                // and the job reaches OnManageDWHFinished even when the refresh fails.
                ManageDeploy.OnRefreshSchemaTablesCommand();
            }
            catch(Exception)
            {
                ;
            }
            SaveInstance();
        }

        /// <summary>
        /// The schema management tab is a workspace, not a wizard (nothing closes it): the program
        /// stays out of wizard mode, so the companies step still writes to the warehouse.
        /// </summary>
        private void OnManageDWHFinished(object obj)
        {
            // Raised again on completion, then the ribbon is enabled before the tab opens.
            ShowLog();
            EnableDisableRibbon(true);
            OpenTab(ManageDeploy);
        }

        /// <summary>
        /// Bound to the analysis database's KeepRolesAndPermissions setting. Changes are made on
        /// the live deploy configuration.
        /// </summary>
        public bool KeepAnalysisDB
        {
            get { return Instance.DeployConfiguration.Analysis.KeepRolesAndPermissions; }
            set
            {
                Instance.DeployConfiguration.Analysis.KeepRolesAndPermissions = value;
                OnPropertyChanged("Instance");
                OnPropertyChanged("KeepAnalysisDB");
            }
        }
        /// <summary>
        /// Bound to the warehouse's Keep setting in the deploy configuration.
        /// </summary>
        public bool KeepDWHDB
        {
            get { return Instance.DeployConfiguration.DWH.Keep; }
            set
            {
                Instance.DeployConfiguration.DWH.Keep = value;
                OnPropertyChanged("Instance");
                OnPropertyChanged("KeepDWHDB");
            }
        }
        private DelegateCommand _deployDataWarehouseCommand = null;
        public DelegateCommand DeployDataWarehouseCommand
        {
            get
            {
                if (_deployDataWarehouseCommand == null)
                    _deployDataWarehouseCommand = new DelegateCommand(OnDeployDataWarehouseCommand);

                return _deployDataWarehouseCommand;
            }
        }

        private DelegateCommand _deployAnalysisDatabaseCommand = null;
        public DelegateCommand DeployAnalysisDatabaseCommand
        {
            get
            {
                if (_deployAnalysisDatabaseCommand == null)
                    _deployAnalysisDatabaseCommand = new DelegateCommand(OnDeployAnalysisDatabaseCommand);

                return _deployAnalysisDatabaseCommand;
            }
        }

        private DelegateCommand _cancelDeploymentCommand = null;
        public DelegateCommand CancelDeploymentCommand
        {
            get
            {
                if (_cancelDeploymentCommand == null)
                {
                    _cancelDeploymentCommand = new DelegateCommand(OnCancelDeployment);
                }

                return _cancelDeploymentCommand;
            }
        }

        private DelegateCommand _deployAndProcessAll = null;
        public DelegateCommand DeployAndProcessAll
        {
            get
            {
                if (_deployAndProcessAll == null)
                    _deployAndProcessAll = new DelegateCommand(OnDeployAndProcessAll);
                return _deployAndProcessAll;
            }
        }

        /// <summary>
        /// Auto processing is turned off on failure too, so a later single deploy does not also
        /// process. The error is shown and a robotic-test error entry is written.
        /// </summary>
        private void OnDeployAndProcessAllException(object obj)
        {
            deploymentService.Value.SetAutoProcess(false);
            EnableDisableRibbon(true);
            MainWindow.Focus();
            Logger.ShowError(obj);
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.Deploy, LogTypeEnum.Error, "Error while instance deploy and process all");
        }

        private DelegateCommand _cancelProcessCommand = null;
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
        /// Cancellation is only requested while a job is executing. Otherwise (also before any job
        /// has run) the command does nothing.
        /// </summary>
        private void OnCancelProcess()
        {
            if (TaskRunner?.IsExecuting == true)
            {
                TaskRunner.Cancel();
            }
        }

        /// <summary>
        /// Turns auto processing off, enables the ribbon, logs INFO_30, saves the instance and
        /// writes a robotic-test info entry.
        /// </summary>
        private void OnDeployAndProcessAllFinished(object obj)
        {
            deploymentService.Value.SetAutoProcess(false);
            EnableDisableRibbon(true);
            MainWindow.Focus();
            Logger.LogInfo("INFO_30", true);
            SaveInstance();
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.Deploy, LogTypeEnum.Info, "Instance deploy and process all");
        }

        /// <summary>
        /// A cancel only turns auto processing off and enables the ribbon; it shows no message and
        /// does not save.
        /// </summary>
        private void OnDeployAndProcessAllCanceled(object obj)
        {
            deploymentService.Value.SetAutoProcess(false);
            EnableDisableRibbon(true);
            MainWindow.Focus();
        }

        /// <summary>
        /// Passed to the main progress view by RunDeployment, so the progress window can cancel the
        /// running deployment.
        /// </summary>
        private void OnCancelDeployment()
        {
            if (TaskRunner?.IsExecuting == true) TaskRunner.Cancel();
        }
        #endregion

        #region Functions

        /// <summary>
        /// A source is edited by removing it and adding the edited copy, both inside one queued
        /// job.
        /// </summary>
        private void OnEditDataSourceCommand()
        {
            try
            {
                if (SelectedDataSource == null)
                {
                    WindowMessage.ShowWarning(ResourceMessages.Message("WARNING_41_2", "WARNING"), MessageBoxButton.OK);
                    return;
                }

                // A source with DatabaseNameApp set is refused with ERROR_271 and cannot be edited
                // here.
                if (!string.IsNullOrEmpty(SelectedDataSource.DatabaseNameApp))
                {
                    Logger.ShowError("ERROR_271", new string[] { SelectedDataSource.DatabaseName });
                    return;
                }

                // The clone is taken before any dialog opens. It keeps the pre-edit values whose
                // companies are saved and which the queue removes.
                var oldDS = SelectedDataSource.Clone();

                if (SelectedDataSource.IsCloudSource)
                {
                    var win = new RenveRex.Common.View.ModalView.EditBCCloudDataSourceWindow();
                    win.ViewModel = new RenveRex.Common.ViewModel.ModalViewModel.EditCloudDataSourceWindowViewModel(oldDS,
                     SelectedDataSource.GetConnectionString(
                         true, false),
                         win);
                    win.Owner = MainWindow;
                    win.ShowDialog();

                    // Nothing is queued unless the dialog returns true; a cancelled dialog leaves
                    // the instance untouched.
                    if (win.DialogResult == true)
                    {
                        Instance.IsDirty = true;

                        // The edited source is cloned, marked with ADF.IsEditDS, and given the
                        // dialog's CloudDataSourceID explicitly.
                        DatabaseDataSource newDS = win.ViewModel.DatabaseDataSource.Clone();
                        newDS.ADF.IsEditDS = true;
                        newDS.CloudDataSourceID = win.ViewModel.DatabaseDataSource.CloudDataSourceID;

                        EnableDisableRibbon(false);

                        ShowLog();

                        IProgressView progress = ProgressHelper.GetMainProgress();
                        TaskRunner = new TaskRunner(progress, OnEditDataSourceFinished,
                            AddDataSourceException, OnUnHandledActionException);

                        // Saving runs first, while the old source is still on the instance.
                        // Restoring runs last, so it can match the saved companies against those
                        // of the added source. AddDataSource also reads the saved packages, so it
                        // must follow the save.
                        TaskRunner.AddQueue(() =>
                        {
                            SaveCurrentCompanyPackageSettings(oldDS);
                        });
                        TaskRunner.AddQueue(() =>
                        {
                            RemoveDatasource(oldDS, false);
                        });
                        TaskRunner.AddQueue(() =>
                        {
                            AddDataSource(newDS);
                        });
                        TaskRunner.AddQueue(() =>
                        {
                            RestoreCurrentCompanyPackageSetting();
                        });
                        TaskRunner.Run();
                    }
                }
                else
                {
                    var win = new RenveRex.Common.View.ModalView.EditDataSourceWindow();
                    // The connection string handed to the dialog comes from the instance's source
                    // that has the same ID as the selection.
                    win.ViewModel = new RenveRex.Common.ViewModel.ModalViewModel.EditDataSourceWindowViewModel(this.Connector, SelectedDataSource, Instance.DynamicsVersions, SelectedDataSource.ADF, Instance.DataSources.FirstOrDefault(x => x.ID == SelectedDataSource.ID).GetConnectionString(true, false));
                    win.Owner = MainWindow;
                    
                    win.ShowDialog();

                    if (win.DialogResult == true)
                    {
                        Instance.IsDirty = true;

                        // Same four-step queue as the cloud branch, but with no ADF flag or cloud
                        // ID set on the clone.
                        DatabaseDataSource newDS = win.ViewModel.DatabaseDataSource.Clone();

                        EnableDisableRibbon(false);

                        ShowLog();

                        IProgressView progress = ProgressHelper.GetMainProgress();
                        TaskRunner = new TaskRunner(progress, OnEditDataSourceFinished,
                            AddDataSourceException, OnUnHandledActionException);

                        TaskRunner.AddQueue(() =>
                        {
                            SaveCurrentCompanyPackageSettings(oldDS);
                        });
                        TaskRunner.AddQueue(() =>
                        {
                            RemoveDatasource(oldDS, false);
                        });
                        TaskRunner.AddQueue(() =>
                        {
                            AddDataSource(newDS);
                        });
                        TaskRunner.AddQueue(() =>
                        {
                            RestoreCurrentCompanyPackageSetting();
                        });
                        TaskRunner.Run();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only errors from the checks and dialogs get here. Failures inside the queued
                // steps go to the runner's handlers instead.
                BI4Exception be4Exception = new BI4Exception("ERROR_13", "Editing datasource information caused some errors!", ex, "DeployTabViewModel.OnEditDataSourceCommand");
                Logger.ShowError(be4Exception);
            }
        }

        /// <summary>
        /// Adds a source through a dialog, after the license check, and deploys it on a background
        /// job.
        /// </summary>
        private void OnAddNewDataSource()
        {
            try
            {
                DataSourceWindowViewModel datasourceDataContext = null;

                if (LicenseCheck.CanAddNewDataSource())
                {
                    datasourceDataContext = App.GetViewModel<DataSourceWindowViewModel>();

                    // When the instance already has a cloud source, the dialog's source gets a new
                    // ADF object pre-filled with the first cloud source's account name, container
                    // name and blob key.
                    if (Instance.DataSources.Any(x => x.IsCloudSource))
                    {
                        RenveRex.Model.General.Database.DatabaseADF cloudADF = Instance.DataSources.FirstOrDefault(x => x.IsCloudSource).ADF;
                        datasourceDataContext.DatabaseDataSource.ADF = new RenveRex.Model.General.Database.DatabaseADF();
                        datasourceDataContext.DatabaseDataSource.ADF.ADFAccountName = cloudADF.ADFAccountName;
                        datasourceDataContext.DatabaseDataSource.ADF.ADFContainerName = cloudADF.ADFContainerName;
                        datasourceDataContext.DatabaseDataSource.ADF.ADFBlobKey = cloudADF.ADFBlobKey;
                    }
                    datasourceDataContext.ResetViewModel();
                    var dsWindow = new RenveRex.Common.View.DataSourceWindow(MainWindow, datasourceDataContext);
                    dsWindow.ShowDialog();

                    if (dsWindow.DialogResult == true)
                    {
                        // A duplicate is a source with the same database name and server instance
                        // name, both compared after ToUpperTrim on each side.
                        if (!DataSourceExists(datasourceDataContext.DatabaseDataSource))
                        {
                            if (!Instance.DataSources.Any(instanceDataSource =>
                               instanceDataSource.DatabaseName.ToUpperTrim() == datasourceDataContext.DatabaseDataSource.DatabaseName.ToUpperTrim() &&
                               instanceDataSource.ServerInstanceName.ToUpperTrim() == datasourceDataContext.DatabaseDataSource.ServerInstanceName.ToUpperTrim()))
                            {
                                ShowLog();
                                EnableDisableRibbon(false);
                                // The job is given a clone, so replacing the dialog's source on
                                // the next line does not touch the job's argument.
                                // OnGetDataSourceTaskFinished then rebuilds flows and saves.
                                TaskRunner.Factory.Run(AddDataSource, OnGetDataSourceTaskFinished, AddDataSourceException
                                    , datasourceDataContext.DatabaseDataSource.Clone(), OnUnHandledActionException, ProgressHelper.GetMainProgress()
                                    );

                                //reset datasources
                                datasourceDataContext.DatabaseDataSource = new DatabaseDataSource();
                            }
                            else
                            {
                                WindowMessage.ShowWarning("Datasource [" + datasourceDataContext.DatabaseDataSource.ID + "] is already added to the instance collection! Please choose another one", "",false, MessageBoxButton.OK);
                            }
                        }
                        else
                        {
                            // The warning names the rejected source by its ID.
                            Logger.ShowWarning("WARNING_4", new string[] { datasourceDataContext.DatabaseDataSource.ID });
                        }
                    }
                }
                else
                {
                    Logger.ShowWarning("WARNING_2");

                    // Besides the warning, logs how many sources the instance already has.
                    if (Instance != null && Instance.DataSources != null && Instance.DataSources.Count > 0)
                    {
                        Logger.LogWarning("WARNING_3", new string[] { Instance.DataSources.Count.ToString() });
                    }
                }

                //reset datasources
                if (!datasourceDataContext.IsNull()) datasourceDataContext.DatabaseDataSource = new DatabaseDataSource();
            }
            catch (Exception ex)
            {
                // Logged only, not shown, unlike errors inside the queued job.
                Logger.LogError("ERROR_180", "An unknown exception occured while adding the new datasource:\n\n" + ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Used as the last-resort handler of each runner in this class; it enables the ribbon
        /// again and shows the error.
        /// </summary>
        private void OnUnHandledActionException(object exception)
        {
            EnableDisableRibbon(true);
            Logger.ShowError(exception);
        }

        /// <summary>
        /// Expected-error handler for the add and edit jobs, so a failed add does not leave the
        /// ribbon disabled.
        /// </summary>
        private void AddDataSourceException(object exception)
        {
            EnableDisableRibbon(true);
            Logger.ShowError(exception);
        }

        /// <summary>
        /// Runs on the task runner's worker as well as in the edit queue. The source is wrapped in
        /// the instance's model type before it is handed to the instance service and deployed.
        /// </summary>
        public void AddDataSource(DatabaseDataSource ds)
        {
            DatabaseDataSource datasource = null;

            // This is an exact type check. A tenant source keeps its tenant type, and every other
            // type, including any subclass of the tenant type, is wrapped with the current
            // instance (an AX instance's as the AXDatabaseDataSource its file and AX code keep).
            if (ds.GetType() == typeof(Model.Nav.NavDatabaseDataSourceTenat))
            {
                datasource = new Model.Nav.NavDatabaseDataSourceTenat(ds, Instance);
            }
            else if (Instance is Model.AX.BI4AXInstance) {
                datasource = new Model.AX.AXDatabaseDataSource(ds) { IsDataSourceAzure = ds.IsDataSourceAzure };
            }
            else {
                datasource = new Model.Nav.NavDatabaseDataSource(ds, Instance);
            }
            // Each added source gets the next generated color before it is handed to the instance
            // service.
            datasource.Color = ColorGenerator.NextColor();
            instanceService.AddNewDataSource(datasource);

            //check for existing selected packages and select them 
            if (!tempSelectedPackages.IsNull() && Instance.DataSources.Count == 1)
            {
                foreach (var pckName in tempSelectedPackages)
                {
                    var pkg = moduleManager.ModuleRepository.AllPackages.SingleOrDefault(lp => moduleManager.ModuleRepository.GetModuleMetaData(lp).ModuleName == pckName);
                    if (!pkg.IsNull()) pkg.IsSelected = true;
                }
            }

            // The versions include the new source's before the deploy picks its scripts by them (a
            // new instance's warehouse framework is created there).
            instanceService.SetDataVersions();
            bool dsUpdate = deploymentService.Value.DeployDataSource(datasource);
        }

        /// <summary>
        /// Removes the selected source on a background job; RemoveDatasourceFinished then rebuilds
        /// views and saves.
        /// </summary>
        private void OnRemoveDataSourceCommand()
        {
            if (SelectedDataSource == null)
            {
                WindowMessage.ShowWarning(ResourceMessages.Message("WARNING_41", "WARNING"), MessageBoxButton.OK);
                return;
            }

            ShowLog();
            EnableDisableRibbon(false);

            IProgressView progress = ProgressHelper.GetMainProgress();
            TaskRunner = new TaskRunner(progress, RemoveDatasourceFinished, RemoveDataSourceException, OnUnHandledActionException);
            TaskRunner.AddQueue(() =>
            {
                // The lambda reads SelectedDataSource when the job runs, not when it is queued.
                // Passing true here differs from the edit path, which passes false.
                RemoveDatasource(SelectedDataSource, true);
            });
            TaskRunner.Run();
        }

        /// <summary>
        /// The error is logged, not shown. An exception is logged with its code and a message
        /// (Message4BI for a BI4Exception); any other value logs ERROR_167.
        /// </summary>
        public void RemoveDataSourceException(object param)
        {
            EnableDisableRibbon(true);
            if (param.IsException())
                Logger.LogError((param as Exception).Code(), param is BI4Exception ? (param as BI4Exception).Message4BI() : (param as Exception).Message, (param as Exception).StackTrace);
            else
                Logger.LogErrorWithParams("ERROR_167");
        }

        /// <summary>
        /// Custom tables, the current process flow and merged tables are refreshed only while
        /// sources remain. With none left, every workspace is closed instead of refreshing all
        /// views.
        /// </summary>
        public void RemoveDatasourceFinished(object param)
        {
            try
            {
                if (Instance.DataSources.Count > 0)
                {
                    Instance.SaveInstanceSessionDateTimeProperties();
                    App.GetViewModel<TableColumnsViewViewModel>().ImportCustomisedTablesColumns(InstanceFolderType.ETL);
                    App.GetViewModel<ProcessFlowViewModel>().UpdateCurrentProcessFlow();
                    App.GetViewModel<TableColumnsViewViewModel>().SetMergedTables();
                }
                App.GetViewModel<ProcessFlowViewModel>().SetProcessFlowSteps();
                Instance.IsDirty = true;
                Instance.Refresh("HasProcessPlan");
                App.RefreshViews<IRibbonViewModel>();
                if (Instance.DataSources.Count == 0)
                {
                    App.GetViewModel<MainWindowViewModel>().OnCloseAllWorkspaces();
                }
                else
                {
                    App.RefreshAll();
                }
                Logger.LogInfo("INFO_18", true);
                EnableDisableRibbon(true);
                // Saves last, after the ribbon is enabled and the success message is logged.
                instanceService.SaveInstance();
            }
            catch (Exception ex)
            {
                Logger.LogError("ERROR_180", "An unknown exception occured while updating instance settings:\n\n" + ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Snapshot step of the edit queue. It clones each selected company together with its
        /// dimensions.
        /// </summary>
        public void SaveCurrentCompanyPackageSettings(DatabaseDataSource oldDS)
        {
            try
            {
                var cmps = Instance.Companies.Where(c => c.IsSelected);

                tempSelectedCompanies = new List<Company>();
                foreach (var company in cmps)
                {
                    Company tempCompany = company.Clone();
                    company.CopyDimensionsTo(tempCompany);
                    tempSelectedCompanies.Add(tempCompany);
                }

                // Packages are kept only when the source being edited is the instance's only one;
                // with two or more sources the list is null and AddDataSource selects nothing.
                if (Instance.DataSources.Count == 1)
                {
                    tempSelectedPackages = new List<string>();
                    foreach (var pck in Instance.Packages)
                        tempSelectedPackages.Add(pck);
                }
                else
                {
                    tempSelectedPackages = null;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("ERROR_180", "An exception occured while saving company package settings:\n\n" + ex.Message, ex.StackTrace);
                // Rethrows after logging, so the failure still reaches the caller.
                throw;
            }
        }

        /// <summary>
        /// Must run after SaveCurrentCompanyPackageSettings, since tempSelectedCompanies is read
        /// without a null check.
        /// </summary>
        public void RestoreCurrentCompanyPackageSetting()
        {
            foreach (var tsc in tempSelectedCompanies)
            {
                Company company;
                // If any company on the instance is a cloud source, companies are matched by
                // CloudDataSourceID and name; otherwise by DataSourceID and name. SingleOrDefault
                // throws on two matches.
                if (Instance.Companies.Any(x=>x.IsCloudSource))
                    company = Instance.Companies.SingleOrDefault(c => c.CloudDataSourceID == tsc.CloudDataSourceID && c.Name == tsc.Name);
                else
                     company = Instance.Companies.SingleOrDefault(c => c.DataSourceID == tsc.DataSourceID && c.Name == tsc.Name);


                if (!company.IsNull())
                {
                    company.CopyFrom(tsc);
                    company.CopyDimensionsFrom(tsc);
                }
                // A saved company with no match on the re-added source is skipped.
                if (company.IsNull()) continue;
                //check if the country is existing
                CompanyObject co = company.AllCountries.SingleOrDefault(country => country.Code == tsc.CountryCode && country.Name == tsc.CountryName);
                // If the saved country code and name are not in AllCountries, the last entry is
                // overwritten with the company's current CountryCode and CountryName, which
                // CopyFrom has just set.
                if (co.IsNull())
                {
                    company.AllCountries.Last().Code = company.CountryCode;
                    company.AllCountries.Last().Name = company.CountryName;
                }

                //check if the additional currency is existing
                string cr = company.AllCurrencies.SingleOrDefault(currency => currency == tsc.AdditionalCurrency);
                // If the saved additional currency is not in AllCurrencies, the last entry is
                // replaced by the company's AdditionalCurrency. For example [EUR, USD] with
                // AdditionalCurrency GBP becomes [EUR, GBP].
                if (cr.IsNull())
                {
                    company.AllCurrencies.RemoveAt(company.AllCurrencies.Count - 1);
                    company.AllCurrencies.Add(company.AdditionalCurrency);
                }
            }
            // Cleared so a later plain add neither restores nor reselects stale selections.
            tempSelectedCompanies = null;
            tempSelectedPackages = null;
        }

        /// <summary>
        /// Shared by the remove command and the edit queue. The flag is passed straight to the
        /// instance service.
        /// </summary>
        public void RemoveDatasource(DatabaseDataSource selectedDataSource, bool restoreInstanceData)
        {
            Logger.LogInfo("INFO_16", true, new string[1] { selectedDataSource.ID });
            instanceService.RemoveDataSource(selectedDataSource, restoreInstanceData);
            OnPropertyChanged("DataSourcesMultiTenant");
        }

        /// <summary>
        /// Opens the companies view model as a tab through OpenTab.
        /// </summary>
        private void OnShowCompaniesCommand()
        {
            OpenTab(CompaniesViewViewModel);
        }

        /// <summary>
        /// Opens the deploy view model as a tab through OpenTab.
        /// </summary>
        private void OnShowModulesCommand()
        {
            OpenTab(DeployViewViewModel);
        }

        /// <summary>
        /// Each deploy command runs its deployment service call on a TaskRunner with the main
        /// progress window, which can cancel it.
        /// </summary>
        private void RunDeployment(Action<object> deploy, Action<object> finished, Action<object> canceled = null, Action<object> exception = null)
        {
            ShowLog();
            Progress = ProgressHelper.GetMainProgress(CancelDeploymentCommand);
            // When no cancel or exception handler is passed, OnDeployCanceled and
            // OnDeploymentException are used.
            TaskRunner = new TaskRunner(Progress, finished, canceled ?? OnDeployCanceled, exception ?? OnDeploymentException);
            // Passes the runner's database-cancel event to the deployment service, so a cancel can
            // also stop the command that is running.
            TaskRunner.TaskCancelDatabaseExecution += deploymentService.Value.CancelCurrentCommand;
            TaskRunner.AddQueue(deploy);
            EnableDisableRibbon(false);
            TaskRunner.Run();
        }

        /// <summary>
        /// Deploys everything; OnDeployedAllFinished also records the app version on the instance.
        /// </summary>
        private void OnDeployModulesCommand()
        {
            RunDeployment(deploymentService.Value.DeployAll, OnDeployedAllFinished);
        }

        private void OnDeployStageCommand()
        {
            // Runs the stage-specific finish step, then the common one.
            RunDeployment(deploymentService.Value.DeployStage, x => { OnDeployStageFinished(x); OnDeployedFinished(x); });
        }

        private void OnDeployFrameworkCommand()
        {
            // DeployFramework takes no argument, so it is wrapped to fit the Action<object> queue
            // item.
            RunDeployment(x => deploymentService.Value.DeployFramework(), OnDeployedFinished);
        }

        private void OnDeployDataWarehouseCommand()
        {
            // Runs the warehouse-specific finish step, then the common one.
            RunDeployment(deploymentService.Value.DeployDataWarehouse, x => { OnDeployDataWarehouseFinished(x); OnDeployedFinished(x); });
        }

        private void OnDeployAnalysisDatabaseCommand()
        {
            // Runs the analysis-specific finish step, then the common one.
            RunDeployment(deploymentService.Value.DeployAnalysisDatabase, x => { OnDeployAnalysisFinished(x); OnDeployedFinished(x); });
        }

        /// <summary>
        /// Deploys everything, then processes everything, with auto processing on for both.
        /// </summary>
        private void OnDeployAndProcessAll()
        {
            deploymentService.Value.SetAutoProcess(true);
            // Both calls are in one queued action with the same argument, so processing starts
            // only after DeployAll returns without throwing.
            RunDeployment(x => { deploymentService.Value.DeployAll(x); processService.Value.ProcessAll(x); },
                OnDeployAndProcessAllFinished, OnDeployAndProcessAllCanceled, OnDeployAndProcessAllException);
        }

        /// <summary>
        /// Default cancel handler: enables the ribbon again and shows WARNING_52; nothing is saved.
        /// </summary>
        private void OnDeployCanceled(object param)
        {
            EnableDisableRibbon(true);
            Logger.ShowWarning("WARNING_52");
        }

        /// <summary>
        /// Default exception handler for deployments: it enables the ribbon, focuses the main
        /// window, shows the error and writes a robotic-test error entry.
        /// </summary>
        private void OnDeploymentException(object param)
        {
            EnableDisableRibbon(true);
            MainWindow.Focus();
            Logger.ShowError(param);
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.FullInstanceDeploy, LogTypeEnum.Error, "Deploy all exception");
        }

        private void OnDeployedAllFinished(object param)
        {
            // Set before OnDeployedFinished, so the instance saved there already carries the
            // current app version.
            Instance.BI4Version = RenveRexVersion;
            OnDeployedFinished(param);
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.FullInstanceDeploy, LogTypeEnum.Info, "Deploy all finished");
        }

        /// <summary>
        /// Common finish step of every deploy: it raises a change for IsProcessFlowCreated, enables
        /// the ribbon, saves, refocuses the window and refreshes the table columns view.
        /// </summary>
        private void OnDeployedFinished(object param)
        {
            OnPropertyChanged("IsProcessFlowCreated");
            EnableDisableRibbon(true);
            SaveInstance();
            MainWindow.Focus();
            App.RefreshView<TableColumnsViewViewModel>();
            Logger.LogInfo("INFO_19", true);
        }

        /// <summary>
        /// Logs INFO_20, refreshes the table columns view and writes a robotic-test info entry.
        /// </summary>
        private void OnDeployStageFinished(object obj)
        {
            Logger.LogInfo("INFO_20", true);
            App.RefreshView<TableColumnsViewViewModel>();
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.StagingDatabaseDeploy, LogTypeEnum.Info, "Deploy stage finished");
        }

        /// <summary>
        /// Logs INFO_21 and writes a robotic-test info entry.
        /// </summary>
        private void OnDeployDataWarehouseFinished(object obj)
        {
            Logger.LogInfo("INFO_21", true);
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.DatawarehouseDeploy, LogTypeEnum.Info, "Deploy datawarehouse finished");
        }

        private void OnDeployAnalysisFinished(object obj)
        {
            // Instances marked WithoutSSAS log INFO_142 instead of INFO_22.
            if (!Instance.WithoutSSAS)
            {
                Logger.LogInfo("INFO_22", true);
            }
            else
            {
                Logger.LogInfo("INFO_142", true);
            }
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.AnalysisDatabaseDeploy, LogTypeEnum.Info, "Deploy analysis database finished");
        }

        /// <summary>
        /// Adapts the parameterless finish step to the runner's object callback.
        /// </summary>
        private void OnEditDataSourceFinished(object param)
        {
            OnGetDataSourceTaskFinished();
        }

        /// <summary>
        /// Shared finish step for add and edit. The SSIS or the standard process flow is rebuilt
        /// depending on the instance setting (a new instance has none yet), then the views are
        /// refreshed, the ribbon enabled again and the instance saved.
        /// </summary>
        private void OnGetDataSourceTaskFinished()
        {
            try
            {
                if (App.Instance.IsSSISEditPFEnabled == true)
                {
                    App.GetViewModel<ProcessFlowSSISViewModel>().SetProcessFlowSteps();
                    App.GetViewModel<ProcessFlowSSISViewModel>().SelectedExecutionSSISPlan?.RefreshIndexes();
                    App.GetViewModel<ProcessFlowSSISViewModel>().UpdateCurrentProcessFlow();
                }
                else
                {
                    App.GetViewModel<ProcessFlowViewModel>().SetProcessFlowSteps();
                    App.GetViewModel<ProcessFlowViewModel>().SelectedExecutionPlan?.RefreshIndexes();
                    App.GetViewModel<ProcessFlowViewModel>().UpdateCurrentProcessFlow();
                }
                App.RefreshView<ProcessFlowViewModel>();
                App.GetViewModel<TableColumnsViewViewModel>().ImportCustomisedTablesColumns(InstanceFolderType.ETL);
                App.RefreshView<TableColumnsViewViewModel>();
                App.GetViewModel<TableColumnsViewViewModel>().SetMergedTables();
                App.RefreshViews<IRibbonViewModel>();
                // Uses the ID of the last source in the instance's list, so this relies on the
                // added source being at the end.
                Instance.UpdateDataSourceReferences(Instance.DataSources.Last().ID);
                instanceService.SetDataVersions();
                // Marks the save state as changed before the ribbon is enabled and every view
                // refreshed.
                ChangeSaveState(true);
                EnableDisableRibbon(true);
                App.RefreshAll();
                Logger.LogInfo("INFO_15", true);
                // Saved only after all the view and version updates above; an exception anywhere
                // before this line skips the save and is logged.
                instanceService.SaveInstance();
            }
            catch (Exception ex)
            {
                Logger.LogError("ERROR_180", "An unknown exception occured while updating instance settings:\n\n" + ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Same comparison as the check in OnAddNewDataSource: database and server instance name
        /// after ToUpperTrim.
        /// </summary>
        private bool DataSourceExists(DatabaseDataSource dbSource) => Instance.DataSources.Any(instanceDataSource =>
                                            instanceDataSource.DatabaseName.ToUpperTrim() == dbSource.DatabaseName.ToUpperTrim() &&
                                            instanceDataSource.ServerInstanceName.ToUpperTrim() == dbSource.ServerInstanceName.ToUpperTrim());

        /// <summary>
        /// For each process plan, takes out old custom procedures of the snapshot, dimension and
        /// fact kinds, as read from the instance's folders. The folders are read again for every
        /// plan.
        /// </summary>
        private void RemoveOldCustomProcedures()
        {
            FileHelper fileHelper = new FileHelper(Logger);
            foreach (Model.ProcessExecutionPlan processPlan in Instance.ProcessExecutionPlans)
            {
                processPlan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.Snapshot, Instance.InstancePath), EModuleType.Snapshot);
                processPlan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.Dimension, Instance.InstancePath), EModuleType.Dimension);
                processPlan.RemoveOldCustomProcedures(fileHelper.GetCustomProcedures(InstanceFolderType.Fact, Instance.InstancePath), EModuleType.Fact);
            }
        }

        /// <summary>
        /// For each process plan, adds the snapshot, dimension and fact custom procedures read from
        /// the instance's folders as steps.
        /// </summary>
        private void LoadCustomProcedures()
        {
            FileHelper fileHelper = new FileHelper(Logger);
            foreach (Model.ProcessExecutionPlan processPlan in Instance.ProcessExecutionPlans)
            {
                processPlan.AddSnapshotSteps(fileHelper.GetCustomProcedures(InstanceFolderType.Snapshot, Instance.InstancePath));
                processPlan.AddDimensionSteps(fileHelper.GetCustomProcedures(InstanceFolderType.Dimension, Instance.InstancePath));
                processPlan.AddFactSteps(fileHelper.GetCustomProcedures(InstanceFolderType.Fact, Instance.InstancePath));
            }
        }

        #endregion Functions

        /// <summary>
        /// The default empty name is the standard INotifyPropertyChanged signal that every property
        /// changed.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Raised directly by the handlers, so it must have a subscriber before any job starts.
        /// </summary>
        public event ShowLogHandler ShowLog;
        /// <summary>
        /// The explicit interface events forward to the base class's events, so a subscriber
        /// attached through the interface gets the events the base class raises.
        /// </summary>
        event SaveInstanceHandler IRibbonViewModel.SaveInstanceEvent
        {
            add
            {
                base.SaveInstanceEvent += value;
            }

            remove
            {
                base.SaveInstanceEvent -= value;
            }
        }
        event EnableDisableRibbonHandler IRibbonViewModel.EnableDisableRibbonEvent
        {
            add
            {
                base.EnableDisableRibbonEvent += value;
            }

            remove
            {
                base.EnableDisableRibbonEvent -= value;
            }
        }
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
