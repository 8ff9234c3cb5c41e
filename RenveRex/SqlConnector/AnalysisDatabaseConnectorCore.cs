/*
 * Holds one Analysis Services server connection and its current database for a data source
 * configuration, and records server details back into that configuration. The virtual Init builds
 * the server object, which is empty in this class. ConnectToServer first fetches an access token
 * for the B2C cube authentication type, then connects, then reads the version, edition and
 * collation into DataSource. Disconnect and Dispose release the database first and then the
 * server. The server and database references can only be changed here and through
 * SetAnalysisServer and SetAnalysisDatabase. Creating, dropping, opening and processing databases,
 * and the info members, are virtual defaults that subclasses override.
 */
using System;
using AS = Microsoft.AnalysisServices;
using ASTabular = Microsoft.AnalysisServices.Tabular;
using RenveRex.Utility.Exceptions;
using RenveRex.Model.AnalysisServices;
using RenveRex.Model.Interface;
using RenveRex.Model;
using RenveRex.AccessToken;
using RenveRex.Utility;
using Measure = Microsoft.AnalysisServices.Tabular.Measure;
using System.Linq;
using RenveRex.Utility.LoggerService;
using Microsoft.AnalysisServices.Core;
using System.Threading.Tasks;

namespace RenveRex.SqlConnector
{
    public class AnalysisDatabaseConnectorCore : IAnalysisDatabaseConnectorCore, IDisposable
    {
        #region Properties

        /// <summary>
        /// Init in this class assigns nothing, so this stays null until a subclass Init or
        /// SetAnalysisServer sets it, and Disconnect sets it back to null.
        /// </summary>
        public Server AnalysisServerCore { get; private set; }
        public Microsoft.AnalysisServices.Core.Database AnalysisDatabaseCore { get; private set; }

        internal RalreTo Instance { get; private set; }
        /// <summary>
        /// Taken once from the instance at construction and then written to: the token step stores
        /// AccessToken.AccessToken, and ReadServerProperties fills ServerVersion, ServerEdition and
        /// Info.DefaultCollation.
        /// </summary>
        public AnalysisDatabaseDataSourceBase DataSource { get; private set; }

        private ILoggerService _logger;
        public ILoggerService Logger { get => _logger; set => _logger = value; }

        #endregion

        #region Constructor

        public AnalysisDatabaseConnectorCore(RalreTo instance, ILoggerService loggerService)
        {
            Instance = instance;
            DataSource = instance.AnalysisDataSource;
            Logger = loggerService;
            // Init is virtual and runs here, so a subclass override executes before the subclass's
            // own constructor body and cannot rely on fields that body sets.
            Init();
        }

        #endregion

        #region Common

        public virtual bool ConnectToServer()
        {
            try
            {
                // A server released by Disconnect or a changed ServerInstanceName re-runs Init, so
                // a subclass can rebuild AnalysisServerCore before the Connected check reads it.
                if (AnalysisServerCore == null || AnalysisServerCore.Name != DataSource.ServerInstanceName)
                    Init();

                if (!AnalysisServerCore.Connected)
                {
                    if (string.IsNullOrEmpty(DataSource.ServerInstanceName))
                        return false;

                    if (DataSource.Credentials.AuthenticationType == AuthenticationType.AccessTokenB2CCubeServer)
                    {
                        var powerBiGatewayUrl = DataSource.ServerInstanceName.Split('/')[2];
                        var accessToken = new GetAccessToken(DataSource.Credentials.ClientID, DataSource.Credentials.TenantID, DataSource.Credentials.SecretKey, powerBiGatewayUrl);
                        GetTokenResult getTokenResult = null;
                        // The async token call is run on the thread pool and waited on
                        // synchronously, which keeps its continuations off the caller's
                        // synchronization context.
                        var getTokenTask = Task.Run(async () => await accessToken.GetTokenWithSecretKey(DataSource.AccessToken));
                        getTokenResult = getTokenTask.GetAwaiter().GetResult();
                        // This plain Exception is caught by the general handler below and wrapped
                        // as ERROR_94 unless it reads as a user cancel.
                        if (getTokenResult.IsError)
                            throw new Exception(getTokenResult.ErrorMessage);

                        DataSource.AccessToken.AccessToken = getTokenResult.AccessToken;
                    }

                    AnalysisServerCore.Connect(DataSource.GetAnalysisConnectionString(false));
                    // Runs only on a fresh connect. It rejects versions 10 to 12 after Connect has
                    // already succeeded, and in that case the server is disconnected before the
                    // error propagates.
                    try
                    {
                        ReadServerProperties();
                    }
                    catch
                    {
                        AnalysisServerCore.Disconnect();
                        throw;
                    }
                }

                return true;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException re)
            {
                throw new AnalysisConnectorException("ERROR_94", re.Message4BI(), re, "AnalysisDatabaseConnectorCore.ConnectToServer");
            }
            catch (Exception ex)
            {
                if (ex.AnalysisExceptionCancelByUser())
                    throw new AnalysisConnectorException("ERROR_162", ex.Message4BI(), ex, "AnalysisDatabaseConnectorCore.ConnectToServer");

                throw new AnalysisConnectorException("ERROR_94", ex.Message, ex, "AnalysisDatabaseConnectorCore.ConnectToServer");
            }
        }

        /// <summary>
        /// Requires the edition's enum name to exist in AnalysisServerEdition, or Enum.Parse
        /// throws. When there is no live connection, the result is Standard.
        /// </summary>
        public AnalysisServerEdition GetServerVersion()
        {
            if (IsConnectedToServer())
                return (AnalysisServerEdition)Enum.Parse(typeof(AnalysisServerEdition), AnalysisServerCore.Edition.ToString());

            return AnalysisServerEdition.Standard;
        }

        protected bool IsConnectedToServer()
        {
            return AnalysisServerCore != null && AnalysisServerCore.Connected;
        }

        protected void ReadServerProperties()
        {
            try
            {
                // Matches on the leading characters of the version string, and the exception
                // thrown here is caught by this method's own AnalysisConnectorException handler
                // and rewrapped as ERROR_101.
                if (AnalysisServerCore.Version.StartsWith("10") || AnalysisServerCore.Version.StartsWith("11") || AnalysisServerCore.Version.StartsWith("12"))
                    throw new AnalysisConnectorException("ERROR_94", "Unsupported SQL version", null, "AnalysisDatabaseConnectorCore.ReadServerProperties");

                if (AnalysisServerCore != null && DataSource != null)
                {
                    // Keeps major and minor only: "15.0.1200.24" becomes "15.0", and a bare "16"
                    // becomes "16.0".
                    var splitversion = AnalysisServerCore.Version.Split('.');
                    if (splitversion.Count() > 1)
                        DataSource.ServerVersion = splitversion[0] + "." + splitversion[1];
                    else
                        DataSource.ServerVersion = AnalysisServerCore.Version.Split('.')[0] + ".0";

                    DataSource.ServerEdition = AnalysisServerCore.Edition.ToString();
                    DataSource.ServerEdition = DataSource.ServerEdition.LettersOnly(false, true);

                    // A server without a CollationName property gets an empty default collation
                    // instead of keeping an earlier value.
                    if (AnalysisServerCore.ServerProperties.Contains("CollationName"))
                        DataSource.Info.DefaultCollation = AnalysisServerCore.ServerProperties["CollationName"]?.Value;
                    else
                        DataSource.Info.DefaultCollation = string.Empty;
                }
                else
                {
                    DataSource.ServerVersion = string.Empty;
                    DataSource.ServerEdition = string.Empty;
                }
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException bex)
            {
                throw new AnalysisConnectorException("ERROR_101", bex.Message4BI(), bex, "AnalysisDatabaseConnectorCore.ReadServerProperties");
            }
            catch (RenveRex.Utility.Exceptions.AnalysisConnectorException ac)
            {
                throw new AnalysisConnectorException("ERROR_101", ac.Message4BI(), ac, "AnalysisDatabaseConnectorCore.ReadServerProperties");
            }
            catch (Exception ex)
            {
                if (ex.AnalysisExceptionCancelByUser())
                    throw new AnalysisConnectorException("ERROR_162", ex.Message4BI(), ex, "AnalysisDatabaseConnectorCore.ReadServerProperties");

                throw new AnalysisConnectorException("ERROR_101", ex.Message4BI(), ex, "AnalysisDatabaseConnectorCore.ReadServerProperties");
            }
        }

        /// <summary>
        /// Cancels the running command and then the session. Any exception from either call,
        /// including one from a null server, is swallowed, so this never throws.
        /// </summary>
        public void CancelCurrentExecution()
        {
            try
            {
                AnalysisServerCore.CancelCommand();
                AnalysisServerCore.CancelSession();
            }
            catch (Exception){}
        }

        /// <summary>
        /// Dispose runs first, so the previous server is disconnected and disposed and the current
        /// database reference is cleared before the new server is stored.
        /// </summary>
        protected void SetAnalysisServer(Server server)
        {
            Dispose();
            AnalysisServerCore = server;
        }

        #endregion

        #region Database

        /// <summary> Create new database with database name from DataSource configuration </summary>
        public bool CreateDatabase()
        {
            if (DataSource == null || string.IsNullOrEmpty(DataSource.DatabaseName))
                return false;

            return CreateDatabase(DataSource.DatabaseName);
        }

        /// <summary> Create new database. </summary>
        /// <param name="databaseName">New database name</param>
        protected virtual bool CreateDatabase(string databaseName)
        {
            return false;
        }

        /// <summary>
        /// Drops by the name of the currently held database and returns false when no database is
        /// held.
        /// </summary>
        public bool DropDatabase()
        {
            if (AnalysisDatabaseCore != null)
                return DropDatabase(AnalysisDatabaseCore.Name);

            return false;
        }

        public virtual bool DropDatabase(string databasename)
        {
            return false;

        }

        /// <summary>
        /// Passing false skips the server check, so only a non-null database reference is tested.
        /// </summary>
        public bool IsConnectedToDatabase(bool checkServerConnected = true)
        {
            if (checkServerConnected && !IsConnectedToServer())
                return false;

            return AnalysisDatabaseCore != null;
        }

        public virtual bool DatabaseExists(string databasename = "")
        {
            return false;
        }

        public virtual bool ConnectToDatabase(string databaseName = "")
        {
            return false;
        }

        public virtual void PrepareForDeploy()
        {

        }

        /// <summary>
        /// Stores the reference only; Disconnect is what later disposes the database held here.
        /// </summary>
        protected void SetAnalysisDatabase(Microsoft.AnalysisServices.Core.Database db)
        {
            AnalysisDatabaseCore = db;
        }

        public virtual bool ProcessAll()
        {
            return false;
        }

        #endregion

        #region Util

        /// <summary>
        /// Called by the constructor and again by ConnectToServer whenever the server is null or
        /// its name differs from ServerInstanceName.
        /// </summary>
        protected virtual void Init()
        {

        }

        /// <summary>
        /// Same as Disconnect, so disposing can throw AnalysisConnectorException with ERROR_93 or
        /// ERROR_162.
        /// </summary>
        public void Dispose()
        {
            Disconnect();
        }

        /// <summary>
        /// The database is disposed before the server it belongs to. Both references end up null,
        /// and a second call does nothing but return true.
        /// </summary>
        public bool Disconnect()
        {
            try
            {
                if (AnalysisDatabaseCore != null)
                {
                    AnalysisDatabaseCore.Dispose();
                    AnalysisDatabaseCore = null;
                }

                if (AnalysisServerCore != null)
                {
                    // Disconnects only a live connection before Dispose. Like the database, the
                    // server reference is cleared afterwards.
                    if (AnalysisServerCore.Connected)
                        AnalysisServerCore.Disconnect();

                    AnalysisServerCore.Dispose();
                    AnalysisServerCore = null;
                }

                return true;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException re)
            {
                throw new AnalysisConnectorException("ERROR_93", re.Message4BI(), re, "AnalysisDatabaseConnectorCore.Disconnect");
            }
            catch (Exception ex)
            {

                if (ex.AnalysisExceptionCancelByUser())
                    throw new AnalysisConnectorException("ERROR_162", ex.Message4BI(), ex, "AnalysisDatabaseConnectorCore.Disconnect");

                throw new AnalysisConnectorException("ERROR_93", ex.Message, ex, "AnalysisDatabaseConnectorCore.Disconnect");
            }
        }


        #endregion

        #region DataSource

        /// <summary>
        /// Unlike the other virtual defaults, this returns true, so a subclass without a data
        /// source step reports success.
        /// </summary>
        public virtual bool CreateDataSource(DatabaseDataSource warehouseDataSource)
        {
            return true;
        }

        /// <summary>
        /// Compares the connection strings that both sides build with the true argument, ignoring
        /// case under the invariant culture. This needs a non-null DataSource and argument.
        /// </summary>
        public bool IsDataSourceEqual(AnalysisDatabaseDataSourceBase analysisDatabaseDataSource)
        {
            return DataSource.GetAnalysisConnectionString(true).Equals(analysisDatabaseDataSource.GetAnalysisConnectionString(true), StringComparison.InvariantCultureIgnoreCase);
        }

        #endregion

        /// <summary>
        /// The default reports that deployment is not possible; a subclass decides otherwise.
        /// </summary>
        public virtual bool CanDeployOnServer()
        {
            return false;
        }

        /// <summary>
        /// The default returns null, so callers must handle a missing info object.
        /// </summary>
        public virtual AnalysisDataBaseInfo GetAnalysisInfo()
        {
            return null;
        }

        /// <summary>
        /// The default ignores the source and reports failure.
        /// </summary>
        public virtual bool SetAnalysisInfo(AnalysisDataBaseInfo source)
        {
            return false;
        }
    }
}
