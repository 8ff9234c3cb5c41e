/*
 * Backs the window where a database data source is added or edited. It keeps two working copies of
 * DatabaseDataSource, one for the metadata server and one for the tenant (application) server, and
 * binds the form's lists, flags and commands to them. Loading database names and testing
 * connections both ask the imported IConnector for an IDatabaseConnector for the copy in use, and
 * store it in dbConnector. Each test outcome is shown through WindowMessage unless robotic mode is
 * on, and is logged through RoboticTestsHandler. The window is closed from outside through the
 * CancelClose and OKClose events, and ResetViewModel clears per-use state before the window is
 * shown again.
 */
using Azure.ResourceManager.ContainerInstance;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Model.General;
using RenveRex.Model.General.Database;
using RenveRex.Model.Interface;
using RenveRex.Model.UI;
using RenveRex.RoboticTests;
using RenveRex.Utility;
using RenveRex.Utility.Enums;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace RenveRex.Common.ViewModel
{
    [ViewExport(typeof(DataSourceWindowViewModel))]
    public class DataSourceWindowViewModel : WorkspaceViewModel, IViewModel
    {
        /// <summary>
        /// Working copy of the metadata data source. The property getter recreates it when it is
        /// missing, and the setter stores value.Clone() instead of the passed object.
        /// </summary>
        private DatabaseDataSource _databaseDataSource;
        /// <summary>
        /// Working copy for the tenant (application) server. The connection test only checks it
        /// when the metadata copy has IsTenantMode set.
        /// </summary>
        private DatabaseDataSource _databaseDataSourceTenat;
        /// <summary>
        /// Maps display text to a code page. It is exposed unchanged through CodePages for binding.
        /// </summary>
        private Dictionary<string, DatasourceCodePage> codePages;
        /// <summary>
        /// Maps display text to the way a token is obtained. It is exposed unchanged through
        /// AvailableTokenTypes.
        /// </summary>
        private Dictionary<string, GetTokenType> availableTokenTypes;
        private int _selectedDataSourceIndex;

        private string _selectedDataSourceType;
        private DelegateCommand _addCancelCommand;
        private DelegateCommand _databaseNameBoxGotFocusCommand;

        public DataSourceWindowViewModel()
        {
            _databaseDataSource = new DatabaseDataSource();
            // AvailableDataSourceTypeNamings is a field initializer, so it is already filled here.
            // Its values, in the order the dictionary enumerates them, become the type choices.
            AvailableDataSourceTypes = AvailableDataSourceTypeNamings.Values?.ToList();
            // Going through the property setter also sets IsCloudSource on the new data source. It
            // is false unless the first choice equals the Cloud naming.
            SelectedDataSourceType ??= AvailableDataSourceTypes?.FirstOrDefault();

            codePages = new Dictionary<string, DatasourceCodePage>
            {
                {"Chinese Simplified", DatasourceCodePage.ChineseSimplified},
                {"Chinese Traditional", DatasourceCodePage.ChineseTraditional }
            };
            availableTokenTypes = new Dictionary<string, GetTokenType>
            {
                {"Using email and password", GetTokenType.UserInteraction },
                {"Using client secret", GetTokenType.ClientSecret }
            };
        }

        /// <summary>
        /// True only when no data source of the instance is a cloud source. An empty list gives
        /// true, and one existing cloud source turns it false.
        /// </summary>
        public bool CanAddAzureDatasource => Instance.DataSources.Where(x => x.IsCloudSource == true).Count() == 0;

        public DatabaseDataSource DatabaseDataSource
        {
            // Never returns null: a missing copy is replaced by a new empty one and kept. Because
            // of this, the null checks on this property elsewhere always pass.
            get => _databaseDataSource.IsNull() ? _databaseDataSource = new() : _databaseDataSource;
            set
            {
                // Null is stored as is, and the next get then creates a fresh instance. Any other
                // value is stored as the object value.Clone() returns, not as value itself.
                _databaseDataSource = value == null ? value : value.Clone();
                OnPropertyChanged();
            }
        }

        public DatabaseDataSource DatabaseDataSourceTenat
        {
            get => _databaseDataSourceTenat.IsNull() ? _databaseDataSourceTenat = new() : _databaseDataSourceTenat;
            set
            {
                // Same rule as DatabaseDataSource. Null stays until the next get creates a new
                // instance, and other values are stored through Clone.
                _databaseDataSourceTenat = value == null ? value : value.Clone();
                OnPropertyChanged();
            }
        }

        public Dictionary<string, DatasourceCodePage> CodePages => codePages;

        public Dictionary<string, GetTokenType> AvailableTokenTypes => availableTokenTypes;


        public int SelectedDataSourceIndex
        {
            get => _selectedDataSourceIndex;
            set
            {
                _selectedDataSourceIndex = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Supplies a database connector for a given data source. Each call below overwrites
        /// dbConnector with the connector it gets.
        /// </summary>
        [Import] private IConnector Connector { get; set; }
        private IDatabaseConnector dbConnector { get; set; }
        
        private bool _isWindowEnabled = true;
        public bool IsWindowEnabled
        {
            get => _isWindowEnabled;
            set
            {
                _isWindowEnabled = value;
                OnPropertyChanged();
            }
        }

        private List<string> _serverInNetwork = null;
        /// <summary>
        /// Filled by MEF from the export named ServersInNetwork. It is null until that import is
        /// satisfied.
        /// </summary>
        [Import("ServersInNetwork")]
        public List<string> ServersInNetwork
        {
            get => _serverInNetwork;
            set
            {
                _serverInNetwork = value;
                OnPropertyChanged();
            }
        }

        private bool _isInEditMode = false;
        public bool IsInEditMode
        {
            get => _isInEditMode;
            set
            {
                _isInEditMode = value;
                OnPropertyChanged();
            }
        }

        private bool _isCloudDSEnabled = true;
        public bool IsCloudDSEnabled
        {
            get => _isCloudDSEnabled;
            set
            {
                _isCloudDSEnabled = value;
                OnPropertyChanged("IsCloudDSAdded");
            }
        }
        public string SelectedDataSourceType
        {
            get => _selectedDataSourceType;
            set
            {
                _selectedDataSourceType = value;

                // The getter never yields null, so this always runs. It marks the source as cloud
                // exactly when the chosen text equals the Cloud naming: "Cloud" sets IsCloudSource
                // true and "On-Premise" sets it false.
                if (DatabaseDataSource is not null)
                    DatabaseDataSource.IsCloudSource = value == AvailableDataSourceTypeNamings[DataSourceType.Cloud];

                OnPropertyChanged();
            }
        }
        public List<string> AvailableDataSourceTypes { get; set; }

        /// <summary>
        /// The constructor builds AvailableDataSourceTypes from these values, and the
        /// SelectedDataSourceType setter compares against the Cloud entry.
        /// </summary>
        public Dictionary<DataSourceType, string> AvailableDataSourceTypeNamings = new()
        {
            {DataSourceType.OnPremise, "On-Premise" },
            {DataSourceType.Cloud, "Cloud" }
        };


        /// <summary>
        /// Forwards to the imported AppInstance, so App must be imported before this is read or
        /// set.
        /// </summary>
        public RalreTo Instance
        {
            get => App.Instance;
            set => App.Instance = value;
        }

        [Import("AppInstance")]
        public AppInstance App { get; set; }

        private List<string> _databases = null;
        public List<string> Databases
        {
            get
            {
                // Creates an empty list on demand. After ResetViewModel sets this to null, the
                // bound list shows empty, and GetDatabaseFromServer always has a list to Clear.
                if (_databases == null) _databases = new List<string>();
                return _databases;
            }
            set
            {
                _databases = value;
                OnPropertyChanged();
            }
        }
        
        private List<string> _mtDatabases = null;
        /// <summary>
        /// Database names from the tenant server. It follows the same create-empty-on-read rule as
        /// Databases.
        /// </summary>
        public List<string> MTDatabases
        {
            get
            {
                if (_mtDatabases == null) _mtDatabases = new List<string>();
                return _mtDatabases;
            }
            set
            {
                _mtDatabases = value;
                OnPropertyChanged();
            }
        }

        [Import("LoggerService")]
        private LoggerService Logger { get; set; }

        [Import]
        public ILicenseProvider LicenseProvider { get; set; }

        public event EventHandler OKClose;
        public DelegateCommand AddCancelCommand
        {
            get
            {
                if (_addCancelCommand == null)
                    _addCancelCommand = new DelegateCommand(OnAddCancelCommand);

                return _addCancelCommand;
            }
        }

        public event EventHandler CancelClose;

        private void OnAddCancelCommand()
        {
            // The delegate is copied before invoking, so a handler removed between the check and
            // the call cannot leave a null to invoke.
            EventHandler eh = CancelClose;
            if (eh != null)
            {
                eh(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears what a previous add left in the form (tenant source, database lists, edit mode,
        /// source type) before the window opens again. The data source itself is kept, so the
        /// settings the caller put on it, such as the instance's cloud storage, stay.
        /// </summary>
        public void ResetViewModel()
        {
            DatabaseDataSourceTenat = null;
            Databases = null;
            MTDatabases = null;
            IsInEditMode = false;
            IsWindowEnabled = true;
            SelectedDataSourceIndex = 0;
            SelectedDataSourceType = AvailableDataSourceTypes?.FirstOrDefault();
        }

        /// <summary>
        /// Returns the working copy itself, never null because of the getter. Callers read the
        /// form's edits from it.
        /// </summary>
        public DatabaseDataSource GetDataSourceInfo()
        {
            return DatabaseDataSource;
        }
        private void CloseWindow()
        {
            IsWindowEnabled = true;
            EventHandler eh = OKClose;
            if (eh != null)
            {
                eh(this, EventArgs.Empty);
            }
        }

        public event EventHandler CloseCancel;

        private void OnCloseCancel()
        {
            EventHandler eh = CloseCancel;
            if (eh != null)
            {
                eh(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Loads database names from the metadata server into Databases, or from the tenant server
        /// into MTDatabases when tenant is true. It reads the backing fields directly, so the lazy
        /// getters do not run here. When Connect(false) returns false, neither list changes and no
        /// message is shown.
        /// </summary>
        public void GetDatabaseFromServer(bool tenant = false)
        {
            try
            {
                if (!tenant)
                {
                    dbConnector = Connector.GetDatabaseConnector(_databaseDataSource);
                }
                else
                {
                    dbConnector = Connector.GetDatabaseConnector(_databaseDataSourceTenat);
                }

                if (dbConnector.Connect(false))
                {
                    if (tenant)
                    {
                        MTDatabases = dbConnector.GetServersDatabases();
                    }
                    else
                    {
                        Databases = dbConnector.GetServersDatabases();
                    }
                }
            }
            catch (ConnectorException cex)
            {
                // A failure empties Databases and shows the error through the logger. MTDatabases
                // keeps whatever it held.
                Databases.Clear();
                Logger.ShowError(cex);
            }
            catch (Exception ex)
            {
                Databases.Clear();
                Logger.ShowError(ex);
            }
            // Clear changes the list in place without raising a change. Both lists are therefore
            // announced here after every call, on success and on failure.
            OnPropertyChanged("Databases");
            OnPropertyChanged("MTDatabases");
        }

        public DelegateCommand DatabaseNameBoxGotFocusCommand
        {
            get
            {
                if (_databaseNameBoxGotFocusCommand == null)
                    _databaseNameBoxGotFocusCommand = new DelegateCommand(OnDatabaseNameBoxGotFocusCommand);

                return _databaseNameBoxGotFocusCommand;
            }
        }

        /// <summary>
        /// Each focus of the database name box queries the metadata server again, so changed server
        /// or credential fields are used.
        /// </summary>
        private void OnDatabaseNameBoxGotFocusCommand()
        {
            GetDatabaseFromServer();
        }

        #region Test Connection

        private DelegateCommand _testConnectionCommand = null;
        public DelegateCommand TestConnectionCommand
        {
            get
            {
                if (_testConnectionCommand == null)
                    _testConnectionCommand = new DelegateCommand(OnTestConnectionCommand);

                return _testConnectionCommand;
            }
        }

        private DelegateCommand<TextChangedEventArgs> _datasourceSqlInstanceChangeTextCommand = null;
        public DelegateCommand<TextChangedEventArgs> DatasourceSqlInstanceChangeTextCommand
        {
            get
            {
                if (_datasourceSqlInstanceChangeTextCommand == null)
                    _datasourceSqlInstanceChangeTextCommand = new DelegateCommand<TextChangedEventArgs>(OnDatasourceSqlInstanceChangeTextCommand);

                return _datasourceSqlInstanceChangeTextCommand;
            }
        }

        /// <summary>
        /// Runs on every text change of the editable server combo box. Changes coming from any
        /// other source are ignored, including the robotic-test log.
        /// </summary>
        private void OnDatasourceSqlInstanceChangeTextCommand(TextChangedEventArgs e)
        {
            if (e is not null && e.Source is not null && e.Source is ComboBox)
            {
                if ((e.Source as ComboBox).Text == null)
                    (e.Source as ComboBox).Text = string.Empty;
                else
                {
                    (e.Source as ComboBox).Text = StringHelper.CheckSqlServerName((e.Source as ComboBox).Text);
                    // When the text normalised by StringHelper.CheckSqlServerName equals this
                    // machine's name, the caret of the inner TextBox (the original source) is
                    // moved to the end of its text.
                    if ((e.Source as ComboBox).Text == System.Environment.MachineName)
                    {
                        (e.OriginalSource as TextBox).CaretIndex = (e.OriginalSource as TextBox).Text.Length;
                    }
                }
                // Logged for robotic tests on each change that came from a ComboBox, whatever the
                // text.
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.SetupInstanceChange, LogTypeEnum.Success, "Setup Instance Change");
            }
        }

        /// <summary>
        /// Tests the metadata source and, in tenant mode, the tenant source. The pair of results is
        /// then mapped to exactly one message and one log entry.
        /// </summary>
        public void OnTestConnectionCommand()
        {
            try
            {
                bool isMetadataTestPass = false;
                // Stays null when tenant mode is off, so the outcome checks can tell "not tested"
                // apart from "failed".
                bool? isDataTest = null;

                //Check metadata DB admin access
                if (DatabaseDataSource is not null && !string.IsNullOrWhiteSpace(DatabaseDataSource.ServerInstanceName)
                    && (DatabaseDataSource.Credentials.AuthenticationType == AuthenticationType.Windows
                    || (DatabaseDataSource.Credentials.AuthenticationType == AuthenticationType.Sql && !string.IsNullOrWhiteSpace(DatabaseDataSource.Credentials.UserName))))
                {
                    // Reached with a server name and either Windows authentication, or SQL
                    // authentication with a user name; the password is not checked here.
                    // Connect(true) is only called when OpenConnection returns true.
                    dbConnector = Connector.GetDatabaseConnector(DatabaseDataSource);
                    if (dbConnector.OpenConnection() && dbConnector.Connect(true))
                    {
                        isMetadataTestPass = true;
                    }
                    else
                    {
                        isMetadataTestPass = false;
                    }
                }
                else
                {
                    isMetadataTestPass = false;
                }

                //Check Application DB admin access
                if (DatabaseDataSourceTenat is not null && DatabaseDataSource.IsTenantMode)
                {
                    // The tenant test needs a server name and either Windows authentication, or
                    // SQL authentication with both a user name and a password. The outer null
                    // check always passes, because the getter creates an instance.
                    if (!string.IsNullOrWhiteSpace(DatabaseDataSourceTenat.ServerInstanceName)
                        && (DatabaseDataSourceTenat.Credentials.AuthenticationType == AuthenticationType.Windows
                        || (DatabaseDataSourceTenat.Credentials.AuthenticationType == AuthenticationType.Sql 
                        && !string.IsNullOrWhiteSpace(DatabaseDataSourceTenat.Credentials.Password) 
                        && !string.IsNullOrWhiteSpace(DatabaseDataSourceTenat.Credentials.UserName))))
                    {
                        // The flag is set on the tenant copy before that copy is passed to
                        // GetDatabaseConnector.
                        DatabaseDataSourceTenat.IsTenantMode = true;
                        dbConnector = Connector.GetDatabaseConnector(DatabaseDataSourceTenat);
                        if (dbConnector.OpenConnection() && dbConnector.Connect(true))
                        {
                            isDataTest = true;
                        }
                        else
                        {
                            isDataTest = false;
                        }
                    }
                    else
                    {
                        isDataTest = false;
                    }
                }

                // Each of the following branches returns, and every result combination matches
                // one of them.
                if (isMetadataTestPass && isDataTest is null)
                {
                    // Example: Windows authentication, OpenConnection and Connect(true) both true,
                    // and IsTenantMode false give true and null, so this plain success message is
                    // used.
                    if (!RoboticTestsHandler.IsRoboticMode) 
                        WindowMessage.Show("Test connection succeeded.", Model.Constant.MESSAGE_TEST_CONNECTION_PASS_CAPTION, MessageType.INFO, false);
                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestConnectionSucceeded, LogTypeEnum.Success, "Test connection succeeded");
                    return;
                }

                if (isMetadataTestPass && isDataTest == true)
                {
                    if (!RoboticTestsHandler.IsRoboticMode)
                        WindowMessage.Show("Test connection succeeded Data source and Application (object).", Model.Constant.MESSAGE_TEST_CONNECTION_PASS_CAPTION, MessageType.INFO, false);
                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestConnectionSucceeded, LogTypeEnum.Success, "Test connection succeeded Data source and Application (object)");
                    return;
                }

                if (isMetadataTestPass && isDataTest == false)
                {
                    if (!RoboticTestsHandler.IsRoboticMode)
                        WindowMessage.ShowWarning(
                            "Test connection Data source succeeded." + Environment.NewLine + "Test connection failed because of an error in initializing provider on Application (Object). Please check the settings again.",
                            Model.Constant.MESSAGE_TEST_CONNECTION_FAIL_CAPTION, false, MessageBoxButton.OK);
                    // Every outcome logs the step TestConnectionSucceeded, and LogTypeEnum tells
                    // success from error.
                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestConnectionSucceeded, LogTypeEnum.Error, "Test connection Data source succeeded." + Environment.NewLine + "Test connection failed because of an error in initializing provider on Application(Object).Please check the settings again");
                    return;
                }

                if (!isMetadataTestPass && isDataTest == true)
                {
                    if (!RoboticTestsHandler.IsRoboticMode)
                        WindowMessage.ShowWarning(
                            "Test connection Appication (Object) succeeded." + Environment.NewLine + "Test connection failed because of an error in initializing provider on Data surce. Please check the settings again.",
                        Model.Constant.MESSAGE_TEST_CONNECTION_FAIL_CAPTION, false, MessageBoxButton.OK);
                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestConnectionSucceeded, LogTypeEnum.Error, "Test connection Appication (Object) succeeded." + Environment.NewLine + "Test connection failed because of an error in initializing provider on Data surce. Please check the settings again");
                    return;
                }

                // Covers a failed metadata test together with a tenant test that failed or did not
                // run.
                if (!isMetadataTestPass && isDataTest != true)
                {
                    if (!RoboticTestsHandler.IsRoboticMode) WindowMessage.ShowWarning("Test connection failed because of an error in initializing provider on Data surce. Please check the settings again.", Model.Constant.MESSAGE_TEST_CONNECTION_FAIL_CAPTION, false, MessageBoxButton.OK);
                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestConnectionSucceeded, LogTypeEnum.Error, "Test connection failed because of an error in initializing provider on Data surce. Please check the settings again");
                    return;

                }
                
            }
            catch (Exception ex)
            {
                // Any exception in either test ends here. It is logged under ERROR_245 and
                // answered with one generic failure message.
                Logger.LogError("ERROR_245", ex.Message4BI(), ex.StackTrace);
                if (!RoboticTestsHandler.IsRoboticMode) WindowMessage.ShowWarning("Test connection failed because of an error in initializing provider. Please check the settings again.", Model.Constant.MESSAGE_TEST_CONNECTION_FAIL_CAPTION, false, MessageBoxButton.OK);
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.TestConnectionSucceeded, LogTypeEnum.Error, "Test connection failed because of an error in initializing provider. Please check the settings again");
                return;
            }
            
        }

        #endregion
        
        /// <summary>
        /// An empty name, the default, tells WPF bindings that all properties changed.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }

        
    }
}
