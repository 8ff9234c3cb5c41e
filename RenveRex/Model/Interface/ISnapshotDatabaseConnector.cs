/*
 * Relational connector contract for a snapshot database: creating it, setting it read-only or not,
 * cancelling the current command, and keeping a settable command log.
 */
using Microsoft.Data.SqlClient;
using System;


namespace RenveRex.Model.Interface
{
    public interface ISnapshotDatabaseConnector : IRelationalConnector, IDatabaseConnector, IDisposable
    {
        bool CreateDatabase();
        bool SetSnapshotReadOnly(bool val);
        void CancelCurrentCommand();
        System.Collections.Generic.List<string> CurrentExecuteCommandLog { get; set; }
        SqlCommand GetCommand(string query = "");
        object ExecuteScalar(string query);
        object ExecuteCommand(SqlCommand cmd);
    }
}
