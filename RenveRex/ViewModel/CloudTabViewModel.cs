/*
 * Ribbon view model for an instance's cloud data sources. Its commands initialize the data lake,
 * redeploy it, delete lake records and recreate the external tables, open the ACI window, and copy
 * permissions into the warehouse before rebuilding tabular roles. All of them read the current
 * instance through App and act on each data source flagged as a cloud source. The long-running
 * handlers first disable the ribbon and raise ShowLog. Delete and redeploy then hand their work to
 * a TaskRunner, whose finish and failure callbacks re-enable the ribbon. Init and permissions run
 * on the calling thread and re-enable the ribbon on their own return paths.
 */
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.UI;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using RenveRex.RoboticTests;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System;
using System.Data;
using RenveRex.TaskNew;
using RenveRex.Data;
using RenveRex.ADF.Model.Helpers.DB;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using RenveRex.ADF.Model;
using GetTokenResult = RenveRex.AccessToken.GetTokenResult;
using System.Windows;

namespace RenveRex.ViewModel
{
    /// <summary>
    /// Exported to the composition container under its own type, so the MEF imports below are
    /// filled in when the container builds it.
    /// </summary>
    [ViewExport(typeof(CloudTabViewModel))]
    public class CloudTabViewModel : WorkspaceViewModel, IRibbonViewModel, IViewModel
    {
        /// <summary>
        /// Replaced by a fresh runner each time the delete or redeploy command starts.
        /// </summary>
        private TaskRunner TaskRunner;

        /// <summary>
        /// Imported by the contract name "AppInstance". Instance and MainWindow both read through
        /// it, so neither can be used before composition has run.
        /// </summary>
        [Import("AppInstance")] AppInstance App { get; set; }

        /// <summary>
        /// Used to save the instance before it is reopened, and handed to the ACI window's view
        /// model.
        /// </summary>
        [Import] IRalreToService instanceService;

        public CloudTabViewModel()
        {
        }

        public event ShowLogHandler ShowLog;
        public event TabOpenHandler OpenTab;

        /// <summary>
        /// Owner of the ACI dialog; it is also focused again after a background task fails.
        /// </summary>
        public Window MainWindow => App.MainWindow;

        #region Properties
        /// <summary>
        /// Stored on App rather than here, so every view model sharing App sees the same instance.
        /// The setter raises a change only for "Instance", not for DataSources or IsCloudSource.
        /// </summary>
        public RalreTo Instance
        {
            get
            {
                return App.Instance;
            }
            set
            {
                App.Instance = value;
                OnPropertyChanged("Instance");
            }
        }

        /// <summary>
        /// Each read builds a new collection from the instance's list. Adding or removing items in
        /// the returned collection therefore does not change Instance.DataSources. Returns null
        /// when no instance is loaded.
        /// </summary>
        public ObservableCollection<DatabaseDataSource> DataSources
        {
            get
            {
                if (Instance == null)
                    return null;
                return new ObservableCollection<DatabaseDataSource>(Instance.DataSources);
            }
        }

        /// <summary>
        /// True when at least one data source is a cloud source. False both when no instance is
        /// loaded and when the list has no cloud entries.
        /// </summary>
        public bool IsCloudSource
        {
            get {
                if (Instance == null)
                    return false;
                return Instance.DataSources.Any(x => x.IsCloudSource);
            }
        }

        #endregion

        #region MEF Services
        private LoggerService _logger;
        [Import("LoggerService")]
        public LoggerService Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        /// <summary>
        /// Lazy, so the process service is only created on the first Value read, inside the tabular
        /// role rebuild.
        /// </summary>
        [Import]
        private Lazy<IProcessService> processService;

        /// <summary>
        /// Used by the permissions command to ask the analysis server where it is located.
        /// </summary>
        [Import]
        private IConnector Connector;

        #endregion

        /// <summary>
        /// Each command is created on first read and the same object is returned afterwards, so
        /// bindings keep one instance.
        /// </summary>
        private DelegateCommand _getPermissionsBC = null;
        public DelegateCommand GetPermissionsBC
        {
            get
            {
                if (_getPermissionsBC == null)
                    _getPermissionsBC = new DelegateCommand(OnGetPermissionBC);
                return _getPermissionsBC;
            }
        }

        private DelegateCommand _openACICommand = null;
        public DelegateCommand OpenACICommand
        {
            get
            {
                if (_openACICommand == null)
                    _openACICommand = new DelegateCommand(OpenACI);
                return _openACICommand;
            }
        }

        private DelegateCommand _redeployDataLake = null;
        public DelegateCommand RedeployDataLake
        {
            get
            {
                if (_redeployDataLake == null)
                    _redeployDataLake = new DelegateCommand(OnRedeployDataLake);
                return _redeployDataLake;
            }
        }

        private DelegateCommand _deleteRecordsFromDataLake = null;
        public DelegateCommand DeleteRecordsFromDataLake
        {
            get
            {
                if (_deleteRecordsFromDataLake == null)
                    _deleteRecordsFromDataLake = new DelegateCommand(OnDeleteRecordsFromDataLake);
                return _deleteRecordsFromDataLake;
            }
        }

        private DelegateCommand _InitDataLake = null;
        public DelegateCommand InitDataLake
        {
            get
            {
                if (_InitDataLake == null)
                    _InitDataLake = new DelegateCommand(OnInitDataLake);
                return _InitDataLake;
            }
        }

        /// <summary>
        /// Defaults to true, but the getter overwrites it from Instance whenever an instance
        /// exists. The stored value only matters while Instance is null.
        /// </summary>
        private bool _instanceCloudProcessTypeFull = true;
        /// <summary>
        /// This property and InstanceCloudProcessTypeInc are two views of
        /// Instance.CloudProcessType, suited to a pair of radio buttons. Setting one stores the
        /// opposite value in the other's backing field.
        /// </summary>
        public bool InstanceCloudProcessTypeFull
        {
            get
            {
                if (Instance != null)
                    _instanceCloudProcessTypeFull = Instance.CloudProcessType == CloudProcessType.Full ? true : false;
                return _instanceCloudProcessTypeFull;
            }
            // The setter dereferences Instance without a check, so it requires a loaded instance.
            // Only this property's name is raised; the companion property recomputes from Instance
            // the next time it is read.
            set
            {
                _instanceCloudProcessTypeFull = value;
                _instanceCloudProcessTypeInc = !value;

                Instance.CloudProcessType = _instanceCloudProcessTypeFull ? CloudProcessType.Full : CloudProcessType.Incremental;
                OnPropertyChanged("InstanceCloudProcessTypeFull");

                //upload file to each cloud source to data lake
                foreach (DatabaseDataSource ds in Instance.DataSources.Where(x => x.IsCloudSource)) {
                    // The new process type is written to blob storage for every cloud source,
                    // using the warehouse connection string. Example: setting this to false makes
                    // the type Incremental, stores true in the Inc field, uploads once per cloud
                    // source, and logs nothing, because the log below fires only for Full.
                    DbScripts.UploadProcessTypeToBlob(ds, Instance, Instance.WarehouseDataSource.GetConnectionString(true, false), ds.CloudDataSourceID);
                }
                // The log entry is written only when the resulting type is Full; the Inc setter
                // handles the Incremental case.
                if (Instance.CloudProcessType == CloudProcessType.Full)
                    Logger.LogInfo("INFO_CLOUD_6", true, "Full");
            }
        }

        private bool _instanceCloudProcessTypeInc = false;
        public bool InstanceCloudProcessTypeInc
        {
            get
            {
                if (Instance != null)
                    _instanceCloudProcessTypeInc = Instance.CloudProcessType == CloudProcessType.Incremental ? true : false;
                return _instanceCloudProcessTypeInc;
            }
            set
            {
                _instanceCloudProcessTypeInc = value;
                _instanceCloudProcessTypeFull = !value;

                Instance.CloudProcessType = _instanceCloudProcessTypeInc ? CloudProcessType.Incremental : CloudProcessType.Full;
                OnPropertyChanged("InstanceCloudProcessTypeInc");

                //upload file to each cloud source to datalake
                foreach (DatabaseDataSource ds in Instance.DataSources.Where(x => x.IsCloudSource)) {
                    // Same upload as in the Full setter: the stored type is sent for each cloud
                    // source. Example: setting true gives Incremental, uploads it, then logs
                    // "Incremental".
                    DbScripts.UploadProcessTypeToBlob(ds, Instance, Instance.WarehouseDataSource.GetConnectionString(true, false), ds.CloudDataSourceID);
                }
                if(Instance.CloudProcessType == CloudProcessType.Incremental)
                    Logger.LogInfo("INFO_CLOUD_6", true, "Incremental");
            }
        }

        /// <summary>
        /// Raises a change for the given name. With the default empty string, WPF bindings treat
        /// the notification as covering all properties of this object.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// The data lake is initialized for each cloud source in turn, each awaited before the next
        /// starts. The user is then offered a reopen of the instance; in robotic mode the instance
        /// is always saved and reopened without asking. Any exception re-enables the ribbon and is
        /// reported.
        /// </summary>
        private async void OnInitDataLake()
        {
            EnableDisableRibbon(false);
            // Read Log for Instance load
            ShowLog();
            Logger.LogInfo("INFO_CLOUD_3", true);
            try
            {
                // A failure on one source goes straight to the catch, so later sources are not
                // initialized while earlier ones stay initialized.
                foreach (DatabaseDataSource ds in Instance.DataSources.Where(x => x.IsCloudSource))
                {
                    await DbScripts.InitializeDataLake(ds, Instance);
                }

                // Reopening goes through the main window view model using the instance's full
                // name, after the current state has been saved.
                if (!RoboticTestsHandler.IsRoboticMode) {
                    MessageBoxResult reopenInstance = MessageBox.Show("Do you want to reopen instance?", "Initialization completed!", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                    if (reopenInstance == MessageBoxResult.Yes) {
                        instanceService.SaveInstance();
                        this.App.GetViewModel<MainWindowViewModel>().OnOpenInstance(Instance.InstanceFullName);
                    }
                }
                else {
                    instanceService.SaveInstance();
                    this.App.GetViewModel<MainWindowViewModel>().OnOpenInstance(Instance.InstanceFullName);
                }
                EnableDisableRibbon(true);
            }
            catch (Exception ex)
            {
                // Re-enabled first so the ribbon is usable again whether or not the error display
                // blocks.
                EnableDisableRibbon(true);
                // In robotic mode nothing is shown; the error is logged against the robotic
                // instance name under the CreateTAC step.
                if (!RoboticTestsHandler.IsRoboticMode)
                    Logger.ShowError(ex);
                else
                    RoboticTestsHandler.InsertLog(
                    RoboticTestsHandler.RoboticInstanceName,
                    LogStepEnum.CreateTAC,
                    LogTypeEnum.Error, 
                    ex.Message
                    );
            }
        }

        /// <summary>
        /// Runs DeleteAllRecords through a TaskRunner with a main progress view.
        /// OnDeleteAllFinished or OnDeleteallException then re-enables the ribbon.
        /// </summary>
        private void OnDeleteRecordsFromDataLake()
        {
            EnableDisableRibbon(false);
            // Read Log for Instance load
            ShowLog();
            Progress = RenveRex.Common.HelpClasses.ProgressHelper.GetMainProgress(null, null);
            TaskRunner = new TaskRunner(Progress, OnDeleteAllFinished, null, OnDeleteallException);
            TaskRunner.AddQueue(DeleteAllRecords);
            TaskRunner.Run(true);
        }

        /// <summary>
        /// For each cloud source, the table metadata is read from the warehouse before the lake
        /// records are deleted. Both kinds of external table are then recreated from that metadata,
        /// and the process type is reset to Full and uploaded.
        /// </summary>
        private void DeleteAllRecords()
        {
            Logger.LogInfo("INFO_CLOUD_7", true);
            foreach (DatabaseDataSource ds in Instance.DataSources.Where(x => x.IsCloudSource)) {
                try {
                    Dictionary<DbScripts.TacKeys, List<DbScripts.FieldData>> dataListOld = new Dictionary<DbScripts.TacKeys, List<DbScripts.FieldData>>();
                    string sqlConnectionString = this.Instance.WarehouseDataSource.GetConnectionString(true, false);
                    // The connection keyword is appended only to this method's copy of the string,
                    // so every SQL call below uses it. The uploads from the setters do not.
                    sqlConnectionString += ";TransparentNetworkIPResolution=False";

                    // Read before the delete so the column lists and stage table names needed to
                    // recreate the external tables are still available.
                    dataListOld = DbScripts.GetTACSql(sqlConnectionString, ds.CloudDataSourceID);

                    // Deletes the lake records in the source's blob container, using the ADF
                    // account name, key and container name.
                    DbScripts.DeleteRecords(ds.ADF.ADFAccountName, ds.ADF.ADFBlobKey, ds.ADF.ADFContainerName, ds.CloudDataSourceID);

                    // Each dictionary entry, a table and company key with its field list, gets its
                    // own CREATE statement and runs independently. Parallel.ForEach returns only
                    // when all entries finish, so the incremental tables below are created after
                    // every plain external table.
                    Parallel.ForEach(dataListOld, items =>
                    {
                        // The company name has its double quotes removed and is passed for two
                        // parameters. Decimal precision and server version come from the instance
                        // and warehouse.
                        string sqlString = DbScripts.CreateExternalTable(items.Value, items.Key.TableName, items.Key.CompanyName.Replace("\"",""), items.Key.CompanyName.Replace("\"", ""), items.Key.TableNameStage, Instance.DecimalPrecisionStage, ds.CloudDataSourceID, Instance.WarehouseDataSource.ServerVersion);
                        DbScripts.ExecuteSqlString(sqlString, sqlConnectionString);
                    });

                    Parallel.ForEach(dataListOld, items =>
                    {
                        string sqlString = DbScripts.CreateExternalIncrementalTable(items.Value, items.Key.TableName, items.Key.CompanyName.Replace("\"", ""), items.Key.CompanyName.Replace("\"", ""), items.Key.TableNameStage, Instance.DecimalPrecisionStage, ds.CloudDataSourceID, Instance.WarehouseDataSource.ServerVersion);
                        DbScripts.ExecuteSqlString(sqlString, sqlConnectionString);
                    });

                    // After the delete the type is forced to Full and written to the blob for this
                    // source. The property is set directly rather than through the setters, so no
                    // change notification or log entry is produced.
                    Instance.CloudProcessType = CloudProcessType.Full;
                    DbScripts.UploadProcessTypeToBlob(ds, Instance, sqlConnectionString, ds.CloudDataSourceID);
                }
                catch (Exception ex) {
                    throw new BI4Exception("ERROR_CLOUD_2", ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Called by the TaskRunner after DeleteAllRecords completes without an exception.
        /// </summary>
        private void OnDeleteAllFinished(object obj)
        {
            Logger.LogInfo("INFO_CLOUD_8", true);
            EnableDisableRibbon(true);
        }

        /// <summary>
        /// Called by the TaskRunner with the failure object. The main window is focused before the
        /// error is shown.
        /// </summary>
        private void OnDeleteallException(object obj)
        {
            EnableDisableRibbon(true);
            MainWindow.Focus();
            Logger.ShowError(obj);
        }

        /// <summary>
        /// Opens the ACI settings as a modal window owned by the main window. ShowDialog blocks
        /// until it closes, and nothing is awaited here.
        /// </summary>
        private async void OpenACI()
        {
            var wnd = new Common.View.Cloud.CloudACIWindow();
            wnd.ViewModel = new Common.ViewModel.ModalViewModel.CloudACIWindowViewModel(Instance.ACI, Instance, instanceService);
            wnd.Owner = MainWindow;
            wnd.ShowDialog();
        }

        /// <summary>
        /// Same pattern as the delete command: DDL runs on a TaskRunner, and the finish or failure
        /// callbacks re-enable the ribbon.
        /// </summary>
        private void OnRedeployDataLake()
        {
            EnableDisableRibbon(false);
            // Read Log for Instance load
            ShowLog();

            Progress = RenveRex.Common.HelpClasses.ProgressHelper.GetMainProgress(null, null);
            TaskRunner = new TaskRunner(Progress, OnDDLFinished, null, OnDDLException);
            TaskRunner.AddQueue(DDL);
            TaskRunner.Run(true);
        }

        /// <summary>
        /// Deploys each cloud source to the data lake in turn. An exception stops the loop and
        /// reaches OnDDLException through the runner.
        /// </summary>
        private void DDL()
        {
            foreach (DatabaseDataSource ds in Instance.DataSources.Where(x => x.IsCloudSource)) {
                DbScripts.DeployToDataLake(
                    this.Instance,
                    ds
                    );
            }            
        }

        /// <summary>
        /// Only re-enables the ribbon; unlike the delete path, no completion log entry is written.
        /// </summary>
        private void OnDDLFinished(object obj)
        {
            EnableDisableRibbon(true);
        }

        private void OnDDLException(object obj)
        {
            EnableDisableRibbon(true);
            MainWindow.Focus();
            Logger.ShowError(obj);
        }

        /// <summary>
        /// Shared by the delete and redeploy commands; each run assigns a new progress view before
        /// creating its runner.
        /// </summary>
        IProgressView Progress;

        /// <summary>
        /// For each cloud source, permissions are read from BC and written to the setup tables in
        /// the warehouse. Selected companies' reporting security rows are also loaded. An
        /// on-premise analysis server also gets Windows logins as users. For tabular instances the
        /// roles are then rebuilt. The success message appears only when both the read and the
        /// rebuild succeeded, so non-tabular instances never show it.
        /// </summary>
        private async void OnGetPermissionBC()
        {
            EnableDisableRibbon(false);
            ShowLog();

            foreach (DatabaseDataSource ds in Instance.DataSources.Where(x => x.IsCloudSource))
            {
                bool isGetPermSuccessful = false;
                bool isPermissionReadFromBC = false;
                // Looked up per source, though it depends only on the instance. Its server
                // location picks which of the two paths below runs.
                var AnalysisConnector = Connector.GetAnalysisDatabaseConnector(Instance);
                if (AnalysisConnector.AnalysisServerCore.ServerLocation == Microsoft.AnalysisServices.ServerLocation.OnPremise)
                {
                    var connectionString = Instance.WarehouseDataSource.GetConnectionString(true, false);

                    // Missing permission tables end the whole command, so remaining cloud sources
                    // are skipped.
                    if (!DbScripts.ExistsBCUserGroupTables(connectionString))
                    {
                        MessageBox.Show("Tables for permissions not found!\n\nThis problem should be resolved by executing 'Deploy' -> 'Stage' or 'Deploy All'.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        EnableDisableRibbon(true);
                        return;
                    }

                    string sqlTruncateCommand = "truncate table setup.DataSourceUsers;\n" +
                            "truncate table setup.DataSourceUserGroups;\n" +
                            "truncate table setup.DataSourceUserGroupMembers;\n";

                    // The three setup tables are emptied before the token is fetched, so any early
                    // return below leaves them empty.
                    DbScripts.ExecuteNonQueryWrapper(connectionString, System.Data.CommandType.Text, sqlTruncateCommand);

                    try
                    {
                        GetTokenResult result;
                        // Outside robotic mode the token task is blocked on with Result. In
                        // robotic mode the user-interaction refresh is awaited instead. The
                        // secret-based token is always read with Result.
                        if (!RoboticTestsHandler.IsRoboticMode)
                        {
                            if (ds.ADF.TokenType == Model.General.Database.GetTokenType.UserInteraction)
                                result = GetAccessToken.RefreshToken(ds.ADF).Result;
                            else
                                result = GetAccessToken.GetTokenWithSecret(ds.ADF).Result;
                        }
                        else
                        {
                            if (ds.ADF.TokenType == Model.General.Database.GetTokenType.UserInteraction)
                                result = await GetAccessToken.RefreshTokenRoboticTests(ds.ADF);
                            else
                                result = GetAccessToken.GetTokenWithSecret(ds.ADF).Result;
                        }

                        // A token error ends the whole command, after the ribbon is re-enabled;
                        // the message appears only outside robotic mode.
                        if (result.IsError)
                        {
                            if (!RoboticTestsHandler.IsRoboticMode)
                                MessageBox.Show("Error while initializing!\n\n" + result.ErrorMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            EnableDisableRibbon(true);
                            return;
                        }

                        // Stored on the source's ADF settings, where the BC permission call and
                        // the per-company reporting security calls read it.
                        ds.ADF.BCAccessToken = result.AccessToken;

                        // Failures in these calls land in the catches below. Those catches show a
                        // message only outside robotic mode, and they leave isGetPermSuccessful
                        // false. A failed web call is reported from the errors of its result.
                        List<DbScripts.BI4ADUser> usersList = DbScripts.GetWindowsLogin(ds);

                        var bcPermissions = DbScripts.GetPermissionsFromBC(ds.ADF);

                        // The inner exceptions' messages are joined, each followed by a newline.
                        // Example: two errors "A" and "B" give "A\nB\n". The command then ends for
                        // all sources.
                        if (bcPermissions.errors != null) {
                            string errorMsg = string.Empty;
                            foreach (var error in bcPermissions.errors.InnerExceptions) {
                                errorMsg += error.Message + Environment.NewLine;
                            }
                            if (!RoboticTestsHandler.IsRoboticMode)
                                MessageBox.Show("Error while calling web services!\n\n" + errorMsg, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            EnableDisableRibbon(true);
                            return;
                        }
                        
                        isPermissionReadFromBC = true;

                        // Users, groups and group members are each tagged with the source's
                        // integer id.
                        DbScripts.InsertUserToSql(usersList, connectionString, ds.IntegerID);
                        DbScripts.InsertUserGroupsToSql(bcPermissions.BCUserGroupsList, connectionString, ds.IntegerID);
                        DbScripts.InsertCloudUserGroupMembersToSql(bcPermissions.BCUserGroupMembersList, connectionString, ds.IntegerID);

                        // Rows are collected only from companies marked as selected. The reporting
                        // security table is truncated after collection, so a failed fetch leaves
                        // its previous rows in place.
                        if (DbScripts.ExistsTableBI4REPORTINGSECURITY(connectionString))
                        {
                            List<DbScripts.REPORTINGSECURITYValue> bi4reportingsecurityData = new List<DbScripts.REPORTINGSECURITYValue>();
                            foreach (Company comp in ds.Companies)
                            {
                                if (comp.IsSelected)
                                    bi4reportingsecurityData.AddRange(DbScripts.GetDataBI4REPORTINGSECURITY(ds.ADF.BCAccessToken, comp.Name, ds.ADF));
                            }

                            sqlTruncateCommand = "truncate table stage.BI4REPORTINGSECURITY;\n";
                            DbScripts.ExecuteNonQueryWrapper(connectionString, System.Data.CommandType.Text, sqlTruncateCommand);

                            DbScripts.InsertBI4REPORTINGSECURITYToSql(bi4reportingsecurityData, connectionString, ds.IntegerID);
                            isGetPermSuccessful = true;
                        }
                        else
                        {
                            // On this path a missing reporting security table counts as failure,
                            // so no tabular rebuild and no success message follow for this source.
                            if (!RoboticTestsHandler.IsRoboticMode)
                                MessageBox.Show("Table BI4REPORTINGSECURITY is not selected!\n\nFor the table data to be filled please select this table under 'Stage' -> 'Tables and columns'.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                            isGetPermSuccessful = false;
                        }
                    }
                    catch (DbScripts.ExtensionNotFoundException enfex)
                    {
                        if (!RoboticTestsHandler.IsRoboticMode)
                            MessageBox.Show("RenveRex extension not found!\n\nPlease check whether the extension is correctly installed on your cloud BC instance.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    catch (Exception ex)
                    {
                        if (!RoboticTestsHandler.IsRoboticMode)
                            MessageBox.Show("An unknown exception occured!\n\nError message:\n" + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    // On this path the token and BC permissions are fetched before the warehouse
                    // tables are checked and truncated. A token or web failure therefore leaves
                    // the existing rows untouched.
                    try
                    {
                        GetTokenResult result;
                        if (!RoboticTestsHandler.IsRoboticMode)
                        {
                            if (ds.ADF.TokenType == Model.General.Database.GetTokenType.UserInteraction)
                                result = GetAccessToken.RefreshToken(ds.ADF).Result;
                            else
                                result = GetAccessToken.GetTokenWithSecret(ds.ADF).Result;
                        }
                        else
                        {
                            if (ds.ADF.TokenType == Model.General.Database.GetTokenType.UserInteraction)
                                result = await GetAccessToken.RefreshTokenRoboticTests(ds.ADF);
                            else
                                result = GetAccessToken.GetTokenWithSecret(ds.ADF).Result;
                        }

                        if (result.IsError)
                        {
                            if (!RoboticTestsHandler.IsRoboticMode)
                                MessageBox.Show("Error while initializing!\n\n" + result.ErrorMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            EnableDisableRibbon(true);
                            return;
                        }
                        
                        ds.ADF.BCAccessToken = result.AccessToken;

                        var bcPermissions = DbScripts.GetPermissionsFromBC(ds.ADF);

                        if (bcPermissions.errors != null) {
                            string errorMsg = string.Empty;
                            foreach (var error in bcPermissions.errors.InnerExceptions) {
                                errorMsg += error.Message + Environment.NewLine;
                            }
                            if (!RoboticTestsHandler.IsRoboticMode)
                                MessageBox.Show("Error while calling web services!\n\n" + errorMsg, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            EnableDisableRibbon(true);
                            return;
                        }

                        var connectionString = Instance.WarehouseDataSource.GetConnectionString(true, false);

                        // Missing tables end the whole command here as well, but the message is
                        // suppressed in robotic mode.
                        if (!DbScripts.ExistsBCUserGroupTables(connectionString))
                        {
                            if (!RoboticTestsHandler.IsRoboticMode)
                                MessageBox.Show("Tables for permissions not found!\n\nThis problem should be resolved by executing 'Deploy' -> 'Stage' or 'Deploy All'.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            EnableDisableRibbon(true);
                            return;
                        }

                        string sqlTruncateCommand = "truncate table setup.DataSourceUsers;\n" +
                            "truncate table setup.DataSourceUserGroups;\n" +
                            "truncate table setup.DataSourceUserGroupMembers;\n";

                        DbScripts.ExecuteNonQueryWrapper(connectionString, System.Data.CommandType.Text, sqlTruncateCommand);

                        // No Windows logins are read on this path; only groups and group members
                        // are inserted.
                        DbScripts.InsertUserGroupsToSql(bcPermissions.BCUserGroupsList, connectionString, ds.IntegerID);
                        DbScripts.InsertCloudUserGroupMembersToSql(bcPermissions.BCUserGroupMembersList, connectionString, ds.IntegerID);

                        if (DbScripts.ExistsTableBI4REPORTINGSECURITY(connectionString))
                        {
                            List<DbScripts.REPORTINGSECURITYValue> bi4reportingsecurityData = new List<DbScripts.REPORTINGSECURITYValue>();
                            foreach(Company comp in ds.Companies)
                            {
                                if(comp.IsSelected)
                                    bi4reportingsecurityData.AddRange(DbScripts.GetDataBI4REPORTINGSECURITY(ds.ADF.BCAccessToken, comp.Name, ds.ADF));
                            }

                            sqlTruncateCommand = "truncate table stage.BI4REPORTINGSECURITY;\n";
                            DbScripts.ExecuteNonQueryWrapper(connectionString, System.Data.CommandType.Text, sqlTruncateCommand);

                            DbScripts.InsertBI4REPORTINGSECURITYToSql(bi4reportingsecurityData, connectionString, ds.IntegerID);
                        }
                        else
                        {
                            if (!RoboticTestsHandler.IsRoboticMode)
                                MessageBox.Show("Table BI4REPORTINGSECURITY is not selected!\n\nFor the table data to be filled please select this table under 'Stage' -> 'Tables and columns'.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        
                        // Set even when the reporting security table is missing, unlike the
                        // on-premise path.
                        isGetPermSuccessful = true;

                    }
                    catch (DbScripts.ExtensionNotFoundException enfex)
                    {
                        if (!RoboticTestsHandler.IsRoboticMode)
                            MessageBox.Show("RenveRex extension not found!\n\nPlease check whether the extension is correctly installed on your cloud BC instance.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    catch (Exception ex)
                    {
                        if (!RoboticTestsHandler.IsRoboticMode)
                            MessageBox.Show("An unknown exception occured!\n\nError message:\n" + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

                // Stays false unless the tabular rebuild runs and reports success.
                bool isSavePermSuccessful = false;

                //If instance is Tabular instance, rebuild Tabular Roles from permission tables 
                if (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular && isGetPermSuccessful)
                {
                    Logger.LogInfo("INFO_692", true);
                    try
                    {
                        isSavePermSuccessful = processService.Value.RebuildTabularRolesAndPermissions();
                    }
                    catch (Exception ex)
                    {
                        // This message is shown in robotic mode too, unlike the messages above.
                        MessageBox.Show("An unknown exception occured while saving permissions to analysis server!\n\nError message:\n" + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        isSavePermSuccessful = false;
                    }
                }

                // Evaluated per source, so an instance with several cloud sources can show several
                // success messages.
                if (isGetPermSuccessful && isSavePermSuccessful)
                {
                    MessageBox.Show("Permissions updated successfully.", "Success", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            // Reached after all sources, including those whose errors were caught. The early
            // returns re-enable the ribbon themselves.
            EnableDisableRibbon(true);
        }
        #region Events
        /// <summary>
        /// Explicit interface events forward to the base class's events. Subscribers attaching
        /// through IRibbonViewModel or IViewModel end up on the events WorkspaceViewModel raises.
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
        #endregion
    }
}
