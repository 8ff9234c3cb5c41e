/*
 * Extends IDatabaseConnectorTenat with System.Data.SqlClient commands, the database and server
 * names, size as a double, license key lookup and reading structure into RalreTo.
 */
using System;
using System.Data.SqlClient;

namespace RenveRex.Model.Interface.Connector
{
    public interface IDynamicsDatabaseConnectorTenat : IDatabaseConnectorTenat, IDisposable
    {
        SqlCommand CreateSqlCommand(string query);
        string DatabaseName { get; }
        double GetDatabaseSize();
        void ReadDynamicsStructure(RalreTo instance);
        string GetLicenseKey(string key);
        string ServerName { get; }        
    }

  
}
