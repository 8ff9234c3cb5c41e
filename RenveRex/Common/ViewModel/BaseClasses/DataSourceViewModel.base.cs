/*
 * Runs the data source editor: the view model holds one editable AXDatabaseDataSource plus a
 * services or business connector configuration, and builds a concrete AXDataSource from those
 * settings on demand. Commands are created on first use and bound by the view; the add, save,
 * remove and cancel handlers are left to subclasses. The connection tests for the SQL source, the
 * AX services, the data lake and the Synapse server each build a ConnectionTestResult and log it
 * through RoboticTestsHandler. Unless a test runs silent or in robotic mode, it also shows the
 * result through the Reporter; TestConnectivity runs the tests silent and collects their results.
 * The data lake and Synapse tests keep their outcomes in fields that CanCheckDataLakeTables reads,
 * so for an Fo source both tests must pass before tables can be checked or the source added.
 */
namespace RenveRex.Common.ViewModel.BaseClasses
{
    using AXServerConnector.Model;
    using AXServerConnector.Model.BusinessConnector;
    using AXServerConnector.Model.Services;
    using static RenveRex.ADF.Model.Helpers.DB.DbScripts;
    using RenveRex.Common.View.Controls;
    using RenveRex.Data;
    using RenveRex.Data.Common;
    using RenveRex.Model;
    using RenveRex.Model.AX;
    using RenveRex.Model.Dynamics.AX;
    using RenveRex.Model.General.DataSource;
    using RenveRex.Model.Interface;
    using RenveRex.Model.UI;
    using RenveRex.RoboticTests;
    using RenveRex.Utility;
    using RenveRex.Utility.ActionResultReporting;
    using RenveRex.Utility.Exceptions;
    using RenveRex.Utility.LoggerService;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Abstract base for data source editing views. A derived class implements the four abstract
    /// command handlers and passes the connector, app, logger, license provider and connector
    /// factory to the constructor.
    /// </summary>
    public abstract class DataSourceViewModelBase : WorkspaceViewModel
    {
        #region AX delegate commands

        /// <summary>
        /// Holds a display name taken from the values of AvailableDataSourceTypeNamings, not a
        /// DataSourceType value.
        /// </summary>
        private string _selectedDataSourceType;

        #endregion AX delegate commands

        #region DataSource Types

        /// <summary>
        /// Maps each DataSourceType to the name shown in the type picker. OnLoaded fills
        /// AvailableDataSourceTypes from these values, and the SelectedDataSourceType setter
        /// compares against the Fo entry to set IsCloudSource, so renaming an entry changes both.
        /// </summary>
        public Dictionary<DataSourceType, string> AvailableDataSourceTypeNamings = new Dictionary<DataSourceType, string>
        {
            { DataSourceType.Ax, "AX" }
            , { DataSourceType.Fo, "DFO" }
        };

        #endregion DataSource Types

        #region Constructor

        /// <summary>
        /// App and App.Instance must not be null here, because the Reporter is created at once from
        /// App.Instance.InstancePath.
        /// </summary>
        public DataSourceViewModelBase(IConnector Connector, AppInstance App, ILoggerService logger, ILicenseProvider licenseProvider, IAXConnectorFactory axConnectorFactory)
        {
            this.Connector = Connector;
            Logger = logger;
            LicenseProvider = licenseProvider;
            this.App = App;
            this.axConnectorFactory = axConnectorFactory;

            Reporter = new ActionResultReporter(App.Instance.InstancePath);
        }

        #endregion Constructor

        #region fields

        /// <summary>
        /// Backing field for ServersInNetwork; it stays null until the MEF import or a caller sets
        /// the property.
        /// </summary>
        private List<string> _serverInNetwork = null;
        private IAXConnectorFactory axConnectorFactory;
        /// <summary>
        /// Backing field for BusinessConnectorConfig, the settings Datasource and the test methods
        /// use for connector based sources.
        /// </summary>
        private AXBusinessConnectorConfig businessConnectorConfig;
        /// <summary>
        /// Backing field for ServicesConfiguration, which carries the AX services, data lake and
        /// Synapse settings read by the test methods.
        /// </summary>
        private AXServicesConfig servicesConfiguration;
        private int _selectedDataSourceIndex;
        /// <summary>
        /// Outcome of the last data lake test. TestDataLakeConnection sets it and
        /// CanCheckDataLakeTables reads it; it is null until the first test.
        /// </summary>
        private DataLakeConnection _dataLakeConnection;

        #endregion fields

        #region Properties

        /// <summary>
        /// The connector used to connect to AX
        /// </summary>
        private IConnector Connector { get; set; }

        /// <summary>
        /// The AppInstnace defining the app
        /// </summary>
        protected AppInstance App { get; set; }

        /// <summary>
        /// The RalreTo
        /// </summary>
        public RalreTo Instance { get => App?.Instance; }

        /// <summary>
        /// A logger providing logging services to this model
        /// </summary>
        protected ILoggerService Logger { get; set; }

        /// <summary>
        /// The license provider handed over on construction
        /// </summary>
        protected ILicenseProvider LicenseProvider { get; set; }

        /// <summary>
        /// The database connector of the current data source
        /// </summary>
        private IDatabaseConnector dbConnector { get; set; }

        /// <summary>
        /// A list of servers in the current network, required to know to which server to connect to
        /// </summary>
        [Import("ServersInNetwork")]
        public List<string> ServersInNetwork
        {
            get
            {
                return _serverInNetwork;
            }
            set
            {
                _serverInNetwork = value;

                // Raised after the store so bindings read the new list.
                this.OnPropertyChanged("ServersInNetwork");
            }
        }

        /// <summary>
        /// A list of the available data sources, e.g. AX
        /// </summary>
        public List<string> AvailableDataSourceTypes { get; set; }

        /// <summary>
        /// The chosen data source type, e.g. AX
        /// </summary>
        public string SelectedDataSourceType
        {
            get => _selectedDataSourceType;
            set
            {
                _selectedDataSourceType = value;

                // Picking the name mapped to Fo sets IsCloudSource to true, and any other name
                // sets it to false. With no DatabaseDataSource the flag is left alone, and it is
                // not set again until the type is chosen once more.
                if (DatabaseDataSource != null)
                    DatabaseDataSource.IsCloudSource = value == AvailableDataSourceTypeNamings[DataSourceType.Fo];

                OnPropertyChanged(nameof(SelectedDataSourceType));
            }
        }

        /// <summary>
        /// Shows connection test results to the user; every test method skips it when silent or in
        /// robotic mode.
        /// </summary>
        protected ActionResultReporter Reporter { get; set; }

        /// <summary>
        /// Setting this raises a change notice; DataSourceVersionChanged replaces or clears it when
        /// the access mode changes.
        /// </summary>
        public AXBusinessConnectorConfig BusinessConnectorConfig
        {
            get
            {
                return businessConnectorConfig;
            }
            set
            {
                businessConnectorConfig = value; this.OnPropertyChanged("BusinessConnectorConfig");
            }
        }

        /// <summary>
        /// Setting this raises a change notice; DataSourceVersionChanged replaces it with a fresh
        /// config or sets it to null.
        /// </summary>
        public AXServicesConfig ServicesConfiguration
        {
            get
            {
                return servicesConfiguration;
            }
            set
            {
                servicesConfiguration = value; this.OnPropertyChanged("ServicesConfiguration");
            }
        }

        /// <summary>
        /// Reads CanUseServices from the current source, and an unset value counts as false.
        /// DatabaseDataSource must not be null when this is read.
        /// </summary>
        public bool IsUsingServices
        {
            get
            {
                if (DatabaseDataSource.CanUseServices.HasValue)
                    return DatabaseDataSource.CanUseServices.Value;
                else
                    return false;
            }
        }

        /// <summary>
        /// Like IsUsingServices, but for the Azure services flag; an unset value counts as false.
        /// </summary>
        public bool IsUsingServicesAzure
        {
            get
            {
                if (DatabaseDataSource.CanUseServicesAzure.HasValue)
                    return DatabaseDataSource.CanUseServicesAzure.Value;
                else
                    return false;
            }
        }

        /// <summary>
        /// Like IsUsingServices, but for the connector flag; an unset value counts as false.
        /// </summary>
        public bool IsUsingConnector
        {
            get
            {
                if (DatabaseDataSource.CanUseConnector.HasValue)
                    return DatabaseDataSource.CanUseConnector.Value;
                else
                    return false;
            }
        }

        public AXDatabaseDataSource DatabaseDataSource
        {
            get => _databaseDataSource;
            set
            {
                // Stores the result of Clone() cast to AXDatabaseDataSource instead of the passed
                // reference. If Clone returns another type, the as cast stores null; a null
                // argument is stored as null.
                _databaseDataSource = value != null ? value.Clone() as AXDatabaseDataSource : value;

                this.OnPropertyChanged("DatabaseDataSource");
            }
        }

        public int SelectedDataSourceIndex
        {
            get
            {
                return _selectedDataSourceIndex;
            }
            set
            {
                _selectedDataSourceIndex = value; this.OnPropertyChanged("SelectedDataSourceIndex");
            }
        }

        /// <summary>
        /// CheckDataLakeTables reads this to decide whether the instance must read tables from the
        /// data lake while the check runs.
        /// </summary>
        public bool IsInEditMode
        {
            get
            {
                return _isInEditMode;
            }
            set
            {
                _isInEditMode = value; this.OnPropertyChanged("IsInEditMode");
            }
        }

        /// <summary>
        /// Starts as an empty list; GetDatabaseFromServer fills it or clears it.
        /// </summary>
        public List<string> Databases
        {
            get => _databases;
            set
            {
                _databases = value;
                this.OnPropertyChanged("Databases");
            }
        }

        /// <summary>
        /// Builds a new AXDataSource on every read, so callers get a fresh object each time. The
        /// order of the branches decides its type and configuration.
        /// </summary>
        public AXDataSource Datasource
        {
            get
            {
                AXDataSource d = null;

                // A non Fo source that uses services, on premises or Azure, gets an
                // AXDataSourceNew. If the services config is invalid, it gets an empty
                // AXServicesConfig instead.
                if ((IsUsingServices || IsUsingServicesAzure) && this.DatabaseDataSource.DataSourceType != DataSourceType.Fo)
                {
                    d = new AXDataSourceNew();
                    if (this.ServicesConfiguration.IsConfigValid())
                    {
                        d.ConnectorConfiguration = this.ServicesConfiguration;
                    }
                    else
                        d.ConnectorConfiguration = new AXServicesConfig();

                    d.AxDatabaseDataSource = this.DatabaseDataSource;
                    // Derives the AX version from the source's version string through GetAXVer.
                    d.AXVersion = d.GetAXVer(DatabaseDataSource.DataSourceVersion);
                }
                else if (IsUsingConnector)
                {
                    // The connector path gives an AXDataSourceLegacy, with an empty business
                    // config when the current one is null or invalid.
                    d = new AXDataSourceLegacy();
                    if (this.BusinessConnectorConfig != null && this.BusinessConnectorConfig.IsConfigValid())
                    {
                        d.ConnectorConfiguration = this.BusinessConnectorConfig;
                    }
                    else
                        d.ConnectorConfiguration = new AXBusinessConnectorConfig();

                    d.AxDatabaseDataSource = this.DatabaseDataSource;
                }
                else if (d != null)
                {
                    d.AxDatabaseDataSource = this.DatabaseDataSource;
                }
                else if (this.DatabaseDataSource.DataSourceType == DataSourceType.Fo)
                {
                    d = new AXDataSourceNew();
                    d.ConnectorConfiguration = this.ServicesConfiguration;
                    DatabaseDataSource.DataSourceVersion = "7.0";
                    DatabaseDataSource.DatabaseName = "Cloud";
                    DatabaseDataSource.ServerInstanceName = "Cloud";
                    d.AxDatabaseDataSource = this.DatabaseDataSource;
                }
                else
                {
                    // Any other source gets an AXDataSourceLegacy; no connector configuration is
                    // set here.
                    d = new AXDataSourceLegacy();
                    d.AxDatabaseDataSource = this.DatabaseDataSource;
                }

                return d;
            }
        }

        #endregion Properties

        #region Commands

        /// <summary>
        /// Each command is created on first read and cached in its field, so the view always binds
        /// to one instance; whether adding is possible is decided by CanAddDataSource.
        /// </summary>
        public DelegateCommand AddDataSourceCommand
        {
            get
            {
                if (_addDataSourceCommand == null)
                    _addDataSourceCommand = new DelegateCommand(OnAddDataSourceCommand, CanAddDataSource);

                return _addDataSourceCommand;
            }
        }

        /// <summary>
        /// Has no can-execute check, so the command is always enabled; the source to remove comes
        /// in as the command parameter.
        /// </summary>
        public DelegateCommand<AXDatabaseDataSource> RemoveDataSourceCommand
        {
            get
            {
                if (_removeDataSourceCommand == null)
                    _removeDataSourceCommand = new DelegateCommand<AXDatabaseDataSource>(OnRemoveDataSourceCommand);

                return _removeDataSourceCommand;
            }
        }

        public DelegateCommand SaveDataSourceCommand
        {
            get
            {
                if (_saveDataSourceCommand == null)
                    _saveDataSourceCommand = new DelegateCommand(OnSaveDataSourceCommand);

                return _saveDataSourceCommand;
            }
        }

        public DelegateCommand CancelDataSourceEditCommand
        {
            get
            {
                if (_cancelDataSourceEditCommand == null)
                    _cancelDataSourceEditCommand = new DelegateCommand(OnCancelDataSourceEdit);

                return _cancelDataSourceEditCommand;
            }
        }

        public DelegateCommand TestAXServicesConnectionCommand
        {
            get
            {
                if (testAXServicesConnectionCommand == null)
                    testAXServicesConnectionCommand = new DelegateCommand(() => this.TestAXServicesConnection(), CanTestAXServicesConnection);
                return testAXServicesConnectionCommand;
            }
        }

        public DelegateCommand TestDataLakeConnectionCommand
        {
            get
            {
                if (testDataLakeConnectionCommand == null)
                    testDataLakeConnectionCommand = new DelegateCommand(() => this.TestDataLakeConnection(), CanTestDataLake);
                return testDataLakeConnectionCommand;
            }
        }

        public DelegateCommand TestSynapseServerCommand
        {
            get
            {
                if (testSynapseServerCommand == null)
                    testSynapseServerCommand = new DelegateCommand(() => this.TestSynapseServerConnection(), CanTestSynapse);
                return testSynapseServerCommand;
            }
        }

        public DelegateCommand CheckDataLakeTablesCommand
        {
            get
            {
                if (checkDataLakeTablesCommand == null)
                    checkDataLakeTablesCommand = new DelegateCommand(CheckDataLakeTables, CanCheckDataLakeTables);
                return checkDataLakeTablesCommand;
            }
        }

        public DelegateCommand DataSourceVersionChangedCommand
        {
            get
            {
                if (dataSourceVersionChangedCommand == null)
                    dataSourceVersionChangedCommand = new DelegateCommand(DataSourceVersionChanged);
                return dataSourceVersionChangedCommand;
            }
        }

        public DelegateCommand TestConnectionCommand
        {
            get
            {
                if (_testConnectionCommand == null)
                    _testConnectionCommand = new DelegateCommand(() => OnTestConnectionCommand(), CanAddDataSource);

                return _testConnectionCommand;
            }
        }

        public DelegateCommand<TextChangedEventArgs> DatasourceSqlInstanceChangeTextCommand
        {
            get
            {
                if (_datasourceSqlInstanceChangeTextCommand == null)
                    _datasourceSqlInstanceChangeTextCommand = new DelegateCommand<TextChangedEventArgs>(OnDatasourceSqlInstanceChangeTextCommand);

                return _datasourceSqlInstanceChangeTextCommand;
            }
        }



        public DelegateCommand GetAXDataSourceLanguages
        {
            get
            {
                // Uses the same check as the AX services test, so it needs a usable services or
                // connector configuration.
                if (getAXDataSourceLanguages == null)
                    getAXDataSourceLanguages = new DelegateCommand(OnGetAXDataSourceLanguages, CanTestAXServicesConnection);
                return getAXDataSourceLanguages;
            }
        }

        public DelegateCommand<object> SynapseAdminPasswordChangedCommand
        {
            get
            {
                // A new command is created on each read, unlike the cached commands above.
                return new DelegateCommand<object>(OnSynapseAdminPasswordChangedCommand);
            }
        }

        #endregion Commands

        #region CommandFields

        private DelegateCommand _addDataSourceCommand;
        private DelegateCommand<AXDatabaseDataSource> _removeDataSourceCommand;
        private DelegateCommand _saveDataSourceCommand;
        private DelegateCommand _cancelDataSourceEditCommand;
        private DelegateCommand testAXServicesConnectionCommand;
        private DelegateCommand testDataLakeConnectionCommand;
        private DelegateCommand testSynapseServerCommand;
        private DelegateCommand checkDataLakeTablesCommand;
        private DelegateCommand dataSourceVersionChangedCommand;
        private DelegateCommand _testConnectionCommand = null;
        private DelegateCommand<TextChangedEventArgs> _datasourceSqlInstanceChangeTextCommand = null;
        /// <summary>
        /// Starts as an empty source, so the getters that read DatabaseDataSource work before
        /// anything is assigned, as long as null is never set.
        /// </summary>
        private AXDatabaseDataSource _databaseDataSource = new AXDatabaseDataSource();
        private bool _isInEditMode = false;
        private List<string> _databases = new List<string>();
        private DelegateCommand getAXDataSourceLanguages;
        /// <summary>
        /// Result list of the last Synapse test. CanCheckDataLakeTables needs exactly two entries,
        /// and every one must have succeeded.
        /// </summary>
        private List<IActionResult> _synapseConnection = null;

        #endregion CommandFields

        #region Overrides

        public override void Refresh(string propertyName = "")
        {
            // Passes the name on unchanged, including the default empty string.
            OnPropertyChanged(propertyName);
        }

        public void OnLoaded()
        {
            // Rebuilds the type list from the naming dictionary. A selection is made only when
            // none exists, which runs the SelectedDataSourceType setter and with it the cloud flag
            // update.
            AvailableDataSourceTypes = AvailableDataSourceTypeNamings?.Values?.ToList();
            SelectedDataSourceType ??= AvailableDataSourceTypes?.FirstOrDefault();
            // Raised by hand, since AvailableDataSourceTypes is a plain auto property that raises
            // nothing itself.
            OnPropertyChanged(nameof(AvailableDataSourceTypes));
        }
        #endregion Overrides

        #region Commandimplementation and helper functions

        public void OnGetAXDataSourceLanguages()
        {
            try
            {
                // Loading starts only when the credentials are valid, or when any data source of
                // the instance is a cloud source.
                if (this.DatabaseDataSource != null && (DatabaseDataSource.AreCredidentialsValid() || Instance.DataSources.Any(x => x.AxDatabaseDataSource.IsCloudSource)))
                {
                    AXDatabaseDataSource dataSource = DatabaseDataSource;
                    IAXServerConnector connector = null;
                    // The version string picks the connector: "7.0" New with the logger, "6.2"
                    // Oct2016, "6.3" Nov2017 and "6.0" CU9 from the services config, "5.0" Legacy
                    // from the business config. Any other version leaves connector null.
                    if (dataSource.DataSourceVersion == "7.0")
                    {
                        connector = axConnectorFactory.GetConnector(AXVersion.New, ServicesConfiguration, Logger);
                    }
                    else if (dataSource.DataSourceVersion == "6.2")
                    {
                        connector = axConnectorFactory.GetConnector(AXVersion.Oct2016, ServicesConfiguration);
                    }
                    else if (dataSource.DataSourceVersion == "6.3")
                    {
                        connector = axConnectorFactory.GetConnector(AXVersion.Nov2017, ServicesConfiguration);
                    }
                    else if (dataSource.DataSourceVersion == "6.0")
                    {
                        connector = axConnectorFactory.GetConnector(AXVersion.CU9, ServicesConfiguration);
                    }
                    else if (dataSource.DataSourceVersion == "5.0")
                    {
                        connector = axConnectorFactory.GetConnector(AXVersion.Legacy, BusinessConnectorConfig);
                    }

                    // Languages are fetched from the service only when the list is null, empty or
                    // has fewer than two selected entries; for example, a list with one selected
                    // language is replaced by the full service list. With a null connector this
                    // call throws, and the catch shows a warning.
                    if (dataSource.AXDataSourceLanguages == null || dataSource.AXDataSourceLanguages.Count == 0
                        || dataSource.AXDataSourceLanguages.Where(l => l.IsSelected).Count() < 2)
                    {
                        dataSource.AXDataSourceLanguages = new List<AXServerConnector.Model.Metadata.SLangDesc>(connector.GetLanguages_Service().ToList());
                    }
                    ShowAXLanguagesView();
                }
            }
            catch (Exception ex)
            {
                // Puts the main window back to maximized before the warning; the error is logged
                // as ERROR_245.
                App.MainWindow.WindowState = WindowState.Maximized;
                Logger.LogError("ERROR_245", ex.Message4BI(), ex.StackTrace);
                WindowMessage.ShowWarning("Can not access the AX service", "", false, MessageBoxButton.OK);
                return;
            }
        }

        private void ShowAXLanguagesView()
        {
            try
            {
                var dataSource = DatabaseDataSource;

                // Opens the dialog modally over the main window and on top, working on the current
                // source.
                var axLanguagesView = new DataSourceLanguagesView(dataSource, App.MainWindow) { Topmost = true };
                var dialogResult = axLanguagesView.ShowDialog();
                // Only a true dialog result writes back; cancelling or closing the dialog keeps
                // the earlier language list.
                if (dialogResult == true)
                {
                    dataSource.AXDataSourceLanguages = null;
                    // The source gets a new List filled from the dialog's entries, not the
                    // dialog's own collection.
                    dataSource.AXDataSourceLanguages = new List<AXServerConnector.Model.Metadata.SLangDesc>(axLanguagesView.AXLanguages).ToList();
                }
            }
            catch (Exception ex)
            {
                App.MainWindow.WindowState = WindowState.Maximized;
                App.MainWindow.Focusable = true;
                Logger.LogError("ERROR_308", ex.Message4BI(), ex.StackTrace);
                WindowMessage.ShowWarning("Can not access to AX service", "", false, MessageBoxButton.OK);
                return;
            }
        }

        private ConnectionTestResult TestDataLakeConnection(bool isSilentMode = false)
        {
            // Target names the test in the report; Success is set on every path below.
            var testDataLakeResult = new ConnectionTestResult(true) { Target = "Data lake" };

            try
            {
                // If the test below throws, the field keeps this fresh object rather than the
                // previous result, so CanCheckDataLakeTables never sees an older successful test.
                this._dataLakeConnection = new DataLakeConnection();

                var containerName = ServicesConfiguration.AdfBlobContainerName;
                var folderName = ServicesConfiguration.AdfBlobFolderName;

                // Checks account, container and folder with the blob account name, key, container
                // and folder from ServicesConfiguration.
                _dataLakeConnection = TestDataLakeConnectionMethod(this.ServicesConfiguration.AdfBlobAccountName, ServicesConfiguration.AdfBlobKey, containerName, folderName);

                // Three lines, such as "Storage account:\tExists", "Container:\tExists" and
                // "Folder:\t\tDoes not exist", with tabs to align the values.
                string sb = "" +
                    "Storage account:\t" + (_dataLakeConnection.StorageAccountExists ? "Exists" : "Does not exist") + "\r\n" +
                    "Container:\t" + (_dataLakeConnection.ContainerExists ? "Exists" : "Does not exist") + "\r\n" +
                    "Folder:\t\t" + (_dataLakeConnection.FolderInContainerExists ? "Exists" : "Does not exist");

                // Success needs all three parts to exist; the status text goes to the short
                // message on success and to Error otherwise.
                if (_dataLakeConnection.StorageAccountExists && _dataLakeConnection.ContainerExists && _dataLakeConnection.FolderInContainerExists)
                {
                    testDataLakeResult.Success = true;
                    testDataLakeResult.SetShortMessage("S", sb);
                    if (!isSilentMode) RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestDataLakeConnection, LogTypeEnum.Success, sb);
                }
                else
                {
                    testDataLakeResult.Success = false;
                    testDataLakeResult.Error = sb;
                    if (!isSilentMode) RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestDataLakeConnection, LogTypeEnum.Error, sb);
                }
            }
            catch (Exception ex)
            {
                testDataLakeResult.Exception = new Exception("Test connection failed. Please check the settings again.", ex);
                testDataLakeResult.Success = false;
                if (!isSilentMode) RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestDataLakeConnection, LogTypeEnum.Error, ex.Message);
            }
            // Silent calls from TestConnectivity and robotic runs return without a report; logging
            // to RoboticTestsHandler is skipped only when silent.
            if (!isSilentMode && !RoboticTestsHandler.IsRoboticMode)
            {
                Reporter.Report(testDataLakeResult, "");
            }
            return testDataLakeResult;
        }

        private ConnectionTestResult TestSynapseServerConnection(bool isSilentMode = false)
        {
            var testSynapseServerResult = new ConnectionTestResult(true) { Target = "Synapse server" };

            try
            {
                // Replaced in both branches below; the empty builder only gives the variable its
                // type.
                SqlConnectionStringBuilder csb = new();
                var containerName = ServicesConfiguration.AdfBlobContainerName;
                var dataLakeFolderPath = "https://" + ServicesConfiguration.AdfBlobAccountName + ".dfs.core.windows.net/" + containerName;

                // AAD mode signs in with ActiveDirectoryPassword and the admin user and password.
                // SQL mode uses them as a SQL login and sets a 5 second connect timeout, while AAD
                // mode keeps the builder's default timeout.
                if (ServicesConfiguration.SynapseIsAADAuth)
                {
                    csb = new SqlConnectionStringBuilder
                    {
                        DataSource = ServicesConfiguration.SynapseEndpoint,
                        Authentication = SqlAuthenticationMethod.ActiveDirectoryPassword,
                        UserID = ServicesConfiguration.SynapseAdminUsername,
                        Password = ServicesConfiguration.SynapseAdminPassword
                    };
                }
                else
                {
                    csb = new SqlConnectionStringBuilder
                    {
                        DataSource = ServicesConfiguration.SynapseEndpoint,
                        UserID = ServicesConfiguration.SynapseAdminUsername,
                        Password = ServicesConfiguration.SynapseAdminPassword,
                        ConnectTimeout = 5
                    };
                }

                // The data lake account, key and container go to TestSynapseConnection alongside
                // the connection string.
                var credentials = new SynapseCredentials()
                {
                    DataLakeAccount = ServicesConfiguration.AdfBlobAccountName,
                    DataLakeBlobKey = ServicesConfiguration.AdfBlobKey,
                    DataLakeContainer = containerName
                };

                // Stores the full result list for CanCheckDataLakeTables and the report; the
                // single result this method returns is built from that list below.
                _synapseConnection = TestSynapseConnection(csb.ConnectionString, dataLakeFolderPath, credentials);
            }
            catch (Exception ex)
            {
                testSynapseServerResult.Exception = new Exception("Test connection failed. Please check the settings again.", ex);
                testSynapseServerResult.Success = false;
                // After a failure the list holds only this result, so CanCheckDataLakeTables,
                // which needs two entries, stays false.
                _synapseConnection = new List<IActionResult>() { testSynapseServerResult };
                if (!isSilentMode) RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestSynapseServerConnection, LogTypeEnum.Error, ex.Message);
            }

            if (!isSilentMode && !RoboticTestsHandler.IsRoboticMode)
            {
                // Reports every entry of the list, not the summary result.
                Reporter.Report(this._synapseConnection, "");
            }

            // If the test threw, the field holds only the failed result of this run. Null entries
            // count as failures.
            testSynapseServerResult.Success = _synapseConnection.All(x => x?.Success == true);
            if (testSynapseServerResult.Success) { if (!isSilentMode) RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestSynapseServerConnection, LogTypeEnum.Success, $"Synapse server test successfully"); }
            else
            {
                if (!isSilentMode) RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestSynapseServerConnection, LogTypeEnum.Error, $"Error while test synapse server");
            }
            return testSynapseServerResult;
        }

        private void CheckDataLakeTables()
        {
            // Holds the instance's flag for the finally block; it is only used when IsInEditMode
            // is true.
            bool cachedReadDataLakeTablesFromDataLake = false;
            try
            {
                int dsID = 0;
                // In edit mode the instance is switched to read tables from the lake for this
                // check and switched back when the check ends.
                if (IsInEditMode)
                {
                    cachedReadDataLakeTablesFromDataLake = Instance.ReadDataLakeTablesFromDataLake;
                    Instance.ReadDataLakeTablesFromDataLake = true;
                }
                // Names of the tables the comparison expects, separated by commas; the list is
                // split below.
                string columnTablesList = "SQLDICTIONARY,DIRPARTYLOCATION,GENERALJOURNALENTRY,LANGUAGETABLE,LOGISTICSADDRESSCOUNTRYREGION,LOGISTICSADDRESSCOUNTRYREGIONTRANSLATION,LOGISTICSPOSTALADDRESS,PARTITIONS,LEDGER,DATAAREA,CURRENCY,VIRTUALDATAAREALIST";

                List<Task> lisTask = new List<Task>();

                List<SQLMetadata> metadataList = new List<SQLMetadata>();
                try
                {
                    // If Datasource has no AXServicesConfig, the as cast gives null and the read
                    // throws. The catch then uses the instance's data source count plus one, for
                    // example 4 when 3 sources exist.
                    dsID = (Datasource.ConnectorConfiguration as AXServicesConfig).CloudDataSourceID;
                }
                catch
                {
                    dsID = Instance.DataSources.Count() + 1;
                }

                // A single task runs under a semaphore with ten slots. Wait takes a slot before
                // the task starts and the task's finally gives it back.
                var throttler = new SemaphoreSlim(initialCount: 10, maxCount: 10);
                throttler.Wait();
                lisTask.Add(Task.Run(async () =>
                {
                    try
                    {
                        // Creates the external tables on the warehouse connection, with the DB
                        // engine connection forced, and returns their metadata.
                        metadataList = CreateExternalTables(dsID, Instance.WarehouseDataSource.GetConnectionString(forceDBEngineToConnect: true), Datasource, Instance, false, null);
                    }
                    finally
                    {
                        throttler.Release();
                    }
                }));
                // Blocks the calling thread until the task ends, so metadataList is read only
                // after the task has assigned it; a failure in the task comes out of Wait and
                // reaches the outer catch.
                Task.WhenAll(lisTask).Wait();

                if (metadataList.Count > 0)
                {
                    // Compares the returned metadata with the expected tables under the path
                    // container + "/" + folder, for example "raw/ax", taken from the Datasource
                    // config.
                    CompareDataLakeToTableList(metadataList, columnTablesList.Split(',').ToList(), (Datasource.ConnectorConfiguration as AXServicesConfig).AdfBlobContainerName + "/" + (Datasource.ConnectorConfiguration as AXServicesConfig).AdfBlobFolderName, null);

                    if (IsInEditMode)
                        Instance.ReadDataLakeTablesFromDataLake = cachedReadDataLakeTablesFromDataLake;
                    return;
                }
                else
                {
                    // With no metadata, an interactive run shows a warning box and a robotic run
                    // logs an error.
                    if (!RoboticTestsHandler.IsRoboticMode)
                    {
                        MessageBox.Show("No tables were found in data lake", "WARNING", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.CheckDLTables, LogTypeEnum.Error, $"No tables were found in data lake");
                    }
                }
            }
            catch (Exception ex)
            {
                // Shows the message box and writes the robotic log in both modes.
                MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.CheckDLTables, LogTypeEnum.Error, $"{ex.Message}");
            }
            finally
            {
                // Restores the flag in edit mode, also after an exception; outside edit mode it
                // was never changed.
                if (IsInEditMode)
                    Instance.ReadDataLakeTablesFromDataLake = cachedReadDataLakeTablesFromDataLake;
            }
        }

        /// <summary>
        /// Returns a connection result which has Error, Warnings, Success and so on.
        /// </summary>
        /// <returns></returns>
        private ConnectionTestResult TestAXServicesConnection(bool isSilentMode = false)
        {
            // The version strings "7.0", "6.3", "6.2" and "6.0" pick a services connector. "5.0"
            // or any other version leaves it null, which takes the early return below.
            IAXServerConnector vConnector = null;
            // Starts as a failure, so the null connector path returns a failure with an error
            // text.
            ConnectionTestResult result = new ConnectionTestResult(false);
            try
            {
                if ((DatabaseDataSource.DataSourceVersion) == "7.0")
                {
                    vConnector = axConnectorFactory.GetConnector(AXVersion.New, ServicesConfiguration, Logger);
                }
                else if (DatabaseDataSource.DataSourceVersion == "6.3")
                {
                    vConnector = axConnectorFactory.GetConnector(AXVersion.Nov2017, ServicesConfiguration);
                }
                else if ((DatabaseDataSource.DataSourceVersion) == "6.2")
                {
                    vConnector = axConnectorFactory.GetConnector(AXVersion.Oct2016, ServicesConfiguration);
                }
                else if ((DatabaseDataSource.DataSourceVersion) == "6.0")
                {
                    vConnector = axConnectorFactory.GetConnector(AXVersion.CU9, ServicesConfiguration);
                }

                if (vConnector == null)
                {
                    result.Error = "Cannot get an appropriate connector.";
                    // This path logs even in silent mode and is never reported.
                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestAXConnection, LogTypeEnum.Error, "Cannot get an appropriate connector.");
                    return result;
                }

                // The connector is disposed after both checks, and also when they throw.
                using (vConnector)
                {
                    ConnectionTestResult wcfEmbeddedResult = vConnector.CanConnectToService();
                    ConnectionTestResult nativeResult = vConnector.CanConnectToMetaDataService();
                    // Success needs both the service check and the metadata service check to pass.
                    result.Success = wcfEmbeddedResult.Success && nativeResult.Success;
                    if (!isSilentMode)
                    {
                        RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestAXConnection, LogTypeEnum.Success, "Test connection successfull.");
                    }

                    if (!isSilentMode && !RoboticTestsHandler.IsRoboticMode)
                    {
                        // The report lists the two checks separately under one title.
                        Reporter.Report(new List<IActionResult>() { wcfEmbeddedResult, nativeResult }, "AX services connectivity test");
                    }
                }
            }
            catch (Exception ex)
            {
                result.Exception = new Exception("Test connection failed. Please check the settings again.", ex);
                result.Success = false;
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestAXConnection, LogTypeEnum.Error, "Test connection failed. Please check the settings again.");
                if (!isSilentMode && !RoboticTestsHandler.IsRoboticMode)
                {
                    Reporter.Report(result, "");
                }
            }

            return result;
        }
        private bool CanTestAXServicesConnection()
        {
            bool result = false;

            // Services, either kind, come first: then only the services config counts. Otherwise
            // the business config counts, and a source with none of the three flags returns false.
            if (this.IsUsingServicesAzure || this.IsUsingServices)
            {
                result = this.ServicesConfiguration != null && this.ServicesConfiguration.IsConfigValid();
            }
            else if (this.IsUsingConnector)
            {
                result = this.BusinessConnectorConfig != null && this.BusinessConnectorConfig.IsConfigValid();
            }

            return result;
        }

        private bool CanTestDataLake()
        {
            bool result = false;
            // Needs the account name, tenant id, key and container to be non blank; the folder
            // name is not required here.
            if (this.ServicesConfiguration.IsNull() == false && !string.IsNullOrWhiteSpace(this.ServicesConfiguration.AdfBlobAccountName)
                                                              && !string.IsNullOrWhiteSpace(this.ServicesConfiguration.AdfTenantId)
                                                              && !string.IsNullOrWhiteSpace(this.ServicesConfiguration.AdfBlobKey)
                                                              && !string.IsNullOrWhiteSpace(this.ServicesConfiguration.AdfBlobContainerName))
            {
                result = true;
            }
            return result;
        }

        private bool CanTestSynapse()
        {
            bool result = false;
            // Needs the Synapse endpoint, admin user and password on top of the fields the data
            // lake test needs.
            if (this.ServicesConfiguration != null && !string.IsNullOrWhiteSpace(this.ServicesConfiguration.SynapseEndpoint)
                                                   && !string.IsNullOrWhiteSpace(this.ServicesConfiguration.SynapseAdminUsername)
                                                   && !string.IsNullOrWhiteSpace(this.ServicesConfiguration.SynapseAdminPassword)
                                                   && !string.IsNullOrWhiteSpace(this.ServicesConfiguration.AdfBlobAccountName)
                                                   && !string.IsNullOrWhiteSpace(this.ServicesConfiguration.AdfTenantId)
                                                   && !string.IsNullOrWhiteSpace(this.ServicesConfiguration.AdfBlobKey)
                                                   && !string.IsNullOrWhiteSpace(this.ServicesConfiguration.AdfBlobContainerName))
            {
                result = true;
            }
            return result;
        }

        private bool CanCheckDataLakeTables()
        {
            // True only when both tests have run: Synapse returned exactly two results and all
            // succeeded, and the data lake test found the account, the folder and the container.
            if (this._synapseConnection != null && this._dataLakeConnection != null)
            {
                if (this._synapseConnection.Count == 2
                    && this._synapseConnection.All(x => x.Success)
                    && this._dataLakeConnection.StorageAccountExists
                    && this._dataLakeConnection.FolderInContainerExists
                    && this._dataLakeConnection.ContainerExists)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        protected bool CanAddDataSource()
        {
            // For Fo sources the data lake and Synapse tests decide; for any other source
            // DatabaseDataSource.IsValid decides.
            if (this.DatabaseDataSource.DataSourceType == DataSourceType.Fo)
                return CanCheckDataLakeTables();
            else
                return this.DatabaseDataSource.IsValid();
        }

        private void DataSourceVersionChanged()
        {
            // Resets the configs for the chosen access mode: services get a fresh AXServicesConfig
            // and drop the business config, while the connector gets a fresh business config and
            // drops services. With neither mode both configs stay as they were.
            if (this.IsUsingServices || this.IsUsingServicesAzure)
            {
                this.ServicesConfiguration = null;
                this.ServicesConfiguration = new AXServicesConfig();
                this.BusinessConnectorConfig = null;
            }
            else if (this.IsUsingConnector)
            {
                this.BusinessConnectorConfig = new AXBusinessConnectorConfig();
                this.ServicesConfiguration = null;
            }
            // Raised by hand, because the three mode flags are computed from DatabaseDataSource
            // and raise nothing themselves.
            this.OnPropertyChanged("IsUsingServices");
            this.OnPropertyChanged("IsUsingServicesAzure");
            this.OnPropertyChanged("IsUsingConnector");
            this.OnPropertyChanged("BusinessConnectorConfig");
            this.OnPropertyChanged("ServicesConfiguration");
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.DatasourceVersionChange, LogTypeEnum.Success, "Data Source Version Change");
            return;
        }

        private void OnDatasourceSqlInstanceChangeTextCommand(TextChangedEventArgs e)
        {
            if (e != null && e.Source != null)
            {
                // Cleans the typed server name with StringHelper.CheckSqlServerName. When the
                // result equals the local machine name, the caret of the inner text box moves to
                // the end so typing goes on after the name.
                if (e.Source is ComboBox)
                {
                    (e.Source as ComboBox).Text = StringHelper.CheckSqlServerName((e.Source as ComboBox).Text);

                    if ((e.Source as ComboBox).Text == Environment.MachineName)
                        (e.OriginalSource as TextBox).CaretIndex = (e.OriginalSource as TextBox).Text.Length;
                }
            }
            // Logged on every call, even when the event args or their source are null.
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.SetupInstanceChange, LogTypeEnum.Success, "Setup Instance Change");
            return;
        }

        private bool CanTestConnection() =>
            DatabaseDataSource != null ? DatabaseDataSource.AreCredidentialsValid() : false;

        public ConnectionTestResult OnTestConnectionCommand(bool isSilentMode = false)
        {
            ConnectionTestResult result = new ConnectionTestResult(true)
            {
                Target = "Data source"
            };
            try
            {
                if (DatabaseDataSource != null && DatabaseDataSource.AreCredidentialsValid())
                {
                    // Replaces dbConnector with a connector for the current source;
                    // GetDatabaseFromServer uses the same field.
                    dbConnector = Connector.GetDatabaseConnector(DatabaseDataSource);
                    // Opens with a message box on failure and without an instance scan, and then
                    // Connect decides. A failed open gives false without calling Connect.
                    result.Success = dbConnector.OpenConnection(withMessageBox: true, withSQLServerInstanceScan: false) ? dbConnector.Connect() : false;

                    if (result.Success == false)
                    {
                        result.Warning = "Test connection failed because of an error in initializing provider. Please check the settings again.";
                        RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestSQLConnection, LogTypeEnum.Error, "Test connection failed because of an error in initializing provider. Please check the settings again.");
                    }
                    else
                    {
                        if (!isSilentMode)
                        {
                            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestSQLConnection, LogTypeEnum.Success, "Test connection successfully");
                        }
                    }
                }
                else
                {
                    // Invalid credentials give a warning and skip the connection attempt.
                    result.Warning = "Credentials are invalid!";
                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestSQLConnection, LogTypeEnum.Error, "Credentials are invalid!");
                }

                // Silent callers such as TestConnectivity get the result without a report; the
                // robotic log is still written on error paths.
                if (!isSilentMode && !RoboticTestsHandler.IsRoboticMode)
                {
                    Reporter.Report(result, "");
                }
            }
            catch (Exception ex)
            {
                result.Exception = new Exception("Test connection failed. Please check the settings again.", ex);
                result.Success = false;
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestSQLConnection, LogTypeEnum.Error, "Test connection failed. Please check the settings again.");
                if (!isSilentMode && !RoboticTestsHandler.IsRoboticMode)
                {
                    // Only interactive runs write to the logger.
                    Logger.LogError("ERROR_245", ex.Message4BI(), ex.StackTrace);
                    Reporter.Report(result, "");
                }
            }

            return result;
        }

        /// <summary>
        /// Set the Synapse password
        /// </summary>
        private void OnSynapseAdminPasswordChangedCommand(object obj)
        {
            // PasswordBox.Password is not a dependency property, so the view passes the box
            // itself. Any other parameter type is ignored.
            if (obj is PasswordBox passwordBox)
            {
                this.ServicesConfiguration.SynapseAdminPassword = passwordBox.Password;
            }
        }

        /// <summary>
        /// its build to work as a general function to connectivity test without isn't depend on the UI. use it for the robotic test off the windows
        /// and for the button in the windows also. it's check (that the system can connect to the sql or blob storage etc) and build a report.
        /// </summary>
        /// <returns> conectionResult list </returns>
        protected List<IActionResult> TestConnectivity()
        {
            // Runs the tests that fit the source type silently and returns one result per test. An
            // Fo source gives three entries (data lake, Synapse, AX connector), a version of 5.0
            // or higher gives two (data source, AX connector), and a lower version gives one error
            // entry.
            ConnectionTestResult connectionResult = new ConnectionTestResult(false);
            List<IActionResult> ResultList = new List<IActionResult>();

            if (this.DatabaseDataSource.DataSourceType == DataSourceType.Fo)
            {
                connectionResult = new ConnectionTestResult(false) { Target = "Data lake" };
                // A test whose inputs are incomplete is not run; a warning result for the same
                // target takes its place.
                if (CanTestDataLake())
                {
                    connectionResult = TestDataLakeConnection(true);
                }
                else
                {
                    connectionResult.Warning = "Please fill out the entire form!";
                }
                ResultList.Add(connectionResult);

                connectionResult = new ConnectionTestResult(false) { Target = "Synapse server" };
                if (CanTestSynapse())
                {
                    // This run also updates _synapseConnection and thereby CanCheckDataLakeTables.
                    connectionResult = TestSynapseServerConnection(isSilentMode: true);
                }
                else
                {
                    connectionResult.Warning = "Please fill out the entire form!";
                }
                ResultList.Add(connectionResult);

                if (CanTestAXServicesConnection())
                {
                    connectionResult = TestAXServicesConnection(isSilentMode: true);
                }
                else
                {
                    // A source without a usable connector configuration gets a "Connector not
                    // added" result instead of a test.
                    connectionResult = new ConnectionTestResult("i", "Connector not added", true, "AX connector");
                }
                ResultList.Add(connectionResult);
            }
            else
            {
                // Parsed with the invariant culture, so "6.3" reads as 6.3 in any locale. A null
                // version gives 0 and goes to the error branch; a non numeric string throws from
                // Convert, and this method does not catch it.
                if (Convert.ToDecimal(this.DatabaseDataSource.DataSourceVersion, CultureInfo.InvariantCulture) >= 5.0m)
                {
                    connectionResult = new ConnectionTestResult(false) { Target = "Data source" };
                    if (CanTestConnection())
                    {
                        connectionResult = OnTestConnectionCommand(isSilentMode: true);
                    }
                    else
                    {
                        connectionResult.Warning = "Please fill out the entire form!";
                    }
                    ResultList.Add(connectionResult);

                    if (CanTestAXServicesConnection())
                    {
                        connectionResult = TestAXServicesConnection(isSilentMode: true);
                    }
                    else
                    {
                        connectionResult = new ConnectionTestResult("i", "Connector not added", true, "AX connector");
                    }
                    ResultList.Add(connectionResult);
                }
                else
                {
                    // The error text starts with a newline and quotes the version, for example
                    // ('4.0').
                    connectionResult.Error = $"\nUnsupported or unknown Datasource version ('{this.DatabaseDataSource.DataSourceVersion}')!";
                    ResultList.Add(connectionResult);
                }
            }
            return ResultList;
        }

        protected string ConnResMsg(bool connectionSuccess)
        {
            // Maps a connection flag to the short status text shown for it.
            return connectionSuccess ? "OK" : "Can't connect!";
        }

        #endregion Commandimplementation and helper functions

        #region Abstract functions

        /// <summary>
        /// Defining how to handle the add command
        /// </summary>
        protected abstract void OnAddDataSourceCommand();

        /// <summary>
        /// Defining how to handle the save command
        /// </summary>
        protected abstract void OnSaveDataSourceCommand();

        /// <summary>
        /// Defining how to handle the removeDataSource command
        /// </summary>
        protected abstract void OnRemoveDataSourceCommand(AXDatabaseDataSource dataSource);

        /// <summary>
        /// Defining the how to handle the cancel command
        /// </summary>
        protected abstract void OnCancelDataSourceEdit();

        #endregion Abstract functions

        #region Methods for DatabaseConnector

        /// <summary>
        /// Loads the databases available on the server of the current data source
        /// </summary>
        public void GetDatabaseFromServer()
        {
            // Uses the backing field, not the property, and replaces dbConnector. Databases is set
            // only when ConnectToServer returns true; otherwise the earlier list stays.
            try
            {
                dbConnector = Connector.GetDatabaseConnector(_databaseDataSource);

                if (dbConnector.ConnectToServer())
                    this.Databases = dbConnector.GetServersDatabases();
            }
            catch (ConnectorException ex)
            {
                // The current list is emptied in place, so its owner sees no new list; only the
                // final change notice below tells bindings.
                Databases.Clear();
                Logger.ShowError(ex);
            }
            catch (Exception ex)
            {
                Databases.Clear();
                Logger.ShowError(ex);
            }

            // Raised in every case, so bindings also pick up a list that was cleared in place.
            OnPropertyChanged("Databases");
        }


        #endregion Methods for DatabaseConnector
    }
}
