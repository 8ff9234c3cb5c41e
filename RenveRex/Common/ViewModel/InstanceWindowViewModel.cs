/*
 * Backs the window that creates a new warehouse instance or edits a clone of the application's
 * current one. MEF supplies the connector, licence service, logger, global application object and
 * SQL instance helper, and the constructor builds or clones the working instance once composition
 * has run. The text-change commands keep the snapshot, system and analysis database and server
 * names in step with what the user types. GetServerProperties and GetServerCollationList query the
 * warehouse server through connectors that come from the imported IConnector. OK reads the server
 * properties for a new instance, then needs the analysis server to connect and accept deployment
 * before it raises OKClose and CloseWindow(true); Cancel raises CancelClose and
 * CloseWindow(false).
 */
namespace RenveRex.Common.ViewModel
{
    using RenveRex.Common.HelpClasses;
    using RenveRex.Data.Module;
    using RenveRex.Mef;
    using RenveRex.Model;
    using RenveRex.Model.AnalysisServices;
    using RenveRex.Model.AX;
    using RenveRex.Model.Interface;
    using RenveRex.Model.Interface.Services;
    using RenveRex.Model.Nav;
    using RenveRex.Model.UI;
    using RenveRex.Utility;
    using RenveRex.Utility.Dialog;
    using RenveRex.Utility.Exceptions;
    using RenveRex.Utility.LoggerService;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using System.Windows;


    /// <summary>
    /// Implements IPartImportsSatisfiedNotification, so composition itself gives the view model a
    /// working instance whenever none exists yet.
    /// </summary>
    public class InstanceWindowViewModel : WorkspaceViewModel, IPartImportsSatisfiedNotification
    {
        private DelegateCommand _closeOKCommand;

        private DelegateCommand _closeCancelCommand;

        private DelegateCommand _instanceTypeChanged;

        private DelegateCommand<string> _instanceLanguageChanged;
        private DelegateCommand _browseLicenseKeyCommand;

        /// <summary>
        /// The working object the window binds to and edits. In the Edit state it is a clone of
        /// App.Instance, so edits touch only the clone.
        /// </summary>
        private RalreTo _instance = null;
        private ILicenseService _licenseService = null;
        private ILoggerService _logger = null;
        private IConnector _connector = null;
        private IDataWarehouseConnector _dataWarehouseConnector = null;
        private IAnalysisDatabaseConnectorCore _analysisDatabaseConnector = null;
        private ISnapshotDatabaseConnector _snapshotDatabaseConnector = null;
        private List<string> _serversInNetwork = null;
        private RenveRex.Common.HelpClasses.SqlInstanceHelper _sqlInstanceHelper = null;
        private bool _isLicenseImported = false;
        private IGlobal _app = null;
        private string importedLicensePath = string.Empty;

        private DelegateCommand<TextChangedEventArgs> _sqlDatabaseChangeTextCommand = null;
        private DelegateCommand<TextChangedEventArgs> _sqlAnalysisDatabaseChangeTextCommand = null;
        private DelegateCommand<TextChangedEventArgs> _sqlInstanceChangeTextCommand = null;
        private DelegateCommand<TextChangedEventArgs> _sqlAnalysisInstanceChangeTextCommand = null;
        /// <summary>
        /// Set to true by OnSqlInstanceChangeTextCommand. Cleared by GetServerCollationList and by
        /// a successful GetServerProperties, so it shows whether server data read earlier may
        /// belong to another server name.
        /// </summary>
        protected bool isSqlNameChanged = false;

        private bool showAdvancedProperties = false;
        /// <summary>
        /// Stays New unless the editing constructor sets Edit. New enables the fields bound to
        /// EnableDisableControl and lets name edits flow into the analysis data sources.
        /// </summary>
        private InstanceState _instanceState = InstanceState.New;

        /// <summary>
        /// Composition runs before the constructor assigns any instance, so OnImportsSatisfied
        /// first installs a BI4NavInstance. The branches below then replace it with a fresh
        /// BI4NavInstance (New) or with a clone of App.Instance (Edit).
        /// </summary>
        public InstanceWindowViewModel(bool isEditing)
        {
            //IMPORTANT - Must come prior to ComposePart call.          
            InstanceState = isEditing ? InstanceState.Edit : InstanceState.New;

            // -- Compose MEF parts.   
            try
            {
                // Any exception from composition is dropped and construction goes on with whatever
                // imports were set; a null SqlInstanceHelper then just skips the default server
                // names.
                MefLibrary.ReComposePart(this, true);
            }
            catch (Exception)
            {
            }

            // In Edit, the instance made during composition is kept only when App or App.Instance
            // is null, because CreateInstanceCopy then changes nothing.
            if (InstanceState == InstanceState.New)
                _instance = new BI4NavInstance();
            else
            {
                // -- Make clone of the original selected instance, so we can make changes locally
                CreateInstanceCopy();
            }

            // Only a new instance gets the first local SQL instance as its warehouse and analysis
            // server; an edited clone keeps its own servers.
            if (InstanceState == InstanceState.New)
            {
                SetDefaultSqlServerName();
            }

            IsLicenseImported = false;
            OnPropertyChanged("InstanceTypeCollection");

        }

        /// <summary>
        /// Runs no MEF composition, so every import stays null, no instance is created and the
        /// state stays New. Code that uses this constructor has to set App, Connector, Instance and
        /// the other imports before running the commands that read them.
        /// </summary>
        public InstanceWindowViewModel()
        {
            IsLicenseImported = false;
            OnPropertyChanged("InstanceTypeCollection");
        }

        #region Commands             

        /// <summary>
        /// Each command property creates its DelegateCommand on first read and returns that same
        /// object afterwards, so every binding shares one command.
        /// </summary>
        public DelegateCommand CloseOKCommand
        {
            get
            {
                if (_closeOKCommand == null)
                    _closeOKCommand = new DelegateCommand(OnOKCommand);

                return _closeOKCommand;
            }
        }

        /// <summary>
        /// Raised just before CloseWindow(true) once OK is accepted; the sender is this view model,
        /// so handlers can read the edited Instance from it.
        /// </summary>
        public event EventHandler OKClose;

        public void OnOKCommand()
        {
            try
            {
                // A new instance's snapshot, system and analysis sources are made from the
                // warehouse server here; GetServerProperties shows why it could not read it.
                if (InstanceState == InstanceState.New && !GetServerProperties())
                    return;

                // OKClose is raised only when the analysis server both connects and accepts a
                // deployment. If ConnectToServer returns false, nothing is raised and no message is shown,
                // so the dialog stays open.
                AnalysisDatabaseConnector = _connector.GetAnalysisDatabaseConnector(Instance);

                AnalysisDatabaseConnector = _connector.GetAnalysisDatabaseConnector(Instance);
                // The deployment check runs only after a successful server connection, so the
                // tabular-mode warning appears only for a reachable server.
                if (AnalysisDatabaseConnector.ConnectToServer())
                {
                    if (AnalysisDatabaseConnector.CanDeployOnServer())
                    {
                        EventHandler handler = OKClose;
                        if (handler != null)
                            handler(this, EventArgs.Empty);
                        if (CloseWindow != null)
                            CloseWindow(this, true);
                    }
                    else
                    {
                        WindowMessage.ShowWarning("Tabular mode for SQL Server 2012 is not supported yet! Please choose different analysis server!", MessageBoxButton.OK);
                    }
                }
            }
            catch (AnalysisConnectorException ex)
            {
                // Only AnalysisConnectorException is shown here; any other exception but a
                // ConnectorException propagates to the caller of the command.
                string message = "Can not connect to analysis server! " + "\n";
                WindowMessage.ShowError(message + ex.Message);
            }
            catch (ConnectorException)
            {
                // Rethrown by GetServerProperties after it was shown; the window stays open.
            }
        }


        public DelegateCommand CloseCancelCommand
        {
            get
            {
                if (_closeCancelCommand == null)
                    _closeCancelCommand = new DelegateCommand(OnCancelCommand);

                return _closeCancelCommand;
            }
        }

        public event EventHandler CancelClose;

        /// <summary>
        /// Cancel runs no checks. CancelClose is raised first, then CloseWindow(false), and the
        /// working instance is left as the user edited it.
        /// </summary>
        private void OnCancelCommand()
        {
            EventHandler handler = CancelClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
            if (CloseWindow != null)
                CloseWindow(this, false);
        }

        /// <summary>
        /// Lets the window close itself: true after OK was accepted, false on Cancel.
        /// </summary>
        public event EventHandler<bool> CloseWindow;

        /// <summary>
        /// Called when the window has loaded: the bindings read the instance and the enabled state
        /// again, so the form's validation runs on the values the window opened with.
        /// </summary>
        public void InitFormValidationProperties(RoutedEventArgs e)
        {
            OnPropertyChanged("Instance");
            OnPropertyChanged("EnableDisableControl");
        }


        #region Method Paramater
        public DelegateCommand InstanceTypeChanged
        {
            get
            {
                if (_instanceTypeChanged == null)
                    _instanceTypeChanged = new DelegateCommand(OnInstanceTypeChanged);

                return _instanceTypeChanged;
            }
        }

        /// <summary>
        /// Reads the type on the current instance and replaces the instance with a new object of
        /// the matching class: NAV gives a BI4NavInstance and AX gives a BI4AXInstance. Names,
        /// credentials and a licence key entered on the old object are lost, and
        /// SetDefaultSqlServerName fills in the default servers on the new one.
        /// </summary>
        private void OnInstanceTypeChanged()
        {

            if (Instance.RalreToType == InstanceType.NAV)
            {
                Instance = new BI4NavInstance();
            }
            // This test reads the object just assigned above, so after a NAV switch it checks the
            // new BI4NavInstance.
            if (Instance.RalreToType == InstanceType.AX)
            {
                Instance = new BI4AXInstance();
            }
            SetDefaultSqlServerName();
            OnPropertyChanged("Instance");
        }

        public DelegateCommand<string> InstanceLanguageChanged
        {
            get
            {
                if (_instanceLanguageChanged == null)
                    _instanceLanguageChanged = new DelegateCommand<string>(OnInstanceLanguageChanged);

                return _instanceLanguageChanged;
            }
        }

        /// <summary>
        /// The language code is stored on ResourceMessages and is not kept on the instance.
        /// </summary>
        private void OnInstanceLanguageChanged(string langCode)
        {
            ResourceMessages.LanguageCode = langCode;
        }

        public DelegateCommand BrowseLicenseKeyCommand
        {
            get
            {
                if (_browseLicenseKeyCommand == null)
                    _browseLicenseKeyCommand = new DelegateCommand(OnBrowseLicenseKeyCommand);

                return _browseLicenseKeyCommand;
            }
        }

        [Import]
        public ILicenseService LicenseService
        {
            get { return _licenseService; }
            set { _licenseService = value; }
        }


        [Import]
        public ILoggerService Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        /// <summary>
        /// Holds the path last returned by the browse dialog. The path is set before the file is
        /// read, so it stays set even when the import fails.
        /// </summary>
        public string ImportedLicensePath
        {
            get { return importedLicensePath; }
        }

        private void OnBrowseLicenseKeyCommand()
        {
            LicenseXml licenseObj = null;

            try
            {
                licenseObj = null;
                importedLicensePath = FileDialogHelper.BrowseForLicense();
                try
                {
                    // The false argument reads the file without the key check. licenseObj takes
                    // LicenseService.LicenseXml here, before the finally block can reload the
                    // service's own licence over it.
                    if (LicenseService.ReadImportedLicense(importedLicensePath, false))
                    {
                        licenseObj = LicenseService.LicenseXml;
                    }
                }
                finally
                {
                    // The import (read without a key check) only gives the key: the open instance
                    // gets its own licence back, and a new instance reads the imported one with its
                    // key check.
                    if (App.IsInstanceOpen)
                        LicenseService.ReadLicense();
                }
                // A null licenseObj means ReadImportedLicense returned false. The key is cleared
                // and ERROR_9 is logged, the same outcome as the exception branches below but
                // without building a BI4Exception.
                if (licenseObj != null)
                {
                    IsLicenseImported = true;
                    _instance.LicenseKey = licenseObj.RegistrationKey;
                }
                else
                {
                    IsLicenseImported = false;
                    _instance.LicenseKey = "";
                    Logger.LogError("ERROR_9", "Can not import license from your file system!", "");
                }
            }
            catch (RenveRex.Utility.Exceptions.LicenseProviderException ex)
            {
                // A licence provider error is logged under its own code, and any other exception
                // under ERROR_9; neither branch shows a message box.
                IsLicenseImported = false;
                _instance.LicenseKey = "";
                var bi4Exception = new BI4Exception(ex.Code, ex.Message4BI(), ex, "WelcomeStepViewModel.OnImportLicenseCommand");
                Logger.LogError(bi4Exception.Code, bi4Exception.Message4BI(), bi4Exception.StackTrace);

            }
            catch (Exception ex)
            {
                IsLicenseImported = false;
                _instance.LicenseKey = "";
                var bi4Exception = new BI4Exception("ERROR_9", ex.Message4BI(), ex, "WelcomeStepViewModel.OnImportLicenseCommand");
                Logger.LogError(bi4Exception.Code, bi4Exception.Message4BI(), bi4Exception.StackTrace);
            }
            // The licence key box shows the key read from the file (or its clearing).
            OnPropertyChanged("Instance");
        }

        public DelegateCommand<TextChangedEventArgs> SqlDatabaseChangeTextCommand
        {
            get
            {
                if (_sqlDatabaseChangeTextCommand == null)
                    _sqlDatabaseChangeTextCommand = new DelegateCommand<TextChangedEventArgs>(OnSqlDatabaseChangeTextCommand);

                return _sqlDatabaseChangeTextCommand;
            }
        }

        /// <summary>
        /// Derives every warehouse-side name from the typed name. For "Sales" the warehouse
        /// database is "Sales", the snapshot "Sales_SNAPSHOT" and the system warehouse
        /// "Sales_SYSTEM". A null event or a source that is not a TextBox changes nothing.
        /// </summary>
        public virtual void OnSqlDatabaseChangeTextCommand(TextChangedEventArgs e)
        {
            if (e != null && e.Source != null && e.Source is TextBox)
            {
                // A null Text is replaced by an empty string first, so the warehouse name becomes
                // "" rather than null and the others become "_SNAPSHOT" and "_SYSTEM".
                if ((e.Source as TextBox).Text == null)
                    (e.Source as TextBox).Text = string.Empty;

                Instance.SnapshotDataSource.DatabaseName = (e.Source as TextBox).Text + "_SNAPSHOT";
                Instance.WarehouseDataSource.DatabaseName = (e.Source as TextBox).Text;
                Instance.SystemWarehouseDataSource.DatabaseName = (e.Source as TextBox).Text + "_SYSTEM";
                // When editing, the analysis databases keep their names; only a new instance ties
                // them to the warehouse name.
                if (InstanceState == InstanceState.New)
                {
                    Instance.AnalysisDataSource.DatabaseName = (e.Source as TextBox).Text;
                    Instance.SystemAnalysisDataSource.DatabaseName = (e.Source as TextBox).Text + "_SYSTEM";
                }
            }
        }

        public DelegateCommand<TextChangedEventArgs> SqlAnalysisDatabaseChangeTextCommand
        {
            get
            {
                if (_sqlAnalysisDatabaseChangeTextCommand == null)
                    _sqlAnalysisDatabaseChangeTextCommand = new DelegateCommand<TextChangedEventArgs>(OnSqlAnalysisDatabaseChangeTextCommand);

                return _sqlAnalysisDatabaseChangeTextCommand;
            }
        }

        /// <summary>
        /// For "Sales" the analysis database becomes "Sales" and the system analysis database
        /// "Sales_SYSTEM"; the warehouse-side names are not touched.
        /// </summary>
        public virtual void OnSqlAnalysisDatabaseChangeTextCommand(TextChangedEventArgs e)
        {
            if (e != null && e.Source != null && e.Source is TextBox)
            {
                if ((e.Source as TextBox).Text == null)
                    (e.Source as TextBox).Text = string.Empty;

                Instance.AnalysisDataSource.DatabaseName = (e.Source as TextBox).Text;
                Instance.SystemAnalysisDataSource.DatabaseName = (e.Source as TextBox).Text + "_SYSTEM";
            }
        }

        public DelegateCommand<TextChangedEventArgs> SqlInstanceChangeTextCommand
        {
            get
            {
                if (_sqlInstanceChangeTextCommand == null)
                    _sqlInstanceChangeTextCommand = new DelegateCommand<TextChangedEventArgs>(OnSqlInstanceChangeTextCommand);

                return _sqlInstanceChangeTextCommand;
            }
        }

        /// <summary>
        /// The ComboBox text is normalised by StringHelper.CheckSqlServerName and written back into
        /// the box, so the user sees the checked name and the data sources receive that same value.
        /// </summary>
        protected virtual void OnSqlInstanceChangeTextCommand(TextChangedEventArgs e)
        {
            if (e != null && e.Source != null && e.Source is ComboBox)
            {
                if ((e.Source as ComboBox).Text == null)
                    (e.Source as ComboBox).Text = string.Empty;
                else
                    (e.Source as ComboBox).Text = StringHelper.CheckSqlServerName((e.Source as ComboBox).Text);

                // Only the snapshot server is set here, and the analysis server too while the
                // instance is New; this method does not assign the warehouse server.
                Instance.SnapshotDataSource.ServerInstanceName = (e.Source as ComboBox).Text;
                if (InstanceState == InstanceState.New)
                {
                    Instance.AnalysisDataSource.ServerInstanceName = (e.Source as ComboBox).Text;
                }
                isSqlNameChanged = true;
            }
        }

        public DelegateCommand<TextChangedEventArgs> SqlAnalysisInstanceChangeTextCommand
        {
            get
            {
                if (_sqlAnalysisInstanceChangeTextCommand == null)
                    _sqlAnalysisInstanceChangeTextCommand = new DelegateCommand<TextChangedEventArgs>(OnSqlAnalysisInstanceChangeTextCommand);

                return _sqlAnalysisInstanceChangeTextCommand;
            }
        }

        protected virtual void OnSqlAnalysisInstanceChangeTextCommand(TextChangedEventArgs e)
        {
            if (e != null && e.Source != null && e.Source is ComboBox)
            {
            }
        }

        /// <summary>
        /// True from the last server-name edit until GetServerCollationList runs or
        /// GetServerProperties succeeds.
        /// </summary>
        public bool IsSqlNameChanged
        {
            get { return isSqlNameChanged; }
        }

        #endregion
        #endregion

        [Import]
        public IConnector Connector
        {
            get { return _connector; }
            set { _connector = value; }
        }

        /// <summary>
        /// Raises its own change notification so the view can show or hide the advanced fields.
        /// </summary>
        public bool ShowAdvancedProperties
        {
            get
            {
                return showAdvancedProperties;
            }
            set
            {
                showAdvancedProperties = value;
                OnPropertyChanged("ShowAdvancedProperties");
            }
        }

        /// <summary>
        /// If App or App.Instance is null, no clone is made and the current working instance is
        /// kept.
        /// </summary>
        protected void CreateInstanceCopy()
        {
            // When we select Properties of active instance, make first copy of 
            //    instance that we are editing, and let all local code use it.
            // After we are done with changes, to Instance in teh commadn handler give
            //   back the local copy to the original instance.

            if (!App.IsNull() && !App.Instance.IsNull())
                _instance = App.Instance.Clone();
        }


        // Get Dictionary of possible valeus for instance type
        public static Dictionary<InstanceType, string> RalreToTypes
        {
            // A new two-entry dictionary is built on every read, so changes made to one returned
            // dictionary never reach later readers.
            get
            {
                return new Dictionary<InstanceType, string>()
                {
                    {InstanceType.NAV, "Dynamics NAV"},
                    {InstanceType.AX, "Dynamics AX"}
                };
            }
        }

        #region Properties

        /// <summary>
        /// Assigned by GetServerCollationList and GetServerProperties each time they run, so it
        /// holds the connector of the last server query.
        /// </summary>
        public IDataWarehouseConnector DatawarehouseConnector
        {
            get { return _dataWarehouseConnector; }
            set { this._dataWarehouseConnector = value; }
        }

        /// <summary>
        /// Replaced in OnOKCommand and GetServerProperties with a connector built from the current
        /// working instance.
        /// </summary>
        public IAnalysisDatabaseConnectorCore AnalysisDatabaseConnector
        {
            get { return _analysisDatabaseConnector; }
            set { this._analysisDatabaseConnector = value; }
        }

        public ISnapshotDatabaseConnector SnapshotDatabaseConnector
        {
            get { return _snapshotDatabaseConnector; }
            set { this._snapshotDatabaseConnector = value; }
        }

        /// <summary>
        /// Setting the state also raises EnableDisableControl, because that property is derived
        /// from it.
        /// </summary>
        public InstanceState InstanceState
        {
            get { return _instanceState; }
            set
            {
                _instanceState = value;
                OnPropertyChanged("EnableDisableControl");
            }
        }

        /// <summary>
        /// True only for a new instance, so controls bound to it are enabled while creating and
        /// disabled while editing.
        /// </summary>
        public bool EnableDisableControl
        {
            get
            {
                return _instanceState == InstanceState.New;
            }
        }

        /// <summary>
        /// Imported by the contract name "ServersInNetwork" rather than by type.
        /// </summary>
        [Import("ServersInNetwork")]
        public List<string> ServersInNetwork
        {
            get { return _serversInNetwork; }
            set { _serversInNetwork = value; }
        }

        /// <summary>
        /// AllowRecomposition lets MEF replace the helper when its export changes;
        /// SetDefaultSqlServerName reads whichever helper is current.
        /// </summary>
        [Import("SqlInstanceHelper", AllowRecomposition = true)]
        public SqlInstanceHelper SqlInstanceHelper
        {
            get { return _sqlInstanceHelper; }
            set { _sqlInstanceHelper = value; }
        }

        /// <summary>
        /// Set by the licence import; the setter raises no change notification.
        /// </summary>
        public bool IsLicenseImported
        {
            get { return _isLicenseImported; }
            set { _isLicenseImported = value; }
        }

        /// <summary>
        /// Assigning a new object raises Instance and both year-visibility names, so the bound
        /// fields and those two flags are read again.
        /// </summary>
        public RalreTo Instance
        {
            get { return _instance; }
            set
            {
                _instance = value;
                OnPropertyChanged("Instance");
                OnPropertyChanged("StartOfYearVisible");
                OnPropertyChanged("NumberOfYearsVisibible");
            }
        }

        /// <summary>
        /// Supplies the application's current instance for editing, the open-instance flag used by
        /// the licence import, and the wizard flag that decides how GetServerProperties handles
        /// errors.
        /// </summary>
        [Import]
        public IGlobal App
        {
            get { return _app; }
            set { _app = value; }
        }

        /// <summary>
        /// Writes SqlInstanceHelper.FirstSqlLocalInstance into the warehouse and analysis server
        /// names of the working instance. With no helper imported, both names stay as they are.
        /// </summary>
        protected void SetDefaultSqlServerName()
        {
            if (SqlInstanceHelper != null)
            {
                _instance.WarehouseDataSource.ServerInstanceName = SqlInstanceHelper.FirstSqlLocalInstance;
                _instance.AnalysisDataSource.ServerInstanceName = SqlInstanceHelper.FirstSqlLocalInstance;
            }
        }

        /// <summary>
        /// Connects to the warehouse server without opening a database and returns a copy of its
        /// collation list, or null when Connect fails. Exceptions from the connector are not caught
        /// here and reach the caller.
        /// </summary>
        public List<string> GetServerCollationList()
        {
            List<string> serverLocations = null;
            // Built as a separate object with new credentials, so the connector is given a copy
            // rather than the instance's own warehouse source.
            DatabaseDataSource newDataWarehouseDataSource = new DatabaseDataSource()
            {
                ServerInstanceName = _instance.WarehouseDataSource.ServerInstanceName,
                DatabaseName = _instance.WarehouseDataSource.DatabaseName,
                Credentials = new DatabaseCredentials()
                {
                    AuthenticationType = _instance.WarehouseDataSource.Credentials.AuthenticationType,
                    UserName = _instance.WarehouseDataSource.Credentials.UserName,
                    Password = _instance.WarehouseDataSource.Credentials.Password
                }
            };
            // The using block disposes the connector at its end while DatawarehouseConnector keeps
            // pointing at it. The collation list is copied inside the block, so the returned list
            // does not depend on the disposed connector.
            using (this.DatawarehouseConnector = _connector.GetDataWarehouseConnector(newDataWarehouseDataSource))
            {
                if (this.DatawarehouseConnector.Connect(includeDatabase: false))
                {
                    this.DatawarehouseConnector.OpenConnection(includeDB: false);
                    this.DatawarehouseConnector.ReadServerInfo(false, true);
                    DatawarehouseConnector.CloseConnection();
                    DatawarehouseConnector.Disconnect();
                    serverLocations = new List<string>(this.DatawarehouseConnector.CollationCollection);
                }
            }
            // The changed-name flag is cleared even when Connect failed and null is returned.
            this.isSqlNameChanged = false;
            return serverLocations;
        }

        /// <summary>
        /// Reads the warehouse server, derives the snapshot and system warehouse sources from it,
        /// builds both analysis sources and reads the analysis server's version and edition.
        /// Returns true only when both servers connect; if either Connect returns false, the result
        /// is false with no message. Steps done before a failure, such as replacing the snapshot
        /// and system sources, stay on the instance.
        /// </summary>
        public bool GetServerProperties()
        {
            Logger.LogInfo("INFO_100", true);
            try
            {
                DatabaseDataSource newDataWarehouseDataSource = new DatabaseDataSource()
                {
                    ServerInstanceName = _instance.WarehouseDataSource.ServerInstanceName,
                    DatabaseName = _instance.WarehouseDataSource.DatabaseName,
                    Credentials = new DatabaseCredentials()
                    {
                        AuthenticationType = _instance.WarehouseDataSource.Credentials.AuthenticationType,
                        UserName = _instance.WarehouseDataSource.Credentials.UserName,
                        Password = _instance.WarehouseDataSource.Credentials.Password
                    }
                };
                this.DatawarehouseConnector = _connector.GetDataWarehouseConnector(newDataWarehouseDataSource);

                // For warehouse database "Sales" the snapshot becomes "Sales_SNAPSHOT" on the
                // warehouse server; an empty warehouse name gives an empty snapshot name. The name
                // is first written to the old snapshot source, which the next statement replaces
                // with a new object.
                string dbName = _instance.SnapshotDataSource.DatabaseName =
                    (_instance.WarehouseDataSource.DatabaseName != string.Empty ? _instance.WarehouseDataSource.DatabaseName + "_SNAPSHOT" : string.Empty);
                _instance.SnapshotDataSource = new DatabaseDataSource(_instance.WarehouseDataSource.ServerInstanceName,
                                                                                dbName,
                                                                                _instance.WarehouseDataSource.Credentials.Clone()
                                                                               );


                // Same rule with "_SYSTEM": "Sales" gives "Sales_SYSTEM", and an empty warehouse
                // name gives an empty name.
                string dbSysName = _instance.SystemWarehouseDataSource.DatabaseName =
                    (_instance.WarehouseDataSource.DatabaseName != string.Empty ? _instance.WarehouseDataSource.DatabaseName + "_SYSTEM" : string.Empty);
                _instance.SystemWarehouseDataSource = new DatabaseDataSource(_instance.WarehouseDataSource.ServerInstanceName,
                                                                                dbSysName,
                                                                                _instance.WarehouseDataSource.Credentials.Clone()
                                                                                );

                // The server details read here end up on the connector's DataSource, which the
                // lines after this block copy into the instance.
                if (this.DatawarehouseConnector.Connect(includeDatabase: false))
                {
                    this.DatawarehouseConnector.OpenConnection(includeDB: false);
                    this.DatawarehouseConnector.ReadServerInfo(true, true);
                    DatawarehouseConnector.CloseConnection();
                    DatawarehouseConnector.Disconnect();
                }
                else
                    return false;

                // The three warehouse-side sources receive the server's version, edition,
                // collation and default paths, each in a new DatabaseInfo.
                this.SetDatasourceProperties(_instance.WarehouseDataSource, this.DatawarehouseConnector.DataSource);
                this.SetDatasourceProperties(_instance.SnapshotDataSource, this.DatawarehouseConnector.DataSource);
                this.SetDatasourceProperties(_instance.SystemWarehouseDataSource, this.DatawarehouseConnector.DataSource);

                // Both analysis sources are replaced by new objects built from the warehouse and
                // system warehouse sources.
                _instance.AnalysisDataSource = new AnalysisDatabaseDataSource(_instance.WarehouseDataSource);
                _instance.SystemAnalysisDataSource = new AnalysisDatabaseDataSource(_instance.SystemWarehouseDataSource);

                // The connector's data source takes its server, database and authentication type
                // from the new analysis source.
                this.AnalysisDatabaseConnector = _connector.GetAnalysisDatabaseConnector(_instance);
                this.AnalysisDatabaseConnector.DataSource.ServerInstanceName = _instance.AnalysisDataSource.ServerInstanceName;
                this.AnalysisDatabaseConnector.DataSource.DatabaseName = _instance.AnalysisDataSource.DatabaseName;
                this.AnalysisDatabaseConnector.DataSource.Credentials.AuthenticationType = _instance.AnalysisDataSource.Credentials.AuthenticationType;
                // Version and edition read from the analysis server go to both analysis sources.
                if (this.AnalysisDatabaseConnector.ConnectToServer())
                {
                    _instance.AnalysisDataSource.ServerVersion = this.AnalysisDatabaseConnector.DataSource.ServerVersion;
                    _instance.AnalysisDataSource.ServerEdition = this.AnalysisDatabaseConnector.DataSource.ServerEdition;
                    _instance.SystemAnalysisDataSource.ServerVersion = this.AnalysisDatabaseConnector.DataSource.ServerVersion;
                    _instance.SystemAnalysisDataSource.ServerEdition = this.AnalysisDatabaseConnector.DataSource.ServerEdition;
                }
                else
                    return false;
                this.isSqlNameChanged = false;
                Logger.LogInfo("INFO_105", true);
                return true;
            }
            #region exceptions
            catch (RenveRex.Utility.Exceptions.ConnectorException ex)
            {
                // Outside the wizard, a ConnectorException is logged and shown before it is
                // rethrown; OnOKCommand catches it, so the window stays open.
                if (App.IsInWizard)   // For wizard, excetion must go higher for navigation
                    throw;
                LogErrorMessage msg = Logger.LogError("ERROR_214"); //Getting server properties failed
                WindowMessage.Show(msg.MainMessage, ex.Message4BI(), RenveRex.Utility.Enums.MessageType.ERROR, Instance.AutoProcess);
                throw;
            }
            catch (Exception ex)
            {
                // In the wizard, any other exception is rethrown. Outside it, the exception is
                // logged as ERROR_214, shown, and the method returns false.
                if (App.IsInWizard)   // For wizard, excetion must go higher for navigation
                    throw;
                LogErrorMessage msg = Logger.LogError("ERROR_214"); //Getting server properties failed
                WindowMessage.Show(msg.MainMessage, ex.Message4BI(), RenveRex.Utility.Enums.MessageType.ERROR, Instance.AutoProcess);
            }
            #endregion
            return false;
        }

        /// <summary>
        /// Builds an analysis source with the warehouse server and database names and Windows
        /// authentication; the user name and password are left unset.
        /// </summary>
        private AnalysisDatabaseDataSource GetAnalysisDatasourceFromDwhDatasource(DatabaseDataSource dwhDs)
        {
            AnalysisDatabaseDataSource adwhDatasource = new AnalysisDatabaseDataSource()
            {
                ServerInstanceName = dwhDs.ServerInstanceName,
                DatabaseName = dwhDs.DatabaseName,
                Credentials = new DatabaseCredentials()
                {
                    AuthenticationType = AuthenticationType.Windows,
                }
            };
            return adwhDatasource;

        }


        /// <summary>
        /// Copies the server version and edition from the warehouse source. A new DatabaseInfo is
        /// created, so the target never shares the warehouse source's Info object, and only the
        /// collation and the two default paths are copied into it.
        /// </summary>
        private void SetDatasourceProperties(DatabaseDataSource otherDS, DatabaseDataSource warehouseDs)
        {
            otherDS.ServerVersion = warehouseDs.ServerVersion;
            otherDS.ServerEdition = warehouseDs.ServerEdition;
            otherDS.Info = new DatabaseInfo();
            otherDS.Info.DefaultCollation = warehouseDs.Info.DefaultCollation;
            otherDS.Info.DefaultDataPath = warehouseDs.Info.DefaultDataPath;
            otherDS.Info.DefaultLogPath = warehouseDs.Info.DefaultLogPath;
        }
        #endregion

        #region IPartImportsSatisfiedNotification Members
        /// <summary>
        /// Runs after composition. It creates a BI4NavInstance only when no instance exists, and
        /// assigns it through the Instance setter so the bindings are notified; an instance already
        /// set is kept.
        /// </summary>
        public override void OnImportsSatisfied()
        {
            if (Instance == null)
                Instance = new BI4NavInstance();
        }
        #endregion
        #region notes

        /// <summary>
        /// Does nothing here, so a refresh request leaves the instance and all bindings as they
        /// are.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
        }

        #endregion
    }
}
