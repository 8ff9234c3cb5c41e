/*
 * Main SQL Server connector contract, inherited here by the Dynamics, relational, snapshot and
 * warehouse connector interfaces. It pairs a Microsoft.Data.SqlClient connection and its commands
 * with SMO Server and Database objects. It also adds linked server creation, database listing and
 * dropping.
 */
using System;
using System.Collections.Generic;
using RenveRex.Utility.LoggerService;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Smo;

namespace RenveRex.Model.Interface
{
    public interface IDatabaseConnector : IDisposable
    {
        /// <summary>
        /// Beyond the three parameters of the IDatabaseConnectorTenat form, this takes the source
        /// database name, an Azure flag and an ILoggerService.
        /// </summary>
        bool CreateLinkedServer(string navSourceName, string dwhSourceName, DatabaseCredentials credidentials, 
            string DataSourceDatabseName, bool isDatasourceAzure, ILoggerService logger);

        DatabaseDataSource DataSource { get; }

        bool Disconnect();
        bool DropDatabase();
        List<string> CollationCollection { get; set; }

        /// <summary>
        /// Both flags have defaults: includeDB is true and longConnTimeOut is false.
        /// </summary>
        bool OpenConnection(bool includeDB = true, bool longConnTimeOut = false);

        bool IsConnectionOpen();
        void CloseConnection();
        List<string> GetServersDatabases();

        Server DynamicsServer { get; }
        Database DynamicsDatabase { get; }
        /// <summary>
        /// Unlike the SMO objects around it, the command has a setter as well as a getter.
        /// </summary>
        SqlCommand ConnectorCommand { get; set; }
        /// <summary>
        /// A command on the open connection with the ConnectionTimeout setting, as CreateSqlCommand.
        /// </summary>
        SqlCommand GetCommand(string query = "");
        /// <summary>
        /// A command on the open connection; timeout is in seconds.
        /// </summary>
        SqlCommand GetCommand(string query, int timeout);
        void ReadServerInfo(bool readServerMainInfo, bool readServerDetailInfo);
        bool Connect(bool includeDatabase = true);
        bool IsSqlInstanceExpress(int timeOut = 0);
        bool TryToConnect(DatabaseDataSource ds, bool includeDatabase = true);
        /// <summary>
        /// timeOut defaults to 0, as it does in IsSqlInstanceExpress.
        /// </summary>
        bool TestConnection(bool includeDatabase = true, int timeOut = 0);       
    }
}
