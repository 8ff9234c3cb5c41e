/*
 * Serves the wizard's source work: reading source metadata, creating stage tables for PowerBI
 * datamart and external sources, loading stage data for CRM, datamart and external tables, and
 * exporting and importing table and column selections. Metadata calls build a fresh DSMetaData
 * reader, store it in ExecutionProcess so CancelCurrentCommand can reach it, clear a loaded flag
 * on WizardDataSources.LoadInfo, then delegate to the reader. Load calls build a ProcessStage and
 * hand it a filtered table list. Deploy calls turn the tables held in WizardDataSources.DataSource
 * into CREATE TABLE scripts for DeployStageWorker, and external sources also get setup rows.
 * Export and import work on MergedTable lists and Instance state, and the sync import fingerprints
 * files by MD5 into Instance.TACImportUpdateTimestamps, which UpdateStage restamps.
 */
using RenveRex.ADF.Model.Helpers.DB;
using RenveRex.Common;
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Model.Enums;
using RenveRex.Model.General.External;
using RenveRex.Model.General.Instance;
using RenveRex.Model.General.PBI;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Service.Customization;
using RenveRex.Service.DSMetaData;
using RenveRex.Service.Process;
using RenveRex.Tasking;
using RenveRex.Utility;
using RenveRex.Utility.ActionResultReporting;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace RenveRex.Service
{
    /// <summary>
    /// Exported through MEF as ICustomizationService; the property imports below are filled in by
    /// the container after the importing constructor has run, so they cannot be used inside the
    /// constructor.
    /// </summary>
    [Export(typeof(ICustomizationService))]
    public class CustomizationService : ServiceBase, ICustomizationService
    {
        /// <summary>
        /// Passed to every ProcessStage this class builds for loading stage data.
        /// </summary>
        [Import(typeof(RenveRex.Data.ILicenseProvider))]
        private RenveRex.Data.ILicenseProvider LicenseProvider { get; set; }

        /// <summary>
        /// Holds the loaded source tables in DataSource and the metadata-loaded flags in LoadInfo;
        /// the deploy and load methods read their table lists from here.
        /// </summary>
        [Import(typeof(Data.Wizard.IWizardDataSources))]
        private Data.Wizard.IWizardDataSources WizardDataSources { get; set; }

        /// <summary>
        /// Runs the stage CREATE TABLE lists and the setup-row scripts built by the deploy methods,
        /// and returns the new setup ids for external sources.
        /// </summary>
        [Import(typeof(Deployment.IDeployStageWorker))]
        private Deployment.IDeployStageWorker DeployStageWorker { get; set; }

        /// <summary>
        /// Connector handed to every DSMetaData, ProcessStage and UpdateStage created here;
        /// CheckMetadata also opens a warehouse connection through it.
        /// </summary>
        private RenveRex.Model.IConnector Connector { get; set; }

        /// <summary>
        /// Module repository
        /// </summary>
        private IModuleRepository ModuleRepository { get; set; }

        /// <summary>
        /// Executioner process
        /// </summary>
        public IExecutionProcess ExecutionProcess { get; set;}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Connector">Database connector</param>
        /// <param name="Logger">Logger service</param>
        /// <param name="moduleRepository">Instance of module repository</param>
        [ImportingConstructor]
        public CustomizationService(Model.IConnector Connector, ILoggerService Logger, [Import(typeof(IModuleRepository))] IModuleRepository moduleRepository, IGlobal App) : base(Logger, App) 
        {
            this.Connector = Connector;
            this.ModuleRepository = moduleRepository;
        }
        /// <summary>
        /// Runs a full metadata read. param must be null or a BI4CancellationToken; null gets a
        /// fresh token, and any other type fails the cast with InvalidCastException.
        /// </summary>
        public void DSMetaData(object param)
        {

            // Only OperationCanceledException and BI4Exception are caught here, and both are
            // rethrown; any other exception leaves the method unwrapped, unlike the metadata
            // methods below.
            try
            {
                BI4CancellationToken cancellationToken = param == null ? new BI4CancellationToken() : (BI4CancellationToken)param;
                DSMetaData.DSMetaData exec = new DSMetaData.DSMetaData(Connector, App, Logger);
                // Stored before running so CancelCurrentCommand can stop the read while Execute is
                // under way.
                ExecutionProcess = exec;
                // Checked before the flag is cleared, so a token that is already cancelled or
                // paused leaves LoadInfo as it was.
                cancellationToken.ThrowIfCancellationRequestedOrPause();
                WizardDataSources.LoadInfo.SetMetadataLoadedFalse();
                if (!exec.Execute(cancellationToken))
                    return;
            }
            catch (OperationCanceledException e)
            {
                // Cancellation is rethrown so the caller can tell a stop from a failure.
                e.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Get PowerBI Datamart DataSource Source MetaData
        /// </summary>
        /// <param name="pbiDatamartDataSource"></param>
        public void GetPbiDatamartSourceMetaData(PbiDatamartDataSource pbiDatamartDataSource, string Ids)
        {
            try
            {
                DSMetaData.DSMetaData exec = new DSMetaData.DSMetaData(Connector, App, Logger);
                ExecutionProcess = exec;
                // Clears the datamart flag, not the general one cleared by the full and
                // external-source metadata calls.
                WizardDataSources.LoadInfo.SetPbiDatamartMetadataLoadedFalse();
                exec.GetPbiDatamartMetadata(pbiDatamartDataSource, Ids);
            }
            catch (OperationCanceledException e)
            {
                e.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception e)
            {
                throw e;
            }
            catch (Exception e)
            {
                // Any other failure becomes a BI4Exception with code ERROR_W1_3, the caught
                // exception's message and its InnerException, and the method name as context; the
                // same three-catch pattern recurs in the reader methods below.
                throw new BI4Exception("ERROR_W1_3", e.Message, e.InnerException, "CustomizationService.GetPbiDatamartSourceMetaData");
            }
        }

        /// <summary>
        /// Get PowerBI Datamart DataSource Source MetaData for All PbiDatamartDataSources
        /// </summary>
        /// <param name="pbiDatamartDataSources"></param>
        public void GetPbiDatamartSourceMetaDataAll(List<PbiDatamartDataSource> pbiDatamartDataSources, string Ids)
        {
            try
            {
                DSMetaData.DSMetaData exec = new DSMetaData.DSMetaData(Connector, App, Logger);
                ExecutionProcess = exec;
                WizardDataSources.LoadInfo.SetPbiDatamartMetadataLoadedFalse();
                // The whole list and Ids go to the reader in one call; no loop over the sources is
                // done here.
                exec.GetPbiDatamartMetadataAll(pbiDatamartDataSources, Ids);
            }
            catch (OperationCanceledException e)
            {
                e.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_W1_3", e.Message, e.InnerException, "CustomizationService.GetPbiDatamartSourceMetaDataAll");
            }
        }

        /// <summary>
        /// Creates the stage tables for one datamart source: reloads its tables, keeps those of its
        /// DatamartId in its schema, turns each into a CREATE TABLE script and passes the whole
        /// list to DeployStageWorker in one call.
        /// </summary>
        public void DeployPbiDatamartSourceTables(PbiDatamartDataSource pbiDatamartDataSource)
        {
            List<string[]> stageCreateScriptList = new List<string[]>();
            WizardDataSources.ReloadPbiDatamartSourceTables(pbiDatamartDataSource);
            // The schema is MetadataSchema when it is non-empty, else StagingSchemaName; with
            // MetadataSchema empty and StagingSchemaName "stg", only tables whose SourceSchema is
            // "stg" match. A source with no matching tables sends an empty list.
            var tables = WizardDataSources.DataSource.PbiDatamartTables.Where(x => x.DatamartId == pbiDatamartDataSource.DatamartId
            && x.SourceSchema == (!string.IsNullOrEmpty(pbiDatamartDataSource.MetadataSchema)
            ? pbiDatamartDataSource.MetadataSchema : pbiDatamartDataSource.StagingSchemaName));
            foreach (var _st in tables)
            {
                // The separator goes before every column but the first and each column ends with a
                // newline, so columns A int and B bit give "[A] int\n, [B] bit\n".
                string _columns = "";
                foreach (var _tc in _st.Columns)
                {
                    if (!string.IsNullOrEmpty(_columns))
                        _columns += ", ";
                    _columns += "[" + _tc.Name + "] " + _tc.DataTypeName + Environment.NewLine;
                }
                // Each entry is {qualified name, script}; for schema stg and table T with the
                // columns above, the script is CREATE TABLE [stg].[T], then a "(" line, the column
                // lines, an empty line and ")".
                string[] iRow = { "[" + _st.SourceSchema + "].[" + _st.Name + "]",
                "CREATE TABLE [" + _st.SourceSchema + "].[" + _st.Name + "]" + Environment.NewLine + "(" + Environment.NewLine + _columns + Environment.NewLine + ")" };
                stageCreateScriptList.Add(iRow);
            }
            DeployStageWorker.DeployPbiDatamartSource(pbiDatamartDataSource, stageCreateScriptList);
        }
        /// <summary>
        /// Same script building for one table, but the list is not reloaded first and the filter
        /// matches schema and table name without the DatamartId check.
        /// </summary>
        public void DeployPbiDatamartSourceTable(PbiDatamartDataSource pbiDatamartDataSource, PbiDatamartTable pbiDatamartTable)
        {
            List<string[]> stageCreateScriptList = new List<string[]>();
            var tables = WizardDataSources.DataSource.PbiDatamartTables.Where(x => x.SourceSchema == (!string.IsNullOrEmpty(pbiDatamartDataSource.MetadataSchema)
            ? pbiDatamartDataSource.MetadataSchema : pbiDatamartDataSource.StagingSchemaName) && x.Name == pbiDatamartTable.TableName);

            foreach (var _st in tables)
            {
                string _columns = "";
                foreach (var _tc in _st.Columns)
                {
                    if (!string.IsNullOrEmpty(_columns))
                        _columns += ", ";
                    _columns += "[" + _tc.Name + "] " + _tc.DataTypeName + Environment.NewLine;
                }
                // Each entry carries a third element, the table name in single quotes, e.g. 'T',
                // alongside the qualified name and script.
                string[] iRow = { "[" + _st.SourceSchema + "].[" + _st.Name + "]",
                "CREATE TABLE [" + _st.SourceSchema + "].[" + _st.Name + "]" + Environment.NewLine + "(" + Environment.NewLine + _columns + Environment.NewLine + ")"
                , "'" + _st.Name + "'"};
                stageCreateScriptList.Add(iRow);
            }
            DeployStageWorker.DeployPbiDatamartSourceTable(pbiDatamartDataSource, stageCreateScriptList);
        }

        public IActionResult ProcessPbiDatamartSourceTable(PbiDatamartDataSource pbiDatamartDataSource, List<string> tableNames)
        {
            ProcessStage psExec = new ProcessStage(Connector, App, Logger, LicenseProvider);
            // Tables are reloaded first so that the list passed on reflects the current source.
            // Only the named tables of this source are passed on; the result carries whether the
            // tables were copied.
            WizardDataSources.ReloadPbiDatamartSourceTables(pbiDatamartDataSource);
            // List.Contains compares exactly, so names must match x.Name case and all; names with
            // no matching table simply select nothing.
            var tables = WizardDataSources.DataSource.PbiDatamartTables.Where(x => x.DatamartId == pbiDatamartDataSource.DatamartId && x.SourceSchema == (!string.IsNullOrEmpty(pbiDatamartDataSource.MetadataSchema)
            ? pbiDatamartDataSource.MetadataSchema : pbiDatamartDataSource.StagingSchemaName) && tableNames.Contains(x.Name));
            // The filtered query is deferred and is enumerated inside
            // ExecProcessPbiDatamartSourceTables; that call's result is wrapped in an
            // ActionResult.
            return new ActionResult(psExec.ExecProcessPbiDatamartSourceTables(pbiDatamartDataSource, tables));
        }

        /// <summary>
        /// Loads every selected table of every CRM source into stage by building one EXEC statement
        /// per table and source and running them all through ProcessStage.ExecProcessCRM.
        /// </summary>
        public void ProcessCRM()
        {
            Logger.LogInfo("INFO_CLOUD_1", true);

            DbScripts.WakeUpSynapseCallStoredProcedure(Instance, Connector, Logger);

            // Keyed by the SQL text and valued by table name; Dictionary.Add throws
            // ArgumentException if the same statement is produced twice, e.g. two selected entries
            // with one table name in one source.
            Dictionary<string, string> stageLoadC = new Dictionary<string, string>();
            foreach (CRMDataSource ds in Instance.CRMDataSources)
            {
                foreach (CRMTables t in ds.Tables.Where(x => x.IsSelected == true))
                {
                    // Single quotes in the name are doubled for the SQL literal: table O'Rder in a
                    // source with CRM_ID 3 gives EXEC [setup].[CRMLoadStage] 'O''Rder',3. CRM_ID
                    // is inserted unquoted.
                    string sql = string.Format("EXEC [setup].[CRMLoadStage] '{0}',{1}", t.TableName?.Replace("'", "''"), ds.CRM_ID);
                    stageLoadC.Add(sql, t.TableName);
                }
            }

            Logger.LogInfo("INFO_CRM_7", true);

            ProcessStage processStage = new ProcessStage(Connector, App, Logger, LicenseProvider);
            processStage.ExecProcessCRM(stageLoadC);
        }

        /// <summary>
        /// Loads one table by issuing a statement for it against each CRM source in the instance,
        /// whether or not that source lists the table; two sources with CRM_ID 1 and 2 give two
        /// statements.
        /// </summary>
        public void ProcessCRMTable(CRMTables table)
        {
            Dictionary<string, string> stageLoadC = new Dictionary<string, string>();
            foreach (CRMDataSource ds in Instance.CRMDataSources)
            {
                string sql = string.Format("EXEC [setup].[CRMLoadStage] '{0}',{1}", table.TableName?.Replace("'", "''"), ds.CRM_ID);
                stageLoadC.Add(sql, table.TableName);
            }

            Logger.LogInfo("INFO_CRM_7", true);

            ProcessStage processStage = new ProcessStage(Connector, App, Logger, LicenseProvider);
            processStage.ExecProcessCRM(stageLoadC);
        }

        /// <summary>
        /// Loads all tables of a datamart source: reloads the list, keeps those in its schema
        /// (MetadataSchema, else StagingSchemaName) with its DatamartId, and passes them to
        /// ProcessStage.
        /// </summary>
        public void ProcessPbiDatamartSourceTable(PbiDatamartDataSource pbiDatamartDataSource)
        {
            Logger.LogInfo("INFO_W_1_1", pbiDatamartDataSource.FriendlyName);
            WizardDataSources.ReloadPbiDatamartSourceTables(pbiDatamartDataSource);
            var stageTablesQF = WizardDataSources.DataSource.PbiDatamartTables.Where(x => x.SourceSchema == (!string.IsNullOrEmpty(pbiDatamartDataSource.MetadataSchema)
            ? pbiDatamartDataSource.MetadataSchema : pbiDatamartDataSource.StagingSchemaName) && x.DatamartId == pbiDatamartDataSource.DatamartId);
            Logger.LogInfo("INFO_W_1_7", pbiDatamartDataSource.FriendlyName);

            ProcessStage psExec = new ProcessStage(Connector, App, Logger, LicenseProvider);
            psExec.ExecProcessPbiDatamartSourceTables(pbiDatamartDataSource, stageTablesQF);
        }
        /// <summary>
        /// Loads one table after a reload; the list is matched by schema and table name, without
        /// the DatamartId check of the method above.
        /// </summary>
        public void ProcessPbiDatamartSourceSelectedTable(PbiDatamartDataSource pbiDatamartDataSource, PbiDatamartTable pbiDatamartTable)
        {
            Logger.LogInfo("INFO_W_1_1", pbiDatamartDataSource.FriendlyName);
            WizardDataSources.ReloadPbiDatamartSourceTables(pbiDatamartDataSource);
            var stageTablesQF = WizardDataSources.DataSource.PbiDatamartTables.Where(x => x.SourceSchema == (!string.IsNullOrEmpty(pbiDatamartDataSource.MetadataSchema)
            ? pbiDatamartDataSource.MetadataSchema : pbiDatamartDataSource.StagingSchemaName) && x.Name == pbiDatamartTable.TableName);
            Logger.LogInfo("INFO_W_1_7", pbiDatamartDataSource.FriendlyName);

            ProcessStage psExec = new ProcessStage(Connector, App, Logger, LicenseProvider);
            psExec.ExecProcessPbiDatamartSourceTables(pbiDatamartDataSource, stageTablesQF);
        }

        /// <summary>
        /// Reads the table list of one datamart source through a new reader kept in
        /// ExecutionProcess for cancellation; on failure the error is rethrown or wrapped, so the
        /// empty list made first is returned only when the read succeeds and yields it.
        /// </summary>
        public List<PbiDatamartTable> BindPbiDatamartSourceTables(PbiDatamartDataSource pbiDatamartDataSource)
        {
            List<PbiDatamartTable> tables = new List<PbiDatamartTable>();
            try
            {
                DSMetaData.DSMetaData exec = new DSMetaData.DSMetaData(Connector, App, Logger);
                ExecutionProcess = exec;
                WizardDataSources.LoadInfo.SetPbiDatamartMetadataLoadedFalse();
                tables = exec.GetPbiDatamartTables(pbiDatamartDataSource);
            }
            catch (OperationCanceledException e)
            {
                e.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_W1_3", e.Message, e.InnerException, "CustomizationService.BindPbiDatamartSourceTables");
            }
            return tables;
        }

        /// <summary>
        /// Column list of one datamart table, read the same way as the table list above.
        /// </summary>
        public List<PbiDatamartColumn> BindPbiDatamartSourceColumns(PbiDatamartDataSource pbiDatamartDataSource, PbiDatamartTable pbiDatamartTable)
        {
            List<PbiDatamartColumn> columns = new List<PbiDatamartColumn>();
            try
            {
                DSMetaData.DSMetaData exec = new DSMetaData.DSMetaData(Connector, App, Logger);
                ExecutionProcess = exec;
                WizardDataSources.LoadInfo.SetPbiDatamartMetadataLoadedFalse();
                columns = exec.GetPbiDatamartColumns(pbiDatamartDataSource, pbiDatamartTable);
            }
            catch (OperationCanceledException e)
            {
                e.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_W1_3", e.Message, e.InnerException, "CustomizationService.BindPbiDatamartSourceTables");
            }
            return columns;
        }

        /// <summary>
        /// Returns the DataTable from the reader's preview call for the given table and chosen
        /// columns; the empty DataTable made first is replaced by that result.
        /// </summary>
        public System.Data.DataTable BindPbiDatamartSourceColumnsWithPreview(PbiDatamartDataSource pbiDatamartDataSource, PbiDatamartTable pbiDatamartTable, List<PbiDatamartColumn> pbiDatamartColumns)
        {
            System.Data.DataTable dtRules = new System.Data.DataTable();
            try
            {
                DSMetaData.DSMetaData exec = new DSMetaData.DSMetaData(Connector, App, Logger);
                ExecutionProcess = exec;
                WizardDataSources.LoadInfo.SetPbiDatamartMetadataLoadedFalse();
                dtRules = exec.GetPbiDatamartColumnsWithPreview(pbiDatamartDataSource, pbiDatamartTable, pbiDatamartColumns);
            }
            catch (OperationCanceledException e)
            {
                e.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_W1_3", e.Message, e.InnerException, "CustomizationService.BindPbiDatamartSourceColumnsWithPreview");
            }
            return dtRules;
        }

        /// <summary>
        /// External-source reader calls clear the general metadata flag with
        /// SetMetadataLoadedFalse, while the datamart calls clear the datamart flag.
        /// </summary>
        public List<ExternalDataSourceTable> BindExternalDataSourceTables(ExternalDataSource externalDataSource)
        {
            List<ExternalDataSourceTable> tables = new List<ExternalDataSourceTable>();
            try
            {
                DSMetaData.DSMetaData exec = new DSMetaData.DSMetaData(Connector, App, Logger);
                ExecutionProcess = exec;
                WizardDataSources.LoadInfo.SetMetadataLoadedFalse();
                tables = exec.GetExternalDataSourceTables(externalDataSource);
            }
            catch (OperationCanceledException e)
            {
                e.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_W1_3", e.Message, e.InnerException, "CustomizationService.BindExternalDataSourceTables");
            }
            return tables;
        }
        public List<ExternalDataSourceColumn> BindExternalDataSourceColumns(ExternalDataSource externalDataSource, ExternalDataSourceTable externalDataSourceTable)
        {
            List<ExternalDataSourceColumn> columns = new List<ExternalDataSourceColumn>();
            try
            {
                DSMetaData.DSMetaData exec = new DSMetaData.DSMetaData(Connector, App, Logger);
                ExecutionProcess = exec;
                WizardDataSources.LoadInfo.SetMetadataLoadedFalse();
                columns = exec.GetExternalDataSourceColumns(externalDataSource, externalDataSourceTable);
            }
            catch (OperationCanceledException e)
            {
                e.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_W1_3", e.Message, e.InnerException, "CustomizationService.BindExternalDataSourceColumns");
            }
            return columns;
        }

        /// <summary>
        /// This reader call neither stores the reader in ExecutionProcess nor clears a loaded flag,
        /// and an OperationCanceledException here falls into the general catch and is wrapped as
        /// BI4Exception.
        /// </summary>
        public System.Data.DataTable BindExternalDataSourceColumnsWithPreview(ExternalDataSource externalDataSource, ExternalDataSourceTable externalDataSourceTable, List<ExternalDataSourceColumn> externalDataSourceColumns)
        {
            try
            {
                return new DSMetaData.DSMetaData(Connector, App, Logger).GetExternalDataSourceColumnsWithPreview(externalDataSource, externalDataSourceTable, externalDataSourceColumns);
            }
            catch (BI4Exception e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_W1_3", e.Message, e.InnerException, "CustomizationService.BindExternalDataSourceColumnsWithPreview");
            }
        }

        /// <summary>
        /// Reads the metadata of one external source for the given Ids through a new reader kept in
        /// ExecutionProcess.
        /// </summary>
        public void GetExternalDataSourceMetaData(ExternalDataSource externalDataSource, string Ids)
        {
            try
            {
                DSMetaData.DSMetaData exec = new DSMetaData.DSMetaData(Connector, App, Logger);
                ExecutionProcess = exec;
                WizardDataSources.LoadInfo.SetMetadataLoadedFalse();
                exec.GetExternalDataSourceMetadata(externalDataSource, Ids);
            }
            catch (OperationCanceledException e)
            {
                e.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_W1_3", e.Message, e.InnerException, "CustomizationService.GetExternalDataSourceMetaData");
            }
        }

        /// <summary>
        /// Reads the metadata of all given external sources in one reader call.
        /// </summary>
        public void GetExternalDataSourceMetaDataAll(List<ExternalDataSource> externalDataSources, string Ids)
        {
            try
            {
                DSMetaData.DSMetaData exec = new DSMetaData.DSMetaData(Connector, App, Logger);
                ExecutionProcess = exec;
                WizardDataSources.LoadInfo.SetMetadataLoadedFalse();
                exec.GetExternalDataSourceMetadataAll(externalDataSources, Ids);
            }
            catch (OperationCanceledException e)
            {
                e.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_W1_3", e.Message, e.InnerException, "CustomizationService.GetPbiDatamartSourceMetaDataAll");
            }
        }

        /// <summary>
        /// Creates stage tables for an external source, then registers the source, its tables and
        /// their columns as setup rows in the warehouse; the setup steps start only after the
        /// CREATE TABLE list has been deployed.
        /// </summary>
        public void DeployExternalDataSourceTables(ExternalDataSource externalDataSource)
        {
            List<string[]> stageCreateScriptList = new List<string[]>();
            WizardDataSources.ReloadExternalDataSourceTables(externalDataSource);
            // Filters by ExternalDataSourceId only, so tables of every schema of the source are
            // included. The query is deferred and is enumerated again by the setup loop below,
            // against the list as it stands then.
            var tables = WizardDataSources.DataSource.ExternalDataSourceTables.Where(x => x.ExternalDataSourceId == externalDataSource.ExternalDataSourceId);
            foreach (var _st in tables)
            {
                string _columns = "";
                foreach (var _tc in _st.Columns)
                {
                    if (!string.IsNullOrEmpty(_columns))
                        _columns += ", ";
                    _columns += "[" + _tc.Name + "] " + _tc.DataTypeName + Environment.NewLine;
                }
                // Entries are {qualified name, script, schema}, the schema becoming "" when
                // SourceSchema is null.
                string[] iRow = { "[" + _st.SourceSchema + "].[" + _st.Name + "]",
                "CREATE TABLE [" + _st.SourceSchema + "].[" + _st.Name + "]" + Environment.NewLine + "(" + Environment.NewLine + _columns + Environment.NewLine + ")", _st.SourceSchema ?? "" };
                stageCreateScriptList.Add(iRow);
            }
            DeployStageWorker.DeployExternalDataSource(externalDataSource, stageCreateScriptList);
            // The setup script takes the warehouse database name, the source's server and
            // database, and the literal "7.0".
            string scriptSetUp = DatabaseSqlScripts.InsertSetupDataSource(Instance.WarehouseDataSource.DatabaseName, externalDataSource.ServerInstanceName, externalDataSource.DatabaseName, "7.0");
            int? DataSourceID = DeployStageWorker.DeploySetupExternalDataSource(scriptSetUp);
            int? iTableID = 0;
            foreach (var _st in tables)
            {
                // Only a positive data source id leads on to table and column rows; null or zero
                // skips them all.
                if (DataSourceID.HasValue && DataSourceID > 0)
                {
                    // Each table is registered under the data source id with its name, schema and
                    // the literal values shown; a positive returned table id is needed before its
                    // columns are written.
                    string scriptSetUpTable = DatabaseSqlScripts.InsertDataSourceTable(Instance.WarehouseDataSource.DatabaseName, string.Empty, DataSourceID.ToString(), _st.Name, _st.SourceSchema, _st.Name, "3", "1", "0", "1", "0", string.Empty, "0", "7.0");
                    iTableID = DeployStageWorker.DeploySetupExternalDataSourceTable(scriptSetUpTable);
                    if (iTableID.HasValue && iTableID > 0)
                    {
                        string scriptSetUpTableColumn = string.Empty;
                        foreach (var _tc in _st.Columns)
                        {
                            // All column inserts of a table are joined into one script, each
                            // followed by a GO line, so two columns give
                            // insert1\nGO\ninsert2\nGO\n, sent to the worker in a single call.
                            scriptSetUpTableColumn += DatabaseSqlScripts.InsertDataSourceColumn(Instance.WarehouseDataSource.DatabaseName, iTableID.ToString(), _tc.ID.ToString(), _tc.Name, _tc.Name, _tc.DataTypeName, "0", "1", "", "", "") + "\nGO\n";
                        }
                        DeployStageWorker.DeploySetupExternalDataSourceTableColumn(scriptSetUpTableColumn);
                    }
                }
            }
        }
        /// <summary>
        /// Single-table version: uses the list already loaded, without reloading, and narrows it by
        /// source id, derived schema and table name before building scripts and setup rows as
        /// above.
        /// </summary>
        public void DeployExternalDataSourceTable(ExternalDataSource externalDataSource, ExternalDataSourceTable externalDataSourceTable)
        {
            List<string[]> stageCreateScriptList = new List<string[]>();
            // With SchemaMode the stage schema is the source's Schema; otherwise it is Schema, an
            // underscore and the table's own schema, so Schema "ext" and table schema "dbo" give
            // "ext_dbo".
            var tables = WizardDataSources.DataSource.ExternalDataSourceTables.Where(x => x.ExternalDataSourceId == externalDataSource.ExternalDataSourceId
             && x.SourceSchema == (externalDataSource.SchemaMode ? externalDataSource.Schema
             : externalDataSource.Schema + "_" + externalDataSourceTable.Schema) && x.Name == externalDataSourceTable.TableName);
            foreach (var _st in tables)
            {
                string _columns = "";
                foreach (var _tc in _st.Columns)
                {
                    if (!string.IsNullOrEmpty(_columns))
                        _columns += ", ";
                    _columns += "[" + _tc.Name + "] " + _tc.DataTypeName + Environment.NewLine;
                }
                // Entries here have four elements: qualified name, script, quoted table name and
                // schema.
                string[] iRow = { "[" + _st.SourceSchema + "].[" + _st.Name + "]",
                "CREATE TABLE [" + _st.SourceSchema + "].[" + _st.Name + "]" + Environment.NewLine + "(" + Environment.NewLine + _columns + Environment.NewLine + ")"
                , "'" + _st.Name + "'", _st.SourceSchema ?? "" };
                stageCreateScriptList.Add(iRow);
            }
            DeployStageWorker.DeployExternalDataSourceTable(externalDataSource, stageCreateScriptList);
            // A setup row for the source is requested on every call, as in the all-tables deploy,
            // and its returned id gates the table and column rows.
            string scriptSetUp = DatabaseSqlScripts.InsertSetupDataSource(Instance.WarehouseDataSource.DatabaseName, externalDataSource.ServerInstanceName, externalDataSource.DatabaseName, "7.0");
            int? DataSourceID = DeployStageWorker.DeploySetupExternalDataSource(scriptSetUp);
            int? iTableID = 0;
            foreach (var _st in tables)
            {
                if (DataSourceID.HasValue && DataSourceID > 0)
                {
                    string scriptSetUpTable = DatabaseSqlScripts.InsertDataSourceTable(Instance.WarehouseDataSource.DatabaseName, string.Empty, DataSourceID.ToString(), _st.Name, _st.SourceSchema, _st.Name, "3", "1", "0", "1", "0", string.Empty, "0", "7.0");
                    iTableID = DeployStageWorker.DeploySetupExternalDataSourceTable(scriptSetUpTable);
                    if (iTableID.HasValue && iTableID > 0)
                    {
                        string scriptSetUpTableColumn = string.Empty;
                        foreach (var _tc in _st.Columns)
                        {
                            scriptSetUpTableColumn += DatabaseSqlScripts.InsertDataSourceColumn(Instance.WarehouseDataSource.DatabaseName, iTableID.ToString(), _tc.ID.ToString(), _tc.Name, _tc.Name, _tc.DataTypeName, "0", "1", "", "", "") + "\nGO\n";
                        }
                        DeployStageWorker.DeploySetupExternalDataSourceTableColumn(scriptSetUpTableColumn);
                    }
                }
            }
        }

        /// <summary>
        /// Loads all tables of an external source after a reload, selected by source id alone,
        /// through ProcessStage; the log lines name the source by its server instance.
        /// </summary>
        public void ProcessExternalDataSourceTable(ExternalDataSource externalDataSource)
        {
            Logger.LogInfo("INFO_W_1_1", externalDataSource.ServerInstanceName);
            WizardDataSources.ReloadExternalDataSourceTables(externalDataSource);
            var stageTablesQF = WizardDataSources.DataSource.ExternalDataSourceTables.Where(x => x.ExternalDataSourceId == externalDataSource.ExternalDataSourceId);
            Logger.LogInfo("INFO_W_1_7", externalDataSource.ServerInstanceName);

            ProcessStage psExec = new ProcessStage(Connector, App, Logger, LicenseProvider);
            psExec.ExecProcessExternalDataSourceTables(externalDataSource, stageTablesQF);
        }

        /// <summary>
        /// Loads one external table after a reload, matched by source id, the derived schema used
        /// in DeployExternalDataSourceTable, and table name.
        /// </summary>
        public void ProcessExternalDataSourceSelectedTable(ExternalDataSource externalDataSource, ExternalDataSourceTable externalDataSourceTable)
        {
            Logger.LogInfo("INFO_W_1_1", externalDataSource.ServerInstanceName);
            WizardDataSources.ReloadExternalDataSourceTables(externalDataSource);
            var stageTablesQF = WizardDataSources.DataSource.ExternalDataSourceTables.Where(x => x.ExternalDataSourceId == externalDataSource.ExternalDataSourceId
             && x.SourceSchema == (externalDataSource.SchemaMode ? externalDataSource.Schema
             : externalDataSource.Schema + "_" + externalDataSourceTable.Schema) && x.Name == externalDataSourceTable.TableName);
            Logger.LogInfo("INFO_W_1_7", externalDataSource.ServerInstanceName);

            ProcessStage psExec = new ProcessStage(Connector, App, Logger, LicenseProvider);
            psExec.ExecProcessExternalDataSourceTables(externalDataSource, stageTablesQF);
        }

        /// <summary>
        /// Update finance and operation tables
        /// </summary>
        /// <param name="param">Background worker cancellation event argument</param>
        /// <param name="isUpdate">marks if is update or set new instance</param>
        public void UpdateStage(object param, bool isUpdate, MergedTable MT = null)
        {
            // param must be null or a BI4CancellationToken; null gets a fresh token.
            BI4CancellationToken cancellationToken = param == null ? new BI4CancellationToken() : (BI4CancellationToken)param;
            // isUpdate and MT, when given, are handed to UpdateStage unchanged; the process is
            // stored for CancelCurrentCommand before it runs.
            UpdateStage updateStage = new UpdateStage(Connector, App, Logger, ModuleRepository, isUpdate, MT);
            ExecutionProcess = updateStage;
            updateStage.Execute(cancellationToken);
            // After Execute returns, every entry in TACImportUpdateTimestamps keeps its key and
            // gets the current time, in a new list that replaces the old one; entries added with
            // DateTime.MinValue by ImportTablesColumnsWithSyncOption are stamped here. If Execute
            // throws, the timestamps stay unchanged.
            List<TACUpdateInfo<string, DateTime>> sourcesInfo = new List<TACUpdateInfo<string, DateTime>>();
            foreach (TACUpdateInfo<string, DateTime> item in Instance.TACImportUpdateTimestamps)
            {
                sourcesInfo.Add(new TACUpdateInfo<string, DateTime>(item.Key, DateTime.Now));
            }
            Instance.TACImportUpdateTimestamps = sourcesInfo;
        }

        /// <summary>
        /// Reads the source metadata when the warehouse holds too little of it (fewer than 100
        /// rows, or no such table): an AX instance's in metadata.AXTables, which the AX metadata
        /// read writes, a NAV instance's in metadata.NAV, as the installation's check counts.
        /// </summary>
        public void CheckMetadata(object param)
        {
            int metadataCnt;
            // A warehouse connection is opened for this one count and closed before any metadata
            // read starts.
            using (Model.Interface.IDataWarehouseConnector dwc = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource))
            {
                dwc.OpenConnection(true, false);
                // OBJECT_ID yields NULL for a missing table, so the query returns 0 instead of
                // failing; the scalar is cast straight to int.
                metadataCnt = (int)dwc.ExecuteScalar(string.Format("IF OBJECT_ID('metadata.{0}') IS NULL SELECT 0 ELSE SELECT COUNT(*) FROM metadata.{0}", Instance.RalreToType == InstanceType.AX ? "AXTables" : "NAV"));
                dwc.CloseConnection();
            }
            // The boundary is strict: 99 rows trigger a full DSMetaData read with the same param,
            // while exactly 100 do not.
            if (metadataCnt < 100)
                DSMetaData(param);
        }

        public void ProcessStageTables(BI4CancellationToken param, List<MergedTable> mtl)
        {
            // A null or empty list returns before any UpdateStage is made, leaving
            // ExecutionProcess as it was.
            if (mtl == null || mtl.Count < 1)
                return;
            // A null token falls back to a fresh one.
            BI4CancellationToken cancellationToken = param ?? new BI4CancellationToken();
            // Built with isUpdate true and no merged table; ProcessTables receives the list
            // directly, with false as its third argument.
            UpdateStage updateStage = new UpdateStage(Connector, App, Logger, ModuleRepository, true);
            ExecutionProcess = updateStage;
            // One table logs "PROCESS TABLE", three log "PROCESS TABLES"; the FINISHED line is
            // written only if ProcessTables returns without throwing.
            Logger.LogInfo("INFO_52", "PROCESS TABLE" + (mtl.Count == 1 ? "" : "S") + "\n");
            updateStage.ProcessTables(mtl, cancellationToken, false);
            Logger.LogInfo("INFO_52", "PROCESS TABLE" + (mtl.Count == 1 ? "" : "S") + " FINISHED");
        }

        /// <summary>
        /// Cancels current database action
        /// </summary>
        public void CancelCurrentCommand()
        {
            // ExecutionProcess holds the process stored by the latest call that set it, so only
            // that one is cancelled; before any such call it is null and nothing happens.
            if (ExecutionProcess != null)
                ExecutionProcess.CancelDatabaseExecution();
        }

        /// <summary>
        /// Builds the data-filter export: for each merged table it keeps only columns with at least
        /// one data source reference whose filter is marked added and has non-empty text, and only
        /// tables with at least one such column.
        /// </summary>
        public List<MergedTableDataFilter> ExportTablesColumnsDataFilter(List<MergedTable> mergeTable)
        {
            List<MergedTableDataFilter> listMergedTableDataFilter = new List<MergedTableDataFilter>();
            try
            {
                foreach (MergedTable mt in mergeTable)
                {
                    MergedTableDataFilter mergedTableDataFilter = new MergedTableDataFilter();
                    mergedTableDataFilter.DS_TableName = mt.TableNameStage;
                    foreach (MergedColumn mtc in mt.MergedColumns)
                    {
                        MergeColumnsDataFilter mergedTableColumnDataFilter = new MergeColumnsDataFilter();
                        try
                        {
                            // A null ColumnID is exported as an empty string.
                            mergedTableColumnDataFilter.DS_ColumnID = mtc.ColumnID == null ? string.Empty : mtc.ColumnID.ToString();
                            mergedTableColumnDataFilter.DS_ColumnName = mtc.ColumnNameStage;
                        }
                        catch (Exception)
                        {
                            throw;
                        }

                        foreach (DataSourceReference dsr in mtc.DataSourceReferences)
                        {
                            DataSourceReferenceDataFilter dataSourceReferenceDataFilter = new DataSourceReferenceDataFilter();
                            dataSourceReferenceDataFilter.DataSourceID = dsr.DataSourceID;
                            // References with null, empty or not-added filters are dropped; a kept
                            // reference carries its filter text and the original stage object
                            // name.
                            if (dsr.ColumnFilterData != null)
                            {
                                if (dsr.IsFilterAdded && !String.IsNullOrEmpty(dsr.ColumnFilterData))
                                {
                                    dataSourceReferenceDataFilter.ColumnFilterData = dsr.ColumnFilterData;
                                    dataSourceReferenceDataFilter.OriginalSqlObjectName = dsr.OriginalStageObjectName;
                                    mergedTableColumnDataFilter.DataSourcesDataFilter.Add(dataSourceReferenceDataFilter);
                                }
                            }
                        }

                        // Table T with column A holding one added filter and column B holding none
                        // gives one entry for T with only A; a table with no filtered column gives
                        // no entry.
                        if (mergedTableColumnDataFilter.DataSourcesDataFilter.Count > 0)
                        {
                            mergedTableDataFilter.MergeColumnsFilters.Add(mergedTableColumnDataFilter);
                        }
                    }

                    if (mergedTableDataFilter.MergeColumnsFilters.Count > 0)
                    {
                        listMergedTableDataFilter.Add(mergedTableDataFilter);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return listMergedTableDataFilter.ToList();
        }

        /// <summary>
        /// Produces the differences between the current merged tables and the default selection as
        /// shell MergedTables carrying only the changes: extra tables and columns, filters, custom
        /// indexes, renamed references and deselected default columns. Returns null when no table
        /// is selected.
        /// </summary>
        public List<MergedTable> ExportTablesColumns(IEnumerable<MergedTable> mergedTables,
            IEnumerable<MergedTable> defaultSelectedTables, bool isSingleMergeTable = false)

        {
            List<MergedTable> exportTables = new List<MergedTable>();
            List<MergedTable> activeTables = new List<MergedTable>(mergedTables.Where(x => x.IsSelected));
            if (activeTables != null && activeTables.Count > 0)
            {
                IEnumerable<MergedTable> exportOriginalTables;
                // Defaults come from the caller when given, else from the module repository sorted
                // by stage name.
                if (defaultSelectedTables != null)
                    exportOriginalTables = defaultSelectedTables;
                else
                    exportOriginalTables = ModuleRepository.GetAllDefaultSelectedTables().OrderBy(x => x.TableNameStage);

                activeTables = activeTables.OrderBy(x => x.TableNameStage).ToList();

                // Single mode returns at once: one entry per default table name found among all
                // merged tables, selected or not, with its selected columns copied including type
                // and custom key flag. Names missing from mergedTables are skipped.
                if (isSingleMergeTable)
                {
                    foreach (string selectedTable in exportOriginalTables.Select(x => x.TableNameStage))
                    {
                        var tmptable = mergedTables.FirstOrDefault(x => x.TableNameStage == selectedTable);
                        if (tmptable != null)
                        {
                            MergedTable mergedTable = SetMergedTableValues(tmptable);
                            mergedTable.DataSourceReferences = tmptable.DataSourceReferences;

                            foreach (MergedColumn cmtable in tmptable.MergedColumns.Where(x => x.IsSelected))
                            {
                                mergedTable.MergedColumns.Add(new MergedColumn { IsPartOfPrimaryKey = cmtable.IsPartOfPrimaryKey, ColumnID = cmtable.ColumnID, ColumnNameStage = cmtable.ColumnNameStage, ColumnNameSQL = cmtable.ColumnNameSQL, IsSelected = true, Type = cmtable.Type, DataSourceReferences = cmtable.DataSourceReferences, IsPartOfCustomPrimaryKey = cmtable.IsPartOfCustomPrimaryKey });
                            }
                            exportTables.Add(mergedTable);
                        }
                    }
                    return exportTables;
                }


                // Step one: selected tables absent from the defaults are exported with their
                // selected columns, leaving out incremental-key columns; a selected table X
                // outside the defaults with selected columns A and B is exported with A and B.
                foreach (string selectedTable in activeTables.Select(x => x.TableNameStage).Except(exportOriginalTables.Select(x => x.TableNameStage)))
                {
                    var tmptable = mergedTables.FirstOrDefault(x => x.TableNameStage == selectedTable);
                    if (tmptable != null)
                    {

                        MergedTable mergedTable = SetMergedTableValues(tmptable);
                        mergedTable.DataSourceReferences = tmptable.DataSourceReferences;

                        foreach (MergedColumn cmtable in tmptable.MergedColumns.Where(x => x.IsSelected && (!x.IsPartOfIncrementalKey)))
                        {
                            mergedTable.MergedColumns.Add(new MergedColumn { IsPartOfPrimaryKey = cmtable.IsPartOfPrimaryKey, ColumnID = cmtable.ColumnID, ColumnNameStage = cmtable.ColumnNameStage, ColumnNameSQL = cmtable.ColumnNameSQL, IsSelected = true, DataSourceReferences = cmtable.DataSourceReferences });
                        }
                        exportTables.Add(mergedTable);
                    }
                }

                // Step two covers default tables that are still selected; deselected default
                // tables are handled in the last step.
                foreach (MergedTable ot in exportOriginalTables)
                {
                    MergedTable et = activeTables.FirstOrDefault(x => x.TableNameStage == ot.TableNameStage);
                    if (et == null)
                        continue;
                    bool isUpdate = true;
                    MergedTable exportTable = exportTables.FirstOrDefault(x => x.TableNameStage.Equals(ot.TableNameStage));
                    if (exportTable == null)
                    {
                        exportTable = SetMergedTableValues(ot);
                        isUpdate = false;
                    }
                    // Adds selected columns missing from the default column list whose
                    // IsPartOfPrimaryKey is not the string "1": defaults A,B and selected A,B,D
                    // give D. Incremental-key columns are left out.
                    foreach (string colName in et.MergedColumns.Where(x => x.IsSelected && x.IsPartOfPrimaryKey != "1").Select
                (x => x.ColumnNameStage).Except(ot.MergedColumns.Select(x => x.ColumnNameStage)))

                    {
                        MergedColumn mcolumn = new MergedColumn();
                        MergedColumn merged = mergedTables.FirstOrDefault(x => x.TableNameStage == ot.TableNameStage).
                            MergedColumns.FirstOrDefault(x => x.ColumnNameStage == colName);

                        if (merged != null)
                        {
                            if (!merged.IsPartOfIncrementalKey)
                            {
                                mcolumn.ColumnNameStage = merged.ColumnNameStage;
                                mcolumn.ColumnNameSQL = merged.ColumnNameSQL;
                                mcolumn.ColumnID = merged.ColumnID;
                                mcolumn.IsSelected = true;
                                mcolumn.DataSourceReferences = merged.DataSourceReferences;
                                exportTable.MergedColumns.Add(mcolumn);
                            }
                        }
                    }
                    // Columns whose references carry filter text are added as entries holding only
                    // the references whose StageObjectName equals the column's SQL name and whose
                    // filter is marked added; incremental-key columns are skipped.
                    List<MergedColumn> et_c = et.MergedColumns.Where(x => x.DataSourceReferences != null && x.DataSourceReferences.Count > 0 && x.DataSourceReferences.Any(y => !string.IsNullOrEmpty(y.ColumnFilterData))).ToList();
                    foreach (MergedColumn etc in et_c)
                    {
                        if (etc.IsPartOfIncrementalKey)
                        {
                            continue;
                        }

                        MergedColumn msource = new MergedColumn();
                        msource.ColumnNameStage = etc.ColumnNameStage;
                        msource.ColumnNameSQL = etc.ColumnNameSQL;
                        msource.ColumnID = etc.ColumnID;
                        msource.IsSelected = true;
                        foreach (DataSourceReference item in etc.DataSourceReferences.Where(x => !string.IsNullOrEmpty(x.ColumnFilterData)))
                        {
                            if (item.StageObjectName == etc.ColumnNameSQL && item.IsFilterAdded)
                            {
                                msource.DataSourceReferences.Add(item);
                            }
                        }

                        exportTable.MergedColumns.Add(msource);
                    }
                    // A new entry is added only if it received at least one column; a reused entry
                    // is already in the list.
                    if (exportTable.MergedColumns.Count > 0)
                        if (!isUpdate) exportTables.Add(exportTable);
                }

                // Step three: tables with any custom index get only their custom indexes exported,
                // either on their existing entry or on a new shell added to the list.
                foreach (MergedTable mt in activeTables)
                {
                    if (mt.StageIndex.Any(x => x.IsCustom))
                    {
                        MergedTable exportTable = exportTables.FirstOrDefault(x => x.TableNameStage.Equals(mt.TableNameStage));

                        if (exportTable == null)
                        {
                            exportTable = SetMergedTableValues(mt);
                        }
                        else
                        {
                            exportTable.StageIndex = mt.StageIndex.Where(x => x.IsCustom).ToList();
                            continue;
                        }
                        exportTable.StageIndex = mt.StageIndex.Where(x => x.IsCustom).ToList();
                        exportTables.Add(exportTable);
                    }
                }

                // Step four: tables with a renamed reference (OriginalStageObjectName differing
                // from StageObjectName) get a new shell carrying only those references, and only
                // when no entry exists for them yet.
                foreach (MergedTable mt in activeTables.Where(x => x.DataSourceReferences.Any(y => y.OriginalStageObjectName != y.StageObjectName)))
                {

                    if (!exportTables.Any(x => x.TableNameStage == mt.TableNameStage))
                    {
                        MergedTable exportTable = exportTables.FirstOrDefault(x => x.TableNameStage.Equals(mt.TableNameStage));
                        if (exportTable == null)
                        {
                            exportTable = SetMergedTableValues(mt);
                        }
                        else
                        {
                            exportTable.DataSourceReferences = mt.DataSourceReferences.Where(x => x.StageObjectName != x.OriginalStageObjectName).ToList();
                            continue;
                        }
                        exportTable.DataSourceReferences = mt.DataSourceReferences.Where(x => x.StageObjectName != x.OriginalStageObjectName).ToList();
                        exportTables.Add(exportTable);
                    }
                }

                // Last step records deselected default columns; a default table no longer selected
                // gets IsSelected false on its entry.
                foreach (var item in exportOriginalTables)
                {
                    bool isModule = true;
                    MergedTable newTable = exportTables.FirstOrDefault(x => x.TableNameStage.Equals(item.TableNameStage));
                    MergedTable oldTable = activeTables.FirstOrDefault(x => x.TableNameStage.Equals(item.TableNameStage));

                    if (newTable == null)
                    {
                        newTable = SetMergedTableValues(item);
                        isModule = false;
                    }

                    if (oldTable == null) newTable.IsSelected = false;
                    MergedTable table = mergedTables.FirstOrDefault(x => x.TableNameStage == item.TableNameStage);
                    TableStructure fo = Instance.DummyTablesColumns.Tables.FirstOrDefault(x => x.TableNameStage == item.TableNameStage);

                    // A default table missing from mergedTables is skipped if
                    // Instance.DummyTablesColumns lists it and otherwise ends the export with an
                    // exception.
                    if (table == null)
                    {
                        if (fo != null)
                        {
                            continue;
                        }
                        else
                            throw new Exception(string.Format("Error in export table columns, table {0} doesn't exist in MargedTableCollection", item.TableNameStage));
                    }
                    // Unselected columns that the default table lists are exported with IsSelected
                    // false, leaving out incremental-key columns: defaults A,B,C with B deselected
                    // give column B marked unselected.
                    foreach (string colName in mergedTables.FirstOrDefault(x => x.TableNameStage == item.TableNameStage).MergedColumns.Where(x => !x.IsSelected).Select
                (x => x.ColumnNameStage).Intersect(item.MergedColumns.Select(x => x.ColumnNameStage)))

                    {
                        MergedColumn mergedColumn = new MergedColumn();
                        MergedColumn merged = mergedTables.FirstOrDefault(x => x.TableNameStage == item.TableNameStage).
                            MergedColumns.FirstOrDefault(x => x.ColumnNameStage == colName);

                        if (merged != null)
                        {
                            if (!merged.IsPartOfIncrementalKey)
                            {
                                mergedColumn.ColumnNameStage = merged.ColumnNameStage;
                                mergedColumn.ColumnNameSQL = merged.ColumnNameSQL;
                                mergedColumn.ColumnID = merged.ColumnID;
                                mergedColumn.IsSelected = false;
                                mergedColumn.DataSourceReferences = merged.DataSourceReferences;
                                newTable.MergedColumns.Add(mergedColumn);
                            }
                        }
                    }
                    // A new entry is kept only when it holds a column, so a deselected default
                    // table whose default columns are all still marked selected adds nothing.
                    if (newTable.MergedColumns.Count > 0)
                        if (!isModule) exportTables.Add(newTable);
                }

                return exportTables;
            }

            return null;
        }

        /// <summary>
        /// Merges imported table settings into the merged tables, using
        /// Instance.MergedTableCollection when mergedTables is null.
        /// </summary>
        public void ImportTablesColumns(List<MergedTable> importTables, IEnumerable<MergedTable> mergedTables)
        {
            if (mergedTables == null)
                mergedTables = Instance.MergedTableCollection;
            if (importTables.Count > 0)
            {
                foreach (var importedTable in importTables)
                {
                    var tmpTable = mergedTables.FirstOrDefault(x => x.TableNameStage == importedTable.TableNameStage);
                    // An unknown table is appended to Instance.MergedTableCollection as imported,
                    // even when another mergedTables list was passed, and none of the index or
                    // selection merging below is applied to it.
                    if (tmpTable == null)
                    {
                        Instance.MergedTableCollection.Add(importedTable);
                        tmpTable = importedTable;
                    }
                    else
                    {
                        if (importedTable.StageIndex != null && importedTable.StageIndex.Count > 0)
                        {
                            foreach (TableIndex ti in importedTable.StageIndex)
                            {
                                // Custom indexes and those not named with the IX_WIZ prefix are
                                // merged under a free name; non-custom IX_WIZ indexes replace any
                                // index of the same name.
                                if (ti.IsCustom || !ti.IndexName.StartsWith("IX_WIZ"))
                                {
                                    string tmpName = ti.IndexName;
                                    string oriName = ti.IndexName;
                                    int i = 0;
                                    // An index equal in name, index column and include column is
                                    // skipped with a warning.
                                    if (tmpTable.StageIndex.Any(x => x.IndexName == ti.IndexName && x.IndexColumn == ti.IndexColumn && x.IncludeColumn == ti.IncludeColumn))
                                    {
                                        Logger.LogWarning("WARNING_42", ti.IndexName, importedTable.TableNameStage);
                                        continue;
                                    }
                                    else
                                    {
                                        // Finds the first free suffix: with IX_A and IX_A_1
                                        // present, IX_A_1 and then IX_A_2 are tried, i ends at 2
                                        // and the imported index object itself is renamed IX_A_2.
                                        while (tmpTable.StageIndex.Any(x => x.IndexName == tmpName))
                                        {

                                            i++;

                                            tmpName = ti.IndexName;


                                            tmpName = tmpName + "_" + i.ToString();
                                        }

                                        if (i > 0)
                                        {
                                            ti.IndexName = ti.IndexName + "_" + i.ToString();
                                        }

                                        // Only one clustered index is kept: an imported clustered
                                        // index on a table that already has one is added as
                                        // nonclustered, with a warning.
                                        if (tmpTable.StageIndex.Any(x => x.ClusteredIndex && ti.ClusteredIndex))
                                        {
                                            ti.ClusteredIndex = false;
                                            Logger.LogWarning("WARNING_43", importedTable.TableNameStage, ti.IndexName);
                                        }

                                        if (ti.IndexName != oriName)
                                        {
                                            Logger.LogWarning("WARNING_44", oriName, importedTable.TableNameStage, ti.IndexName);
                                        }

                                        // Columns used as key or include columns of the added
                                        // index are marked selected on the target table; names not
                                        // found there are ignored.
                                        foreach (IndexIncludeColumn iic in ti.Columns.Where(x => x.IsIndex || x.IsInclude))
                                        {
                                            var cCol = tmpTable.MergedColumns.FirstOrDefault(x => x.ColumnNameStage == iic.Name);
                                            if (cCol != null)
                                            {
                                                cCol.IsSelected = true;
                                            }
                                        }
                                        tmpTable.StageIndex.Add(ti);
                                    }

                                }
                                else
                                {
                                    // Replacement is by name only; a wizard index not yet present
                                    // is simply added.
                                    var existingIndex = tmpTable.StageIndex.FirstOrDefault(x => x.IndexName == ti.IndexName);
                                    if (existingIndex != null)
                                        tmpTable.StageIndex.Remove(existingIndex);
                                    tmpTable.StageIndex.Add(ti);
                                }
                            }
                        }
                        // Selection, incremental and SSIS flags are copied from the import, the
                        // table is recorded as changed, and then the instance helpers adjust key
                        // columns, incremental columns and the selected-table list for it.
                        tmpTable.SetSelectedColumnsFromImportingTable(importedTable);
                        tmpTable.Incremental = importedTable.Incremental;
                        tmpTable.IsSelected = importedTable.IsSelected;
                        tmpTable.IsSSISPackage = importedTable.IsSSISPackage;
                        UpdateChangedTablesList(tmpTable);
                        Instance.EnableDisablePKColumns(tmpTable);
                        tmpTable.SetIncrementalRequiredColumnValues();
                        Instance.UpdateSelectedTablesFromImport(tmpTable);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps one entry per stage table name in Instance.ChangesOnMergedTables; a table already
        /// recorded is removed and re-added, so it moves to the end.
        /// </summary>
        private void UpdateChangedTablesList(MergedTable changedTable)
        {
            var oldTable = Instance.ChangesOnMergedTables.FirstOrDefault(cT => cT.TableNameStage == changedTable.TableNameStage);
            if (oldTable == null)
            {
                Instance.ChangesOnMergedTables.Add(changedTable);
            }
            else
            {
                Instance.ChangesOnMergedTables.Remove(oldTable);
                Instance.ChangesOnMergedTables.Add(changedTable);
            }
        }

        /// <summary>
        /// Creates an export shell: a new MergedTable holding only the stage name and IsSelected
        /// true, to which callers add just the columns, indexes or references they need.
        /// </summary>
        private MergedTable SetMergedTableValues(MergedTable table2)
        {
            MergedTable t = new MergedTable(0);
            t.TableNameStage = table2.TableNameStage;
            t.IsSelected = true;
            return t;
        }

        /// <summary>
        /// Auto-imports the TAC files found under the instance path for the folder type, records an
        /// MD5 fingerprint of each file, and merges all their tables into
        /// Instance.MergedTableCollection.
        /// </summary>
        public void ImportTablesColumnsWithSyncOption(InstanceFolderType folderType)
        {
            FileHelper fh = new FileHelper(Logger, "");
            Dictionary<FileInfo, List<MergedTable>> listOfTablesWithIndexesAndMetadataFilters = fh.AutoImportTacFiles(Instance.InstancePath, folderType);
            List<MergedTable> importTables = new List<MergedTable>();
            List<TACUpdateInfo<string, DateTime>> sourcesInfo = new List<TACUpdateInfo<string, DateTime>>();

            // One MD5 instance hashes every file in turn and is disposed after the loop.
            using (var md5 = MD5.Create())
            {
                foreach (var item in listOfTablesWithIndexesAndMetadataFilters)
                {
                    try
                    {
                        using (var stream = File.OpenRead(item.Key.FullName))
                        {
                            var hash = md5.ComputeHash(stream);
                            // BitConverter.ToString renders the hash as uppercase hex pairs joined
                            // by dashes; that string is the key in TACImportUpdateTimestamps.
                            string strHash = BitConverter.ToString(hash);

                            var _sourceInfo = Instance.TACImportUpdateTimestamps.Select(p => p.Key);

                            // Tables are added only after the file has been opened and hashed, so
                            // a file that cannot be read contributes neither tables nor a
                            // timestamp; the empty catch drops the error.
                            importTables.AddRange(item.Value);
                            if (!_sourceInfo.Contains(strHash))
                            {
                                // A file not seen before gets DateTime.MinValue; a known one keeps
                                // its stored entry and time until UpdateStage restamps all
                                // entries.
                                sourcesInfo.Add(new TACUpdateInfo<string, DateTime>(strHash, DateTime.MinValue));
                            }
                            else
                            {
                                var tmpSource = Instance.TACImportUpdateTimestamps.Where(p => p.Key == strHash).FirstOrDefault();
                                sourcesInfo.Add(tmpSource);
                            }

                        }

                    }
                    catch (Exception) { }
                }
            }

            // The list is replaced, not merged, so entries for files no longer found are dropped;
            // the import then targets Instance.MergedTableCollection because null is passed.
            Instance.TACImportUpdateTimestamps = sourcesInfo;
            ImportTablesColumns(importTables, null);
        }
    }
}
