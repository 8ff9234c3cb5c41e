using Microsoft.Data.SqlClient;
using RenveRex.AccessToken;
using RenveRex.Model.General.DataSource;
using RenveRex.Model.General.Database;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml.Serialization;

namespace RenveRex.Model
{
    /// <summary>
    /// A SQL Server database the instance works with: a source (ERP) database, the warehouse, its
    /// snapshot or system copies. Stored in the instance file.
    /// </summary>
    [XmlInclude(typeof(Nav.NavDatabaseDataSource))]
    [XmlInclude(typeof(Nav.NavDatabaseDataSourceTenat))]
    [XmlInclude(typeof(AnalysisServices.AnalysisDatabaseDataSourceBase))]
    [XmlInclude(typeof(AnalysisServices.AnalysisDatabaseDataSource))]
    public class DatabaseDataSource : DataSourceBase
    {
        private string _serverInstanceName = string.Empty;
        private string _databaseName = string.Empty;

        public DatabaseDataSource()
        {
        }

        public DatabaseDataSource(string serverInstanceName, string databaseName, DatabaseCredentials credentials,
            string serverVersion = "", string serverEdition = "", DatabaseInfo info = null, string dataSourceVersion = "",
            bool isCloudSource = false, bool isTenantMode = false)
        {
            ServerInstanceName = serverInstanceName;
            DatabaseName = databaseName;
            Credentials = credentials ?? new DatabaseCredentials();
            ServerVersion = serverVersion;
            ServerEdition = serverEdition;
            Info = info ?? new DatabaseInfo();
            DataSourceVersion = dataSourceVersion;
            IsCloudSource = isCloudSource;
            IsTenantMode = isTenantMode;
        }

        #region Properties

        [XmlElement("serverInstanceName")]
        public string ServerInstanceName
        {
            get { return _serverInstanceName; }
            set { _serverInstanceName = value; OnPropertyChanged(nameof(ServerInstanceName)); OnPropertyChanged(nameof(ID)); }
        }

        [XmlElement("databaseName")]
        public string DatabaseName
        {
            get { return _databaseName; }
            set { _databaseName = value; OnPropertyChanged(nameof(DatabaseName)); OnPropertyChanged(nameof(ID)); }
        }

        /// <summary>
        /// "server/database", the key other objects (companies, table references) keep.
        /// </summary>
        [XmlElement("dataSourceID")]
        public string ID
        {
            get { return ServerInstanceName + "/" + DatabaseName; }
            set { }
        }

        /// <summary>
        /// Id of the row in [setup].[DataSource] of the warehouse, once deployed.
        /// </summary>
        public int IntegerID { get; set; }

        /// <summary>
        /// The same warehouse id as IntegerID (the AX deployment writes it here, the NAV one and the
        /// company removal use IntegerID); no value before the source is deployed.
        /// </summary>
        [XmlIgnore]
        public int? IdOnDatabase
        {
            get { return IntegerID > 0 ? IntegerID : (int?)null; }
            set { IntegerID = value ?? 0; }
        }

        public string Name { get; set; } = string.Empty;
        public string ServerVersion { get; set; } = string.Empty;
        public string ServerEdition { get; set; } = string.Empty;
        public DatabaseInfo Info { get; set; } = new DatabaseInfo();

        /// <summary>
        /// Version of the ERP database, e.g. "6.3" or "15".
        /// </summary>
        public string DataSourceVersion { get; set; } = string.Empty;

        [XmlIgnore]
        public double DataSorceVersionDouble
        {
            get
            {
                double.TryParse(DataSourceVersion, NumberStyles.Any, CultureInfo.InvariantCulture, out double version);
                return version;
            }
        }

        /// <summary>
        /// Null until read: the source's registration in the warehouse reads it from the source
        /// (DeployStageWorker.DeployDataSource) while it is null.
        /// </summary>
        public string SQLCollation { get; set; }
        public int? CodePage { get; set; }
        public bool UseAsianCharacters { get; set; }
        public bool IsDataSourceAzure { get; set; }

        /// <summary>
        /// Cloud (Business Central online / data lake) source, reached through ADF.
        /// </summary>
        public bool IsCloudSource { get; set; }
        public int CloudDataSourceID { get; set; }
        public DatabaseADF ADF { get; set; } = new DatabaseADF();
        public DatabaseACI ACI { get; set; } = new DatabaseACI();

        /// <summary>
        /// Multi-tenant NAV/BC: the companies live in DatabaseName, the application objects in
        /// DatabaseNameApp.
        /// </summary>
        public bool IsTenantMode { get; set; }
        public string DatabaseNameApp { get; set; } = string.Empty;

        public int MaxSelectedCompanyCount { get; set; } = int.MaxValue;

        /// <summary>
        /// The licence key stored with the source, which the licence check takes when no key
        /// matches on its database and the source is marked licensed.
        /// </summary>
        public string DSKey { get; set; } = string.Empty;
        public bool IsLicenseValid { get; set; }

        public ObservableCollection<Company> Companies { get; set; } = new ObservableCollection<Company>();

        /// <summary>
        /// The source's tables and those of its extensions, as the connector read them; they are
        /// read again (or from the connector's cache) rather than kept in the instance file.
        /// </summary>
        [XmlIgnore]
        public List<TableStructure> TableList { get; set; } = new List<TableStructure>();
        [XmlIgnore]
        public List<TableStructure> TableListExt { get; set; } = new List<TableStructure>();

        /// <summary>
        /// Colour the views mark the source's objects with. Kept as its "#AARRGGBB" text, so that
        /// the model itself holds no WPF type.
        /// </summary>
        private string _color = "#00FFFFFF";
        [XmlIgnore]
        public System.Windows.Media.Color Color
        {
            get { return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(_color); }
            set { _color = value.ToString(); OnPropertyChanged(nameof(Color)); }
        }

        /// <summary>
        /// Token of an Azure AD sign-in, kept for the session only.
        /// </summary>
        [XmlIgnore]
        public BI4AccessToken AccessToken { get; set; } = new BI4AccessToken();

        #endregion

        #region Methods

        /// <summary>
        /// Connection string to the server; includeDatabase adds the database as initial catalog.
        /// </summary>
        public string GetConnectionString(bool includeDatabase = true, bool forceDBEngineToConnect = false, int timeOut = 0, bool async = false, bool ignoreCatalog = false)
        {
            SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder();
            cs.DataSource = ServerInstanceName;
            if (includeDatabase && !ignoreCatalog && !string.IsNullOrEmpty(DatabaseName))
                cs.InitialCatalog = DatabaseName;
            switch (Credentials.AuthenticationType)
            {
                case AuthenticationType.Windows:
                    cs.IntegratedSecurity = true;
                    break;
                case AuthenticationType.Sql:
                    cs.UserID = Credentials.UserName;
                    cs.Password = Credentials.Password;
                    break;
                case AuthenticationType.AzureActiveDirectory:
                    cs.Authentication = SqlAuthenticationMethod.ActiveDirectoryPassword;
                    cs.UserID = Credentials.UserName;
                    cs.Password = Credentials.Password;
                    break;
                case AuthenticationType.AzureActiveDirectoryMFA:
                    cs.Authentication = SqlAuthenticationMethod.ActiveDirectoryInteractive;
                    cs.UserID = Credentials.UserName;
                    break;
                case AuthenticationType.ClientSecret:
                    cs.Authentication = SqlAuthenticationMethod.ActiveDirectoryServicePrincipal;
                    cs.UserID = Credentials.ClientID;
                    cs.Password = Credentials.SecretKey;
                    break;
            }
            if (timeOut > 0)
                cs.ConnectTimeout = timeOut;
            // Trusted under the key both SqlClient libraries read: the program opens this string with
            // Microsoft.Data.SqlClient and System.Data.SqlClient (process, install, cloud scripts, help).
            // Several readers may be open on one connection, under the key both read too: the NAV
            // table read looks each table up in the source's object metadata while it reads the list.
            return cs.ConnectionString + ";TrustServerCertificate=True;MultipleActiveResultSets=True";
        }

        /// <summary>
        /// SqlClient connection string to the warehouse, on which the data source view is filled;
        /// the analysis database's data source to the warehouse puts its provider before it.
        /// </summary>
        public static string GetAnalysisDataSourceDwhConnection(string serverInstanceName, string databaseName, string serverVersion, DatabaseCredentials credentials)
        {
            if (credentials == null || credentials.AuthenticationType == AuthenticationType.Windows)
                return SqlUtils.GetAnalysisConnectionString(serverInstanceName, databaseName);

            SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder();
            cs.DataSource = serverInstanceName;
            cs.InitialCatalog = databaseName;
            cs.UserID = credentials.UserName;
            cs.Password = credentials.Password;
            cs.PersistSecurityInfo = true;
            return cs.ConnectionString;
        }

        public new virtual DatabaseDataSource Clone()
        {
            DatabaseDataSource clone = (DatabaseDataSource)MemberwiseClone();
            clone.Credentials = Credentials?.Clone();
            clone.ADF = ADF?.Clone();
            return clone;
        }

        public override bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(ServerInstanceName) && AreCredidentialsValid();
        }

        public override string ToString()
        {
            return ID;
        }

        #endregion
    }
}
