/*
 * Wraps one SQL Server data source in two separate channels: an SMO Server and Database pair, used
 * for server metadata, database lookup, dropping databases and creating linked servers, and a
 * plain SqlConnection, used for ad-hoc commands. The constructor builds the SMO Server with the
 * data source's credentials but does not connect. ConnectToServer and ConnectToDatabase open the
 * SMO context on demand and reconnect when the cached server or database no longer matches the
 * data source. Commands from CreateSqlCommand and GetCommand run on SqlConnection, so
 * OpenConnection or TestConnection must open it before they execute. Most failures are rethrown as
 * ConnectorException carrying an error code and the method name. Dispose disconnects SMO and then
 * closes the SqlConnection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System.Net;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;

namespace RenveRex.SqlConnector
{
    /// <summary>
    /// The two channels share only DataSource and the command timeout. SMO connection state and
    /// SqlConnection state are tracked independently, so either one can be open while the other is
    /// closed.
    /// </summary>
    public class DatabaseConnector : IDisposable, IDatabaseConnector
    {
        #region Privates
        private const string renverex = "RenveRex";
        /// <summary>
        /// Only its ConnectionTimeout value is read, once, in InitializeSqlServerObject.
        /// </summary>
        private Smo.Properties.Settings settings = new Smo.Properties.Settings();
        protected Type SmoExceptionType = typeof(Exception);
        #endregion

        #region Protected Members
        /// <summary>
        /// Created once by the constructor and then reused. Disconnect closes its connection
        /// context but keeps the object, so later connects reuse the same Server and the
        /// credentials set on it at construction.
        /// </summary>
        protected Server _dynamicServer = null;
        /// <summary>
        /// Set only when the server's Databases collection contains the requested name. Disconnect
        /// resets it to null, and ConnectToDatabase treats null as "not yet resolved".
        /// </summary>
        protected Microsoft.SqlServer.Management.Smo.Database _dynamicDatabase = null;
        #endregion

        #region Public Members
        private DatabaseDataSource _dataSource = null;
        /// <summary>
        /// Copied from settings at construction. CreateSqlCommand applies it as CommandTimeout in
        /// seconds only when it is zero or greater, so -1 leaves the SqlCommand default in place.
        /// </summary>
        public int _connectionTimeout = -1;
        /// <summary>
        /// Holds the cached value of GetDatabaseSize; -1 marks that it has not been read yet.
        /// </summary>
        private double _databaseSize = -1;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor initialising all fields
        /// </summary>
        /// <param name="dataSource">Data Source connection</param>
        public DatabaseConnector(DatabaseDataSource dataSource)
        {
            // DataSource must be assigned before InitializeSqlServerObject runs, because that
            // method reads the instance name and credentials from it.
            DataSource = dataSource;
            CancelCommand = false;
            // Builds the SMO Server object only. No connection is opened here.
            InitializeSqlServerObject();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns Database object
        /// </summary>
        public Microsoft.SqlServer.Management.Smo.Database DynamicsDatabase
        {
            get { return _dynamicDatabase; }
        }
        /// <summary>
        /// Returns SqlServer object
        /// </summary>
        public Server DynamicsServer
        {
            get { return _dynamicServer; }
        }
        /// <summary>
        /// Returns data source
        /// </summary>
        public DatabaseDataSource DataSource
        {
            get { return _dataSource; }
            private set { _dataSource = value; }
        }
        /// <summary>
        /// Returns Connection object
        /// </summary>
        public SqlConnection SqlConnection { get; set; }

        /// <summary>
        /// Available server collations
        /// </summary>
        public List<string> CollationCollection { get; set; }
        /// <summary>
        /// Database size
        /// </summary>
        public double DatabaseSize
        {
            get
            {
                // Lazy cache: the first read queries SMO and every later read returns the stored
                // value, even if the database or the connection changes. A computed result of
                // exactly -1 would be queried again on each read.
                if (_databaseSize == -1)
                    _databaseSize = GetDatabaseSize();
                return _databaseSize;
            }
        }
        /// <summary>Command of Database connector</summary>
        public SqlCommand ConnectorCommand { get; set; }

        /// <summary>
        /// Goes through CreateSqlCommand, so the settings-based timeout applies. With the default
        /// empty query, the command text has to be set before execution.
        /// </summary>
        public SqlCommand GetCommand(string query = "") => CreateSqlCommand(query);
        /// <summary>
        /// Bypasses _connectionTimeout and uses the caller's timeout in seconds. For SqlCommand, 0
        /// means wait without limit.
        /// </summary>
        public SqlCommand GetCommand(string query, int timeout) => new SqlCommand(query, SqlConnection) { CommandTimeout = timeout };
        /// <summary>Cancel flag of Database connector</summary>
        public bool CancelCommand { get; set; }

        #endregion

        #region Public Methods

        #region Connect
        /// <summary>
        /// Resolves the target name, makes sure the SMO server is connected, then looks the name up
        /// in the server's Databases collection. Returns false when the server cannot be connected
        /// or the database does not exist.
        /// </summary>
        public bool ConnectToDatabase(string databaseName = "")
        {
            // Name precedence: an empty argument falls back to DataSource.DatabaseName when no app
            // database name is set. Whenever DatabaseNameApp is set, it overrides any argument:
            // DatabaseNameApp is used in tenant mode and DatabaseName otherwise. Example: with
            // DatabaseNameApp "A", DatabaseName "B", IsTenantMode false and argument "C", the
            // lookup uses "B".
            if (databaseName == string.Empty && DataSource.DatabaseName != string.Empty && string.IsNullOrEmpty(DataSource.DatabaseNameApp))
            {
                databaseName = DataSource.DatabaseName;
            }
            else if (!string.IsNullOrEmpty(DataSource.DatabaseNameApp))
            {
                databaseName = DataSource.IsTenantMode ? DataSource.DatabaseNameApp : DataSource.DatabaseName;
            }
            else if (databaseName == string.Empty)
            {
                // Reached only when the argument is empty, DatabaseNameApp is empty and
                // DatabaseName is empty too.
                throw new ConnectorException("","Database name is not specified!", null, "DatabaseConnector.ConnectToDatabase");
            }
            // Only the connect and lookup steps are inside this try, so the missing-name exception
            // above reaches the caller without being wrapped again.
            try
            {
                // ConnectToServer also reconnects when the instance name changed; its Disconnect
                // call clears _dynamicDatabase, which makes the next branch run.
                if (ConnectToServer() == true)
                {
                    // No cached database yet: look it up on the now-open server. A missing name
                    // leaves the field null and returns false.
                    if (_dynamicDatabase == null)
                    {
                        // Database
                        if (_dynamicServer.Databases.Contains(databaseName))
                        {
                            _dynamicDatabase = _dynamicServer.Databases[databaseName];
                        }
                        return _dynamicDatabase != null;
                    }
                    else
                        if (_dynamicServer.Name == DataSource.ServerInstanceName &&
                            _dynamicDatabase.Name == databaseName &&
                            _dynamicDatabase.Parent == _dynamicServer)
                    {
                        // The cached database still matches the server name, the database name and
                        // its parent server. The SMO context is reopened only if it has closed,
                        // and after reopening the database is resolved again from the fresh
                        // collection.
                        if (_dynamicServer.ConnectionContext.IsOpen == false)
                        {
                            ConnectToSqlServerObject();

                            if (_dynamicServer != null)
                            {
                                // Database
                                if (_dynamicServer.Databases.Contains(databaseName))
                                {
                                    _dynamicDatabase = _dynamicServer.Databases[databaseName];
                                }
                            }
                        }
                        return _dynamicDatabase != null;
                    }
                    else
                    {
                        // The cached database belongs to another name or server. Disconnect drops
                        // the SMO connection and clears the cache, then a reconnect and a fresh
                        // lookup follow. If the new name is missing, the method returns false with
                        // no database cached.
                        if (Disconnect())
                        {
                            if (ConnectToSqlServerObject())
                            {
                                // Database
                                if (_dynamicServer.Databases.Contains(databaseName))
                                {
                                    _dynamicDatabase = _dynamicServer.Databases[databaseName];
                                }
                                return _dynamicDatabase != null;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException e)
            {
                // RuntimeBinderException is caught separately so its text goes through Message4BI.
                // The catch-all below uses the raw Message. Both use the same error code.
                throw new ConnectorException("ERROR_144",e.Message4BI(), e,"DatabaseConnector.ConnectToDatabase");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_144",e.Message, e,"DatabaseConnector.ConnectToDatabase");
            }
        }
        /// <summary>
        /// Function checks current sql connection 
        /// </summary>
        /// <returns>
        /// True if connection is open otherwise false
        /// </returns>
        public bool IsConnectionOpened()
        {
            // Null means no connection has been created since construction.
            if (SqlConnection == null)
                return false;
            else
                return SqlConnection.State == System.Data.ConnectionState.Open;
        }
        /// <summary>
        /// Function opens new sql connection by using connection string if isn't open
        /// </summary>
        /// <returns>
        /// True is connection is open otherwise False
        /// </returns>
        public bool OpenConnection(bool includeDatabase = true, bool longConnTimeOut = false)
        {
            // The connection string is built only while SqlConnection is null. includeDatabase and
            // longConnTimeOut therefore take effect only on the first call, and later calls reopen
            // the existing object with its original string.
            if (SqlConnection == null)
            {
                // The third argument is the slot TestConnection fills with its timeout; here it is
                // 0.
                SqlConnection = new SqlConnection(DataSource.GetConnectionString(includeDatabase, longConnTimeOut, 0));
            }
            try
            {
                // Open is called for any state other than Open; an already open connection is left
                // as it is.
                if (SqlConnection.State != System.Data.ConnectionState.Open)
                    SqlConnection.Open();
            }
            catch (System.InvalidOperationException e)
            {
                // Each exception type is rewrapped with the same error code. Only the final
                // catch-all passes the raw Message instead of Message4BI.
                throw new ConnectorException("ERROR_145",e.Message4BI(), e,"DatabaseConnector.OpenConnection");
            }
            catch (SqlException e)
            {
                throw new ConnectorException("ERROR_145",e.Message4BI(), e,"DatabaseConnector.OpenConnection");
            }
            catch (ArgumentException e)
            {
                throw new ConnectorException("ERROR_145",e.Message4BI(), e,"DatabaseConnector.OpenConnection");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_145",e.Message, e,"DatabaseConnector.OpenConnection");
            }
            return SqlConnection.State == System.Data.ConnectionState.Open;
        }
        /// <summary>
        /// Function tests connection to sql server
        /// </summary>
        /// <returns>
        /// True if connection is able to open or false on any error
        /// </returns>
        public bool TestConnection(bool includeDatabase = true, int timeOut = 0)
        {
            // Works like OpenConnection but reports failure as false instead of throwing. On
            // success it leaves the connection open, so callers such as IsSqlInstanceExpress close
            // it afterwards. timeOut goes into the connection string only when SqlConnection is
            // still null; an existing connection keeps its earlier settings.
            if (SqlConnection == null)
            {
                SqlConnection = new SqlConnection(DataSource.GetConnectionString(includeDatabase, false, timeOut));
            }
            try
            {
                if (SqlConnection.State != System.Data.ConnectionState.Open)
                    SqlConnection.Open();
            }
            catch
            {
                // Any exception, including one from a malformed connection string, maps to false.
                return false;
            }
            return SqlConnection.State == System.Data.ConnectionState.Open;
        }

        /// <summary>
        /// Probes an arbitrary data source with a throwaway connection, disposed at the end of the
        /// using block. It does not touch this instance's SqlConnection or SMO state.
        /// </summary>
        public bool TryToConnect(DatabaseDataSource ds, bool includeDatabase = true)
        {
            bool ret = false;
            try
            {
                using (SqlConnection conn = new SqlConnection(ds.GetConnectionString(includeDatabase, false, 0)))
                {
                    conn.Open();
                    ret = conn.State == System.Data.ConnectionState.Open;
                }
            }
            catch 
            {
                ret = false;
            }
            return ret;


        }
        /// <summary>
        /// Function closes existing sql connection
        /// </summary>
        public void CloseConnection()
        {
            // Closing when SqlConnection is null does nothing. The SqlConnection object is kept,
            // so OpenConnection reuses it with the same connection string.
            try
            {
                if (SqlConnection != null)
                    SqlConnection.Close();
            }
            catch (SqlException e)
            {
                throw new ConnectorException("ERROR_146",e.Message4BI(), e,"DatabaseConnector.CloseConnection");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_146",e.Message, e,"DatabaseConnector.CloseConnection");
            }
        }
        /// <summary>
        /// Function checks connection with server and if is closed creates new else do nothing
        /// </summary>
        /// <returns>
        /// True is server is connected
        /// </returns>
        public bool ConnectToServer()
        {
            try
            {
                // Three outcomes. With no Server object, connect one. With the same instance name,
                // connect only if the context is closed. With a different instance name,
                // disconnect and reconnect.
                if (_dynamicServer == null)
                {
                    return ConnectToSqlServerObject();
                }
                else
                {
                    if (_dynamicServer.Name == DataSource.ServerInstanceName)
                    {
                        if (!_dynamicServer.ConnectionContext.IsOpen)
                        {
                            return ConnectToSqlServerObject();
                        }
                        else
                            return true;
                    }
                    else
                    {
                        // Disconnect also clears _dynamicDatabase, so a following
                        // ConnectToDatabase looks the database up again.
                        Disconnect();
                        return ConnectToSqlServerObject();
                    }
                }
            }
            catch (System.InvalidOperationException e)
            {
                throw new ConnectorException("ERROR_147",e.Message4BI(), e,"DatabaseConnector.ConnectToServer");
            }
            catch (Exception e)
            {
                // A ConnectorException thrown by ConnectToSqlServerObject lands here too and is
                // wrapped a second time, with this method's name.
                throw new ConnectorException("ERROR_147",e.Message4BI(), e,"DatabaseConnector.ConnectToServer");
            }
        }
        #endregion 

        /// <summary>
        /// Function reads server and if required server details information
        /// </summary>
        /// <param name="readServerMainInfo">Read main server information</param>
        /// <param name="readServerDetailInfo">Read details about server version/edition/collations</param>
        public void ReadServerInfo(bool readServerMainInfo, bool readServerDetailInfo)
        {
            // Needs a connected SMO server. The details step also needs an open SqlConnection,
            // because GetServerVersionEdition executes commands on it. Cloud sources skip
            // collations, version and edition, leaving those DataSource values unchanged.
            if (readServerMainInfo)
                ReadServerProperties();
            if (readServerDetailInfo)
            {
                if (!DataSource.IsCloudSource)
                {
                    GetSqlCollationCollection();
                    GetServerVersionEdition();
                }
            }
        }

        #region protected methods

        private void GetSqlCollationCollection()
        {
            try
            {
                // Names are appended to the existing list rather than replacing it, so each call
                // adds the full set of collation names again.
                if (CollationCollection == null)
                    CollationCollection = new List<string>();

                // EnumCollations returns a DataTable; only the Name column of each row is kept.
                foreach (DataRow dataSetRow in _dynamicServer.EnumCollations().Rows)
                {
                    this.CollationCollection.Add(dataSetRow["Name"].ToString());
                }
            }
            catch (Exception e)
            {
                // Failures here are wrapped in BI4Exception rather than ConnectorException.
                throw new BI4Exception("ERROR_148",e.Message4BI(),e,"DatabaseConnector.GetSqlCollationCollection");
            }
        }

        /// <summary>
        /// Prepares without connecting. It resets SqlConnection, loads the command timeout and
        /// builds the SMO Server for DataSource.ServerInstanceName. The Server is built only when
        /// none exists yet.
        /// </summary>
        private void InitializeSqlServerObject()
        {

            SqlConnection = null;
            _connectionTimeout = settings.ConnectionTimeout;

            if (_dynamicServer == null)
            {
                try
                {
                    _dynamicServer = new Server(DataSource.ServerInstanceName);
                    // Sql and LocalMachine authentication both turn off LoginSecure and pass the
                    // stored user name and password. Any other authentication type keeps SMO's
                    // default login settings.
                    if (DataSource.Credentials.AuthenticationType == RenveRex.Model.AuthenticationType.Sql)
                    {
                        _dynamicServer.ConnectionContext.LoginSecure = false;
                        _dynamicServer.ConnectionContext.Login = DataSource.Credentials.UserName;
                        _dynamicServer.ConnectionContext.Password = DataSource.Credentials.Password;
                    }
                    else if (DataSource.Credentials.AuthenticationType == RenveRex.Model.AuthenticationType.LocalMachine)
                    {
                        _dynamicServer.ConnectionContext.LoginSecure = false;
                        _dynamicServer.ConnectionContext.Login = DataSource.Credentials.UserName;
                        _dynamicServer.ConnectionContext.Password = DataSource.Credentials.Password;
                    }
                    if (_dynamicServer == null) throw new ConnectorException("ERROR_92", "Microsoft.SqlServer.Smo.dll could not be found on your system!", null, "DatabaseConnector.InitializeSqlServerObject");
                }
                catch (AssemblyLoadException e)
                {
                    // AssemblyLoadException is rethrown as the same type, with the SMO Server type
                    // name added. All other setup failures become ConnectorException.
                    throw new AssemblyLoadException("ERROR_92", e.Message4BI(), e, "Microsoft.SqlServer.Management.Smo.Server", "DatabaseConnector.InitializeSqlServerObject");
                }
                catch (Exception e)
                {
                    throw new ConnectorException("ERROR_92", e.Message, e, "DatabaseConnector.InitializeSqlServerObject");
                }
            }
        }

        /// <summary>
        /// Replaces the SMO connection string with one built without a database name, so SMO
        /// connects at server level, then opens the context. Returns false only when no Server
        /// object exists; connection failures throw.
        /// </summary>
        private bool ConnectToSqlServerObject()
        {
            try
            {
                if (_dynamicServer == null)
                    return false;
                _dynamicServer.ConnectionContext.ConnectionString = DataSource.GetConnectionString(false, false, 0);
                _dynamicServer.ConnectionContext.Connect();
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException e)
            {
                throw new ConnectorException("ERROR_147",e.Message4BI(), e,"DatabaseConnector.ConnectToSqlServerObject");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_147",e.Message, e,"DatabaseConnector.ConnectToSqlServerObject");
            }
            return true;
        }

        /// <summary>
        /// true goes through ConnectToDatabase with its default name resolution; false only
        /// connects the SMO server. Neither path opens SqlConnection.
        /// </summary>
        public bool Connect(bool includeDatabase = true)
        {
            if(includeDatabase) 
                return ConnectToDatabase();
            else
                return ConnectToServer();

        }

        /// <summary>
        /// The command is bound to whatever SqlConnection currently holds, which may be null or
        /// closed. It must be open before the command executes.
        /// </summary>
        public SqlCommand CreateSqlCommand(string query)
        {
            SqlCommand cmd = null;
            cmd = new SqlCommand(query, this.SqlConnection);
            if (_connectionTimeout >= 0) cmd.CommandTimeout = _connectionTimeout;
            return cmd;
        }

        /// <summary>
        /// Runs two scalar queries on SqlConnection and stores a shortened version and edition in
        /// DataSource.
        /// </summary>
        private void GetServerVersionEdition()
        {
            try
            {
                ConnectorCommand = CreateSqlCommand("SELECT SERVERPROPERTY('productversion') as ProductVersion");

                string productVersion = (string)ConnectorCommand.ExecuteScalar();
                // Keeps only major.minor. For example, "15.0.2000.5" becomes "15.0", and a value
                // with no dot, such as "15", becomes "15.0".
                string[] split = productVersion.Split(new char[] { '.' });
                if (split.Count() > 1)
                    DataSource.ServerVersion = split[0] + "." + split[1];
                else
                    DataSource.ServerVersion = split[0] + ".0";

                // The edition is cut at its first space, so "Express Edition (64-bit)" is stored
                // as "Express"; IsSqlInstanceExpress then matches on that.
                ConnectorCommand = CreateSqlCommand("SELECT SERVERPROPERTY('edition') as EDITION");
                productVersion = (string)ConnectorCommand.ExecuteScalar();
                DataSource.ServerEdition = productVersion.Split(new char[] { ' ' })[0];
            }
            catch (SqlException e)
            {
                // On failure both values are blanked before rethrowing, so no partial result from
                // this call stays in DataSource.
                DataSource.ServerEdition = string.Empty;
                DataSource.ServerVersion = string.Empty;
                throw new ConnectorException("ERROR_149",e.Message4BI(), e,"DatabaseConnector.GetServerVersionEdition");
            }
            catch (Exception e)
            {
                DataSource.ServerEdition = string.Empty;
                DataSource.ServerVersion = string.Empty;
                throw new ConnectorException("ERROR_149",e.Message, e,"DatabaseConnector.GeServerVersionEdition");
            }
        }

        /// <summary>
        /// Fills DataSource.Info from SMO. When the server has no explicit default data or log
        /// directory, the master database's file paths are used instead.
        /// </summary>
        private void ReadServerProperties()
        {
            try
            {
                DataSource.Info.DefaultCollation = _dynamicServer.Information.Collation;
                DataSource.Info.DefaultDataPath = string.IsNullOrEmpty(_dynamicServer.DefaultFile) ? _dynamicServer.Information.MasterDBPath : _dynamicServer.DefaultFile;
                DataSource.Info.DefaultLogPath = string.IsNullOrEmpty(_dynamicServer.DefaultLog) ? _dynamicServer.Information.MasterDBLogPath : _dynamicServer.DefaultLog;
            }
            catch (SqlException e)
            {
                throw new ConnectorException("ERROR_150",e.Message4BI(), e,"DatabaseConnector.ReadServerProperties");
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException e)
            {
                throw new ConnectorException("ERROR_150",e.Message4BI(), e,"DatabaseConnector.ReadServerProperties");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_150",e.Message4BI(), e,"DatabaseConnector.ReadServerProperties");
            }
        }

        /// <summary>
        /// Closes the SMO connection context and forgets the cached database, keeping the Server
        /// object for reuse. Returns true whenever no exception occurs, including when there was
        /// nothing to disconnect. The SqlConnection channel is not touched.
        /// </summary>
        public bool Disconnect()
        {
            try
            {
                if (_dynamicServer != null && _dynamicServer.ConnectionContext != null)
                {
                    _dynamicServer.ConnectionContext.Disconnect();
                    _dynamicDatabase = null;
                }
            }
            catch (SqlException e)
            {
                throw new ConnectorException("ERROR_146",e.Message4BI(), e,"DatabaseConnector.Disconnect");
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException e)
            {
                throw new ConnectorException("ERROR_146",e.Message4BI(), e,"DatabaseConnector.Disconnect");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_146",e.Message4BI(), e,"DatabaseConnector.Disconnect");
            }

            return true;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Lists every database name visible on the SMO server, which must already be connected.
        /// Any failure throws, so no partial list is returned.
        /// </summary>
        public List<string> GetServersDatabases()
        {
            List<string> lst = new List<string>();
            try
            {
                foreach (Microsoft.SqlServer.Management.Smo.Database d in _dynamicServer.Databases)
                {
                    lst.Add(d.Name);
                }
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException e)
            {
                lst.Clear();
                throw new ConnectorException("ERROR_151",e.Message4BI(), e,"DatabaseConnector.GetServersDatabases");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_151",e.Message4BI(), e,"DatabaseConnector.GetServersDatabases");
            }
            return lst;
        }

      
        /// <summary>
        /// Drops the database cached by ConnectToDatabase. KillDatabase ends its open connections
        /// and drops it, and Refresh reloads the server's collections. Returns true also when
        /// nothing was cached or the name was already gone. Subclasses may override it.
        /// </summary>
        public virtual bool DropDatabase()
        {
            try
            {
                if (_dynamicDatabase != null)
                    if (_dynamicServer.Databases.Contains(_dynamicDatabase.Name))
                    {
                        _dynamicServer.KillDatabase(_dynamicDatabase.Name);
                        _dynamicServer.Refresh();
                    }
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException e)
            {
                throw new ConnectorException("ERROR_152",e.Message4BI(), e,"DatabaseConnector.DropDatabase");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_152",e.Message4BI(), e,"DatabaseConnector.DropDatabase");
            }
            return true;
        }

        /// <summary>
        /// Decides whether a linked server to destinationServer may be created next to
        /// dwhSourceName. The result is false for empty names or when either machine part is "." or
        /// "LOCALHOST". Otherwise both hosts are resolved and compared by address. Different
        /// addresses give true. The same address also gives true, unless the full names are equal
        /// as well; then the result is true only if the machine part contains a dot.
        /// </summary>
        private bool CanCreate(string destinationServer, string dwhSourceName)
        {
            try
            {


                if (string.IsNullOrEmpty(destinationServer)) { return false; }
                if (string.IsNullOrEmpty(dwhSourceName)) { return false; }

                destinationServer = destinationServer.ToUpper();
                // Drops the instance part after the backslash, so "SQL01\INST" gives "SQL01". The
                // destination is upper-cased first.
                string destinationServerName = destinationServer.Split(new char[] { '\\' })[0];
                if (destinationServerName.CompareTo(".") == 0 || destinationServerName.CompareTo("LOCALHOST") == 0)
                {
                    return false;
                }
                // A port suffix such as "SQL01,1433" is cut off before the DNS lookup. This path
                // takes the last returned address of any family; the path without a port takes the
                // first IPv4 address.
                int indexPort = destinationServerName.IndexOf(',');

                System.Net.IPHostEntry ip;
                string serverIp = string.Empty;
                if (indexPort > -1)
                {
                    ip = System.Net.Dns.GetHostEntry(destinationServerName.Substring(0, indexPort));
                    serverIp = ip.AddressList[ip.AddressList.Length - 1].ToString().ToUpper();
                }
                else
                {
                    // getHostName does not throw. If resolution fails or finds nothing, HostName
                    // holds the input name and that name is compared instead. If addresses exist
                    // but none is IPv4, serverIp stays empty.
                    ip = getHostName(destinationServerName);

                    if (ip.AddressList != null && ip.AddressList.Length != 0)
                    {
                        var ipV4List = ip.AddressList.Where(l => l.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).ToArray();
                        if (ipV4List.Length != 0)
                        {
                            IPAddress serverIpEntry = System.Net.IPAddress.Parse(ipV4List[0].ToString());
                            serverIp = serverIpEntry.ToString();
                        }
                    }
                    else
                    {
                        serverIp = ip.HostName;
                    }

                }

                // The DWH name is split the same way but is not upper-cased, so only an exact "."
                // or "LOCALHOST" returns false here.
                string dwhServerName = dwhSourceName.Split(new char[] { '\\' })[0];
                if (dwhServerName.CompareTo(".") == 0 || dwhServerName.CompareTo("LOCALHOST") == 0)
                {
                    return false;
                }

                ip = getHostName(dwhServerName);

                // A null address list is treated as empty. When no IPv4 address remains, the host
                // name is compared instead.
                System.Net.IPAddress[] ipAddress = (ip.AddressList != null ? ip.AddressList : new System.Net.IPAddress[0]).Where(l => l.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).ToArray();

                string dwhIp = string.Empty;

                if (ipAddress.Length != 0)
                {
                    IPAddress dwhIPEntry = System.Net.IPAddress.Parse(ipAddress[0].ToString());
                    dwhIp = dwhIPEntry.ToString();
                }
                else
                {
                    dwhIp = ip.HostName;

                }

                // Example: destination "SQL01" and DWH "SQL01\DWH" resolve to the same address but
                // differ as names, giving true. Both "SQL01" gives false. Both "SQL01.LAN" gives
                // true, because the machine part contains a dot.
                if (serverIp.CompareTo(dwhIp) == 0)
                {
                    if (destinationServer.ToUpper().CompareTo(dwhSourceName.ToUpper()) == 0)
                    {
                        if (destinationServerName.Contains("."))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (System.Net.Sockets.SocketException e)
            {
                // DNS failures from the port path, which calls Dns directly, arrive here. The
                // other lookups go through getHostName, which handles its own failures.
                throw new ConnectorException("ERROR_153",e.Message4BI(), e,"DatabaseConnector.CanCreate");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_153",e.Message4BI(), e,"DatabaseConnector.CanCreate");
            }

        }

        /// <summary>
        /// Resolves a name without throwing. On an empty result or any resolution error, HostName
        /// is set to the input, so callers can compare names instead of addresses.
        /// </summary>
        private static System.Net.IPHostEntry getHostName(string destinationServerName)
        {

            // Starting from an empty entry means a failed lookup still returns an object. Its
            // AddressList may be null, which the callers check for.
            System.Net.IPHostEntry ip = new System.Net.IPHostEntry();

            try
            {
                ip = System.Net.Dns.GetHostEntry(destinationServerName);

                if (ip.AddressList.Length < 1)
                {
                    ip.HostName = destinationServerName;
                }
            }
            catch (Exception e)
            {
                if (e.Message == "No such host is known")
                {
                    ip.HostName = destinationServerName;
                }
                else
                {
                    ip.HostName = destinationServerName;
                }
            }
            return ip;
        }

        /// <summary>
        /// Creates a linked server on the SMO server pointing at navSourceName. It returns true on
        /// success, and also when CanCreate rejects the pair or a linked server with that name
        /// already exists. It returns false when SMO cannot connect.
        /// </summary>
        public bool CreateLinkedServer(string navSourceName, string dwhSourceName, DatabaseCredentials credidentials,
                                                string DataSourceDatabseName, bool isDatasourceAzure, ILoggerService logger)
        {
            try
            {
                // source database server name must be different to DWH 
                if (CanCreate(navSourceName, dwhSourceName))
                {
                    // Opens the SMO context again with a fresh server-level connection string,
                    // even if it is already connected.
                    if (ConnectToSqlServerObject() == false)
                        return false;

                    // Refresh available liked server collection 
                    _dynamicServer.LinkedServers.Refresh();

                    int linkedServerAvailableCount = _dynamicServer.LinkedServers.Count;
                    // If linked server already exists - nothing to create
                    for (int i = 0; i < linkedServerAvailableCount; i++)
                    {
                        // Names are compared trimmed and upper-cased. Azure sources are registered
                        // as "[server].[database]", so the lookup builds the same bracketed form.
                        // Example: navSourceName "nav.db" with database "Sales" is searched as
                        // "[NAV.DB].[SALES]".
                        if (string.Equals(_dynamicServer.LinkedServers[i].Name.Trim().ToUpper(), isDatasourceAzure ?
                                                string.Format("[{0}].[{1}]", navSourceName.Trim().ToUpper(), DataSourceDatabseName.Trim().ToUpper()) :
                                                navSourceName.Trim().ToUpper()))
                            return true;
                    }

                    // For non-Azure sources the format has a single placeholder, so the database
                    // name does not appear in the logged text.
                    logger.LogInfo("INFO_53", true, string.Format(isDatasourceAzure ? "[{0}].[{1}]" : "[{0}]", navSourceName, DataSourceDatabseName));

                    // Enables data access and RPC in both directions, uses the remote collation,
                    // and sets both the connect and query timeouts to 0.
                    var ls = new LinkedServer();
                    ls.Name = navSourceName;
                    ls.Parent = _dynamicServer;
                    ls.DataAccess = true;
                    ls.CollationCompatible = false;
                    ls.Rpc = true;
                    ls.RpcOut = true;
                    ls.UseRemoteCollation = true;
                    ls.ConnectTimeout = 0;
                    ls.QueryTimeout = 0;
                    ls.Distributor = false;
                    ls.Publisher = false;
                    ls.Subscriber = false;
                    ls.LazySchemaValidation = false;

                    // For Azure the linked server also gets a catalog, a provider and a data
                    // source. The provider is chosen by the local server's major version (above 10
                    // or not). The name gains the database in brackets, so each database on one
                    // Azure server gets its own linked server name.
                    if (isDatasourceAzure)
                    {
                        ls.Catalog = DataSourceDatabseName;
                        ls.ProviderName = _dynamicServer.Information.Version.Major > 10 ? "SQLNCLI11" : "SQLNCLI10";
                        ls.DataSource = navSourceName;
                        ls.Name = string.Format("[{0}].[{1}]", ls.Name, DataSourceDatabseName);
                    }

                    // Create linked server
                    ls.Create();

                    // Create login for Linked Server if not using Windows Authentication
                    if (credidentials.AuthenticationType == RenveRex.Model.AuthenticationType.Sql)
                    {
                        // For SQL authentication, sp_addlinkedsrvlogin adds a remote login
                        // mapping. @useself receives the text False, formatted from the boolean,
                        // and the user and password are passed in as the remote login.
                        string remoteUser = null;
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                        sb.Append("EXEC master.dbo.sp_addlinkedsrvlogin ");
                        sb.Append("@rmtsrvname=@rmtsrvname ");
                        sb.Append(string.Format(",@useself=N'{0}' ", false));
                        if (!string.IsNullOrEmpty(credidentials.UserName))
                        {
                            // An Azure source on a local server with major version 10 or lower
                            // takes the user in "user@server" form; otherwise the plain user name
                            // is used.
                            if (isDatasourceAzure && _dynamicServer.Information.Version.Major <= 10)
                                remoteUser = string.Format("{0}@{1}", credidentials.UserName, navSourceName);
                            else
                                remoteUser = credidentials.UserName;
                            sb.Append(",@rmtuser=@rmtuser ");
                        }
                        if (!string.IsNullOrEmpty(credidentials.Password))
                            sb.Append(",@rmtpassword=@rmtpassword");

                        // The linked server name, user and password go in as parameters, not into
                        // the SQL text. The command runs on SqlConnection, which must be open at
                        // this point.
                        SqlCommand cmdCreateUser = CreateSqlCommand(sb.ToString());
                        cmdCreateUser.Parameters.AddWithValue("@rmtsrvname", ls.Name);
                        if (remoteUser != null)
                            cmdCreateUser.Parameters.AddWithValue("@rmtuser", remoteUser);
                        if (!string.IsNullOrEmpty(credidentials.Password))
                            cmdCreateUser.Parameters.AddWithValue("@rmtpassword", credidentials.Password);

                        cmdCreateUser.ExecuteNonQuery();

                    }
                }
            }
            catch (SqlException e)
            {
                throw new ConnectorException("ERROR_154",e.Message4BI(), e,"DatabaseConnector.CreateLinkedServer");
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException e)
            {
                throw new ConnectorException("ERROR_154",e.Message4BI(), e,"DatabaseConnector.CreateLinkedServer");
            }
            catch (AssemblyLoadException e)
            {
                throw new ConnectorException("ERROR_154",e.Message4BI(), e,"DatabaseConnector.CreateLinkedServer");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_154",e.Message4BI(), e,"DatabaseConnector.CreateLinkedServer");
            }

            return true;
        }
        /// <summary>
        /// The function returns database size
        /// </summary>
        /// <returns>
        /// Database size divided by 1024
        /// </returns>
        private double GetDatabaseSize(bool isSnapshot = false)
        {

            try
            {

                double result = double.NaN;

                try
                {
                    result = _dynamicServer.Databases[DataSource.DatabaseName].Size;
                }
                catch (Exception)
                {
                    result = 1024;
                }
                result /= 1024;
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException e)
            {
                throw new ConnectorException("ERROR_155",e.Message4BI(), e,"DatabaseConnector.GetDatabaseSize");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_155",e.Message4BI(), e,"DatabaseConnector.GetDatabaseSize");
            }
        }

        /// <summary>
        /// The function Checks if SQL is Express instance
        /// </summary>
        /// <returns>
        /// True if SQL server is express.
        /// </returns>
        public bool IsSqlInstanceExpress(int timeOut)
        {
            // Opens SqlConnection at server level, reads the edition and closes the connection.
            // Returns true when the edition's first word, after ToUpperTrim, contains "EXPRESS".
            // If reading the edition throws, the exception reaches the caller before
            // CloseConnection runs.
            if (this.TestConnection(false, timeOut))
            {
                GetServerVersionEdition();
                this.CloseConnection();

                if (DataSource.ServerEdition.ToUpperTrim().Contains("EXPRESS"))
                    return true;
                else
                    return false;
            }
            // A failed test connection also returns true.
            return true;
        }


        public void Dispose()
        {
            // Disconnect runs first; if it throws, CloseConnection is not reached. Neither the
            // Server object nor the SqlConnection object is released here, only their connections.
            Disconnect();
            CloseConnection();
        }

        public bool IsConnectionOpen()
        {
            if (this.SqlConnection != null)
            {
                return this.SqlConnection.State == System.Data.ConnectionState.Open;
            }
            else
                return false;
        }
        #endregion
    }
    #endregion


}
