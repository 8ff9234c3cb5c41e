/*
 * Performs the warehouse-side database work: bulk-copying metadata rows into the metadata schema,
 * setting up a linked server, an external data source and an external table, calling the setup
 * procedures that delete, load and index stage tables, and managing the database through SMO. Many
 * methods store their command in the shared ConnectorCommand, so CancelCurrentCommand can cancel
 * it and set CancelCommand, which the procedure wrappers test to tell a cancel from a failure.
 * DeleteStage, UpdateStage and IndexStage record times in the shared TimeStatistics, whose overall
 * totals IndexStage and AllStageIndexStats read back. CreateExternalDataSource must precede
 * CreateVirtualDataAreaListExtTable, which reuses the stored data source name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Model.Enums;
using RenveRex.Model.Nav;
using RenveRex.Module.Classes;
using RenveRex.Model;
using RenveRex.Data;
using Microsoft.SqlServer.Management.Smo.Agent;
using Microsoft.SqlServer.Management.Smo;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using RenveRex.SqlConnector.Database.AgentJob;
using RenveRex.Model.Interface;
using RenveRex.Model.General.PBI;
using RenveRex.Model.Modules.TablesColumns;
using Microsoft.Data.SqlClient;

namespace RenveRex.SqlConnector
{
    /// <summary>
    /// Beyond the base connector, its own state is the timing store, the production-database flag
    /// set by CheckDynamicsDatabaseTables, the summary string IndexStage writes and the external
    /// data source name remembered between the two external-object calls.
    /// </summary>
    public class DataWarehouseConnector : RelationalConnector, IDataWarehouseConnector
    {
        /// <summary>
        /// Created once in the constructor and never reset here, so per-table and overall measures
        /// keep accumulating for as long as this connector instance lives; a caller can swap in
        /// another store through the setter.
        /// </summary>
        public Utility.TimeStatistics.TimeStatistics TimeStatistics { get; set; }
        /// <summary>
        /// Three-state flag: null until CheckDynamicsDatabaseTables runs, null again when no server
        /// or database object is present or the instance type is neither Nav nor Ax, otherwise true
        /// or false depending on whether the expected system tables were found.
        /// </summary>
        public bool? IsProductionDatabase { get; set; }
        /// <summary>
        /// Written only after a successful IndexStage: the overall delete, load and index stage
        /// totals joined by "; ".
        /// </summary>
        public string CurrentStageIndexStats { get; set; }

        /// <summary>
        /// Starts with an unknown production flag, no pending cancellation and an empty timing
        /// store, so nothing from an earlier connector carries over.
        /// </summary>
        public DataWarehouseConnector(DatabaseDataSource ds)
            : base(ds)
        {
            IsProductionDatabase = null;
            CancelCommand = false;
            TimeStatistics = new Utility.TimeStatistics.TimeStatistics();
        }

        public bool CreateDatabase()
        {
            // Delegates to the base overload with the warehouse database type.
            return CreateDatabase(DatabaseType.DataWarehouseDatabase);
        }

        public bool UpdateMetaDataTablesColumnsFieldSize()
        {
            try
            {
                // The script comes from DatabaseSqlScripts and runs as one non-query; a true
                // return means only that it ran without error, and any failure becomes
                // BI4Exception ERROR_279 carrying the inner exception of the failure.
                var query = DatabaseSqlScripts.queryUpdateMetaDataTablesColumnsFieldSize();

                using (var cmd = CreateSqlCommand(query))
                {
                    cmd.ExecuteNonQuery();
                }
            }
            catch(Exception ex)
            {
                throw new BI4Exception("ERROR_279", ex.Message4BI(), ex.InnerException, "DataWarehouseConnector.UpdateMetaDataTablesColumnsFieldSize");
            }
            return true;
        }

        public bool CreateStandardDSTablesColums()
        {
            try
            {
                var query = DatabaseSqlScripts.queryCreateStandardDSTablesColumns();

                using (var cmd = CreateSqlCommand(query))
                {
                    // ExecuteNonQuery returns -1 when the batch reports no affected rows, as for
                    // DDL statements or under SET NOCOUNT ON; if the script reports any row count,
                    // including 0, the method returns false instead of true.
                    if (cmd.ExecuteNonQuery() == -1) return true;
                    else return false;
                }
            }
            catch(Exception ex)
            {
                throw new BI4Exception("ERROR_278", ex.Message4BI(), ex.InnerException, "DataWarehouseConnector.CreateStandardDSTablesColums");
            }
        }

        /// <summary>
        /// Returns the TABLE_SCHEMA value of every row the generated query yields, in the order the
        /// server returns them; repeated schemas are kept as they come. The reading command is held
        /// in ConnectorCommand so CancelCurrentCommand can stop it.
        /// </summary>
        public List<string> GetSchemasDWH(string TableType)
        {
            int rowCounter = 1;
            List<string> schemaList = new List<string>();
            try
            {
                string qry = DatabaseSqlScripts.QueryGetSchemasDWH(TableType);
                using(CreateSqlCommand(qry))
                {
                    using (ConnectorCommand = CreateSqlCommand(qry))
                    {
                        using (var reader = ConnectorCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                schemaList.Add(reader["TABLE_SCHEMA"].ToString());
                                rowCounter++;
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                throw new BI4Exception("ERROR_1200", ex.Message4BI(), ex.InnerException, "DataWarehouseConnector.GetSchemasDWH");
            }

            return schemaList;

        }

        public List<string> GetSchemaTableDWH(string filter, string TableType)
        {
            int rowCounter = 1;
            List<string> schemaList = new List<string>();
            try
            {
                // A null or empty filter uses the query for the given table type; any other filter
                // switches to the filtered query, which is built from the filter alone, so
                // TableType then has no effect.
                string qry = string.IsNullOrEmpty(filter) ? DatabaseSqlScripts.QueryGetSchemaTableDWH(TableType) : DatabaseSqlScripts.QueryGetSchemaTableDWHFiltered(filter);
                using (CreateSqlCommand(qry))
                {
                    using (ConnectorCommand = CreateSqlCommand(qry))
                    {
                        using (var reader = ConnectorCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Each row becomes one "schema;table" string, e.g. schema dim and
                                // table Customer give "dim;Customer"; callers split on the
                                // semicolon to get the two parts back.
                                schemaList.Add(reader["TABLE_SCHEMA"].ToString() + ";" + reader["TABLE_NAME"].ToString());
                                rowCounter++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1200", ex.Message4BI(), ex.InnerException, "DataWarehouseConnector.GetSchemaTableDWH");
            }

            return schemaList;

        }

        public bool InsertPbiDatamartMetaTablesToDb(List<PbiDatamartMetaTable> pbiDatamartMetaTables)
        {
            PropertyInfo[] props = null;
            object[] myList = null;

            try
            {
                // An empty list leaves props null, so nothing is written and the method still
                // returns true. Column names and types come from the properties of the first item
                // as reflection lists them, while values below are placed at fixed indices 0 to 7.
                props = (pbiDatamartMetaTables.FirstOrDefault())?.GetType()?.GetProperties();
                if (props != null)
                {
                    var dt = new DataTable();
                    // One typed DataColumn per public property; a value whose runtime type cannot
                    // be converted to its column's type makes Rows.Add fail, which is reported as
                    // ERROR_1002.
                    for (int i = 0; i < props.Length; i++) dt.Columns.Add(new DataColumn(props[i].Name, props[i].PropertyType));

                    for (int i = 0; i < pbiDatamartMetaTables.Count; i++)
                    {
                        // A fresh array per item; after a failure the array of the last row built
                        // is still here, so the catch can print its values.
                        myList = new object[props.Length];
                        myList[0] = pbiDatamartMetaTables[i].Profile;
                        myList[1] = pbiDatamartMetaTables[i].DatamartID;
                        myList[2] = pbiDatamartMetaTables[i].DatamartName;
                        myList[3] = pbiDatamartMetaTables[i].Schema;
                        myList[4] = pbiDatamartMetaTables[i].TableName;
                        myList[5] = pbiDatamartMetaTables[i].FieldName;
                        myList[6] = pbiDatamartMetaTables[i].FieldType;
                        myList[7] = pbiDatamartMetaTables[i].FieldLen;
                        DataRow row = dt.NewRow();
                        row.ItemArray = myList;
                        dt.Rows.Add(row);
                    }


                    // The empty-text command is never executed; it is created only to get a
                    // connection for SqlBulkCopy.
                    using (var cmd = CreateSqlCommand(String.Empty))
                    {
                        using (SqlBulkCopy bulkCopy = new SqlBulkCopy(cmd.Connection))
                        {
                            // With no column mappings SqlBulkCopy maps by position, so the
                            // property order of the first item, the index order above and the
                            // column order of PowerBIDatamartTables must all line up.
                            bulkCopy.DestinationTableName = $"[metadata].[PowerBIDatamartTables]";
                            bulkCopy.WriteToServer(dt);
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                // Joins the values of the last row built, with nulls shown as NULL, into the error
                // message so the failing record can be found.
                var sb = string.Empty;
                if (myList != null)
                {
                    foreach (var item in myList)
                    {
                        sb += item == null ? "NULL, " : item.ToString() + " ,";
                    }
                }
                throw new BI4Exception("ERROR_1002", (ex.Message + Environment.NewLine + sb + Environment.NewLine), ex.InnerException, "DataWarehouseConnector.BI4MetaDataInsertToTargetDBEnumsLargeData");
            }
            return true;
        }

        public bool CreateLinkedServerToSynapse(string rowset_provider_name, string datasource, string authenticationUser, string authenticationPassword,
            string sqlServerUser, string sqlServerServiceAccountName, bool isSynapseANDSql)
        {
            // All names and credentials are passed as parameters. The linked server itself is
            // added only when no server of that name exists, but the two server options and the
            // login mappings run on every call, so repeating the call re-applies the remote user
            // and password.
            using (SqlCommand command = CreateSqlCommand(
                "IF NOT EXISTS (SELECT 1 FROM sys.servers WHERE [name] = @Name) " +
                "EXEC master.dbo.sp_addlinkedserver @server = @Name, @srvproduct = N'', @provider = N'MSOLEDBSQL', @datasrc = @DataSource, @provstr = @ProviderString; " +
                "EXEC master.dbo.sp_serveroption @server = @Name, @optname = N'rpc out', @optvalue = N'true'; " +
                "EXEC master.dbo.sp_serveroption @server = @Name, @optname = N'remote proc transaction promotion', @optvalue = N'false'; " +
                "EXEC master.dbo.sp_addlinkedsrvlogin @rmtsrvname = @Name, @useself = N'False', @locallogin = NULL, @rmtuser = @User, @rmtpassword = @Password; " +
                "IF ISNULL(@SqlUser, N'') <> N'' EXEC master.dbo.sp_addlinkedsrvlogin @rmtsrvname = @Name, @useself = N'False', @locallogin = @SqlUser, @rmtuser = @User, @rmtpassword = @Password; " +
                "IF ISNULL(@AgentAccount, N'') <> N'' EXEC master.dbo.sp_addlinkedsrvlogin @rmtsrvname = @Name, @useself = N'False', @locallogin = @AgentAccount, @rmtuser = @User, @rmtpassword = @Password;"))
            {
                command.Parameters.AddWithValue("@Name", rowset_provider_name);
                command.Parameters.AddWithValue("@DataSource", datasource);
                // With isSynapseANDSql the provider string requests ActiveDirectoryPassword
                // authentication for the remote login; otherwise NULL is passed and no provider
                // string is set.
                command.Parameters.AddWithValue("@ProviderString", isSynapseANDSql ? "Authentication=ActiveDirectoryPassword" : (object)DBNull.Value);
                command.Parameters.AddWithValue("@User", authenticationUser);
                command.Parameters.AddWithValue("@Password", authenticationPassword);
                // A null or empty SQL login skips its extra mapping, because the batch tests
                // ISNULL(@SqlUser, N'') <> N''; the agent account below is handled the same way.
                // Each login given is mapped to the same remote user and password as the default
                // mapping for every other local login (@locallogin NULL).
                command.Parameters.AddWithValue("@SqlUser", (object)sqlServerUser ?? DBNull.Value);
                command.Parameters.AddWithValue("@AgentAccount", (object)sqlServerServiceAccountName ?? DBNull.Value);
                command.ExecuteNonQuery();
            }
            // The only return value is true; a failing batch surfaces as the exception from
            // ExecuteNonQuery, never as false.
            return true;
        }

        /// <summary>
        /// The data source the last CreateExternalDataSource made, read by
        /// CreateVirtualDataAreaListExtTable.
        /// </summary>
        private string externalDataSourceName;

        public void CreateExternalDataSource(Model.Dynamics.AX.AXDataSource ds)
        {
            // The database name is stored before the batch runs, so it is recorded even when the
            // batch fails; it doubles as the name of the credential and of the external data
            // source.
            externalDataSourceName = ds.AxDatabaseDataSource.DatabaseName;
            // Makes sure a database master key exists, then creates or alters a database scoped
            // credential, then creates an RDBMS external data source only if none has that name.
            // The credential is therefore refreshed on each call, while an existing data source
            // keeps its original location.
            using (SqlCommand command = CreateSqlCommand(
                "IF NOT EXISTS (SELECT 1 FROM sys.symmetric_keys WHERE [name] = N'##MS_DatabaseMasterKey##') CREATE MASTER KEY; " +
                "DECLARE @sql nvarchar(max) = CASE WHEN EXISTS (SELECT 1 FROM sys.database_scoped_credentials WHERE [name] = @Name) THEN N'ALTER' ELSE N'CREATE' END + " +
                "N' DATABASE SCOPED CREDENTIAL ' + QUOTENAME(@Name) + N' WITH IDENTITY = N''' + REPLACE(@User, N'''', N'''''') + N''', SECRET = N''' + REPLACE(@Password, N'''', N'''''') + N''';'; " +
                "EXEC (@sql); " +
                "IF NOT EXISTS (SELECT 1 FROM sys.external_data_sources WHERE [name] = @Name) " +
                "BEGIN SET @sql = N'CREATE EXTERNAL DATA SOURCE ' + QUOTENAME(@Name) + N' WITH (TYPE = RDBMS, LOCATION = N''' + REPLACE(@Server, N'''', N'''''') + " +
                "N''', DATABASE_NAME = N''' + REPLACE(@Name, N'''', N'''''') + N''', CREDENTIAL = ' + QUOTENAME(@Name) + N');'; EXEC (@sql); END"))
            {
                command.Parameters.AddWithValue("@Name", externalDataSourceName);
                command.Parameters.AddWithValue("@Server", ds.AxDatabaseDataSource.ServerInstanceName);
                command.Parameters.AddWithValue("@User", ds.AxDatabaseDataSource.Credentials.UserName);
                command.Parameters.AddWithValue("@Password", ds.AxDatabaseDataSource.Credentials.Password);
                command.ExecuteNonQuery();
            }
        }

        public void CreateVirtualDataAreaListExtTable()
        {
            // Drops and recreates the external table on every call, so it always points at the
            // data source last recorded by CreateExternalDataSource; that method must have run on
            // this same instance first.
            using (SqlCommand command = CreateSqlCommand(
                "IF OBJECT_ID(N'[dbo].[VIRTUALDATAAREALIST]') IS NOT NULL DROP EXTERNAL TABLE [dbo].[VIRTUALDATAAREALIST]; " +
                "DECLARE @sql nvarchar(max) = N'CREATE EXTERNAL TABLE [dbo].[VIRTUALDATAAREALIST] ([ID] nvarchar(4) NOT NULL, [VIRTUALDATAAREA] nvarchar(4) NOT NULL) " +
                "WITH (DATA_SOURCE = ' + QUOTENAME(@DataSource) + N', SCHEMA_NAME = N''dbo'', OBJECT_NAME = N''VIRTUALDATAAREALIST'');'; " +
                "EXEC (@sql);"))
            {
                command.Parameters.AddWithValue("@DataSource", externalDataSourceName);
                command.ExecuteNonQuery();
            }
        }

        public bool InsertExternalDataSourceMetaTablesToDb(List<Model.General.External.ExternalDataSourceMetaTable> externalDataSourceMetaTables)
        {
            // Each entity becomes one row of thirteen values whose order matches the thirteen
            // column names one to one; BulkInsert then maps them by name.
            return BulkInsert("[metadata].[ExternalDataSourceTables]",
                new[] { "ExternalDataSourceID", "FriendlyName", "ServerType", "Server", "Database", "Schema", "TableSchema", "TableName", "FieldName", "FieldType", "FieldLen", "NumericPrecision", "NumericScale" },
                externalDataSourceMetaTables.Select(t => new object[] { t.ExternalDataSourceID, t.FriendlyName, t.ServerType, t.Server, t.Database, t.Schema, t.TableSchema, t.TableName, t.FieldName, t.FieldType, t.FieldLen, t.NumericPrecision, t.NumericScale }));
        }

        public bool BI4MetaDataInsertToTargetDBTablesLargeData(RalreTo instance, List<Model.Dynamics.AX.BI4MetaDataTable> tables, string dsId, string companyID,
            Utility.LoggerService.ILoggerService logger, int firstRecID, bool replaceDataSource)
        {
            // With replaceDataSource the rows already stored for dsId are deleted first, so a
            // reload replaces that data source's rows; without it the new rows are appended to
            // what is there.
            if (replaceDataSource)
                using (SqlCommand command = CreateSqlCommand("DELETE FROM [metadata].[AXTables] WHERE [DataSourceID] = @DataSourceID"))
                {
                    command.Parameters.AddWithValue("@DataSourceID", dsId);
                    command.ExecuteNonQuery();
                }
            int recID = firstRecID;
            // recID is incremented inside the Select lambda, which runs lazily while BulkInsert
            // enumerates the rows, so numbering follows list order, e.g. firstRecID 101 and three
            // tables give 101, 102 and 103.
            return BulkInsert("[metadata].[AXTables]",
                new[] { "RecID", "Profile", "Table", "TableName", "Field", "FieldName", "FieldType", "FieldLen", "DataTypeName", "FieldisDescription", "EnumID", "RelationTable", "RelationTableName",
                    "RelationField", "RelationFieldName", "Language", "Translation", "KeyNo", "KeyFieldSequenceNo", "IsIndIncCol", "IsClusteredIndex", "ConditionType", "ConditionValue", "CompanyID", "DataSourceID" },
                tables.Select(t => new object[] { recID++, t.Profile, t.Table, t.TableName, t.Field, t.FieldName, t.FieldType, t.FieldLen, t.DataTypeName, t.FieldIsDescription, t.EnumId, t.RelationTable, t.RelationTableName,
                    t.RelationField, t.RelationFieldName, t.Language, t.Translation, t.KeyNo, t.KeyFieldSequenceNo, t.IsIndIncCol, t.IsClusteredIndex, t.ConditionType, t.ConditionValue, companyID, dsId }));
        }

        public bool BI4MetaDataInsertToTargetDBEnumsLargeData(List<Model.Dynamics.AX.BI4MetaDataEnum> enums, string dsId, string companyID)
        {
            // TRUNCATE empties the whole AXEnums table regardless of data source, so each call
            // replaces all enum rows; RecIDs then restart at 1 and are numbered in list order as
            // the rows are enumerated.
            using (SqlCommand command = CreateSqlCommand("TRUNCATE TABLE [metadata].[AXEnums]"))
                command.ExecuteNonQuery();
            int recID = 1;
            return BulkInsert("[metadata].[AXEnums]", new[] { "RecID", "Profile", "EnumId", "EnumName", "OptionInteger", "OptionText", "Language", "Translation" },
                enums.Select(e => new object[] { recID++, e.Profile, e.EnumId, e.EnumName, e.OptionInteger, e.OptionText, e.Language, e.Translation }));
        }

        /// <summary>
        /// Bulk-copies the rows (values in the order of the columns) into a warehouse table.
        /// </summary>
        private bool BulkInsert(string tableName, string[] columns, IEnumerable<object[]> rows)
        {
            // Columns are added without a type, so DataTable holds them as strings and SQL Server
            // converts each value to the target column type during the copy.
            var dt = new DataTable();
            foreach (string column in columns)
                dt.Columns.Add(column);
            // Each array must give one value per column in the same order; an array longer than
            // the column list makes Rows.Add throw, a shorter one leaves the remaining columns
            // empty.
            foreach (object[] row in rows)
                dt.Rows.Add(row);
            using (var cmd = CreateSqlCommand(String.Empty))
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(cmd.Connection))
            {
                bulkCopy.DestinationTableName = tableName;
                // Name-to-name mappings make the copy independent of the target table's column
                // order, unlike the other bulk inserts in this class, which copy by position.
                foreach (string column in columns)
                    bulkCopy.ColumnMappings.Add(column, column);
                bulkCopy.WriteToServer(dt);
            }
            // Returns true whenever the copy finishes; failures reach the caller as exceptions
            // from the bulk copy.
            return true;
        }

        /// <summary>
        /// Create standard dimensions and facts tables from Stage database using sql stored procedure "[setup].[CreateStage]"
        /// </summary>
        /// <param name="tableIDs">List of table ids to create stage database tables for</param>
        /// <returns>TRUE when the procedure was executed.</returns>
        public bool CreateStages(string tableIDs)
        {
            try
            {
                using (ConnectorCommand = CreateSqlCommand("setup.CreateStage"))
                {
                    // An empty string leaves @TableList out, so the procedure runs without that
                    // argument; any other value, including null, is added as given.
                    if (tableIDs != "") ConnectorCommand.Parameters.AddWithValue("@TableList", tableIDs);
                    ConnectorCommand.CommandType = CommandType.StoredProcedure;
                    // When IsConnectionOpened reports false the procedure is skipped and the
                    // method still returns true.
                    if (IsConnectionOpened())
                    {
                        ConnectorCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (SqlException sqlex)
            {
                // A SqlException while CancelCommand is set is taken as the result of
                // CancelCurrentCommand: the flag is cleared so the next call starts clean, and
                // ERROR_162 is raised instead of ERROR_112.
                if (CancelCommand)
                {
                    CancelCommand = false;
                    throw new ConnectorException("ERROR_162", sqlex.Message4BI(), sqlex, "DataWarehouseConnector.CreateStages");
                }
                throw new ConnectorException("ERROR_112", sqlex.Message4BI(), sqlex, "DataWarehouseConnector.CreateStages");
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_112", ex.Message4BI(), ex, "DataWarehouseConnector.CreateStages");
            }
            return true;
        }

        /// <summary>
        /// Reset LastTimeStamp and MaxSystemModifiedAt in DataSourceTable
        /// </summary>
        /// <param name="tableNameStage"></param>
        /// <returns>TRUE when the table was updated.</returns>
        public bool UpdateLasTimeStamp(string tableNameStage)
        {
            try
            {
                // A null stage name becomes an empty string, which matches only rows stored with
                // an empty stage name; the method returns true whether or not any row matched.
                // Only SqlException is wrapped, other exceptions pass through unchanged.
                ConnectorCommand = CreateSqlCommand("UPDATE [setup].[DataSourceTable] SET LastTimeStamp = NULL, MaxSystemModifiedAt = NULL WHERE TableNameStage = @TableNameStage");
                ConnectorCommand.Parameters.AddWithValue("@TableNameStage", tableNameStage ?? string.Empty);
                ConnectorCommand.ExecuteNonQuery();
                return true;
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_117", sqlex.Message4BI(), sqlex, "RelationalConnector.UpdateLasTimeStamp");
            }
        }

        /// <summary>
        /// Call SQL sp "[setup].[DeleteStage]"
        /// </summary>
        /// <returns> True - when procedure succesifull executed.</returns>
        public bool DeleteStage(string tableID, MergedTable table)
        {
            try
            {
                // The measure starts before the command is built, so parameter derivation is
                // included in the recorded time.
                TimeStatistics.StartMeasure();

                ConnectorCommand = CreateSqlCommand("setup.DeleteStage");
                ConnectorCommand.CommandType = CommandType.StoredProcedure;
                // DeriveParameters asks the server for the procedure's parameter list, which is
                // what makes @TableList and @Output addressable by name; it needs the command's
                // connection to be open.
                SqlCommandBuilder.DeriveParameters(ConnectorCommand);
                // The table id is sent quoted, e.g. 42 is sent as '42', the same quoted form the
                // load, index and drop-index wrappers send; a procedure without @TableList makes
                // this indexer throw, ending in ERROR_216.
                ConnectorCommand.Parameters["@TableList"].Value = "'" + tableID + "'";

                // A cancel requested before execution stops here without running the procedure,
                // and the flag is cleared first so later calls are not cancelled too. The generic
                // catch below rethrows this exception unchanged.
                if (CancelCommand)
                {
                    CancelCommand = false;
                    throw new SqlProcedureCancalledException("ERROR_162", "", null, "DataWarehouseConnector.DeleteStage");
                }

                ConnectorCommand.ExecuteNonQuery();

                // @Output exists only if the procedure declares it; its text is split into lines
                // and kept in CurrentDeleteStageStats.
                if (ConnectorCommand.Parameters.Contains("@Output"))
                {
                    var spOutput = ConnectorCommand.Parameters["@Output"];
                    WriteDeleteStageOutputToLog(spOutput);
                }

                // StopMeasure is called under two names, one per table and one overall; the
                // overall "delete stage" name is what IndexStage and AllStageIndexStats read back.
                TimeStatistics.StopMeasure("delete stage[" + tableID + " - " + table.TableNameStage + "]", true);
                TimeStatistics.StopMeasure("delete stage", true);
                return true;
            }
            catch (SqlException sqlex)
            {
                // While CancelCommand is set, an error whose message is exactly "Operation
                // cancelled by user." sets ExecutionCancalled and is raised as
                // SqlProcedureCancalledException; any other error in that state becomes a
                // ConnectorException ERROR_162. Either way the flag is cleared. Without a pending
                // cancel the error becomes ERROR_117.
                if (CancelCommand)
                {
                    foreach (SqlError error in sqlex.Errors)
                    {
                        if (error.Message.Equals("Operation cancelled by user."))
                        {
                            ExecutionCancalled = true;
                            CancelCommand = false;
                            throw new SqlProcedureCancalledException("ERROR_162", "", sqlex, "RelationalConnector.DeleteStage");
                        }
                    }

                    CancelCommand = false;
                    throw new ConnectorException("ERROR_162", "" ,sqlex, "RelationalConnector.DeleteStage");
                }
                throw new ConnectorException("ERROR_117", sqlex.Message4BI(), sqlex, "RelationalConnector.DeleteStage");
            }
            catch (Exception ex)
            {
                // Lets the cancellation raised by the early check keep its type, so callers can
                // tell a cancel from an ERROR_216 failure.
                if(ex is SqlProcedureCancalledException) throw;
                throw new ConnectorException("ERROR_216", "Table ID: " + tableID
                    + "\n" + ex.Message4BI(), ex, "DataWarehouseConnector.DeleteStage");
            }
        }

        /// <summary>
        /// Call SQL sp "[setup].[UpdateStatisticsSetupTables]"
        /// </summary>
        /// <returns>TRUE when the procedure was executed.</returns>
        public bool UpdateStatisticsSetupTables()
        {
            try
            {
                ClearSPOutput();
                TimeStatistics.StartMeasure();
                ConnectorCommand = CreateSqlCommand("setup.UpdateStatisticsSetupTables");
                ConnectorCommand.CommandType = CommandType.StoredProcedure;
                // Parameters are derived but none is set, and no output is read; unlike the stage
                // calls, the time is recorded under a single overall name.
                SqlCommandBuilder.DeriveParameters(ConnectorCommand);

                if (CancelCommand)
                {
                    CancelCommand = false;
                    throw new SqlProcedureCancalledException("ERROR_162", "", null, "DataWarehouseConnector.UpdateStatisticsSetupTables");
                }

                ConnectorCommand.ExecuteNonQuery();

                TimeStatistics.StopMeasure("update statistics setup tables", true);
                return true;
            }
            catch (SqlException sqlex)
            {
                // Same cancellation test as DeleteStage; without a pending cancel the SqlException
                // is rethrown unwrapped, so it does not reach the ERROR_217 wrapper below.
                if (CancelCommand)
                {
                    foreach (SqlError error in sqlex.Errors)
                    {
                        if (error.Message.Equals("Operation cancelled by user."))
                        {
                            ExecutionCancalled = true;
                            CancelCommand = false;
                            throw new SqlProcedureCancalledException("ERROR_162", sqlex.Message4BI(), sqlex, "DataWarehouseConnector.UpdateStatisticsSetupTables");
                        }
                    }

                    CancelCommand = false;
                    throw new ConnectorException("ERROR_162", sqlex.Message4BI(), sqlex, "DataWarehouseConnector.UpdateStatisticsSetupTables");
                }
                throw sqlex;
            }
            catch (Exception ex)
            {
                if(ex is SqlProcedureCancalledException) throw;
                throw new ConnectorException("ERROR_217", ex.Message4BI(), ex, "DataWarehouseConnector.UpdateStatisticsSetupTables");
            }
        }

        /// <summary>
        /// Call SQL sp "[setup].[UpdateDatabase]"
        /// </summary>
        /// <returns>Returning boolean value. TRUE - Procedure succesifull executed. FALSE - error occured!</returns>
        public bool UpdateSetupDatabase(bool isCloud)
        {
            try
            {
                ClearSPOutput();
                TimeStatistics.StartMeasure();
                // On-premises databases run setup.UpdateDatabase; cloud databases instead run a
                // short batch that logs a StartProcessing entry through setup.LogExecution, with
                // the current server time as both timestamps.
                if (!isCloud)
                {
                    ConnectorCommand = CreateSqlCommand("setup.UpdateDatabase");
                    ConnectorCommand.CommandType = CommandType.StoredProcedure;
                    SqlCommandBuilder.DeriveParameters(ConnectorCommand);
                }
                else
                {
                    ConnectorCommand = CreateSqlCommand(@"DECLARE @ExecutionTime datetime = GETDATE()
	  EXEC setup.LogExecution 'StartProcessing', 'StartProcessing', @ExecutionTime, @ExecutionTime, 0");
                }

                // A cancel requested before execution stops here without running anything, and the
                // flag is cleared.
                if (CancelCommand)
                {
                    CancelCommand = false;
                    throw new SqlProcedureCancalledException("ERROR_162", "", null, "DataWarehouseConnector.UpdateSetupDatabase");
                }

                ConnectorCommand.ExecuteNonQuery();

                TimeStatistics.StopMeasure("update statistics setup database", true);
                return true;
            }
            catch (SqlException sqlex)
            {
                // Same cancellation test as DeleteStage, raised as cancellation exceptions with
                // the server message attached.
                if (CancelCommand)
                {
                    foreach (SqlError error in sqlex.Errors)
                    {
                        if (error.Message.Equals("Operation cancelled by user."))
                        {
                            ExecutionCancalled = true;
                            CancelCommand = false;
                            throw new SqlProcedureCancalledException("ERROR_162", sqlex.Message4BI(), sqlex, "DataWarehouseConnector.UpdateSetupDatabase");
                        }
                    }

                    CancelCommand = false;
                    throw new ConnectorException("ERROR_162", sqlex.Message4BI(), sqlex, "DataWarehouseConnector.UpdateSetupDatabase");
                }
                // Any other SQL error is reported as false rather than thrown, so callers must
                // check the return value; the measure started above is not stopped on this path.
                return false;
            }
            catch (Exception ex)
            {
                // Non-SQL failures also return false, except the cancellation raised by the early
                // check, which is rethrown.
                if(ex is SqlProcedureCancalledException) throw;
                return false;
            }
        }

        /// <summary>
        /// Call SQL sp "[setup].[IndexStage]"
        /// </summary>
        /// <param name="tableNameStage">Stage table to rebuild the index on</param>
        /// <returns>TRUE when the index rebuild was executed.</returns>
        public bool IndexStage(string tableNameStage, MergedTable table)
        {
            try
            {
                ClearSPOutput();
                TimeStatistics.StartMeasure();
                ConnectorCommand = CreateSqlCommand("setup.IndexStage");
                ConnectorCommand.CommandType = CommandType.StoredProcedure;
                SqlCommandBuilder.DeriveParameters(ConnectorCommand);

                if (CancelCommand)
                {
                    CancelCommand = false;
                    throw new SqlProcedureCancalledException("ERROR_162", "", null, "DataWarehouseConnector.IndexStage");
                }
                // Derived output parameters are input/output, so @Output is given an empty string
                // as its starting value before the call.
                if (ConnectorCommand.Parameters.Contains("@Output"))
                {
                    var p = ConnectorCommand.Parameters["@Output"];
                    p.Value = "";
                }

                // @TableList is set only if the procedure declares it, whereas DeleteStage and
                // UpdateStage index it directly and fail when it is absent.
                if (ConnectorCommand.Parameters.Contains("@TableList"))
                {
                    ConnectorCommand.Parameters["@TableList"].Value = "'" + tableNameStage + "'";
                }

                ConnectorCommand.ExecuteNonQuery();

                if (ConnectorCommand.Parameters.Contains("@Output"))
                {
                    var spOutput = ConnectorCommand.Parameters["@Output"];
                    // The output text is split into lines and kept in CurrentRebuildIndexStats.
                    WriteSPIndexOutputToLog(spOutput);
                }

                TimeStatistics.StopMeasure("index stage[" + tableNameStage + "]", true);
                TimeStatistics.StopMeasure("index stage", true);

                // Built after the index measure stops, so the current table's index time is
                // already in the total; with totals A, B and C for delete, load and index the
                // result is "A; B; C".
                CurrentStageIndexStats = String.Empty;
                CurrentStageIndexStats = TimeStatistics.GetSingleOverallTimeElapsed("delete stage", true, "{0}") + "; ";
                CurrentStageIndexStats = CurrentStageIndexStats + TimeStatistics.GetSingleOverallTimeElapsed("load stage", true, "{0}") + "; ";
                CurrentStageIndexStats += TimeStatistics.GetSingleOverallTimeElapsed("index stage", true, "{0}");

                return true;
            }
            catch (SqlException sqlex)
            {
                // Same cancellation test as DeleteStage; the stage table name is added to every
                // message so the failing table can be identified.
                if (CancelCommand)
                {
                    foreach (SqlError error in sqlex.Errors)
                    {
                        if (error.Message.Equals("Operation cancelled by user."))
                        {
                            ExecutionCancalled = true;
                            CancelCommand = false;
                            throw new SqlProcedureCancalledException("ERROR_162", "Table ID: " + tableNameStage
                                + "\n" + sqlex.Message4BI(), sqlex, "DataWarehouseConnector.IndexStage");
                        }
                    }

                    CancelCommand = false;
                    throw new ConnectorException("ERROR_162", "Table ID: " + tableNameStage
                        + "\n" + sqlex.Message4BI(), sqlex, "DataWarehouseConnector.IndexStage");
                }
                // Non-cancel SQL errors use ERROR_113, the same code UpdateStage uses.
                throw new ConnectorException("ERROR_113", "Table ID: " + tableNameStage
                        + "\n" + sqlex.Message4BI(), sqlex, "DataWarehouseConnector.IndexStage");
            }
            catch (Exception ex)
            {
                // Lets the early cancellation keep its type; other failures, including errors
                // while splitting the output, become ERROR_217.
                if(ex is SqlProcedureCancalledException) throw;
                throw new ConnectorException("ERROR_217", "Table ID: " + tableNameStage
                        + "\n" + ex.Message4BI(), ex, "DataWarehouseConnector.IndexStage");
            }
        }

        /// <summary>
        /// Call SQL sp "[setup].[LoadStage]"
        /// </summary>
        /// <param name="tableNameStage">Stage table to load</param>
        /// <returns>TRUE when the stage was loaded.</returns>
        public bool UpdateStage(string tableNameStage, MergedTable table)
        {
            try
            {
                TimeStatistics.StartMeasure();
                ClearSPOutput();
                ConnectorCommand = CreateSqlCommand("[setup].LoadStage");
                ConnectorCommand.CommandType = CommandType.StoredProcedure;
                SqlCommandBuilder.DeriveParameters(ConnectorCommand);

                // Indexed directly, so a procedure without @TableList makes this throw, ending in
                // ERROR_113 from the generic catch; the name is sent quoted, e.g. Customer as
                // 'Customer'.
                ConnectorCommand.Parameters["@TableList"].Value = "'" + tableNameStage + "'";

                // A cancel requested before execution stops here, after parameter derivation but
                // without running the procedure.
                if (CancelCommand)
                {
                    CancelCommand = false;
                    throw new SqlProcedureCancalledException("ERROR_162", "", null, "DataWarehouseConnector.UpdateStage");
                }

                ConnectorCommand.ExecuteNonQuery();

                if (ConnectorCommand.Parameters.Contains("@Output"))
                {
                    var spOutput = ConnectorCommand.Parameters["@Output"];
                    // The output text is split into lines and kept in CurrentLoadStageStats.
                    WriteLoadStageOutputToLog(spOutput);
                }

                // The overall "load stage" total recorded here is the middle part of the summaries
                // built by IndexStage and AllStageIndexStats.
                TimeStatistics.StopMeasure("load stage[" + tableNameStage + "]", true);
                TimeStatistics.StopMeasure("load stage", true);
            }
            catch (SqlException sqlex)
            {
                // Same cancellation test as DeleteStage, with the stage table name added to the
                // message.
                if (CancelCommand)
                {
                    foreach (SqlError error in sqlex.Errors)
                    {
                        if (error.Message.Equals("Operation cancelled by user."))
                        {
                            ExecutionCancalled = true;
                            CancelCommand = false;
                            throw new SqlProcedureCancalledException("ERROR_162", "Table ID: " + tableNameStage
                                + "\n" + sqlex.Message4BI(), sqlex, "DataWarehouseConnector.UpdateStage");
                        }
                    }

                    CancelCommand = false;
                    throw new ConnectorException("ERROR_162", "Table ID: " + tableNameStage
                        + "\n" + sqlex.Message4BI(), sqlex, "DataWarehouseConnector.UpdateStage");
                }
                throw new ConnectorException("ERROR_113", "Table ID: " + tableNameStage
                        + "\n" + sqlex.Message4BI(), sqlex, "DataWarehouseConnector.UpdateStage");
            }
            catch (Exception ex)
            {
                if(ex is SqlProcedureCancalledException) throw;
                throw new ConnectorException("ERROR_113", "Table ID: " + tableNameStage
                        + "\n" + ex.Message, ex, "DataWarehouseConnector.UpdateStage");
            }
            // Reached only when no exception was thrown.
            return true;
        }

        public string AllStageIndexStats()
        {
            // Builds the same three overall totals as IndexStage, but on demand and without
            // needing an index run, e.g. totals A, B and C give "A; B; C".
            var stats = TimeStatistics.GetSingleOverallTimeElapsed("delete stage", true, "{0}");
            stats = stats + "; " + TimeStatistics.GetSingleOverallTimeElapsed("load stage", true, "{0}");
            stats = stats + "; " + TimeStatistics.GetSingleOverallTimeElapsed("index stage", true, "{0}");

            return stats;
        }
        /// <summary>
        /// Store the lines of the index procedure output
        /// </summary>
        /// <param name="output"></param>
        private void WriteSPIndexOutputToLog(SqlParameter output)
        {
            try
            {
                // Cleared first, so output that is empty leaves no lines from an earlier table.
                CurrentRebuildIndexStats = null;
                // The pattern matches one line break of any style plus the whitespace after it.
                // Because the group captures, Regex.Split also returns each break as its own
                // piece; where Environment.NewLine is \r\n, TrimEnd turns those pieces into empty
                // strings and the Length filter drops them. For example "a\r\n  b\n\nc" gives "a",
                // "b" and "c".
                var regex = new Regex("(\\r\\n|\\r|\\n)\\s*");
                // DBNull turns into an empty string and skips the split; a null Value throws here
                // and is reported as ERROR_163.
                if (output.Value.ToString() != "")
                {
                    var spOutPut = regex.Split(output.Value.ToString()).Select(p => p.TrimEnd(Environment.NewLine.ToCharArray())).Where(ops => ops.Length > 0);
                    CurrentRebuildIndexStats = spOutPut.ToList();
                }
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_163", ex.Message, ex, "DataWarehouseConnector.WriteSPIndexOutputLog");
            }
        }

        /// <summary>
        /// Store the lines of the delete stage procedure output
        /// </summary>
        /// <param name="output"></param>
        private void WriteDeleteStageOutputToLog(SqlParameter output)
        {
            try
            {
                CurrentRebuildIndexStats = null;
                var regex = new Regex("(\\r\\n|\\r|\\n)\\s*");
                if (output.Value.ToString() != "")
                {
                    var spOutPut = regex.Split(output.Value.ToString()).Select(p => p.TrimEnd(Environment.NewLine.ToCharArray())).Where(ops => ops.Length > 0);
                    // Same splitting as for the index output, stored in CurrentDeleteStageStats.
                    CurrentDeleteStageStats = spOutPut.ToList();
                }
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_163", ex.Message, ex, "DataWarehouseConnector.WriteDeleteStageOutputToLog");
            }
        }

        /// <summary>
        /// Store the lines of the load stage procedure output
        /// </summary>
        /// <param name="output"></param>
        private void WriteLoadStageOutputToLog(SqlParameter output)
        {
            try
            {
                CurrentRebuildIndexStats = null;
                var regex = new Regex("(\\r\\n|\\r|\\n)\\s*");
                if (output.Value.ToString() != "")
                {
                    var spOutPut = regex.Split(output.Value.ToString()).Select(p => p.TrimEnd(Environment.NewLine.ToCharArray())).Where(ops => ops.Length > 0);
                    // Same splitting as for the index output, stored in CurrentLoadStageStats.
                    CurrentLoadStageStats = spOutPut.ToList();
                }
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_163", ex.Message, ex, "DataWarehouseConnector.WriteLoadStageOutputToLog");
            }
        }

        public List<string> GetConnectorTimeStatistics()
        {
            // The totals are copied into a new list, so a caller changing it does not change the
            // timing store.
            List<string> stats = new List<string>();
            stats.AddRange(TimeStatistics.GetAllOverallTimeElapsed());
            return stats;
        }

        /// <summary>
        /// Get list of external tables from DWH database
        /// </summary>
        public List<string> GetTablesForExternalSchemas(string query, int ColID)
        {
            List<string> tableList = new List<string>();
            try
            {
                // The caller's query runs exactly as given; the command is held in
                // ConnectorCommand so it can be cancelled.
                using (ConnectorCommand = CreateSqlCommand(query))
                {
                    using (var reader = ConnectorCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // ColID is a zero-based column position, not a name; the value in that
                            // column is added as text, so a SQL NULL becomes an empty string.
                            tableList.Add(reader[ColID].ToString());

                        }
                    }
                }
            }
            catch (SqlException sqlex)
            {
                if (CancelCommand)
                {
                    CancelCommand = false;
                    throw new ConnectorException("ERROR_162", sqlex.Message4BI(), sqlex, "DataWarehouseConnector.GetTablesForExternalSchemas");
                }
                throw new ConnectorException("ERROR_114", "Query: " + query + "\n" + sqlex.Message4BI(), sqlex, "DataWarehouseConnector.GetTablesForExternalSchemas");
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_114", "Query: " + query + "\n" + ex.Message4BI(), ex, "DataWarehouseConnector.GetTablesForExternalSchemas");
            }
            return tableList;
        }

        public void ExecuteAndReturnSingleRowData(string query, List<string> columns, out Dictionary<string, string> myList)
        {
            myList = new Dictionary<string, string>();
            try
            {
                // Called before the query check, so even a null or empty query reaches
                // OpenConnection and then returns an empty dictionary.
                OpenConnection(true, false);
                if (query != null && query != "")
                {
                    using (ConnectorCommand = CreateSqlCommand(query))
                    {
                        using (var reader = ConnectorCommand.ExecuteReader())
                        {
                            // Only the first row is read; further rows are ignored, and no rows
                            // leave the dictionary empty.
                            if (reader.Read())
                            {
                                foreach (var c in columns)
                                {
                                    // A SQL NULL arrives as DBNull, not null, so it passes this
                                    // test and is stored as an empty string. A name missing from
                                    // the result makes the reader throw, reported as ERROR_114,
                                    // and a name repeated in columns makes Dictionary.Add throw.
                                    if (reader[c] != null)
                                    {
                                        myList.Add(c, reader[c].ToString());
                                    }
                                }
                            }
                        }

                    }
                }
            }
            catch (SqlException sqlex)
            {
                if (CancelCommand)
                {
                    CancelCommand = false;
                    throw new ConnectorException("ERROR_162", sqlex.Message4BI(), sqlex, "DataWarehouseConnector.ExecuteAndReturnSingleRowData");
                }
                throw new ConnectorException("ERROR_114", "Query: " + query + "\n" + sqlex.Message4BI(), sqlex, "DataWarehouseConnector.ExecuteAndReturnSingleRowData");
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_114", "Query: " + query + "\n" + ex.Message4BI(), ex, "DataWarehouseConnector.ExecuteAndReturnSingleRowData");
            }
        }

        /// <summary>
        /// Create agent job for execute Integration and/or Process Automatation for client.
        /// Job is run or as SSIS package or as on ETL process.
        /// </summary>
        /// <exception cref="AgentJobException"></exception>
        /// <exception cref="ConnectorException"></exception>
        public bool CreateSqlAgentJob(DatabaseAgentJob agentJob, string agentJobFrequency)
        {
            try
            {
                SqlAgentJobManager jobManager = new SqlAgentJobManager(this);
                // Any text other than exactly "Weekly" or "Monthly", including null or different
                // casing, schedules the job daily.
                var agentJobFreq = FrequencyTypes.Daily;
                if (agentJobFrequency == "Weekly") agentJobFreq = FrequencyTypes.Weekly;
                else if (agentJobFrequency == "Monthly") agentJobFreq = FrequencyTypes.Monthly;
                // DateTimeStr is parsed twice with the current culture, once for the start date
                // and once for its time of day, e.g. a value ending in 06:30 gives a start time of
                // 06:30:00; a null string parses as DateTime.MinValue, i.e. midnight.
                return jobManager.CreateSqlAgentJob(agentJob.Name, agentJob.Description, agentJob.LoginName,
                    agentJob.Command, agentJob.Path2Instance, agentJob.ProcessFlowName, agentJob.OutputFile,
                    Convert.ToDateTime(agentJob.DateTimeStr),
                    Convert.ToDateTime(agentJob.DateTimeStr).TimeOfDay, agentJobFreq);
            }
            catch (AgentJobException ex)
            {
                // Each exception kind is rewrapped under ERROR_68 while keeping its type, so
                // callers can still catch AgentJobException separately from ConnectorException.
                throw new AgentJobException("ERROR_68", ex.Message4BI(), ex, "DataWarehouseConnector.CreateSqlAgentJob");
            }
            catch (ConnectorException ex)
            {
                throw new ConnectorException("ERROR_68", ex.Message4BI(), ex, "DataWarehouseConnector.CreateSqlAgentJob");
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_68", ex.Message, ex, "DataWarehouseConnector.CreateSqlAgentJob");
            }
        }

        /// <summary>
        /// Delete and drop table from setup tables and remove table and all tables stage, bridge and dimension and fact if it exists.
        /// </summary>
        public bool DeleteAndDropTables(string tableStageName)
        {
            var query = DatabaseSqlScripts.DeleteTableFromSetupTables(tableStageName);
            // An empty script from DatabaseSqlScripts means there is nothing to delete, so false
            // is returned without touching the database; otherwise the result of ExecuteSqlScripts
            // is returned.
            if (query != string.Empty) return ExecuteSqlScripts(query, true);
            return false;
        }

        /// <summary>
        /// Get DataSource ID from DWH table
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="databaseName"></param>
        public int? GetDataSourceID(string serverName, string databaseName)
        {
            // A server name ending in .windows.net is detected case-insensitively by upper-casing
            // both sides, and that flag selects the query variant for cloud servers.
            var query = DatabaseSqlScripts.GetDataSourceID(serverName, databaseName, serverName.ToUpper().EndsWith(".windows.net".ToUpper()));
            // Unboxing to int? accepts only a boxed int or null; a DBNull or a value of another
            // numeric type throws InvalidCastException.
            return (int?)ExecuteSqlQueryAndReturnFirstColumn(query);
        }

        /// <summary>
        /// Get DataSource ID from DWH table
        /// </summary>
        /// <param name="cloudDSID"></param>
        public int? GetCloudDataSourceID(int cloudDSID)
        {
            var query = DatabaseSqlScripts.GetCloudDataSourceID(cloudDSID);
            return (int?)ExecuteSqlQueryAndReturnFirstColumn(query);
        }

        public int? GetDataSourceTableID(string dataSourceID, string tableName)
        {
            var query = DatabaseSqlScripts.GetDataSourceTableID(dataSourceID, tableName);
            return (int?)ExecuteSqlQueryAndReturnFirstColumn(query);
        }

        /// <summary>
        /// Check whether the database holds the system tables of the given instance type
        /// </summary>
        /// <param name="instanceType"></param>
        private bool? CheckDynamicsDatabaseTables(Data.Module.InstanceType instanceType)
        {
            try
            {
                // Both server and database objects must be present; otherwise the flag is reset to
                // unknown and null is returned.
                if (DynamicsServer != null && DynamicsDatabase != null)
                {
                    if (instanceType == Data.Module.InstanceType.Nav)
                    {
                        // A NAV database is recognised by three dbo tables, and all three must
                        // exist for the flag to be set to true.
                        if (DynamicsDatabase.Tables.Contains("Object", "dbo") && DynamicsDatabase.Tables.Contains("$ndo$dbproperty", "dbo") && DynamicsDatabase.Tables.Contains("$ndo$usrproperty", "dbo"))
                        {
                            IsProductionDatabase = true;
                            return true;
                        }
                        IsProductionDatabase = false;
                        return false;
                    }

                    if (instanceType == Data.Module.InstanceType.Ax)
                    {
                        // An AX database is recognised by five dbo tables, all of which must
                        // exist.
                        if (DynamicsDatabase.Tables.Contains("LEDGERTABLE", "dbo") && DynamicsDatabase.Tables.Contains("CURRENCY", "dbo") && DynamicsDatabase.Tables.Contains("SYSCONFIG", "dbo") && DynamicsDatabase.Tables.Contains("DATAAREA", "dbo") && DynamicsDatabase.Tables.Contains("SQLDICTIONARY", "dbo"))
                        {
                            IsProductionDatabase = true;
                            return true;
                        }
                        IsProductionDatabase = false;
                        return false;
                    }

                    // Any other instance type leaves the result unknown.
                    IsProductionDatabase = null;
                    return null;
                }

                IsProductionDatabase = null;
                return null;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
            {
                throw new ConnectorException("ERROR_115", ex.Message4BI(), ex, "DataWarehouseConnector.CheckDynamicsDatabaseTables");
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_115", ex.Message4BI(), ex, "DataWarehouseConnector.CheckDynamicsDatabaseTables");
            }
        }

        public bool? IsDatabaseProductionDataSource(Data.Module.InstanceType instanceType)
        {
            // The same null check as inside CheckDynamicsDatabaseTables, except that this path
            // returns null without resetting IsProductionDatabase.
            if (DynamicsServer != null && DynamicsDatabase != null)
            {
                return CheckDynamicsDatabaseTables(instanceType);
            }

            return null;
        }

        public List<string> GetAllTablesIDsFromDWHTable()
        {
            var tableIDs = new List<string>();
            var query = "SELECT [TableID] as TableID FROM [{0}].[setup].[DataSourceTable] ORDER BY 1 ASC";
            // Closing brackets in the database name are doubled so it stays one bracketed
            // identifier, e.g. a]b becomes [a]]b].
            query = string.Format(query, DataSource.DatabaseName?.Replace("]", "]]"));

            try
            {
                using (ConnectorCommand = CreateSqlCommand(query))
                {
                    using (var reader = ConnectorCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tableIDs.Add(reader["TableID"].ToString());
                        }
                    }
                }
            }
            catch (SqlException sqlex)
            {
                // A SQL error while a cancel is pending is reported as ERROR_162 and clears the
                // flag; other errors become ERROR_114 with the query text.
                if (CancelCommand)
                {
                    CancelCommand = false;
                    throw new ConnectorException("ERROR_162", "Query: " + query, null, "DataWarehouseConnector.GetAllTablesIDsFromDWHTable");
                }
                throw new ConnectorException("ERROR_114", "Query: " + query + "\n" + sqlex.Message4BI(), sqlex, "DataWarehouseConnector.GetAllTablesIDsFromDWHTable");
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_114", "Query: " + query + "\n" + ex.Message4BI(), ex, "DataWarehouseConnector.GetAllTablesIDsFromDWHTable");
            }
            return tableIDs;

        }

        protected override string ExecuteScriptsQueryCheck(string query)
        {
            try
            {
                // Every BI4NAV_SNAPSHOT token in script text is replaced, case-sensitively, by the
                // warehouse database name plus _SNAPSHOT, e.g. database DWH turns it into
                // DWH_SNAPSHOT.
                query = Regex.Replace(query, "BI4NAV_SNAPSHOT", DataSource.DatabaseName + "_SNAPSHOT");
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_116", "Argument exception!\n" + ex.Message4BI(), ex, "DataWarehouseConnector.ExecuteScriptsQueryCheck");
            }
            return query;
        }

        protected override string ExecuteDataQueryCheck(string query)
        {
            // Data queries pass through unchanged; only script text gets the snapshot rewrite.
            return query;
        }

        public List<string[]> GetAccountScheduleCalculationGroupRecords()
        {
            #region SQL

            var myList = new List<string[]>();

            // The existence check runs first; no rows from it returns null rather than an empty
            // list, so callers must tell a missing table (null) from a table with no rows (empty
            // list).
            using (ConnectorCommand = CreateSqlCommand(DatabaseSqlScripts.CheckTableExistance("dim", "AccountSchedule")))
            {
                using (var reader = ConnectorCommand.ExecuteReader())
                {
                    if (!reader.HasRows)
                    {
                        return null;
                    }
                }
            }

            var q = 
                @"SELECT [AccountSchedule_ScheduleName], [Name], [OrdinalPosition], [DAX] FROM [dim].[AccountSchedule]";
            using (ConnectorCommand = CreateSqlCommand(q))
            {
                using (var reader = ConnectorCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Four strings per row in a fixed order: schedule name, name, ordinal
                        // position, DAX; SQL NULLs become empty strings.
                        myList.Add(new[] { reader["AccountSchedule_ScheduleName"].ToString(), reader["Name"].ToString(), reader["OrdinalPosition"].ToString(), reader["DAX"].ToString() });
                    }
                }
            }
            return myList;

            #endregion
        }

        public List<string[]> GetBI4RolesAndPermissionsAutomationRecords()
        {
            #region SQL

            var myList = new List<string[]>();

            // Same existence check as for the account schedule: a missing security table gives
            // null.
            using (ConnectorCommand = CreateSqlCommand(DatabaseSqlScripts.CheckTableExistance("stage", "BI4REPORTINGSECURITY")))
            {
                using (var reader = ConnectorCommand.ExecuteReader())
                {
                    if (!reader.HasRows)
                    {
                        return null;
                    }
                }
            }
            // Members are joined to group members and then to users, both as outer joins, so rows
            // without a matching group member or user still appear with an empty Authentication,
            // and a member in several groups yields one row per group.
            var q = 
                @"SELECT [MemberType], [MemberName], [PermissionBase], [Permissionfilter], [PermissionDetails], [StartDate], [EndDate], [Deny], b.[Authentication]
FROM [stage].[BI4REPORTINGSECURITY] a
LEFT OUTER JOIN [setup].[DataSourceUserGroupMembers] gm ON gm.[Username] = a.[MemberName]
LEFT OUTER JOIN [setup].[DataSourceUsers] b ON gm.[UserFullName] = b.[Username]
ORDER BY [MemberType], [MemberName], [PermissionBase], [Permissionfilter]";
            using (ConnectorCommand = CreateSqlCommand(q))
            {
                using (var reader = ConnectorCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Nine values per row, in the order of the SELECT list.
                        myList.Add(new[]
                        {
                            reader["MemberType"].ToString(), reader["MemberName"].ToString(),
                            reader["PermissionBase"].ToString(), reader["Permissionfilter"].ToString(),
                            reader["PermissionDetails"].ToString(), reader["StartDate"].ToString(), reader["EndDate"].ToString(),
                            reader["Deny"].ToString(), reader["Authentication"].ToString()
                        });
                    }
                }
            }
            return myList;

            #endregion
        }

        public List<string[]> GetBI4RolesAndPermissionsUserGroupMembers()
        {
            #region SQL
            var myList = new List<string[]>();

            using (ConnectorCommand = CreateSqlCommand(DatabaseSqlScripts.CheckTableExistance("setup", "DataSourceUserGroupMembers")))
            {
                using (var reader = ConnectorCommand.ExecuteReader())
                {
                    if (!reader.HasRows)
                    {
                        return null;
                    }

                }
            }

            // The outer join keeps every group member row; when no user matches, Username and
            // Authentication come back as empty strings.
            var q = 
                @"SELECT [UserGroupCode], b.[Username], b.[Authentication] FROM [setup].[DataSourceUserGroupMembers] a LEFT OUTER JOIN [setup].[DataSourceUsers] b ON a.[UserFullName] = b.[Username]";
            using (ConnectorCommand = CreateSqlCommand(q))
            {
                using (var reader = ConnectorCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        myList.Add(new string[] { reader["UserGroupCode"].ToString(), reader["Username"].ToString(), reader["Authentication"].ToString() });
                    }
                }
            }
            return myList;

            #endregion
        }

        public int GetMaxRecID()
        {
            try
            {
                int recID = 0;
                // Returns MAX(RecID) when metadata.NAV_All_Datasources exists and 0 otherwise; an
                // existing but empty table yields NULL.
                var query = "IF (EXISTS (SELECT * \r\n                 FROM INFORMATION_SCHEMA.TABLES \r\n                 WHERE TABLE_SCHEMA = 'metadata' \r\n                 AND  TABLE_NAME = 'NAV_All_Datasources'))\r\nBEGIN\r\n    SELECT MAX(RecID) FROM metadata.NAV_All_Datasources\r\nEND\r\nELSE\r\nBEGIN\r\n\tSELECT 0\r\nEND";
                // If that NULL arrives as DBNull its text is empty and recID stays 0; a null
                // return would throw on ToString and be reported as ERROR_273.
                var result = ExecuteSqlQueryAndReturnFirstColumn(query).ToString();

                if (!String.IsNullOrEmpty(result))
                    recID = Convert.ToInt32(result);

                return recID;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_273", ex.Message4BI(), ex, "DataSourceDatabaseConnector.GetMaxRecID");
            }

        }

        public void CancelCurrentCommand()
        {
            try
            {
                // Cancels whichever command was last stored in ConnectorCommand; the flag is then
                // what the running wrapper checks to report a cancellation instead of a failure.
                // With no command running, only the flag is set, and the next wrapper that checks
                // it before executing stops at once.
                if (ConnectorCommand != null)
                    ConnectorCommand.Cancel();
                CancelCommand = true;
            }
            catch (Exception ex)
            {
                // When Cancel itself throws, the flag is cleared so later calls are not treated as
                // cancelled.
                CancelCommand = false;
                throw new ConnectorException("ERROR_162", ex.Message4BI(), ex, "DataWarehouseConnector.CancelCurrentCommand");
            }
        }

        /// <summary>
        /// Execute command result
        /// </summary>
        public SqlDataReader ExecuteReader(string query)
        {
            SqlDataReader reader = null;

            try
            {
                using (SqlCommand command = CreateSqlCommand(query))
                {
                    // A timeout of 0 lets the query run without a time limit.
                    command.CommandTimeout = 0;
                    reader = command.ExecuteReader();
                }
            }
            catch (Exception ex)
            {
                // The error text includes the full query; only the inner exception of the failure
                // is passed on.
                throw new BI4Exception("ERROR_1000", ex.Message + Environment.NewLine + "Query: " +  Environment.NewLine + query + Environment.NewLine, ex.InnerException, "DataWarehouseConnector.ExecuteReader");
            }
            return reader;
        }

        /// <summary>
        /// Execute command result
        /// </summary>
        public bool ExecuteQuery(string query)
        {
            try
            {
                using (SqlCommand command = CreateSqlCommand(query))
                {
                    command.CommandTimeout = 0;
                    // ExecuteScalar runs the whole batch and returns just the first column of the
                    // first row; the value is discarded, so true means only that no error
                    // occurred.
                    var result = command.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1000", ex.Message + Environment.NewLine + "Query: " + Environment.NewLine + query + Environment.NewLine, ex.InnerException, "DataWarehouseConnector.ExecuteQuery");
            }
            return true;
        }

        public bool ExecuteNonQuery(string query)
        {
            try
            {
                using (SqlCommand command = CreateSqlCommand(query))
                {
                    command.CommandTimeout = 0;
                    // Same wrapper as ExecuteQuery, but without fetching any result.
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1000", ex.Message + Environment.NewLine + "Query: " + Environment.NewLine + query + Environment.NewLine, ex.InnerException, "DataWarehouseConnector.ExecuteNonQuery");
            }
            return true;
        }

        /// <summary>
        /// Method created specialy for testing Cancel command in use
        /// </summary>
        public bool ExecuteLongQuery()
        {
            // Runs a small system query up to five million times on one stored command, giving
            // CancelCurrentCommand time to interrupt it; a cancel shows up either as a
            // SqlException with the flag set or as the flag seen between runs.
            string query = @"SELECT * FROM [master].[dbo].[spt_values]";

            ConnectorCommand = CreateSqlCommand(query);

            try
            {
                for (int i = 0; i < 5000000; i++)
                {
                    ConnectorCommand.ExecuteNonQuery();

                    if (CancelCommand)
                    {
                        CancelCommand = false;
                        throw new ConnectorException("ERROR_162", "Query: " + query, null, "DataWarehouseConnector.ExecuteLongQuery");
                    }
                }
            }
            catch (SqlException sqlex)
            {
                if (CancelCommand)
                {
                    CancelCommand = false;
                    throw new ConnectorException("ERROR_162", sqlex.Message4BI(), sqlex, "DataWarehouseConnector.ExecuteLongQuery");
                }
                throw new ConnectorException("ERROR_114", "Query: " + query + "\n" + sqlex.Message4BI(), sqlex, "DataWarehouseConnector.ExecuteLongQuery");
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_114", "Query: " + query + "\n" + ex.Message4BI(), ex, "DataWarehouseConnector.ExecuteLongQuery");
            }
            return true;
        }

        public bool DropDatabase(string databasename)
        {
            try
            {
                if (_dynamicServer == null) ConnectToServer();
                // Connects to the server lazily; SMO's KillDatabase ends the database's active
                // connections and drops it.
                _dynamicServer.KillDatabase(databasename);
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_221", ex.Message4BI(), ex, "DataWarehouseConnector.DropDatabase");
            }
            return true;
        }

        //Rename database
        public bool RenameDatabase(string databasename)
        {
            try
            {
                if (_dynamicDatabase == null) ConnectToDatabase("");

                // Single-user mode with immediate rollback ends other sessions so the rename can
                // proceed; multi-user access is restored right after.
                _dynamicDatabase.DatabaseOptions.UserAccess = DatabaseUserAccess.Single;
                _dynamicDatabase.Alter(TerminationClause.RollbackTransactionsImmediately);

                _dynamicDatabase.Rename(databasename);

                _dynamicDatabase.DatabaseOptions.UserAccess = DatabaseUserAccess.Multiple;
                _dynamicDatabase.Alter();
            }
            catch (Exception ex)
            {
                // Restores multi-user access on a best-effort basis; an error while doing so is
                // ignored so the original failure is the one reported as ERROR_178.
                try
                {
                    if (_dynamicDatabase != null)
                    {
                        _dynamicDatabase.DatabaseOptions.UserAccess = DatabaseUserAccess.Multiple;
                        _dynamicDatabase.Alter();
                    }
                }
                catch (Exception)
                {
                }
                throw new ConnectorException("ERROR_178", ex.Message4BI(), ex, "DataWarehouseConnector.RenameDatabase");
            }
            return true;
        }
        /// <summary>
        /// Check whether the database exists on the server
        /// </summary>
        /// <param name="databasename"></param>
        public bool DatabaseExists(string databasename = "")
        {
            // This overload passes no second connector, so the cloud external-table check below is
            // skipped.
            return DatabaseExists(null, databasename);
        }
        /// <summary>
        /// Check whether the database exists on the server; a cloud database without its external tables is dropped
        /// </summary>
        /// <param name="dwhConnector"></param>
        /// <param name="databasename"></param>
        public bool DatabaseExists(IDataWarehouseConnector dwhConnector, string databasename = "")
        {
            try
            {
                if (_dynamicServer == null) ConnectToServer();
                // An empty name falls back to the connector's own database.
                if (databasename == "") databasename = DataSource.DatabaseName;

                // For a cloud source with a second connector, a database counts as existing only
                // when it has at least eight external tables; with fewer it is dropped through
                // that connector and false is returned. If that connector fails to open, control
                // falls through to the plain name check.
                if (DataSource.IsCloudSource && dwhConnector != null)
                {
                    if (_dynamicServer.Databases.Contains(databasename))
                    {
                        if (dwhConnector.OpenConnection(true))
                        {
                            // The query returns the text TRUE or FALSE, which Convert.ToBoolean
                            // parses.
                            bool dbs = System.Convert.ToBoolean(dwhConnector.ExecuteScalar("SELECT CASE WHEN COUNT(name)>=8 THEN 'TRUE' ELSE 'FALSE' END from sys.external_tables"));
                            if (!dbs)
                                dwhConnector.DropDatabase(databasename);
                            dwhConnector.CloseConnection();
                            return dbs;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                if (_dynamicServer.Databases.Contains(databasename))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_222", ex.Message4BI(), ex, "DataWarehouseConnector.DatabaseExists");
            }
        }

        private RecoveryModel? GetRecoveryModel(string recoveryModel)
        {
            try
            {
                // Names must match exactly and case-sensitively; anything else, including null,
                // gives null, which SetDataBaseInfo treats as no change.
                switch (recoveryModel)
                {
                    case "Full": return RecoveryModel.Full;
                    case "BulkLogged": return RecoveryModel.BulkLogged;
                    case "Simple": return RecoveryModel.Simple;
                    default: return null;
                }
            }
            catch(Exception ex)
            {
                throw new ConnectorException("ERROR_223", ex.Message4BI(), ex, "DataWarehouseConnector.GetRecoveryModel");
            }
        }

        private string GetRecoveryModel(RecoveryModel recoveryModel)
        {
            try
            {
                // The reverse mapping; any other value gives null.
                if (recoveryModel == RecoveryModel.Full) return "Full";
                if (recoveryModel == RecoveryModel.BulkLogged) return "BulkLogged";
                if (recoveryModel == RecoveryModel.Simple) return "Simple";
                return null;
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_223", ex.Message4BI(), ex, "DataWarehouseConnector.GetRecoveryModel");
            }
        }

        public Enum SqlEnum(dynamic assembly, string ename)
        {
            // The dynamic argument must be an enum Type at run time; parsing ignores case, so
            // "full" and "Full" give the same value, and an unknown name throws ArgumentException.
            return (Enum)Enum.Parse(assembly, ename, true);
        }

        public void SendFiles(DataBaseInfo source)
        {
            // Entries with an ID other than -1 are existing files: each is looked up by ID in the
            // PRIMARY file group and altered on the server only when item.Alter reports a change.
            foreach (var item in source.DataFiles.Where(x => x.ID != -1))
            {
                dynamic currentDataFile = DynamicsDatabase.FileGroups["PRIMARY"].Files.ItemById(item.ID);
                if (item.Alter(currentDataFile))
                {
                    currentDataFile.Alter();
                }
            }

            // Entries with ID -1 are new: the file is built, added, created on the server and its
            // assigned ID written back, so a later call treats it as existing and the drop loop
            // below keeps it.
            foreach (var item in source.DataFiles.Where(x => x.ID == -1))
            {
                var currentDataFile = item.DataFile(DynamicsDatabase.FileGroups["PRIMARY"]);
                DynamicsDatabase.FileGroups["PRIMARY"].Files.Add(currentDataFile);
                currentDataFile.Create();
                item.ID = currentDataFile.ID;
            }

            // Drops each PRIMARY data file whose ID no entry holds; i advances only when a file is
            // kept, because the loop relies on a dropped file leaving the collection and moving
            // the next one into position i. E.g. files 1, 2, 3 with entries 1 and 3: index 0 keeps
            // 1, index 1 drops 2, then file 3 sits at index 1 and is kept.
            int i = 0;
            while (i < DynamicsDatabase.FileGroups["PRIMARY"].Files.Count)
            {
                if (source.DataFiles.Where(x => x.ID == DynamicsDatabase.FileGroups["PRIMARY"].Files[i].ID).Count() == 0)
                    DynamicsDatabase.FileGroups["PRIMARY"].Files[i].Drop();
                else
                    i++;
            }

            // Log files go through the same three steps as data files: alter existing ones, create
            // new ones and write back their IDs, then drop those no entry holds.
            foreach (var item in source.LogFiles.Where(x => x.ID != -1))
            {
                dynamic currentLogFile = DynamicsDatabase.LogFiles.ItemById(item.ID);
                if (item.Alter(currentLogFile))
                    currentLogFile.Alter();
            }

            foreach (var item in source.LogFiles.Where(x => x.ID == -1))
            {
                var currentLogFile = item.LogFile(DynamicsDatabase);
                DynamicsDatabase.LogFiles.Add(currentLogFile);
                currentLogFile.Create();
                item.ID = currentLogFile.ID;
            }

            // Same index handling as the data-file loop: i advances only when a log file is kept.
            i = 0;
            while (i < DynamicsDatabase.LogFiles.Count)
            {
                if (source.LogFiles.Where(x => x.ID == DynamicsDatabase.LogFiles[i].ID).Count() == 0)
                    DynamicsDatabase.LogFiles[i].Drop();
                else
                    i++;
            }
        }

        public bool SetDataBaseInfo(DataBaseInfo source)
        {
            if (Connect(true))
            {
                // An unknown or null recovery model text maps to null, which never equals the
                // current model, so this branch is entered, but the null check below then leaves
                // the database as it is.
                if (DynamicsDatabase.DatabaseOptions.RecoveryModel != GetRecoveryModel(source.RecoveryModel))
                {
                        RecoveryModel recoveryModel = DynamicsDatabase.DatabaseOptions.RecoveryModel;
                        try
                        {
                            var model = GetRecoveryModel(source.RecoveryModel);
                            if (model != null)
                            {
                                DynamicsDatabase.DatabaseOptions.RecoveryModel = (RecoveryModel)model;
                                DynamicsDatabase.Alter();
                            }
                        }
                        catch (Exception ex)
                        {
                            // On failure the source text is reset to the database's actual model,
                            // so a caller showing source sees the setting that is really in
                            // effect.
                            source.RecoveryModel = recoveryModel.ToString();
                            throw new ConnectorException("ERROR_212", ex.Message4BI(), ex, "DataWarehouseConnector.SetDataBaseInfo.RecoveryModel");
                        }
                }
            }
            else
                throw new ConnectorException("ERROR_144", "Can not connect to database!", null, "DataWarehouseConnector.SetDataBaseInfo");
            // Only the recovery model is applied here; files are handled separately by SendFiles.
            return true;
        }

        public DataBaseInfo GetDataBaseInfo()
        {
            DataBaseInfo myServer = new DataBaseInfo();

            myServer.ServerName = DataSource.ServerInstanceName;
            myServer.DatabaseName = DataSource.DatabaseName;
            myServer.Collation = DataSource.Info.DefaultCollation;
            // Exists starts false and becomes true only after all files were read; failures throw
            // instead of returning a partly filled object.
            myServer.Exists = false;
            myServer.RecoveryModel = null;
            try
            {
                if (Connect(true))
                {
                    myServer.RecoveryModel = GetRecoveryModel(DynamicsDatabase.DatabaseOptions.RecoveryModel);
                    myServer.DefaultServerDataPath = DataSource.Info.DefaultDataPath;
                    myServer.DefaultServerLogPath = DataSource.Info.DefaultLogPath;

                    if (CollationCollection == null) CollationCollection = new List<String>();
                    foreach (DataRow dr in _dynamicServer.EnumCollations().Rows)
                    {
                        CollationCollection.Add(dr["Name"].ToString());
                    }
                    myServer.ServerCollationCollection = CollationCollection;

                    // Only files of the PRIMARY file group are listed; each is copied into a
                    // DataBaseFile.
                    for (int i = 0; i < DynamicsDatabase.FileGroups["PRIMARY"].Files.Count; i++)
                        myServer.AddDataFile(new DataBaseFile(DynamicsDatabase.FileGroups["PRIMARY"].Files[i]));

                    for (int i = 0; i < DynamicsDatabase.LogFiles.Count; i++)
                    {
                        DataBaseFile item = new DataBaseFile(DynamicsDatabase.LogFiles[i]);
                        // The first log file in the collection is flagged as the primary one.
                        if (i == 0)
                            item.IsPrimary = true;
                        myServer.AddLogFile(item);
                    }
                    myServer.Exists = true;

                    return myServer;
                }
                throw new ConnectorException("ERROR_144", "Can not connect to database!", null, "DataWarehouseConnector.GetDataBaseInfo");
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_227", ex.Message4BI(), ex, "DataWarehouseConnector.GetDataBaseInfo");
            }
        }

        public bool BI4MetaDataInsertToTargetDBLargeData(List<BI4MetaData> bi4Metadata, string _dsId, string _companyID, bool isAdf)
        {
            var myVariable = string.Empty;
            //get union of all characters which need to be replaced
            const string charsToReplace = @"[/.]";
            try
            {
                // Columns come from the first item's properties minus Dimension and HasValue, plus
                // a trailing StageTimestamp column, hence props.Length + 1 slots. Values go to
                // fixed indices 0 to 28 and the copy maps by position, so these slots, the
                // property order and NAV_All_Datasources' column order must agree. An empty list
                // throws here and is reported as ERROR_273.
                PropertyInfo[] props = bi4Metadata.FirstOrDefault().GetType().GetProperties().Where(p => p.Name != "Dimension" && p.Name != "HasValue").ToArray();
                var dt = new DataTable();
                for (int i = 0; i < bi4Metadata.Count; i++)
                {
                    myVariable = "Tableid " + bi4Metadata[i].Table.ToString();
                    var myList = new object[props.Length + 1];

                    myList[0] = bi4Metadata[i].RecID;
                    myList[1] = bi4Metadata[i].Profile;
                    myList[2] = bi4Metadata[i].Table;
                    myList[3] = bi4Metadata[i].TableName;
                    myList[4] = bi4Metadata[i].TableNameStage.ReplaceCharacters(charsToReplace, "_");
                    myList[5] = bi4Metadata[i].Field;
                    myList[6] = bi4Metadata[i].FieldName;
                    // For ADF the field name is used as is; otherwise an explicit FieldNameSource
                    // wins, and when it is null FieldName with the characters in charsToReplace
                    // turned into "_" is used.
                    if (isAdf)
                        myList[7] = bi4Metadata[i].FieldName;
                    else
                        myList[7] = bi4Metadata[i].FieldNameSource == null ? bi4Metadata[i].FieldName.ReplaceCharacters(charsToReplace, "_") :
                            bi4Metadata[i].FieldNameSource;
                    myList[8] = bi4Metadata[i].FieldType;
                    myList[9] = bi4Metadata[i].FieldLen;
                    myList[10] = bi4Metadata[i].FieldClass;
                    myList[11] = bi4Metadata[i].FieldTypeName;
                    myList[12] = bi4Metadata[i].FieldIsDescription;
                    myList[13] = bi4Metadata[i].RelationTable;
                    myList[14] = bi4Metadata[i].RelationTableName;
                    myList[15] = bi4Metadata[i].RelationField;
                    myList[16] = bi4Metadata[i].OptionInteger;
                    myList[17] = bi4Metadata[i].OptionText;
                    myList[18] = bi4Metadata[i].Language;
                    myList[19] = bi4Metadata[i].Translation;
                    myList[20] = bi4Metadata[i].KeyNo;
                    myList[21] = bi4Metadata[i].KeyFieldSequenceNo;
                    myList[22] = bi4Metadata[i].ConditionType;
                    myList[23] = bi4Metadata[i].ConditionValue;
                    myList[24] = bi4Metadata[i].ConditionField;
                    myList[25] = bi4Metadata[i].ConditionText;
                    myList[26] = _companyID;
                    myList[27] = _dsId;
                    // Each row gets the local time at which it was built, so rows of one call can
                    // carry slightly different timestamps.
                    myList[28] = DateTime.Now;

                    // The schema is built while handling the first item, before its row is added;
                    // StageTimestamp goes after the last property, typed from the first property
                    // reflection returns for DateTime.
                    if (i == 0)
                    {
                        for (int j = 0; j < props.Length; j++)
                        {
                            dt.Columns.Add(new DataColumn(props[j].Name, props[j].PropertyType));
                            if (j == props.Length - 1)
                            {
                                var dateNow = DateTime.Now;
                                var prop2 = dateNow.GetType().GetProperties();
                                dt.Columns.Add(new DataColumn("StageTimestamp", prop2[0].PropertyType));
                            }
                        }
                    }

                    DataRow row = dt.NewRow();
                    row.ItemArray = myList;
                    dt.Rows.Add(row);

                }

                using (var cmd = CreateSqlCommand(String.Empty))
                {
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(cmd.Connection))
                    {
                        // No column mappings, so the table's columns are copied to the target by
                        // position.
                        bulkCopy.DestinationTableName = $"[metadata].[NAV_All_Datasources]";
                        bulkCopy.WriteToServer(dt);

                    }
                }


            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_273", ex.Message + "\n", ex, "DataWarehouseConnector.BI4MetaDataInsertToTargetDB");
            }

            return true;
        }

        public bool BI4MetaDataTruncateTable()
        {
            try
            {
                // Any failure, including a failed connection, gives false instead of an exception.
                OpenConnection(true);
                using (SqlCommand command = CreateSqlCommand("TRUNCATE TABLE [metadata].[NAV_All_Datasources]"))
                {
                    command.ExecuteNonQuery();

                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public int GetMaxRecIDFromMetadata()
        {
            try
            {
                OpenConnection(true);
                int recID;
                using (SqlCommand command = CreateSqlCommand("SELECT MAX(RecID) from metadata.NAV_All_Datasources"))
                {
                    // An empty table makes MAX return NULL, which arrives as DBNull;
                    // Convert.ToInt32 rejects it and the catch returns 0, as it does when the
                    // table is missing.
                    recID = Convert.ToInt32(command.ExecuteScalar());
                }
                return recID;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        public bool BI4MetaDataProfile1InsertToTargetDBLargeData(List<TableStructure> standardTC)
        {
            var myVariable = String.Empty;
            try
            {
                // Column property information is read from the first table that has columns; if
                // none has any, this is null and the method fails with ERROR_278.
                var tableWithColumns = standardTC.Where(l => l.Columns != null && l.Columns.Count > 0).FirstOrDefault();
                PropertyInfo[] props = standardTC.FirstOrDefault()
                    .GetType().GetProperties();
                PropertyInfo[] props2 = tableWithColumns.Columns.FirstOrDefault()
                    .GetType().GetProperties();
                var dt = new DataTable();
                bool headerExists = false;


                for (int i = 0; i < standardTC.Count; i++)
                {
                    // Tables with null or empty Columns add no rows.
                    for (int k = 0; standardTC[i].Columns != null && k < standardTC[i].Columns.Count; k++)
                    {
                        myVariable = "Tableid " + standardTC[i].NameSql;
                        var myList = new object[5];
                        myList[0] = standardTC[i].TableID;
                        myList[1] = standardTC[i].TableNameStage;
                        // A null ColumnID leaves slot 2 at its initial null, so that row gets no
                        // column id.
                        myList[2] = standardTC[i].Columns[k].ColumnID != null ? standardTC[i].Columns[k].ColumnID : myList[2];
                        myList[3] = standardTC[i].Columns[k].ColumnNameStage;
                        myList[4] = standardTC[i].Columns[k].Type;
                        // The five typed columns TableID, TableNameStage, ColumnID,
                        // ColumnNameStage and Type are added once, on the first column of the
                        // first table that has columns, just before that row is added.
                        if (!headerExists && k == 0)
                        {
                            dt.Columns.Add(new DataColumn(props.Where(l => l.Name == "TableID").FirstOrDefault().Name, props.Where(l => l.Name == "TableID").FirstOrDefault().PropertyType));
                            dt.Columns.Add(new DataColumn(props.Where(l => l.Name == "TableNameStage").FirstOrDefault().Name, 
                                props.Where(l => l.Name == "TableNameStage").FirstOrDefault().PropertyType));
                            dt.Columns.Add(new DataColumn(props2.Where(l => l.Name == "ColumnID").FirstOrDefault().Name, props2.Where(l => l.Name == "ColumnID").FirstOrDefault().PropertyType));
                            dt.Columns.Add(new DataColumn(props2.Where(l => l.Name == "ColumnNameStage").FirstOrDefault().Name,
                                props2.Where(l => l.Name == "ColumnNameStage").FirstOrDefault().PropertyType));
                            dt.Columns.Add(new DataColumn(props2.Where(l => l.Name == "Type").FirstOrDefault().Name, props2.Where(l => l.Name == "Type").FirstOrDefault().PropertyType));

                            headerExists = true;
                        }

                        DataRow row = dt.NewRow();
                        row.ItemArray = myList;
                        dt.Rows.Add(row);
                    }
                }

                using (var cmd = CreateSqlCommand(String.Empty))
                {
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(cmd.Connection))
                    {
                        // No column mappings, so the five columns go to the target's columns by
                        // position.
                        bulkCopy.DestinationTableName = $"[metadata].[StandardDSTablesColumns]";
                        bulkCopy.WriteToServer(dt);

                    }
                }


            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_278", ex.Message + "\n", ex, "DataWarehouseConnector.BI4MetaDataProfile1InsertToTargetDBLargeData");
            }

            return true;
        }

        private int ObjectPropCount(RenveRex.Model.Nav.BI4MetaData bI4MetaData)
        {
            int i;
            try
            {
                // Counts the public properties of the item by reading each value, so a getter that
                // throws fails the count.
                i = bI4MetaData.GetType().GetProperties().Select(l => l.GetValue(bI4MetaData, null)).Count();
            }
            catch (Exception e1)
            {
                throw new Exception(e1.Message);
            }
            return i;
        }

        /// <summary>
        ///  Delete Metadata
        ///  sample string to Execute
        /// DELETE FROM [metadata].[NAV] WHERE  [Profile]=0 AND [Table]=0 AND [Field]=18;
        ///DELETE FROM [metadata].[NAV] WHERE  [Profile]=0 AND [Table]=0 AND [Field]=9;
        /// </summary>
        public bool BI4MetaDataDeleteToTargetDB(List<RenveRex.Model.Nav.BI4MetaData> bi4Metadata)
        {
            string sqlString = string.Empty;
            try
            {
                // The whole list becomes one batch of DELETE statements sent in a single call; an
                // empty list gives an empty command text, which ExecuteScalar rejects, reported as
                // ERROR_273.
                sqlString = SQLStringDeleteStageMetaData((List<RenveRex.Model.Nav.BI4MetaData>)bi4Metadata);
                using (SqlCommand command = CreateSqlCommand(sqlString.ToString()))
                {
                    command.CommandTimeout = 0;
                    var result = command.ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_273", ex.Message + "\nQuery: \n" + sqlString + "\n", ex, "DataWarehouseConnector.BI4MetaDataDeleteToTargetDB");
            }

            return true;
        }


        public bool BI4MetaDataInsertToTargetDB(List<RenveRex.Model.Nav.BI4MetaData> bi4Metadata, string _dsId, string _companyID, int maxRecCounter)
        {
            string sqlString = string.Empty;
            string qry = string.Empty;
            try
            {
                string mySQLInsertMetadata;
                // One INSERT per item, each sent on its own; RecIDs start at maxRecCounter and
                // grow by one per item, e.g. 500 gives 500, 501 and 502.
                var fieldArray = MetadataFieldsArray();                
                foreach (var item in bi4Metadata)
                {
                    // The template is rebuilt for every item because InsertBuilder replaces the
                    // placeholders in the string it is given.
                    mySQLInsertMetadata = SQLStringInsertStageMetaData(fieldArray);
                    sqlString = mySQLInsertMetadata;
                    // Keeps the table and field id of the current item for the error message.
                    qry = $"TableID= " + item.Table.ToString() + " FieldId= " + item.Field.ToString();
                    InsertBuilder(item, _dsId, _companyID, maxRecCounter, ref mySQLInsertMetadata);
                    sqlString = mySQLInsertMetadata;

                    using (SqlCommand command = CreateSqlCommand(mySQLInsertMetadata))
                    {
                        command.CommandTimeout = 0;
                        var result = command.ExecuteScalar();
                    }

                    maxRecCounter += 1;
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_273", ex.Message + "\n" + qry + "\n" + sqlString, ex, "DataWarehouseConnector.BI4MetaDataInsertToTargetDB");
            }

            return true;
        }

        private string replaceCharacter(String strSource)
        {
            // Doubles single quotes so the value can sit inside a T-SQL string literal, e.g. it's
            // becomes it''s.
            strSource = strSource.Replace("'", "''");
            return strSource;
        }

        public string InsertBuilder(BI4MetaData item, string _DS_id, string _companyID, int maxRecCounter, ref string sqlString)
        {
            try
            {
                // Each placeholder ends in _%, so replacing %_Table_% cannot touch %_TableName_%
                // or %_TableNameStage_%, and the order of replacements does not matter. Numeric
                // values go in unquoted; text values are quoted with inner quotes doubled, and
                // null text becomes '' rather than NULL.
                sqlString = sqlString.Replace("%_RecID_%", maxRecCounter.ToString());
                sqlString = sqlString.Replace("%_Profile_%", item.Profile.ToString());
                sqlString = sqlString.Replace("%_Table_%", item.Table.ToString());
                sqlString = sqlString.Replace("%_TableName_%", "'" +  replaceCharacter(item.TableName == null ? "" : item.TableName) + "'");
                sqlString = sqlString.Replace("%_TableNameStage_%", "'" + replaceCharacter(item.TableNameStage == null ? "" : item.TableNameStage) + "'");
                sqlString = sqlString.Replace("%_Field_%", item.Field.ToString());
                sqlString = sqlString.Replace("%_FieldName_%", "'" + replaceCharacter(item.FieldName == null ? string.Empty : item.FieldName) + "'");
                sqlString = sqlString.Replace("%_FieldNameSource_%", "'" + replaceCharacter(item.FieldNameSource == null ? string.Empty : item.FieldNameSource) + "'");
                sqlString = sqlString.Replace("%_FieldType_%", "'" + replaceCharacter($"{item.FieldType}") + "'");
                sqlString = sqlString.Replace("%_FieldLen_%", item.FieldLen.ToString());
                sqlString = sqlString.Replace("%_FieldClass_%", "'" + replaceCharacter($"{item.FieldClass}") + "'");
                sqlString = sqlString.Replace("%_FieldTypeName_%", "'" + replaceCharacter($"{item.FieldTypeName}") + "'");
                sqlString = sqlString.Replace("%_FieldisDescription_%", item.FieldIsDescription.ToString());
                sqlString = sqlString.Replace("%_RelationTable_%", item.RelationTable.ToString());
                sqlString = sqlString.Replace("%_RelationTableName_%", "'" +  replaceCharacter(item.RelationTableName == null ? string.Empty : item.RelationTableName) + "'");
                sqlString = sqlString.Replace("%_RelationField_%", item.RelationField.ToString());
                sqlString = sqlString.Replace("%_OptionInteger_%", item.OptionInteger.ToString());
                sqlString = sqlString.Replace("%_OptionText_%", "'" + replaceCharacter(String.IsNullOrEmpty(item.OptionText) ? string.Empty : item.OptionText) + "'");
                sqlString = sqlString.Replace("%_Language_%", item.Language.ToString());
                sqlString = sqlString.Replace("%_Translation_%", "'" +  replaceCharacter(item.Translation == null ? string.Empty : item.Translation) + "'");
                sqlString = sqlString.Replace("%_KeyNo_%", item.KeyNo.ToString());
                sqlString = sqlString.Replace("%_KeyFieldSequenceNo_%", item.KeyFieldSequenceNo.ToString());
                sqlString = sqlString.Replace("%_ConditionType_%", "'" + replaceCharacter($"{item.ConditionType}") + "'");
                sqlString = sqlString.Replace("%_ConditionValue_%", "'" + replaceCharacter($"{item.ConditionValue}") + "'");
                sqlString = sqlString.Replace("%_ConditionField_%", "'" + replaceCharacter($"{item.ConditionField}") + "'");
                sqlString = sqlString.Replace("%_ConditionText_%", "'" + replaceCharacter($"{item.ConditionText}") + "'");
                // Company and data source ids are inserted as given, without added quotes.
                sqlString = sqlString.Replace("%_CompanyID_%", _companyID.ToString());
                sqlString = sqlString.Replace("%_DataSourceID_%", _DS_id.ToString());
            }
            catch(Exception ex)
            {
                throw new BI4Exception("ERROR_273", ex.Message4BI(), ex, "DataWarehouseConnector.InsertBuilder");
            }
            return sqlString;
        }

        public string SQLStringInsertStageMetaData(string[] metadataFieldArray)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("INSERT INTO [metadata].[NAV] (");
            foreach (var fld in metadataFieldArray)
            {
                sb.AppendLine("\t[" + fld + "],");
            }
            // AppendLine ends each line with Environment.NewLine, so where that is \r\n removing
            // three characters takes off the trailing comma and line break, e.g.
            // "[DataSourceID],\r\n" becomes "[DataSourceID]"; the values list below is trimmed the
            // same way.
            sb.Remove(sb.Length - 3, 3);
            sb.AppendLine(")\nVALUES (");
            // The values use the same array as the column list, so placeholders and columns pair
            // up one to one.
            foreach (var fld in metadataFieldArray)
            {
                sb.AppendLine("%_" + fld + "_%,");
            }
            sb.Remove(sb.Length - 3, 3);
            sb.Append("\n)");

            return sb.ToString();
        }

        public string[] MetadataFieldsArray()
        {
            // This order sets both the column order and the placeholder order of the INSERT; every
            // name needs a matching replacement in InsertBuilder, or its %_Name_% token stays in
            // the SQL.
            return new string[]{
                "RecID",
            "Profile",
            "Table",
            "TableName",
            "TableNameStage",
            "Field",
            "FieldName",
            "FieldNameSource",
            "FieldType",
            "FieldLen",
            "FieldClass",
            "FieldTypeName",
            "FieldisDescription",
            "RelationTable",
            "RelationTableName",
            "RelationField",
            "OptionInteger",
            "OptionText",
            "Language",
            "Translation",
            "KeyNo",
            "KeyFieldSequenceNo",
            "ConditionType",
            "ConditionValue",
            "ConditionField",
            "ConditionText",
            "CompanyID",
            "DataSourceID"};
        }

        public string SQLStringDeleteStageMetaData(List<BI4MetaData> metaData)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in metaData)
            {
                sb.Append("DELETE FROM [metadata].[NAV] WHERE ");
                string whereCondition = string.Empty;
                // A negative Profile or Table and a Field of 0 or less are left out of the WHERE,
                // so they act as wildcards; e.g. Profile 0, Table 5, Field 0 gives DELETE ...
                // WHERE [Profile] = 0 AND [Table] = 5, removing every field of table 5. With all
                // three left out the WHERE has no condition.
                if (item.Profile >= 0)
                    whereCondition = string.Format(" [Profile] = {0}", item.Profile);

                if (item.Table >= 0)
                    whereCondition += (!string.IsNullOrEmpty(whereCondition) ? " AND " : string.Empty) + string.Format(" [Table] = {0}", item.Table);

                if (item.Field > 0)
                    whereCondition += (!string.IsNullOrEmpty(whereCondition) ? " AND " : string.Empty) + string.Format(" [Field] = {0}", item.Field);

                sb.AppendLine(whereCondition);
            }

            return sb.ToString();
        }

        public IDictionary<string, string> GetFactsFromDWH()
        {
            var facts = new Dictionary<string, string>();
            try
            {
                // Only fact tables are read, within the warehouse database named by DataSource.
                var query = "SELECT [TableSchema],[TableName] FROM [{0}].[setup].[DWTable] WHERE [TableSchema]='fact'";
                query = string.Format(query, DataSource.DatabaseName?.Replace("]", "]]"));

                using (ConnectorCommand = CreateSqlCommand(query))
                {
                    using (var reader = ConnectorCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Keyed by table name: a repeated name makes Dictionary.Add throw.
                            facts.Add(reader["TableName"].ToString(), reader["TableSchema"].ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return facts;
        }

        public IDictionary<string, int> GetFactsRowCounts()
        {
            var rowCounts = new Dictionary<string, int>();
            try
            {
                var facts = GetFactsFromDWH();
                foreach (var fact in facts)
                {
                    // One COUNT query per fact table, with a three-part name built from the
                    // warehouse name, the schema and the table, each with closing brackets
                    // doubled.
                    var query = "SELECT COUNT(*) as Count FROM [{0}].[{1}].[{2}]";
                    query = string.Format(query, DataSource.DatabaseName?.Replace("]", "]]"), fact.Value.Replace("]", "]]"), fact.Key.Replace("]", "]]"));

                    using (ConnectorCommand = CreateSqlCommand(query))
                    {
                        using (var reader = ConnectorCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                rowCounts.Add(fact.Key, int.Parse(reader["Count"].ToString()));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return rowCounts;
        }

        /// <summary>
        /// Call SQL sp "[setup].[DropIndexStageALL]" for one stage table, before it is loaded
        /// </summary>
        /// <param name="tableNameStage">Stage table to drop the indexes of</param>
        /// <returns>TRUE when the indexes were dropped.</returns>
        public bool DropIndex(string tableNameStage)
        {
            try
            {
                // Unlike the stage wrappers, this call has no cancellation check, timing or output
                // handling; a procedure without @TableList runs with no table set, and only
                // SqlException is wrapped, as ERROR_113.
                ConnectorCommand = CreateSqlCommand("setup.DropIndexStageALL");
                ConnectorCommand.CommandType = CommandType.StoredProcedure;
                SqlCommandBuilder.DeriveParameters(ConnectorCommand);
                if (ConnectorCommand.Parameters.Contains("@TableList"))
                    ConnectorCommand.Parameters["@TableList"].Value = "'" + tableNameStage + "'";
                ConnectorCommand.ExecuteNonQuery();
                return true;
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_113", "Table ID: " + tableNameStage
                        + "\n" + sqlex.Message4BI(), sqlex, "DataWarehouseConnector.DropIndex");
            }
        }
    }
}
