/*
 * Builds, fills, processes and inspects one multidimensional Analysis Services database through
 * the AMO object model. The server and database objects are kept by the inherited core and reached
 * through the two typed properties; Init, CreateDatabase and ConnectToDatabase set them, and most
 * other methods return false or throw while they are null. FillDatasourceView and AddDimensions
 * find the data source view by the name "RenveRex", so PrepareForDeploy or CreateDataSource must
 * run before them. Roles and permissions move through "<ID>_Database.xml" files under the instance
 * folder, and GetAnalysisInfo and SetAnalysisInfo expose visibility as an editable tree. Most
 * failures are rewrapped as AnalysisConnectorException carrying an error code.
 */
using Microsoft.AnalysisServices;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Text;
using RenveRex.Data.Module;
using RenveRex.Mef;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.SqlConnector.Database;
using RenveRex.SqlConnector.Database.Analysis;
using RenveRex.SSIS.Model;
using RenveRex.Utility.SSIS;
using RenveRex.Tasking;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using Microsoft.SqlServer.Server;
using RenveRex.SSIS.Service;

namespace RenveRex.SqlConnector
{
    /// <summary>
    /// Inherits the server connection and data source settings from AnalysisDatabaseConnectorCore
    /// and adds the AMO-specific work on top of them.
    /// </summary>
    public class AnalysisDatabaseConnector : AnalysisDatabaseConnectorCore, IAnalysisDatabaseConnector, IAnalysisDatabaseConnectorCore, IDisposable
    {
        /// <summary>
        /// The core stores the server under a looser type. The `as` cast gives null before Init has
        /// set it, and also if the stored object is not an AMO Server, which is why Init treats
        /// null as "not created yet".
        /// </summary>
        public Server AnalysisServer
        {
            get { return (AnalysisServerCore as Server); }
        }

        /// <summary>
        /// Null until CreateDatabase creates a database or ConnectToDatabase finds one; many
        /// methods below return false or do nothing while it is null.
        /// </summary>
        public Microsoft.AnalysisServices.Database AnalysisDatabase
        {
            get { return (AnalysisDatabaseCore as Microsoft.AnalysisServices.Database); }
        }

        #region Init

        /// <summary>
        /// Only forwards the instance settings and logger to the core; no AMO object is created
        /// here.
        /// </summary>
        public AnalysisDatabaseConnector(RalreTo instance, ILoggerService loggerService) : base(instance, loggerService)
        {

        }

        /// <summary>
        /// The AMO Server object is created only once. When a server object is already present it
        /// is kept, so repeated calls do not replace an existing connection.
        /// </summary>
        protected override void Init()
        {
            if (AnalysisServer == null)
            {
                try
                {
                    // Only constructs the object. Connecting to a real server happens through
                    // ConnectToServer, which DropDatabase and DatabaseExists call on demand.
                    SetAnalysisServer(new Server());
                }
                catch (Exception ex)
                {
                    // A user cancellation gets its own code, ERROR_162, so it can be told apart
                    // from a general construction failure reported as ERROR_92.
                    if (ex.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", ex.Message4BI(), ex, "AnalysisDatabaseConnector.Init");

                    throw new AnalysisConnectorException("ERROR_92", ex.Message4BI(), ex, "AnalysisDatabaseConnector.Init");
                }
            }
        }
        #endregion

        /// <summary>
        /// Create a new data OLAP database with the specified name.
        /// </summary>
        /// <param name="databaseName"></param>
        /// <returns></returns>
        protected override bool CreateDatabase(string databaseName)
        {
            try
            {
                // The database is created only when no database of that name exists. If one
                // exists, true is returned and AnalysisDatabase is not changed, so it keeps
                // whatever database was selected before; calling this with an existing name right
                // after Init leaves AnalysisDatabase null.
                if (AnalysisServer.Databases.FindByName(databaseName) == null)
                {
                    SetAnalysisDatabase(AnalysisServer.Databases.Add(databaseName));
                    // Adding to the Databases collection only changes the local model; this Update
                    // with ExpandFull sends the new database and everything under it to the
                    // server.
                    AnalysisDatabase.Update(UpdateOptions.ExpandFull);
                }
                return true;
            }
            catch (RuntimeBinderException binderEx)
            {

                // Runtime binder failures get the same message handling as the other errors: when
                // the message mentions Tabular, a help line is appended before it is rethrown as
                // ERROR_97.
                string message = binderEx.Message4BI();
                if (message.Contains("Tabular")) message += "\n" + "Help link: http://support.microsoft.com/kb/2683293";

                throw new AnalysisConnectorException("ERROR_97", message, binderEx, "AnalysisDatabaseConnector.CreateAnalysisDatabase");
            }
            catch (AnalysisConnectorException exc)
            {
                // Errors already wrapped by this connector are wrapped again as ERROR_97 and,
                // unlike the general catch below, are not checked for user cancellation.
                var message = exc.Message4BI();
                if (message.Contains("Tabular")) message += "\n" + "Help link: http://support.microsoft.com/kb/2683293";

                throw new AnalysisConnectorException("ERROR_97", message, exc, "AnalysisDatabaseConnector.CreateAnalysisDatabase");
            }
            catch (Exception exc)
            {
                string message = exc.Message4BI();
                if (message.Contains("Tabular")) message += "\n" + "Help link: http://support.microsoft.com/kb/2683293";

                // The cancellation check comes before the general ERROR_97, so a cancelled create
                // reports ERROR_162 with the same augmented message.
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", message, exc, "AnalysisDatabaseConnector.CreateAnalysisDatabase");
                throw new AnalysisConnectorException("ERROR_97", message, exc, "AnalysisDatabaseConnector.CreateAnalysisDatabase");
            }
        }

        /// <summary>
        /// It drops the previously created database.
        /// </summary>
        /// <param name="databasename"></param>
        /// <returns></returns>
        public override bool DropDatabase(string databasename)
        {
            try
            {
                // Connects on demand, so this can be called before any explicit server connection.
                if (!IsConnectedToServer()) ConnectToServer();

                Microsoft.AnalysisServices.Database db = AnalysisServer.Databases.FindByName(databasename);
                // An unknown name is not an error: nothing is dropped and the method still returns
                // true.
                if (db!=null)
                {
                    // Drop deletes the database on the server. Removing it from the local
                    // Databases collection and refreshing the server object keep the in-memory
                    // model in step, so a later FindByName or ContainsName no longer sees it.
                    db.Drop();
                    AnalysisServer.Databases.Remove(db);
                    AnalysisServer.Refresh();
                }
            }
            catch (Exception exc)
            {
                throw new AnalysisConnectorException("ERROR_96", exc.Message4BI(), exc, "AnalysisDatabaseConnector.DropDatabase");
            }
            return true;
        }

        /// <summary>
        /// It returns true if database exists.
        /// </summary>
        /// <param name="databasename"></param>
        /// <returns></returns>
        public override bool DatabaseExists(string databasename = "")
        {
            try
            {
                if (!IsConnectedToServer()) ConnectToServer();
                // An empty name falls back to the database configured on this connector's
                // DataSource. ConnectToDatabase and GetAnalysisInfo rely on this default.
                if (databasename == "") databasename = DataSource.DatabaseName;
                // Matches by name, not by ID, against the server object's Databases collection.
                if (AnalysisServer.Databases.ContainsName(databasename))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any failure, including a connection failure from ConnectToServer, is reported as
                // ERROR_224.
                throw new AnalysisConnectorException("ERROR_224", ex.Message4BI(), ex, "AnalysisDatabaseConnector.DatabaseExists");
            }
        }

        /// <summary>
        /// It connects AnalysisDatabase to a selected database on SSAS server.
        /// </summary>
        /// <param name="databaseName"></param>
        /// <returns></returns>
        public override bool ConnectToDatabase(string databaseName = "")
        {
            try
            {
                // The default name is resolved here as well. An empty configured name raises
                // ERROR_95 at once, and the handler below catches that exception and wraps it a
                // second time as ERROR_95.
                if (databaseName == string.Empty) databaseName = DataSource.DatabaseName;
                if (databaseName == string.Empty) throw new AnalysisConnectorException("ERROR_95", "Database name is not specified!", null, "AnalysisDatabaseConnector.ConnectToDatabase");

                // When the database does not exist, AnalysisDatabase is left as it was and the
                // method returns false instead of throwing; GetAnalysisInfo and SetAnalysisInfo
                // turn that false into their own ERROR_95.
                if (DatabaseExists(databaseName))
                {
                    // GetByName follows the DatabaseExists check, which has just confirmed that
                    // the name is present on the server.
                    SetAnalysisDatabase(AnalysisServer.Databases.GetByName(databaseName));
                    return true;
                }
            }
            catch (AnalysisConnectorException exception)
            {
                throw new AnalysisConnectorException("ERROR_95", exception.Message4BI(), exception, "AnalysisDatabaseConnector.ConnectToDatabase");
            }
            catch (Exception ex)
            {
                if (ex.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", ex.Message4BI(), ex, "AnalysisDatabaseConnector.ConnectToDatabase");

                throw new AnalysisConnectorException("ERROR_95", ex.Message4BI(), ex, "AnalysisDatabaseConnector.ConnectToDatabase");
            }

            return false;
        }

        /// <summary>
        /// It removes the AnalysisDatabase completely, to rebuild it form scrath again In case of deploy all and new generation of AnalysisDatabase objects (dims &cubes)
        /// </summary>
        /// <returns></returns>
        public override void PrepareForDeploy()
        {
            // Does nothing when no database is selected, so CreateDatabase or ConnectToDatabase
            // must run first.
            if (AnalysisDatabase != null)
            {
                // Roles survive the rebuild only when the deploy configuration asks to keep them.
                // Otherwise they are cleared along with the other collections and sent as removals
                // in the same Update.
                if (!this.Instance.DeployConfiguration.Analysis.KeepRolesAndPermissions) AnalysisDatabase.Roles.Clear();
                // The views are cleared so that CreateDataSource can reuse the name "RenveRex".
                // Nothing is removed on the server until the Update below, which sends the
                // removals and the new data source in one step.
                AnalysisDatabase.Dimensions.Clear();
                AnalysisDatabase.Cubes.Clear();
                AnalysisDatabase.DataSourceViews.Clear();
                AnalysisDatabase.DataSources.Clear();

                // create database datasource
                CreateDataSource(Instance.WarehouseDataSource);

                //assure that all will be removed from the server!
                AnalysisDatabase.Update(UpdateOptions.ExpandFull, Microsoft.AnalysisServices.UpdateMode.Default);
            }
        }

        /// <summary>
        /// It creates employed DataSource and it is used before connected to datawarehouse and filling the datasourceviews.
        /// </summary>
        /// <returns></returns>
        public override bool CreateDataSource(DatabaseDataSource WarehouseDataSource)
        {
            // Returns whatever CreateDataSourceView returns, which is true or an exception, so a
            // false result never comes from here.
            try
            {
                RelationalDataSource newDataSource = new RelationalDataSource();
                // The name comes from GetNewName based on "RenveRex". Later lookups find the data
                // source view by the exact name "RenveRex", which is why PrepareForDeploy clears
                // the collections before calling this.
                newDataSource = AnalysisDatabase.DataSources.Add(AnalysisDatabase.DataSources.GetNewName("RenveRex"));
                // The guard reads this connector's own DataSource, while every connection value
                // below comes from Instance.WarehouseDataSource. When ServerVersion is empty, the
                // data source stays in the local model without a connection string and without its
                // own Update.
                if (DataSource.ServerVersion != "")
                {
                    // The authentication type is reduced to a flag that is true for Windows
                    // authentication; the user name and password are passed alongside it in both
                    // cases.
                    newDataSource.ConnectionString = DataSource.GetAnalysisConnectionStringToDatawarehouse(
                        Instance.WarehouseDataSource.ServerInstanceName,
                        Instance.WarehouseDataSource.DatabaseName,
                        Instance.WarehouseDataSource.ServerVersion,
                        Instance.WarehouseDataSource.Credentials.AuthenticationType == AuthenticationType.Windows,
                        Instance.WarehouseDataSource.Credentials.UserName,
                        Instance.WarehouseDataSource.Credentials.Password);

                    // Sends the data source to the server before the view is created, so the
                    // view's DataSourceID points at an object the server already holds.
                    newDataSource.Update();
                }

                // use the filled relational datasource to create the datasourceview
                return CreateDataSourceView(newDataSource);
            }
            catch (AnalysisConnectorException exc)
            {
                throw new AnalysisConnectorException("ERROR_99", exc.Message4BI(), exc, "AnalysisDatabaseConnector.CreateDataSource");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.CreateDataSource");

                throw new AnalysisConnectorException("ERROR_99", exc.Message4BI(), exc, "AnalysisDatabaseConnector.CreateDataSource");
            }
        }

        /// <summary>
        /// It fills the all datasourceviews with tables from data warehouse by table names.
        /// </summary>
        /// <param name="tableNames"></param>
        /// <returns></returns>
        public bool FillDatasourceViews(List<string> tableNames, DatabaseDataSource WarehouseDataSource)
        {
            // The connection string is built before the try block, so a failure while building it
            // is not wrapped in an AnalysisConnectorException.
            string connstr = string.Empty;
            connstr = DatabaseDataSource.GetAnalysisDataSourceDwhConnection(WarehouseDataSource.ServerInstanceName, WarehouseDataSource.DatabaseName, WarehouseDataSource.ServerVersion, WarehouseDataSource.Credentials);

            try
            {
                // One SQL connection is opened and shared by all tables. The using block closes it
                // whether the loop completes or a table fails.
                using (SqlConnection sqlConn = new SqlConnection(connstr))
                {
                    sqlConn.Open();

                    // Each entry must look like "schema.table". Tables are loaded in list order
                    // and the first failure stops the loop; the view has already been sent to the
                    // server after each earlier table, so those tables stay.
                    foreach (string tableName in tableNames)
                    {
                        FillDatasourceView(sqlConn, tableName);
                    }
                }

                return true;
            }

            catch (SqlException exc)
            {
                // Only SQL errors raised outside FillDatasourceView reach this handler, mainly
                // from opening the connection. A SQL error inside FillDatasourceView is turned
                // into ERROR_103 there, arrives here as an AnalysisConnectorException, and ends up
                // as ERROR_104 wrapping ERROR_103.
                throw new AnalysisConnectorException("ERROR_103", exc.Message4BI(), exc, "AnalysisDatabaseConnector.FillDatasourceViews");
            }
            catch (AnalysisConnectorException exc)
            {
                throw new AnalysisConnectorException("ERROR_104", exc.Message4BI(), exc, "AnalysisDatabaseConnector.FillDatasourceViews");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.FillDatasourceViews");

                throw new AnalysisConnectorException("ERROR_104", exc.Message4BI(), exc, "AnalysisDatabaseConnector.FillDatasourceViews");
            }
        }

        #region DataSourceViews
        /// <summary>
        /// It creates the IXRAVEL defined (our) datasourceview from data source.
        /// </summary>
        /// <param name="dynamicDataSource"></param>
        /// <returns></returns>
        private bool CreateDataSourceView(Microsoft.AnalysisServices.RelationalDataSource dynamicDataSource)
        {
            try
            {
                Microsoft.AnalysisServices.DataSourceView newDataSourceView = new Microsoft.AnalysisServices.DataSourceView();
                // FillDatasourceView and AddDimensions find this view by the name "RenveRex". Only
                // a view that received exactly that name will be found.
                newDataSourceView = AnalysisDatabase.DataSourceViews.Add(AnalysisDatabase.DataSourceViews.GetNewName("RenveRex"));
                // The view refers to its data source by ID, which is what ties the two objects
                // together on the server.
                newDataSourceView.DataSourceID = dynamicDataSource.ID;
                // Starts with an empty DataSet as the schema; FillDatasourceView later adds one
                // DataTable per warehouse table into it.
                newDataSourceView.Schema = new DataSet();
                // The schema locale is the culture of the current thread at creation time, so it
                // can differ between machines that run the deploy.
                newDataSourceView.Schema.Locale = CultureInfo.CurrentCulture;
                // Sends the empty view to the server. Every later table fill sends the view again.
                newDataSourceView.Update();
                return true;
            }
            catch (AnalysisConnectorException exc)
            {
                throw new AnalysisConnectorException("ERROR_100", exc.Message4BI(), exc, "AnalysisDatabaseConnector.CreateDataSourceView");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.CreateDataSourceView");

                throw new AnalysisConnectorException("ERROR_100", exc.Message4BI(), exc, "AnalysisDatabaseConnector.CreateDataSourceView");
            }
        }

        /// <summary>
        /// it loads a specific table into the IXRAVEL (our) datasourceview
        /// </summary>
        /// <param name="sqlConn"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private bool FillDatasourceView(SqlConnection sqlConn, string tableName)
        {
            try
            {
                // Splits on dots: "dbo.Sales" gives schema "dbo", table "Sales" and view table
                // name "dbo_Sales". A name without a dot has no second part, so indexing it fails
                // and the error is reported as ERROR_104. For "a.b.c" only "a" and "b" are used.
                string[] splitted = tableName.Split('.');
                string tableSchema = splitted[0];
                string actualTableName = splitted[1];
                string newTableName = splitted[0] + "_" + splitted[1];

                // If no view is named "RenveRex", dsv is null and the next line fails, which
                // surfaces as ERROR_104.
                Microsoft.AnalysisServices.DataSourceView dsv =
                    AnalysisDatabase.DataSourceViews.FindByName("RenveRex");

                // A table already in the schema is removed so that it is rebuilt from the
                // warehouse's current columns; after the removal the following check passes and
                // the table is loaded again.
                if (dsv.Schema.Tables.Contains(newTableName))
                {
                    dsv.Schema.Tables.Remove(newTableName);
                }

                if (!dsv.Schema.Tables.Contains(newTableName))
                {
                    // Schema and table names are wrapped in brackets with every ']' doubled, so a
                    // table named "Sales]X" becomes [Sales]]X]. FillSchema below reads only the
                    // column layout; no rows are fetched.
                    SqlDataAdapter newDsvTable = new SqlDataAdapter("Select * from [" + tableSchema.Replace("]", "]]") + "].[" + actualTableName.Replace("]", "]]") + "]", sqlConn);
                    // AddWithKey makes FillSchema also add primary key information to the new
                    // DataTable.
                    newDsvTable.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    // FillSchema adds the table to the view's DataSet under the "schema_table"
                    // name with the source column names. tables[0] is that new table, and the loop
                    // below reaches the same table again through that name.
                    DataTable[] tables = newDsvTable.FillSchema(dsv.Schema, SchemaType.Source, newTableName);

                    // Extended Properties for PowerPivot
                    tables[0].ExtendedProperties.Add("TableType", "Table");
                    tables[0].ExtendedProperties.Add("DbSchemaName", tableSchema);
                    tables[0].ExtendedProperties.Add("DbTableName", actualTableName);
                    tables[0].ExtendedProperties.Add("FriendlyName", actualTableName);

                    // Each column gets DbColumnName and FriendlyName set to its own column name.
                    // The table has just been created, so these keys are not present yet and Add
                    // meets no duplicates.
                    for (int i = 0; i < dsv.Schema.Tables[newTableName].Columns.Count; i++)
                    {
                        dsv.Schema.Tables[newTableName].Columns[i].ExtendedProperties.Add("DbColumnName",
                            dsv.Schema.Tables[newTableName].Columns[i].ColumnName);

                        dsv.Schema.Tables[newTableName].Columns[i].ExtendedProperties.Add("FriendlyName",
                            dsv.Schema.Tables[newTableName].Columns[i].ColumnName);
                    }
                    // The view is sent to the server once per table, not once for the whole list.
                    dsv.Update();
                }

                return true;
            }
            catch (SqlException exc)
            {
                throw new AnalysisConnectorException("ERROR_103", exc.Message4BI(), exc, "AnalysisDatabaseConnector.FillDatasourceView");
            }
            catch (AnalysisConnectorException exc)
            {
                throw new AnalysisConnectorException("ERROR_104", exc.Message4BI(), exc, "AnalysisDatabaseConnector.FillDatasourceViews");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.FillDatasourceViews");

                throw new AnalysisConnectorException("ERROR_104", exc.Message4BI(), exc, "AnalysisDatabaseConnector.FillDatasourceViews");
            }
        }
        #endregion

        #region Roles and Permissions

        /// <summary>
        /// Returns the full paths of top-level files ending in "_Database.xml" under "0 Setup\Roles
        /// and Permissions", the same naming that SerializeRolesAndPermissions writes. A missing
        /// folder makes Directory.GetFiles throw.
        /// </summary>
        public IList<string> GetDBRolesFileNames(string instancepath)
        {
            var path = Path.Combine(instancepath, "0 Setup\\Roles and Permissions\\");
            return Directory.GetFiles(path, "*_Database.xml", SearchOption.TopDirectoryOnly).ToArray();
        }

        /// <summary>
        /// Returns false when no database is selected or when the folder holds no matching file.
        /// Otherwise it returns true after every file has been read, even if none matched the
        /// current database.
        /// </summary>
        public bool ApplyRolesAndPermissions(string instancepath)
        {
            try
            {
                if (AnalysisDatabase != null)
                {
                    var dbRolesFileNames2 = GetDBRolesFileNames(instancepath).ToArray();

                    if (dbRolesFileNames2.Count() > 0)
                    {
                        for (int i = 0; i < dbRolesFileNames2.Count(); i++)
                        {
                            // Each file is deserialized into a separate AMO Database object; a
                            // file that does not deserialize to a Database is skipped.
                            using (TextReader textReader = new StreamReader(dbRolesFileNames2[i]))
                            {
                                using (XmlReader xmlReader = XmlReader.Create(textReader))
                                {
                                    Microsoft.AnalysisServices.Database FileDatabase = new Microsoft.AnalysisServices.Database();
                                    FileDatabase = Utils.Deserialize(xmlReader, FileDatabase) as Microsoft.AnalysisServices.Database;
                                    // File Databases must only be using Roles, currenly there is only one process instance.

                                    if (FileDatabase != null)
                                    {
                                        // Four more copies are cloned from the file database. Each
                                        // permission step works on its own object graph, and the
                                        // original goes to ApplyRoles.
                                        Microsoft.AnalysisServices.Database FileDatabaseClone1 = new Microsoft.AnalysisServices.Database();
                                        FileDatabaseClone1 = FileDatabase.Clone();
                                        Microsoft.AnalysisServices.Database FileDatabaseClone2 = new Microsoft.AnalysisServices.Database();
                                        FileDatabaseClone2 = FileDatabase.Clone();
                                        Microsoft.AnalysisServices.Database FileDatabaseClone3 = new Microsoft.AnalysisServices.Database();
                                        FileDatabaseClone3 = FileDatabase.Clone();
                                        Microsoft.AnalysisServices.Database FileDatabaseClone4 = new Microsoft.AnalysisServices.Database();
                                        FileDatabaseClone4 = FileDatabase.Clone();

                                        //roles are separated into files, determined by the database id, this is so the file may be placed into the relevant database directory, this will ease deployment complications when instance circumstances change (such as extra sites being added to infrastructure)
                                        //this assumes dodgy work has not been done by the developer and the model has already had a round trip into visual studio (removing scriptobject attributes) before the xml file was deployed
                                        if (AnalysisDatabase.ID == FileDatabase.ID)
                                        {
                                            // Only a file whose database ID equals the current
                                            // database's ID is applied; files for other databases
                                            // are passed over without notice. Roles are applied
                                            // before the permission steps, which refer to roles by
                                            // RoleID.
                                            ApplyRoles(FileDatabase);
                                            ApplyDatabasePermission(FileDatabaseClone1);
                                            ApplyDataSourcePermission(FileDatabaseClone2);
                                            ApplyCubePermission(FileDatabaseClone3);
                                            ApplyDimensionPermissionAndAttributePermission(FileDatabaseClone4);
                                            
                                            // All five steps change only the local model. This
                                            // single ExpandFull Update sends the added roles and
                                            // permissions to the server together.
                                            AnalysisDatabase.Update(UpdateOptions.ExpandFull);
                                            FileDatabase = null;
                                            FileDatabaseClone1 = null;
                                            FileDatabaseClone2 = null;
                                            FileDatabaseClone3 = null;
                                            FileDatabaseClone4 = null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Errors become BI4Exception ERROR_282, with the caught exception's InnerException
                // passed as the inner exception. The Apply helpers rethrow a plain Exception built
                // from the message alone, so for their failures that inner exception is null.
                throw new BI4Exception("ERROR_282", ex.Message, ex.InnerException, "AnalysisDatabaseConnector.ApplyRolesAndPermissionsToSSAS");
            }
            finally
            {
                // Dispose runs on every exit from this method: after success, after either false
                // return and after an error.
                this.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Apply mining model permission for mining structure objects (roles)
        /// </summary>
        /// <param name="FileDatabaseClone5"></param>
        private void ApplyMiningModelPermission(Microsoft.AnalysisServices.Database FileDatabaseClone5)
        {
            try
            {
                // Collects the file's mining model permissions for every model whose structure ID
                // and model ID both exist on the server.
                List<MiningModelPermission> MsX = new List<MiningModelPermission>();

                foreach (MiningStructure msFile in FileDatabaseClone5.MiningStructures)
                {
                    foreach (MiningStructure msServer in AnalysisDatabase.MiningStructures)
                    {
                        if (msFile.ID == msServer.ID)
                        {
                            foreach (MiningModel modelFile in msFile.MiningModels)
                            {
                                foreach (MiningModel modelServer in msServer.MiningModels)
                                {
                                    if (modelFile.ID == modelServer.ID)
                                    {
                                        foreach (MiningModelPermission ms in modelFile.MiningModelPermissions)
                                        {
                                            MsX.Add(ms);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //server structures
                List<MiningModelPermission> serverDB = new List<MiningModelPermission>();
                foreach (MiningStructure dsServer in AnalysisDatabase.MiningStructures)
                {
                }

                //apply (local to server)
                foreach (MiningModelPermission ds in MsX.ToArray())
                {
                }
            }
            catch (Exception ex)
            {
                // Rethrows with the message only; the original exception type and stack are not
                // kept. The other Apply helpers below do the same.
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Apply mining structure permission (local to server) objects (roles)
        /// </summary>
        /// <param name="FileDatabaseClone5"></param>
        private void ApplyMiningStructurePermission(Microsoft.AnalysisServices.Database FileDatabaseClone5)
        {
            try
            {
                // Pairs file structures with server structures by ID; a file structure with no
                // server counterpart is ignored.
                List<MiningStructure> MsX = new List<MiningStructure>();

                foreach (MiningStructure msFile in FileDatabaseClone5.MiningStructures)
                {
                    foreach (MiningStructure msServer in AnalysisDatabase.MiningStructures)
                    {
                        if (msFile.ID == msServer.ID)
                        {
                            MsX.Add(msFile);
                        }
                    }
                }

                //server structures
                List<MiningStructure> serverDB = new List<MiningStructure>();
                // A snapshot of the server structures, taken before any permission is added.
                foreach (MiningStructure dsServer in AnalysisDatabase.MiningStructures)
                {
                    serverDB.Add(dsServer);
                }

                //apply (local to server)
                foreach (MiningStructure ds in MsX.ToArray())
                {
                    foreach (MiningStructure dbCom in serverDB.ToArray())
                    {
                        if (ds.ID == dbCom.ID)
                        {
                            foreach (MiningStructurePermission dsPer in ds.MiningStructurePermissions)
                            {
                                // Permissions whose ID already exists on the server structure are
                                // left untouched. Only new IDs are added, with role, name and ID
                                // taken from the file.
                                if (AnalysisDatabase.MiningStructures[dbCom.ID].MiningStructurePermissions.Find(dsPer.ID) == null)
                                {
                                    MiningStructurePermission newDBPer =
                                        AnalysisDatabase.MiningStructures[dbCom.ID].MiningStructurePermissions.Add(
                                            dsPer.RoleID,
                                            dsPer.Name, dsPer.ID);

                                    // Only the Process, Read and Write flags are copied onto the
                                    // new permission.
                                    newDBPer.Process = dsPer.Process;
                                    newDBPer.Read = dsPer.Read;
                                    newDBPer.Write = dsPer.Write;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //Data Sources: listing/creation/permissions
        private void ApplyDataSources(Microsoft.AnalysisServices.Database FileDatabaseClone5)
        {
            try
            {
                // Collects the file data sources whose ID matches a server data source, then
                // applies connection details and permissions to the matching server objects.
                List<DataSource> dsX = new List<DataSource>();
                XmlTextWriter xw = null;

                foreach (DataSource dsFile in FileDatabaseClone5.DataSources)
                {
                    foreach (DataSource dsServer in AnalysisDatabase.DataSources)
                    {
                        if (dsFile.ID == dsServer.ID)
                        {
                            dsX.Add(dsFile);
                        }
                    }
                }

                xw = null;
                // The XmlTextWriter paths are relative, so these files are written to the
                // process's current working directory.
                xw = new XmlTextWriter("LDataSourceFile.xml", System.Text.Encoding.UTF8);
                xw.Formatting = Formatting.Indented;
                Utils.Serialize(xw, dsX.FirstOrDefault(), false);
                xw.Close();
                //server Dss
                List<DataSource> serverDSs = new List<DataSource>();
                foreach (DataSource dsServer in AnalysisDatabase.DataSources)
                {
                    serverDSs.Add(dsServer);
                }

                xw = null;
                xw = new XmlTextWriter("newListDataSource.xml", System.Text.Encoding.UTF8);
                xw.Formatting = Formatting.Indented;
                Utils.Serialize(xw, serverDSs.FirstOrDefault(), false);
                xw.Close();

                xw = null;
                xw = new XmlTextWriter("ExistingDataSource.xml", System.Text.Encoding.UTF8);
                xw.Formatting = Formatting.Indented;                
                Utils.Serialize(xw, AnalysisDatabase.DataSources[serverDSs.FirstOrDefault().ID], false);
                xw.Close();

                //apply (local to server)
                foreach (DataSource ds in dsX.ToArray())
                {
                    foreach (DataSource dbDss in serverDSs.ToArray())
                    {
                        if (ds.ID == dbDss.ID)
                        {
                            //APPLY IMPERZONATION ID                             
                            if (AnalysisDatabase.DataSources[ds.ID].ImpersonationInfo != null)
                            {
                                // The file's impersonation settings replace the server's only when
                                // the server data source already has impersonation info; the
                                // connection string below follows the same rule.
                                AnalysisDatabase.DataSources[dbDss.ID].ImpersonationInfo = ds.ImpersonationInfo;
                            }

                            //APPLY Connection String information
                            if (AnalysisDatabase.DataSources[ds.ID].ConnectionString != null)
                            {
                                AnalysisDatabase.DataSources[dbDss.ID].ConnectionString = ds.ConnectionString;
                            }

                            //empty(parent) databases, dont have dimension ids to permission inport into, other databases have perimissions inported only
                            if (AnalysisDatabase.DataSources[ds.ID].Parent != null)
                            {
                                // Permissions are added only to a server data source that has a
                                // parent. Every file permission is added without an ID check,
                                // unlike in ApplyDataSourcePermission.
                                foreach (DataSourcePermission dsX1 in ds.DataSourcePermissions)
                                {
                                    AnalysisDatabase.DataSources[dbDss.ID].DataSourcePermissions.Add(dsX1);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Apply dimension permission and attribute permission (local to server) objects (roles)
        /// </summary>
        /// <param name="FileDatabaseClone4"></param>
        private void ApplyDimensionPermissionAndAttributePermission(Microsoft.AnalysisServices.Database FileDatabaseClone4)
        {
            try
            {
                List<Dimension> dsX1 = new List<Dimension>();
                foreach (Dimension dsFile in FileDatabaseClone4.Dimensions)
                {
                    foreach (Dimension dsServer in AnalysisDatabase.Dimensions)
                    {
                        if (dsFile.ID == dsServer.ID)
                        {
                            // A file dimension is added once per permission it holds, so a
                            // dimension with two permissions appears twice in dsX1 and one with
                            // none is not collected at all. On the second pass, the Find check
                            // below skips the permissions added on the first.
                            foreach (DimensionPermission dsPer in dsFile.DimensionPermissions)
                            {
                                dsX1.Add(dsFile);
                            }
                        }
                    }
                }

                //server Dbs
                List<Dimension> serverDimensions = new List<Dimension>();
                // A snapshot of the server dimensions, used for matching by ID.
                foreach (Dimension dsServer in AnalysisDatabase.Dimensions)
                {
                    serverDimensions.Add(dsServer);
                }


                //apply (local to server)
                foreach (Dimension ds in dsX1.ToArray())
                {
                    foreach (Dimension dbDimss in serverDimensions.ToArray())
                    {
                        if (ds.ID == dbDimss.ID)
                        {
                            foreach (DimensionPermission dsPer in ds.DimensionPermissions)
                            {
                                // A permission whose ID already exists on the server dimension is
                                // kept as it is, and its attribute permissions are not merged
                                // either.
                                if (AnalysisDatabase.Dimensions[dbDimss.ID].DimensionPermissions.Find(dsPer.ID) == null)
                                {
                                    DimensionPermission newDimPer =
                                        AnalysisDatabase.Dimensions[dbDimss.ID].DimensionPermissions.Add(dsPer.RoleID,
                                            dsPer.Name, dsPer.ID);

                                    // The new permission gets role, name and ID from the file,
                                    // then the Read, Write, ReadDefinition and Process settings.
                                    newDimPer.Read = dsPer.Read;
                                    newDimPer.Write = dsPer.Write;
                                    newDimPer.ReadDefinition = dsPer.ReadDefinition;
                                    newDimPer.Process = dsPer.Process;

                                    //empty(parent) databases, dont have attribute ids to permission inport into, other databases have perimissions inported only
                                    foreach (AttributePermission aliasClone in dsPer.AttributePermissions)
                                    {
                                        // Attribute permissions are copied only into a permission
                                        // created in this pass, one per attribute ID, with allowed
                                        // set, denied set and visual totals.
                                        if (newDimPer.AttributePermissions.Find(aliasClone.AttributeID) == null)
                                        {
                                            AttributePermission newD1Per = newDimPer.AttributePermissions.Add(aliasClone.AttributeID);
                                            newD1Per.AllowedSet = aliasClone.AllowedSet;
                                            newD1Per.DeniedSet = aliasClone.DeniedSet;
                                            newD1Per.VisualTotals = aliasClone.VisualTotals;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Apply cube permission objects (roles)
        /// </summary>
        /// <param name="FileDatabaseClone3"></param>
        private void ApplyCubePermission(Microsoft.AnalysisServices.Database FileDatabaseClone3)
        {
            try
            {
                List<Cube> dsX1 = new List<Cube>();
                foreach (Cube dsFile in FileDatabaseClone3.Cubes)
                {

                    foreach (Cube dsServer in AnalysisDatabase.Cubes)
                    {
                        if (dsFile.ID == dsServer.ID)
                        {
                            // As with dimensions, a cube is collected once per cube permission, so
                            // the same cube can be visited several times. CanAdd below decides
                            // whether each permission is added.
                            foreach (CubePermission dsPer in dsFile.CubePermissions)
                            {
                                dsX1.Add(dsFile);
                            }
                        }
                    }
                }

                //server Dbs
                List<Cube> serverCubes = new List<Cube>();
                foreach (Cube dsServer in AnalysisDatabase.Cubes)
                {
                    serverCubes.Add(dsServer);
                }


                //apply (local to server)
                foreach (Cube ds in dsX1.ToArray())
                {
                    foreach (Cube dbDimss in serverCubes.ToArray())
                    {
                        if (dbDimss.ID == ds.ID)
                        {
                            foreach (CubePermission dsPer in ds.CubePermissions)
                            {
                                string errMsg = string.Empty;

                                // CanAdd on the server cube's permission collection decides
                                // whether the file permission can be added; when it refuses, the
                                // permission and everything under it are skipped.
                                if (AnalysisDatabase.Cubes[ds.ID].CubePermissions.CanAdd(dsPer, out errMsg))
                                {
                                    // The new permission takes role, name and ID from the file,
                                    // followed by the four access flags.
                                    CubePermission newCubePer = AnalysisDatabase.Cubes[dbDimss.ID].CubePermissions.Add(
                                            dsPer.RoleID, dsPer.Name, dsPer.ID);

                                    newCubePer.Process = dsPer.Process;
                                    newCubePer.Read = dsPer.Read;
                                    newCubePer.Write = dsPer.Write;
                                    newCubePer.ReadSourceData = dsPer.ReadSourceData;

                                    //empty(parent) databases, dont have attribute ids to permission inport into, other databases have perimissions inported only
                                    foreach (CubeDimensionPermission dsPer1 in dsPer.DimensionPermissions)
                                    {
                                        // Cube dimension permissions are reached again through the
                                        // new cube permission's ID. They are added by cube
                                        // dimension ID and get description, read and write
                                        // settings from the file.
                                        CubeDimensionPermission newCD1Per = AnalysisDatabase.Cubes[dbDimss.ID].CubePermissions[dsPer.ID].DimensionPermissions.Add(dsPer1.CubeDimensionID);
                                        newCD1Per.Description = dsPer1.Description;
                                        newCD1Per.Read = dsPer1.Read;
                                        newCD1Per.Write = dsPer1.Write;

                                        // Attribute permissions under each cube dimension
                                        // permission are copied by attribute ID, with allowed and
                                        // denied sets, description and visual totals.
                                        foreach (AttributePermission dsPer2 in dsPer1.AttributePermissions)
                                        {
                                            AttributePermission newCD1Per2 =
                                                AnalysisDatabase.Cubes[dbDimss.ID].CubePermissions[dsPer.ID].
                                                    DimensionPermissions[dsPer1.CubeDimensionID].AttributePermissions
                                                    .Add(dsPer2.AttributeID);

                                            newCD1Per2.AllowedSet = dsPer2.AllowedSet;
                                            newCD1Per2.DeniedSet = dsPer2.DeniedSet;
                                            newCD1Per2.Description = dsPer2.Description;
                                            newCD1Per2.VisualTotals = dsPer2.VisualTotals;
                                        }
                                    }

                                    foreach (CellPermission cpX1 in dsPer.CellPermissions)
                                    {
                                        // Cell permissions are added by access type, then given
                                        // the file's expression, access and description.
                                        CellPermission newCD1Per3 = AnalysisDatabase.Cubes[dbDimss.ID].CubePermissions[dsPer.ID].CellPermissions.Add(cpX1.Access);
                                        newCD1Per3.Expression = cpX1.Expression;
                                        newCD1Per3.Access = cpX1.Access;
                                        newCD1Per3.Description = cpX1.Description;
                                        newCD1Per3.Expression = cpX1.Expression;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Apply data source permission objects (roles)
        /// </summary>
        /// <param name="FileDatabaseClone2"></param>
        private void ApplyDataSourcePermission(Microsoft.AnalysisServices.Database FileDatabaseClone2)
        {
            try
            {
                List<DataSource> dsX = new List<DataSource>();

                // Matches file data sources to server data sources by ID; file data sources with
                // no server counterpart are ignored.
                foreach (DataSource dsFile in FileDatabaseClone2.DataSources)
                {

                    foreach (DataSource dsServer in AnalysisDatabase.DataSources)
                    {
                        if (dsFile.ID == dsServer.ID)
                        {
                            dsX.Add(dsFile);
                        }
                    }
                }

                //server Dss
                List<DataSource> serverDSs = new List<DataSource>();
                foreach (DataSource dsServer in AnalysisDatabase.DataSources)
                {
                    serverDSs.Add(dsServer);
                }

                //apply (local to server)
                foreach (DataSource ds in dsX.ToArray())
                {
                    foreach (DataSource dbDss in serverDSs.ToArray())
                    {
                        if (ds.ID == dbDss.ID)
                        {
                            foreach (DataSourcePermission dsPer in ds.DataSourcePermissions)
                            {
                                // The existence check runs against the snapshot entry, which holds
                                // the server's own data source object.
                                if (dbDss.DataSourcePermissions.Find(dsPer.ID) == null)
                                {
                                    // Only new permission IDs are added; Process, ReadDefinition,
                                    // Read and Write come from the file.
                                    DataSourcePermission newDSPer = AnalysisDatabase.DataSources[dbDss.ID].DataSourcePermissions.Add(dsPer.RoleID, dsPer.Name, dsPer.ID);
                                    newDSPer.Process = dsPer.Process;
                                    newDSPer.ReadDefinition = dsPer.ReadDefinition;
                                    newDSPer.Read = dsPer.Read;
                                    newDSPer.Write = dsPer.Write;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Apply database permission objects (roles)
        /// </summary>
        /// <param name="FileDatabaseClone1"></param>
        private void ApplyDatabasePermission(Microsoft.AnalysisServices.Database FileDatabaseClone1)
        {
            try
            {
                List<DatabasePermission> dbRoles = new List<DatabasePermission>();
                //apply database permissions (local to server)
                foreach (DatabasePermission dbPerm in FileDatabaseClone1.DatabasePermissions)
                {
                    // Database permissions whose ID is already on the server database are kept.
                    // Only missing IDs are collected from the file, then added in a second loop.
                    if (AnalysisDatabase.DatabasePermissions.Find(dbPerm.ID) == null)
                    {
                        dbRoles.Add(dbPerm);
                    }
                }

                foreach (var perDB in dbRoles)
                {
                    // The file's permission objects themselves are added to the server database's
                    // collection.
                    AnalysisDatabase.DatabasePermissions.Add(perDB);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Apply roles objects
        /// </summary>
        /// <param name="FileDatabase"></param>
        private void ApplyRoles(Microsoft.AnalysisServices.Database FileDatabase)
        {
            try
            {
                /*create database roles exp. IXRAVEL_RetailHead, 1.UserRole or (IXRAVEL_RetailHead, 1.Supervisor, 2.UserRole)
                //file point of view!*/
                List<Role> dbRolesList = new List<Role>();
                foreach (Role role in FileDatabase.Roles)
                {
                    // Roles are matched by ID. A role already on the server is kept unchanged,
                    // members included, and only roles with new IDs are taken from the file.
                    if (AnalysisDatabase.Roles.Find(role.ID) == null)
                    {
                        dbRolesList.Add(role);
                    }
                }

                foreach (Role roleFile in dbRolesList)
                {
                    // The file's Role objects are added to the current database; nothing is sent
                    // to the server until ApplyRolesAndPermissions calls Update.
                    AnalysisDatabase.Roles.Add(roleFile);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public bool WriteRolesAndPermissions(string InstancePath, string dbNameSSAS)
        {
            // Creates the roles folder when it is missing, so SerializeRolesAndPermissions can
            // write into it.
            if (!Directory.Exists(Path.Combine(InstancePath, "0 Setup\\Roles and Permissions")))
            {
                Directory.CreateDirectory(Path.Combine(InstancePath, "0 Setup\\Roles and Permissions"));
            }
            
            // AMO's Find looks up by ID, so dbNameSSAS has to hold the database ID. A database
            // that is not found, or one without roles, writes nothing and still returns true.
            Microsoft.AnalysisServices.Database dbSSAS = AnalysisServer.Databases.Find(dbNameSSAS);
            if (dbSSAS != null)
            {
                if (dbSSAS.Roles.Count > 0)
                {
                    // SerializeRolesAndPermissions returns true or throws, so a failed write
                    // reaches the caller as a BI4Exception rather than as false.
                    if (!SerializeRolesAndPermissions(dbSSAS, InstancePath))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool SerializeRolesAndPermissions(Microsoft.AnalysisServices.Database dbSSAS, string InstancePath)
        {
            try
            {
                XmlTextWriter xw = null;
                // Writes dbSSAS through Utils.Serialize to "<ID>_Database.xml", overwriting any
                // earlier file of that name. ApplyRolesAndPermissions later applies that file only
                // to a database with the same ID.
                xw = new XmlTextWriter(
                    Path.Combine(InstancePath, "0 Setup\\Roles and Permissions\\") + dbSSAS.ID + "_Database.xml",
                    Encoding.UTF8);
                xw.Formatting = Formatting.Indented;
                Utils.Serialize(xw, dbSSAS, false);
                xw.Close();

            }
            catch (Exception ex)
            {
                // As with ERROR_282, the inner exception passed on is the caught exception's
                // InnerException, not the exception itself.
                throw new BI4Exception("ERROR_283", ex.Message, ex.InnerException, "AnalysisDatabaseConnector.SerializeRolesAndPermissions");
            }

            return true;
        }

        #endregion Roles and Permissions

        #region Dimensions
        /// <summary>
        /// It adds list of dimensions to database one by one.
        /// </summary>
        /// <param name="dimensions"></param>
        /// <returns></returns>
        public bool AddDimensions(List<Dimension> dimensions)
        {
            // Returns false without doing anything when the list is null or no database is
            // selected; an empty list returns true.
            if (dimensions == null) return false;
            if (AnalysisDatabase == null) return false;

            try
            {
                // Dimensions are added in list order and each is sent to the server right away.
                // When one fails, the earlier ones are already deployed and the rest are not
                // attempted.
                foreach (Dimension dim in dimensions)
                {
                    AddDimensions(dim);
                }
                return true;
            }
            catch (AnalysisConnectorException exc)
            {
                throw new AnalysisConnectorException("ERROR_102", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddDimensions");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddDimensions");

                throw new AnalysisConnectorException("ERROR_102", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddDimensions");
            }
        }

        /// <summary>
        /// It adds dimension to AnalysisDatabase. If already exists, it will be removed and the new one will be added.
        /// </summary>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public bool AddDimensions(Dimension dimension)
        {
            try
            {
                if (dimension == null) return false;
                if (AnalysisDatabase == null) return false;

                // An existing dimension with the same ID is dropped on the server before the new
                // definition is added, so the incoming dimension replaces it rather than merging
                // with it.
                Dimension existing = AnalysisDatabase.Dimensions.Find(dimension.ID);
                if (existing != null)
                {
                    existing.Drop();
                }

                AnalysisDatabase.Dimensions.Add(dimension);

                DataSourceViewBinding dsvBinding = new DataSourceViewBinding();
                DataSourceView dsv = AnalysisDatabase.DataSourceViews.FindByName("RenveRex");
                // Every dimension is bound to the "RenveRex" view. If that view is missing, the
                // lookup gives null and the failure is reported as ERROR_102.
                dsvBinding.DataSourceViewID = dsv.ID;
                // On this path the dimension's Source is set to the "RenveRex" view, replacing any
                // source the caller put on it.
                dimension.Source = dsvBinding;

                // Sent with ExpandFull, so the dimension's attributes and hierarchies go to the
                // server with it.
                UpdateDimension(dimension, UpdateOptions.ExpandFull, Microsoft.AnalysisServices.UpdateMode.Default);
                return true;
            }
            catch (AnalysisConnectorException exc)
            {
                throw new AnalysisConnectorException("ERROR_102", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddDimensions");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddDimensions");
                throw new AnalysisConnectorException("ERROR_102", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddDimensions");
            }
        }

        private void UpdateDimension(Dimension dimension, UpdateOptions updateOptions = UpdateOptions.ExpandFull, Microsoft.AnalysisServices.UpdateMode updateMode = Microsoft.AnalysisServices.UpdateMode.Default)
        {
            try
            {
                // A null dimension is ignored without error.
                if (dimension != null)
                {
                    UpdateOptions options = updateOptions;
                    Microsoft.AnalysisServices.UpdateMode mode = updateMode;

                    try
                    {
                        dimension.Update(options, mode);
                    }
                    catch (RuntimeBinderException binderEx)
                    {

                        // The outer handler catches this ERROR_102 and wraps it again, so a binder
                        // failure arrives as ERROR_102 inside ERROR_102.
                        throw new AnalysisConnectorException("ERROR_102", binderEx.Message4BI(), binderEx, "AnalysisDatabaseConnector.UpdateDimension"); ;
                    }
                }
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.UpdateDimension");
                throw new AnalysisConnectorException("ERROR_102", exc.Message4BI(), exc, "AnalysisDatabaseConnector.UpdateDimension");
            }
        }

        /// <summary>
        /// Processes a dimension
        /// </summary>
        /// <param name="dimensionID"></param>
        /// <returns></returns>
        public bool ProcessDimension(String dimensionID)
        {
            try
            {
                if (AnalysisDatabase == null) return false;

                // Looked up by ID. An unknown ID returns false and nothing is processed; otherwise
                // the dimension is processed with ProcessFull.
                Dimension dimension = AnalysisDatabase.Dimensions.Find(dimensionID);
                if (dimension != null)
                    dimension.Process(Microsoft.AnalysisServices.ProcessType.ProcessFull);
                else return false;
            }
            catch (AnalysisConnectorException ex)
            {
                throw new AnalysisConnectorException("ERROR_110_1", ex.Message4BI(), ex, "AnalysisDatabaseConnector.ProcessDimension");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.ProcessDimension");

                throw new AnalysisConnectorException("ERROR_110_1", exc.Message4BI(), exc, "AnalysisDatabaseConnector.ProcessDimension");
            }

            return true;
        }

        /// <summary>
        /// Processes the date tool dimension, if it is separeted
        /// </summary>
        public void ProcessDateToolDimension()
        {
            try
            {
                if (AnalysisDatabase == null) return;

                // Only the dimension with ID "DateTool" is processed, and only while it is still
                // unprocessed. Any exception is caught and ignored, so callers get no signal of a
                // failure.
                Dimension dimension = AnalysisDatabase.Dimensions.Find("DateTool");
                if (dimension != null && dimension.State == AnalysisState.Unprocessed)
                    dimension.Process(Microsoft.AnalysisServices.ProcessType.ProcessFull);
            }
            catch (Exception) { }
        }
        #endregion

        #region Attributes and Hierarchies
        /// <summary>
        /// Adds attributes and hierarchies to existing dimension.
        /// </summary>
        /// <param name="managedDim"></param>
        /// <returns></returns>
        public bool AddAtributesAndHierarchiesToDimension(Dimension managedDim)
        {
            try
            {
                // Returns false for a null dimension or when no database is selected.
                if (managedDim == null) return false;

                if (AnalysisDatabase == null) return false;

                var dimId = managedDim.ID;

                Dimension existingDim = AnalysisDatabase.Dimensions.Find(dimId);

                if (existingDim != null)
                {
                    // All hierarchies are cleared and every attribute except key attributes is
                    // removed, so the key survives and the rest of the dimension is taken from the
                    // managed definition.
                    existingDim.Hierarchies.Clear();
                    List<DimensionAttribute> attributesToRemove = existingDim.Attributes.Cast<DimensionAttribute>().Where(x => x.Usage != AttributeUsage.Key).ToList();
                    attributesToRemove.ForEach(att => existingDim.Attributes.Remove(att));
                    existingDim.Description = managedDim.Description;

                    // i advances only when a hierarchy is already present. Either Add moves the
                    // item out of managedDim's collection, so index i then holds the next item, or
                    // the next pass finds it by ID and advances; both ways end the loop. With [A,
                    // B] and an empty target, A is added first, then B.
                    for (int i = 0; i < managedDim.Hierarchies.Count; )
                    {
                        Hierarchy hier = managedDim.Hierarchies[i];
                        if (existingDim.Hierarchies.Find(hier.ID) == null)
                            existingDim.Hierarchies.Add(hier);
                        else
                            i++;
                    }

                    // Same pattern for attributes. The kept key attribute is found by ID and
                    // skipped, so the managed copy of the key is not added.
                    for (int i = 0; i < managedDim.Attributes.Count; )
                    {
                        DimensionAttribute dimAtt = managedDim.Attributes[i];
                        if (existingDim.Attributes.Find(dimAtt.ID) == null)
                            existingDim.Attributes.Add(dimAtt);
                        else
                            i++;
                    }
                }
                else
                {
                    // A dimension not yet in the database is added whole through AddDimensions,
                    // which binds it and sends it. The merge branch above only changes the local
                    // model and sends nothing to the server.
                    AddDimensions(managedDim);
                }

                return true;
            }
            catch (AnalysisConnectorException exc)
            {
                throw new AnalysisConnectorException("ERROR_102", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddDimensions");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddDimensions");

                throw new AnalysisConnectorException("ERROR_102", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddDimensions");
            }
        }
        #endregion

        #region Cubes
        /// <summary>
        /// Get cube by name from SSAS instance
        /// </summary>
        /// <param name="cubeID"></param>
        /// <returns></returns>
        public Cube GetCubeSSAS(string cubeID)
        {
            Cube found_cube = new Cube();
            try
            {
                // Find looks up by ID and returns null when no cube has that ID; with no database
                // selected the lookup throws.
                found_cube = AnalysisDatabase.Cubes.Find(cubeID);
            }
            catch (Exception ex)
            {
                found_cube = null;
                throw ex;
            }
            return found_cube;
        }

        /// <summary>
        /// It adds a cube to the database. If already exists, it is removed and the new one will be added.
        /// </summary>
        /// <param name="cube"></param>
        /// <returns></returns>
        public bool AddCube(Cube cube)
        {
            try
            {
                if (AnalysisDatabase == null)
                {
                    return false;
                }

                // A cube with the same ID is removed from the local collection and the new one is
                // added in its place. The server sees the change only through UpdateCube.
                Cube existing = AnalysisDatabase.Cubes.Find(cube.ID);

                if (existing == null)
                {
                    AnalysisDatabase.Cubes.Add(cube);
                }
                else
                {
                    AnalysisDatabase.Cubes.Remove(existing);
                    AnalysisDatabase.Cubes.Add(cube);
                }

                // UpdateCube returns true or throws, so a successful AddCube returns true. A null
                // cube fails at the Find above and is reported as ERROR_108.
                return UpdateCube(cube);
            }
            catch (AnalysisConnectorException exc)
            {
                throw new AnalysisConnectorException("ERROR_108", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddCube");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddCube");

                throw new AnalysisConnectorException("ERROR_108", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddCube");
            }
        }

        /// <summary>
        /// It adds cubes to database.
        /// </summary>
        /// <param name="cubes"></param>
        /// <returns></returns>
        public bool AddCubes(List<Cube> cubes)
        {
            try
            {
                // A null or empty list returns false. Otherwise cubes are handled in order, and
                // the first failure stops the loop with the earlier cubes already on the server.
                if (cubes == null || cubes.Count == 0)
                    return false;

                foreach (Cube cb in cubes)
                {
                    AddCube(cb);
                    UpdateCube(cb);
                }
            }
            catch (AnalysisConnectorException exc)
            {
                throw new AnalysisConnectorException("ERROR_111", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddCubes");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddCubes");

                throw new AnalysisConnectorException("ERROR_111", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddCubes");
            }

            return true;
        }       

        /// <summary>
        /// It updates the cube.
        /// </summary>
        /// <param name="cube"></param>
        private bool UpdateCube(Cube cube)
        {
            if (cube != null)
            {
                try
                {
                    // ExpandFull sends the cube's full definition, and AlterDependents also alters
                    // the objects that depend on it.
                    cube.Update(UpdateOptions.ExpandFull | UpdateOptions.AlterDependents);
                    return true;
                }
                catch (AnalysisConnectorException exc)
                {
                    throw new AnalysisConnectorException("ERROR_108", exc.Message4BI(), exc, "AnalysisDatabaseConnector.UpdateCube");
                }
                catch (Exception exc)
                {
                    if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.UpdateCube");

                    throw new AnalysisConnectorException("ERROR_108", exc.Message4BI(), exc, "AnalysisDatabaseConnector.UpdateCube");
                }
            }
            else return false;
        }

        /// <summary>
        /// Adds a measure group to a cube.
        /// </summary>
        /// <param name="cubeId"></param>
        /// <param name="measGroup"></param>
        /// <returns></returns>
        public bool AddMeasureGroupToCube(string cubeId, MeasureGroup measGroup)
        {
            try
            {
                if (AnalysisDatabase == null) return false;

                Cube cube = AnalysisDatabase.Cubes.Find(cubeId);
                if (cube == null) return false;

                String errorMsg = string.Empty;

                // A group already in the cube, or one that CanAdd refuses, is skipped and the
                // method still returns true. True therefore means that no error occurred, not that
                // a group was added.
                if (!cube.MeasureGroups.Contains(measGroup) && cube.MeasureGroups.CanAdd(measGroup, out errorMsg))
                {
                    cube.MeasureGroups.Add(measGroup);
                    UpdateCube(cube);
                }

                return true;
            }
            catch (AnalysisConnectorException exc)
            {
                throw new AnalysisConnectorException("ERROR_108_0", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddMeasureGroupToCube");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddMeasureGroupToCube");

                throw new AnalysisConnectorException("ERROR_108_0", exc.Message4BI(), exc, "AnalysisDatabaseConnector.AddMeasureGroupToCube");
            }
        }

        /// <summary>
        /// Processes the selected cube.
        /// </summary>
        /// <param name="cubeID"></param>
        /// <returns></returns>
        public bool ProcessCube(String cubeID)
        {
            try
            {
                if (AnalysisDatabase == null) return false;

                // Looked up by ID. An unknown ID returns false; otherwise the cube is processed
                // with ProcessFull.
                Cube cube = AnalysisDatabase.Cubes.Find(cubeID);
                if (cube != null)
                    cube.Process(Microsoft.AnalysisServices.ProcessType.ProcessFull);
                else return false;
            }
            catch (AnalysisConnectorException ex)
            {
                throw new AnalysisConnectorException("ERROR_110", ex.Message4BI(), ex, "AnalysisDatabaseConnector.ProcessCube");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.ProcessCube");

                throw new AnalysisConnectorException("ERROR_110", exc.Message4BI(), exc, "AnalysisDatabaseConnector.ProcessCube");
            }

            return true;
        }

        /// <summary>
        /// Processes all instance's cubes.
        /// </summary>
        /// <returns></returns>
        public override bool ProcessAll()
        {
            try
            {
                if (AnalysisDatabase == null) return false;
                

                // Partition-based processing is used only when Helper.CanUseAnalysisPartition
                // accepts the instance settings and the analysis server's edition and version. The
                // casts throw, reported as ERROR_110, if AnalysisDataSource is not a
                // DatabaseDataSource.
                if (Helper.CanUseAnalysisPartition(Instance.IsSSISEditPFEnabled,Instance.ProcessType, ((DatabaseDataSource)Instance.AnalysisDataSource).ServerEdition, ((DatabaseDataSource)Instance.AnalysisDataSource).ServerVersion))
                {
                    
                    try
                    {
                        // An unprocessed database is processed whole on this path as well; the
                        // SSIS route runs only for a database that already has a processed state.
                        if (AnalysisDatabase.State == AnalysisState.Unprocessed)
                        {
                            AnalysisDatabase.Process(Microsoft.AnalysisServices.ProcessType.ProcessFull);
                        }
                        else
                        {
                            bool force = false;

                            // The SSIS execution receives the description built by
                            // GetAnalysisPartitions, with force set to false.
                            SSIS.Service.SSISExecution executionInstance = new SSISExecution(Instance, Logger, null);

                            // When the SSIS run reports false, or anything on this path throws,
                            // processing falls back to ExecuteStdProcess, and the method returns
                            // that result instead of true.
                            if (!executionInstance.ExecutionSSAS(GetAnalysisPartitions(), force, null))
                                return ExecuteStdProcess();
                        }
                    }
                    catch (Exception)
                    {
                        return ExecuteStdProcess();
                    }
                }
                else AnalysisDatabase.Process(Microsoft.AnalysisServices.ProcessType.ProcessFull);
            }
            catch (AnalysisConnectorException exc)
            {
                throw new AnalysisConnectorException("ERROR_110", exc.Message4BI(), exc, "AnalysisDatabaseConnector.ProcessAllCubes");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.ProcessAllCubes");

                throw new AnalysisConnectorException("ERROR_110", exc.Message4BI(), exc, "AnalysisDatabaseConnector.ProcessAllCubes");
            }

            return true;
        }
        private SSASdb GetAnalysisPartitions()
        {
            // Describes the current database as a plain object tree for the SSIS execution:
            // dimension IDs with their count, and for each cube its measure groups and their
            // partitions with ID, name and data source ID. The process type is stored as the text
            // of ProcessType.ProcessFull.
            SSASdb dbPartsPoses = new SSASdb();

            dbPartsPoses.ProcessType = Microsoft.AnalysisServices.ProcessType.ProcessFull.ToString();
            dbPartsPoses.ID = AnalysisDatabase.ID;
            dbPartsPoses.SSASCubes = new List<SSASCube>();
            dbPartsPoses.DimsId = new List<string>();

            foreach (Dimension dim in AnalysisDatabase.Dimensions)
            {
                dbPartsPoses.DimsId.Add(dim.ID);
                dbPartsPoses.DimsCnt++;
            }

            foreach (Cube cube in AnalysisDatabase.Cubes)
            {
                SSASCube cubePart = new SSASCube();
                cubePart.ID = cube.ID;

                cubePart.SSASMeasureGroups = new List<SSASMeasureGroup>();

                foreach (MeasureGroup mg in cube.MeasureGroups)
                {
                    SSASMeasureGroup mgPart = new SSASMeasureGroup();
                    mgPart.ID = mg.ID;
                    mgPart.SSASPartitions = new List<SSASPartition>();

                    foreach (Partition par in mg.Partitions)
                    {
                        SSASPartition parPart = new SSASPartition();
                        parPart.ID = par.ID;
                        parPart.Name = par.Name;                        
                        // Reads each partition's DataSource object, so a partition whose
                        // DataSource is null makes this line throw.
                        parPart.DataSourceID = par.DataSource.ID;

                        mgPart.SSASPartitions.Add(parPart);
                    }

                    cubePart.SSASMeasureGroups.Add(mgPart);
                }

                dbPartsPoses.SSASCubes.Add(cubePart);
            }

            return dbPartsPoses;
        }

        #endregion

        #region Translations

        /// <summary>
        /// It translates the CreateMember commands only in the global dimensions AnalysisDatabase.Dimensions
        /// </summary>
        /// <param name="d"></param>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        public bool ChangeTranslationsINGlobalDim(Dimension d, string oldName, string newName)
        {
            // Returns false for a null dimension; otherwise the result comes from
            // CubeCommandTranslator.
            if (d == null) return false;

            return CubeCommandTranslator.ChangeTranslationsINGlobalDim(d, oldName, newName);
        }

        /// <summary>
        /// It translates the list of cubes involved in the IXRAVEL dimension translation.
        /// </summary>
        /// <param name="mergedCube"></param>
        /// <param name="translations"></param>
        /// <returns></returns>
        public bool TranslateCubeCommands(Cube mergedCube, List<ScriptTranslation> translations)
        {
            // Null or empty translations return false without calling the translator.
            if (translations == null || translations.Count == 0) return false;

            return CubeCommandTranslator.TranslateCubeCommands(mergedCube, translations);
        }

        /// <summary>
        /// It translates the list of cubes involved in the IXRAVEL dimension translation.
        /// </summary>
        /// <param name="mergedCube"></param>
        /// <param name="translations"></param>
        /// <returns></returns>
        public bool TranslateCubeCommands(Cube mergedCube, Dictionary<string, List<ScriptTranslation>> translations)
        {
            if (translations == null || translations.Count == 0) return false;

            // Flattens the lists in dictionary enumeration order: {A: [t1, t2], B: [t3]} becomes
            // [t1, t2, t3], which then goes through the list overload and its empty check.
            return TranslateCubeCommands(mergedCube, translations.Values.SelectMany(x => x).ToList());
        }
              
        /// <summary>
        /// It sets proper text for globaldimensions.
        /// </summary>
        /// <param name="analyticalObjects"></param>
        /// <param name="globalDimensionName"></param>
        /// <returns></returns>
        public bool TranslateGlobalDimInCubes(List<Cube> analyticalObjects, List<CompanyObject> globalDimensionName)
        {
            try
            {
                // Cubes are translated in turn and the per-cube results are not checked, so true
                // means that no exception occurred. A null list throws and is reported as
                // ERROR_107.
                foreach (Cube cube in analyticalObjects)
                {
                    TranslateGlobalDimInCubes(cube, globalDimensionName);
                }

                return true;
            }
            catch (AnalysisConnectorException exc)
            {
                throw new AnalysisConnectorException("ERROR_107", exc.Message4BI(), exc, "AnalysisDatabaseConnector.TranslateGlobalDimInCubes");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.TranslateGlobalDimInCubes");

                throw new AnalysisConnectorException("ERROR_107", exc.Message4BI(), exc, "AnalysisDatabaseConnector.TranslateGlobalDimInCubes");
            }
        }

        /// <summary>
        /// It sets proper text for global dimension in selected cube.
        /// </summary>
        /// <param name="analyticalObject"></param>
        /// <param name="globalDimensionName"></param>
        /// <returns></returns>
        public bool TranslateGlobalDimInCubes(Cube analyticalObject, List<CompanyObject> globalDimensionName)
        {
            // The translator receives Instance.GlobalDimensions and InstanceType.NAV rather than
            // the globalDimensionName argument.
            return CubeCommandTranslator.TranslateGlobalDimInCubes(analyticalObject, Instance.GlobalDimensions.ToList(), InstanceType.NAV);
        }

        /// <summary>
        /// It sets proper text for item dimension in selected cube.
        /// </summary>
        /// <param name="analyticalObject"></param>
        /// <param name="itemDimensionName"></param>
        /// <returns></returns>
        public bool TranslateItemDimInCubes(Cube analyticalObject, List<CompanyObject> itemDimensionName)
        {
            // Delegates directly; unlike the list overload, errors thrown here are not wrapped.
            return CubeCommandTranslator.TranslateItemDimInCubes(analyticalObject, itemDimensionName);
        }

        /// <summary>
        /// It sets proper text for item dimension in selected cubes.
        /// </summary>
        /// <param name="analyticalObjects"></param>
        /// <param name="itemDimensionName"></param>
        /// <returns></returns>
        public bool TranslateItemDimInCubes(List<Cube> analyticalObjects, List<CompanyObject> itemDimensionName)
        {
            try
            {
                // Same pattern as TranslateGlobalDimInCubes: per-cube results are ignored and any
                // failure is wrapped as ERROR_109.
                foreach (Cube cube in analyticalObjects)
                {
                    TranslateItemDimInCubes(cube, itemDimensionName);
                }
            }
            catch (AnalysisConnectorException exc)
            {
                throw new AnalysisConnectorException("ERROR_109", exc.Message4BI(), exc, "AnalysisDatabaseConnector.TranslateItemDimInCube");
            }
            catch (Exception exc)
            {
                if (exc.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", exc.Message4BI(), exc, "AnalysisDatabaseConnector.TranslateItemDimInCube");

                throw new AnalysisConnectorException("ERROR_109", exc.Message4BI(), exc, "AnalysisDatabaseConnector.TranslateItemDimInCube");
            }
            
            return true;
        }
        #endregion



        #region Base
        /// <summary>
        /// It checks, is it possible to deploy analysis server.
        /// </summary>
        /// <returns></returns>
        public override bool CanDeployOnServer()
        {
            // Parses the server's version string, which must consist of dotted numbers; otherwise
            // the Version constructor throws.
            Version ver = new Version(AnalysisServer.Version);
            // Servers with Major below 11 are refused. Major 11 is refused only in Tabular mode,
            // and Major 12 or above is accepted in any mode; for example, Major 11
            // multidimensional gives true and Major 11 Tabular gives false.
            if (ver.Major < 11)
                return false;


            if (ver.Major == 11 && AnalysisServer.ServerMode == ServerMode.Tabular)
                return false;


            return true;
        }

        #endregion

        #region BI Tree

        private List<AnalysisObject> GetChangedAnalysisObjects(AnalysisObject obj, List<AnalysisObject> changes)
        {
            // Walks the tree depth first, adding a node before any of its children, and descends
            // into children whether or not the parent was modified. The same list is filled and
            // returned.
            foreach (AnalysisObject item in obj.Items)
            {
                if (item.IsModified)
                {
                    //get the information to update later (item counter number of property objects)
                    changes.Add(item);
                }

                if (item.Items != null && item.Items.Count > 0)
                {
                    GetChangedAnalysisObjects(item, changes);
                }
            }

            return changes;
        }

        public override AnalysisDataBaseInfo GetAnalysisInfo()
        {
            // Exists starts false and becomes true only after the whole tree has been built.
            AnalysisDataBaseInfo res = new AnalysisDataBaseInfo();
            res.Exists = false;

            // Value counts the stages reached, and xValue holds the last marker set during the
            // cube walk. Both are appended to the ERROR_226 message, so a failure report shows how
            // far the walk got.
            int Value = 0;
            string xValue = "NO ERROR";
            try
            {
                // Selects the configured database. A false result becomes ERROR_95 below, which
                // the catch then wraps as ERROR_226.
                if (ConnectToDatabase(""))
                {
                    res.DatabaseName = DataSource.DatabaseName;
                    res.ServerName = DataSource.ServerInstanceName;
                    Value++;

                    //dimensions
                    AnalysisObject DimensionT = new AnalysisObject("Dimension", "", true, true, "");
                    DimensionT.Type = TreeObjectType.Dimensions;
                    res.AnalysisObjects.Add(DimensionT);
                    Value++;
                    if (AnalysisDatabase != null)
                    {
                        // Each dimension becomes a node under "Dimension", with one "Attributes"
                        // child that holds a node per attribute.
                        foreach (Microsoft.AnalysisServices.Dimension dim in AnalysisDatabase.Dimensions)
                        {
                            AnalysisObject DimensionN = new AnalysisObject(dim.Name, dim.ID, true, true, "");
                            DimensionN.Type = TreeObjectType.Dimension;
                            DimensionN.ParentObject = DimensionT;
                            DimensionT.Items.Add(DimensionN);

                            AnalysisObject SubDimAttributesN = new AnalysisObject("Attributes", "", true, true, "");
                            SubDimAttributesN.Type = TreeObjectType.Attributes;
                            SubDimAttributesN.Child = false;
                            SubDimAttributesN.ParentObject = DimensionN;
                            DimensionN.Items.Add(SubDimAttributesN);

                            if (dim.Attributes != null)
                            {
                                foreach (DimensionAttribute att in dim.Attributes)
                                {
                                    // The attribute node carries the sum of its key columns'
                                    // DataSize as text: two key columns of size 4 and 50 give
                                    // "54". Its visibility follows AttributeHierarchyVisible.
                                    int s = 0;
                                    if (att.KeyColumns != null)
                                    {
                                        foreach (DataItem dataItem in att.KeyColumns)
                                            s += dataItem.DataSize;
                                    }
                                    AnalysisObject AttributeN = new AnalysisObject(att.Name, att.ID, att.AttributeHierarchyVisible, true, s.ToString() ?? "");
                                    AttributeN.ParentObject = SubDimAttributesN;
                                    AttributeN.Type = TreeObjectType.Attribute;
                                    SubDimAttributesN.Items.Add(AttributeN);
                                }
                            }
                        }
                    }



                    //cube
                    Value++;
                    AnalysisObject Cube = new AnalysisObject("Cube", "", true, true, "");
                    Cube.Type = TreeObjectType.Cubes;
                    res.AnalysisObjects.Add(Cube);
                    Value++;
                    // Each cube node holds a "Measure Groups" child with one node per measure
                    // group and, below that, one per measure, whose visibility comes from
                    // Measure.Visible.
                    foreach (Microsoft.AnalysisServices.Cube cub in AnalysisDatabase.Cubes)
                    {
                        AnalysisObject CubeN = new AnalysisObject(cub.Name, cub.ID, true, true, "");
                        CubeN.Type = TreeObjectType.Cube;
                        CubeN.ParentObject = Cube;
                        Cube.Items.Add(CubeN);

                        xValue = "1364";
                        AnalysisObject SubMeasuresGroup = new AnalysisObject("Measure Groups", "", false, false, "");
                        SubMeasuresGroup.Type = TreeObjectType.MeasureGroups;
                        SubMeasuresGroup.ParentObject = CubeN;
                        CubeN.Items.Add(SubMeasuresGroup);
                        xValue = "1369";
                        foreach (Microsoft.AnalysisServices.MeasureGroup mg in cub.MeasureGroups)
                        {
                            AnalysisObject SubMG = new AnalysisObject(mg.Name, mg.ID, false, false, "");
                            SubMG.Type = TreeObjectType.MeasureGroup;
                            SubMG.ParentObject = SubMeasuresGroup;
                            SubMeasuresGroup.Items.Add(SubMG);

                            xValue = "1376";

                            foreach (Measure measure in mg.Measures)
                            {
                                AnalysisObject MeasureN = new AnalysisObject(measure.Name, measure.ID, measure.Visible, true, "");
                                MeasureN.Type = TreeObjectType.Measure;
                                MeasureN.ParentObject = SubMG;
                                SubMG.Items.Add(MeasureN);
                            }
                            xValue = "1384";

                        }


                        xValue = "1387";

                        // Command texts of the cube's MDX scripts are split on ";" and collected
                        // here, so a calculation property can be matched with its CREATE MEMBER
                        // statement. The list grows across the cube's scripts in turn.
                        List<string> commandsList = new List<string>();

                        foreach (MdxScript mdxs in cub.MdxScripts)
                        {

                            xValue = "1391";

                            foreach (Microsoft.AnalysisServices.Command cm in mdxs.Commands)
                            {
                                foreach (string mdxCommand in cm.Text.GetSplitStrings(";"))
                                {
                                    commandsList.Add(mdxCommand);
                                }
                            }

                            xValue = "1399";
                            foreach (CalculationProperty cpr in mdxs.CalculationProperties)
                            {
                                // A calculated member is placed under the measure group node named
                                // by its AssociatedMeasureGroupID; one without a matching group
                                // node is left out of the tree.
                                AnalysisObject mgParent = SubMeasuresGroup.Items.FirstOrDefault(x => x.ID == cpr.AssociatedMeasureGroupID);

                                if (mgParent != null)
                                {
                                    xValue = "1406";

                                    string MemberName = "default name";
                                    string fullName = cpr.CalculationReference;
                                    // MemberName stays "default name" when the reference is null;
                                    // otherwise it is cut from the second dot-separated part of
                                    // the reference.
                                    if (cpr.CalculationReference != null)
                                    {
                                        MemberName = fullName.GetSplitStrings(".")[1].RemoveFirstLastCharacter();
                                    }

                                    AnalysisObjectCommand cprView = new AnalysisObjectCommand(MemberName, fullName);
                                    cprView.Type = TreeObjectType.MeasureCalc;
                                    cprView.ParentObject = mgParent;
                                    xValue = "1416";
                                    // The node's text is the first collected statement that
                                    // contains "CREATE MEMBER CURRENTCUBE." followed by the full
                                    // reference; when none matches, the node is not added.
                                    cprView.Text = commandsList.FirstOrDefault(x => x.Contains("CREATE MEMBER CURRENTCUBE." + fullName));

                                    int[] index = null;
                                    if (cprView.Text != null)
                                    {
                                        //get the index Of command text that are needed to find if measure is visible or not
                                        index = GetCommandStartEndIndex(cprView.Text, fullName);

                                        xValue = "1420";
                                        // The character at index[1] is the visibility digit found
                                        // by GetCommandStartEndIndex: '1' shows the member and '0'
                                        // hides it. Any other character, or no match, leaves
                                        // Visible as the constructor set it.
                                        if (index != null && index[1] != -1)
                                        {
                                            if (cprView.Text[index[1]] == '1')
                                                cprView.Visible = true;
                                            else if (cprView.Text[index[1]] == '0')
                                                cprView.Visible = false;
                                        }

                                        xValue = "1428";

                                        mgParent.Items.Add(cprView);
                                    }


                                }
                            }

                        }

                    }

                    Value++;
                    res.Exists = true;
                }
                else
                {
                    throw new AnalysisConnectorException("ERROR_95", "Can not connect to analysis database!", null, "AnalysisDatabaseConnector.GetAnalysisInfo");
                }
            }
            catch (Exception exc)
            {
                res.Exists = false;

                // Every failure, including the ERROR_95 above, is wrapped as ERROR_226 with the
                // stage counter and marker appended to the message.
                throw new AnalysisConnectorException("ERROR_226", exc.Message4BI() + "                  " + Value.ToString() + "                  " + xValue, exc, "AnalysisDatabaseConnector.GetAnalysisInfo");
            }

            return res;
        }

        /// <summary>
        /// Updates the multidimensional objects with updated names by user from treeview
        /// and the objects that should be visible or not.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public override bool SetAnalysisInfo(AnalysisDataBaseInfo source)
        {
            try
            {
                // The configured database must be reachable. Every modified node under each root
                // is then written back through UpdateAnalysisObject, with one server update per
                // node.
                if (ConnectToDatabase(""))
                {
                    foreach (AnalysisObject analysisObject in source.AnalysisObjects)
                    {
                        List<AnalysisObject> modifiedMembers = GetChangedAnalysisObjects(analysisObject, new List<AnalysisObject>());

                        foreach (var modMember in modifiedMembers)
                            UpdateAnalysisObject(modMember, UpdateOptions.ExpandFull, UpdateOptions.AlterDependents);
                    }
                }
                else
                {
                    throw new AnalysisConnectorException("ERROR_95", "Can not connect to analysis database!", null, "AnalysisDatabaseConnector.SetAnalysisInfo");
                }
            }
            catch (Exception exc)
            {
                throw new AnalysisConnectorException("ERROR_225", exc.Message4BI(), exc, "AnalysisDatabaseConnector.SetAnalysisInfo");
            }

            return true;
        }


        private bool ExecuteStdProcess()
        {
            // Always warns before the fallback, then fully processes the database if CanProcess
            // allows ProcessFull. Otherwise it logs ERROR_1030 and returns false without throwing.
            Logger.ShowWarning("WARNING_1001");

            if (AnalysisDatabase.CanProcess(Microsoft.AnalysisServices.ProcessType.ProcessFull))
            {
                Logger.LogInfo("INFO_1003", true);
                AnalysisDatabase.Process(Microsoft.AnalysisServices.ProcessType.ProcessFull);
                Logger.LogInfo("INFO_1004", true);
            }
            else
            {
                Logger.ShowError("ERROR_1030");
                return false;
            }

            return true;
        }

        private int[] GetCommandStartEndIndex(string command, string commandName)
        {
            //get the index of location of where the command strats
            string commandStart = "CREATE MEMBER CURRENTCUBE." + commandName;
            // The statement start is searched case-sensitively in the original text, while the
            // visibility markers are searched in a lower-cased copy from that start. If the start
            // is absent, IndexOf gives -1 and the Substring calls below throw.
            int index = command.IndexOf(commandStart);

            // Positions found are relative to index. The spellings are tried in the order "visible
            // = 1", "visible = 0", "visible=0", "visible=1"; other spacings such as "visible =1"
            // are not found and give -1.
            int visibleIndex = command.ToLower().Substring(index).IndexOf("visible = 1");

            // command may be wirtten in one of these style
            // visible = 0;
            // visible=0;
            // ; visible = 1 ,
            // but it may be that last letter (1/0) is separed by comma , on the new line
            // visible 
            //=0;

            bool isWritenInTheNewLine = false;
            if (visibleIndex == -1)
            {
                visibleIndex = command.ToLower().Substring(index).IndexOf("visible = 0");
                // Each offset moves to the digit: "visible = 0" has 11 characters with the digit
                // at offset 10, and "visible=0" has 9 with the digit at offset 8.
                if (visibleIndex != -1) visibleIndex = visibleIndex + 10;
                isWritenInTheNewLine = true;
            }
            if (visibleIndex == -1)
            {
                visibleIndex = command.ToLower().Substring(index).IndexOf("visible=0");
                if (visibleIndex != -1) visibleIndex = visibleIndex + 8;
                isWritenInTheNewLine = true;

            }

            if (visibleIndex == -1)
            {
                visibleIndex = command.ToLower().Substring(index).IndexOf("visible=1");
                if (visibleIndex != -1) visibleIndex = visibleIndex + 8;
                isWritenInTheNewLine = true;

            }

            // Every fallback search sets the flag, so this +10 applies only when the first search,
            // for "visible = 1", succeeded.
            if (!isWritenInTheNewLine && visibleIndex != -1)
            {
                visibleIndex = visibleIndex + 10;
            }

            int[] res = new int[2];
            res[0] = index;
            // res[0] is the statement start and res[1] the absolute index of the digit, or -1. For
            // a start at 5 and "visible = 1" found 40 characters later, res[1] = 5 + 40 + 10 = 55,
            // the position of '1'.
            res[1] = visibleIndex == -1 ? -1 : visibleIndex + index;
            return res;
        }


        private void UpdateAnalysisObject(AnalysisObject obj, UpdateOptions expandFull, UpdateOptions alterDependents)
        {
            // Only measures, calculated measures and attributes are written back; nodes of other
            // types are ignored and keep IsUpdated unchanged.
            if (obj.Type == TreeObjectType.Measure ||
                obj.Type == TreeObjectType.MeasureCalc)
            {
                // For a measure, the Cube ancestor is three levels up: measure group, "Measure
                // Groups", cube. A calculated measure sits directly under a measure group node, so
                // it is found the same way.
                AnalysisObject parentCube = GetParentAnalysisObject(TreeObjectType.Cube, obj);

                if (parentCube != null)
                {
                    if (!(obj is AnalysisObjectCommand))
                    {
                        // A plain measure is found through the cube ID, its parent measure group's
                        // ID and its own ID. Only that measure group is sent, with the two options
                        // combined.
                        var MeasureX = AnalysisDatabase.Cubes[parentCube.ID].MeasureGroups[obj.ParentObject.ID].Measures[obj.ID];
                        MeasureX.Visible = obj.Visible;
                        AnalysisDatabase.Cubes[parentCube.ID].MeasureGroups[obj.ParentObject.ID].Update(expandFull | alterDependents);
                        obj.IsUpdated = true;
                    }
                    else
                    {
                        var cube = AnalysisDatabase.Cubes[parentCube.ID];

                        if (cube != null)
                        {
                            foreach (MdxScript ms in cube.MdxScripts)
                            {
                                foreach (Command cop in ms.Commands)
                                {
                                    // A calculated measure is located by searching each MDX script
                                    // command for the statement text stored in the node; the first
                                    // command that contains it is changed.
                                    if (cop.Text.Contains(((AnalysisObjectCommand)obj).Text))
                                    {
                                        //replace the value for visible ON/OFF (replace 1 below with 0 if visibility OFF)
                                        string commText = cop.Text;
                                        string stmtText = ((AnalysisObjectCommand)obj).Text;
                                        // stmtStart places the stored statement inside the full
                                        // command, and index[1] is relative to the statement, so
                                        // the digit sits at stmtStart + index[1]; for example, 120
                                        // + 55 = 175.
                                        int stmtStart = commText.IndexOf(stmtText);
                                        int[] index = GetCommandStartEndIndex(stmtText, obj.ID);
                                        // When no visibility marker is found, the command is still
                                        // written back unchanged and the node is marked as
                                        // updated.
                                        if (index[0] != -1 && index[1] != -1)
                                        {
                                            if (obj.Visible)
                                                commText = commText.ReplaceAtChars(stmtStart + index[1], '1');
                                            else
                                                commText = commText.ReplaceAtChars(stmtStart + index[1], '0');
                                        }

                                        cop.Text = commText;
                                        // The whole script is sent again after the one-character
                                        // change.
                                        ms.Update();
                                        //update modified command in treeview as well to see visible mark on it!
                                        ((AnalysisObjectCommand)obj).Text = commText.Substring(stmtStart, stmtText.Length);

                                        obj.IsUpdated = true;
                                        break;
                                    }
                                }
                                // Stops after the first changed command in the first script that
                                // contains the statement.
                                if (obj.IsUpdated)
                                {
                                    break;
                                }
                            }
                        }

                    }
                }

            }
            else if (obj.Type == TreeObjectType.Attribute)
            {
                //get parent object from database
                AnalysisObject parentDimension = GetParentAnalysisObject(TreeObjectType.Dimension, obj);
                if (parentDimension != null)
                {
                    // An attribute is found through its Dimension ancestor's ID and its own ID,
                    // and the whole dimension is updated with the two options combined.
                    DimensionAttribute dimAttribute = AnalysisDatabase.Dimensions[parentDimension.ID].Attributes[obj.ID];
                    dimAttribute.AttributeHierarchyVisible = obj.Visible;
                    AnalysisDatabase.Dimensions[parentDimension.ID].Update(expandFull | alterDependents);
                    obj.IsUpdated = true;
                }
            }
        }

        private AnalysisObject GetParentAnalysisObject(TreeObjectType type, AnalysisObject obj)
        {

            // Walks up the ParentObject links until it finds a node of the requested type.
            // Reaching the root without one returns null, and the caller then skips the update.
            if (obj.ParentObject != null)
            {
                if (obj.ParentObject.Type == type)
                {
                    return obj.ParentObject;
                }
                else
                {
                    return GetParentAnalysisObject(type, obj.ParentObject);
                }

            }
            else
                return null;
        }
        #endregion
    }
}
