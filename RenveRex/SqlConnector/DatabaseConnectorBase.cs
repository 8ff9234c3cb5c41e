/*
 * Holds one connector's state: a data source, an SMO server and database pair, and an ADO.NET
 * SqlConnection. Connecting and opening are left to derived classes, since the base versions only
 * return false. Disconnect drops the SMO database reference, and CloseConnection closes the
 * SqlConnection; both rewrap any failure as a ConnectorException with code ERROR_146. Commands are
 * built on whatever SqlConnection is currently set. Dispose calls Disconnect and then
 * CloseConnection.
 */
using RenveRex.Model.General.DataSource;
using RenveRex.Model.Interface;
using RenveRex.SqlConnector.Smo.Properties;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Data;
using System.Reflection;

namespace RenveRex.SqlConnector
{
    public class DatabaseConnectorBase : IDatabaseConnectorBase, IDisposable
    {
        public DataSourceBase DataSourceBase { get; }

        /// <summary>
        /// -1 marks the timeout as not set, so CreateSqlCommand leaves the provider's default
        /// command timeout in place.
        /// </summary>
        public int ConnectionTimeout { get; set; } = -1;

        public SqlConnection SqlConnection { get; set; }

        public Server SqlServer =>_sqlServer;
        public Microsoft.SqlServer.Management.Smo.Database SqlDatabase => _sqlDatabase;
        protected Server _sqlServer = null;
        protected Microsoft.SqlServer.Management.Smo.Database _sqlDatabase = null;

        public DatabaseConnectorBase() { }

        public DatabaseConnectorBase(DataSourceBase dataSource)
        {
            DataSourceBase = dataSource;
        }

        protected virtual void InitializeSqlServerObject()
        {
            // Derived initializers that call this replace the -1 default with the configured
            // value.
            ConnectionTimeout = SqlConnector.Smo.Properties.Settings.Default.ConnectionTimeout;
        }

        public virtual bool ConnectToServer() => false;

        public virtual bool Connect() => false;

        public bool Disconnect()
        {
            try
            {
                // The null-conditionals let this run safely before any server was connected. Only
                // the database reference is cleared, so _sqlServer stays set.
                _sqlServer?.ConnectionContext?.Disconnect();
                _sqlDatabase = null;
            }
            catch (RuntimeBinderException ex)
            {
                var exe = new ConnectorException("ERROR_146", ex.Message4BI(), ex)
                {
                    Source = $"{this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}"
                };
                throw exe;
            }
            catch (Exception ex)
            {
                var exe = new ConnectorException("ERROR_146", ex.Message4BI(), ex)
                {
                    Source = $"{this.GetType().Name}.{MethodBase.GetCurrentMethod().Name}"
                };
                throw exe;
            }
            // Reached only when no exception was thrown.
            return true;
        }

        /// <summary>
        /// Returns false when no SqlConnection has been assigned.
        /// </summary>
        public bool IsConnectionOpen() => SqlConnection?.State == ConnectionState.Open;

        public virtual bool OpenConnection(bool includeDB = true, bool longConnTimeOut = false) => false;

        public void CloseConnection()
        {
            try
            {
                SqlConnection?.Close();
            }
            catch (SqlException err)
            {
                var ex = new ConnectorException("ERROR_146", err.Message4BI(), err, "DatabaseConnectorBase.CloseConnection");
                throw ex;
            }
            catch (Exception err)
            {
                var ex = new ConnectorException("ERROR_146", err.Message, err, "DatabaseConnectorBase.CloseConnection");
                throw ex;
            }
        }

        public SqlCommand GetCommand(string query = "") => CreateSqlCommand(query);

        /// <summary>
        /// The timeout given here is applied as is and ignores ConnectionTimeout.
        /// </summary>
        public SqlCommand GetCommand(string query, int timeout) => new SqlCommand(query, SqlConnection) { CommandTimeout = timeout };

        public SqlCommand CreateSqlCommand(string query)
        {
            SqlCommand dbCommand = null;
            dbCommand = new SqlCommand(query, SqlConnection);
            // For example, a ConnectionTimeout of 30 sets CommandTimeout to 30, while -1 skips the
            // assignment.
            if (ConnectionTimeout >= 0) dbCommand.CommandTimeout = ConnectionTimeout;

            return dbCommand;
        }

        public void Dispose()
        {
            // If Disconnect throws, the exception propagates and CloseConnection is not reached.
            Disconnect();
            CloseConnection();
        }
    }
}
