/*
 * Deploys the stage layer of a data warehouse. It prepares the database by creating it, dropping
 * it or keeping chosen schemas and tables, runs the framework scripts, clears and refills the
 * setup tables, and then creates stage tables, stage indexes, translations and source-specific
 * exception data. Execute sets the order of these steps, and most of them return false on failure
 * so the run stops at that point. Every step reads the inherited Instance (deploy configuration,
 * data sources, merged tables) and writes through DataWarehouseConnector. Power BI datamart
 * sources are deployed separately by dropping their known tables and running the scripts passed
 * in.
 */
using RenveRex.ADF.Model;
using RenveRex.ADF.Model.Helpers.DB;
using static RenveRex.ADF.Model.Helpers.DB.DbScripts;
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Model.Dynamics;
using RenveRex.Model.General;
using RenveRex.Model.General.Database;
using RenveRex.Model.General.Instance;
using RenveRex.Model.General.PBI;
using RenveRex.Model.General.SetupDeploy;
using RenveRex.Model.Interface;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Model.Modules.Script;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.Modules.Translations;
using RenveRex.Model.Nav;
using RenveRex.Module.Classes.Base;
using RenveRex.RoboticTests;
using RenveRex.Service.Deployment;
using RenveRex.SSIS.Service;
using RenveRex.Tasking;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Resource;
using RenveRex.Utility.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Windows;

namespace RenveRex.Deployment
{
    /// <summary>
    /// Exported through MEF as the IDeployStageWorker implementation, so callers get it by
    /// importing that interface rather than by constructing it.
    /// </summary>
    [Export(typeof(IDeployStageWorker))]
    public class DeployStage : DeploymentBase, IDeployStageWorker
    {
        #region Class components

        /// <summary>
        /// Setup-schema tables that TruncateFramework works on. DropConstraintSetupTables drops
        /// each table's constraints and TruncateDataSetupTables truncates each one in list order
        /// unless it is kept. Because all constraints are dropped before any truncation, the order
        /// of the list does not have to follow the foreign keys.
        /// </summary>
        private readonly List<string> FWTables = new List<string>
        {
            "DataSourceIndex",
            "DataSourceColumn",
            "DataSourceTable",
            "DataSourceTableExt",
            "Dimension",
            "Company",
            "DataSource",
            "Translation",
            "Instance",
            "VirtualCompany",
            "Property",
            "DataSourceUserGroups",
            "DataSourceUserGroupMembers",
            "DataSourceUsers",
            "CompanyTable"
        };

        #endregion Class components

        #region Constructor

        /// <summary>
        /// MEF fills every parameter. The framework module and the auto-process flag come from
        /// exports named "FrameworkModule" and "AutoProcess", and the connector, global, logger and
        /// module repository are passed on to the base class.
        /// </summary>
        [ImportingConstructor]
        public DeployStage(IConnector Connector, [Import("FrameworkModule")] FrameworkModule FrameworkModule, IGlobal global, ILoggerService logger, RenveRex.Data.Module.IModuleRepository moduleRepository, [Import("AutoProcess")] bool autoProcess)
            : base(Connector, global, logger, moduleRepository)
        {
            // Kept for CreateFramework, which reads the snapshot and warehouse framework scripts
            // from this module.
            this.FrameworkModule = FrameworkModule;
            // Stored so that CheckAndInitializeDatabase can decide whether a forced drop needs the
            // user to confirm it.
            this.autoProcess = autoProcess;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Supplies the script lists that CreateFramework runs for the instance's data version.
        /// </summary>
        protected FrameworkModule FrameworkModule { get; set; }

        /// <summary>
        /// When set and the warehouse already exists, CheckAndInitializeDatabase does not reuse it
        /// as it is. It either removes only the unselected schema content (Keep mode) or drops and
        /// recreates the whole database.
        /// </summary>
        public bool ForceDatabaseDrop { get; set; }

        /// <summary>
        /// When true, the drop confirmation dialog is not shown and a forced drop goes ahead
        /// without asking.
        /// </summary>
        protected bool autoProcess = false;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Lets the caller change the flag injected at construction before Execute runs, for
        /// example when switching between an unattended run and an interactive one.
        /// </summary>
        public void SetAutoProcess(bool isAutoProcess)
        {
            autoProcess = isAutoProcess;
        }

        #region DB Methods

        /// <summary>
        /// Returns false only when the warehouse is found to share its database with the production
        /// source for the instance's type and the user does not answer Yes to the warning. Without
        /// that match no dialog is shown and the method returns true.
        /// </summary>
        protected virtual bool CheckDynamicsProductionDatabase()
        {
            MessageBoxResult result = MessageBoxResult.Yes;

            // The connector makes the check against its own data source, and the database name in
            // the message is taken from that same data source.
            if (DataWarehouseConnector.IsDatabaseProductionDataSource(Instance.RalreToType) == true)
            {
                string message = "\n\nRenveRex detected your data warehouse has the same name as is your Dynamics database on your server. Before proceeding please make sure you can create data warehouse over existing Dynamics database with the name '" + DataWarehouseConnector.DataSource.DatabaseName + "'!\n Proceed?";
                result = RenveRex.Utility.WindowMessage.ShowWarning(message);
            }

            if (result == MessageBoxResult.Yes)
                return true;

            return false;
        }

        /// <summary>
        /// Merges DeployStageWorker.NavDefaultKeepTables into the configured DWH table list, so
        /// those tables are treated as kept. Entries are matched by schema and name compared
        /// upper-cased. A default that is missing is added, and one that already exists is marked
        /// selected. Example: if stage.Items is configured but unselected, it becomes selected.
        /// Nothing happens when DeployConfiguration, DWH or DBTables is null.
        /// </summary>
        private void UpdateDefaultDeployConfigKeepTables()
        {
            if (Instance.DeployConfiguration != null && Instance.DeployConfiguration.DWH != null && Instance.DeployConfiguration.DWH.DBTables != null)
            {
                foreach (DBDWHSchemaTables table in DeployStageWorker.NavDefaultKeepTables)
                {
                    var t = Instance.DeployConfiguration.DWH.DBTables.Find(x => x.Schema.ToUpper() == table.Schema.ToUpper() && x.Name.ToUpper() == table.Name.ToUpper());
                    if (t == null)
                    {
                        Instance.DeployConfiguration.DWH.DBTables.Add(table);
                    }
                    else
                        t.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Runs the custom module scripts found under the instance folder, after first making sure
        /// the default keep tables are selected. FileHelper returns the script paths, limited to
        /// manual scripts when DeployOnlyManualScripts is set. They run in the order returned, and
        /// the first one that fails makes the method return false; scripts that already ran are not
        /// undone.
        /// </summary>
        protected bool DeployCustomFW()
        {
            UpdateDefaultDeployConfigKeepTables();

            FileHelper fh = new FileHelper(logger);
            List<string> allScripts = fh.DeployCustomModules(RenveRex.Model.Enums.InstanceFolderType.Instance, Instance.InstancePath, Instance.DeployOnlyManualScripts);

            foreach (string item in allScripts)
            {
                // Logs each script path before it runs, so the log shows which file was executing
                // when a failure occurred.
                logger.LogInfo("INFO_52", true, item);
                if (!DataWarehouseConnector.ExecuteSqlScripts(fh.ReadFile(item), false))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Collects the table translation options of every standard cube and dimension for the
        /// instance language. It turns each matching translation into an InsertTableTranslation
        /// statement and sends all of them to the warehouse as one script. The method returns false
        /// only if that script fails; with no translations it returns true without touching the
        /// database.
        /// </summary>
        protected bool CreateStageTableTranslations()
        {
            string mainQuery = string.Empty;

            try
            {
                List<TranslationOptionTable> tableTranslations = new List<TranslationOptionTable>();
                var modules = moduleRepository.GetStandardCubesAndDimensions();

                foreach (ModuleCore module in modules)
                {
                    // Instance.Language must be numeric text. A value such as "en" makes
                    // short.Parse throw, and the general catch below rewraps that as ERROR_72.
                    TranslationOptions translationOptions = module.GetTranslationOptions((int)short.Parse(Instance.Language));
                    if (!translationOptions.IsNull())
                        tableTranslations.AddRange(translationOptions.Tables);
                }

                bool cancel = false;
                tableTranslations.ForEach(
                    tableTranslation =>
                    {
                        if (cancel)
                        {
                            return;
                        }
                        string navTableID = tableTranslation.TableID;

                        tableTranslation.Column.ForEach(
                            langTranslations =>
                            {
                                if (cancel)
                                {
                                    return;
                                }
                                string navColumnID = langTranslations.ColumnID;

                                foreach (LanguageTranslations languageTranslation in langTranslations.Languages)
                                {
                                    // Only the language entry whose ID equals Instance.Language
                                    // adds statements. The IDs are compared as strings, so "1033"
                                    // and " 1033" do not match.
                                    if (languageTranslation.ID != Instance.Language)
                                        continue;

                                    languageTranslation.Translations.ForEach(
                                        langIDTranslation =>
                                        {
                                            if (cancel)
                                            {
                                                return;
                                            }
                                            // A GO line follows each statement so that every
                                            // insert forms its own batch within the single script
                                            // sent below.
                                            mainQuery +=
                                                DatabaseSqlScripts.InsertTableTranslation(Instance.WarehouseDataSource.DatabaseName,
                                                    navTableID,
                                                    navColumnID,
                                                    langIDTranslation.Description,
                                                    langIDTranslation.DescriptionDefault,
                                                    langIDTranslation.ID) + "\nGO\n";
                                        });
                                }
                            });
                    });

                // An empty script means no module had translations for this language, and that
                // still counts as success.
                if (mainQuery != string.Empty)
                {
                    if (!DataWarehouseConnector.ExecuteSqlScripts(mainQuery, true))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (ConnectorException)
            {
                // Connector failures are rethrown with their own type. Any other exception is
                // wrapped below as ERROR_72, tagged with this method's name.
                throw;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_72", e.Message4BI(), e, $"{nameof(DeployStage)}.{nameof(CreateStageTableTranslations)}");
            }
        }

        /// <summary>
        /// Formira SQL izraz za dropovanje svih SPROC-ova, funkcija, tabela ili pogleda osim onih u dbo shemi
        /// </summary>
        /// <param name="schema"></param>
        /// <param name="tableList"></param>
        /// <returns></returns>
        private string GetKeepDwhSql(string schema, string tableList)
        {
            // The query returns one SQLEXEC line, exec dbo.DropObject 'schema.[name]','type', for
            // each procedure (P), function (F), base table (T) or view (V) in the given schema
            // whose quoted name is not in tableList. Because TABLENAME is a QUOTENAME result,
            // tableList must hold bracketed names as SQL literals. Example: schema "stage" with
            // list "'[Sales]'" keeps stage.[Sales] and yields exec dbo.DropObject
            // 'stage.[Items]','T' for a table named Items.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.AppendLine("SELECT SQLEXEC FROM(");
            //STORED PROCS
            sql.AppendLine("SELECT 'exec dbo.DropObject ''' + SPECIFIC_SCHEMA + '.' + QUOTENAME(SPECIFIC_NAME) + ''',''P''' + CHAR(13) + CHAR(10)  AS SQLEXEC");
            sql.AppendLine(", SPECIFIC_SCHEMA AS TABLESCHEMA");
            sql.AppendLine(", QUOTENAME(SPECIFIC_NAME) AS TABLENAME");
            sql.AppendLine("FROM INFORMATION_SCHEMA.ROUTINES");
            sql.AppendLine("WHERE ROUTINE_TYPE = 'PROCEDURE'");
            sql.AppendLine("AND SPECIFIC_SCHEMA <> 'dbo'");
            sql.AppendLine("UNION ALL");
            //FUNCTIONS
            sql.AppendLine("SELECT 'exec dbo.DropObject ''' + SPECIFIC_SCHEMA + '.' + QUOTENAME(SPECIFIC_NAME) + ''',''F''' + CHAR(13) + CHAR(10)");
            sql.AppendLine(", SPECIFIC_SCHEMA AS TABLESCHEMA");
            sql.AppendLine(", QUOTENAME(SPECIFIC_NAME) AS TABLENAME");
            sql.AppendLine("FROM INFORMATION_SCHEMA.ROUTINES");
            sql.AppendLine("WHERE ROUTINE_TYPE = 'FUNCTION'");
            sql.AppendLine("AND SPECIFIC_SCHEMA <> 'dbo'");
            sql.AppendLine("UNION ALL");
            //TABLES
            sql.AppendLine("SELECT 'exec dbo.DropObject ''' + TABLE_SCHEMA + '.' + QUOTENAME(TABLE_NAME) + ''',''T''' + CHAR(13) + CHAR(10)");
            sql.AppendLine(", TABLE_SCHEMA AS TABLESCHEMA");
            sql.AppendLine(", QUOTENAME(TABLE_NAME) AS TABLENAME");
            sql.AppendLine("FROM INFORMATION_SCHEMA.TABLES");
            sql.AppendLine("WHERE TABLE_TYPE = 'BASE TABLE'");
            sql.AppendLine("UNION ALL");
            //VIEWS
            sql.AppendLine("SELECT 'exec dbo.DropObject ''' + TABLE_SCHEMA + '.' + QUOTENAME(TABLE_NAME) + ''',''V''' + CHAR(13) + CHAR(10)");
            sql.AppendLine(", TABLE_SCHEMA AS TABLESCHEMA");
            sql.AppendLine(", QUOTENAME(TABLE_NAME) AS TABLENAME");
            sql.AppendLine("FROM INFORMATION_SCHEMA.TABLES");
            sql.AppendLine("WHERE TABLE_TYPE = 'VIEW'");
            sql.AppendLine(") a");
            // The schema is written into the query as a literal, and the final filter limits every
            // branch of the union to that one schema.
            sql.AppendLine("WHERE a.TABLESCHEMA = '" + schema + "' and a.TABLENAME NOT IN(" + tableList + ")");
            return sql.ToString();
        }

        /// <summary>
        /// Works out which stage tables to create from the Keep flag and whether the stage schema
        /// itself is selected to keep, and in Keep mode without a kept stage schema it first drops
        /// unselected stage objects. Each remaining name is then passed to CreateStages. The method
        /// returns false at the first creation that fails.
        /// </summary>
        protected bool CreateStageTables()
        {
            #region stage

            // True when the configuration selects the stage schema as a whole; the schema name is
            // compared in lower case.
            var keepStage = Instance.DeployConfiguration.DWH.DBSchemas.Exists(l => l.IsSelected && l.Schema.ToLowerInvariant() == "stage");
            IEnumerable<string> mergedTableForCreate = null;
            List<string> tables = new List<string>();

            // Keep mode with the stage schema kept: nothing from the merged table collection is
            // recreated, so only the entries added from the warehouse table list below are
            // created.
            if ((Instance.DeployConfiguration.DWH.Keep && keepStage))
            {
                mergedTableForCreate = new List<string>();
                //prvi slucaj - sve items su selektovane i drop i create - radi se drop replace stage transakcije i dimenzije
                //ovde nema potrebe za CreateStage
            }
            else if (Instance.DeployConfiguration.DWH.Keep && !keepStage)
            {
                //drugi slucaj - sve items su selektovane - drop create stage tabela u Stage shemi
                //sve tabele koje nisu na listi se kreiraju, lista se drop, recreate
                //onda idu MergedTable

                tables = Instance.DeployConfiguration.DWH.DBTables.Where(l => l.IsSelected && l.Schema.ToLowerInvariant() == "stage").Select(o => o.Name).ToList();

                // Keep mode without the stage schema: the selected stage tables in DBTables are
                // kept, every other stage object is dropped, and the selected merged tables that
                // are not kept are created. This string becomes the quoted list of kept names for
                // the NOT IN filter.
                string strtables = "";
                foreach (string table in tables)
                {
                    // Each name is bracketed, with ] and ' doubled. Example: Sales becomes
                    // '[Sales]',. A null name adds '[]',.
                    strtables += "'[" + table?.Replace("]", "]]").Replace("'", "''") + "]',";
                }

                // With no kept tables, one literal that matches no bracketed name takes their
                // place, so NOT IN () never appears and every stage object is dropped.
                if (strtables == "")
                    strtables = "'-1'";

                // Removes the trailing comma. Example: "'[A]','[B]'," becomes "'[A]','[B]'". The
                // single placeholder has no comma and is left as it is.
                if (strtables.IndexOf(',') > -1)
                    strtables = strtables.Substring(0, strtables.LastIndexOf(','));

                string actionsql = GetKeepDwhSql("stage", strtables);

                // The drop list is read through a separate SqlConnection built from the warehouse
                // connection string, while each drop command runs through DataWarehouseConnector.
                string cn = Instance.WarehouseDataSource.GetConnectionString(true);

                using (Microsoft.Data.SqlClient.SqlConnection cmdb = new Microsoft.Data.SqlClient.SqlConnection(cn))
                {
                    cmdb.Open();
                    Microsoft.Data.SqlClient.SqlCommand cmd = new Microsoft.Data.SqlClient.SqlCommand(actionsql, cmdb);
                    Microsoft.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        // Each generated DropObject line runs as soon as its row is read, so stage
                        // objects are removed one at a time while the reader is still open.
                        DataWarehouseConnector.ExecuteSqlScript(dr["SQLEXEC"].ToString(), true);
                    }
                    cmdb.Close();
                }

                // Selected merged tables whose stage name is not among the kept tables (compared
                // in lower case) are queued for creation. The query is lazy and only runs when it
                // is enumerated below.
                mergedTableForCreate = Instance.MergedTableCollection.Where(mt => mt.IsSelected && !tables.Exists(l => l.ToLowerInvariant() == mt.TableNameStage.ToLowerInvariant())).Select(mt => mt.TableNameStage);
            }
            else
            {
                // treci slucaj - ima unselektovanih - svi MergedTable se isceckiraju
                mergedTableForCreate = Instance.MergedTableCollection.Where(mt => mt.IsSelected).Select(mt => mt.TableNameStage);
            }

            #endregion stage

            // Stays empty unless the condition below holds. Entries added here are created even if
            // no merged table lists them.
            List<string> executionTables = new List<string>();

            // && binds tighter than ||, so this reads (Keep and stage kept) or no package named
            // PackageFrameWork in any letter case. In either case the warehouse's own table list
            // is added to the creation list.
            if (Instance.DeployConfiguration.DWH.Keep && keepStage || !Instance.Packages.Exists(l => l.ToLower() == "PackageFrameWork".ToLower()))
            {
                // Distinct removes repeated entries before the union below.
                executionTables = DataWarehouseConnector.GetAllTablesIDsFromDWHTable().Distinct().ToList();
            }

            // Selected merged tables that are kept as they are. Outside Keep mode without a kept
            // stage schema, tables is empty, so this list is empty too.
            var keepAliveTablesID = Instance.MergedTableCollection.Where(mta => mta.IsSelected && tables.Exists(l => l.ToLowerInvariant() == mta.TableNameStage.ToLowerInvariant())).Select(mt => mt.TableNameStage).ToList();

            // Union drops exact duplicates. The filter that follows removes kept names
            // case-insensitively, so a kept table is never recreated even when the warehouse table
            // list includes it.
            mergedTableForCreate = mergedTableForCreate.Union(executionTables);
            mergedTableForCreate = mergedTableForCreate.Where(mtnew => !keepAliveTablesID.Exists(l => l.ToLowerInvariant() == mtnew.ToLowerInvariant()));
            string mergedTablesOnTarget = string.Join(",", mergedTableForCreate.ToArray());

            // Tables are created one by one, and the first failure returns false. Tables already
            // created in this loop stay in place.
            foreach (string item in mergedTableForCreate)
            {
                if (!DataWarehouseConnector.CreateStages(item))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only when the global instance is an AX instance is CreateStages called, with a fixed
        /// list of two IDs; for other instances it returns true without doing anything.
        /// </summary>
        public bool CreateDatabaseExceptions()
        {
            if (@global.Instance is BI4AXInstance)
                return DataWarehouseConnector.CreateStages("1615,1616");

            return true;
        }

        /// <summary>
        /// For every index on a selected merged table, builds an InsertDataSourceIndex statement
        /// that records the table ID, stage name, index and include columns and the two flags. All
        /// statements are joined into one script with GO lines and run once, and the method returns
        /// false if that script fails.
        /// </summary>
        protected bool CreateStageIndexes()
        {
            try
            {
                string mainQuery = string.Empty;
                IEnumerable<MergedTable> mergedTablesToProcess = Instance.MergedTableCollection.Where(mt => mt.IsSelected);
                foreach (MergedTable mergedTable in mergedTablesToProcess)
                {
                    foreach (TableIndex index in mergedTable.StageIndex)
                    {
                        string query = string.Empty;
                        // Indexes with an empty name or an empty column are skipped. A null name
                        // or column passes this test and is then sent as an empty string by the
                        // null checks below.
                        if (index.IndexName != string.Empty && index.IndexColumn != string.Empty)
                        {
                            query = DatabaseSqlScripts.InsertDataSourceIndex(
                            Instance.WarehouseDataSource.DatabaseName, mergedTable.TableID.ToString(),
                            mergedTable.TableNameStage ?? "",
                            index.IndexName == null ? "" : index.IndexName,
                            index.IndexColumn == null ? "" : index.IndexColumn,
                            index.IncludeColumn == null ? "" : index.IncludeColumn,
                            (index.ClusteredIndex) ? "1" : "0",
                            (index.AutoUpdateStats) ? "1" : "0");
                            mainQuery += query + "\nGO\n";
                        }
                    }
                }
                if (mainQuery != string.Empty)
                {
                    if (!DataWarehouseConnector.ExecuteSqlScripts(mainQuery, true))
                        return false;
                }

                return true;
            }
            catch (ConnectorException)
            {
                // Same rule as the translations step: connector exceptions pass through, and
                // anything else becomes ERROR_73.
                throw;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_73", e.Message4BI(), e, $"{nameof(DeployStage)}.{nameof(CreateStageIndexes)}");
            }
        }

        /// <summary>
        /// Writes the instance row into the warehouse. Success means the query returned a
        /// first-column value; a null result makes InitFramework stop before any data source is
        /// deployed.
        /// </summary>
        protected bool InitDBInstance()
        {
            string sql = Instance.InsertInstanceToDBString();
            int? res = DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(sql);
            if (!res.HasValue)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the warehouse connection if needed, then inserts each selected company for data
        /// source dsID. The company ID returned by the database is used to insert its dimensions.
        /// The method returns false at the first company without a returned ID or the first
        /// dimension script that fails, and rows written before that remain in place.
        /// </summary>
        public bool InitDBCompany(int dsID, IEnumerable<Company> userSelectedCompanies)
        {
            string sql = string.Empty;
            if (!DataWarehouseConnector.IsConnectionOpen())
                DataWarehouseConnector.OpenConnection();

            foreach (Company company in userSelectedCompanies)
            {
                sql = DatabaseSqlScripts.InsertCompany(Instance.WarehouseDataSource.DatabaseName, dsID.ToString(),
                    company.Name,
                    company.CountryCode,
                    company.CountryName,
                    company.LocalCurrency,
                    company.AdditionalCurrency,
                    company.CompanyCode,
                    company.CompanyShortName);

                int? companyID = DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(sql);
                if (!companyID.HasValue)
                {
                    return false;
                }

                // insert all selected and not "START" dimensions
                foreach (CompanyObject dim in company.SelectedDimensions)
                {
                    // A dimension is written only when its Type is not "-1" and it has a non-empty
                    // Index.
                    if (dim.Type != "-1" && !(string.IsNullOrEmpty(dim.Index)))
                    {
                        // companyID is the nullable int checked above, so ToString gives its
                        // number as text, for example "12".
                        sql = DatabaseSqlScripts.InsertDimension(Instance.WarehouseDataSource.DatabaseName, companyID.ToString(),
                        dim.Index,
                        dim.Code,
                        dim.Type,
                        dim.MappedObjectCode);

                        if (sql != string.Empty)
                        {
                            if (!DataWarehouseConnector.ExecuteSqlScripts(sql, true))
                                return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fills the company table with a single statement and returns ExecuteNonQuery's result.
        /// Unlike the other steps, every exception here, connector errors included, is wrapped as
        /// ERROR_74.
        /// </summary>
        protected bool InitDBCompanyTable()
        {
            try
            {
                string query = DatabaseSqlScripts.InsertCompanyTableAll();
                return DataWarehouseConnector.ExecuteNonQuery(query);
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_74", e.Message4BI(), e, $"{nameof(DeployStage)}.{nameof(InitDBCompanyTable)}");
            }
        }

        /// <summary>
        /// Builds an INSERT into setup.VirtualCompany that reads VIRTUALDATAAREALIST on the source
        /// through the four-part name [server].[db].dbo and joins it to setup.Company on the
        /// company code under the current database collation. Server and database names have ]
        /// doubled, and dsID becomes a string literal. Example: server SRV, database AX, dsID 4
        /// reads from [SRV].[AX].dbo.VIRTUALDATAAREALIST and inserts '4' as the first column.
        /// </summary>
        protected string VirtualCompany(string navServer, string navDB, string dwhDB, string dsID)
        {
            return
            string.Format(@"INSERT INTO setup.VirtualCompany  SELECT '{3}', b.CompanyID, b.CompanyCode, a.VIRTUALDATAAREA FROM  [{0}].[{1}].dbo.VIRTUALDATAAREALIST a INNER JOIN setup.Company b ON a.ID = b.CompanyCode COLLATE database_default",

            navServer?.Replace("]", "]]"),
            navDB?.Replace("]", "]]"),
            dwhDB,
            dsID
            );
        }

        /// <summary>
        /// For AX instances, missing module data is inserted first, and virtual company rows are
        /// written only if that insert reports success. If it does not, the method falls through to
        /// return true. Every other instance type returns the result of the Navision exception
        /// handler.
        /// </summary>
        public bool InitDBExceptions(int dsID, DatabaseDataSource ds)
        {
            if (Instance is BI4AXInstance)
            {
                AXDatabaseException axdatabaseexception = new AXDatabaseException((BI4AXInstance)Instance, DataWarehouseConnector);

                if (axdatabaseexception.InsertMissingModuleData())
                {
                    // The source server and database come from the data source passed in, so that
                    // server must be reachable from the warehouse under that name for the INSERT
                    // to run.
                    string sdSql = VirtualCompany(ds.ServerInstanceName, ds.DatabaseName, Instance.WarehouseDataSource.DatabaseName, dsID.ToString());

                    if (sdSql != string.Empty)
                        return DataWarehouseConnector.ExecuteSqlScripts(sdSql, true);
                }
            }
            else
            {
                NavisionDatabaseException navdatabaseexception = new NavisionDatabaseException(Instance, DataWarehouseConnector);
                return navdatabaseexception.InsertMissingModuleData();
            }

            return true;
        }

        /// <summary>
        /// Asks the connector to register the source server as a linked server on the warehouse
        /// server, using the source credentials, database name and Azure flag, and returns the
        /// connector's result.
        /// </summary>
        protected bool InitDBLinkedServer(RenveRex.Model.DatabaseDataSource ds)
        {
            if (DataWarehouseConnector.CreateLinkedServer(ds.ServerInstanceName, Instance.WarehouseDataSource.ServerInstanceName, ds.Credentials, ds.DatabaseName, ds.IsDataSourceAzure, logger))
                return true;

            return false;
        }
        #region DeployInstance

        /// <summary>
        /// Initializes the framework tables and adds new data sources, companies and tables
        /// </summary>
        /// <returns></returns>
        protected bool InitFramework()
        {
            // Runs first, and if the instance row cannot be written, no data source, company or
            // property rows are written at all.
            if (!InitDBInstance())
                return false;

            #region TEST BEFORE ANYTHING - PUSH ENCODING

            // The encoding function is deployed only when at least one data source uses Asian
            // characters. Its script is the first object in an embedded XML resource, and it is
            // used only if that object is a ScriptObject with a script. The result of running it
            // is not checked.
            if (Instance.DataSources.Any(x => x.UseAsianCharacters == true))
            {
                ObjectsXml serverObjects = StringXmlSerializer.DeserializeFromString<ObjectsXml>(ResourceLoader.GetStringResource("RenveRex.Module.Framework.setup.EncodingFunction.xml", RenveRex.Module.Modules.GetAssembly()));
                string encodingScript = "";
                if (serverObjects.Objects != null && serverObjects.Objects.Count > 0 && serverObjects.Objects.First() is ScriptObject)
                    if ((serverObjects.Objects.First() as ScriptObject).Script != null)
                    {
                        encodingScript = (serverObjects.Objects.First() as ScriptObject).Script;
                    }

                DataWarehouseConnector.ExecuteSqlScripts(encodingScript, false);
            }

            #endregion TEST BEFORE ANYTHING - PUSH ENCODING

            // Data sources are deployed in order, and the first failure returns false. User data
            // is refreshed right after each data source that succeeds.
            foreach (DatabaseDataSource ds in Instance.DataSources)
            {
                if (!DeployDataSource(ds)) return false;
                RefreshDSUserData(ds);
            }

            // Company table rows are filled once, after all data sources are in place, and module
            // property names are written last.
            if (!InitDBCompanyTable())
                return false;

            if (!InsertModulePropertyNames())
                return false;

            return true;
        }

        /// <summary>
        /// AX instances are skipped. For every cube and dimension whose deployment flow defines
        /// properties, one InsertPropertyNames statement is added, carrying the user's choice or
        /// the module default. All statements are sent as a single script and its result is
        /// returned.
        /// </summary>
        private bool InsertModulePropertyNames()
        {
            if (Instance is BI4AXInstance)
                return true;

            string sql = string.Empty;
            foreach (Data.Module.ModuleCore cube in moduleRepository.Cubes)
            {
                DeploymentFlowObject deploymentFlow = cube.GetDeploymentFlow();
                if (!deploymentFlow.IsNull() && !deploymentFlow.DeploymentFlow.Properties.IsNull() && deploymentFlow.DeploymentFlow.Properties.Count > 0)
                {
                    foreach (DeploymentProperty dprop in deploymentFlow.DeploymentFlow.Properties)
                    {
                        string moduleProperty = dprop.PropertyName;

                        // The cube is cast with as to CubeModule to get its name, which is the key
                        // used to find the user's choices in GetUserModuleProperty.
                        string moduleSqlGet = GetUserModuleProperty((cube as Data.CubeModule).Name, dprop.PropertyName, dprop.PropertyValue);
                        sql += DatabaseSqlScripts.InsertPropertyNames(Instance.WarehouseDataSource.DatabaseName,
                        moduleProperty, moduleSqlGet, "1753-01-01") + "\nGO\n";
                    }
                }
            }

            foreach (Data.Module.ModuleCore dimension in moduleRepository.Dimensions)
            {
                DeploymentFlowObject deploymentFlow = dimension.GetDeploymentFlow();
                if (!deploymentFlow.IsNull() && !deploymentFlow.DeploymentFlow.Properties.IsNull() && deploymentFlow.DeploymentFlow.Properties.Count > 0)
                {
                    foreach (DeploymentProperty dprop in deploymentFlow.DeploymentFlow.Properties)
                    {
                        string moduleProperty = dprop.PropertyName;
                        // Dimensions follow the same pattern, but the name comes from
                        // DimensionModule.
                        string moduleSqlGet = GetUserModuleProperty((dimension as Data.Module.DimensionModule).Name, dprop.PropertyName, dprop.PropertyValue);
                        sql += DatabaseSqlScripts.InsertPropertyNames(Instance.WarehouseDataSource.DatabaseName,
                        moduleProperty, moduleSqlGet, "1753-01-01") + "\nGO\n";
                    }
                }
            }
            return DataWarehouseConnector.ExecuteSqlScripts(sql, true);
        }

        /// <summary>
        /// Starts from the module default and replaces it with "1" or "0" when the instance stores
        /// a user setting for this cube and property. Example: a stored Value of true gives "1",
        /// and no stored entry returns the default unchanged. SingleOrDefault throws if two entries
        /// share the cube name or the property name.
        /// </summary>
        private string GetUserModuleProperty(string cubeName, string propertyName, string defaultValue)
        {
            string choice = defaultValue;

            CubeProperties property = Instance.ModulesProperties.SingleOrDefault(mp => mp.CubeName == cubeName);
            if (!property.IsNull())
            {
                ModuleProperty moduleProp = property.Properties.SingleOrDefault(up => up.Name == propertyName);
                if (!moduleProp.IsNull())
                    choice = (moduleProp.Value) ? "1" : "0";
            }

            return choice;
        }

        /// <summary>
        /// Restores the foreign keys between setup tables after they are truncated. DataSource is
        /// the parent of DataSourceTable, Company, VirtualCompany and the three user tables;
        /// Company is the parent of Dimension and VirtualCompany; DataSourceTable is the parent of
        /// DataSourceColumn. The method stops at the first statement that fails.
        /// </summary>
        protected bool CreateConstraintsSetupTables()
        {
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "DataSourceColumn", "FK_DataSourceColumn_DataSourceTableID", "DataSourceTableID", "setup.DataSourceTable(DataSourceTableID)"), true)) return false;
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "DataSourceTable", "FK_DataSourceTable_DataSourceID", "DataSourceID", "setup.DataSource(DataSourceID)"), true)) return false;
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "Dimension", "FK_GlobalDimension_CompanyID", "CompanyID", "setup.Company(CompanyID)"), true)) return false;
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "Company", "FK_Company_DataSourceID", "DataSourceID", "setup.DataSource(DataSourceID)"), true)) return false;
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "VirtualCompany", "FK_VirtualCompany_DataSourceID", "DataSourceID", "setup.DataSource(DataSourceID)"), true)) return false;
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "VirtualCompany", "FK_VirtualCompany_CompanyID", "CompanyID", "setup.Company(CompanyID)"), true)) return false;
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "DataSourceUserGroups", "FK_DataSourceUserGroups_DataSourceID", "DataSourceID", "setup.DataSource(DataSourceID)"), true)) return false;
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "DataSourceUserGroupMembers", "FK_DataSourceUserGroupMembers_DataSourceID", "DataSourceID", "setup.DataSource(DataSourceID)"), true)) return false;
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "DataSourceUsers", "FK_DataSourceUsers_DataSourceID", "DataSourceID", "setup.DataSource(DataSourceID)"), true)) return false;

            return true;
        }

        /// <summary>
        /// Runs four steps in a fixed order: drop the setup constraints, truncate the setup tables,
        /// truncate unselected external tables, then recreate the constraints. Constraints go first
        /// because SQL Server will not truncate a table that a foreign key references. Any failing
        /// step returns false and the later steps do not run, so a failure after the drop leaves
        /// the constraints absent.
        /// </summary>
        protected bool TruncateFramework()
        {
            if (DropConstraintSetupTables())
            {
                if (TruncateDataSetupTables())
                {
                    //Truncate target external tables in order to have all users deleted on the target
                    if (TruncateTargetExternalTables())
                    {
                        if (CreateConstraintsSetupTables())
                            return true;
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// For each framework table, the database generates the drop statements for that table's
        /// constraints in the setup schema. An empty result means the table has none, and any drop
        /// script that fails returns false.
        /// </summary>
        private bool DropConstraintSetupTables()
        {
            foreach (string itemTable in FWTables)
            {
                string dropSql = (string)DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(DatabaseSqlScripts.GetSqlForDropConstraintsOnTable(DataWarehouseConnector.DataSource.DatabaseName, "setup", itemTable));
                if (dropSql != string.Empty)
                {
                    if (!DataWarehouseConnector.ExecuteSqlScripts(dropSql, true))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Truncates tables in the warehouse's other schemas. The fact, dim, help, setup and stage
        /// schemas are skipped, as is any schema whose name contains extbc_. Within the remaining
        /// schemas, a schema selected in the configuration keeps all its tables, and otherwise only
        /// the selected tables are kept. Truncation results are not checked, so this method returns
        /// true unless an exception occurs.
        /// </summary>
        private bool TruncateTargetExternalTables()
        {
            //Get all For External resources(table, views,sp)
            try
            {
                var externalSchemasDWH = DataWarehouseConnector.GetTablesForExternalSchemas(DatabaseSqlScripts.QueryGetSchemasDWH(), 0);
                //list skipped for schemas = fact, dim, help, extbc_
                var skipSchemas = new List<string> { "fact", "dim", "help", "setup", "stage" };

                foreach (var item in Instance.DataSources.Where(x => x.IsCloudSource == true))
                {
                    skipSchemas.Add($"extbc_{item.CloudDataSourceID}");
                }

                var truncateExternalSchemas = new List<string>();


                foreach (var itemExScheDWH in externalSchemasDWH)
                {
                    if (!skipSchemas.Exists(l => l == itemExScheDWH) && !itemExScheDWH.Contains("extbc_"))
                    {
                        truncateExternalSchemas.Add(itemExScheDWH);
                    }
                }

                foreach (var itemSchema in truncateExternalSchemas)
                {
                    //Lista svih tabela
                    var shemaTablesList = DataWarehouseConnector.GetTablesForExternalSchemas(DatabaseSqlScripts.QueryGetSchemaTableDWHFiltered(itemSchema), 1);

                    // A selected schema keeps all of its tables. The configured name is
                    // upper-cased and the database name is upper-cased and trimmed.
                    if (Instance.DeployConfiguration.DWH.DBSchemas.Exists(l => l.IsSelected && l.Schema.ToUpper() == itemSchema.ToUpperTrim()))
                    {
                        // Selektovana sema domena imamo ostavim tabele (true)
                        continue;
                    }
                    else//Prolazak kroz celu listu tabela koje se truncuju
                        foreach (var itemShemaTable in shemaTablesList)
                        {
                            // Schema and table names are compared upper-cased against the selected
                            // DBTables entries.
                            if (Instance.DeployConfiguration.DWH.DBTables.Exists(l => l.IsSelected && l.Schema.ToUpper() == itemSchema.ToUpper() && l.Name.ToUpper() == itemShemaTable.ToUpper()))
                            {
                                //Selektovana Tabela nema potrebe za truncate-om
                                continue;
                            }
                            else//Domen Tabela nije vise selektovana - Brisanje.
                                DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.TruncateSetupTable(DataWarehouseConnector.DataSource.DatabaseName, itemSchema, itemShemaTable), true);
                        }
                }
            }
            catch (BI4Exception)
            {
                // BI4Exception passes through. Other exceptions become ERROR_1208 with this
                // method's name.
                throw;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_1208", e.Message, e.InnerException, $"{nameof(DeployStage)}.{nameof(TruncateTargetExternalTables)}");
            }
            return true;
        }

        /// <summary>
        /// Truncates each framework table in list order. A table is skipped only in Keep mode when
        /// a selected DBTables entry names it in the setup schema. Example: with Keep on and
        /// setup.Translation selected, Translation keeps its rows; with Keep off, every table is
        /// truncated. The first truncate that fails returns false.
        /// </summary>
        protected bool TruncateDataSetupTables()
        {
            foreach (string itemTable in FWTables)
            {
                if (Instance.DeployConfiguration.DWH.Keep && Instance.DeployConfiguration.DWH.DBTables.Exists(l => l.IsSelected && l.Schema.ToUpper() == "SETUP" && l.Name.ToUpper() == itemTable.ToUpper()))
                {
                    continue;
                }
                else if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.TruncateSetupTable(DataWarehouseConnector.DataSource.DatabaseName, "setup", itemTable), true))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the warehouse database. For Nav instances with a selected package that has a
        /// snapshot, it also creates the snapshot database when the snapshot connector cannot
        /// connect. The method returns false if either creation fails.
        /// </summary>
        protected bool CreateDatabases()
        {
            MessageBoxResult result = MessageBoxResult.Yes;

            if (result == MessageBoxResult.Yes)
            {
                logger.LogInfo("INFO_54", true);
                if (!DataWarehouseConnector.CreateDatabase())
                {
                    return false;
                }
            }

            if (Instance is BI4NavInstance)
            {
                // Every selected package is cast to PackageModule to read HasSnapshot.
                if (moduleRepository.AllPackages.Where(x => x.IsSelected == true).Any(x => ((PackageModule)x).HasSnapshot == true))
                {
                    if (!SnapshotConnector.Connect(true))
                    {
                        logger.LogInfo("INFO_55", true);
                        if (!SnapshotConnector.CreateDatabase())
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Opens the connection if needed and runs CreateFramework, InitFramework and
        /// CreateStageIndexes in that order. Their boolean results are not checked, and exceptions
        /// propagate. Leaving the using block disposes DataWarehouseConnector.
        /// </summary>
        public void CreateAndInitFramework()
        {
            using (IDataWarehouseConnector DatabaseConnector = DataWarehouseConnector)
            {
                if (!DatabaseConnector.IsConnectionOpen()) DatabaseConnector.OpenConnection();

                CreateFramework();
                InitFramework();
                CreateStageIndexes();

                if (DatabaseConnector.IsConnectionOpen()) DatabaseConnector.CloseConnection();
            }
        }

        /// <summary>
        /// Works in two phases. First, when a selected package has a snapshot and the snapshot
        /// connection opens, the snapshot scripts for the data version run on the snapshot
        /// database, and the first one that fails returns false. Second, the warehouse framework
        /// scripts for the data version and deploy configuration run in order, each followed by its
        /// extended properties.
        /// </summary>
        protected bool CreateFramework()
        {
            List<ScriptObject> scriptObjectsPackage = null;
            scriptObjectsPackage = FrameworkModule.FrameworkSnapShotScripts(Instance.DataVersion);

            if (scriptObjectsPackage.Count > 0)
            {
                if (moduleRepository.AllPackages.Where(x => x.IsSelected == true).Any(x => ((PackageModule)x).HasSnapshot == true))
                    using (IDataWarehouseConnector dbConnectionANavigate = SnapshotConnector)
                    {
                        // If the snapshot connection does not open, the snapshot scripts are
                        // skipped without error and the warehouse phase still runs.
                        if (dbConnectionANavigate.OpenConnection())
                        {
                            foreach (ScriptObject currentFrameworkScriptObject in scriptObjectsPackage)
                            {
                                if (currentFrameworkScriptObject.Script != string.Empty)
                                {
                                    if (!dbConnectionANavigate.ExecuteSqlScripts(currentFrameworkScriptObject.Script, true))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
            }

            scriptObjectsPackage = FrameworkModule.FrameworkScripts(Instance.DataVersion, Instance.DeployConfiguration);

            if (scriptObjectsPackage.Count > 0)
            {
                foreach (ScriptObject currentFrameworkScriptObject in scriptObjectsPackage)
                {
                    if (currentFrameworkScriptObject.Script != string.Empty)
                    {
                        try
                        {
                            if (!DataWarehouseConnector.ExecuteSqlScripts(currentFrameworkScriptObject.Script, true))
                                return false;

                            // Extended properties are added only after their script succeeds, and
                            // a false result from either step stops the method.
                            if (!AddExtendedProperties(currentFrameworkScriptObject, DataWarehouseConnector))
                                return false;
                        }
                        catch (Exception)
                        {
                            // An exception from a script or from its properties does not stop the
                            // deploy. A warning shows the start of the script and the loop moves
                            // on. Example: a 250-character script is shown as its first 100
                            // characters followed by "...".
                            string shownScript = string.Empty;

                            if (currentFrameworkScriptObject.Script.Length > 100)
                                shownScript = currentFrameworkScriptObject.Script.Substring(0, 100) + "...";
                            else
                                shownScript = currentFrameworkScriptObject.Script;

                            logger.ShowWarning("WARNING_900", shownScript, string.Empty);
                            continue;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks database and creates it if needed (also resets it!)
        /// </summary>
        /// <param name="isNewDatabase">True if database did not exist before instance deployment</param>
        public virtual bool CheckAndInitializeDatabase(ref bool isNewDatabase)
        {
            // A failed Connect is treated as a missing database. isNewDatabase is set so that
            // Execute skips truncation, and the database is created.
            if (!DataWarehouseConnector.Connect(true))
            {
                isNewDatabase = true;
                return CreateDatabases();
            }
            else
            {
                // An existing database is first checked against the production source. Refusing
                // the warning ends the deploy before anything is dropped.
                if (!CheckDynamicsProductionDatabase())
                {
                    return false;
                }

                // Without a forced drop, the existing database is used as it is and the method
                // returns true.
                if (ForceDatabaseDrop)
                {
                    // If we want to keep some schems and tables
                    if (Instance.DeployConfiguration != null && Instance.DeployConfiguration.DWH != null && Instance.DeployConfiguration.DWH.Keep)
                    {
                        // In Keep mode the database itself is not dropped. Unselected schema
                        // content is removed and isNewDatabase stays false, so Execute then
                        // truncates the setup framework.
                        if (!KeepSchemasTables(Instance.DeployConfiguration))
                        {
                            return false;
                        }
                        return true;
                    }

                    // Starts as None, so without a prompt no Yes is recorded. The dialog is shown
                    // only in interactive runs that are not installation, auto-process or robotic
                    // runs.
                    MessageBoxResult messRes = MessageBoxResult.None;

                    if (DataWarehouseConnector.Connect(true))
                    {
                        string message = RenveRex.Utility.ResourceMessages.Message("WARNING_45", "WARNING");
                        if (!autoProcess && !Instance.IsInstallationMode && !RoboticTestsHandler.IsRoboticMode)
                            messRes = RenveRex.Utility.WindowMessage.ShowWarning(message); 
                    }

                    // Drops when the user answered Yes, or in auto-process or robotic mode.
                    // Example: installation mode with autoProcess off shows no prompt, leaves
                    // messRes at None and returns true without dropping.
                    if (messRes == MessageBoxResult.Yes || autoProcess || RoboticTestsHandler.IsRoboticMode)
                    {
                        if (DropDatabase())
                        {
                            // After a successful drop the database is created again and treated as
                            // new.
                            isNewDatabase = true;
                            return CreateDatabases();
                        }
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// For each unselected schema, lists its base tables and drops every one that is not
        /// selected, while setup schema tables are always left in place. The drop of each table is
        /// attempted on its own, and a failure is ignored so the loop continues. Any other error
        /// becomes ERROR_1203.
        /// </summary>
        private bool KeepSchemasTables(DeployConfig deployConfig)
        {
            try
            {
                var tableSchemasForDrop = deployConfig.DWH.DBSchemas.Where(l => l.IsSelected == false).ToList();
                var tablesSelected = deployConfig.DWH.DBTables.Where(l => l.IsSelected == true).ToList();

                using (IDataWarehouseConnector cmdb = DataWarehouseConnector)
                {
                    if (cmdb.Connect(true))
                    {
                        if (!cmdb.OpenConnection())
                            return false;

                        foreach (DBDWHSchemaTables item in tableSchemasForDrop)
                        {
                            List<string> ExternalResources = DataWarehouseConnector.GetSchemaTableDWH(item.Schema, "BASE TABLE"); // Get All Tables from DWH DB
                            foreach (string itemEx in ExternalResources)
                            {
                                // Entries come back as "schema;table". Example: "stage;Items"
                                // gives the schema stage and the table Items.
                                string[] resultTableSchem = itemEx.Split(';');
                                string schema = resultTableSchem[0];
                                string TableName = resultTableSchem[1];

                                // The selected list is matched on upper-cased schema and name, so
                                // letter case does not decide whether a table is kept.
                                if (tablesSelected.Exists(l => l.Schema.ToUpper() + l.Name.ToUpper() == schema.ToUpper() + TableName.ToUpper()))
                                {
                                    // table is selected and should not drop it
                                    continue;
                                }

                                // schema table is not selected and not in Setup schema - DROP it
                                try
                                {
                                    if (schema.ToUpper() == "SETUP")
                                    {// setup schema is ignored
                                        continue;
                                    }

                                    // Both name parts are bracketed with ] and ' doubled before
                                    // the call, and type 'T' tells DropObject the object is a
                                    // table.
                                    DataWarehouseConnector.ExecuteSqlScript($"EXEC [dbo].[DropObject] @NAME='[{schema.Replace("]", "]]").Replace("'", "''")}].[{TableName.Replace("]", "]]").Replace("'", "''")}]',@type='T'", true);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_1203", e.Message, e.InnerException, $"{nameof(DeployStage)}.{nameof(KeepSchemasTables)}");
            }
        }

        /// <summary>
        /// Returns false when there is no connector; otherwise it returns the connector's drop
        /// result.
        /// </summary>
        public bool DropDatabase()
        {
            if (DataWarehouseConnector != null)
            {
                MessageBoxResult messRes = MessageBoxResult.Yes;

                if (messRes == MessageBoxResult.Yes)
                    return DataWarehouseConnector.DropDatabase();
                else
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Hands off to the connector's long-query execution and returns its result unchanged.
        /// </summary>
        protected bool ExecuteLongSqlCommand()
        {
            return DataWarehouseConnector.ExecuteLongQuery();
        }

        #endregion DeployInstance

        #endregion DB Methods

        /// <summary>
        /// For each cloud data source, when ADF edit is enabled on the instance, builds a
        /// storage-to-SQL connector and creates its linked services.
        /// </summary>
        void CreateExternalDataSource()
        {
            foreach (DatabaseDataSource ds in Instance.DataSources)
            {
                if (ds.IsCloudSource)
                {
                    if (Instance.IsADFEditPFEnabled)
                    {
                        RenveRex.ADF.Storage2SqlDataFactoryConnector sqlConnector = SSISExecution.CreateStorage2SqlConnector(Instance, ds, logger);
                        sqlConnector.CreateLinkedServices();
                    }
                }
            }
        }

        #region Execute

        /// <summary>
        /// Deploys instance. Creates databases and other dependencies
        /// </summary>
        /// <returns>False in case of any error</returns>
        public override bool Execute(BI4CancellationToken token)
        {
            // A missing token is replaced with a fresh one, so the cancellation checks below can
            // run without null tests.
            if (token == null)
                token = new BI4CancellationToken();

            try
            {
                logger.LogInfo("INFO_44", true);
                // The connector is disposed when this block ends, after the data lake deployment
                // and before the merged-table changes are cleared.
                using (IDataWarehouseConnector DatabaseConnector = DataWarehouseConnector)
                {
                    bool isNewDatabase = false;
                    logger.LogProgress(3);

                    // May create, drop, recreate or partly clear the database. isNewDatabase
                    // reports whether it is empty afterwards.
                    if (!CheckAndInitializeDatabase(ref isNewDatabase))
                        return false;

                    // Each check between steps throws OperationCanceledException, which the first
                    // catch rethrows unchanged. Steps that are already done stay done.
                    token.ThrowIfCancellationRequested();

                    if (!DatabaseConnector.OpenConnection())
                        return false;

                    // Unlike the other checks, this one can also wait while the token is paused.
                    token.ThrowIfCancellationRequestedOrPause();

                    logger.LogProgress(5);

                    logger.LogInfo("INFO_47", true);

                    if (!CreateFramework())
                        return false;

                    token.ThrowIfCancellationRequested();

                    logger.LogProgress(5);

                    // Only an existing database needs truncation, because a newly created one has
                    // empty setup tables.
                    if (!isNewDatabase)
                    {
                        if (!TruncateFramework())
                            return false;
                    }

                    token.ThrowIfCancellationRequested();

                    logger.LogProgress(10);
                    logger.LogInfo("INFO_48", true);

                    if (!InitFramework())
                        return false;

                    // Called again after InitFramework, and DeployCustomFW calls it once more.
                    // Repeat calls change nothing, because they only add missing entries or mark
                    // existing ones selected.
                    UpdateDefaultDeployConfigKeepTables();

                    token.ThrowIfCancellationRequested();

                    // With cloud sources, metadata must already be present. Interactive runs
                    // throw, and the error is wrapped as ERROR_77 below, while installation mode
                    // just returns false.
                    if (Instance.DataSources.Any(x => x.IsCloudSource == true) && !IsMetadataOK())
                    {
                        if (!Instance.IsInstallationMode)
                        {
                            throw new Exception("Deploy Stage: metadata is empty! Please get metadata.");
                        }
                        else
                            return false;
                    }

                    logger.LogInfo("INFO_49", true);
                    logger.LogProgress(13);

                    // I. Deploy Custom DWH scripts
                    if (!DeployCustomFW()) return false;

                    // Custom scripts run before the stage tables are created.
                    token.ThrowIfCancellationRequested();

                    // II. Deploy Stage tables
                    // create also Source Column Index
                    logger.LogInfo("INFO_50", true);
                    logger.LogProgress(18);
                    if (!CreateStageTables()) return false;

                    token.ThrowIfCancellationRequested();

                    // III. Create Additional Table Indexes
                    logger.LogProgress(25);
                    logger.LogInfo("INFO_51", true);
                    if (!CreateStageIndexes())
                        return false;

                    token.ThrowIfCancellationRequested();

                    logger.LogProgress(28);
                    // IV. Augment Language translations
                    if (!CreateStageTableTranslations())
                        return false;

                    token.ThrowIfCancellationRequested();

                    logger.LogProgress(33);
                    // V. Populate predefined missing data
                    if (!CreateDatabaseExceptions())
                        return false;

                    // Every cloud data source is then deployed to the data lake. Failures there
                    // surface only as exceptions.
                    logger.LogProgress(35);

                    foreach (DatabaseDataSource ds in Instance.DataSources.Where(x => x.IsCloudSource == true))
                    {
                        DbScripts.DeployToDataLake(Instance, ds, logger);
                    }
                }

                // notify processed db tables and needed pbi pipeline actions
                Instance.ChangesOnMergedTables.Clear();

                // The early returns above leave ChangesOnMergedTables untouched; only a run that
                // gets through every step clears it.
                return true;
            }
            catch (System.OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Every other exception, including BI4Exceptions raised by inner steps, is wrapped
                // again as ERROR_77.
                throw new BI4Exception("ERROR_77", e.Message4BI(), e, $"{nameof(DeployStage)}.{nameof(Execute)}");
            }
        }

        /// <summary>
        /// Returns true when metadata.NAV has rows or setup.DataSourceTable is empty, and false
        /// only when metadata.NAV is empty while setup.DataSourceTable has rows. Example: 0 NAV
        /// rows and 5 setup rows give false, so Execute stops. A query error, such as a missing
        /// table, is logged and treated as true.
        /// </summary>
        private bool IsMetadataOK()
        {
            try
            {
                bool isEmptyMetadata = Convert.ToBoolean(DataWarehouseConnector.ExecuteScalar(@"if ((select count(*) from metadata.NAV)  > 0)
select 1
else
select 0"));
                bool isEmptyMetadataSetup = Convert.ToBoolean(DataWarehouseConnector.ExecuteScalar(@"if ((select count(*) from setup.DataSourceTable)  > 0)
select 1
else
select 0"));
                return isEmptyMetadata || !isEmptyMetadataSetup;
            }
            catch (Exception ex)
            {
                logger.LogWarning("WARNING_57", new string[] { ex.Message });
                return true; //in this case we return true, do not throw exception
            }
        }

        #endregion Execute

        #region Power BI Datamart

        /// <summary>
        /// Picks the deployed schema if one is recorded, otherwise the staging schema. It drops the
        /// tables in that schema that are listed in the datamart metadata, makes sure the staging
        /// schema exists and runs every script. If the connection cannot be opened it returns
        /// without changing anything.
        /// </summary>
        public void DeployPbiDatamartSource(PbiDatamartDataSource pbiDatamartDataSource, IEnumerable<string[]> scripts)
        {
            using (IDataWarehouseConnector DatabaseConnector = DataWarehouseConnector)
            {
                if (!DatabaseConnector.OpenConnection())
                    return;

                logger.LogInfo("INFO_W_1_3", true);

                List<string> tablesOnTarget = new List<string>();
                // Tables are removed from the previously deployed schema, while scripts run
                // against the current staging name. Example: deployed schema pbi_old and staging
                // schema pbi_new drop tables in pbi_old, create pbi_new if it is missing, and then
                // record pbi_new.
                string schemaName = !string.IsNullOrEmpty(pbiDatamartDataSource.DeployedSchema) ? pbiDatamartDataSource.DeployedSchema : pbiDatamartDataSource.StagingSchemaName;

                using (Microsoft.Data.SqlClient.SqlCommand cs = DataWarehouseConnector.GetCommand($@"SELECT DISTINCT [Schema] AS TableSchema, [TableName] AS TableName FROM [metadata].[PowerBIDatamartTables] WHERE [Schema] = @schemaName AND DatamartID = @datamartId "))
                {
                    cs.Parameters.AddWithValue("@schemaName", schemaName ?? string.Empty);
                    cs.Parameters.AddWithValue("@datamartId", pbiDatamartDataSource.DatamartId);
                    using (Microsoft.Data.SqlClient.SqlDataReader r = cs.ExecuteReader())
                    {
                        // Missing metadata only shows a message; the method still continues to
                        // drop and run scripts.
                        if (!r.HasRows)
                        {
                            MessageBox.Show("Please get metadata for datasource: " + pbiDatamartDataSource.FriendlyName, "Information");
                        }
                    }
                }

                // Only tables that exist in INFORMATION_SCHEMA and are also listed for this
                // datamart are dropped, so other tables in the schema are left alone.
                using (Microsoft.Data.SqlClient.SqlCommand cmd = DataWarehouseConnector.GetCommand($@"SELECT DISTINCT TABLE_SCHEMA AS TableSchema, TABLE_NAME AS TableName FROM INFORMATION_SCHEMA.TABLES A INNER JOIN [metadata].[PowerBIDatamartTables] B ON B.[Schema]=A.TABLE_SCHEMA  AND B.TableName=A.TABLE_NAME WHERE A.TABLE_SCHEMA = @schemaName AND B.DatamartID = @datamartId "))
                {
                    cmd.Parameters.AddWithValue("@schemaName", schemaName ?? string.Empty);
                    cmd.Parameters.AddWithValue("@datamartId", pbiDatamartDataSource.DatamartId);
                    using (Microsoft.Data.SqlClient.SqlDataReader r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            string tableSchema = r["TableSchema"].ToString();
                            string tableName = r["TableName"].ToString();
                            // Names are bracketed with ] doubled, so each entry can be used
                            // directly in DROP TABLE.
                            tablesOnTarget.Add($"[{tableSchema.Replace("]", "]]")}].[{tableName.Replace("]", "]]")}]");
                        }
                    }
                }

                logger.LogInfo("INFO_W_1_4", true);

                foreach (string table in tablesOnTarget)
                {
                    DataWarehouseConnector.ExecuteQuery($@"DROP TABLE IF EXISTS {table}");
                }

                string stagingSchema = pbiDatamartDataSource.StagingSchemaName?.Replace("'", "''");
                // CREATE SCHEMA must be the first statement in its batch, so it is run through
                // EXEC inside the existence check. ' is doubled for the literal and ] for the
                // bracketed name.
                DataWarehouseConnector.ExecuteQuery($"if schema_id('{stagingSchema}') is null EXEC('CREATE SCHEMA [{stagingSchema?.Replace("]", "]]")}]')");

                foreach (string[] script in scripts)
                {
                    logger.LogInfo("INFO_W_1_5", script[0]);
                    // Each script is a string array: element 0 is the label logged for the step
                    // and element 1 is the SQL that gets executed.
                    DataWarehouseConnector.ExecuteQuery(script[1].ToString());
                }
            }

            // Recording the staging schema means the next deploy drops tables from this schema.
            pbiDatamartDataSource.DeployedSchema = pbiDatamartDataSource.StagingSchemaName;
        }

        /// <summary>
        /// Works like DeployPbiDatamartSource but only for the tables named by the scripts. Nothing
        /// is dropped, created or run unless metadata rows exist for the schema and datamart. Even
        /// so, DeployedSchema is updated afterwards, unless the connection could not be opened.
        /// </summary>
        public void DeployPbiDatamartSourceTable(PbiDatamartDataSource pbiDatamartDataSource, IEnumerable<string[]> scripts)
        {
            using (IDataWarehouseConnector DatabaseConnector = DataWarehouseConnector)
            {
                if (!DatabaseConnector.OpenConnection())
                    return;

                logger.LogInfo("INFO_W_1_3", true);

                List<string> tablesOnTarget = new List<string>();
                string schemaName = !string.IsNullOrEmpty(pbiDatamartDataSource.DeployedSchema) ? pbiDatamartDataSource.DeployedSchema : pbiDatamartDataSource.StagingSchemaName;

                string tables = string.Empty;

                using (Microsoft.Data.SqlClient.SqlCommand cs = DataWarehouseConnector.GetCommand($@"SELECT DISTINCT [Schema] AS TableSchema, [TableName] AS TableName FROM [metadata].[PowerBIDatamartTables] WHERE [Schema] = @schemaName AND DatamartID = @datamartId "))
                {
                    cs.Parameters.AddWithValue("@schemaName", schemaName ?? string.Empty);
                    cs.Parameters.AddWithValue("@datamartId", pbiDatamartDataSource.DatamartId);
                    using (Microsoft.Data.SqlClient.SqlDataReader r = cs.ExecuteReader())
                    {
                        if (!r.HasRows)
                        {
                            MessageBox.Show("Please get metadata for datasource: " + pbiDatamartDataSource.FriendlyName, "Information");
                        }
                        else
                        {
                            // Element 2 of each script is inserted into IN (...) as raw text, so
                            // it must already be a SQL literal. Example: 'A' and 'B' become IN
                            // ('A', 'B').
                            foreach (string[] script in scripts)
                            {
                                if (!string.IsNullOrEmpty(tables)) tables += ", ";
                                tables += script[2];
                            }

                            // The schema is passed as a parameter, but the table list is part of
                            // the command text.
                            string cmdString = $@"SELECT TABLE_SCHEMA AS TableSchema, TABLE_NAME AS TableName FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = @schemaName AND TABLE_NAME IN ({tables})";

                            using (Microsoft.Data.SqlClient.SqlCommand cmd = DataWarehouseConnector.GetCommand(cmdString))
                            {
                                cmd.Parameters.AddWithValue("@schemaName", schemaName ?? string.Empty);
                                using (Microsoft.Data.SqlClient.SqlDataReader tableReader = cmd.ExecuteReader())
                                {
                                    while (tableReader.Read())
                                    {
                                        string tableSchema = tableReader["TableSchema"].ToString();
                                        string tableName = tableReader["TableName"].ToString();
                                        tablesOnTarget.Add($"[{tableSchema.Replace("]", "]]")}].[{tableName.Replace("]", "]]")}]");
                                    }
                                }
                            }

                            logger.LogInfo("INFO_W_1_4", true);

                            foreach (string table in tablesOnTarget)
                            {
                                DataWarehouseConnector.ExecuteQuery($@"DROP TABLE IF EXISTS {table}");
                            }

                            string stagingSchema = pbiDatamartDataSource.StagingSchemaName?.Replace("'", "''");
                            DataWarehouseConnector.ExecuteQuery($"if schema_id('{stagingSchema}') is null EXEC('CREATE SCHEMA [{stagingSchema?.Replace("]", "]]")}]')");

                            foreach (string[] script in scripts)
                            {
                                logger.LogInfo("INFO_W_1_5", script[0]);
                                DataWarehouseConnector.ExecuteQuery(script[1].ToString());
                            }
                        }
                    }
                }
            }

            // Set even when no metadata rows were found and nothing was deployed.
            pbiDatamartDataSource.DeployedSchema = pbiDatamartDataSource.StagingSchemaName;
        }
        #endregion Power BI Datamart
        #endregion Methods
    }
}
