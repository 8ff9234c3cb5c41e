/*
 * Smaller connector contract with SMO server and database objects, connect and open/close calls,
 * and two GetCommand overloads: query defaulting to empty, or explicit timeout.
 */
using System;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Smo;


namespace RenveRex.Model.Interface
{
    public interface IDatabaseConnectorBase : IDisposable
    {
        Server SqlServer { get; }
        Database SqlDatabase { get; }
        bool ConnectToServer();
        bool Connect();
        bool Disconnect();
        bool IsConnectionOpen();
        bool OpenConnection(bool includeDB = true, bool longConnTimeOut = false);
        void CloseConnection();
        SqlCommand GetCommand(string query = "");
        SqlCommand GetCommand(string query, int timeout);
    }
}
