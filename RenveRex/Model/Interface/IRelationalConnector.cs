/*
 * Contract for running SQL against a relational database. It covers scalar and first-column
 * queries, scripts, stored procedures with SqlParameter arrays, schema creation, log shrinking and
 * command execution, with a settable cancellation flag.
 */
using System;
using RenveRex.Model.Interface.Providers;
using Microsoft.Data.SqlClient;
using System.Data;

namespace RenveRex.Model.Interface
{
    public interface IRelationalConnector : IDatabaseConnector, IDisposable
    {
        object ExecuteSqlQueryAndReturnFirstColumn(string sqlQuery);
        bool ExecutionCancalled { get; set; }
        /// <summary>
        /// isStandardProcudere defaults to true in both the plural and the singular script methods.
        /// </summary>
        bool ExecuteSqlScripts(string sqlQuery, bool isStandardProcudere = true);
        bool ExecuteSqlScript(string sqlQuery, bool isStandardProcudere = true);

        bool ExecuteStoredProcedure(string name);
        /// <summary>
        /// This overload takes no CommandType; the next one takes it explicitly.
        /// </summary>
        bool ExecuteProcedureWithParams(string query, params SqlParameter[] parameters);
        bool ExecuteProcedureWithParams(string query, CommandType type, params SqlParameter[] parameters);

        void CreateSchema(string schema);
        bool ShrinkLog();
        SqlCommand GetCommand(string query = "");

        object ExecuteScalar(string query);

        object ExecuteCommand(SqlCommand cmd);
        bool IsDataSourceEqual(DatabaseDataSource databaseDataSource);

    }
}
