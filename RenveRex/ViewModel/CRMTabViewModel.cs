/*
 * Backs the CRM ribbon tab: it lists the CRM data sources of the loaded instance and runs the add,
 * edit, remove, deploy and process actions for them. Each long action is handed to a TaskRunner,
 * whose finished or exception callback re-enables the ribbon and, for add and remove, also passes
 * true to ChangeSaveState and refreshes every view through App.RefreshAll. Add and edit open a
 * CRMDataSourceWindow modally and act only when its DialogResult is true; edit then asks for
 * confirmation before copying the connection fields and deploying. Services arrive through MEF
 * imports, and the deployment service is resolved lazily on first use.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using RenveRex.Common.View.ModalView;
using RenveRex.Common.ViewModel;
using RenveRex.Common.ViewModel.ModalViewModel;
using RenveRex.Data;
using RenveRex.Data.Helper;
using RenveRex.Model;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using RenveRex.Model.Interface;
using RenveRex.Common.HelpClasses;

namespace RenveRex.ViewModel
{
    [ViewExport(typeof(CrmTabViewModel))]
    public class CrmTabViewModel : WorkspaceViewModel, IRibbonViewModel
    {
        /// <summary>
        /// Holds the runner of the latest deploy or process job; RunCRMTask and
        /// DeployDataSourceCRMToSql overwrite it on every call, while add and remove go through
        /// TaskRunner.Factory.Run instead.
        /// </summary>
        TaskRunner TaskRunner;
        private LoggerService _logger;
        [Import] IRalreToService instanceService;
        [Import] Lazy<IProcessService> processService;

        public CrmTabViewModel()
        {
            this.OnPropertyChanged("CRMTableColumnsViewViewModel");
        }

        /// <summary>
        /// Raised with a view model to show as a tab; OnShowCRMTac invokes it without a null check,
        /// so a handler must be attached before that command runs.
        /// </summary>
        public event TabOpenHandler OpenTab;

        [Import("AppInstance")]
        AppInstance App { get; set; }

        [Import("LicenseCheck")]
        public ILicenseCheck LicenseCheck { get; set; }

        [Import("LoggerService")]
        public LoggerService Logger { get => _logger; set => _logger = value; }

        [Import(typeof(IDeploymentService))]
        Lazy<IDeploymentService> deploymentService { get; set; }

        [Import(typeof(ICustomizationService))]
        ICustomizationService CustomizationService { get; set; }

        /// <summary>
        /// Invoked without a null check by RunCRMTask and DeployDataSourceCRMToSql to bring up the
        /// log before a job starts, so a handler must be attached first.
        /// </summary>
        public event ShowLogHandler ShowLog;

        public RalreTo Instance => App.Instance;

        public Window MainWindow
        {
            get { return App.MainWindow; }
        }

        /// <summary>
        /// Builds a new collection copy on every read and returns null while no instance is loaded,
        /// so the bound list changes only when a change notification makes the binding read this
        /// property again.
        /// </summary>
        public ObservableCollection<CRMDataSource> CRMDataSources
        {
            get
            {
                if (Instance == null)
                    return null;

                return new ObservableCollection<CRMDataSource>(Instance.CRMDataSources);
            }
        }

        public CRMTableColumnsViewViewModel TableColumnsViewViewModel
        {
            get { return App.GetViewModel<CRMTableColumnsViewViewModel>(); }
        }

        private bool _isCRMTablesColumnsOpen = false;
        public bool IsCRMTablesColumnsOpen
        {
            get { return _isCRMTablesColumnsOpen; }
            set
            {
                _isCRMTablesColumnsOpen = value;
                this.OnPropertyChanged("IsCRMTablesColumnsOpen");
            }
        }
        #region AddNewCRMDataSource
        DelegateCommand _addNewCRMDataSourceCommand = null;
        public DelegateCommand AddNewCRMDataSourceCommand
        {
            get
            {
                // Created on first read and cached; isCRMAddButtonEnabled is its can-execute
                // check.
                if (_addNewCRMDataSourceCommand == null)
                    _addNewCRMDataSourceCommand = new DelegateCommand(new Action(OnAddNewDataSource), new Func<bool>(isCRMAddButtonEnabled));

                return _addNewCRMDataSourceCommand;
            }
        }

        public CRMDataSource SelectedCRMDataSource
        {
            get { return _selectedCRMDataSource; }
            set
            {
                _selectedCRMDataSource = value;
                this.OnPropertyChanged("SelectedCRMDataSource");
            }
        }

        #endregion
        #region ShowCRMTac

        DelegateCommand _showCRMTac = null;
        public DelegateCommand ShowCRMTac
        {
            get
            {
                if (_showCRMTac == null)
                    _showCRMTac = new DelegateCommand(OnShowCRMTac);

                return _showCRMTac;
            }
        }

        /// <summary>
        /// Opens the tables-and-columns view model as a tab and records that it is open through
        /// IsCRMTablesColumnsOpen, which raises its own change notification.
        /// </summary>
        private void OnShowCRMTac()
        {
            OpenTab(TableColumnsViewViewModel);

            IsCRMTablesColumnsOpen = true;
        }

        DelegateCommand _deployCRMCommand = null;
        public DelegateCommand DeployCRMCommand
        {
            get
            {
                if (_deployCRMCommand == null)
                    _deployCRMCommand = new DelegateCommand(() => RunCRMTask(deploymentService.Value.DeployCRM, OnDeployTaskFinished));

                return _deployCRMCommand;
            }
        }

        DelegateCommand _processCRMCommand = null;
        public DelegateCommand ProcessCRMCommand
        {
            get
            {
                if (_processCRMCommand == null)
                    _processCRMCommand = new DelegateCommand(() => RunCRMTask(param => CustomizationService.ProcessCRM(), OnDeployTaskSelectedTablesFinished));

                return _processCRMCommand;
            }
        }

        /// <summary>
        /// Deploys (stage tables, setup tables, linked servers) or loads the ticked tables and
        /// columns of the CRM sources.
        /// </summary>
        private void RunCRMTask(Action<object> task, Action<object> finished)
        {
            // The ribbon is disabled before the job is queued and is given back by the finished
            // callback or by OnDeploymentException, both of which re-enable it.
            this.EnableDisableRibbon(false);
            ShowLog();
            // A fresh runner per job, reporting to the main progress view; the third argument is
            // left null.
            TaskRunner = new TaskRunner(ProgressHelper.GetMainProgress(), finished, null, OnDeploymentException);
            TaskRunner.AddQueue(task);
            TaskRunner.Run(true);
        }

        #endregion

        CRMDataSource _selectedCRMDataSource;

        /// <summary>
        /// DialogResult is a nullable bool, so a null or false result after the modal dialog closes
        /// means nothing is added.
        /// </summary>
        void OnAddNewDataSource()
        {
            var viewModel = new CrmDataSourceWindowViewModel(App);
            var crmDSWindow = new CRMDataSourceWindow(MainWindow, viewModel);
            crmDSWindow.ShowDialog();
            if (crmDSWindow.DialogResult == true)
            {
                this.EnableDisableRibbon(false);
                // AddCrmDataSource runs with the dialog's CrmDataSource as its argument; success
                // goes to OnGetCrmDataSourceTaskFinished and failure to AddCrmDataSourceException,
                // and each of them re-enables the ribbon.
                TaskRunner.Factory.Run<CRMDataSource>(AddCrmDataSource, OnGetCrmDataSourceTaskFinished, AddCrmDataSourceException, viewModel.CrmDataSource);
            }
        }

        DelegateCommand<CRMDataSource> _editCRMDataSourceCommand = null;
        public DelegateCommand<CRMDataSource> EditCRMDataSourceCommand
        {
            get
            {
                if (_editCRMDataSourceCommand == null)
                    _editCRMDataSourceCommand =
                          new DelegateCommand<CRMDataSource>(OnEditCRMDataSource);

                return _editCRMDataSourceCommand;
            }
        }

        /// <summary>
        /// A null argument does nothing. The passed object is changed only after the dialog returns
        /// true and the user then answers Yes to the confirmation.
        /// </summary>
        void OnEditCRMDataSource(CRMDataSource crmDataSource)
        {
            if (crmDataSource == null)
                return;
            var viewModel = new EditCrmDataSourceWindowViewModel(crmDataSource, App);
            var crmDSWindow = new CRMDataSourceWindow(MainWindow, viewModel);
            crmDSWindow.ShowDialog();

            if (crmDSWindow.DialogResult == true)
            {
                MessageBoxResult _result = MessageBox.Show("Datasource will be saved and deployed, are you sure you want to save it?", "Edited CRM Datasource", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (_result == MessageBoxResult.Yes)
                {
                    // Only these seven storage and Synapse connection fields are copied onto the
                    // existing object, so its other members, such as Tables and Color, stay as
                    // they were and every holder of this reference sees the new values.
                    CRMDataSource edited = viewModel.CrmDataSource;
                    crmDataSource.AzureStorageAccount = edited.AzureStorageAccount;
                    crmDataSource.AzureBlobKey = edited.AzureBlobKey;
                    crmDataSource.AzureContainerName = edited.AzureContainerName;
                    crmDataSource.SynapseSQLEndpoint = edited.SynapseSQLEndpoint;
                    crmDataSource.SynapseAdminUsername = edited.SynapseAdminUsername;
                    crmDataSource.SynapseAdminPassword = edited.SynapseAdminPassword;
                    crmDataSource.SynapseIsAADAuth = edited.SynapseIsAADAuth;

                    Logger.LogInfo("INFO_CRM_14", true);

                    DeployDataSourceCRMToSql(crmDataSource);
                }
            }
        }

        /// <summary>
        /// Saves the instance before queuing the job so the copied connection fields are persisted
        /// even if deployment fails; OnDeploymentException saves once more after a failure.
        /// </summary>
        private void DeployDataSourceCRMToSql(CRMDataSource crmDataSource)
        {
            SaveInstance();

            ShowLog();
            var progressView = ProgressHelper.GetMainProgress();
            TaskRunner = new TaskRunner(progressView,
                    OnDeployTaskSelectedTablesFinished,
                    null,
                    OnDeploymentException);

            TaskRunner.AddQueue(() => deploymentService.Value.DeployCRMDataSource(crmDataSource));

            TaskRunner.Run(true);
        }

        /// <summary>
        /// Finish handler shared by the process command and the single-source deploy: it only
        /// re-enables the ribbon and leaves the save state untouched.
        /// </summary>
        private void OnDeployTaskSelectedTablesFinished(object obj)
        {
            this.EnableDisableRibbon(true);
        }

        void OnEditCrmDataSourceTaskFinished(object param)
        {
            this.ChangeSaveState(true);
            this.EnableDisableRibbon(true);

            App.RefreshAll("");
        }

        void OnEditCrmDataSourceException(object exception)
        {
            this.EnableDisableRibbon(true);

            Logger.ShowError(exception);
        }

        DelegateCommand<CRMDataSource> _removeCRMDataSourceCommand;
        public DelegateCommand<CRMDataSource> RemoveCRMDataSourceCommand
        {
            get
            {
                if (_removeCRMDataSourceCommand == null)
                    _removeCRMDataSourceCommand =
                        new DelegateCommand<CRMDataSource>(OnRemoveCRMDataSourceCommand);

                return _removeCRMDataSourceCommand;
            }
        }

        /// <summary>
        /// A null data source does nothing. The runner gets null as its exception callback, and
        /// success goes to OnRemoveCrmDataSourceTaskFinished.
        /// </summary>
        void OnRemoveCRMDataSourceCommand(CRMDataSource dataSource)
        {
            if (dataSource != null)
                TaskRunner.Factory.Run<CRMDataSource>(
                    RemoveCRMDataSource,
                    OnRemoveCrmDataSourceTaskFinished,
                    null, dataSource);
        }

        /// <summary>
        /// Logs INFO_CRM_2 before asking the instance service to drop the source.
        /// </summary>
        private void RemoveCRMDataSource(CRMDataSource dataSource)
        {
            Logger.LogInfo("INFO_CRM_2", true);

            instanceService.RemoveCRMDataSource(dataSource);
        }

        private void OnRemoveCrmDataSourceTaskFinished()
        {
            Logger.LogInfo("INFO_CRM_4", true);

            this.ChangeSaveState(true);
            this.EnableDisableRibbon(true);

            App.RefreshAll("");
        }

        /// <summary>
        /// Assigns the next generated color, then reads model.json from the source's blob container
        /// using its account, key and container name and parses it with the current Instance into
        /// Tables. The source is registered with the instance service only after its tables are
        /// set, so an exception from the read leaves the instance without the new source.
        /// </summary>
        private void AddCrmDataSource(CRMDataSource crmDS)
        {
            Logger.LogInfo("INFO_CRM_1", true);

            crmDS.Color = ColorGenerator.NextColor();
            crmDS.Tables = CRMDataSource.GetTablesFromJson(ADF.Model.Helpers.DB.DbScripts.ReadFromBlob(crmDS.AzureStorageAccount, crmDS.AzureBlobKey, crmDS.AzureContainerName, "model.json"), Instance);

            instanceService.AddNewCRMDataSource(crmDS);
        }

        private void AddCrmDataSourceException(object exception)
        {
            this.EnableDisableRibbon(true);

            Logger.ShowError(exception);
        }

        /// <summary>
        /// Success path of the add: logs, passes true to ChangeSaveState, re-enables the ribbon and
        /// refreshes every view so CRMDataSources is rebuilt.
        /// </summary>
        private void OnGetCrmDataSourceTaskFinished()
        {
            Logger.LogInfo("INFO_CRM_3", true);

            this.ChangeSaveState(true);
            this.EnableDisableRibbon(true);

            App.RefreshAll("");
        }

        /// <summary>
        /// Finish handler of the full deploy: logs INFO_CRM_6 and passes true to ChangeSaveState
        /// besides re-enabling the ribbon.
        /// </summary>
        private void OnDeployTaskFinished(object obj)
        {
            Logger.LogInfo("INFO_CRM_6", true);

            this.ChangeSaveState(true);
            this.EnableDisableRibbon(true);
        }

        /// <summary>
        /// Shared failure handler for the deploy and process jobs: re-enables the ribbon, puts
        /// focus back on the main window, shows the error and then saves the instance so changes
        /// made before the failure are kept.
        /// </summary>
        private void OnDeploymentException(object param)
        {
            this.EnableDisableRibbon(true);

            MainWindow.Focus();

            Logger.ShowError(param);

            SaveInstance();
        }

        /// <summary>
        /// Raises the change only while an instance is loaded; if OnPropertyChanged passes the name
        /// on, an empty name makes WPF bindings re-read every property.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            if (Instance != null)
            {
                this.OnPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// True only when an instance is loaded and has no CRM sources yet: with 0 sources it
        /// returns true, with 1 or more false, so the add command allows a single CRM source.
        /// </summary>
        private bool isCRMAddButtonEnabled()
        {
            if (Instance != null && Instance.CRMDataSources.Count == 0) return true;
            return false;
        }
    }
}
