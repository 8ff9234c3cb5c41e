/*
 * Connection contract for a SQL Server database that exposes SMO Server and Database objects. It
 * also offers open/close and connect/disconnect pairs, server info reads, a database list and a
 * drop. It derives from IDisposable, so callers can release it with using.
 */
using System;
using Microsoft.SqlServer.Management.Smo;
using System.Collections.Generic;

namespace RenveRex.Model.Interface.Connector
{
    public interface IDatabaseConnectorTenat : IDisposable
    {
        bool CreateLinkedServer(string navSourceName, string dwhSourceName, DatabaseCredentials credidentials);

        DatabaseDataSource DataSource { get; }

        bool Disconnect();
        bool DropDatabase();
        List<string> CollationCollection { get; set; }

        /// <summary>
        /// includeDB defaults to true, like includeDatabase on Connect, TryToConnect and
        /// TestConnection.
        /// </summary>
        bool OpenConnection(bool includeDB = true);

        bool IsConnectionOpen();
        void CloseConnection();
        List<string> GetServersDatabases();

        Server DynamicsServer { get; }
        Database DynamicsDatabase { get; }

        void ReadServerInfo(bool readServerMainInfo, bool readServerDetailInfo);
        bool Connect(bool includeDatabase = true);
        /// <summary>
        /// timeOut defaults to 0.
        /// </summary>
        bool IsSqlInstanceExpress(int timeOut = 0);
        bool TryToConnect(DatabaseDataSource ds, bool includeDatabase = true);
        bool TestConnection(bool includeDatabase = true);       
    }
}
