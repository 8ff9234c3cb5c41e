/*
 * Deploys a data warehouse and, when a selected package has a snapshot, the matching snapshot
 * database. Execute opens the connectors, optionally drops fact foreign keys, then runs
 * DeployDimensions and DeployCubes, and finally runs two maintenance scripts. Each of those two
 * deploy methods first drops objects from an unselected dim, help or fact schema except the
 * selected tables. It then builds module scripts per priority, runs them through Deploy, runs
 * non-override custom scripts and refreshes custom procedures in the execution plans. The three
 * custom-script fields must be loaded before GetModuleExecutionScripts reads them, and any step
 * returning false makes Execute return false.
 */
namespace RenveRex.Service.Deployment
{
    #region NameSpaces

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;

    using RenveRex.Utility;
    using RenveRex.Utility.Exceptions;
    using RenveRex.Utility.LoggerService;

    using RenveRex.Model;
    using RenveRex.Model.Enums;
    using RenveRex.Model.General.SetupDeploy;
    using RenveRex.Tasking;

    using RenveRex.Data;
    using RenveRex.Data.Module;

    using RenveRex.Module.Classes;
    using RenveRex.Module.Classes.DWIndexes;
    using RenveRex.Module.Classes.ProcessFlow;

    using RenveRex.Common;
    using RenveRex.RoboticTests;
    using RenveRex.Model.Interface;
    using RenveRex.Utility.Sql;

    using File = System.IO.File;
    using RenveRex.Model.Modules.Script;
    using AXServerConnector;
    #endregion

    public class DeployDatawarehouse : DeploymentBase
    {
        #region Constructors
        /// <summary>
        /// Custom snapshot scripts, loaded in DeployDimensions just before the snapshot module
        /// scripts are built; null until then.
        /// </summary>
        private List<SqlCustomScriptFile> cstmScrptsSnapshot = null;
        /// <summary>
        /// Custom dimension scripts, loaded in DeployDimensions. They are passed to dimension
        /// modules when scripts are built, and afterwards the non-override entries are executed
        /// directly.
        /// </summary>
        private List<SqlCustomScriptFile> cstmScrptsDim = null;
        /// <summary>
        /// Custom fact scripts, loaded at the start of DeployCubes and used the same way for cube
        /// modules.
        /// </summary>
        private List<SqlCustomScriptFile> cstmScrptsFact = null;
        /// <summary>
        /// dropConstraints defaults to false, so DeleteDwhConstraints does nothing unless the
        /// caller asks for it; the FileHelper writes to the same logger as the deployment.
        /// </summary>
        public DeployDatawarehouse(IConnector Connector, IGlobal global, ILoggerService logger, IModuleRepository moduleRepository, bool dropConstraints = false)
            : base(Connector, global, logger, moduleRepository)
        {
            DropConstraints = dropConstraints;
            FileHelper = new FileHelper(logger);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether [overwrite standard scripts].
        /// </summary>
        /// <value>
        /// <c>true</c> if [overwrite standard scripts]; otherwise, <c>false</c>.
        /// </value>
        private bool overwriteStandardObjects
        {
            get
            {
                // Without an Instance, standard objects are never overwritten.
                if (Instance != null)
                    return this.Instance.OverwriteStandardObjects;
                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [drop foreign key constraints before update].
        /// </summary>
        /// <value>
        /// <c>true</c> if [drop constraints]; otherwise, <c>false</c>.
        /// </value>
        private bool DropConstraints { get; set; }

        /// <summary>
        /// Gets or sets the file helper.
        /// </summary>
        /// <value>
        /// The file helper.
        /// </value>
        private FileHelper FileHelper { get; set; }
        #endregion

        #region Privates

        /// <summary>
        /// Deploys the modules.
        /// </summary>
        /// <param name="executeModuleCollection">The execute module collection.</param>
        /// <param name="moduleType">Type of the module.</param>
        private bool DeployModules(List<ModuleXmlData.ModuleDataContainer> executeModuleCollection, string moduleType = "")
        {
            //Deploy 
            switch (moduleType)
            {
                // Only the exact string "SNAPSHOT" selects the snapshot connector; "DIM", "FACT",
                // the empty default and any other value all deploy to the warehouse connector.
                case "SNAPSHOT":
                    return Deploy(executeModuleCollection, SnapshotConnector);
                default:
                    return Deploy(executeModuleCollection, DataWarehouseConnector);
            }
        }

        /// <summary>
        /// Deletes the data warehouse constraints.
        /// </summary>
        private bool DeleteDwhConstraints()
        {
            // When the flag is off nothing runs and true is returned, so Execute carries on to the
            // dimensions.
            if (DropConstraints)
            {
                // The batch walks every foreign key in the fact schema listed in
                // INFORMATION_SCHEMA.TABLE_CONSTRAINTS and drops each with a dynamic ALTER TABLE
                // on 'fact.' plus the table name. Execute runs this before any cleanup or module
                // script, so no fact foreign key remains while later steps drop or recreate
                // tables.
                var result = DataWarehouseConnector.ExecuteSqlScripts(@" DECLARE  @TABLE_NAME nvarchar (50),
  @CONSTRAINT_NAME nvarchar (100),
  @ExecString nvarchar (MAX)

  DECLARE TableCursor CURSOR FAST_FORWARD READ_ONLY FOR 
  SELECT 
   TABLE_NAME = 'fact.' + TABLE_NAME, 
   CONSTRAINT_NAME
  FROM 
   [INFORMATION_SCHEMA].[TABLE_CONSTRAINTS] a  
  WHERE 
   CONSTRAINT_SCHEMA = 'fact' AND CONSTRAINT_TYPE = 'FOREIGN KEY'

  OPEN TableCursor
  FETCH NEXT FROM TableCursor INTO @TABLE_NAME, @CONSTRAINT_NAME
  WHILE @@FETCH_STATUS = 0
  BEGIN
  SET @ExecString = 'ALTER TABLE ' + @TABLE_NAME + ' DROP CONSTRAINT ' + @CONSTRAINT_NAME
  EXEC sp_executesql 
  @stmt = @ExecString
  FETCH NEXT FROM TableCursor INTO @TABLE_NAME, @CONSTRAINT_NAME
  END
  CLOSE TableCursor 
  DEALLOCATE TableCursor ", true);
                // A false result from the script stops Execute before the dimensions are touched.
                return result;
            }
            return true;
        }


        /// <summary>
        /// Deploys the custom scripts.
        /// </summary>
        /// <param name="scriptsPaths">The scripts paths.</param>
        /// <param name="connector">The connector.</param>
        private bool DeployCustomScripts(IEnumerable<string> scriptsPaths, IRelationalConnector connector)
        {
            // A null or empty list returns true without logging; otherwise the first failing file
            // stops the loop and returns false, while files already run stay applied.
            if (scriptsPaths != null && scriptsPaths.Count() > 0)
            {
                logger.LogInfo("INFO_57", true);
                foreach (var path in scriptsPaths)
                {
                    logger.LogInfo("INFO_52", true, path);
                    // The whole file is read by FileHelper and executed as one script call.
                    var result = connector.ExecuteSqlScripts(FileHelper.ReadFile(path), true);
                    if (!result)
                        return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Same flow as DeployCustomScripts, but the script text is already loaded in each
        /// SqlCustomScriptFile; only its path is logged.
        /// </summary>
        private bool DeployCustomScriptsNew(IEnumerable<SqlCustomScriptFile> scriptsPaths, IRelationalConnector connector)
        {
            if (scriptsPaths != null && scriptsPaths.Count() > 0)
            {
                logger.LogInfo("INFO_57", true);
                foreach (var path in scriptsPaths)
                {
                    logger.LogInfo("INFO_52", true, path.ScriptFilePath);
                    var result = connector.ExecuteSqlScripts(path.FullScript, true);
                    if (!result)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// For each module, step one runs every non-empty script on the given connector after
        /// substituting the company name, then adds extended properties. Step two builds and runs
        /// index statements, but only on a non-snapshot connector. The first failing script returns
        /// false; exceptions are rethrown unchanged.
        /// </summary>
        public bool Deploy(List<ModuleXmlData.ModuleDataContainer> executeModuleCollection, IRelationalConnector connector)
        {
            try
            {
                foreach (var dimensionItem in executeModuleCollection)
                {
                    logger.LogInfo("INFO_56", true, dimensionItem.ModuleName);

                    try
                    {
                        //Étape 1 : Création des Dimensions
                        foreach (var liste in dimensionItem.ModuleScriptData)
                        {
                            // Null entries and empty scripts are skipped, so they also get no
                            // extended properties.
                            if (liste != null && liste.Script != string.Empty)
                            {
                                // The company name is the system warehouse database name with its
                                // last seven characters (the length of "_SYSTEM") removed, e.g.
                                // "Sales_SYSTEM" (12 chars) becomes Remove(5, 7) = "Sales". A name
                                // shorter than seven characters makes Remove throw.
                                var companyName = SystemDataWarehouseConnector.DataSource.DatabaseName.Remove(SystemDataWarehouseConnector.DataSource.DatabaseName.Length - "_SYSTEM".Length, "_SYSTEM".Length);
                                // The pattern holds only letters and digits, so it matches that
                                // literal text case-sensitively; the modified script is written
                                // back into the module's data object.
                                liste.Script =
                                    System.Text.RegularExpressions.Regex.Replace(liste.Script,
                                        "BI4NAV", companyName);
                                //Set ready only === False
                                if (connector is ISnapshotDatabaseConnector)
                                    ((ISnapshotDatabaseConnector)connector).SetSnapshotReadOnly(false);
                                // A failed script returns false out of Deploy, which DeployModules
                                // passes up to the deploy phase and then to Execute.
                                if (!connector.ExecuteSqlScripts(liste.Script, true))
                                    return false;

                                // The script and the extended properties need the snapshot to be
                                // writable, so read-only is lifted around them and
                                // restored afterwards. If the script fails or
                                // AddExtendedProperties throws, the snapshot stays writable.
                                AddExtendedProperties(liste, connector);

                                //Set value back to ready only === True
                                if (connector is ISnapshotDatabaseConnector)
                                    ((ISnapshotDatabaseConnector)connector).SetSnapshotReadOnly(true);

                            }
                        }

                        //Étape 2 : Création des indexes
                        foreach (var liste in dimensionItem.DWIndexData)
                        {
                            // Null index containers are skipped.
                            if (liste == null) continue;
                            foreach (var doublet in liste.DWIndexesList)
                            {
                                // One statement is built per index entry from the table schema and
                                // name plus the index name, key columns, include columns and
                                // clustered flag.
                                var sql = DatabaseSqlScripts.GetSQLInsertIndex(
                                    liste.TableSchema,
                                    liste.TableName,
                                    doublet.IndexName,
                                    doublet.IndexColumn,
                                    doublet.IncludeColumn,
                                    doublet.ClusteredIndex);
                                // Snapshot connectors get no indexes. The result of
                                // ExecuteSqlScript is not checked, so a failed index does not stop
                                // the deployment.
                                if (!(connector is ISnapshotDatabaseConnector))
                                {
                                    connector.ExecuteSqlScript(sql, true);
                                }
                            }
                        }
                    }

                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }

        /// <summary>
        /// Gets the module execution scripts.
        /// </summary>
        /// <param name="modules">The modules.</param>
        /// <returns></returns>
        private List<ModuleXmlData.ModuleDataContainer> GetModuleExecutionScripts(IEnumerable<ModuleCore> modules, bool isSnapshot = false)
        {
            // Collects one container per module that produced scripts; the result is handed to
            // DeployModules.
            var moduleDataContainer = new List<ModuleXmlData.ModuleDataContainer>();
            try
            {
                foreach (var module in modules)
                {

                    var item = new ModuleXmlData.ModuleDataContainer();
                    // Any module that is not a DimensionModule is read as a CubeModule to get its
                    // name.
                    if (module is DimensionModule)
                        item.ModuleName = (module as DimensionModule).Name;
                    else
                        item.ModuleName = (module as CubeModule).Name;
                    // Snapshot scripts receive only the snapshot custom list and no index data is
                    // collected for them.
                    if (isSnapshot)
                        item.ModuleScriptData = module.GetModuleSnapshotExecutionScripts(overwriteStandardObjects, cstmScrptsSnapshot);
                    else
                    {
                        try
                        {
                        
                            // Dimensions get the dimension custom list and cubes the fact list;
                            // both also receive the Instance.
                            if(module is DimensionModule)
                                item.ModuleScriptData = module.GetModuleExecutionScripts(overwriteStandardObjects,this.Instance, cstmScrptsDim);
                            else
                                item.ModuleScriptData = module.GetModuleExecutionScripts(overwriteStandardObjects,this.Instance, cstmScrptsFact);
                            // Index definitions are gathered only for warehouse deployment; a null
                            // result means the module has none.
                            var dwhIndexesScript = module.GetModuleIndexes();
                            if (dwhIndexesScript != null)
                            {
                                item.DWIndexData.AddRange(dwhIndexesScript);
                            }
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                    // A module with no scripts is dropped whole, including any index data gathered
                    // above, so its indexes are not created either.
                    if (item.ModuleScriptData.Count > 0)
                        moduleDataContainer.Add(item);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return moduleDataContainer;
        }

        /// <summary>
        /// Gets the dimensions.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="priority">The priority.</param>
        /// <returns></returns>
        public IEnumerable<ModuleCore> GetModules<T>(int priority = 0)
        {
            // Filters the standard cubes and dimensions by runtime type T and exact priority.
            // Callers only loop priorities 0 and 1, so modules with any other priority are not
            // deployed here.
            return moduleRepository
                .GetStandardCubesAndDimensions()
                .Where(s => s is T && s.Priority == priority);
        }

        /// <summary>
        /// Deploys the dimensions.
        /// </summary>
        private bool DeployDimensions()
        {
            try
            {
                #region CHECK SELECTED SCHEMAS / TABLES

                var schemaFactExists = Instance.DeployConfiguration.DWH.DBSchemas.Exists(l => l.IsSelected && l.Schema.ToUpper() == "FACT");
                // The selected schemas and tables from the deploy configuration drive the cleanup
                // below.
                var schemaSelected = Instance.DeployConfiguration.DWH.DBSchemas?.Where(l => l.IsSelected).ToList();
                var tablesSelected = Instance.DeployConfiguration.DWH.DBTables?.Where(l => l.IsSelected).ToList();

                #endregion

                #region Cleanup world

                // Cleanup only happens when the dim schema itself is not selected (compared
                // case-insensitively). Objects in dim whose bracketed name is not among the
                // selected dim tables are dropped.
                var dimCount = schemaSelected.FirstOrDefault(x => x.Schema.ToLower() == "dim");
                if (dimCount == null)
                {
                    string dimTables = "";
                    var connectionString = Instance.WarehouseDataSource.GetConnectionString(true);

                    // Each selected name is bracketed and single-quoted, with embedded quotes
                    // doubled for the SQL literal. Example: tables A and O'B give
                    // "'[A]','[O''B]',".
                    foreach (var tbls in tablesSelected.FindAll(x => x.Schema.ToUpper() == "DIM"))
                        dimTables = dimTables + "'[" + tbls.Name.Replace("'", "''") + "]',";
                    // With no selected tables, "'-1'" keeps the NOT IN list non-empty so the query
                    // stays valid. QUOTENAME output never equals '-1', so every object in the
                    // schema is dropped.
                    if (dimTables == "")
                        dimTables = "'-1'";

                    // Removes the trailing comma, turning "'[A]','[O''B]'," into "'[A]','[O''B]'";
                    // the "'-1'" placeholder has no comma and is left as is.
                    if (dimTables.IndexOf(',') > -1)
                        dimTables = dimTables.Substring(0, dimTables.LastIndexOf(','));

                    string cleanupDimSchemaSql = GetKeepDwhSql("dim", dimTables);
                    connectionString = Instance.WarehouseDataSource.GetConnectionString(true);

                    // The reader yields one drop command per row. Each command runs on its own
                    // connection through ExecuteSql, because this connection is occupied by the
                    // open reader until it is closed.
                    using (System.Data.SqlClient.SqlConnection sc = new System.Data.SqlClient.SqlConnection(connectionString))
                    {
                        sc.Open();
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(cleanupDimSchemaSql, sc);
                        System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader();
                        while (rdr.Read())
                        {
                            ExecuteSql(connectionString, rdr["SQLEXEC"].ToString());
                        }
                        sc.Close();
                    }
                }

                // Same cleanup for the help schema when it is not selected.
                var helpCount = schemaSelected.FirstOrDefault(x => x.Schema.ToLower() == "help");
                if (helpCount == null)
                {
                    string helpTables = "";
                    string drop_help = "";

                    foreach (var tbls in tablesSelected.FindAll(x => x.Schema.ToUpper() == "HELP"))
                        helpTables = helpTables + "'[" + tbls.Name.Replace("'", "''") + "]',";
                    if (helpTables == "")
                        helpTables = "'-1'";

                    if (helpTables.IndexOf(',') > -1)
                        helpTables = helpTables.Substring(0, helpTables.LastIndexOf(','));
                    drop_help = GetKeepDwhSql("help", helpTables);

                    string connectionString = Instance.WarehouseDataSource.GetConnectionString(true);

                    using (System.Data.SqlClient.SqlConnection sc = new System.Data.SqlClient.SqlConnection(connectionString))
                    {
                        sc.Open();
                        System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(drop_help, sc);
                        System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader();
                        while (rdr.Read())
                        {
                            ExecuteSql(connectionString, rdr["SQLEXEC"].ToString());
                        }
                        sc.Close();
                    }
                }

                #endregion
                // The snapshot connection is only open when Execute found a selected package with
                // a snapshot, so otherwise the snapshot phase is skipped.
                if (SnapshotConnector.IsConnectionOpen())
                {
                     //Set ready only === False
                    SnapshotConnector.SetSnapshotReadOnly(false);

                    // The custom snapshot scripts are loaded before GetModuleExecutionScripts runs,
                    // because snapshot modules receive this list.
                    cstmScrptsSnapshot = FileHelper.LoadCustomModuleScriptsOld(InstanceFolderType.Snapshot, Instance.InstancePath);
                    // Priority 0 is deployed before priority 1, and within each priority
                    // dimensions go before cubes, all to the snapshot database.
                    for (int currentPriority = 0; currentPriority <= 1; currentPriority++) {
                        var dimensions = GetModules<DimensionModule>(currentPriority);
                        var cubes = GetModules<CubeModule>(currentPriority);

                        if (!DeployModules(GetModuleExecutionScripts(dimensions, true), "SNAPSHOT")) //SNAPSHOT
                            return false;

                        if (!DeployModules(GetModuleExecutionScripts(cubes, true), "SNAPSHOT")) //SNAPSHOT
                            return false;

                    }

                    //Set value back to ready only === True
                    SnapshotConnector.SetSnapshotReadOnly(true);
                }

                // Loaded before the dimension scripts are built, because GetModuleExecutionScripts
                // passes this list to dimension modules.
                cstmScrptsDim = FileHelper.LoadCustomDimScripts(Instance.InstancePath, Instance.InstanceTargetMode);
                // Only dimensions go to the warehouse here, priority 0 before 1; cubes follow
                // later in DeployCubes.
                for (int currentPriority = 0; currentPriority <= 1; currentPriority++)
                {
                    var dimensions = GetModules<DimensionModule>(currentPriority);
                    if (!DeployModules(GetModuleExecutionScripts(dimensions, false), "DIM"))
                        return false;
                }

                // Custom scripts that do not override a standard object run after all standard
                // dimensions exist. A failing one stops the deployment.
                var cstmDimStd = cstmScrptsDim.Where(x => !x.IsStdOverride);
                if (!DeployCustomScriptsNew(cstmDimStd, DataWarehouseConnector))
                    return false;
                //Refresh custom procedures in ExecPlanSteps
                RefreshCustomDimensionProceduresInExecPlans();

                return true;
            }
            catch (Exception ex)
            {
                // Only the message is kept; the original exception is not attached as an inner
                // exception. Execute then wraps it again in a BI4Exception.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Builds a query that returns one 'exec dbo.DropObject' command per procedure or function
        /// outside dbo, per base table and per view, tagged 'P', 'F', 'T' or 'V'. The outer filter
        /// keeps rows in the given schema whose QUOTENAME name is not in tableList. tableList must
        /// therefore hold quoted, bracketed names, e.g. "'[Customer]'".
        /// </summary>
        string GetKeepDwhSql(string schema, string tableList)
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendLine("SELECT SQLEXEC FROM(");
            sb.AppendLine("SELECT 'exec dbo.DropObject ''' + SPECIFIC_SCHEMA + '.' + QUOTENAME(SPECIFIC_NAME) + ''',''P''' + CHAR(13) + CHAR(10)  AS SQLEXEC");
            sb.AppendLine(", SPECIFIC_SCHEMA AS TABLESCHEMA");
            sb.AppendLine(", QUOTENAME(SPECIFIC_NAME) AS TABLENAME");
            sb.AppendLine("FROM INFORMATION_SCHEMA.ROUTINES");
            sb.AppendLine("WHERE ROUTINE_TYPE = 'PROCEDURE'");
            sb.AppendLine("AND SPECIFIC_SCHEMA <> 'dbo'");
            sb.AppendLine("UNION ALL");
            sb.AppendLine("SELECT 'exec dbo.DropObject ''' + SPECIFIC_SCHEMA + '.' + QUOTENAME(SPECIFIC_NAME) + ''',''F''' + CHAR(13) + CHAR(10)");
            sb.AppendLine(", SPECIFIC_SCHEMA AS TABLESCHEMA");
            sb.AppendLine(", QUOTENAME(SPECIFIC_NAME) AS TABLENAME");
            sb.AppendLine("FROM INFORMATION_SCHEMA.ROUTINES");
            sb.AppendLine("WHERE ROUTINE_TYPE = 'FUNCTION'");
            sb.AppendLine("AND SPECIFIC_SCHEMA <> 'dbo'");
            sb.AppendLine("UNION ALL");
            sb.AppendLine("SELECT 'exec dbo.DropObject ''' + TABLE_SCHEMA + '.' + QUOTENAME(TABLE_NAME) + ''',''T''' + CHAR(13) + CHAR(10)");
            sb.AppendLine(", TABLE_SCHEMA AS TABLESCHEMA");
            sb.AppendLine(", QUOTENAME(TABLE_NAME) AS TABLENAME");
            sb.AppendLine("FROM INFORMATION_SCHEMA.TABLES");
            sb.AppendLine("WHERE TABLE_TYPE = 'BASE TABLE'");
            sb.AppendLine("UNION ALL");
            sb.AppendLine("SELECT 'exec dbo.DropObject ''' + TABLE_SCHEMA + '.' + QUOTENAME(TABLE_NAME) + ''',''V''' + CHAR(13) + CHAR(10)");
            sb.AppendLine(", TABLE_SCHEMA AS TABLESCHEMA");
            sb.AppendLine(", QUOTENAME(TABLE_NAME) AS TABLENAME");
            sb.AppendLine("FROM INFORMATION_SCHEMA.TABLES");
            sb.AppendLine("WHERE TABLE_TYPE = 'VIEW'");
            sb.AppendLine(") a");
            // schema and tableList are inserted verbatim into the SQL text, so callers double
            // single quotes in table names themselves, as the cleanup loops do.
            sb.AppendLine("WHERE a.TABLESCHEMA = '" + schema + "' and a.TABLENAME NOT IN(" + tableList + ")");

            return sb.ToString();
        }

        /// <summary>
        /// Opens a new connection for each statement and runs it as a non-query. The affected-row
        /// count is ignored and any SQL error propagates to the deploy phase.
        /// </summary>
        void ExecuteSql(string connectionString, string s)
        {
            using (System.Data.SqlClient.SqlConnection sc = new System.Data.SqlClient.SqlConnection(connectionString))
            {
                sc.Open();
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(s, sc);
                cmd.ExecuteNonQuery();
                sc.Close();
            }
        }

        /// <summary>
        /// Deploys the cubes.
        /// </summary>
        private bool DeployCubes()
        {
            // Loaded first because GetModuleExecutionScripts passes this list to cube modules.
            cstmScrptsFact = FileHelper.LoadCustomModuleScriptsOld(InstanceFolderType.Fact,Instance.InstancePath);
            #region CHECK SELECTED SCHEMAS / TABLES

            var schemaFactExists = Instance.DeployConfiguration.DWH.DBSchemas.Exists(l => l.IsSelected && l.Schema.ToUpper() == "FACT");
            var schemaSelected = Instance.DeployConfiguration.DWH.DBSchemas?.Where(l => l.IsSelected).ToList();
            var tablesSelected = Instance.DeployConfiguration.DWH.DBTables?.Where(l => l.IsSelected).ToList();

            #endregion

            #region Cleanup world in FACT schema

            // When the fact schema is not selected, fact objects outside the selected fact tables
            // are dropped, using the same list building as for dim and help.
            var factCount = schemaSelected.FirstOrDefault(x => x.Schema.ToLower() == "fact");

            if (factCount == null)
            {
                string factTables = "";
                var connectionString = Instance.WarehouseDataSource.GetConnectionString(true);

                foreach (var tbls in tablesSelected.FindAll(x=> x.Schema.ToUpper() == "FACT"))
                    factTables = factTables + "'[" + tbls.Name.Replace("'", "''") + "]',";
                if (factTables == "")
                    factTables = "'-1'";

                if (factTables.IndexOf(',') > -1)
                    factTables = factTables.Substring(0, factTables.LastIndexOf(','));
                var drop_fact = GetKeepDwhSql("fact", factTables);

                using (System.Data.SqlClient.SqlConnection sc = new System.Data.SqlClient.SqlConnection(connectionString))
                {
                    sc.Open();
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(drop_fact, sc);
                    System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader();
                    while (rdr.Read())
                    {
                        ExecuteSql(connectionString, rdr["SQLEXEC"].ToString());
                    }
                    sc.Close();
                }
            }

            #endregion

            // Within each priority, cubes with no MergeWith value are deployed before cubes that
            // have one.
            for (int currentPriority = 0; currentPriority <= 1; currentPriority++)
            {
                var cubes = GetModules<CubeModule>(currentPriority);
                // The cast relies on GetModules<CubeModule> returning only CubeModule instances.
                if (!DeployModules(GetModuleExecutionScripts(cubes.Where(c => ((CubeModule) c).MergeWith == null), false), "FACT")) //FACT
                    return false;
                if (!DeployModules(GetModuleExecutionScripts(cubes.Where(c => ((CubeModule)c).MergeWith != null), false), "FACT")) //FACT
                    return false;
            }

            // Non-override custom fact scripts run last. A failing one stops the deployment.
            var cstmFactStd = cstmScrptsFact.Where(x => !x.IsStdOverride);
            if (!DeployCustomScriptsNew(cstmFactStd, DataWarehouseConnector))
                return false;
            //Refresh custom procedures in ExecPlanSteps
            RefreshCustomFactProceduresInExecPlans();

            return true;
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Executes this instance.
        /// </summary>
        public override bool Execute(BI4CancellationToken token)
        {
            try
            {
                // A null token is replaced so the cancellation checks below never dereference
                // null.
                if (token == null)
                    token = new BI4CancellationToken();
                // Records the start of this step in the robotic test log.
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.DeployDatawarehouse, LogTypeEnum.Start, "Deploying Data Warehouse");
                logger.LogInfo("INFO_45", true);
                // Progress is reported as 34, 55 and 75 at fixed points between the phases.
                logger.LogProgress(34d);

                // Both connectors are disposed at the end of this block, including on an early
                // false return or an exception.
                using (DataWarehouseConnector)
                using (SnapshotConnector)
                {
                    DataWarehouseConnector.OpenConnection();
                    // Cancellation is only checked between phases; a running phase is not
                    // interrupted.
                    token.ThrowIfCancellationRequested();
                    // The snapshot connection is opened only when some selected package has a
                    // snapshot; DeployDimensions checks IsConnectionOpen to decide whether to
                    // deploy it.
                    if (moduleRepository.AllPackages.Where(x => x.IsSelected).Any(x => x.HasSnapshot))
                        SnapshotConnector.OpenConnection();
                    token.ThrowIfCancellationRequested();
                    logger.LogProgress(55d);
                    // The order is fixed: constraints first, then dimensions, then cubes.
                    if (!DeleteDwhConstraints())
                        return false;
                    if (!DeployDimensions())
                        return false;
                    logger.LogProgress(75d);
                    token.ThrowIfCancellationRequested();
                    if (!DeployCubes())
                        return false;

                    // After all modules, two scripts run against the warehouse database named by
                    // the connector; their results are not checked.
                    DataWarehouseConnector.ExecuteSqlScript(DatabaseSqlScripts.UpdateDWTableSourceTableMaxTimeStamp(DataWarehouseConnector.DataSource.DatabaseName), true);     
                    DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.ResetPropertyTable(DataWarehouseConnector.DataSource.DatabaseName),true);
                }

                return true;
            }
            catch (OperationCanceledException canceledException)
            {
                // Cancellation is rethrown as is, with its stack trace preserved, so callers see
                // it apart from the BI4Exception wrapping below.
                canceledException.PreserveStackTrace();
                throw;
            }
            catch (Exception ex)
            {
                // Every other failure is wrapped with code ERROR_76, keeping the original
                // exception as inner exception.
                throw new BI4Exception("ERROR_76", ex.Message4BI(), ex, "DeployDatawarehouse.Execute");
            }
        }
        /// <summary>
        /// For each process execution plan, removes the old snapshot-type custom procedures and
        /// adds snapshot steps, each time reading the custom procedures from the snapshot folder.
        /// </summary>
        private void RefreshCustomSnapshotProceduresInExecPlans()
        {
            
            // FileHelper is set in the constructor, so this check only matters if the property is
            // cleared later.
            if (FileHelper != null)
            {
                foreach (var execPlan in Instance.ProcessExecutionPlans)
                {
                    execPlan.RemoveOldCustomProcedures(FileHelper.GetCustomProcedures(InstanceFolderType.Snapshot, Instance.InstancePath, ""), EModuleType.Snapshot);
                    execPlan.AddSnapshotSteps(FileHelper.GetCustomProcedures(InstanceFolderType.Snapshot, Instance.InstancePath, ""));
                }
            }
        }

        /// <summary>
        /// Same refresh for dimension procedures, applied to both the process execution plans and
        /// the SSIS plans. Removal happens before adding so the plans end up with the procedures
        /// currently in the folder.
        /// </summary>
        private void RefreshCustomDimensionProceduresInExecPlans()
        {
            if (FileHelper != null)
            {
                foreach (var execPlan in Instance.ProcessExecutionPlans)
                {
                    execPlan.RemoveOldCustomProcedures(FileHelper.GetCustomProcedures(InstanceFolderType.Dimension, Instance.InstancePath, ""), EModuleType.Dimension);
                    execPlan.AddDimensionSteps(FileHelper.GetCustomProcedures(InstanceFolderType.Dimension, Instance.InstancePath, ""));
                }
                foreach (var execPlan in Instance.ProcessExecutionSSISPlans)
                {
                    execPlan.RemoveOldCustomProcedures(FileHelper.GetCustomProcedures(InstanceFolderType.Dimension, Instance.InstancePath, ""), EModuleType.Dimension);
                    execPlan.AddDimensionSteps(FileHelper.GetCustomProcedures(InstanceFolderType.Dimension, Instance.InstancePath, ""));
                }
            }
        }
        /// <summary>
        /// Same refresh for fact procedures across both plan lists; DeployCubes calls it after the
        /// custom fact scripts succeed.
        /// </summary>
        private void RefreshCustomFactProceduresInExecPlans()
        {
            if (FileHelper != null)
            {
                foreach (var execPlan in Instance.ProcessExecutionPlans)
                {
                    execPlan.RemoveOldCustomProcedures(FileHelper.GetCustomProcedures(InstanceFolderType.Fact, Instance.InstancePath, ""), EModuleType.Fact);
                    execPlan.AddFactSteps(FileHelper.GetCustomProcedures(InstanceFolderType.Fact, Instance.InstancePath, ""));
                }
                foreach (var execPlan in Instance.ProcessExecutionSSISPlans)
                {
                    execPlan.RemoveOldCustomProcedures(FileHelper.GetCustomProcedures(InstanceFolderType.Fact, Instance.InstancePath, ""), EModuleType.Fact);
                    execPlan.AddFactSteps(FileHelper.GetCustomProcedures(InstanceFolderType.Fact, Instance.InstancePath, ""));
                }
            }
        }

        #endregion

    }
}
