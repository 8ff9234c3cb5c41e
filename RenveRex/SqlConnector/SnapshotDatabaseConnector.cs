/*
 * Connects to a snapshot database and runs queries against it. Queries are rewritten so that the
 * marker TELTAREX points at the warehouse whose name is the snapshot name minus its "_SNAPSHOT"
 * suffix. It can switch the snapshot between read-only and read-write, create it, and cancel the
 * command in flight. The command currently running is held in the shared ConnectorCommand, which
 * is what CancelCurrentCommand acts on.
 */
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface;
using RenveRex.SqlConnector;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using Microsoft.Data.SqlClient;
using System;
using System.Text.RegularExpressions;

namespace RenveRex.SqlConnector
{
    public class SnapshotDatabaseConnector : RelationalConnector, ISnapshotDatabaseConnector
    {
        private String dwhName { get; set; }

        /// <summary>
        /// Drops the last nine characters, the length of "_SNAPSHOT", without checking what they
        /// are. For example, "Sales_SNAPSHOT" gives the warehouse name "Sales". When ds is null or
        /// its name is empty, dwhName stays unset.
        /// </summary>
        public SnapshotDatabaseConnector(DatabaseDataSource ds) : base(ds)
        {
            if (ds != null && ds.DatabaseName != string.Empty)
                dwhName = ds.DatabaseName.Remove(ds.DatabaseName.Length - "_SNAPSHOT".Length, "_SNAPSHOT".Length);
                
        }
        
        /// <summary>
        /// Cancels the command held in ConnectorCommand, if there is one. Any failure is rethrown
        /// as ERROR_162.
        /// </summary>
        public void CancelCurrentCommand()
        {
            try
            {
                if (ConnectorCommand != null)
                    ConnectorCommand.Cancel();
            }
            catch (Exception _ex)
            {
                throw new ConnectorException("ERROR_162", _ex.Message4BI(), _ex, "SnapshotDatabaseConnector.CancelCurrentCommand");
            }        
        }

        /// <summary>
        ///  set database readOnly propertt
        /// </summary>
        /// <param name="val"></param>
        /// <returns>true if no error occured</returns>
        public bool SetSnapshotReadOnly(bool val)
        {
            string _atabaseName = string.Empty;

            try
            {
                ExecutionCancalled = false;
                string databaseName = (DataSource.DatabaseName ?? string.Empty).Replace("]", "]]");

                // WITH ROLLBACK IMMEDIATE rolls back open transactions from other connections, so
                // the mode change does not wait for them.
                if (val) // READ_ONLY
                    _atabaseName = "ALTER DATABASE [" + databaseName + "] SET READ_ONLY WITH ROLLBACK IMMEDIATE";
                else //Editable
                    _atabaseName = "ALTER DATABASE [" + databaseName + "] SET READ_WRITE WITH ROLLBACK IMMEDIATE";

                // The command is stored in the shared property, so CancelCurrentCommand can reach
                // it while it runs. The using block disposes it afterwards.
                using (ConnectorCommand = CreateSqlCommand(_atabaseName))
                {
                   ConnectorCommand.ExecuteNonQuery();
                }
            }
            catch (SqlException _ex)
            {
                // A SqlException raised after a cancel request is reported as a cancellation.
                // ExecutionCancalled is set, the request flag is cleared, and ERROR_162 carries
                // the query text. Any other failure becomes ERROR_143.
                if (CancelCommand)
                {
                    ExecutionCancalled = true;
                    CancelCommand = false;
                    throw new ConnectorException("ERROR_162", "Query: "+ _atabaseName+ "\n" + _ex.Message4BI(), _ex, "SnapshotDatabaseConnector.SetSnapshotReadOnly");
                }
                else
                    throw new ConnectorException("ERROR_143", _ex.Message4BI(), _ex, "SnapshotDatabaseConnector.SetSnapshotReadOnly");

            }
            catch (System.InvalidOperationException _ex)
            {
                throw new ConnectorException("ERROR_143", _ex.Message4BI(), _ex, "SnapshotDatabaseConnector.SetSnapshotReadOnly");
            }
            catch (Exception _ex)
            {
                throw new ConnectorException("ERROR_143", _ex.Message, _ex, "SnapshotDatabaseConnector.SetSnapshotReadOnly");
            }           

            // Failures are thrown rather than returned, so reaching this line always yields true.
            return true;
        }

        /// <summary>
        /// create database snapshot
        /// </summary>
        /// <returns>true if no error occured</returns>
        public bool CreateDatabase()
        {          
            return CreateDatabase(DatabaseType.SnapshotDatabase);
        }



        #region override methods

        /// <summary>
        /// Every occurrence of TELTAREX in the query is replaced with the warehouse name taken from
        /// the snapshot name. The name is used as a regex replacement, so a '$' in it would be read
        /// as a group reference. Regex.Replace throws if dwhName is null, for example when it was
        /// never set.
        /// </summary>
        protected override string ExecuteDataQueryCheck(string query)
        {
            try
            {
                query = Regex.Replace(query, "TELTAREX", dwhName);
            }
            catch (Exception _ex)
            {

                throw new ConnectorException("ERROR_116", "Regex argument exception!\n" + _ex.Message4BI(), _ex, "SnapshotDatabaseConnector.ExecuteDataQueryCheck");
            }

            return query;           
        }

        /// <summary>
        /// Script queries get the same TELTAREX substitution as data queries.
        /// </summary>
        protected override string ExecuteScriptsQueryCheck(string query)
        {
            return ExecuteDataQueryCheck(query);
        }

        #endregion

    }
}
