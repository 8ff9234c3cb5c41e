/*
 * Registers a data source in the warehouse's setup tables and then loads the users and groups that
 * are tied to it. DeployDataSource first makes sure the warehouse connection and framework exist
 * and creates the linked server. It fills in a missing collation, then inserts the data source row
 * through InitDBDataSource. The id returned by that insert is passed in turn to the company, table
 * and column, extension-table and exception inserts, and deployment stops at the first step that
 * returns false. The same id is kept on ds.IntegerID, which RefreshDSUserData reads when it tags
 * user and group rows. For cloud sources, an access token is fetched and stored on ds.ADF before
 * any permission lookup that receives ds or ds.ADF.
 */
using Microsoft.Data.SqlClient;
using GetTokenResult = RenveRex.AccessToken.GetTokenResult;
using RenveRex.ADF.Model;
using RenveRex.ADF.Model.Helpers.DB;
using static RenveRex.ADF.Model.Helpers.DB.DbScripts;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.General.Database;
using RenveRex.Model.General.SetupDeploy;
using RenveRex.Model.Interface;
using RenveRex.Model.Nav;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.RoboticTests;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Principal;

namespace RenveRex.Deployment
{
    /// <summary>
    /// The NAV/Business Central data source deployment and the user refresh that follows it, moved
    /// from DeployStage (which is not built).
    /// </summary>
    public partial class DeployStageWorker
    {
        // MERGE/OVERWRITE: TABLES IN LIST BELLOW SHOULD BE PROCESSED TOGETHER WITH REST OF FW TABLES
        public static List<DBDWHSchemaTables> NavDefaultKeepTables
        {
            // Builds a new list on every read, so a caller can add to or remove from the result
            // without changing what the next read returns.
            get
            {
                return new List<DBDWHSchemaTables>
                {
                    new DBDWHSchemaTables("metadata", "NAV", true),
                    new DBDWHSchemaTables("metadata", "NAV_All_Datasources", true),
                    new DBDWHSchemaTables("setup", "ExecutionLog", true),
                    new DBDWHSchemaTables("setup", "ExecutionLogTabular", true),
                    new DBDWHSchemaTables("setup", "DWTable", true),
                    new DBDWHSchemaTables("setup", "DWTableSourceTable", true),
                };
            }
        }

        /// <summary>
        /// Writes one row per column of every extension table, one query per row, and returns true
        /// once all of them ran without throwing. An empty TableListExt, or tables with no columns,
        /// return true with no queries run. Any exception, including connection failures, comes
        /// back as false.
        /// </summary>
        protected bool InitDBTablesExt(int dsID, DatabaseDataSource ds)
        {
            try
            {
                string sql = string.Empty;

                foreach (TableStructure itableExt in ds.TableListExt)
                {
                    foreach (ColumnStructure icolumnsExt in itableExt.Columns)
                    {
                        // Ids are passed as strings and the statement targets the warehouse
                        // database by name.
                        sql = DatabaseSqlScripts.InsertDataSourceTableExt(Instance.WarehouseDataSource.DatabaseName, itableExt.TableID.ToString(), dsID.ToString(), itableExt.TableNameSql, itableExt.TableNameStage, icolumnsExt.ColumnNameSql, icolumnsExt.ColumnNameStage);
                        int? resInner1 = (int?)DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(sql);
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// For each selected merged table found in this source's TableList by stage name, inserts
        /// the table row, reads its id from the first result column, and then writes the selected
        /// columns as one GO-separated batch. A source with no selected company skips every table
        /// and still returns true. ConnectorException is rethrown unchanged, and any other
        /// exception is wrapped as ERROR_74.
        /// </summary>
        protected bool InitDBTablesAndColumns(int dsID, DatabaseDataSource ds)
        {
            try
            {
                string sql = string.Empty;

                // The merged tables belong to the instance and are shared by all its sources; a
                // selected table absent from this source is simply skipped.
                List<MergedTable> mergTables = Instance.MergedTableCollection.Where(mt => mt.IsSelected).ToList();
                foreach (MergedTable mTable in mergTables)
                {
                    TableStructure table = ds.TableList.FirstOrDefault(nt => nt.TableNameStage == mTable.TableNameStage);
                    if (table != null && ds.Companies.Where(c => c.IsSelected).Count() > 0)
                    {
                        DataSourceReference mergedTableDSRef = null;
                        // Cloud sources match references by CloudDSID against CloudDataSourceID,
                        // and on-premises sources match by DataSourceID against ID.
                        // SingleOrDefault throws if two references match, which ends up as
                        // ERROR_74 below.
                        if (ds.IsCloudSource)
                            mergedTableDSRef = mTable.DataSourceReferences.SingleOrDefault(mt => mt.CloudDSID == ds.CloudDataSourceID);
                        else
                            mergedTableDSRef = mTable.DataSourceReferences.SingleOrDefault(mt => mt.DataSourceID == ds.ID);
                        // A selected table with no reference to this source ends the whole method
                        // with false; rows already inserted for earlier tables stay in place.
                        if (mergedTableDSRef == null)
                            return false;
                        // Booleans are sent through ToString, giving "True" or "False". The last
                        // argument is "0" when FromTac is true and "1" otherwise.
                        sql = DatabaseSqlScripts.InsertDataSourceTable(Instance.WarehouseDataSource.DatabaseName,
                        table.TableID.ToString(),
                        dsID.ToString(),
                        mergedTableDSRef.OriginalSqlObjectName,
                        mTable.TableNameStage,
                        table.CommonTable,
                        mergedTableDSRef.CheckForDeletedRecords.ToString(),
                        mTable.AutoCreateCI.ToString(),
                        mTable.AutoUpdateStats.ToString(),
                        table.TableNameExt,
                        (table.FromTac) ? "0" : "1");

                        // The first column of the insert's result is the table's id and is
                        // embedded as text in every column insert below. A null therefore stops
                        // the method before any column is written.
                        int? resInner1 = (int?)DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(sql);
                        if (!resInner1.HasValue)
                        {
                            return false;
                        }

                        // Clears the table insert so the column batch starts empty.
                        sql = string.Empty;

                        foreach (MergedColumn column in mTable.MergedColumns.Where(mc => mc.IsSelected))
                        {
                            DataSourceReference mergedColumnDSRef = null;
                            if (ds.IsCloudSource)
                                mergedColumnDSRef = column.DataSourceReferences.SingleOrDefault(mt => mt.CloudDSID == ds.CloudDataSourceID);
                            else
                                mergedColumnDSRef = column.DataSourceReferences.SingleOrDefault(mt => mt.DataSourceID == ds.ID);
                            // A column with a reference to this source is written with the
                            // reference's SqlObjectName, flag "1" and any filter. A column without
                            // one falls back to the merged ColumnNameSQL, flag "0" and no filter.
                            if (!mergedColumnDSRef.IsNull())
                            {
                                string filterdata = string.Empty;
                                if (column.DataSourceReferences != null && column.DataSourceReferences.Count > 0)
                                {
                                    // The filter is taken from the first reference whose
                                    // DataSourceID equals ds.ID and that has IsFilterAdded set; a
                                    // null ColumnFilterData leaves the filter empty.
                                    var refIsFilterAdded = column.DataSourceReferences.Where(l => ds.ID == l.DataSourceID && l.IsFilterAdded).FirstOrDefault();
                                    if (refIsFilterAdded != null && refIsFilterAdded.ColumnFilterData != null)
                                    {
                                        filterdata = refIsFilterAdded.ColumnFilterData;
                                    }
                                }

                                // Every statement is followed by a GO line, so three selected
                                // columns give three inserts, each ending in "\nGO\n", sent as one
                                // script.
                                sql += DatabaseSqlScripts.InsertDataSourceColumn(Instance.WarehouseDataSource.DatabaseName,
                                resInner1.ToString(),
                                column.ColumnID,
                                mergedColumnDSRef.SqlObjectName,
                                column.ColumnNameStage,
                                column.Type,
                                column.IsPartOfPrimaryKey,
                                "1",
                                filterdata) + "\nGO\n";
                            }
                            else
                            {
                                sql += DatabaseSqlScripts.InsertDataSourceColumn(Instance.WarehouseDataSource.DatabaseName,
                                resInner1.ToString(),
                                column.ColumnID,
                                column.ColumnNameSQL,
                                column.ColumnNameStage,
                                column.Type,
                                column.IsPartOfPrimaryKey,
                                "0", "") + "\nGO\n";
                            }
                        }

                        // A table with no selected columns leaves sql empty, and no batch is run.
                        if (sql != string.Empty)
                            if (!DataWarehouseConnector.ExecuteSqlScripts(sql, true))
                            {
                                return false;
                            }
                    }
                }
                return true;
            }
            catch (ConnectorException)
            {
                // Rethrown as is, so callers still see connector failures with their own type.
                throw;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_74", e.Message4BI(), e, $"{nameof(DeployStageWorker)}.{nameof(InitDBTablesAndColumns)}");
            }
        }

        /// <summary>
        /// Inserts the data source row and returns the id from the first result column, or null
        /// when that value is null. A cloud source uses the cloud script, which also takes
        /// CloudDataSourceID and the environment name. UseAsianCharacters decides whether CodePage
        /// is sent as its integer value or as -1.
        /// </summary>
        protected int? InitDBDataSource(DatabaseDataSource ds)
        {
            // An empty name, as for every cloud source, makes the server name argument fall back
            // to ServerInstanceName.
            string mgtSQLServerName = ReadDataSourceSQLServerName(ds);
            string sql = "";

            if (ds.UseAsianCharacters)
            {
                // In tenant mode with a non-empty DatabaseNameApp, that name is recorded instead
                // of DatabaseName; the same choice is repeated in all four branches.
                if (ds.IsCloudSource)
                    sql = DatabaseSqlScripts.InsertSetupDataSourceCloud(Instance.WarehouseDataSource.DatabaseName, ds.ServerInstanceName, (mgtSQLServerName == "") ? ds.ServerInstanceName : mgtSQLServerName, (ds.IsTenantMode && !string.IsNullOrEmpty(ds.DatabaseNameApp)) ? ds.DatabaseNameApp : ds.DatabaseName, ds.DataSourceVersion, (int)ds.CodePage, ds.SQLCollation, ds.IsDataSourceAzure, ds.CloudDataSourceID, ds.ADF.BCEnviromentName);
                else
                    sql = DatabaseSqlScripts.InsertSetupDataSource(Instance.WarehouseDataSource.DatabaseName, ds.ServerInstanceName, (mgtSQLServerName == "") ? ds.ServerInstanceName : mgtSQLServerName, (ds.IsTenantMode && !string.IsNullOrEmpty(ds.DatabaseNameApp)) ? ds.DatabaseNameApp : ds.DatabaseName, ds.DataSourceVersion, (int)ds.CodePage, ds.SQLCollation, ds.IsDataSourceAzure);
            }
            else
            {
                if (ds.IsCloudSource)
                    sql = DatabaseSqlScripts.InsertSetupDataSourceCloud(Instance.WarehouseDataSource.DatabaseName, ds.ServerInstanceName, (mgtSQLServerName == "") ? ds.ServerInstanceName : mgtSQLServerName, (ds.IsTenantMode && !string.IsNullOrEmpty(ds.DatabaseNameApp)) ? ds.DatabaseNameApp : ds.DatabaseName, ds.DataSourceVersion, -1, ds.SQLCollation, ds.IsDataSourceAzure, ds.CloudDataSourceID, ds.ADF.BCEnviromentName);
                else
                    sql = DatabaseSqlScripts.InsertSetupDataSource(Instance.WarehouseDataSource.DatabaseName, ds.ServerInstanceName, (mgtSQLServerName == "") ? ds.ServerInstanceName : mgtSQLServerName, (ds.IsTenantMode && !string.IsNullOrEmpty(ds.DatabaseNameApp)) ? ds.DatabaseNameApp : ds.DatabaseName, ds.DataSourceVersion, -1, ds.SQLCollation, ds.IsDataSourceAzure);
            }

            // The first column must hold an int or null; a value of any other type makes this cast
            // throw.
            int? res = (int?)DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(sql);
            if (!res.HasValue)
            {
                return null;
            }
            return res;
        }

        /// <summary>
        /// The order matters: the linked server must exist before its collation is read and the
        /// data source row is inserted, and the returned id is then used for companies, tables,
        /// extension tables and exceptions. A warehouse that does not exist yet (a new instance's
        /// first source) is created with its framework first, as the stage deploy creates it; one
        /// with no setup tables (created empty by the Business Central online add) gets its
        /// framework too.
        /// </summary>
        public bool DeployDataSource(DatabaseDataSource ds)
        {
            // Cloud sources are logged by environment name, and others as server/database.
            logger.LogInfo("INFO_191", (ds.IsCloudSource) ? ds.ADF.BCEnviromentName : ds.ServerInstanceName + "/" + ds.DatabaseName);

            // When no connection is open and connecting fails, the warehouse is treated as
            // missing. It is created, reopened and given its framework, and _isNewDatabase is set.
            if (!DataWarehouseConnector.IsConnectionOpen() && !DataWarehouseConnector.Connect())
            {
                _isNewDatabase = true;
                if (!CreateDatabases() || !DataWarehouseConnector.OpenConnection(true) || !CreateFramework(logger))
                    return false;
            }
            // Makes sure a connection is open before the setup schema is queried.
            if (!DataWarehouseConnector.IsConnectionOpen())
                DataWarehouseConnector.OpenConnection();
            // A warehouse with no base tables in the setup schema gets the framework as well, and
            // is also marked as new.
            if (DataWarehouseConnector.GetSchemaTableDWH("setup", "BASE TABLE").Count == 0)
            {
                _isNewDatabase = true;
                if (!CreateFramework(logger))
                    return false;
            }

            // An AX source (added on an AX instance) is deployed as the stage deploy deploys its AX
            // sources: registered with its companies, then its tables, columns and exceptions.
            if (ds is RenveRex.Model.AX.AXDatabaseDataSource)
            {
                // First throws when no AX source of the instance has this ID. Both the deploy and
                // InitDataSourceData must succeed for true.
                var axDataSource = RenveRex.Model.Dynamics.AX.AXDataSource.OfInstance(Instance).First(x => x.ID == ds.ID);
                return DeployDataSource(axDataSource) && InitDataSourceData(axDataSource);
            }

            // From here on, a false from any step ends deployment, and rows written by earlier
            // steps stay in place.
            if (!InitDBLinkedServer(ds))
                return false;

            // The collation is read from the source only when it is not already set.
            if (ds.SQLCollation == null)
                ds.SQLCollation = SQLCollationFromDataSource(ds);

            int? dsID = InitDBDataSource(ds);
            if (!dsID.HasValue)
            {
                return false;
            }

            // Kept on the source so the user and permission loads can tag their rows with this id.
            ds.IntegerID = dsID.Value;

            // Only companies marked IsSelected are registered.
            if (!InitDBCompany(dsID.Value, ds.Companies.Where(c => c.IsSelected)))
                return false;

            if (!InitDBTablesAndColumns(dsID.Value, ds))
                return false;

            if (!InitDBTablesExt(dsID.Value, ds))
                return false;

            if (!InitDBExceptions(dsID.Value, ds))
                return false;

            return true;
        }

        /// <summary>
        /// Loads users, and groups where available, into warehouse tables tagged with ds.IntegerID,
        /// so DeployDataSource must have set that id first. With an on-premises Analysis Services
        /// server, cloud sources list logins after a token refresh, while other sources read the
        /// machine domain's directory and fall back to the current Windows identity. Otherwise the
        /// work goes to InitCloudPermissions or InitDBUsersOnPremise, and their bool result is not
        /// checked here.
        /// </summary>
        private void RefreshDSUserData(DatabaseDataSource ds)
        {
            if (AnalysisConnector.AnalysisServerCore.ServerLocation == Microsoft.AnalysisServices.ServerLocation.OnPremise)
            {
                if (ds.IsCloudSource)
                {
                    // Any exception in this branch is caught and dropped, leaving no users
                    // written.
                    try
                    {
                        string cn = Instance.WarehouseDataSource.GetConnectionString(true);
                        GetTokenResult tokenRes;
                        // Robotic test mode uses its own refresh for interactive tokens;
                        // secret-based tokens are fetched the same way in both modes. Result
                        // blocks until the token task ends.
                        if (!RoboticTestsHandler.IsRoboticMode)
                        {
                            if (ds.ADF.TokenType == GetTokenType.UserInteraction)
                                tokenRes = GetAccessToken.RefreshToken(ds.ADF).Result;
                            else
                                tokenRes = GetAccessToken.GetTokenWithSecret(ds.ADF).Result;
                        }
                        else
                        {
                            if (ds.ADF.TokenType == GetTokenType.UserInteraction)
                                tokenRes = GetAccessToken.RefreshTokenRoboticTests(ds.ADF).Result;
                            else
                                tokenRes = GetAccessToken.GetTokenWithSecret(ds.ADF).Result;
                        }

                        // The token is set on ds.ADF before GetWindowsLogin, which receives ds.
                        ds.ADF.BCAccessToken = tokenRes.AccessToken;

                        List<BI4ADUser> users = DbScripts.GetWindowsLogin(ds);
                        DbScripts.InsertUserToSql(users, cn, ds.IntegerID);
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    try
                    {
                        // Any exception from the directory lookups or the inserts switches to the
                        // fallback below, which runs both inserts again.
                        string domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                        List<BI4ADUser> users = DbScripts.GetUsersFromAD(domain);
                        List<BI4ADGroups> groups = DbScripts.GetGroupsFromAD(domain);

                        DbScripts.InsertUserToSql(users, Instance.WarehouseDataSource.GetConnectionString(true), ds.IntegerID);
                        DbScripts.InsertUserGroupsToSql(groups, Instance.WarehouseDataSource.GetConnectionString(true), ds.IntegerID);
                    }
                    catch
                    {
                        // COULD NOT ACCESS AD CREDENTIAL - INSERT CURRENT WINDOWS USER - only user no nested groups

                        List<BI4ADUser> users = new List<BI4ADUser>();
                        List<BI4ADGroups> groups = new List<BI4ADGroups>();

                        users.Add(new BI4ADUser(WindowsIdentity.GetCurrent().Name, WindowsIdentity.GetCurrent().Name));

                        // The groups come from the current Windows token, so memberships reached
                        // only through nesting are not listed.
                        List<IdentityReference> groupsref = WindowsIdentity.GetCurrent().Groups.ToList();
                        foreach (IdentityReference groupref in groupsref)
                        {
                            // Use NTAccount type because the domain in the group name is used when granting the permission
                            groups.Add(new BI4ADGroups(groupref.Translate(typeof(NTAccount)).Value, groupref.Translate(typeof(NTAccount)).Value));
                        }

                        DbScripts.InsertUserToSql(users, Instance.WarehouseDataSource.GetConnectionString(true), ds.IntegerID);
                        DbScripts.InsertUserGroupsToSql(groups, Instance.WarehouseDataSource.GetConnectionString(true), ds.IntegerID);
                    }
                }
            }
            else
            {
                if (ds.IsCloudSource)
                    InitCloudPermissions(ds.IntegerID, ds);
                else
                    InitDBUsersOnPremise(ds.IntegerID, ds);
            }
        }

        /// <summary>
        /// Reads the user names from the source database, then inserts one parameterized row per
        /// user into setup.DataSourceUsers over one connection. Returns false when the read yields
        /// null or when any insert throws; rows already inserted stay in place.
        /// </summary>
        protected bool InitDBUsersOnPremise(int dsID, DatabaseDataSource ds)
        {
            try
            {
                List<BI4ADUser> bc_users_list = new List<BI4ADUser>();

                string cn = Instance.WarehouseDataSource.GetConnectionString(true);
                bc_users_list = GetUsersFromBCOnPremise(ds, cn);

                if (bc_users_list == null)
                    return false;

                // The values go in as parameters, so user names are never spliced into the SQL
                // text.
                string insert_string = "insert into [setup].[DataSourceUsers](DataSourceID, Username, Authentication) values(@DataSourceID, @Username, @Authentication)";

                using (Microsoft.Data.SqlClient.SqlConnection conn_string = new Microsoft.Data.SqlClient.SqlConnection(cn))
                {
                    conn_string.Open();
                    foreach (BI4ADUser item in bc_users_list)
                    {
                        // A new command per user, all on the one open connection.
                        Microsoft.Data.SqlClient.SqlCommand cmd = new Microsoft.Data.SqlClient.SqlCommand(insert_string, conn_string);
                        cmd.Parameters.AddWithValue("@DataSourceID", dsID);
                        cmd.Parameters.AddWithValue("@Username", item.UserName);
                        cmd.Parameters.AddWithValue("@Authentication", item.Authentication);
                        cmd.ExecuteNonQuery();
                    }
                    conn_string.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a token the same way RefreshDSUserData does, reads the permission data, and inserts
        /// users, groups and group memberships, in that order, all tagged with dsID. Any failure
        /// returns false, and earlier inserts stay in place.
        /// </summary>
        protected bool InitCloudPermissions(int dsID, DatabaseDataSource ds)
        {
            try
            {
                string cn = Instance.WarehouseDataSource.GetConnectionString(true);

                GetTokenResult tokenRes;
                if (!RoboticTestsHandler.IsRoboticMode)
                {
                    if (ds.ADF.TokenType == GetTokenType.UserInteraction)
                        tokenRes = GetAccessToken.RefreshToken(ds.ADF).Result;
                    else
                        tokenRes = GetAccessToken.GetTokenWithSecret(ds.ADF).Result;
                }
                else
                {
                    if (ds.ADF.TokenType == GetTokenType.UserInteraction)
                        tokenRes = GetAccessToken.RefreshTokenRoboticTests(ds.ADF).Result;
                    else
                        tokenRes = GetAccessToken.GetTokenWithSecret(ds.ADF).Result;
                }

                // Must be set before GetPermissionsFromBC, which receives ds.ADF.
                ds.ADF.BCAccessToken = tokenRes.AccessToken;

                BCUserGroupData data = DbScripts.GetPermissionsFromBC(ds.ADF);
                DbScripts.InsertUserToSql(data.BCUserList, cn, dsID);
                DbScripts.InsertUserGroupsToSql(data.BCUserGroupsList, cn, dsID);
                DbScripts.InsertCloudUserGroupMembersToSql(data.BCUserGroupMembersList, cn, dsID);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null on any failure, which InitDBUsersOnPremise treats as failure, and an empty
        /// list when the User table has no rows.
        /// </summary>
        public static List<BI4ADUser> GetUsersFromBCOnPremise(DatabaseDataSource ds, string connectionString)
        {
            List<BI4ADUser> bc_users = new List<BI4ADUser>();

            try
            {
                using (Microsoft.Data.SqlClient.SqlConnection cmdb = new Microsoft.Data.SqlClient.SqlConnection(ds.GetConnectionString()))
                {
                    cmdb.Open();

                    // Doubling ] keeps the database name inside the bracketed identifier, so a]b
                    // becomes [a]]b].
                    Microsoft.Data.SqlClient.SqlCommand cmd = new Microsoft.Data.SqlClient.SqlCommand(string.Format(@"select [User Name] from [{0}].dbo.[User]", ds.DatabaseName?.Replace("]", "]]")), cmdb);

                    Microsoft.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        string cUsername = dr["User Name"].ToString();
                        bc_users.Add(new BI4ADUser((cUsername.IndexOf('\\') > -1) ? cUsername.Split('\\')[1] : cUsername, cUsername));
                    }

                    cmdb.Close();

                    return bc_users;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The source SQL server's own name (@@SERVERNAME), stored beside the name the instance
        /// connects by; empty for a cloud source, which has no SQL server to ask.
        /// </summary>
        private string ReadDataSourceSQLServerName(DatabaseDataSource ds)
        {
            if (ds.IsCloudSource)
                return string.Empty;
            using (SqlConnection connection = new SqlConnection(ds.GetConnectionString()))
            using (SqlCommand command = new SqlCommand("SELECT @@SERVERNAME", connection))
            {
                connection.Open();
                // A null result becomes an empty string, which InitDBDataSource replaces with
                // ServerInstanceName.
                return Convert.ToString(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// The source database's collation, read by the source's connector (a tenant source reads
        /// its application database; a cloud source the warehouse database's).
        /// </summary>
        private string SQLCollationFromDataSource(DatabaseDataSource ds)
        {
            // The tenant type gets the tenant connector and every other source the standard one;
            // the connector is disposed when the block ends.
            using (IDynamicsDatabaseConnector sourceConnector = ds is NavDatabaseDataSourceTenat ? (IDynamicsDatabaseConnector)Connector.GetNavDatabaseConnectorTenat(ds) : Connector.GetNavDatabaseConnector(ds))
            {
                sourceConnector.GetSQLCollation(ds.IsCloudSource ? Instance.WarehouseDataSource.GetConnectionString(true) : string.Empty);
                // The value returned is ds.SQLCollation as it stands after the connector call, not
                // a value taken from that call.
                return ds.SQLCollation;
            }
        }
    }
}
