/*
 * Deploys the stage layer of the data warehouse. Execute runs the full sequence over one
 * DataWarehouseConnector in a using block. It finds, creates, drops and recreates, or partly keeps
 * the warehouse, then runs the framework scripts and truncates an existing framework's setup data.
 * It then writes instance, data source, company, dimension, table and column setup rows, runs
 * custom setup scripts, and creates stage tables, stage indexes and translation rows. The private
 * _isNewDatabase flag, set by CheckAndInitializeDatabase, decides whether the framework is created
 * or truncated and whether translations are written. Most steps return false at the first failed
 * script, and other public methods deploy CRM, datamart and external sources.
 */
using RenveRex.ADF.Model.Helpers.DB;
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Model.Enums;
using RenveRex.Model.General;
using RenveRex.Model.General.Instance;
using RenveRex.Model.General.PBI;
using RenveRex.Model.General.External;
using RenveRex.Model.General.SetupDeploy;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.Modules.Base;
using RenveRex.Model.Modules.Script;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.Modules.Translations;
using RenveRex.Mef;
using RenveRex.RoboticTests;
using RenveRex.Service.Deployment;
using RenveRex.SqlConnector;
using RenveRex.Tasking;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Resource;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace RenveRex.Deployment
{
    [Export(typeof(IDeployStageWorker))]
    public partial class DeployStageWorker : DeploymentBase, IDeployStageWorker
    {
        /// <summary>
        /// When true, CheckAndInitializeDatabase drops and recreates an existing warehouse without
        /// showing the warning dialog. It starts from the imported AutoProcess value, and
        /// SetAutoProcess can change it between runs. The production-clash dialog in
        /// CheckDynamicsProductionDatabase does not read it.
        /// </summary>
        protected bool autoProcess;
        /// <summary>
        /// Setup tables handled by TruncateFramework: their constraints are dropped and their rows
        /// truncated. Under a keep deployment, a selected setup table of the same name keeps its
        /// rows, but its constraints are still dropped. CreateConstraintsSetupTables then
        /// re-creates foreign keys among DataSourceColumn, DataSourceTable, DataSource, Company,
        /// Dimension and VirtualCompany.
        /// </summary>
        private readonly List<string> FWTables = new List<string>()
        {
            "DataSourceIndex","DataSourceColumn","DataSourceTable","Dimension","Company","DataSource","Translation","Instance","VirtualCompany","Property"
        };
        /// <summary>
        /// The two setup tables cleared by TruncateSetupStagePartFramework, with no keep check.
        /// CreateConstraintsSetupStageTables re-creates just the two foreign keys that join them:
        /// column to table, and table to data source.
        /// </summary>
        private readonly List<string> FWStageTables = new List<string>()
        {
            "DataSourceColumn","DataSourceTable"
        };
        /// <summary>
        /// MEF builds the worker through this constructor and resolves the contracts
        /// FrameworkModule, AutoProcess and BI4ResourceLoader by name. The connector, global
        /// settings, logger and module repository are passed on to DeploymentBase.
        /// </summary>
        [ImportingConstructor]
        public DeployStageWorker(
            IConnector Connector,
            [Import("FrameworkModule")] FrameworkModule FrameworkModule,
            IGlobal global,
            ILoggerService logger,
            Data.Module.IModuleRepository moduleRepository,
            [Import("AutoProcess")] bool autoProcess,
            [Import("BI4ResourceLoader", typeof(IBI4ResourceLoader))] IBI4ResourceLoader resloader)
            : base(Connector, global, logger, moduleRepository)
        {
            this.FrameworkModule = FrameworkModule;
            this.autoProcess = autoProcess;
            BI4ResLoader = resloader;
        }
        /// <summary>
        /// Source of the snapshot and framework script lists used by CreateFramework, and of the
        /// translation options read by GetTranslationOptions.
        /// </summary>
        protected FrameworkModule FrameworkModule { get; set; }
        /// <summary>
        /// True only after CheckAndInitializeDatabase has created the database, either because none
        /// was reachable or because it was dropped first. FrameworkModule.FrameworkScripts receives
        /// it. ExecuteFramework creates the framework when it is true and truncates otherwise, and
        /// Execute skips truncation and writes translations when it is true. It keeps its value
        /// between calls, so CreateAndInitFramework sees whatever the last check left, or false if
        /// no check ran.
        /// </summary>
        private bool _isNewDatabase = false;
        public bool ForceDatabaseDrop { get; set; }

        public IBI4ResourceLoader BI4ResLoader { get; set; }

        /// <summary>
        /// Builds a new list with new entries on every read. Entries that
        /// UpdateDefaultDeployConfigKeepTables adds to a deployment configuration are therefore
        /// never shared with another configuration or with a later read. Each entry is built with
        /// its flag argument true.
        /// </summary>
        public static List<DBDWHSchemaTables> DefaultKeepTables
        {
            get
            {
                return new List<DBDWHSchemaTables>()
                {
                    new DBDWHSchemaTables("metadata","AXTABLES",true),
                    new DBDWHSchemaTables("metadata","AXENUMS",true),
                    new DBDWHSchemaTables("setup","ExecutionLog",true),
                    new DBDWHSchemaTables("setup","ExecutionLogTabular",true),
                    new DBDWHSchemaTables("setup","DWTable",true),
                    new DBDWHSchemaTables("setup","DWTableSourceTable",true)
                };
            }
        }
        /// <summary>
        /// Replaces the imported AutoProcess value; it takes effect on the next
        /// CheckAndInitializeDatabase call.
        /// </summary>
        public void SetAutoProcess(bool isAutoProcess)
        {
            this.autoProcess = isAutoProcess;
        }
        /// <summary>
        /// Returns true unless the connector reports that the warehouse clashes with a production
        /// source database and the user then answers anything but Yes. A null result from the
        /// connector counts as no clash, and no dialog appears in that case.
        /// </summary>
        protected bool CheckDynamicsProductionDatabase()
        {
            MessageBoxResult confirm = MessageBoxResult.Yes;
            bool? conflict = DataWarehouseConnector.IsDatabaseProductionDataSource((this.Instance as Model.RalreTo).RalreToType);

            if (conflict == true)
            {
                string msg =
                    "\n\nRenveRex detected your data warehouse has the same name as is your Dynamics database on your server. Before proceeding please make sure you can create data warehouse over existing Dynamics database with the name '" +
                    DataWarehouseConnector.DataSource.DatabaseName + "'!\n Proceed?";
                confirm = WindowMessage.ShowWarning(msg);
            }
            if (confirm == MessageBoxResult.Yes)
                return true;
            return false;
        }
        /// <summary>
        /// Makes every default keep table present and selected in the deployment configuration. A
        /// missing entry is added, and an entry already there, matched case-insensitively on schema
        /// and name, is switched to selected. Nothing happens unless the configuration, its DWH
        /// section and its table list all exist. Any failure is rethrown with the original as inner
        /// exception.
        /// </summary>
        private void UpdateDefaultDeployConfigKeepTables()
        {
            if (this.Instance.DeployConfiguration != null && this.Instance.DeployConfiguration.DWH != null && this.Instance.DeployConfiguration.DWH.DBTables != null)
            {
                try
                {
                    // A NAV/Business Central warehouse keeps its metadata tables (metadata.NAV), an AX one its own.
                    foreach (var table in this.Instance.RalreToType == InstanceType.AX ? DeployStageWorker.DefaultKeepTables : DeployStageWorker.NavDefaultKeepTables)
                    {
                        // For example, a configuration entry SETUP.dwtable matches setup.DWTable
                        // and is only reselected, so the list gets no duplicate.
                        var tableInConf = this.Instance.DeployConfiguration.DWH.DBTables.Find(x => x.Schema.ToUpper() == table.Schema.ToUpper() && x.Name.ToUpper() == table.Name.ToUpper());
                        if (tableInConf == null)
                        {
                            this.Instance.DeployConfiguration.DWH.DBTables.Add(table);
                        }
                        else
                        {
                            tableInConf.IsSelected = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("An error occured while adding default keep tables into DeployConfig:\n" + e.Message, e);
                }

            }
        }
        /// <summary>
        /// Runs the custom setup scripts found under the instance folder, after the default keep
        /// tables have been registered in the configuration. FileHelper picks the files, limited to
        /// manual scripts when the instance asks for that, and each file is read and executed in
        /// the returned order. The first failing script ends the loop with false, and the scripts
        /// before it stay applied.
        /// </summary>
        private bool DeployCustomFW()
        {
            UpdateDefaultDeployConfigKeepTables();
            FileHelper fh = new FileHelper(this.logger);
            var scripts = fh.DeployCustomModules(InstanceFolderType.Setup, this.Instance.InstancePath, this.Instance.DeployOnlyManualScripts);
            foreach (var s in scripts)
            {
                logger.LogInfo("INFO_52", true, s);
                if (!DataWarehouseConnector.ExecuteSqlScripts(fh.ReadFile(s), false))
                {
                    return false;
                }

            }
            return true;
        }
        /// <summary>
        /// Reads the options from the named XML under the RenveRex.Module.Framework. prefix, chosen
        /// by the data version passed in. CreateStageTableTranslations calls it once for the
        /// standard file and once for the custom file.
        /// </summary>
        public TranslationOptions GetTranslationOptions(DataVersion dv, string transFilePath)
        {
            TranslationOptions transOptions = new TranslationOptions();
            transOptions = FrameworkModule.CreateObjectFromXml<TranslationOptions>("RenveRex.Module.Framework.", transFilePath, "", dv);
            return transOptions;
        }
        /// <summary>
        /// Writes the standard and then the custom translation options for one source, both read
        /// for that source's data version. The result is true only if both inserts return true, and
        /// both run because &amp;= does not short-circuit. A ConnectorException passes through with
        /// its stack preserved; anything else becomes ERROR_72 with the original inside.
        /// </summary>
        private bool CreateStageTableTranslations(AXDataSource arg_datasource)
        {
            try
            {
                IEnumerable<ModuleCore> modules = moduleRepository.CubesAndDimensions;

                DataVersion dv = new DataVersion
                {
                    DataSourceVersion = arg_datasource.AxDatabaseDataSource.DataSourceVersion,
                };

                TranslationOptions transOptions = GetTranslationOptions(dv, "setup.TranslationOptions.xml");
                bool hasDeployedData = InsertTranslationOptionsToDB(transOptions, arg_datasource);
                
                TranslationOptions transCustomOptions = GetTranslationOptions(dv, "setup.TranslationOptionsCustom.xml");
                hasDeployedData &= InsertTranslationOptionsToDB(transCustomOptions, arg_datasource);

                return hasDeployedData;
            }
            catch (ConnectorException e) { e.PreserveStackTrace(); throw; }
            catch (Exception e) { throw new BI4Exception("ERROR_72", e.Message4BI(), e, "DeployStageWorker.CreateStageTableTranslations"); }
        }
        /// <summary>
        /// Script-based counterpart of InsertTranslationOptionsToDB. For every translation in the
        /// language block that matches the instance language, it appends one InsertTableTranslation
        /// statement followed by GO, then runs the whole batch once. A source without IdOnDatabase
        /// is written with data source ID -1. An empty batch runs nothing and counts as success.
        /// </summary>
        private bool InsertTranslationOptionsToDBOldSlow(TranslationOptions transOptions, AXDataSource arg_datasource)
        {
            string mainQuery = string.Empty;
            bool cancel = false;
            transOptions.Tables.ForEach(delegate (TranslationOptionTable tableTranslation)
            {
                if (cancel)
                {
                    return;
                }
                string navTableID = tableTranslation.TableID;
                string navTableName = tableTranslation.TableName;
                tableTranslation.Column.ForEach(delegate (ColumnTranslation langTranslations)
                {
                    if (cancel)
                    {
                        return;
                    }
                    string navColumnID = langTranslations.ColumnID;
                    string navColumnName = langTranslations.ColumnName;
                    foreach (LanguageTranslations langArtTeranslations in langTranslations.Languages)
                    {
                        // Only the language block whose ID equals the instance language
                        // contributes; a file with no block for that language adds nothing.
                        if (langArtTeranslations.ID != this.Instance.Language)
                        {
                            continue;
                        }
                        langArtTeranslations.Translations.ForEach(delegate (LanguageTranslation langIDTranslation)
                        {
                            if (cancel)
                            {
                                return;
                            }
                            string axDataSourceID = arg_datasource.AxDatabaseDataSource.IdOnDatabase.HasValue ? arg_datasource.AxDatabaseDataSource.IdOnDatabase.Value.ToString() : "-1";
                            mainQuery += DatabaseSqlScripts.InsertTableTranslation(axDataSourceID, this.Instance.WarehouseDataSource.DatabaseName, navTableID, navColumnID, navTableName, navColumnName, transOptions.LanvoTorSourceVersion, langIDTranslation.Description, langIDTranslation.DescriptionDefault, langIDTranslation.ID) + "\nGO\n";
                        });
                    }
                });
            });
            if (mainQuery != string.Empty)
            {
                if (!DataWarehouseConnector.ExecuteSqlScripts(mainQuery, true))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Bulk-loads translation rows into [setup].[Translation] instead of running one insert per
        /// row. It walks tables, columns and language blocks and keeps only blocks whose ID is the
        /// instance language. Each translation becomes one row: running TranslationID, data source
        /// ID, table ID, column ID, option ID, table and column names, source version, description
        /// and default description. Returns true after the copy; failures surface as exceptions.
        /// </summary>
        private bool InsertTranslationOptionsToDB(TranslationOptions transOptions, AXDataSource arg_datasource)
        {
            // Running TranslationID, starting at 1 on every call, so the standard call and the
            // custom call each begin their numbering at 1.
            int count = 1;

            // A source without IdOnDatabase is written with DataSourceID -1.
            string axDataSourceID = arg_datasource.AxDatabaseDataSource.IdOnDatabase.HasValue ? arg_datasource.AxDatabaseDataSource.IdOnDatabase.Value.ToString() : "-1";
            // The property count of the first table entry only sizes the row array. An empty
            // Tables list has nothing to insert, so it returns before that lookup.
            if (!transOptions.Tables.Any())
                return true;
            System.Reflection.PropertyInfo[] properties = transOptions.Tables.FirstOrDefault().GetType().GetProperties();
            System.Data.DataTable dt = new System.Data.DataTable();

            foreach (TranslationOptionTable tableTranslation in transOptions.Tables)
            {
                foreach (ColumnTranslation langTranslations in tableTranslation.Column)
                {
                    foreach (LanguageTranslations langArtTeranslations in langTranslations.Languages)
                    {
                        if (langArtTeranslations.ID != this.Instance.Language)
                        {
                            continue;
                        }
                        langArtTeranslations.Translations.ForEach(delegate (LanguageTranslation langIDTranslation)
                        {
                            object[] objArray = new object[properties.Length + 7];
                            objArray[0] = count;
                            objArray[1] = axDataSourceID;

                            objArray[2] = tableTranslation.TableID;
                            objArray[3] = langTranslations.ColumnID;
                            objArray[4] = langIDTranslation.ID;
                            objArray[5] = tableTranslation.TableName;
                            objArray[6] = langTranslations.ColumnName;
                            objArray[7] = transOptions.LanvoTorSourceVersion;
                            objArray[8] = langIDTranslation.Description;
                            objArray[9] = langIDTranslation.DescriptionDefault;


                            // The ten DataTable columns are added while the first matching
                            // translation is handled, before its row is created, so every row uses
                            // one column set. Their order matches the array positions filled
                            // above, from TranslationID first to DescriptionDefault tenth.
                            if (count == 1)
                            {
                                try
                                {
                                    dt.Columns.Add(new System.Data.DataColumn("TranslationID", typeof(int)));
                                    dt.Columns.Add(new System.Data.DataColumn("DataSourceID", typeof(string)));
                                    dt.Columns.Add(new System.Data.DataColumn("TableID", typeof(string)));
                                    dt.Columns.Add(new System.Data.DataColumn("ColumnID", typeof(string)));
                                    dt.Columns.Add(new System.Data.DataColumn("OptionID", typeof(string)));
                                    dt.Columns.Add(new System.Data.DataColumn("TableName", typeof(string)));
                                    dt.Columns.Add(new System.Data.DataColumn("ColumnName", typeof(string)));
                                    dt.Columns.Add(new System.Data.DataColumn("Version", typeof(string)));
                                    dt.Columns.Add(new System.Data.DataColumn("Description", typeof(string)));
                                    dt.Columns.Add(new System.Data.DataColumn("DescriptionDefault", typeof(string)));
                                }
                                catch (Exception e) {
                                    throw new System.Exception(e.Message);
                                }                                
                            }

                            System.Data.DataRow row = dt.NewRow();
                            row.ItemArray=objArray;

                            dt.Rows.Add(row);
                            count++;
                        });
                    }

                }
            }
            try
            {
                // SqlBulkCopy is given no column mappings, so it matches the DataTable columns to
                // the columns of [setup].[Translation] by position. The order of the columns added
                // above therefore has to follow that table.
                using (SqlCommand cmdWarehouse = this.DataWarehouseConnector.ConnectorCommand)
                {
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(cmdWarehouse.Connection))
                    {
                        bulkCopy.DestinationTableName = "[setup].[Translation]";
                        bulkCopy.WriteToServer(dt);
                    }
                }
            }
            catch (Exception e) {
                throw new System.Exception(e.Message);
            }


            return true;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a T-SQL string literal, e.g. it's
        /// becomes it''s. The caller supplies the enclosing quotes. A null value yields null, which
        /// C# string concatenation and interpolation treat as an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return value?.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket inside it, e.g. a]b becomes
        /// [a]]b]; a null name becomes [].
        /// </summary>
        private static string QuoteSqlIdentifier(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Builds a statement that creates the schema only when schema_id finds none. CREATE SCHEMA
        /// has to start its own batch, so it runs through EXEC with its text in a string literal,
        /// and the bracketed name is escaped again for that literal. For the schema sales the
        /// result is if schema_id('sales') is null EXEC('CREATE SCHEMA [sales]').
        /// </summary>
        private static string CreateSchemaIfMissingSql(string schema)
        {
            return "if schema_id('" + EscapeSqlLiteral(schema ?? string.Empty) + "') is null EXEC('CREATE SCHEMA " + EscapeSqlLiteral(QuoteSqlIdentifier(schema)) + "')";
        }

        /// <summary>
        /// Returns a query whose single column, SQLEXEC, holds one exec dbo.DropObject call per
        /// object to remove. Those objects are procedures and functions outside dbo (types P and
        /// F), base tables (T) and views (V). The outer filter keeps objects of the given schema
        /// whose QUOTENAME form is not in tableList. tableList must be a ready comma-separated list
        /// of quoted, bracketed names such as '[CUSTTABLE]','[VENDTABLE]'. Each result line ends
        /// with a carriage return and line feed.
        /// </summary>
        private string GetKeepDwhSql(string schema, string tableList)
        {
            System.Text.StringBuilder query = new System.Text.StringBuilder();
            query.AppendLine("SELECT SQLEXEC FROM(");
            query.AppendLine("SELECT 'exec dbo.DropObject ''' + SPECIFIC_SCHEMA + '.' + QUOTENAME(SPECIFIC_NAME) + ''',''P''' + CHAR(13) + CHAR(10)  AS SQLEXEC");
            query.AppendLine(", SPECIFIC_SCHEMA AS TABLESCHEMA");
            query.AppendLine(", QUOTENAME(SPECIFIC_NAME) AS TABLENAME");
            query.AppendLine("FROM INFORMATION_SCHEMA.ROUTINES");
            query.AppendLine("WHERE ROUTINE_TYPE = 'PROCEDURE'");
            query.AppendLine("AND SPECIFIC_SCHEMA <> 'dbo'");
            query.AppendLine("UNION ALL");
            query.AppendLine("SELECT 'exec dbo.DropObject ''' + SPECIFIC_SCHEMA + '.' + QUOTENAME(SPECIFIC_NAME) + ''',''F''' + CHAR(13) + CHAR(10)");
            query.AppendLine(", SPECIFIC_SCHEMA AS TABLESCHEMA");
            query.AppendLine(", QUOTENAME(SPECIFIC_NAME) AS TABLENAME");
            query.AppendLine("FROM INFORMATION_SCHEMA.ROUTINES");
            query.AppendLine("WHERE ROUTINE_TYPE = 'FUNCTION'");
            query.AppendLine("AND SPECIFIC_SCHEMA <> 'dbo'");
            query.AppendLine("UNION ALL");
            query.AppendLine("SELECT 'exec dbo.DropObject ''' + TABLE_SCHEMA + '.' + QUOTENAME(TABLE_NAME) + ''',''T''' + CHAR(13) + CHAR(10)");
            query.AppendLine(", TABLE_SCHEMA AS TABLESCHEMA");
            query.AppendLine(", QUOTENAME(TABLE_NAME) AS TABLENAME");
            query.AppendLine("FROM INFORMATION_SCHEMA.TABLES");
            query.AppendLine("WHERE TABLE_TYPE = 'BASE TABLE'");
            query.AppendLine("UNION ALL");
            query.AppendLine("SELECT 'exec dbo.DropObject ''' + TABLE_SCHEMA + '.' + QUOTENAME(TABLE_NAME) + ''',''V''' + CHAR(13) + CHAR(10)");
            query.AppendLine(", TABLE_SCHEMA AS TABLESCHEMA");
            query.AppendLine(", QUOTENAME(TABLE_NAME) AS TABLENAME");
            query.AppendLine("FROM INFORMATION_SCHEMA.TABLES");
            query.AppendLine("WHERE TABLE_TYPE = 'VIEW'");
            query.AppendLine(") a");
            query.AppendLine("WHERE a.TABLESCHEMA = '" + EscapeSqlLiteral(schema) + "' and a.TABLENAME NOT IN(" + tableList + ")");

            return query.ToString();

        }
        /// <summary>
        /// Chooses the stage tables to create, then calls CreateStages once per name. With Keep and
        /// the stage schema selected, no merged table is added. With Keep but not the stage schema,
        /// everything in stage except the selected keep tables is dropped first, then the selected
        /// merged tables that are not kept are created. Without Keep, every selected merged table
        /// is created. The names the warehouse lists are added under Keep with stage, or when the
        /// packages have no PackageFrameWork entry.
        /// </summary>
        private bool CreateStageTables(string blobPath)
        {
            // True when the stage schema itself is selected to keep; the schema name is compared
            // in upper case.
            bool keepStage = this.Instance.DeployConfiguration.DWH.DBSchemas.Exists(l => l.IsSelected && l.Schema.ToUpper() == "STAGE");

            IEnumerable<string> stageTableNames=null;

            if (this.Instance.DeployConfiguration.DWH.Keep && keepStage)
            {
                // An empty list here leaves the warehouse's own table list, added below, as the
                // only source of names.
                stageTableNames = new List<string>();
            }
            else if (this.Instance.DeployConfiguration.DWH.Keep && !keepStage)
            {
                // Upper-cased names of the stage tables selected to keep; they feed both the drop
                // filter and the exclusion of merged tables below.
                List<string> tables = this.Instance.DeployConfiguration.DWH.DBTables.Where(l => l.IsSelected && l.Schema.ToUpper() == "STAGE").Select(o => o.Name.ToUpper()).ToList();
                string inStatmentTables = "";
                // Builds the NOT IN list: kept tables CUSTTABLE and VENDTABLE give
                // '[CUSTTABLE]','[VENDTABLE]' once the trailing comma is cut. With no kept table
                // the list becomes '-1', which matches no bracketed name, so every listed object
                // in stage is dropped.
                foreach (var item in tables)
                {
                    inStatmentTables += @"'[" + EscapeSqlLiteral(item) + "]',";
                }
                if (inStatmentTables == "")
                    inStatmentTables = "'-1'";
                if (inStatmentTables.IndexOf(',') > -1)
                {
                    inStatmentTables = inStatmentTables.Substring(0, inStatmentTables.LastIndexOf(','));
                }
                string query = GetKeepDwhSql("stage", inStatmentTables);

                // The generated drop calls are read over a separate SqlConnection opened from the
                // warehouse connection string. Each call runs through the connector as soon as it
                // is read.
                string wrhCon = this.Instance.WarehouseDataSource.GetConnectionString(async: true);
                using (SqlConnection conn = new SqlConnection(wrhCon))
                {
                    conn.Open();
                    SqlCommand s = new SqlCommand(query, conn);
                    var reader = s.ExecuteReader();
                    while (reader.Read())
                    {
                        DataWarehouseConnector.ExecuteSqlScript(reader["SQLEXEC"].ToString(), true);
                    }
                    conn.Close();
                }

                // A merged table is left out when its upper-cased stage name is a kept table, so a
                // kept stage table is neither dropped above nor recreated here. The query is
                // deferred and runs when the loop below enumerates it.
                stageTableNames = this.Instance.MergedTableCollection.Where(mt => mt.IsSelected && !tables.Exists(l => l == mt.TableNameStage.ToUpper())).Select(mt => mt.TableNameStage.ToString());
            }
            else {
                stageTableNames = this.Instance.MergedTableCollection.Where(mt => mt.IsSelected).Select(mt => mt.TableNameStage.ToString());
            }

            var customTables = new List<string>();
            // C# gives && precedence over ||, so this reads as (Keep and stage kept) or no
            // PackageFrameWork entry. The package name is compared in lower case.
            if (this.Instance.DeployConfiguration.DWH.Keep && keepStage || !this.Instance.Packages.Exists(l => l.ToLower() == "PackageFrameWork".ToLower()))
            {
                customTables=DataWarehouseConnector.GetAllTablesIDsFromDWHTable().Distinct().ToList();
            }
            // Union removes duplicate names using case-sensitive comparison, so a name that is
            // both selected and listed by the warehouse is created once.
            stageTableNames = stageTableNames.Union(customTables);

            foreach (var tableNameStage in stageTableNames)
            {
                // Each name is quoted as a SQL value before CreateStages. The first failure ends
                // with false, and stage tables created before it remain.
                if (!DataWarehouseConnector.CreateStages(tableNameStage.QuoteToSQLValue()))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Creates the INVENTCOLOR and INVENTSIZE stage tables with one CreateStages call, passing
        /// both names as a single quoted list. Execute calls it after the translations, whatever
        /// merged tables are selected.
        /// </summary>
        public bool CreateDatabaseExceptions()
        {
            return DataWarehouseConnector.CreateStages("'INVENTCOLOR','INVENTSIZE'");
        }

        /// <summary>
        /// Registers the stage indexes of every selected merged table as data source index rows, in
        /// one GO-separated batch. The source ID argument is fixed at "0", and the clustered flag
        /// becomes "1" or "0". No batch runs when no index qualifies. A ConnectorException passes
        /// through with its stack preserved; anything else becomes ERROR_73.
        /// </summary>
        private bool CreateStageIndexes()
        {
            try
            {
                string mainQuery = string.Empty;
                IEnumerable<MergedTable> selectedTables = this.Instance.MergedTableCollection.Where(mt => mt.IsSelected);
                foreach (MergedTable item in selectedTables)
                {
                    foreach (TableIndex stageIndex in item.StageIndex)
                    {
                        string query = string.Empty;

                        // An index with an empty name or column list is skipped. A null name or
                        // column passes this test and is then written as an empty string by the
                        // null checks below.
                        if (stageIndex.IndexName != string.Empty && stageIndex.IndexColumn != string.Empty)
                        {
                            query = DatabaseSqlScripts.InsertDataSourceIndex(
                                this.Instance.WarehouseDataSource.DatabaseName,
                                "0",
                                item.TableNameStage == null ? "" : item.TableNameStage,
                                stageIndex.IndexName == null ? "" : stageIndex.IndexName,
                                stageIndex.IndexColumn == null ? "" : stageIndex.IndexColumn,
                                stageIndex.IncludeColumn == null ? "" : stageIndex.IncludeColumn,
                                stageIndex.ClusteredIndex ? "1" : "0"
                                );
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
            catch (ConnectorException e) { e.PreserveStackTrace(); throw; }
            catch (Exception e) { throw new BI4Exception("ERROR_73", e.Message4BI(), e, "DeployStageWorker.CreateStageIndexes"); }
        }

        /// <summary>
        /// Writes the instance row with the script the instance builds; a null first column from
        /// that query means failure.
        /// </summary>
        private bool InitDBInstance()
        {
            string instanceString = Instance.InsertInstanceToDBString();

            if (DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(instanceString) == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Inserts one setup.Company row for each selected company of one source and stores the
        /// returned ID on the company. It then writes that company's financial and item dimensions.
        /// The connection is opened first when closed. A null ID or a failed dimension insert ends
        /// with false, and the companies inserted before it stay.
        /// </summary>
        public bool InitDBCompany(int dsID, IEnumerable<Model.Company> userSelectedCompanies)
        {
            String mainQuery = String.Empty;

            if (!DataWarehouseConnector.IsConnectionOpen()) DataWarehouseConnector.OpenConnection(true);

            foreach (Model.Company item in userSelectedCompanies)
            {
                // The two flags are always opposite: a company in compatibility mode is written
                // with compatibility 0 and column store 1, any other with compatibility 1 and
                // column store 0.
                int comaptibiltyMode = 0;
                int isColumnStore = 1;

                if (!item.IsInCompatibilityMode)
                {
                    comaptibiltyMode = 1;
                    isColumnStore = 0;
                }

                mainQuery = DatabaseSqlScripts.InsertCompany(this.Instance.WarehouseDataSource.DatabaseName, dsID.ToString(), item.Name, item.CountryCode, item.CountryName, item.LocalCurrency, item.AdditionalCurrency, item.CompanyCode, item.PartitionName, item.PartitionCode, item.PartitionRecId, comaptibiltyMode, isColumnStore, item.LanguageId);
                // The insert script returns the new CompanyID as its first column; the value has
                // to be an int or null for this cast.
                item.CompanyID = (int?)DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(mainQuery);
                if (item.CompanyID == null)
                    return false;

                //add company dimensions
                if (!InsertCompanyDimensions(item.CompanyID.ToString(), dsID.ToString(), item.SelectedDimensions, Instance.GlobalFinancialDimensions) ||
                    !InsertCompanyDimensions(item.CompanyID.ToString(), dsID.ToString(), item.SelectedItemDimensions, Instance.GlobalItemDimensions))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Inserts one dimension row for each selected company dimension that is valid and mapped
        /// to a global dimension. The companies step maps a company dimension to the global's Name,
        /// by which the warehouse keys its global dimensions (InitGlobalDimensions), so the global
        /// is found, and written as GlobalDimensionCode, by Name; the company dimension's Code is
        /// its DimensionCode, as the step writes it. Other entries are skipped without error.
        /// </summary>
        private bool InsertCompanyDimensions(string companyID, string dsid, IEnumerable<CompanyObject> SelectedDimensions, IEnumerable<CompanyObject> GlobalDimensions)
        {
            foreach (CompanyObject obj in SelectedDimensions)
            {
                CompanyDimensionObject companyObj = obj as CompanyDimensionObject;

                //We don't execute a query if at least one dimension of the current company is not valid
                if (!companyObj.IsValid)
                    continue;

                CompanyObject dimension = GlobalDimensions.FirstOrDefault(x => x.Name == companyObj.MappedObjectCode);
                if (dimension == null)
                    continue;

                string query = DatabaseSqlScripts.InsertDimension(this.Instance.WarehouseDataSource.DatabaseName, companyID, dimension.Index, companyObj.Code, dimension.Type, dimension.Name);
                // An empty script from InsertDimension is skipped and counts as success.
                if (query != string.Empty)
                {
                    if (!DataWarehouseConnector.ExecuteSqlScripts(query, true))
                        return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Makes sure the stage table gets RECID, DATAAREAID and PARTITION columns. Each of these
        /// missing from MergedColumns, compared by exact case-sensitive name, is registered as a
        /// dummy column with a fixed column ID and SQL type. The types are bigint for RECID and
        /// PARTITION and nvarchar(4) for DATAAREAID. Each missing column gets its own one-column
        /// table entry, and the merged table itself is left unchanged.
        /// </summary>
        public void CheckPrimaryColumns(MergedTable navTable)
        {
            if (!navTable.MergedColumns.Any(x => x.ColumnNameStage == "RECID"))
            {
                ColumnStructure newColumn = new ColumnStructure();
                newColumn.ColumnNameStage = "RECID";
                newColumn.ColumnID = "65534";
                newColumn.Type = "bigint";

                TableStructure table = new TableStructure();
                table.TableNameStage = navTable.TableNameStage;
                table.Columns.Add(newColumn);

                this.Instance.DummyTablesColumns.AddDummyColumn(table);
            }
            if (!navTable.MergedColumns.Any(x => x.ColumnNameStage == "DATAAREAID"))
            {
                ColumnStructure newColumn = new ColumnStructure();
                newColumn.ColumnNameStage = "DATAAREAID";
                newColumn.ColumnID = "61448";
                newColumn.Type = "nvarchar(4)";

                TableStructure table = new TableStructure();
                table.TableNameStage = navTable.TableNameStage;
                table.Columns.Add(newColumn);

                this.Instance.DummyTablesColumns.AddDummyColumn(table);
            }
            if (!navTable.MergedColumns.Any(x => x.ColumnNameStage == "PARTITION"))
            {
                ColumnStructure newColumn = new ColumnStructure();
                newColumn.ColumnNameStage = "PARTITION";
                newColumn.ColumnID = "61454";
                newColumn.Type = "bigint";

                TableStructure table = new TableStructure();
                table.TableNameStage = navTable.TableNameStage;
                table.Columns.Add(newColumn);

                this.Instance.DummyTablesColumns.AddDummyColumn(table);
            }
        }
        /// <summary>
        /// For each selected merged table, writes a setup.DataSourceTable row for the given source,
        /// then one setup.DataSourceColumn row per selected column, in one batch per table. The
        /// table's present flag, ID and common-table value come from the source's own table list.
        /// Reference names, filters and incremental settings come from the merged table. Any false
        /// ends the loop with false. A ConnectorException passes through; anything else, including
        /// the empty-schema check below, becomes ERROR_74.
        /// </summary>
        public bool InitDBTablesAndColumns(int dsID, AXDatabaseDataSource ds)
        {
            try
            {
                String mainQuery = string.Empty;

                foreach (MergedTable mTable in this.Instance.MergedTableCollection.Where(mt => mt.IsSelected))
                {
                    // The source's own structure for this stage table. It is null when the source
                    // lacks the table, which writes TableID 0, common table 0 and present flag 0.
                    TableStructure table = ds.TableList.SingleOrDefault(nt => nt.TableNameStage == mTable.TableNameStage);
                    // This test does not depend on the table, so a source with no selected company
                    // writes no table rows at all.
                    if (ds.Companies.Where(c => c.IsSelected).Count() <= 0) continue;
                    DataSourceReference dataSourceReferenceData = mTable.DataSourceReferences.SingleOrDefault(mt => mt.DataSourceID == ds.ID);
                    // Falls back to the first reference, so a table known only to another source
                    // still gets a row. First throws on an empty list, and the catch turns that
                    // into ERROR_74; SingleOrDefault does the same when two references share the
                    // source ID.
                    if (dataSourceReferenceData == null) dataSourceReferenceData = mTable.DataSourceReferences.First();
                    // A reference without an original schema aborts the whole method, and the
                    // exception is wrapped as ERROR_74.
                    if (string.IsNullOrEmpty(dataSourceReferenceData.OriginalSqlObjectSchema))
                        throw new Exception();

                    bool incrementalSynced = table != null && Service.ServiceHelper.SyncIncremental(table, mTable, ds.ID);

                    string IsNULL = "";
                    string IsNOTNULL = "1";
                    string DateColumn = mTable.Incremental != null ? mTable.Incremental.DateColumn : "";
                    // "1" when a date column is configured, otherwise empty; the date column and
                    // the days value are copied the same way.
                    string incrementalExists = string.IsNullOrEmpty(mTable.Incremental?.DateColumn) ? IsNULL : IsNOTNULL;
                    string incrementalDays = mTable.Incremental != null ? mTable.Incremental.IncrementalDays : "";
                    // Incremental settings are blanked when the table has candidate date columns
                    // but SyncIncremental reports no incremental sync for this source, or the
                    // source lacks the table. A warning is logged, and the flag, date column and
                    // days are all cleared, so the table is written as not incremental.
                    if (!incrementalSynced && mTable.Incremental != null && mTable.Incremental.DateColumnCandidates.Count > 0)
                    {
                        logger.LogWarning("WARNING_70", mTable.TableNameStage, dsID.ToString());
                        incrementalExists = IsNULL;
                        DateColumn = "";
                        incrementalDays = "";
                    }

                    string query = DatabaseSqlScripts.InsertDataSourceTable(this.Instance.WarehouseDataSource.DatabaseName,
                        table == null ? "0" : table.TableID.ToString(),
                        dsID.ToString(),
                        dataSourceReferenceData.OriginalSqlObjectName,
                        dataSourceReferenceData.OriginalSqlObjectSchema,
                        dataSourceReferenceData.StageObjectName,
                        table == null ? "0" : table.CommonTable,
                        dataSourceReferenceData.CheckForDeletedRecords.ToString(),
                        dataSourceReferenceData.SkipVirtualCompany.ToString(),
                        table == null ? "0" : "1",
                        incrementalExists,
                        DateColumn,
                        incrementalDays,
                        ds.DataSourceVersion);
                    // The insert returns the new DataSourceTableID, which every column row of this
                    // table references.
                    int? dataSourceTableID = (int?)DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(query);
                    if (dataSourceTableID == null)
                        return false;

                    query = string.Empty;
                    // Missing key columns go to the instance's dummy column list, not into
                    // MergedColumns, so the column loop below does not write them.
                    CheckPrimaryColumns(mTable);
                    foreach (MergedColumn column in mTable.MergedColumns.Where(mc => mc.IsSelected))
                    {
                        DataSourceReference dataSourceReference = column.DataSourceReferences.SingleOrDefault(mc => mc.DataSourceID == ds.ID);

                        // With a reference for this source, the row takes the reference's SQL and
                        // stage names, column filter and delete filters, and carries the table's
                        // present flag. Without one, it takes the column's own SQL and stage
                        // names, with present flag "0" and empty filters.
                        if (!dataSourceReference.IsNull())
                        {
                            query += DatabaseSqlScripts.InsertDataSourceColumn(this.Instance.WarehouseDataSource.DatabaseName,
                            dataSourceTableID.ToString(),
                            column.ColumnID,
                            dataSourceReference.SqlObjectName,
                            dataSourceReference.StageObjectName,
                            column.Type,
                            column.IsPartOfPrimaryKey,
                            table == null ? "0" : "1",
                            dataSourceReference.ColumnFilterData,
                            dataSourceReference.DeleteStageFixedFilter,
                            dataSourceReference.DeleteStageRelativeDateFilter) + "\nGO\n";
                        }
                        else
                        {
                            query += DatabaseSqlScripts.InsertDataSourceColumn(
                            this.Instance.WarehouseDataSource.DatabaseName,
                            dataSourceTableID.ToString(),
                            column.ColumnID,
                            column.ColumnNameSQL,
                            column.ColumnNameStage,
                            column.Type,
                            column.IsPartOfPrimaryKey,
                            "0",
                            "",
                            "",
                            "") + "\nGO\n";
                        }
                    }
                    // One batch per table, run only when at least one column row was built.
                    if (query != string.Empty)
                        if (!DataWarehouseConnector.ExecuteSqlScripts(query, true))
                            return false;
                }
                return true;
            }
            catch (ConnectorException e) { e.PreserveStackTrace(); throw; }
            catch (Exception e) { throw new BI4Exception("ERROR_74", e.Message4BI(), e, "DeployStageWorker.InitDBTablesAndColumns"); }
        }
        /// <summary>
        /// Picks the writer by instance type: a BI4AXInstance uses the AX exception writer, any
        /// other instance the Nav one. Both are built on the instance and the warehouse connector,
        /// and both insert the missing module data.
        /// </summary>
        public bool InitDBExceptions(int dsID, Model.DatabaseDataSource ds)
        {
            if (!(Instance is BI4AXInstance))
                return new Model.Nav.NavisionDatabaseException(Instance, DataWarehouseConnector).InsertMissingModuleData();
            RenveRex.Model.AX.AXDatabaseException dbE = new RenveRex.Model.AX.AXDatabaseException(this.Instance, this.DataWarehouseConnector);
            return dbE.InsertMissingModuleData();
        }

        /// <summary>
        /// Inserts the setup.DataSource row and returns its ID, or null when the query returns
        /// none. For a cloud source, DbScripts.GetCloudDataSourceID is called before the insert,
        /// which writes CloudDataSourceID.
        /// </summary>
        private int? InitDBDataSource(AXDataSource ds)
        {
            string query = "";

            if (((DatabaseDataSource)ds.AxDatabaseDataSource).IsCloudSource)
                RenveRex.ADF.Model.Helpers.DB.DbScripts.GetCloudDataSourceID(ds.AxDatabaseDataSource, Instance);

            query = DatabaseSqlScripts.InsertSetupDataSource(Instance.WarehouseDataSource.DatabaseName,
                ds.AxDatabaseDataSource.ServerInstanceName,
                ds.AxDatabaseDataSource.DatabaseName,
                ds.AxDatabaseDataSource.DataSourceVersion,
                ds.AxDatabaseDataSource.IsCloudSource,
                ds.AxDatabaseDataSource.CloudDataSourceID);

            int? displayID = (int?)DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(query);
            if (displayID == null)
                return null;
            return displayID;
        }
        /// <summary>
        /// Sets up how the warehouse reaches a source. An Azure target needs nothing and reports
        /// success. A cloud source on a BI4AXInstance gets a linked server built from the matching
        /// source's services configuration, with the SQL Server Agent service account read from
        /// sys.dm_server_services. If that read throws, the account stays empty. Any other source
        /// gets a linked server to its server, using its credentials and database. Success is
        /// logged as INFO_53 with the source server name.
        /// </summary>
        private bool InitDBLinkedServer(DatabaseDataSource ds)
        {
            if (Instance.IsTargetAzure)
                return true;
            else if (ds.IsCloudSource && Instance is BI4AXInstance)
            {
                var axServicesConfig = AXDataSource.OfInstance(Instance).FirstOrDefault(x => x.ID == ds.ID).ConnectorConfiguration as AXServerConnector.Model.Services.AXServicesConfig;

                String getServiceAccountSql = @"SELECT DSS.service_account
FROM sys.dm_server_services AS DSS
WHERE servicename like 'SQL Server Agent%'";

                string serviceAccount = string.Empty;
                try
                {
                    serviceAccount = (string)DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(getServiceAccountSql);
                }
                catch { }

                if (this.DataWarehouseConnector.CreateLinkedServerToSynapse(rowset_provider_name: axServicesConfig.SynapseEndpoint,
                                                                            datasource: Instance.WarehouseDataSource.ServerInstanceName,
                                                                            authenticationUser: axServicesConfig.SynapseAdminUsername,
                                                                            authenticationPassword: axServicesConfig.SynapseAdminPassword,
                                                                            sqlServerUser: Instance.WarehouseDataSource.Credentials.UserName,
                                                                            sqlServerServiceAccountName: serviceAccount,
                                                                            isSynapseANDSql: axServicesConfig.SynapseIsAADAuth))
                {
                    logger.LogInfo("INFO_53", true, ds.ServerInstanceName);
                    return true;
                }
                return false;
            }
            else
            {
                if (DataWarehouseConnector.CreateLinkedServer(ds.ServerInstanceName, Instance.WarehouseDataSource.ServerInstanceName, ds.Credentials, ds.DatabaseName, ds.IsDataSourceAzure, logger))
                {
                    logger.LogInfo("INFO_53", true, ds.ServerInstanceName);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Fills the framework only when the instance row is written. It makes sure setup.Company
        /// has LanguageId, deploys every AX source, then every other source with its user refresh,
        /// then the global financial and item dimensions. Deploying a source sets IdOnDatabase,
        /// which InitDataSourceData reads later in Execute. The first false ends with false; any
        /// exception becomes ERROR_77.
        /// </summary>
        private bool InitFramework()
        {
            try
            {
                if (InitDBInstance())
                {
                    try
                    {
                        // Adds LanguageId to setup.Company; any exception from this step is
                        // swallowed and the deploy goes on.
                        string addNewSetupColumn = DatabaseSqlScripts.AddNewColumnToTable(this.Instance.WarehouseDataSource.DatabaseName, "[LanguageId]", "nvarchar(100)", null, "setup.Company");
                        DataWarehouseConnector.ExecuteScalar(addNewSetupColumn);
                    }
                    catch (Exception) {}

                    foreach (AXDataSource ds in AXDataSource.OfInstance(Instance))
                    {
                        if (!DeployDataSource(ds))
                            return false;
                    }
                    // NAV/Business Central sources as DeployStage registered them; the user refresh
                    // needs the IntegerID set there.
                    foreach (DatabaseDataSource ds in Instance.DataSources.Where(x => !(x is RenveRex.Model.AX.AXDatabaseDataSource)))
                    {
                        if (!DeployDataSource(ds))
                            return false;
                        RefreshDSUserData(ds);
                    }
                    if (!InitGlobalDimensions(this.Instance.GlobalFinancialDimensions))
                        return false;
                    if (!InitGlobalDimensions(this.Instance.GlobalItemDimensions))
                        return false;
                }
                return true;
            }
            catch (Exception e) { e.PreserveStackTrace(); throw new BI4Exception("ERROR_77", e.Message4BI(), e, "DeployStageWorker.InitFramework"); }
        }
        /// <summary>
        /// Inserts each global dimension by name, type and index, and returns true whatever
        /// ExecuteSqlScript reports.
        /// </summary>
        private bool InitGlobalDimensions(IEnumerable<CompanyObject> dimensions)
        {
            string query = string.Empty;

            foreach (CompanyObject item in dimensions)
            {
                query = DatabaseSqlScripts.InsertDimension(item.Name, item.Type, item.Index);
                DataWarehouseConnector.ExecuteSqlScript(query, true);
            }
            return true;
        }

        /// <summary>
        /// Returns the user's value of one property for one cube, as "1" or "0" from its boolean
        /// Value. When the cube or the property is not found, the given default comes back.
        /// SingleOrDefault throws when the cube or the property name appears twice.
        /// </summary>
        private string GetUserModuleProperty(string cubeName, string propertyName, string defaultValue)
        {
            string propertyValue = defaultValue;

            var cubeProperties = this.Instance.ModulesProperties.SingleOrDefault(mp => mp.CubeName == cubeName);
            if (!cubeProperties.IsNull())
            {
                var userProperty = cubeProperties.Properties.SingleOrDefault(up => up.Name == propertyName);
                if (!userProperty.IsNull())
                    propertyValue = userProperty.Value ? "1" : "0";
            }

            return propertyValue;
        }

        /// <summary>
        /// For each framework setup table, asks the server for the script that drops its
        /// constraints and runs it; an empty script means there is nothing to drop. The first
        /// failed run ends with false.
        /// </summary>
        private bool DropConstraintSetupTables()
        {
            foreach (String table in FWTables)
            {
                string query = (string)DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(DatabaseSqlScripts.GetSqlForDropConstraintsOnTable(DataWarehouseConnector.DataSource.DatabaseName, "setup", table));
                if (query != string.Empty)
                {
                    if (!DataWarehouseConnector.ExecuteSqlScripts(query, true))
                        return false;
                }
            }
            return true;
        }
        private bool DropConstraintSetupStageTables()
        {
            foreach (String table in FWStageTables)
            {
                string query = (string)DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(DatabaseSqlScripts.GetSqlForDropConstraintsOnTable(DataWarehouseConnector.DataSource.DatabaseName, "setup", table));
                if (query != string.Empty)
                {
                    if (!DataWarehouseConnector.ExecuteSqlScripts(query, true))
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Truncates each framework setup table unless the deployment keeps it, meaning Keep is set
        /// and a selected setup entry has the same name, compared case-insensitively. For example,
        /// with Keep and setup.Company selected, Company keeps its rows while DataSource is
        /// emptied. The first failed truncate ends with false.
        /// </summary>
        private bool TruncateDataSetupTables()
        {
            foreach (String table in FWTables)
            {
                if (this.Instance.DeployConfiguration.DWH.Keep && this.Instance.DeployConfiguration.DWH.DBTables.Exists(l => l.IsSelected && l.Schema.ToUpper() == "SETUP" && l.Name.ToUpper() == table.ToUpper()))
                {
                    continue;
                }
                if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.TruncateSetupTable(DataWarehouseConnector.DataSource.DatabaseName, "setup", table), true))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Truncates both stage-related setup tables, with no keep check.
        /// </summary>
        private bool TruncateDataSetupStageTables()
        {
            foreach (String table in FWStageTables)
            {
                if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.TruncateSetupTable(DataWarehouseConnector.DataSource.DatabaseName, "setup", table), true))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Re-creates six foreign keys in this order: column to table, table to data source,
        /// dimension to company, company to data source, then virtual company to data source and to
        /// company. Each runs only when the one before it succeeded.
        /// </summary>
        private bool CreateConstraintsSetupTables()
        {
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "DataSourceColumn", "FK_DataSourceColumn_DataSourceTableID", "DataSourceTableID", "setup.DataSourceTable(DataSourceTableID)"), true))
                return false;
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "DataSourceTable", "FK_DataSourceTable_DataSourceID", "DataSourceID", "setup.DataSource(DataSourceID)"), true))
                return false;
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "Dimension", "FK_GlobalDimension_CompanyID", "CompanyID", "setup.Company(CompanyID)"), true))
                return false;
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "Company", "FK_Company_DataSourceID", "DataSourceID", "setup.DataSource(DataSourceID)"), true))
                return false;
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "VirtualCompany", "FK_VirtualCompany_DataSourceID", "DataSourceID", "setup.DataSource(DataSourceID)"), true))
                return false;
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "VirtualCompany", "FK_VirtualCompany_CompanyID", "CompanyID", "setup.Company(CompanyID)"), true))
                return false;
            return true;
        }
        /// <summary>
        /// Re-creates just the two foreign keys dropped by DropConstraintSetupStageTables: column
        /// to table, and table to data source.
        /// </summary>
        private bool CreateConstraintsSetupStageTables()
        {
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "DataSourceColumn", "FK_DataSourceColumn_DataSourceTableID", "DataSourceTableID", "setup.DataSourceTable(DataSourceTableID)"), true))
                return false;
            if (!DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.CreateConstraint("setup", "DataSourceTable", "FK_DataSourceTable_DataSourceID", "DataSourceID", "setup.DataSource(DataSourceID)"), true))
                return false;
            return true;
        }

        /// <summary>
        /// The order matters. The setup foreign keys are dropped before any TRUNCATE TABLE, because
        /// SQL Server refuses to truncate a table referenced by a foreign key. They are re-created
        /// only after the setup tables and the additional-schema tables are emptied. A step that
        /// returns false ends with false and skips the rest, including re-creating the keys.
        /// </summary>
        private bool TruncateFramework()
        {
            if (DropConstraintSetupTables())
            {
                if (TruncateDataSetupTables())
                {
                    if (TruncateTargetExternalTables())
                    {
                        if (CreateConstraintsSetupTables())
                            return true;
                        else return false;
                    }
                    else return false;
                }
                else return false;
            }
            else return false;
        }
        /// <summary>
        /// Empties tables in every warehouse schema other than the nine built-in ones (fact, dim,
        /// help, setup, stage, stageEXT, p_stage, p_dim, p_fact). A schema selected to keep is
        /// skipped whole; in other schemas, a table selected to keep is skipped. Truncate results
        /// are not checked. A BI4Exception is rethrown; anything else becomes ERROR_1208, carrying
        /// the original's inner exception.
        /// </summary>
        private bool TruncateTargetExternalTables()
        {
            try
            {
                List<string> extSchemas = DataWarehouseConnector.GetTablesForExternalSchemas(DatabaseSqlScripts.QueryGetSchemasDWH(string.Empty), 0);
                List<string> defaultSchemas = new List<string>() { "fact", "dim", "help", "setup", "stage", "stageEXT", "p_stage", "p_dim", "p_fact" };
                List<string> additionalSchemas = new List<string>();
                foreach (string itemExScheDWH in extSchemas)
                {
                    // The built-in schema comparison is exact and case-sensitive, while the keep
                    // entries below are compared in upper case.
                    if (!defaultSchemas.Exists(l => l == itemExScheDWH))
                    {
                        additionalSchemas.Add(itemExScheDWH);
                    }
                }
                foreach (string itemSchema in additionalSchemas)
                {
                    List<string> extTables=DataWarehouseConnector.GetTablesForExternalSchemas(DatabaseSqlScripts.QueryGetSchemaTableDWHFiltered(itemSchema), 1);
                    if (this.Instance.DeployConfiguration.DWH.DBSchemas.Exists(l => l.IsSelected && l.Schema.ToUpper() == itemSchema.ToUpperTrim()))
                    {
                        continue;
                    }
                    foreach (string itemShemaTable in extTables)
                    {
                        if (this.Instance.DeployConfiguration.DWH.DBTables.Exists(l => l.IsSelected && l.Schema.ToUpper() == itemSchema.ToUpper() && l.Name.ToUpper() == itemShemaTable.ToUpper()))
                        {
                            continue;
                        }
                        DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.TruncateSetupTable(DataWarehouseConnector.DataSource.DatabaseName, itemSchema, itemShemaTable), true);
                    }
                }
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1208", ex.Message, ex.InnerException, "DeployStage.TruncateTargetExternalTables");
            }
            return true;
        }
        /// <summary>
        /// Same drop, truncate and re-create sequence as TruncateFramework, limited to the two
        /// stage-related setup tables.
        /// </summary>
        private bool TruncateSetupStagePartFramework()
        {
            if (DropConstraintSetupStageTables())
            {
                if (TruncateDataSetupStageTables())
                {
                    if (CreateConstraintsSetupStageTables())
                        return true;
                    else return false;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// Creates the warehouse database. For a BI4AXInstance with a selected package that has
        /// snapshots, it also creates the snapshot database when connecting to it fails. Then each
        /// cloud source that is not an AX source gets its external data source, created through a
        /// connector obtained for the warehouse. A non-empty message from that step throws
        /// ERROR_4a.
        /// </summary>
        protected bool CreateDatabases()
        {
            RenveRex.RoboticTests.RoboticTestsHandler.InsertLog(this.Instance.Name, LogStepEnum.Create_framework, LogTypeEnum.Information, "Creating data warehouse");
            logger.LogInfo("INFO_54", true);

            // Creating data warehouse
            if (!DataWarehouseConnector.CreateDatabase())
                return false;

            // Creating RenveRex Snapshot database only if database has snapshot tables
            if (Instance is RenveRex.Model.AX.BI4AXInstance)
            {
                if (moduleRepository.AllPackages != null && moduleRepository.AllPackages.Where(x => x.IsSelected).Any(x => x.HasSnapshot))
                {
                    if (!SnapshotConnector.Connect())
                    {
                        logger.LogInfo("INFO_55", true);
                        if (!SnapshotConnector.CreateDatabase())
                            return false;
                    }
                }
            }

            // Business Central cloud sources, as DeployStage created them: the lake data source,
            // file format and extbc_<id> tables (F&O sources have their own ext_ tables).
            foreach (DatabaseDataSource item in Instance.DataSources.Where(x => !(x is RenveRex.Model.AX.AXDatabaseDataSource)))
            {
                if (item.IsCloudSource)
                {
                    IDataWarehouseConnector DatabaseConnectorREM = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource);
                    
                    var message = DbScripts.CreateExternalDataSource(Instance.WarehouseDataSource.DatabaseName, item.ADF, DatabaseConnectorREM, item.CloudDataSourceID);
                    if (!string.IsNullOrEmpty(message))
                        throw new InstanceServiceException("ERROR_4a", message, "DbScripts.CreateExternalDataSource");
                }
            }
            return true;
        }
        /// <summary>
        /// Opens the warehouse connection when it is closed and returns the open result; an already
        /// open connection reports true.
        /// </summary>
        public bool OpenDwhConnection()
        {
            if (!DataWarehouseConnector.IsConnectionOpen())
                return DataWarehouseConnector.OpenConnection(true);
            return true;
        }
        /// <summary>
        /// Closes the warehouse connection if it is open; returns true in every case.
        /// </summary>
        public bool CloseDwhConnection()
        {
            if (DataWarehouseConnector.IsConnectionOpen())
                DataWarehouseConnector.CloseConnection();
            return true;
        }


        /// <summary>
        /// Creates the framework database objects and initializes
        /// the framework setup data.
        /// </summary>
        public void CreateAndInitFramework(ILoggerService logger)
        {
            using (DataWarehouseConnector)
            {
                if (!DataWarehouseConnector.IsConnectionOpen())
                    DataWarehouseConnector.OpenConnection(true);

                logger.LogInfo("INFO_47", false);
                // CreateFramework uses the _isNewDatabase value left by the last
                // CheckAndInitializeDatabase call, or false when none has run on this worker.
                CreateFramework(logger);

                logger.LogInfo("INFO_48", false);
                InitFramework();

                if (DataWarehouseConnector.IsConnectionOpen())
                    DataWarehouseConnector.CloseConnection();
            }
        }
        /// <summary>
        /// Runs the snapshot scripts and then the framework scripts for the instance data version.
        /// Snapshot scripts run only when a selected package has snapshots, on the snapshot
        /// connection opened here, which is made writable for them and read-only afterwards.
        /// Framework scripts run on the warehouse, and after each one extended properties are added
        /// unless the script text contains COLUMNSTORE in any case. A failing script or property
        /// step logs the script name and returns false.
        /// </summary>
        public bool CreateFramework(ILoggerService logger)
        {
            List<ScriptObject> frameworkScripts = null;

            frameworkScripts = FrameworkModule.FrameworkSnapShotScripts(this.Instance.DataVersion);

            if (frameworkScripts.Count > 0)
            {
                if (moduleRepository.AllPackages.Where(x => x.IsSelected).Any(x => x.HasSnapshot))
                {
                    using (SnapshotConnector)
                    {
                        if (SnapshotConnector.OpenConnection(true))
                        {
                            SnapshotConnector.SetSnapshotReadOnly(false);
                            logger.LogInfo("INFO_52", "Executing framework snapshot scripts ...");
                            foreach (ScriptObject s in frameworkScripts)
                            {
                                if (s.Script != String.Empty)
                                {
                                    if (!SnapshotConnector.ExecuteSqlScripts(s.Script, true))
                                        return false;
                                }
                            }
                            SnapshotConnector.SetSnapshotReadOnly(true);
                        }
                    }
                }
            }

            frameworkScripts = FrameworkModule.FrameworkScripts(this.Instance.DataVersion, this.Instance.DeployConfiguration, _isNewDatabase);
            if (frameworkScripts.Count > 0)
            {
                logger.LogInfo("INFO_52", "Executing framework scripts ...");
                foreach (ScriptObject item in frameworkScripts)
                {
                    if (string.IsNullOrEmpty(item.Script))
                        continue;
                    // While the snapshot connection stays open, it is made writable around each
                    // framework script and its extended properties, then locked read-only again.
                    if (SnapshotConnector.IsConnectionOpen()) SnapshotConnector.SetSnapshotReadOnly(false);
                    try
                    {
                        if (!DataWarehouseConnector.ExecuteSqlScripts(item.Script, true))
                        {
                            logger.LogInfo("INFO_52", "Failed to execute a framework script! Script name: '" + item.BI4ScriptName + "'.");
                            return false;
                        }
                        //open snapshot for writing
                        if (SnapshotConnector.IsConnectionOpen())  SnapshotConnector.SetSnapshotReadOnly(false); 
                        if (!(item.Script.ToUpper().IndexOf("COLUMNSTORE") > -1) && !AddExtendedProperties(item, DataWarehouseConnector))
                        {
                            logger.LogInfo("INFO_52", "Failed to add all extended properties! Script name: '" + item.BI4ScriptName + "'.");
                            return false;
                        }
                        //lock snapshot - set readonly
                        if (SnapshotConnector.IsConnectionOpen()) SnapshotConnector.SetSnapshotReadOnly(true);
                    }
                    catch (Exception) { throw; }
                }
            }
            return true;
        }
        /// <summary>
        /// Returns false when the warehouse cannot be connected, otherwise the result of the
        /// production-clash check. It never creates or drops anything.
        /// </summary>
        public virtual bool CheckDatabase()
        {
            if (!DataWarehouseConnector.Connect())
            {
                return false;
            }
            else
            {
                return CheckDynamicsProductionDatabase();
            }
        }
        /// <summary>
        /// If no warehouse is reachable, it is created and marked new. A reachable one must pass
        /// the production-clash check. With Keep, KeepSchemasTables drops tables of deselected
        /// schemas and the database stays. Otherwise the user is warned unless autoProcess is set,
        /// and on Yes or autoProcess the database is dropped and recreated as new. Any other answer
        /// returns true with the database untouched and _isNewDatabase false, so callers go on to
        /// truncate the framework.
        /// </summary>
        public virtual bool CheckAndInitializeDatabase()
        {
            if (!DataWarehouseConnector.Connect())
            {
                _isNewDatabase = true;
                return CreateDatabases();
            }
            else
            {
                _isNewDatabase = false;
                if (!CheckDynamicsProductionDatabase())
                {
                    return false;
                }
                else if (this.Instance.DeployConfiguration != null
                    && this.Instance.DeployConfiguration.DWH != null
                    && this.Instance.DeployConfiguration.DWH.Keep)
                {
                    if (!KeepSchemasTables(this.Instance.DeployConfiguration))
                    {
                        return false;
                    }
                    return true;
                }
                MessageBoxResult confirm = MessageBoxResult.None;
                // The warning appears only when this second connect succeeds. If it fails and
                // autoProcess is off, confirm stays None and the database is kept.
                if (DataWarehouseConnector.Connect())
                {
                    string msg = ResourceMessages.Message("WARNING_45", "WARNING");
                    if (!autoProcess)
                        confirm = WindowMessage.ShowWarning(msg);
                }

                if (confirm == MessageBoxResult.Yes || autoProcess)
                {
                    if (DropDatabase())
                    {
                        _isNewDatabase = true;
                        return CreateDatabases();
                    }                        
                    else
                        return false;
                }
                return true;
            }
        }
        /// <summary>
        /// For each schema not selected to keep, drops every base table unless that table is itself
        /// selected to keep; setup tables are never dropped here. The connector returns names as
        /// schema;table. An error from a single drop is ignored, and other failures become
        /// ERROR_1203. Returns false only when the connection cannot open. When Connect fails,
        /// nothing is dropped and true is returned.
        /// </summary>
        private bool KeepSchemasTables(DeployConfig deployConfig)
        {
            try
            {
                var Deselected_DBSchemas = deployConfig.DWH.DBSchemas.Where(l => l.IsSelected == false).ToList();
                var Selected_DBTables = deployConfig.DWH.DBTables.Where(l => l.IsSelected == true).ToList();
                using (DataWarehouseConnector)
                {
                    if (DataWarehouseConnector.Connect())
                    {
                        if (!DataWarehouseConnector.OpenConnection(true))
                            return false;
                        foreach (DBDWHSchemaTables deSch in Deselected_DBSchemas)
                        {
                            List<string> TablesInSchema = DataWarehouseConnector.GetSchemaTableDWH(deSch.Schema, "BASE TABLE");
                            foreach (string itemTable in TablesInSchema)
                            {
                                string[] schemaAndTable = itemTable.Split(';');
                                string schema = schemaAndTable[0];
                                string TableName = schemaAndTable[1];
                                if (!Selected_DBTables.Exists(l => l.Schema.ToUpper() + l.Name.ToUpper() == schema.ToUpper() + TableName.ToUpper()))
                                {
                                    try
                                    {
                                        if (schema.ToUpper() == "SETUP")
                                        {
                                            continue;
                                        }
                                        DataWarehouseConnector.ExecuteSqlScript(
                                            string.Format("EXEC [dbo].[DropObject] @NAME='[{0}].[{1}]',@type='T'", EscapeSqlLiteral(schema), EscapeSqlLiteral(TableName))
                                            , true);
                                    }
                                    catch (Exception ex) { }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1203", ex.Message, ex.InnerException, "DeployStage.KeepSchemasTables");
            }
            return true;
        }
        /// <summary>
        /// Returns false when there is no connector, otherwise the connector's own drop result.
        /// </summary>
        public bool DropDatabase()
        {
            if (DataWarehouseConnector != null)
            {
                return DataWarehouseConnector.DropDatabase();
            }
            return false;
        }

        private bool ExecuteLongSqlCommand()
        {
            return DataWarehouseConnector.ExecuteLongQuery();
        }
        /// <summary>
        /// Framework-only deployment. After CheckAndInitializeDatabase, a new database gets the
        /// framework scripts while an existing one has its framework truncated instead. Then the
        /// framework is initialised and the custom setup scripts run. Progress is reported at 3, 5,
        /// 10 and 13. Cancellation is checked between steps, with the pause-aware check only before
        /// creating the framework. Any failed step returns false.
        /// </summary>
        public bool ExecuteFramework(BI4CancellationToken token)
        {
            // A null token is replaced so the cancellation checks below always have a token to
            // call.
            if (token == null)
                token = new BI4CancellationToken();
            try
            {
                RenveRex.RoboticTests.RoboticTestsHandler.InsertLog(this.Instance.Name, LogStepEnum.Create_framework, LogTypeEnum.Information, "DEPLOY STAGE");
                logger.LogInfo("INFO_44", true);
                using (DataWarehouseConnector)
                {
                    logger.LogProgress(3);
                    if (CheckAndInitializeDatabase())
                    {
                        token.ThrowIfCancellationRequested();
                        if (DataWarehouseConnector.OpenConnection(true))
                        {
                            if (_isNewDatabase)
                            {
                                logger.LogProgress(5);
                                token.ThrowIfCancellationRequestedOrPause();
                                RenveRex.RoboticTests.RoboticTestsHandler.InsertLog(this.Instance.Name, LogStepEnum.Create_framework, LogTypeEnum.Information, "Creating RenveRex framework");
                                logger.LogInfo("INFO_47", true);
                                if (!CreateFramework(logger))
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                logger.LogProgress(5);
                                token.ThrowIfCancellationRequested();
                                if (!TruncateFramework())
                                {
                                    return false;
                                }
                            }
                            logger.LogProgress(10);
                            token.ThrowIfCancellationRequested();
                            logger.LogInfo("INFO_48", true);
                            if (!InitFramework())
                            {
                                return false;
                            }
                            token.ThrowIfCancellationRequested();
                            logger.LogInfo("INFO_49", true);
                            logger.LogProgress(13);
                            if (!DeployCustomFW())
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return true;
        }

        private string CreateExternalDataSource()
        {
            string location = string.Empty;
            if (!string.IsNullOrEmpty(location))
            {
                location = location.Substring(location.LastIndexOf('/') + 1);
                if (location.LastOrDefault() != '/')
                    location += "/";
            }
            return location;
        }

        /// <summary>
        /// Full stage deployment. After the database check, it runs the framework scripts on new
        /// and existing databases alike, truncates an existing framework and initialises it. Next
        /// it writes tables, columns and exceptions for every AX source and runs the custom setup
        /// scripts. Finally it creates stage tables, stage indexes, translations, the INVENTCOLOR
        /// and INVENTSIZE stage tables, and external tables for cloud AX sources. Progress goes
        /// from 3 to 33, and any false returns false. Cancellation and ConnectorException pass
        /// through; anything else becomes ERROR_77.
        /// </summary>
        public override bool Execute(BI4CancellationToken token)
        {
            if (token == null)
                token = new BI4CancellationToken();
            try
            {
                logger.LogInfo("INFO_44", true);
                using (DataWarehouseConnector)
                {
                    // Reset at the start; CheckAndInitializeDatabase sets it again before any step
                    // reads it.
                    _isNewDatabase = false;
                    logger.LogProgress(3);
                    if (!CheckAndInitializeDatabase())
                        return false;
                    token.ThrowIfCancellationRequested();
                    if (!DataWarehouseConnector.OpenConnection(true))
                        return false;
                    token.ThrowIfCancellationRequestedOrPause();

                    logger.LogProgress(5);
                    logger.LogInfo("INFO_47", true);

                    if (!CreateFramework(logger))
                        return false;

                    token.ThrowIfCancellationRequested();
                    logger.LogProgress(7);

                    if (!_isNewDatabase)
                    {
                        logger.LogInfo("INFO_52", true, "Truncating framework ...");
                        if (!TruncateFramework())               
                            return false;        
                    }

                    token.ThrowIfCancellationRequested();
                    logger.LogProgress(10);

                    logger.LogInfo("INFO_48", true);

                    if (!InitFramework())                    
                        return false;
                    
                    logger.LogInfo("INFO_52", true, "Initializing TAC...");

                    // InitDataSourceData reads IdOnDatabase, which DeployDataSource set during
                    // InitFramework just before, so this loop has to follow InitFramework.
                    foreach (AXDataSource ds in AXDataSource.OfInstance(this.Instance))
                    {
                        if (!InitDataSourceData(ds))                        
                            return false;
                    }
                    logger.LogProgress(13);
                    logger.LogInfo("INFO_49", true);
                    if (!DeployCustomFW())                    
                        return false;


                    string blobPath = string.Empty;
                    token.ThrowIfCancellationRequested();
                    logger.LogProgress(18);

                    //INITIALIZING OF STAGE TABLES
                    RenveRex.RoboticTests.RoboticTestsHandler.InsertLog(this.Instance.Name, LogStepEnum.Create_framework, LogTypeEnum.Information, "Creating stage tables");
                    logger.LogInfo("INFO_50", true);
                    if (!CreateStageTables(blobPath))                   
                        return false;                    
 
                    token.ThrowIfCancellationRequested();
                    logger.LogProgress(25);
                    logger.LogInfo("INFO_51", true);
                    if (!CreateStageIndexes())
                        return false;

                    token.ThrowIfCancellationRequested();
                    logger.LogProgress(28);
                    logger.LogInfo("INFO_123", true);

                    // Translations are written on a new database, and on an existing one unless
                    // Keep is set with setup.Translation selected. In that case the old
                    // translation rows stay and no new ones are added.
                    bool hasDeployedTranslations = _isNewDatabase ;
                    if (IsTruncatedSetupTableTranslations(Instance))
                    {
                        hasDeployedTranslations = true;
                    }

                    foreach (AXDataSource ds in AXDataSource.OfInstance(this.Instance))
                    {
                        if (hasDeployedTranslations)
                        {
                            if (!CreateStageTableTranslations(ds))
                                return false;
                        }
                    }
                    token.ThrowIfCancellationRequested();
                    logger.LogProgress(33);
                    if (!CreateDatabaseExceptions())                    
                        return false;

                    // For each cloud AX source, it reads the data lake table list from the
                    // warehouse and builds external-table metadata and change-feed metadata. It
                    // logs mismatches between that metadata and the lake under the
                    // container/folder path. It then passes both lists to the two wrapper calls,
                    // keyed by the source's cloud data source ID.
                    foreach (AXDataSource ds in AXDataSource.OfInstance(this.Instance).Where(x => x.AxDatabaseDataSource.IsCloudSource))
                    {                        
                        string connectionString = this.Instance.WarehouseDataSource.GetConnectionString(true);
                        var ConnectorConfiguration = ds.ConnectorConfiguration as AXServerConnector.Model.Services.AXServicesConfig;
                        int synapseDataSourceId = ConnectorConfiguration.CloudDataSourceID;
                        List<DbScripts.SQLMetadata> createTbl = new List<DbScripts.SQLMetadata>();
                        List<DbScripts.SQLMetadata> createEXTTbl = new List<DbScripts.SQLMetadata>();
                        List<string> dataLakeTableList = DbScripts.GetTableList(connectionString);
                        createTbl = DbScripts.CreateExternalTables(synapseDataSourceId, connectionString, ds, this.Instance, false);
                        createEXTTbl = DbScripts.GetChangeFeedTables(ds, this.Instance);
                        DbScripts.CompareDataLakeToTableList(createTbl, dataLakeTableList, ConnectorConfiguration.AdfBlobContainerName + "/" + ConnectorConfiguration.AdfBlobFolderName, logger);
                        DbScripts.SynapseDataTableWrapper(connectionString, synapseDataSourceId.ToString(), createTbl);
                        DbScripts.SynapseDataChangeFeedTableWrapper(connectionString, synapseDataSourceId.ToString(), createEXTTbl);
                    }                 
                }
                // Cleared only after every step has succeeded; a false return or an exception
                // leaves the pending changes in place.
                Instance.ChangesOnMergedTables.Clear();
            }
            catch (OperationCanceledException e) { e.PreserveStackTrace(); throw; }
            catch (ConnectorException e) { e.PreserveStackTrace(); throw; }
            catch (Exception e) { throw new BI4Exception("ERROR_77", e.Message4BI(), e, "DeployStageWorker.Execute"); }
            return true;
        }
        /// <summary>
        /// The tables and exceptions go with the setup.DataSource row DeployDataSource inserted
        /// (IdOnDatabase), the one its companies carry; dataSourceID.Value throws when the source
        /// was not deployed. An exception from this path is wrapped by Execute as ERROR_77.
        /// </summary>
        public bool InitDataSourceData(AXDataSource ds)
        {
            logger.LogInfo("INFO_52", "Initializing TAC for DataSource : " + ds.ID);
            int? dataSourceID = ds.AxDatabaseDataSource.IdOnDatabase;
            if (!InitDBTablesAndColumns(dataSourceID.Value, ds.AxDatabaseDataSource))
                return false;
            if (!InitDBExceptions(dataSourceID.Value, ds.AxDatabaseDataSource))
                return false;
            return true;
        }
        /// <summary>
        /// Registers one AX source with the warehouse. In order: an external data source on an
        /// Azure target, the linked server, the setup.DataSource row whose ID becomes IdOnDatabase,
        /// the selected companies, external tables for a cloud source when missing, and the virtual
        /// company script. Any false ends with false. The company query is deferred and is
        /// evaluated inside InitDBCompany.
        /// </summary>
        public bool DeployDataSource(AXDataSource ds)
        {
            logger.LogInfo("INFO_52", "Deploying DataSource " + ds.ID);
            if (!DataWarehouseConnector.IsConnectionOpen()) DataWarehouseConnector.OpenConnection(true);
            if (Instance.IsTargetAzure) DataWarehouseConnector.CreateExternalDataSource(ds);
            if (!InitDBLinkedServer(ds.AxDatabaseDataSource))
                return false;
            int? dataSourceID = InitDBDataSource(ds);
            IEnumerable<Model.Company> userSelectedCompanies = ds.AxDatabaseDataSource.Companies.Where(t => t.IsSelected);

            if (dataSourceID == null)
                return false;
            // Stored before the companies are written; InitDataSourceData later reads it to attach
            // tables, columns and exceptions to this row.
            ds.AxDatabaseDataSource.IdOnDatabase = (int)dataSourceID;
            if (!this.InitDBCompany((int)dataSourceID, userSelectedCompanies))
                return false;

            if (ds.AxDatabaseDataSource.IsCloudSource)
            {
                // Returns 1 when any table exists in the schema ext_<CloudDataSourceID>, for
                // example ext_7, and 0 otherwise. Convert.ToBoolean turns that into true or false.
                string cloudSyncCheck =
                    $@"
                        IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA like 'ext_{((AXServerConnector.Model.Services.AXServicesConfig)ds.ConnectorConfiguration).CloudDataSourceID}')
                        BEGIN
	                        SELECT 1
                        END
                        ELSE
                        BEGIN
	                        SELECT 0
                        END";

                var hasSyncData = Convert.ToBoolean(DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(cloudSyncCheck));

                // When no such table exists, the external tables are created and ext_<id> is
                // recorded as a keep schema. GroupBy keeps the first entry per schema name, so
                // repeated deployments do not duplicate it. The lookup then marks whichever entry
                // survived as selected.
                if (!hasSyncData)
                {
                    string connectionString = Instance.WarehouseDataSource.GetConnectionString(true);
                    RenveRex.ADF.Model.Helpers.DB.DbScripts.CreateExternalTables(((AXServerConnector.Model.Services.AXServicesConfig)ds.ConnectorConfiguration).CloudDataSourceID, connectionString, ds, Instance, true);
                    Instance.DeployConfiguration.DWH.DBSchemas.Add(new DBDWHSchemaTables($"ext_{((AXServerConnector.Model.Services.AXServicesConfig)ds.ConnectorConfiguration).CloudDataSourceID}", null, true));
                    Instance.DeployConfiguration.DWH.DBSchemas = Instance.DeployConfiguration.DWH.DBSchemas
                        .GroupBy(s => s.Schema).Select(x => x.First()).ToList();

                    Instance.DeployConfiguration.DWH.DBSchemas.FirstOrDefault(x => x.Schema == $"ext_{((AXServerConnector.Model.Services.AXServicesConfig)ds.ConnectorConfiguration).CloudDataSourceID}").IsSelected = true;
                }
            }

            if (Instance.IsTargetAzure) DataWarehouseConnector.CreateVirtualDataAreaListExtTable();

            // Virtual companies are keyed by the cloud data source ID for a cloud source and by
            // the new setup.DataSource ID otherwise, for example cloud ID 7 against row ID 3.
            int? cloudDS = ds.AxDatabaseDataSource.IsCloudSource ? ((AXServerConnector.Model.Services.AXServicesConfig)ds.ConnectorConfiguration).CloudDataSourceID : dataSourceID;

            string virtualCompanyQuery = AXSqlScripts.VirtualCompany(
                ds.AxDatabaseDataSource.ServerInstanceName,
                ds.AxDatabaseDataSource.DatabaseName,
                this.Instance.WarehouseDataSource.DatabaseName,
                cloudDS.ToString(),
                ds.AxDatabaseDataSource.DataSourceVersion,
                this.Instance.IsTargetAzure,
                this.DataWarehouseConnector,
                this.Instance.WarehouseDataSource.ServerInstanceName,
                ds.AxDatabaseDataSource.IsCloudSource);

            if (virtualCompanyQuery != string.Empty)
            {
                if (!DataWarehouseConnector.ExecuteSqlScripts(virtualCompanyQuery, true))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Works on every CRM source of the instance. It rebuilds the CRM setup tables and
        /// procedure, runs the delete-tables script, inserts setup rows, recreates the stage tables
        /// of all selected CRM tables, and creates one linked server per source. The connection is
        /// opened when needed and closed at the end. Errors arrive as BI4Exception ERROR_112.
        /// </summary>
        public void DeployCRMDataSource(Model.Dynamics.AX.CRMDataSource crmDataSource)
        {
            logger.LogInfo("INFO_CRM_5", true);

            if (!DataWarehouseConnector.IsConnectionOpen())
                DataWarehouseConnector.OpenConnection(true);

            InitCRMFramework(false);
            InsertCRMFramework();
            CreateCRMStageTables();
            CRMInitLinkedServer();

            if (DataWarehouseConnector.IsConnectionOpen())
                DataWarehouseConnector.CloseConnection();

            logger.LogInfo("INFO_CRM_6", true);
        }

        /// <summary>
        /// Same sequence as DeployCRMDataSource, then registers the three CRM setup tables and the
        /// crm schema as keep entries. Each entry is removed by name before being added again, so
        /// after repeated calls the configuration holds one selected entry per name.
        /// </summary>
        public void DeployCRMDataSources()
        {
            logger.LogInfo("INFO_CRM_5", true);

            if (!DataWarehouseConnector.IsConnectionOpen())
                DataWarehouseConnector.OpenConnection(true);

            InitCRMFramework(false);
            InsertCRMFramework();
            CreateCRMStageTables();
            CRMInitLinkedServer();

            Instance.DeployConfiguration.DWH.DBTables.RemoveAll(x => x.Name == "CRMDataSource");
            Instance.DeployConfiguration.DWH.DBTables.Add(new DBDWHSchemaTables("setup", "CRMDataSource", true));

            Instance.DeployConfiguration.DWH.DBTables.RemoveAll(x => x.Name == "CRMDataSourceColumn");
            Instance.DeployConfiguration.DWH.DBTables.Add(new DBDWHSchemaTables("setup", "CRMDataSourceColumn", true));

            Instance.DeployConfiguration.DWH.DBTables.RemoveAll(x => x.Name == "CRMDataSourceTable");
            Instance.DeployConfiguration.DWH.DBTables.Add(new DBDWHSchemaTables("setup", "CRMDataSourceTable", true));

            Instance.DeployConfiguration.DWH.DBSchemas.RemoveAll(x => x.Name == "crm");
            Instance.DeployConfiguration.DWH.DBSchemas.Add(new DBDWHSchemaTables("crm", "crm", true));

            if (DataWarehouseConnector.IsConnectionOpen())
                DataWarehouseConnector.CloseConnection();

            logger.LogInfo("INFO_CRM_6", true);
        }


        /// <summary>
        /// Redeploys one CRM table. InitCRMFramework(true) skips the delete-tables script, and only
        /// stage tables whose name matches the given table are rebuilt. Setup rows and linked
        /// servers are still written for all CRM sources.
        /// </summary>
        public void DeployCRMTable(Model.Dynamics.AX.CRMTables table)
        {
            logger.LogInfo("INFO_CRM_10", table.TableName);
            if (!DataWarehouseConnector.IsConnectionOpen())
                DataWarehouseConnector.OpenConnection(true);

            InitCRMFramework(true);
            InsertCRMFramework();
            CreateCRMStageTable(table);
            CRMInitLinkedServer();

            if (DataWarehouseConnector.IsConnectionOpen())
                DataWarehouseConnector.CloseConnection();
            logger.LogInfo("INFO_CRM_11", true);
        }

        /// <summary>
        /// Creates one linked server per CRM source. Its SQL endpoint serves as both provider name
        /// and data source, and the SQL Server Agent service account is read as in
        /// InitDBLinkedServer. Results are not checked; any exception becomes ERROR_112.
        /// </summary>
        private void CRMInitLinkedServer()
        {
            try
            {
                String getServiceAccountSql = @"SELECT DSS.service_account
FROM sys.dm_server_services AS DSS
WHERE servicename like 'SQL Server Agent%'";

                string serviceAccount = string.Empty;
                try
                {
                    serviceAccount = (string)DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(getServiceAccountSql);
                }
                catch { }

                foreach (Model.Dynamics.AX.CRMDataSource crmDataSource in Instance.CRMDataSources)
                {
                    this.DataWarehouseConnector.CreateLinkedServerToSynapse(rowset_provider_name: crmDataSource.SynapseSQLEndpoint,
                                                                            datasource: crmDataSource.SynapseSQLEndpoint,
                                                                            authenticationUser: crmDataSource.SynapseAdminUsername,
                                                                            authenticationPassword: crmDataSource.SynapseAdminPassword,
                                                                            sqlServerUser: Instance.WarehouseDataSource.Credentials.UserName,
                                                                            sqlServerServiceAccountName: serviceAccount,
                                                                            isSynapseANDSql: crmDataSource.SynapseIsAADAuth);
                }
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_112", e.Message4BI(), e, "DeployStageWorker.CRMInitLinkedServer");
            }
        }
        /// <summary>
        /// For each selected table of each CRM source, drops [crm].&lt;table&gt; and creates it
        /// again with its selected fields as columns. Fields Id uniqueidentifier marked not null
        /// and Name nvarchar(100) give [Id] uniqueidentifier NOT NULL,[Name] nvarchar(100), once
        /// RemoveLastCharacter has cut the trailing comma. The create result is not checked; an
        /// exception becomes ERROR_112.
        /// </summary>
        private void CreateCRMStageTables()
        {
            foreach (Model.Dynamics.AX.CRMDataSource crmDataSource in Instance.CRMDataSources)
            {
                foreach (Model.Dynamics.AX.CRMTables crmTable in crmDataSource.Tables.Where(x => x.IsSelected))
                {
                    try
                    {
                        string fieldsTemp = string.Empty;
                        foreach (Model.Dynamics.AX.CRMFields field in crmTable.Fields.Where(x => x.IsSelected))
                        {
                            if (field.IsNotNull) fieldsTemp = fieldsTemp + "[" + field.FieldName + "] " + field.FieldTypeWhole + " NOT NULL,";
                            else fieldsTemp = fieldsTemp + "[" + field.FieldName + "] " + field.FieldTypeWhole + ",";
                        }

                        fieldsTemp = fieldsTemp.RemoveLastCharacter();

                        string createTable =
                            $@"
                            EXEC dbo.DropObject '[crm].[{crmTable.TableName}]', 'T'
                            CREATE TABLE [crm].[{crmTable.TableName}]
                            (
                            {fieldsTemp}
                            )";
                        bool createResult = DataWarehouseConnector.ExecuteQuery(createTable);
                    }
                    catch (Exception e)
                    {
                        throw new BI4Exception("ERROR_112", e.Message4BI(), e, "DeployStageWorker.CreateCRMStageTables");
                    }
                }
            }
        }

        /// <summary>
        /// Same as CreateCRMStageTables, restricted to selected tables, in any CRM source, whose
        /// name equals the given table's name.
        /// </summary>
        private void CreateCRMStageTable(Model.Dynamics.AX.CRMTables selectedTable)
        {
            foreach (Model.Dynamics.AX.CRMDataSource crmDataSource in Instance.CRMDataSources)
            {
                foreach (Model.Dynamics.AX.CRMTables crmTable in crmDataSource.Tables.Where(x => x.IsSelected && x.TableName == selectedTable.TableName))
                {
                    try
                    {
                        string fieldsTemp = string.Empty;
                        foreach (Model.Dynamics.AX.CRMFields field in crmTable.Fields.Where(x => x.IsSelected))
                        {
                            if (field.IsNotNull) fieldsTemp = fieldsTemp + "[" + field.FieldName + "] " + field.FieldTypeWhole + " NOT NULL,";
                            else fieldsTemp = fieldsTemp + "[" + field.FieldName + "] " + field.FieldTypeWhole + ",";
                        }

                        fieldsTemp = fieldsTemp.RemoveLastCharacter();

                        string createTable =
                            $@"
                            EXEC dbo.DropObject '[crm].[{crmTable.TableName}]', 'T'
                            CREATE TABLE [crm].[{crmTable.TableName}]
                            (
                            {fieldsTemp}
                            )";

                        bool createResult = DataWarehouseConnector.ExecuteQuery(createTable);
                    }
                    catch (Exception e)
                    {
                        throw new BI4Exception("ERROR_112", e.Message4BI(), e, "DeployStageWorker.CreateCRMStageTables");
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the setup rows parent first: sources, then tables, then columns, then table
        /// field lists. Each inner method wraps its own failures as ERROR_112, and this method
        /// wraps them once more.
        /// </summary>
        private void InsertCRMFramework()
        {
            try
            {
                InsertCRMDataSource();
                InsertCRMDataSourceTable();
                InsertCRMDataSourceColumn();
                InsertCRMSynapseTableData();
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_112", ex.Message4BI(), ex, "DeployStageWorker.InsertCRMFramework");
            }
        }

        /// <summary>
        /// One setup.CRMDataSource row per CRM source; CRM_ID goes in unquoted and the three text
        /// values are escaped.
        /// </summary>
        private void InsertCRMDataSource()
        {
            try
            {
                foreach (Model.Dynamics.AX.CRMDataSource crmDataSource in Instance.CRMDataSources)
                {
                    string insertDataSource =
                    $@"
                    INSERT INTO setup.CRMDataSource([DataSourceID],[AzureAccountName],[AzureContainerName],[SynapseSQLEndpoint])
                    VALUES({crmDataSource.CRM_ID},'{EscapeSqlLiteral(crmDataSource.AzureStorageAccount)}','{EscapeSqlLiteral(crmDataSource.AzureContainerName)}','{EscapeSqlLiteral(crmDataSource.SynapseSQLEndpoint)}')
                    ";
                    DataWarehouseConnector.ExecuteQuery(insertDataSource);
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_112", ex.Message4BI(), ex, "DeployStageWorker.InsertCRMDataSource");
            }
        }

        /// <summary>
        /// One setup.CRMDataSourceTable row per selected table, keyed by its DataSourceTableID,
        /// with the source's CRM_ID as parent.
        /// </summary>
        private void InsertCRMDataSourceTable()
        {
            foreach (Model.Dynamics.AX.CRMDataSource crmDataSource in Instance.CRMDataSources)
            {
                foreach (Model.Dynamics.AX.CRMTables crmTable in crmDataSource.Tables.Where(x => x.IsSelected))
                {
                    try
                    {
                        string insertTable =
                        $@"
                        INSERT INTO setup.CRMDataSourceTable([CRMDataSourceTableID],[CRMDataSourceID],[TableName],[Location])
                        VALUES({crmTable.DataSourceTableID},{crmDataSource.CRM_ID},'{EscapeSqlLiteral(crmTable.TableName)}','{EscapeSqlLiteral(crmTable.Location)}')
                        ";
                        DataWarehouseConnector.ExecuteQuery(insertTable);
                    }
                    catch (Exception ex)
                    {
                        throw new BI4Exception("ERROR_112", ex.Message4BI(), ex, "DeployStageWorker.InsertCRMDataSourceTable");
                    }
                }
            }
        }

        /// <summary>
        /// One setup.CRMDataSourceColumn row per selected field of each selected table. NotNull is
        /// written from bool.ToString, as 'True' or 'False'.
        /// </summary>
        private void InsertCRMDataSourceColumn()
        {
            try
            {
                foreach (Model.Dynamics.AX.CRMDataSource crmDataSource in Instance.CRMDataSources)
                {
                    foreach (Model.Dynamics.AX.CRMTables crmTable in crmDataSource.Tables.Where(x => x.IsSelected))
                    {
                        foreach (Model.Dynamics.AX.CRMFields crmField in crmTable.Fields.Where(x => x.IsSelected))
                        {
                            string insertField =
                            $@"
                            INSERT INTO setup.CRMDataSourceColumn([CRMDataSourceColumnID],[CRMDataSourceTableID],[ColumnName],[ColumnType],[ColumnTypeOriginal],[NotNull])
                            VALUES({crmField.DataSourceFieldID},{crmTable.DataSourceTableID},'{EscapeSqlLiteral(crmField.FieldName)}','{EscapeSqlLiteral(crmField.FieldTypeWhole)}','{EscapeSqlLiteral(crmField.FieldType)}','{crmField.IsNotNull}')
                            ";
                            DataWarehouseConnector.ExecuteQuery(insertField);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_112", ex.Message4BI(), ex, "DeployStageWorker.InsertCRMDataSourceColumn");
            }
        }

        /// <summary>
        /// Unlike the other inserts, this covers every table of each source, selected or not, and
        /// stores the table's SQLFields text.
        /// </summary>
        private void InsertCRMSynapseTableData()
        {
            try
            {
                foreach (Model.Dynamics.AX.CRMDataSource crmDataSource in Instance.CRMDataSources)
                {
                    foreach (Model.Dynamics.AX.CRMTables crmTable in crmDataSource.Tables)
                    {
                        string insertData =
                        $@"
                        INSERT INTO setup.CRMSynapseTableData([CRMDataSourceTableID],[CRMDataSourceID],[TableName],[AllFields])
                        VALUES({crmTable.DataSourceTableID},{crmDataSource.CRM_ID},'{EscapeSqlLiteral(crmTable.TableName)}','{EscapeSqlLiteral(crmTable.SQLFields)}')
                        ";
                        DataWarehouseConnector.ExecuteQuery(insertData);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_112", ex.Message4BI(), ex, "DeployStageWorker.InsertCRMSynapseTableData");
            }
        }

        /// <summary>
        /// Runs the CRM setup scripts in order: the setup tables, the crm schema, the delete-tables
        /// script unless a single table is being deployed, the CreateCRMSynapseTableData script,
        /// and the load-stage procedure. Only the procedure goes through ExecuteSqlScripts; the
        /// rest run through ExecuteQuery. Any exception becomes ERROR_112.
        /// </summary>
        private void InitCRMFramework(bool isSingleTable)
        {
            try
            {
                string createDataSource = AXSqlScripts.CreateCRMDataSource();
                DataWarehouseConnector.ExecuteQuery(createDataSource);

                string createDataSourceTable = AXSqlScripts.CreateCRMDataSourceTable();
                DataWarehouseConnector.ExecuteQuery(createDataSourceTable);

                string createDataSourceColumn = AXSqlScripts.CreateCRMDataSourceColumn();
                DataWarehouseConnector.ExecuteQuery(createDataSourceColumn);

                string createSchema = AXSqlScripts.CreateCRMSchema();
                DataWarehouseConnector.ExecuteQuery(createSchema);

                if (!isSingleTable)
                {
                    string deleteTables = AXSqlScripts.DeleteCRMTables();
                    DataWarehouseConnector.ExecuteQuery(deleteTables);
                }

                string createSynData = AXSqlScripts.CreateCRMSynapseTableData();
                DataWarehouseConnector.ExecuteQuery(createSynData);

                string createCrmLoadStageP = AXSqlScripts.CreateCRMLoadStageP();
                DataWarehouseConnector.ExecuteSqlScripts(createCrmLoadStageP, true);
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_112", ex.Message4BI(), ex, "DeployStageWorker.InitCRMFramework");
            }
        }

        /// <summary>
        /// Returns false only when Keep is set and setup.Translation is selected to keep, compared
        /// in upper case. Execute then writes no translations into an existing database.
        /// </summary>
        private bool IsTruncatedSetupTableTranslations(RalreTo instance)
        {
            if (this.Instance.DeployConfiguration != null
                && this.Instance.DeployConfiguration.DWH != null
                && this.Instance.DeployConfiguration.DWH.Keep
                && this.Instance.DeployConfiguration.DWH.DBTables.Exists(l => l.IsSelected && l.Schema.ToUpper() == "SETUP" && l.Name.ToUpper() == "translation".ToUpper()))
            {            
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false only under Keep with no schema and no table selected; every other
        /// configuration, including a missing one, gives true.
        /// </summary>
        private bool IsFWNeedToCreate(RalreTo instance)
        {
            if (this.Instance.DeployConfiguration != null
                && this.Instance.DeployConfiguration.DWH != null
                && this.Instance.DeployConfiguration.DWH.Keep
                && this.Instance.DeployConfiguration.DWH.DBSchemas.All(l => l.IsSelected == false)
                && this.Instance.DeployConfiguration.DWH.DBTables.All(l => l.IsSelected == false))
            {
                return false;
            }
            return true;
        }

        public object usrsCom { get; set; }
        /// <summary>
        /// Redeploys a datamart's staging tables. Metadata names the datamart's tables in the last
        /// deployed schema, or in the staging schema when nothing has been deployed yet. With no
        /// metadata rows, a dialog asks for metadata, the staging schema is recorded as deployed,
        /// and nothing else happens. Otherwise each existing listed table is dropped and the
        /// staging schema is created if missing. Each script then runs, with s[0] logged and s[1]
        /// executed, and the staging schema is recorded as deployed.
        /// </summary>
        public void DeployPbiDatamartSource(PbiDatamartDataSource pbiDatamartDataSource, IEnumerable<string[]> scripts)
        {
            using (DataWarehouseConnector)
            {                
                if (!DataWarehouseConnector.OpenConnection(true))
                    return;
                logger.LogInfo("INFO_W_1_3", true);
                List<string> tableList = new List<string>();

                string schema = !string.IsNullOrEmpty(pbiDatamartDataSource.DeployedSchema) ? pbiDatamartDataSource.DeployedSchema : pbiDatamartDataSource.StagingSchemaName;
                using (SqlCommand c = DataWarehouseConnector.GetCommand($"SELECT DISTINCT [Schema] AS TableSchema, [TableName] AS TableName FROM [metadata].[PowerBIDatamartTables] WHERE [Schema] = '{EscapeSqlLiteral(schema)}' AND DatamartID = {pbiDatamartDataSource.DatamartId} "))
                using (SqlDataReader reader = c.ExecuteReader())
                {
                    if (!reader.HasRows)
                    {
                        System.Windows.MessageBox.Show("Please get metadata for datasource: " + pbiDatamartDataSource.FriendlyName, "Information");
                        pbiDatamartDataSource.DeployedSchema = pbiDatamartDataSource.StagingSchemaName;
                        return;
                    }                    
                }

                // The join keeps only metadata tables that actually exist in the schema, so DROP
                // TABLE IF EXISTS runs only for those.
                using (SqlCommand c = DataWarehouseConnector.GetCommand($"SELECT DISTINCT TABLE_SCHEMA AS TableSchema, TABLE_NAME AS TableName FROM INFORMATION_SCHEMA.TABLES A INNER JOIN [metadata].[PowerBIDatamartTables] B ON B.[Schema]=A.TABLE_SCHEMA AND B.TableName=A.TABLE_NAME WHERE A.TABLE_SCHEMA = '{EscapeSqlLiteral(schema)}' AND B.DatamartID = {pbiDatamartDataSource.DatamartId} "))
                using (SqlDataReader reader = c.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string dbSchema = reader.Data("TableSchema");
                        string tableName = reader.Data("TableName");
                        tableList.Add(QuoteSqlIdentifier(dbSchema) + "." + QuoteSqlIdentifier(tableName));
                    }
                }

                logger.LogInfo("INFO_W_1_4", true);

                foreach (string tbl in tableList)
                {
                    DataWarehouseConnector.ExecuteQuery($"DROP TABLE IF EXISTS {tbl}");
                }

                DataWarehouseConnector.ExecuteQuery(CreateSchemaIfMissingSql(pbiDatamartDataSource.StagingSchemaName));
                foreach (var s in scripts)
                {
                    logger.LogInfo("INFO_W_1_5", s[0]);
                    DataWarehouseConnector.ExecuteQuery(s[1]);
                }

                pbiDatamartDataSource.DeployedSchema = pbiDatamartDataSource.StagingSchemaName;
            }
        }

        /// <summary>
        /// Like DeployPbiDatamartSource, but limited to the tables in scripts. s[2] of each script
        /// is joined into the IN list and must already be a quoted SQL literal, e.g. 'Sales',
        /// 'Customer'. The metadata query only checks that metadata exists; the drop list comes
        /// from INFORMATION_SCHEMA for the schema and those names.
        /// </summary>
        public void DeployPbiDatamartSourceTable(PbiDatamartDataSource pbiDatamartDataSource, IEnumerable<string[]> scripts)
        {
            using (DataWarehouseConnector)
            {
                if (!DataWarehouseConnector.OpenConnection(true))
                    return;
                logger.LogInfo("INFO_W_1_3", true);
                List<string> tableList = new List<string>();

                string schema = !string.IsNullOrEmpty(pbiDatamartDataSource.DeployedSchema) ? pbiDatamartDataSource.DeployedSchema : pbiDatamartDataSource.StagingSchemaName;
                string filter = string.Empty;
                using (SqlCommand c = DataWarehouseConnector.GetCommand($"SELECT DISTINCT [Schema] AS TableSchema, [TableName] AS TableName FROM [metadata].[PowerBIDatamartTables] WHERE [Schema] = '{EscapeSqlLiteral(schema)}' AND DatamartID = {pbiDatamartDataSource.DatamartId} "))
                using (SqlDataReader reader = c.ExecuteReader())
                {
                    if (!reader.HasRows)
                    {
                        System.Windows.MessageBox.Show("Please get metadata for datasource: " + pbiDatamartDataSource.FriendlyName, "Information");
                        pbiDatamartDataSource.DeployedSchema = pbiDatamartDataSource.StagingSchemaName;
                        return;
                    }                    
                    foreach (string[] s in scripts)
                    {
                        if (!string.IsNullOrEmpty(filter))
                            filter += ", ";
                        filter += s[2];
                    }
                }
                string query= "SELECT TABLE_SCHEMA AS TableSchema, TABLE_NAME AS TableName FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = '" + EscapeSqlLiteral(schema) + "' AND TABLE_NAME IN (" + filter + ")";
                using (SqlCommand c = DataWarehouseConnector.GetCommand(query))
                using (SqlDataReader reader = c.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string dbSchema = reader.Data("TableSchema");
                        string tableName = reader.Data("TableName");
                        tableList.Add(QuoteSqlIdentifier(dbSchema) + "." + QuoteSqlIdentifier(tableName));
                    }
                }

                logger.LogInfo("INFO_W_1_4", true);

                foreach (string tbl in tableList)
                {
                    DataWarehouseConnector.ExecuteQuery($"DROP TABLE IF EXISTS {tbl}");
                }
                DataWarehouseConnector.ExecuteQuery(CreateSchemaIfMissingSql(pbiDatamartDataSource.StagingSchemaName));
                foreach (var s in scripts)
                {
                    logger.LogInfo("INFO_W_1_5", s[0]);
                    DataWarehouseConnector.ExecuteQuery(s[1]);
                }


                pbiDatamartDataSource.DeployedSchema = pbiDatamartDataSource.StagingSchemaName;
            }
        }

        /// <summary>
        /// Redeploys an external source's tables. With no metadata rows for the source, a dialog
        /// asks for metadata and nothing else happens. Otherwise each existing table listed in
        /// metadata, in any schema, is dropped after its schema is ensured. Each script then runs
        /// after the schema named in s[2] is created if missing, with s[0] logged and s[1]
        /// executed.
        /// </summary>
        public void DeployExternalDataSource(ExternalDataSource externalDataSource, IEnumerable<string[]> scripts)
        {
            using (DataWarehouseConnector)
            {
                if (!DataWarehouseConnector.OpenConnection(true))
                    return;
                logger.LogInfo("INFO_W_1_3", true);
                List<string> tableList = new List<string>();

                using (SqlCommand c = DataWarehouseConnector.GetCommand($"SELECT DISTINCT [Schema] AS TableSchema,[TableName] FROM [metadata].[ExternalDataSourceTables] WHERE [ExternalDataSourceID] = {externalDataSource.ExternalDataSourceId}"))
                using (SqlDataReader reader = c.ExecuteReader())
                {
                    if (!reader.HasRows)
                    {
                        System.Windows.MessageBox.Show("Please get metadata for datasource: " + externalDataSource.ServerInstanceName + "/" + externalDataSource.DatabaseName);
                        return;
                    }
                }
                List<string> schemaList = new List<string>();
                using (SqlCommand c = DataWarehouseConnector.GetCommand($"SELECT DISTINCT TABLE_SCHEMA AS TableSchema, TABLE_NAME AS TableName FROM INFORMATION_SCHEMA.TABLES A INNER JOIN [metadata].[ExternalDataSourceTables] B ON B.[Schema]=A.TABLE_SCHEMA AND B.TableName=A.TABLE_NAME WHERE B.ExternalDataSourceID = {externalDataSource.ExternalDataSourceId} "))
                using (SqlDataReader reader = c.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string dbSchema = reader.Data("TableSchema");
                        string tableName = reader.Data("TableName");
                        tableList.Add(QuoteSqlIdentifier(dbSchema) + "." + QuoteSqlIdentifier(tableName));
                        schemaList.Add(dbSchema);
                    }
                }
                foreach (string dbSchema in schemaList)
                {
                    DataWarehouseConnector.ExecuteQuery(CreateSchemaIfMissingSql(dbSchema));
                }

                logger.LogInfo("INFO_W_1_4", true);

                foreach (string tbl in tableList)
                {
                    DataWarehouseConnector.ExecuteQuery($"DROP TABLE IF EXISTS {tbl}");
                }
                foreach (var s in scripts)
                {
                    logger.LogInfo("INFO_W_1_5", s[0]);
                    DataWarehouseConnector.ExecuteQuery(CreateSchemaIfMissingSql(s[2]));
                    DataWarehouseConnector.ExecuteQuery(s[1]);
                }

            }
        }

        /// <summary>
        /// Like DeployExternalDataSource, but limited to the tables in scripts. s[2] of each script
        /// joins the IN list as a ready quoted literal, and s[3] names the schema to create before
        /// that script runs. The lookup filters on table name alone, across all schemas.
        /// </summary>
        public void DeployExternalDataSourceTable(ExternalDataSource externalDataSource, IEnumerable<string[]> scripts)
        {
            using (DataWarehouseConnector)
            {
                if (!DataWarehouseConnector.OpenConnection(true))
                    return;
                logger.LogInfo("INFO_W_1_3", true);
                List<string> tableList = new List<string>();
                string filter = string.Empty;
                using (SqlCommand c = DataWarehouseConnector.GetCommand($"SELECT DISTINCT [Schema] AS TableSchema, [TableName] AS TableName FROM [metadata].[ExternalDataSourceTables] WHERE ExternalDataSourceID = {externalDataSource.ExternalDataSourceId} "))
                using (SqlDataReader reader = c.ExecuteReader())
                {
                    if (!reader.HasRows)
                    {
                        System.Windows.MessageBox.Show("Please get metadata for datasource: " + externalDataSource.ServerInstanceName + "/" + externalDataSource.DatabaseName, "Information");
                        return;
                    }
                    foreach (string[] s in scripts)
                    {
                        if (!string.IsNullOrEmpty(filter))
                            filter += ", ";
                        filter += s[2];
                    }
                }
                string query = "SELECT TABLE_SCHEMA AS TableSchema, TABLE_NAME AS TableName FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME IN (" + filter + ")";
                List<string> schemaList = new List<string>();
                using (SqlCommand c = DataWarehouseConnector.GetCommand(query))
                using (SqlDataReader reader = c.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string dbSchema = reader.Data("TableSchema");
                        string tableName = reader.Data("TableName");
                        tableList.Add(QuoteSqlIdentifier(dbSchema) + "." + QuoteSqlIdentifier(tableName));
                        schemaList.Add(dbSchema);
                    }
                }
                foreach (string dbSchema in schemaList)
                {
                    DataWarehouseConnector.ExecuteQuery(CreateSchemaIfMissingSql(dbSchema));
                }

                logger.LogInfo("INFO_W_1_4", true);

                foreach (string tbl in tableList)
                {
                    DataWarehouseConnector.ExecuteQuery($"DROP TABLE IF EXISTS {tbl}");
                }

                foreach (var s in scripts)
                {
                    logger.LogInfo("INFO_W_1_5", s[0]);
                    DataWarehouseConnector.ExecuteQuery(CreateSchemaIfMissingSql(s[3]));
                    DataWarehouseConnector.ExecuteQuery(s[1]);
                }
            }
        }

        /// <summary>
        /// Runs a setup script and returns its first column as the new ID, or null when the
        /// connection cannot open; the value must be an int or null.
        /// </summary>
        public int? DeploySetupExternalDataSource(string script)
        {
            using (DataWarehouseConnector)
            {
                if (!DataWarehouseConnector.OpenConnection(true))
                    return null;
                logger.LogInfo("INFO_W_1_3", true);

                int? result = (int?)DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(script);
                return result;
            }
        }

        /// <summary>
        /// Same as DeploySetupExternalDataSource, for a table-level setup script; returns null when
        /// the connection cannot open.
        /// </summary>
        public int? DeploySetupExternalDataSourceTable(string script)
        {
            using (DataWarehouseConnector)
            {
                if (!DataWarehouseConnector.OpenConnection(true))
                    return null;
                logger.LogInfo("INFO_W_1_3", true);

                int? result = (int?)DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(script);
                return result;
            }
        }

        /// <summary>
        /// Runs a column setup script batch. A failed open returns without running it, and the
        /// script's result is not reported.
        /// </summary>
        public void DeploySetupExternalDataSourceTableColumn(string script)
        {
            using (DataWarehouseConnector)
            {
                if (!DataWarehouseConnector.OpenConnection(true))
                    return;
                logger.LogInfo("INFO_W_1_3", true);

                DataWarehouseConnector.ExecuteSqlScripts(script, true);
            }
        }
    }
}
