/*
 * Refreshes the warehouse's metadata about its sources: ERP tables, fields, enums and their
 * translations, plus datamart and external SQL source columns. Execute first runs GetAxMetadata.
 * That method picks one AX source and connector by version, then loads metadata online through the
 * AX connector or from compressed files saved by an earlier online run. Online loads send service
 * calls in batches through TaskRunner and wait on an AutoResetEvent. The result is written to
 * [metadata].[AXTables] and [metadata].[AXEnums], then XML customizations and a custom stored
 * procedure are applied. The public Get... methods serve single datamarts or external sources on
 * demand. Instance fields (DSMetaTables, BI4MDTables, BI4MDEnums, ct, counter, the connectors)
 * carry state between steps, so the ERP steps depend on running in the order GetAxMetadata calls
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using AXServerConnector;
using AXServerConnector.Model;
using AXServerConnector.Model.Metadata;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Model.General.DataSource;
using RenveRex.Model.General.External;
using RenveRex.Model.General.PBI;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.PBI;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Service.Base;
using RenveRex.TaskNew;
using RenveRex.Tasking;
using RenveRex.Utility.Common;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Serialization;
using RenveRex.Model.Interface.Services;
using AXServerConnector.Model.Services;
using RenveRex.Utility;

namespace RenveRex.Service.DSMetaData
{
    /// <summary>
    /// One instance holds the state of a metadata run. GetAxMetadata and its helpers overwrite most
    /// private fields as they go, so the online helpers read values their predecessors left behind,
    /// for example ct, newDatasource and DSMetaTables.
    /// </summary>
    public class DSMetaData
        : ExecutionBase, IExecutionProcess, IExecutionBase
    {
        private readonly object locker = new object();

        /// <summary>
        /// The metadata lists start empty rather than null, so isMDError and the file loader see
        /// empty lists on a fresh instance. InsFolderHelper resolves the metadata file names, the
        /// exclusion and log files and the custom insert and delete folders from the instance path.
        /// </summary>
        public DSMetaData(IConnector Connector, IGlobal App, ILoggerService Logger)
            : base(Connector, App, Logger)
        {
            this.DSMetaTables = new List<STableMetadata>();
            this.BI4MDEnums = new List<BI4MetaDataEnum>();
            this.BI4MDTables = new List<BI4MetaDataTable>();
            this.InsFolderHelper = new HelperInstanceFolderFile(App.Instance.InstancePath);
        }

        #region Class Properties

        /// <summary>
        /// The AX source chosen by GetAxMetadata. A null value sends GetAxMetadata to the file
        /// branch or the warning branch. getTranslationsTablesFields reads it again to build a new
        /// connector.
        /// </summary>
        private AXDataSource newDatasource { get; set; }

        /// <summary>
        /// Expression-bodied, so every access calls OfInstance again and each query in
        /// GetAxMetadata enumerates the instance's sources afresh.
        /// </summary>
        private IEnumerable<AXDataSource> AXDataSources => AXDataSource.OfInstance(Instance);
        private IAXDatabaseConnector dynamicsConnector { get; set; }
        /// <summary>
        /// Service connector for online metadata. GetAxMetadata creates it, DSMetaDataGet and the
        /// batch actions use it, and getTranslationsTablesFields replaces it. Execute's finally
        /// block disposes whichever instance the field holds at the end.
        /// </summary>
        private AXConnectorBase axConnector { get; set; }
        private IAXConnectorFactory axConnectorFactory { get; set; }
        /// <summary>
        /// Direct database connector whose DataSourceVersion equals the chosen version. It opens
        /// the ERP database, reads index columns and supplies the server and database names that
        /// GetDataSourceID uses.
        /// </summary>
        private IDynamicsDatabaseConnector _dynamicsDatabaseConnector { get; set; }
        /// <summary>
        /// Raw table metadata returned by the service. getMetaData rebuilds it and batch actions
        /// append to it from workers. Translations, enum building, index flags and the profile step
        /// then read it.
        /// </summary>
        private List<STableMetadata> DSMetaTables { get; set; }
        /// <summary>
        /// Final enum rows, written to [metadata].[AXEnums]. They come from the profile step or
        /// from the compressed enums file, and an empty list makes isMDError report failure.
        /// </summary>
        private List<BI4MetaDataEnum> BI4MDEnums { get; set; }
        /// <summary>
        /// Final table and field rows, written to [metadata].[AXTables]. Their count also sets
        /// where custom RecIDs start in customizationMetaData.
        /// </summary>
        private List<BI4MetaDataTable> BI4MDTables { get; set; }
        /// <summary>
        /// Token stored by GetAxMetadata for helpers that take no token parameter, such as
        /// DSMetaDataGet, getOnlineMetaData and the custom insert methods.
        /// </summary>
        private BI4CancellationToken ct { get; set; }
        private HelperInstanceFolderFile InsFolderHelper { get; set; }
        /// <summary>
        /// Holds the runner for the current batch set. It is replaced once for the table batches
        /// and again for each language's label batches.
        /// </summary>
        private TaskRunner tasking { get; set; }
       
        #endregion

        /// <summary>
        /// Returns false when the ERP step declines: unsupported version, failed database open,
        /// empty file metadata, failed online load or no usable source. Errors come out as
        /// ConnectorException or BI4Exception; any other exception is wrapped as ERROR_301.
        /// </summary>
        public override bool Execute(BI4CancellationToken __ct)
        {
            try
            {
                // The ERP step must succeed before datamart metadata is refreshed; on false the
                // datamart step is skipped.
                if (!GetAxMetadata(__ct)) return false;
                GetPbiDatamartMetadata(__ct);

                return true;
            }
            catch (ConnectorException ex)
            {
                // Rebuilds the connector error with this method as its location, keeping the code,
                // message and inner exception.
                throw new ConnectorException(ex.Code, ex.Message, ex.InnerException, "DSMetaData.Execute");
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_301", ex.Message, ex.InnerException, "DSMetaData.Execute");
            }
            finally
            {
                // The finally block runs on every exit, including the false returns and
                // exceptions, so both connectors are disposed whichever branch ended the run.
                if (this._dynamicsDatabaseConnector != null)
                {
                    this._dynamicsDatabaseConnector.Dispose();
                }
                if (this.axConnector != null)
                {
                    this.axConnector.Dispose();
                }
            }
        }

        #region PowerBI Datamart And External Datasource

        /// <summary>
        /// Builds the NOT IN list for the "keep only these sources" deletes from a caller's
        /// comma-separated IDs. A null or empty string is returned unchanged.
        /// </summary>
        private static string SanitizeIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids)) return ids;
            // Keeps only items that parse as integers, after trimming spaces and single quotes;
            // "1, '2', x" becomes "1,2".
            return string.Join(",", ids.Split(',').Select(x => x.Trim().Trim('\'')).Where(x => int.TryParse(x, out _)));
        }

        /// <summary>
        /// Refreshes one datamart. Its columns are collected first; if the datamart cannot be
        /// opened the list is empty, and the deletes and insert below still run. The warehouse then
        /// drops rows of datamarts not in Ids, drops this datamart's old rows and inserts the new
        /// ones.
        /// </summary>
        public void GetPbiDatamartMetadata(PbiDatamartDataSource ds, string Ids)
        {
            var metaData = CollectRecords(ds);

            // Opens the warehouse only if it is closed, and leaves it open for the statements that
            // follow.
            if (!this.DataWarehouseConnector.IsConnectionOpen()) this.DataWarehouseConnector.OpenConnection(true, false);

            // A non-empty first column means the table exists. Otherwise the setup procedure
            // creates it, because the deletes below need the table to be present.
            string _isTableExist = DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(DatabaseSqlScripts.CheckTableExistance("metadata", "PowerBIDatamartTables"))?.ToString();
            if (string.IsNullOrEmpty(_isTableExist)) DataWarehouseConnector.ExecuteStoredProcedure("metadata.CreateTablePowerBIDatamartTables");

            var stagingSchema = (!string.IsNullOrEmpty(ds.MetadataSchema)) ? ds.MetadataSchema : ds.StagingSchemaName;
            var datamartId = ds.DatamartId;

            // If Ids is empty or has no integers, the list becomes "NOT IN ()", which SQL Server
            // rejects.
            string deleteQuery = @"DELETE FROM [metadata].[PowerBIDatamartTables] WHERE [DatamartID] NOT IN (" + SanitizeIdList(Ids) + ")"; 

            // Example: with Ids "1,2", rows for datamart 3 or any other ID are removed here,
            // before this datamart's rows are replaced.
            using (SqlCommand cmd = this.DataWarehouseConnector.GetCommand(deleteQuery))
            {
                cmd.ExecuteNonQuery();
            }

            // Deletes this datamart's rows before the new insert, so reloading does not leave
            // duplicates.
            string deleteQryByID = string.Format(@"DELETE FROM [metadata].[PowerBIDatamartTables] WHERE [DatamartID] = {0}",datamartId); 

            using (SqlCommand cmd = this.DataWarehouseConnector.GetCommand(deleteQryByID))
            {
                cmd.ExecuteNonQuery();
            }

            // All collected rows go to the warehouse connector in one call.
            this.DataWarehouseConnector.InsertPbiDatamartMetaTablesToDb(metaData);
            // The schema used to build the rows is recorded as the metadata schema once the rows
            // are saved.
            ds.MetadataSchema = ds.StagingSchemaName;
        }

        /// <summary>
        /// Repeats the single-datamart steps for each datamart in list order, including the table
        /// check and the NOT IN delete with the same Ids. An empty list does nothing. An exception
        /// from one datamart stops the loop after the earlier ones are already written.
        /// </summary>
        public void GetPbiDatamartMetadataAll(List<PbiDatamartDataSource> dsList, string Ids)
        {
            foreach (PbiDatamartDataSource ds in dsList)
            {
                var metaData = CollectRecords(ds);

                if (!this.DataWarehouseConnector.IsConnectionOpen()) this.DataWarehouseConnector.OpenConnection(true, false);

                string _isTableExist = DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(DatabaseSqlScripts.CheckTableExistance("metadata", "PowerBIDatamartTables"))?.ToString();
                if (string.IsNullOrEmpty(_isTableExist)) DataWarehouseConnector.ExecuteStoredProcedure("metadata.CreateTablePowerBIDatamartTables");

                var stagingSchema = (!string.IsNullOrEmpty(ds.MetadataSchema)) ? ds.MetadataSchema : ds.StagingSchemaName;
                var datamartId = ds.DatamartId;

                string deleteQuery = @"DELETE FROM [metadata].[PowerBIDatamartTables] WHERE [DatamartID] NOT IN (" + SanitizeIdList(Ids) + ")";

                using (SqlCommand cmd = this.DataWarehouseConnector.GetCommand(deleteQuery))
                {
                    cmd.ExecuteNonQuery();
                }

                string deleteQryByID = string.Format(@"DELETE FROM [metadata].[PowerBIDatamartTables] WHERE [DatamartID] = {0}", datamartId);

                using (SqlCommand cmd = this.DataWarehouseConnector.GetCommand(deleteQryByID))
                {
                    cmd.ExecuteNonQuery();
                }

                this.DataWarehouseConnector.InsertPbiDatamartMetaTablesToDb(metaData);

                // As in the single version, each datamart is marked with its staging schema as the
                // metadata schema.
                ds.MetadataSchema = ds.StagingSchemaName;
            }
        }

        /// <summary>
        /// Lists the tables of the datamart's model schema. If the open fails the list is empty; if
        /// an exception occurs later, the tables read up to that point are returned.
        /// </summary>
        public List<PbiDatamartTable> GetPbiDatamartTables(PbiDatamartDataSource ds)
        {
            return CollectTables(ds);
        }

        /// <summary>
        /// Columns of one model-schema table, all ticked. If an exception occurs, the columns read
        /// up to that point are returned.
        /// </summary>
        public List<PbiDatamartColumn> GetPbiDatamartColumns(PbiDatamartDataSource ds, PbiDatamartTable tb)
        {
            return CollectColumns(ds, tb);
        }

        /// <summary>
        /// Unlike the tables and columns lookups, query errors during the preview propagate to the
        /// caller.
        /// </summary>
        public DataTable GetPbiDatamartColumnsWithPreview(PbiDatamartDataSource ds, PbiDatamartTable tb, List<PbiDatamartColumn> cl)
        {
            return CollectColumnsWithPreview(ds, tb, cl);
        }

        /// <summary>
        /// Tables and views of every non-sys schema of the external database. If an exception
        /// occurs after the open, the entries read up to that point are returned.
        /// </summary>
        public List<ExternalDataSourceTable> GetExternalDataSourceTables(ExternalDataSource ds)
        {
            return CollectExternalTables(ds);
        }

        /// <summary>
        /// Columns of one external table, matched by schema and table name, all ticked by default.
        /// </summary>
        public List<ExternalDataSourceColumn> GetExternalDataSourceColumns(ExternalDataSource ds, ExternalDataSourceTable tb)
        {
            return CollectExternalColumns(ds, tb);
        }

        /// <summary>
        /// The first 20 rows of the ticked columns of the source's table, as the datamart preview
        /// shows them; empty when no column is ticked or the source cannot be reached.
        /// </summary>
        public DataTable GetExternalDataSourceColumnsWithPreview(ExternalDataSource ds, ExternalDataSourceTable tb, List<ExternalDataSourceColumn> cl)
        {
            DataTable dp = new DataTable();
            // Only ticked columns are selected. Each is bracket-quoted with ] doubled, so a column
            // named a]b becomes [a]]b].
            string columns = string.Join(", ", cl.Where(x => x.IsChecked).Select(x => "[" + x.ColumnName?.Replace("]", "]]") + "]"));
            if (string.IsNullOrEmpty(columns))
                return dp;

            // The using block disposes the connector, also on the early return after a failed
            // open.
            IDatabaseConnector dataSourceDatabaseConnector = this.Connector.GetDatabaseConnector(ds);
            using (dataSourceDatabaseConnector)
            {
                if (!dataSourceDatabaseConnector.OpenConnection(true, false))
                {
                    this.logger.LogWarning("WARNING_W1", ds.ServerInstanceName);
                    return dp;
                }

                // Schema and table names are quoted the same way. DataTable.Load keeps the
                // reader's own column types, unlike the datamart preview, which stores every value
                // as a string.
                string queryString = "SELECT TOP 20 " + columns + " FROM [" + tb.Schema?.Replace("]", "]]") + "].[" + tb.TableName?.Replace("]", "]]") + "]";
                using (SqlCommand cmd = dataSourceDatabaseConnector.GetCommand(queryString))
                using (SqlDataReader reader = cmd.ExecuteReader())
                    dp.Load(reader);
            }
            return dp;
        }

        /// <summary>
        /// Same delete-then-insert pattern as the datamart refresh, against
        /// [metadata].[ExternalDataSourceTables] keyed by ExternalDataSourceID. No schema property
        /// is updated afterwards.
        /// </summary>
        public void GetExternalDataSourceMetadata(ExternalDataSource ds, string Ids)
        {
            var metaData = CollectExternalRecords(ds);

            if (!this.DataWarehouseConnector.IsConnectionOpen()) this.DataWarehouseConnector.OpenConnection(true, false);

            string _isTableExist = DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(DatabaseSqlScripts.CheckTableExistance("metadata", "ExternalDataSourceTables"))?.ToString();
            if (string.IsNullOrEmpty(_isTableExist)) DataWarehouseConnector.ExecuteStoredProcedure("metadata.CreateTableExternalDataSourceTables");

            var extDataSourceId = ds.ExternalDataSourceId;

            // Ids lists the external sources to keep. With "4,7", rows of every other source are
            // deleted, before this source's rows are replaced.
            string deleteQuery = @"DELETE FROM [metadata].[ExternalDataSourceTables] WHERE [ExternalDataSourceID] NOT IN (" + SanitizeIdList(Ids) + ")";

            using (SqlCommand cmd = this.DataWarehouseConnector.GetCommand(deleteQuery))
            {
                cmd.ExecuteNonQuery();
            }

            string deleteQryByID = string.Format(@"DELETE FROM [metadata].[ExternalDataSourceTables] WHERE [ExternalDataSourceID] = {0}", extDataSourceId);

            using (SqlCommand cmd = this.DataWarehouseConnector.GetCommand(deleteQryByID))
            {
                cmd.ExecuteNonQuery();
            }

            this.DataWarehouseConnector.InsertExternalDataSourceMetaTablesToDb(metaData);
        }

        /// <summary>
        /// Runs the same steps for each external source in list order. CollectExternalRecords
        /// rethrows query errors, so a failing source stops the loop, and the sources before it
        /// stay written.
        /// </summary>
        public void GetExternalDataSourceMetadataAll(List<ExternalDataSource> dsList, string Ids)
        {
            foreach (ExternalDataSource ds in dsList)
            {
                var metaData = CollectExternalRecords(ds);

                if (!this.DataWarehouseConnector.IsConnectionOpen()) this.DataWarehouseConnector.OpenConnection(true, false);

                string _isTableExist = DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(DatabaseSqlScripts.CheckTableExistance("metadata", "ExternalDataSourceTables"))?.ToString();
                if (string.IsNullOrEmpty(_isTableExist)) DataWarehouseConnector.ExecuteStoredProcedure("metadata.CreateTableExternalDataSourceTables");

                var extDataSourceId = ds.ExternalDataSourceId;

                string deleteQuery = @"DELETE FROM [metadata].[ExternalDataSourceTables] WHERE [ExternalDataSourceID] NOT IN (" + SanitizeIdList(Ids) + ")";

                using (SqlCommand cmd = this.DataWarehouseConnector.GetCommand(deleteQuery))
                {
                    cmd.ExecuteNonQuery();
                }

                string deleteQryByID = string.Format(@"DELETE FROM [metadata].[ExternalDataSourceTables] WHERE [ExternalDataSourceID] = {0}", extDataSourceId);

                using (SqlCommand cmd = this.DataWarehouseConnector.GetCommand(deleteQryByID))
                {
                    cmd.ExecuteNonQuery();
                }

                this.DataWarehouseConnector.InsertExternalDataSourceMetaTablesToDb(metaData);
            }
        }

        #endregion

        #region AX Datasource

        /// <summary>
        /// Chooses one AX source and one database connector by version, loads table and enum
        /// metadata online or from files, and writes it to the warehouse. Every false return
        /// happens before anything is written to [metadata].[AXTables]. Cancellation and errors
        /// surface as exceptions.
        /// </summary>
        private bool GetAxMetadata(BI4CancellationToken __ct)
        {
            // A null token is replaced by a new one, so later calls on ct never see null.
            ct = __ct;
            if (ct == null)
            {
                ct = new BI4CancellationToken();
            }

            // The chosen version is kept as text. "-1" means nothing is chosen yet and parses
            // below any real version.
            string _maxDS = "-1";
            string _maxDSid = string.Empty;

            ct.ThrowIfCancellationRequestedOrPause();
            logger.LogProgress(0);
            logger.LogInfo("INFO_141", true);

            //select first Max Available Dynamics Version ...
            var _distSources = new List<string>();

            // If any source is a cloud source, only cloud connectors are considered for the
            // version.
            if (Instance.DataSources.Any(x => x.IsCloudSource)) _distSources = DataSourceConnectors.Where(x => x.DataSource.IsCloudSource).Select(l => l.DataSource.DataSourceVersion).ToList();
            else _distSources = DataSourceConnectors.Select(l => l.DataSource.DataSourceVersion).ToList();

            // Each connector version is visited in list order, and each visit may replace
            // newDatasource. The source left at the end therefore depends on the order of the list
            // as well as on the comparisons.
            foreach (string itemDSVer in _distSources)
            {
                // Version "5.0" is the legacy path. It takes a V2009 source when metadata is read
                // from the ERP, and otherwise a source that uses services.
                if (itemDSVer == "5.0")
                {
                    var SrcLegacy = AXDataSources.Where(l => l.AXVersion == AXVersion.V2009 && Instance.ReadMetaDataFromAX == true && l.AxDatabaseDataSource.DataSourceVersion == itemDSVer).FirstOrDefault();
                    // The comparison is strict (>) for the legacy path, while the newer path below
                    // uses >=.
                    if (SrcLegacy != null && double.Parse(SrcLegacy.AxDatabaseDataSource.DataSourceVersion, CultureInfo.InvariantCulture) > double.Parse(_maxDS, CultureInfo.InvariantCulture))
                    {
                        _maxDS = SrcLegacy.AxDatabaseDataSource.DataSourceVersion;
                        this.newDatasource = SrcLegacy;
                    }
                    else
                    {
                        // Fallback when no legacy online source qualifies or its version is not
                        // higher. It takes a services source with a valid configuration, used only
                        // when ReadMetaDataFromAX is false. _maxDS is not raised here.
                        SrcLegacy = AXDataSources.Where(l => l.ConnectorConfiguration != null
                                                                    && l.ConnectorConfiguration.IsConfigValid()
                                                                    && l.IsUsingServices == true
                                                                    && Instance.ReadMetaDataFromAX == false 
                                                                    && l.AxDatabaseDataSource.DataSourceVersion == itemDSVer).FirstOrDefault();
                        // This overwrites newDatasource even with null, so a later version can
                        // clear a source chosen earlier.
                        this.newDatasource = SrcLegacy;
                    }
                }
                else
                {
                    // Newer versions need a services source with a valid configuration and online
                    // reading enabled. When the instance has cloud sources, a cloud source of this
                    // version is tried first.
                    AXDataSource SrcNew = null;
                    if (Instance.DataSources.Any(x => x.IsCloudSource))
                        SrcNew = AXDataSources.Where(l => l.ConnectorConfiguration.IsConfigValid()
                                                            && l.IsUsingServices == true
                                                            && Instance.ReadMetaDataFromAX == true
                                                            && l.AxDatabaseDataSource.DataSourceVersion == itemDSVer
                                                            && l.AxDatabaseDataSource.IsCloudSource).FirstOrDefault();
                    else
                        SrcNew = AXDataSources.Where(l => l.ConnectorConfiguration.IsConfigValid()
                                                            && l.IsUsingServices == true
                                                            && Instance.ReadMetaDataFromAX == true
                                                            && l.AxDatabaseDataSource.DataSourceVersion == itemDSVer).FirstOrDefault();
                    // If no cloud source matches, it falls back to any valid services source with
                    // this version.
                    if (SrcNew == null) SrcNew = AXDataSources.Where(l => l.ConnectorConfiguration.IsConfigValid()
                        && l.IsUsingServices == true
                        && Instance.ReadMetaDataFromAX == true
                        && l.AxDatabaseDataSource.DataSourceVersion == itemDSVer).FirstOrDefault();


                    // Example: versions "6.3" then "10.0", both matched. 6.3 >= -1 sets _maxDS to
                    // "6.3", then 10 >= 6.3 replaces it with "10.0". With >=, an equal version
                    // also replaces the earlier choice.
                    if (SrcNew != null && double.Parse(SrcNew.AxDatabaseDataSource.DataSourceVersion, CultureInfo.InvariantCulture) >= double.Parse(_maxDS, CultureInfo.InvariantCulture))
                    {
                        _maxDS = SrcNew.AxDatabaseDataSource.DataSourceVersion;
                        this.newDatasource = SrcNew;
                    }
                    else
                    {
                        // If nothing qualifies for online reading, a file-mode services source of
                        // this version is taken. It may be null, and _maxDS is again not raised.
                        SrcNew = AXDataSources.Where(l => l.ConnectorConfiguration.IsConfigValid()
                                                            && l.IsUsingServices == true
                                                            && Instance.ReadMetaDataFromAX == false
                                                            && l.AxDatabaseDataSource.DataSourceVersion == itemDSVer).FirstOrDefault();
                        this.newDatasource = SrcNew;
                    }
                }
            }

            // If no source was picked, the highest version is used, compared as a number, so
            // "10.0" sorts above "6.3". With no connector "-1" stays, and the version check below
            // returns false.
            if (_maxDS == "-1")
            {
                _maxDS = _distSources.DefaultIfEmpty(_maxDS).OrderBy(l => double.Parse(l, CultureInfo.InvariantCulture)).Last();
            }

            // Takes the first connector whose version equals the chosen string. A null here throws
            // later at OpenConnection or in the warning.
            _dynamicsDatabaseConnector = DataSourceConnectors.Where(l => l.DataSource.DataSourceVersion == _maxDS).FirstOrDefault();

            if (this.newDatasource != null)
            {
                _maxDSid = newDatasource.ID;
                dynamicsConnector = Connector.GetAXDatabaseConnector((DatabaseDataSource)this.newDatasource.AxDatabaseDataSource);

                //online load only
                axConnectorFactory = new AXConnectorFactory();
                if (newDatasource is AXDataSourceNew && newDatasource.ConnectorConfiguration.IsConfigValid())
                {
                    axConnector = (AXConnectorBase)
                        axConnectorFactory.GetConnector(this.newDatasource.AXVersion, this.newDatasource.ConnectorConfiguration, logger);
                }
                else if (newDatasource is AXDataSourceLegacy && newDatasource.AXVersion == AXVersion.V2009)
                {
                    axConnector = (AXConnectorBase)
                        axConnectorFactory.GetConnector(this.newDatasource.AXVersion, this.newDatasource.ConnectorConfiguration, logger);
                }
            }

            //Check Dynamics Version and exit if DS not compatible
            string[] _versionNoParts = _maxDS.Split(".".ToCharArray());
            // The major version is the text before the first dot, so "6.3" gives "6" and "10.0"
            // gives "10". int.Parse then compares numbers, so 10 is not below 5.
            string _versionNo = _versionNoParts[0];

            List<SLangDesc> _langInfo = new List<SLangDesc>();

            // Versions with a major part below 5 are rejected. ERROR_302 names the
            // DynamicsVersions entry whose value list contains the version string.
            if (int.Parse(_versionNo) < 5)
            {
                // FirstOrDefault may be null if no version entry contains the string, and then
                // .Key throws.
                var db = Instance.DynamicsVersions.Where(l => (l.Value.Contains(_maxDS))).ToArray();
                logger.LogErrorWithParams("ERROR_302", db.FirstOrDefault().Key);

                return false;
            }
            else
            {
                //if DS not online and DS scripted in folder read from file else try offline connection ...
                if (!this.Instance.IsFOCloud)
                {
                    // Every instance except a cloud FO instance opens the ERP database here. A
                    // failed open returns false at once.
                    if (!this._dynamicsDatabaseConnector.OpenConnection(true, true))
                        return false;
                }

                // In file mode, metadata comes from the compressed files saved by an earlier
                // online run.
                if (Instance.ReadMetaDataFromAX == false)
                {
                    // File mode needs no service connector: the lists come from the compressed
                    // files. An empty tables or enums list then ends the run through isMDError.
                    if (!metaDataDeserializeFromFile())
                        return false;

                    //test null metadata ...
                    if (isMDError())
                        return false;

                    //legacy or new online
                }
                else if (newDatasource != null && newDatasource is AXDataSourceNew && newDatasource.ConnectorConfiguration.IsConfigValid() && Instance.ReadMetaDataFromAX == true)
                {
                    // Online load for new-style sources. getOnlineMetaData also writes the result
                    // to the files that file mode reads later.
                    if (!getOnlineMetaData(newDatasource))
                        return false;

                    //only 2012 ...
                }
                else if (newDatasource != null && newDatasource is AXDataSourceLegacy && Instance.ReadMetaDataFromAX == true && _versionNo == "5")
                {
                    // The legacy online load is taken only when the major version is exactly "5".
                    if (!getOnlineMetaData(newDatasource))
                        return false;
                }
                else
                {
                    // No usable path: online reading was requested but no source was chosen, or
                    // the chosen source is neither type handled above. The run stops with a
                    // warning before anything is written.
                    logger.LogWarning("WARNING_62", _dynamicsDatabaseConnector.DataSource.ID);
                    return false;
                }

                //load meta data into SQL ...
                logger.LogProgress(92);
                ct.ThrowIfCancellationRequestedOrPause();
                // Steps run in order: base insert, then field size update, then customizations on
                // top, then the custom procedure. Customizations must follow the base insert, or
                // they would be overwritten.
                DSMetaDataInsertToTargetDB();

                //update ms sql meta data field length ...
                logger.LogProgress(94);
                logger.LogInfo("INFO_52", "Updating MetaData field size ...");
                // The bool result is not checked; this step either completes or throws, with
                // ERROR_279 for non-BI4 failures.
                UpdateMetaDataTablesColumnsFieldSize(ct);

                logger.LogProgress(95);
                ct.ThrowIfCancellationRequestedOrPause();
                // customizationMetaData returns true or throws, so a failing customization ends
                // the run with an exception rather than a false return.
                if (!customizationMetaData()) return false;

                logger.LogProgress(98);
                logger.LogInfo("INFO_52", "Executing custom stored procedure ...");
                // Runs last, so the custom procedure sees both the base rows and the
                // customizations.
                ExecuteCustomStoreProcedure();

                logger.LogInfo("INFO_145", true);
            }
            return true;
        }

        #endregion

        #region PowerBI Datamart And External Datasource Metadata

        /// <summary>
        /// Full refresh used by Execute. Rows from all datamarts are collected first, with a
        /// cancellation check before each. Only then is the table emptied and refilled, so an error
        /// during collection leaves the previous rows in place.
        /// </summary>
        private void GetPbiDatamartMetadata(BI4CancellationToken cancellationToken)
        {
            List<PbiDatamartMetaTable> resMetaData = new List<PbiDatamartMetaTable>();
            foreach (PbiDatamartDataSource pbiDm in Instance.PbiDatamartDataSources)
            {
                cancellationToken.ThrowIfCancellationRequestedOrPause();
                resMetaData.AddRange(CollectRecords(pbiDm));
            }

            cancellationToken.ThrowIfCancellationRequestedOrPause();
            if (!this.DataWarehouseConnector.IsConnectionOpen()) this.DataWarehouseConnector.OpenConnection(true, false);

            string _isTableExist = DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(DatabaseSqlScripts.CheckTableExistance("metadata", "PowerBIDatamartTables"))?.ToString();
            if (string.IsNullOrEmpty(_isTableExist)) DataWarehouseConnector.ExecuteStoredProcedure("metadata.CreateTablePowerBIDatamartTables");

            // The full load truncates the table and rewrites every datamart from the rows just
            // collected. A datamart that fails to connect ends up with no rows.
            string deleteQuery = "TRUNCATE TABLE [metadata].[PowerBIDatamartTables]";

            using (SqlCommand cmd = this.DataWarehouseConnector.GetCommand(deleteQuery))
            {
                cmd.ExecuteNonQuery();
            }

            this.DataWarehouseConnector.InsertPbiDatamartMetaTablesToDb(resMetaData);
        }

        /// <summary>
        /// Reads every column of the datamart's model schema and returns one row per column. Each
        /// row carries profile 1, the datamart ID and name, and the staging schema name as Schema.
        /// A failed open logs WARNING_W1 and returns an empty list; query errors are rethrown.
        /// </summary>
        private List<PbiDatamartMetaTable> CollectRecords(PbiDatamartDataSource pbiDm)
        {
            List<PbiDatamartMetaTable> collectPbiMetaData = new List<PbiDatamartMetaTable>();
            try
            {
                // The data source is cast to DataSourceBase for the factory call. The using block
                // disposes the connector on every path, including the early return.
                IPbiDatamartDatabaseConnector _pbiDatabaseConnector = this.Connector.GetPbiDatamartDatabaseConnector((DataSourceBase)pbiDm.PbiDatamartDatabaseDataSource);
                using (_pbiDatabaseConnector)
                {
                    if (!_pbiDatabaseConnector.OpenConnection(true, false))
                    {
                        this.logger.LogWarning("WARNING_W1", pbiDm.PbiDatamartDatabaseDataSource.ServerConnectionString);
                        return collectPbiMetaData;
                    }

                    // Rows are tagged with the staging schema name, while the query always reads
                    // the model schema.
                    string _schema = pbiDm.StagingSchemaName;

                    int _datamartId = pbiDm.DatamartId;
                    string _datamartName = pbiDm.FriendlyName;

                    string queryString = @"SELECT [TableName] = c.TABLE_NAME,
                                                        [FieldName] = c.COLUMN_NAME,
                                                        [FieldType] = c.DATA_TYPE,
                                                        [FieldLen] = c.CHARACTER_MAXIMUM_LENGTH
                                                        FROM INFORMATION_SCHEMA.COLUMNS c
                                                        WHERE c.TABLE_SCHEMA = 'model'";

                    // Both branches run the same query with the same SqlClient command.
                    if (pbiDm.PbiDatamartDatabaseDataSource.Credentials.AuthenticationType == AuthenticationType.Sql)
                    {
                        using (Microsoft.Data.SqlClient.SqlCommand cmd = _pbiDatabaseConnector.GetCommand(queryString))
                        {
                            using (Microsoft.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // Data returns the named column as a string, which the
                                    // TryParse below relies on. For max-length types SQL Server
                                    // reports CHARACTER_MAXIMUM_LENGTH as -1, so such fields get
                                    // FieldLen -1 rather than 0.
                                    string tableStage = reader.Data("TableName");
                                    string fieldName = reader.Data("FieldName");
                                    string fieldType = reader.Data("FieldType");
                                    // FieldLen is NULL for non-character types; TryParse then
                                    // leaves 0.
                                    int.TryParse(reader.Data("FieldLen"), out int fieldLen);

                                    PbiDatamartMetaTable metaData =
                                        new PbiDatamartMetaTable
                                        {
                                            Profile = 1,
                                            DatamartID = _datamartId,
                                            DatamartName = _datamartName,
                                            Schema = _schema,
                                            TableName = tableStage,
                                            FieldName = fieldName,
                                            FieldType = fieldType,
                                            FieldLen = fieldLen,
                                        };
                                    collectPbiMetaData.Add(metaData);
                                }
                            }
                        }
                    }
                    else
                    {
                        using (SqlCommand cmd = _pbiDatabaseConnector.GetCommand(queryString))
                        {
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    string tableStage = reader.Data("TableName");
                                    string fieldName = reader.Data("FieldName");
                                    string fieldType = reader.Data("FieldType");
                                    int.TryParse(reader.Data("FieldLen"), out int fieldLen);

                                    PbiDatamartMetaTable metaData =
                                        new PbiDatamartMetaTable
                                        {
                                            Profile = 1,
                                            DatamartID = _datamartId,
                                            DatamartName = _datamartName,
                                            Schema = _schema,
                                            TableName = tableStage,
                                            FieldName = fieldName,
                                            FieldType = fieldType,
                                            FieldLen = fieldLen,
                                        };
                                    collectPbiMetaData.Add(metaData);
                                }
                            }
                        }
                    }

                }//using

            } catch (Exception ex)
            {
                throw;
            }

            return collectPbiMetaData;
        }

        /// <summary>
        /// Returns one entry per table in the model schema, each tagged with the staging schema
        /// name. If the open fails the list is empty; an exception after that returns whatever rows
        /// were read before it.
        /// </summary>
        private List<PbiDatamartTable> CollectTables(PbiDatamartDataSource pbiDm)
        {
            List<PbiDatamartTable> collectPbiTablesData = new List<PbiDatamartTable>();
            try
            {
                IPbiDatamartDatabaseConnector _pbiDatabaseConnector = this.Connector.GetPbiDatamartDatabaseConnector((DataSourceBase)pbiDm.PbiDatamartDatabaseDataSource);
                using (_pbiDatabaseConnector)
                {
                    if (!_pbiDatabaseConnector.OpenConnection(true, false))
                    {
                        this.logger.LogWarning("WARNING_W1", pbiDm.PbiDatamartDatabaseDataSource.ServerConnectionString);
                        return collectPbiTablesData;
                    }

                    string _schema = pbiDm.StagingSchemaName;

                    // INFORMATION_SCHEMA.TABLES lists views as well as base tables, so views in
                    // the model schema appear here too.
                    string queryString = @"SELECT [TableName] = c.TABLE_NAME 
                                                        FROM INFORMATION_SCHEMA.TABLES c
                                                        WHERE c.TABLE_SCHEMA = 'model'";

                    if (pbiDm.PbiDatamartDatabaseDataSource.Credentials.AuthenticationType == AuthenticationType.Sql)
                    {
                        using (Microsoft.Data.SqlClient.SqlCommand cmd = _pbiDatabaseConnector.GetCommand(queryString))
                        {
                            using (Microsoft.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    string tableStage = reader.Data("TableName");

                                    PbiDatamartTable metaData =
                                        new PbiDatamartTable
                                        {
                                            Schema = _schema,
                                            TableName = tableStage
                                        };
                                    collectPbiTablesData.Add(metaData);
                                }
                            }
                        }
                    }
                    else
                    {
                        using (SqlCommand cmd = _pbiDatabaseConnector.GetCommand(queryString))
                        {
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    string tableStage = reader.Data("TableName");

                                    PbiDatamartTable metaData =
                                        new PbiDatamartTable
                                        {
                                            Schema = _schema,
                                            TableName = tableStage
                                        };
                                    collectPbiTablesData.Add(metaData);
                                }
                            }
                        }
                    }
                }//using

            }
            catch (Exception ex)
            {

            }

            return collectPbiTablesData;
        }

        /// <summary>
        /// Every column comes back ticked, so a preview built straight from this list selects all
        /// columns of the table.
        /// </summary>
        private List<PbiDatamartColumn> CollectColumns(PbiDatamartDataSource pbiDm, PbiDatamartTable pbiTb)
        {
            List<PbiDatamartColumn> collectPbiColumnsData = new List<PbiDatamartColumn>();
            try
            {
                IPbiDatamartDatabaseConnector _pbiDatabaseConnector = this.Connector.GetPbiDatamartDatabaseConnector((DataSourceBase)pbiDm.PbiDatamartDatabaseDataSource);
                using (_pbiDatabaseConnector)
                {
                    if (!_pbiDatabaseConnector.OpenConnection(true, false))
                    {
                        this.logger.LogWarning("WARNING_W1", pbiDm.PbiDatamartDatabaseDataSource.ServerConnectionString);
                        return collectPbiColumnsData;
                    }

                    string _schema = pbiDm.StagingSchemaName;

                    // The table name is sent as a parameter. A null name becomes an empty string,
                    // which matches no table and gives an empty list.
                    string queryString = @"SELECT [ColumnName] = c.COLUMN_NAME,[ColumnType] = c.DATA_TYPE
                                                        FROM INFORMATION_SCHEMA.COLUMNS c
                                                        WHERE c.TABLE_SCHEMA = 'model' AND c.TABLE_NAME=@tableName";
                    if (pbiDm.PbiDatamartDatabaseDataSource.Credentials.AuthenticationType == AuthenticationType.Sql)
                    {
                        using (Microsoft.Data.SqlClient.SqlCommand cmd = _pbiDatabaseConnector.GetCommand(queryString))
                        {
                            cmd.Parameters.AddWithValue("@tableName", pbiTb.TableName ?? string.Empty);
                            using (Microsoft.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    string column = reader.Data("ColumnName");
                                    string type = reader.Data("ColumnType");
                                    bool check = true;

                                    PbiDatamartColumn colMetaData =
                                        new PbiDatamartColumn
                                        {
                                            ColumnName = column,
                                            ColumnType = type,
                                            IsChecked = check
                                        };
                                    collectPbiColumnsData.Add(colMetaData);
                                }
                            }
                        }
                    }
                    else
                    {
                        using (SqlCommand cmd = _pbiDatabaseConnector.GetCommand(queryString))
                        {
                            cmd.Parameters.AddWithValue("@tableName", pbiTb.TableName ?? string.Empty);
                            using (SqlDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    string column = reader.Data("ColumnName");
                                    string type = reader.Data("ColumnType");
                                    bool check = true;

                                    PbiDatamartColumn colMetaData =
                                        new PbiDatamartColumn
                                        {
                                            ColumnName = column,
                                            ColumnType = type,
                                            IsChecked = check
                                        };
                                    collectPbiColumnsData.Add(colMetaData);
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {

            }

            return collectPbiColumnsData;
        }

        /// <summary>
        /// Builds a DataTable whose columns are the ticked column names, all typed string, and
        /// fills it with up to 20 rows from the model-schema table. With a null list or no ticked
        /// column, no query runs and the table is empty with no columns; a failed open also returns
        /// it empty.
        /// </summary>
        private DataTable CollectColumnsWithPreview(PbiDatamartDataSource pbiDm, PbiDatamartTable pbiTb, List<PbiDatamartColumn> pbiCl)
        {
            DataTable dp = new DataTable();
            try
            {
                IPbiDatamartDatabaseConnector _pbiDatabaseConnector = this.Connector.GetPbiDatamartDatabaseConnector((DataSourceBase)pbiDm.PbiDatamartDatabaseDataSource);
                using (_pbiDatabaseConnector)
                {
                    if (!_pbiDatabaseConnector.OpenConnection(true, false))
                    {
                        this.logger.LogWarning("WARNING_W1", pbiDm.PbiDatamartDatabaseDataSource.ServerConnectionString);
                        return dp;
                    }

                    string _schema = pbiDm.StagingSchemaName;

                    string _columnsFilter = string.Empty;
                    if (pbiCl != null)
                    {
                        foreach (string columnFilter in pbiCl.Where(x => x.IsChecked).Select(x => x.ColumnName))
                        {
                            // DataTable column names must be unique. A column name ticked twice
                            // makes Columns.Add throw, and the catch below rethrows that
                            // exception.
                            DataColumn dc = new DataColumn();
                            dc.ColumnName = columnFilter;
                            dc.DataType = typeof(string);
                            dp.Columns.Add(dc);

                            if (!string.IsNullOrEmpty(_columnsFilter)) _columnsFilter += ", ";
                            // Column names are bracket-quoted with ] doubled, so names with spaces
                            // or brackets stay one identifier.
                            _columnsFilter += "[" + columnFilter?.Replace("]", "]]") + "]";
                        }                       
                    }

                    // sanity check if no columns then do not execute the query ...
                    if (!string.IsNullOrEmpty(_columnsFilter))
                    {
                        // TOP 20 limits the preview to 20 rows of the model schema; every value is
                        // stored as a string.
                        string queryString = @"SELECT TOP 20 " + _columnsFilter + " FROM [model].[" + pbiTb.TableName?.Replace("]", "]]") + "]";
                        if (pbiDm.PbiDatamartDatabaseDataSource.Credentials.AuthenticationType == AuthenticationType.Sql)
                        {
                            using (Microsoft.Data.SqlClient.SqlCommand cmd = _pbiDatabaseConnector.GetCommand(queryString))
                            {
                                using (Microsoft.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
                                {
                                    while (reader.Read())
                                    {
                                        var dr = dp.NewRow();

                                        foreach (DataColumn dc in dp.Columns)
                                        {
                                            // Each value is copied by column name as a string, so
                                            // numbers and dates show in the preview as text.
                                            dr[dc.ColumnName] = reader.Data(dc.ColumnName);
                                        }

                                        dp.Rows.Add(dr);
                                    }
                                }
                            }
                        }
                        else
                        {
                            using (SqlCommand cmd = _pbiDatabaseConnector.GetCommand(queryString))
                            {
                                using (SqlDataReader reader = cmd.ExecuteReader())
                                {
                                    while (reader.Read())
                                    {
                                        var dr = dp.NewRow();

                                        foreach (DataColumn dc in dp.Columns)
                                        {
                                            dr[dc.ColumnName] = reader.Data(dc.ColumnName);
                                        }

                                        dp.Rows.Add(dr);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw;
            }

            return dp;
        }

        /// <summary>
        /// Returns one row per column of every schema except sys in the external database, with
        /// length, precision and scale. TryParse turns NULL values into 0. A failed open logs
        /// WARNING_W1 and returns an empty list; query errors are rethrown.
        /// </summary>
        private List<ExternalDataSourceMetaTable> CollectExternalRecords(ExternalDataSource externalDataSource)
        {
            List<ExternalDataSourceMetaTable> collectMetaData = new List<ExternalDataSourceMetaTable>();
            try
            {
                IDatabaseConnector dataSourceDatabaseConnector = this.Connector.GetDatabaseConnector(externalDataSource);
                using (dataSourceDatabaseConnector)
                {
                    if (!dataSourceDatabaseConnector.OpenConnection(true, false))
                    {
                        this.logger.LogWarning("WARNING_W1", externalDataSource.ServerInstanceName);
                        return collectMetaData;
                    }

                    int extDtsId = externalDataSource.ExternalDataSourceId;
                    // The server type is stored as the enum member's name.
                    string serverType = externalDataSource.ServerType.ToString();
                    string server = externalDataSource.ServerInstanceName;
                    string database = externalDataSource.DatabaseName;
                    string extSchema = externalDataSource.Schema;
                    bool schemaMode = externalDataSource.SchemaMode;
                    string friendlyName = externalDataSource.FriendlyName;

                    string queryString = @"SELECT [TableName] = c.TABLE_NAME, 
                                                               [TableSchema] = c.TABLE_SCHEMA,
                                                               [FieldName] = c.COLUMN_NAME,
                                                               [FieldType] = c.DATA_TYPE,
                                                               [FieldLen] = c.CHARACTER_MAXIMUM_LENGTH,
                                                               [NumericPrecision] = c.NUMERIC_PRECISION,
                                                               [NumericScale] = c.NUMERIC_SCALE
                                           FROM INFORMATION_SCHEMA.COLUMNS c
                                           WHERE c.TABLE_SCHEMA <> 'sys'";

                    using (SqlCommand cmd = dataSourceDatabaseConnector.GetCommand(queryString))
                    {
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string tableName = reader.Data("TableName");
                                string tableSchema = reader.Data("TableSchema");
                                string fieldName = reader.Data("FieldName");
                                string fieldType = reader.Data("FieldType");
                                int.TryParse(reader.Data("FieldLen"), out int fieldLen);

                                int.TryParse(reader.Data("NumericPrecision"), out int _numericPrecision);
                                int.TryParse(reader.Data("NumericScale"), out int _numericScale);
                               
                                // In schema mode Schema is the configured schema. Otherwise it is
                                // the configured schema joined to the source schema: "ext" and
                                // "dbo" give "ext_dbo".
                                ExternalDataSourceMetaTable metaData =
                                    new ExternalDataSourceMetaTable
                                    {
                                        ExternalDataSourceID = extDtsId,
                                        FriendlyName = friendlyName,
                                        ServerType = serverType,
                                        Server = server,
                                        Database = database,
                                        Schema = schemaMode ? extSchema : extSchema + "_" + tableSchema,
                                        TableSchema = tableSchema,
                                        TableName = tableName,
                                        FieldName = fieldName,
                                        FieldType = fieldType,
                                        FieldLen = fieldLen,
                                        NumericPrecision = _numericPrecision,
                                        NumericScale = _numericScale
                                    };
                                collectMetaData.Add(metaData);
                            }
                        }
                    }


                }//using

            }
            catch (Exception ex)
            {
                throw;
            }

            return collectMetaData;
        }

        /// <summary>
        /// Lists the tables and views of every schema except sys, each with its schema. A failed
        /// open returns an empty list.
        /// </summary>
        private List<ExternalDataSourceTable> CollectExternalTables(ExternalDataSource externalDataSource)
        {
            List<ExternalDataSourceTable> collectMetaTablesData = new List<ExternalDataSourceTable>();
            try
            {
                IDatabaseConnector dataSourceDatabaseConnector = this.Connector.GetDatabaseConnector(externalDataSource);
                using (dataSourceDatabaseConnector)
                {
                    if (!dataSourceDatabaseConnector.OpenConnection(true, false))
                    {
                        this.logger.LogWarning("WARNING_W1", externalDataSource.ServerInstanceName);
                        return collectMetaTablesData;
                    }

                    string queryString = @"SELECT [TableName] = c.TABLE_NAME, 
                                               [TableSchema] = c.TABLE_SCHEMA
                                                        FROM INFORMATION_SCHEMA.TABLES c
                                           WHERE c.TABLE_SCHEMA <> 'sys'";

                    using (SqlCommand cmd = dataSourceDatabaseConnector.GetCommand(queryString))
                    {
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string tableName = reader.Data("TableName");
                                string tbSchema = reader.Data("TableSchema");
                                ExternalDataSourceTable metaData =
                                    new ExternalDataSourceTable
                                    {
                                        Schema = tbSchema,
                                        TableName = tableName
                                    };
                                collectMetaTablesData.Add(metaData);
                            }
                        }
                    }
                }//using

            }
            catch (Exception ex)
            {

            }

            return collectMetaTablesData;
        }

        /// <summary>
        /// Both schema and table name are sent as parameters, so a table name that exists in
        /// several schemas matches only the requested one. A null schema or name becomes an empty
        /// string and matches nothing.
        /// </summary>
        private List<ExternalDataSourceColumn> CollectExternalColumns(ExternalDataSource externalDataSource, ExternalDataSourceTable externalDataSourceTable)
        {
            List<ExternalDataSourceColumn> collectMetaData = new List<ExternalDataSourceColumn>();
            try
            {
                IDatabaseConnector dataSourceDatabaseConnector = this.Connector.GetDatabaseConnector(externalDataSource);
                using (dataSourceDatabaseConnector)
                {
                    if (!dataSourceDatabaseConnector.OpenConnection(true, false))
                    {
                        this.logger.LogWarning("WARNING_W1", externalDataSource.ServerInstanceName);
                        return collectMetaData;
                    }

                    string queryString = @"SELECT [ColumnName] = c.COLUMN_NAME,[ColumnType] = c.DATA_TYPE
                                                        FROM INFORMATION_SCHEMA.COLUMNS c
                                                        WHERE c.TABLE_SCHEMA = @tableSchema AND c.TABLE_NAME = @tableName";

                    using (SqlCommand cmd = dataSourceDatabaseConnector.GetCommand(queryString))
                    {
                        cmd.Parameters.AddWithValue("@tableSchema", externalDataSourceTable.Schema ?? string.Empty);
                        cmd.Parameters.AddWithValue("@tableName", externalDataSourceTable.TableName ?? string.Empty);
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string column = reader.Data("ColumnName");
                                string type = reader.Data("ColumnType");
                                bool check = true;

                                ExternalDataSourceColumn colMetaData =
                                    new ExternalDataSourceColumn
                                    {
                                        ColumnName = column,
                                        ColumnType = type,
                                        IsChecked = check
                                    };
                                collectMetaData.Add(colMetaData);
                            }
                        }
                    }


                }//using

            }
            catch (Exception ex)
            {

            }

            return collectMetaData;
        }

        #endregion

        #region Exec Method

        /// <summary>
        /// Runs [setup].[MetaDataCustomExecute] without parameters when it exists in the warehouse.
        /// Errors other than BI4Exception become ERROR_317.
        /// </summary>
        private void ExecuteCustomStoreProcedure()
        {
            try
            {
                // The custom procedure runs only if it exists; COUNT returns "0" when it does not.
                var _setupCustomProcedureExist = DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(
                            "SELECT COUNT(*)  FROM   sysobjects  WHERE  id = object_id(N'[setup].[MetaDataCustomExecute]') ");
                logger.LogProgress(95);
                // The count comes back as an object and is compared as text; any count other than
                // "0" runs the procedure.
                if (_setupCustomProcedureExist.ToString() != "0")
                {
                    if (!this.DataWarehouseConnector.IsConnectionOpen())
                    {
                        this.DataWarehouseConnector.OpenConnection(true, false);
                    }

                    DataWarehouseConnector.ExecuteProcedureWithParams("setup.MetaDataCustomExecute", null);
                }
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_317", ex.Message, ex.InnerException, "DSMetaData.ExecuteCustomStoreProcedure");
            }
        }

        /// <summary>
        /// Returns true or throws. Non-BI4 failures become ERROR_279.
        /// </summary>
        private bool UpdateMetaDataTablesColumnsFieldSize(BI4CancellationToken ct)
        {
            try
            {
                if (!this.DataWarehouseConnector.IsConnectionOpen())
                {
                    this.DataWarehouseConnector.OpenConnection(true, false);
                }
                ct.ThrowIfCancellationRequestedOrPause();
                DataWarehouseConnector.UpdateMetaDataTablesColumnsFieldSize();
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_279", ex.Message, ex.InnerException, "DSMetaData.UpdateMetaDataTablesColumnsFieldSize");
            }

            return true;
        }

        /// <summary>
        /// Opens the warehouse if needed and checks for cancellation. It then has the warehouse
        /// connector create the standard tables-and-columns objects before inserting standardTC
        /// with its large-data insert. Failures are wrapped as ERROR_278.
        /// </summary>
        private void InsertStandardDSTablesColumns(BI4CancellationToken ct, List<TableStructure> standardTC)
        {
            try
            {
                if (!this.DataWarehouseConnector.IsConnectionOpen())
                {
                    this.DataWarehouseConnector.OpenConnection(true, false);
                }
                ct.ThrowIfCancellationRequestedOrPause();
                DataWarehouseConnector.CreateStandardDSTablesColums();

                DataWarehouseConnector.BI4MetaDataProfile1InsertToTargetDBLargeData(standardTC);

            }

            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_278", ex.Message, ex.InnerException, "DSMetaData.InsertStandardDSTablesColumns");
            }
        }

        /// <summary>
        /// Logs the selected languages, then loads metadata through DSMetaDataGet. It checks that
        /// both tables and enums came back before saving them to the compressed files. Because the
        /// save comes after the check, an empty result never replaces files from an earlier good
        /// run.
        /// </summary>
        private bool getOnlineMetaData(AXDataSource axDS)
        {
            string langInfo = string.Empty;
            try
            {
                langInfo = getSelectedAXLang(axDS);

                logger.LogInfo("INFO_146", true, langInfo);
                ct.ThrowIfCancellationRequestedOrPause();

                DSMetaDataGet(axDS.AxDatabaseDataSource.DataSourceVersion, axDS.AxDatabaseDataSource.AXDataSourceLanguages);

                //check if data was loaded correctly
                if (isMDError())
                {
                    logger.LogError("ERROR_303", "", "");
                    return false;
                }

                logger.LogProgress(89);
                DSMetaDataSerializeToFile();
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation is rethrown unwrapped, so the general catch below does not turn it
                // into ERROR_303.
                ex.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_303", ex.Message, ex.InnerException, "DSMetaData.getOnlineMetaData");
            }

            return true;
        }

        /// <summary>
        /// True when either list is null or empty. A usable load needs both table rows and enum
        /// rows.
        /// </summary>
        private bool isMDError()
        {
            if ((BI4MDTables == null || BI4MDTables.Count < 1)
                            || (BI4MDEnums == null || BI4MDEnums.Count < 1))
            {
                // no data ...
                return true;
            }

            return false;
        }

        /// <summary>
        /// Online pipeline. It gets table names from the service and removes excluded ones, then
        /// fetches table metadata in batches. Next come table and field translations, enum lists
        /// per language with their language-specific metadata, and index flags from the database.
        /// Finally the profile step builds BI4MDTables and BI4MDEnums from all of this.
        /// </summary>
        private void DSMetaDataGet(string _maxDSVer, List<SLangDesc> _langInfo)
        {
            List<string> _tableNamesPartNot = new List<string>();
            List<TranslationsTablesFields> _tablesTransl = null;
            List<AXEnumTranslation> _EnumTranslations = null;
            List<AXEnumTranslation> _ArrayEnumMetaDataSetFirstLang = null;

            // Only languages marked IsSelected take part. With none selected there are no enum
            // translations and no translated labels, though unlabeled tables still get their
            // English row in getTranslationsTablesFields.
            List<SLangDesc> _selectedLang = _langInfo.Where(l => l.IsSelected == true).ToList(); ;
            List<string> _tblNames = null;
            try
            {
                logger.LogProgress(3);
                ct.ThrowIfCancellationRequestedOrPause();

                //make list of excluded Table Ids to avoid xml deserialization errors ...
                List<string> excludedTableIds = new List<string>();

                // The exclusion file is optional; without it no table name is removed.
                if (FileSystemProxy.FileExists(InsFolderHelper.mdExcludeTableIdFileName))
                {
                    excludedTableIds =  new HelperMetaData
                                      (Instance.InstancePath).ReadExcludedTablesFromFile();                   
                }

                // The version is parsed with the invariant culture, so "6.3" works under any
                // locale.
                if (Convert.ToDouble(_maxDSVer, CultureInfo.InvariantCulture) >= 5)
                {
                    logger.LogProgress(5);
                    ct.ThrowIfCancellationRequestedOrPause();

                    logger.LogInfo("INFO_147", true);
                    // Uses the service connector created in GetAxMetadata.
                    _tblNames = axConnector.GetAllAXTableNames();
                    logger.LogInfo("INFO_148", true, _tblNames.Count.ToString());

                    //exclude tables from this list...
                    var exclteIds = new List<string>();
                    foreach(string exT in excludedTableIds)
                    {
                        exclteIds.Add(exT);
                    }

                    logger.LogProgress(11);
                    ct.ThrowIfCancellationRequestedOrPause();

                    // Table names listed in the exclusion file are removed before metadata is
                    // requested.
                    _tblNames = new List<string>(_tblNames.Except(exclteIds));
                    logger.LogInfo("INFO_149", true);

                    // getMetaData returns true or throws, so this early return is never taken.
                    if (!getMetaData(_tblNames, ct)) return;

                    //serialize DSMetaTables
                    FileXmlSerializer.Serialize("DSMetaTables.xml", DSMetaTables, false);
                    logger.LogInfo("INFO_150", DSMetaTables.Count.ToString());

                    //kreiranje txt loga izvrsenja DSmetaTables
                    using (StreamWriter streamWriter = FileSystemProxy.GetStreamWriter(InsFolderHelper.mdTableIdLogFileName, true))
                    {
                        //pisanje vremena logovanja i exceptiona
                        streamWriter.WriteLine("*");
                        // Each run writes a separator line, the local time and then one line per
                        // loaded table name.
                        streamWriter.WriteLine(string.Format("********** {0} **********", DateTime.Now));

                        foreach (string tableName in DSMetaTables.Select(x => x.Name))
                        {
                            streamWriter.WriteLine(tableName);
                        }
                        streamWriter.Flush();
                        streamWriter.Close();
                    }

                    ct.ThrowIfCancellationRequestedOrPause();

                    // Translations are built from DSMetaTables' table and field label IDs, so they
                    // must come after the table metadata is complete. This call also replaces
                    // axConnector, and the enum calls below use the replacement.
                    _tablesTransl = new List<TranslationsTablesFields>(getTranslationsTablesFields(_selectedLang, ct));
                    logger.LogProgress(53);
                    ct.ThrowIfCancellationRequestedOrPause();

                    #region Enumerator Meta Data

                    List<AXEnum> _EnumMetaData = null;
                    _EnumTranslations = new List<AXEnumTranslation>();
                    _ArrayEnumMetaDataSetFirstLang = new List<AXEnumTranslation>();

                    // The same enum list is built again for each selected language; the translated
                    // values are fetched in the next loop.
                    foreach (SLangDesc item in _selectedLang)
                    {
                        logger.LogInfo("INFO_153", true, item.LCID.ToString());
                        AXEnumTranslation _EnumTranslation = null;
                        _EnumMetaData = new List<AXEnum>();

                        foreach (STableMetadata itemTable in DSMetaTables)
                        {
                            foreach (SFieldMetadata itemFiled in itemTable.Fields)
                            {
                                // Fields with EnumID 3930 are skipped, so that enum never gets any
                                // metadata.
                                if (itemFiled.EnumID == 3930) //Workaround for AcademicTitleType Enums never initialized. (fastfix)
                                    continue;
                                // Builds a list of distinct enums, one per EnumID, taking the
                                // first field seen. Name is the field's name, not the enum's.
                                if (itemFiled.FieldType == ESFieldType.Enum && !_EnumMetaData.Any(l => l.Id == itemFiled.EnumID))
                                {
                                    AXEnum _enumMetaData = new AXEnum();
                                    _enumMetaData.Id = itemFiled.EnumID;
                                    _enumMetaData.Name = itemFiled.Name;
                                    _enumMetaData.LabelID = itemFiled.LabelId;
                                    _EnumMetaData.Add(_enumMetaData);
                                }
                            }
                        }

                        // Each language gets its own copy of the enum list, tagged with the
                        // language's ISO code; getMetaDataEnums later sends that code to the
                        // service.
                        _EnumTranslation = new AXEnumTranslation();
                        _EnumTranslation.Language = item.ISOCode;
                        _EnumTranslation.AXEnums = new List<AXEnum>(_EnumMetaData);

                        _ArrayEnumMetaDataSetFirstLang.Add(_EnumTranslation);
                        logger.LogInfo("INFO_154", true, item.LCID.ToString());
                    }

                    // Second pass: one service call per language asks for the metadata of that
                    // language's enum list. The returned list is stored under the same language
                    // code.
                    foreach (AXEnumTranslation itemArrayEnumTranslation in _ArrayEnumMetaDataSetFirstLang)
                    {
                        logger.LogInfo("INFO_155", true, itemArrayEnumTranslation.Language);
                        
                        List<AXEnum> _EnumMetaData2 = new List<AXEnum>();

                        _EnumMetaData2 = getMetaDataEnums(itemArrayEnumTranslation.AXEnums, itemArrayEnumTranslation.Language);

                        AXEnumTranslation _EnumTranslation = new AXEnumTranslation();
                        _EnumTranslation.Language = itemArrayEnumTranslation.Language;
                        _EnumTranslation.AXEnums = new List<AXEnum>(_EnumMetaData2);

                        _EnumTranslations.Add(_EnumTranslation);
                        logger.LogInfo("INFO_156", true, itemArrayEnumTranslation.Language);
                    }

                    #endregion
                    ct.ThrowIfCancellationRequestedOrPause();
                }
                else
                {
                    //handle error - no DS specific code ...
                    logger.LogWarning("WARNING_63", _maxDSVer);
                }

                logger.LogProgress(73);

                // _tblNames stays null when the version is below 5, so this line then throws.
                List<string> _tblNamesUpper = new List<string>(_tblNames.Select(l => l.ToUpper()));

                if (!Instance.IsFOCloud)
                {
                    // Index metadata is read from the database only when the source is not cloud
                    // FO; a cloud source has no direct database connection.
                    List<DSIndexes> _IndColumns = _dynamicsDatabaseConnector.GetIndexesIncColOnDS().Where(l => _tblNamesUpper.Contains(l.TableName.ToUpper())).ToList();
                    logger.LogInfo("INFO_157", true);
                    updateMetaDataIndexes(_IndColumns);
                    logger.LogInfo("INFO_158", true);
                }

                // The profile builder receives only the logger. All inputs go to its two profile
                // methods below, table profiles first.
                DSMetaDataProfiles _configProfile = new DSMetaDataProfiles(logger);

                ct.ThrowIfCancellationRequestedOrPause();

                logger.LogProgress(79);
                // _tableNamesPartNot is never filled, so nothing is logged here.
                for (int i = 0; i < _tableNamesPartNot.Count; i++)
                {
                    logger.LogErrorWithParams("ERROR_305", _tableNamesPartNot[i], InsFolderHelper.mdExcludeTableIdFileName);
                }


                //GenerateMetaData ...
                logger.LogInfo("INFO_159", true);
                // The profiles class builds the final table rows from the raw metadata and the
                // translations. Enums are built second, from the same translations.
                _configProfile.MetaDataTableProfiles(DSMetaTables, _selectedLang, _tablesTransl, _EnumTranslations);
                // The builder's table output replaces the instance list that
                // DSMetaDataInsertToTargetDB and DSMetaDataSerializeToFile read.
                this.BI4MDTables = _configProfile.BI4MetaDataTables;

                logger.LogInfo("INFO_160", true);

                List<BI4MetaDataTable> test = new List<BI4MetaDataTable>();

                logger.LogInfo("INFO_168", true);
                _configProfile.MetaDataEnumProfiles(_selectedLang, _tablesTransl, _EnumTranslations);
                this.BI4MDEnums = _configProfile.BI4MetaDataEnums;
                logger.LogInfo("INFO_169", true);
            }
            catch (OperationCanceledException ex)
            {
                ex.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// For rows whose DataTypeName is exactly "Int32", sets FieldType to "Enum" and EnumId to
        /// the enum's ID when an enum in the chosen language has the field's name, ignoring case.
        /// An empty enum list with rows present makes FirstOrDefault null, and the resulting
        /// exception becomes ERROR_1028.
        /// </summary>
        private void updateAddedTablesColumnsEnums(List<BI4MetaDataTable> TablesDiff, List<AXEnumTranslation> _ArrayEnumMetaData)
        {
            try
            {
                if (TablesDiff.Count > 0)
                {
                    // The language comparison is case-sensitive, so "en-us" is not taken as EN-US;
                    // then the first entry's language is used.
                    var en_us = _ArrayEnumMetaData.Where(l => l.Language == "EN-US").FirstOrDefault();
                    string selectedFirstLang = string.Empty;

                    if (en_us == null)
                    {
                        selectedFirstLang = _ArrayEnumMetaData.FirstOrDefault().Language;
                    }
                    else
                    {
                        selectedFirstLang = en_us.Language;
                    }

                    foreach (BI4MetaDataTable item in TablesDiff.Where(l => l.DataTypeName == "Int32"))
                    {
                        foreach (AXEnumTranslation enums in _ArrayEnumMetaData.Where(l => l.Language == selectedFirstLang))
                        {
                            foreach (AXEnum enum2 in enums.AXEnums)
                            {
                                if (enum2.Name.ToUpper() == item.FieldName.ToUpper())
                                {
                                    item.FieldType = "Enum";
                                    item.EnumId = enum2.Id;
                                    // break leaves only the innermost loop, so the first enum with
                                    // a matching name sets the type and ID.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_1028", e.Message, e.InnerException, "DSMetaData.updateAddedTablesColumnsEnums");
            }
        }

        /// <summary>
        /// Turns each merged-table column that has a ColumnID into a profile-1 row appended to
        /// _MergeTables. The SQL type text is mapped to FieldType, FieldLen and DataTypeName.
        /// Tables are visited in TableNameStage order, and a column of unknown type still adds a
        /// row after a warning.
        /// </summary>
        private void generateDSTablesColumns(List<AXEnumTranslation> _ArrayEnumMetaData, List<BI4MetaDataTable> _MergeTables)
        {
            //--------------BEGIN-------------for added table columns----------
            try
            {
                foreach (MergedTable itemMergeTable in Instance.MergedTableCollection.OrderBy(s => s.TableNameStage))
                {
                    foreach (MergedColumn itemMergeCol in itemMergeTable.MergedColumns.Where(l => l.ColumnID != null))
                    {
                        BI4MetaDataTable newMergeTableItem = new BI4MetaDataTable();

                        newMergeTableItem.TableName = itemMergeTable.TableNameStage;
                        // ColumnID must convert to an int. Otherwise Convert throws and the whole
                        // method fails with ERROR_1027, leaving the rows already added in
                        // _MergeTables.
                        newMergeTableItem.Field = Convert.ToInt32(itemMergeCol.ColumnID);
                        // Trailing underscores are removed from the SQL column name: "Amount__"
                        // becomes "Amount".
                        newMergeTableItem.FieldName = itemMergeCol.ColumnNameSQL.TrimEnd('_');

                        newMergeTableItem.Profile = 1;

                        // Type names are compared in lower case, so "DATETIME" and "datetime" both
                        // match.
                        if (itemMergeCol.Type.ToLower() == "uniqueidentifier")
                        {
                            try
                            {
                                newMergeTableItem.FieldType = "UserType";
                                newMergeTableItem.FieldLen = 45;
                                newMergeTableItem.DataTypeName = "Guid";
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        else if (itemMergeCol.Type.ToLower() == "datetime")
                        {
                            try
                            {
                                newMergeTableItem.FieldType = "UserType";
                                newMergeTableItem.FieldLen = 20;
                                newMergeTableItem.DataTypeName = "DateTime";
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        else if (itemMergeCol.Type.ToLower().StartsWith("numeric("))
                        {
                            // For "numeric(28,12)" the text between the last "(" and the last ","
                            // is "28", so FieldLen is 28 and the scale is not kept. If parsing
                            // fails, FieldType stays UserType while FieldLen and DataTypeName keep
                            // their defaults.
                            newMergeTableItem.FieldType = "UserType";
                            int startPara = itemMergeCol.Type.LastIndexOf("(");
                            int endPara = itemMergeCol.Type.LastIndexOf(",");
                            int len = endPara - (startPara + 1);
                            try
                            {
                                string val = itemMergeCol.Type.Substring((startPara + 1), len);
                                newMergeTableItem.FieldLen = Convert.ToInt32(val);
                                newMergeTableItem.DataTypeName = "Double";
                            }
                            catch (Exception ex)
                            {
                            }
                        }

                        else if (itemMergeCol.Type.ToLower().Contains(")"))
                        {
                            //NVARCHAR -> nvarchar
                            //NVARCHAR (13)
                            //NVARCHAR (MAX)

                            newMergeTableItem.FieldType = "UserType";

                            // This branch takes any type with ")" that is not numeric, because
                            // numeric is tested first. "NVARCHAR (13)" gives length 13 and "(MAX)"
                            // gives 255; the comparison with "MAX" is case-sensitive.
                            int startPara = itemMergeCol.Type.LastIndexOf("(");
                            int endPara = itemMergeCol.Type.LastIndexOf(")");
                            int len = endPara - (startPara + 1);
                            try
                            {
                                string val = itemMergeCol.Type.Substring((startPara + 1), len);
                                if (val == "MAX")
                                {
                                    newMergeTableItem.FieldLen = 255;
                                }
                                else newMergeTableItem.FieldLen = Convert.ToInt32(val);
                                newMergeTableItem.DataTypeName = "String";
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        else if (itemMergeCol.Type.ToLower() == "bigint")
                        {
                            newMergeTableItem.DataTypeName = "Int64";
                            newMergeTableItem.FieldType = "UserType";
                        }
                        else if (itemMergeCol.Type.ToLower() == "int")
                        {
                            newMergeTableItem.DataTypeName = "int32";
                            newMergeTableItem.FieldType = "UserType";
                        }
                        else if (itemMergeCol.Type.ToLower() == "image")
                        {
                            newMergeTableItem.DataTypeName = "byte";
                            newMergeTableItem.FieldType = "UserType";
                        }
                        else if (itemMergeCol.Type.ToLower() == "ntext")
                        {
                            newMergeTableItem.DataTypeName = "string";
                            newMergeTableItem.FieldType = "UserType";
                        }
                        else if (itemMergeCol.Type.ToLower() == "time")
                        {
                            newMergeTableItem.DataTypeName = "int";
                            newMergeTableItem.FieldType = "UserType";
                        }
                        else
                        {
                            // An unrecognized type keeps no FieldType or DataTypeName, but the row
                            // is still added below.
                            logger.ShowWarning("WARNING_1000", itemMergeCol.Type, itemMergeTable.TableNameStage, itemMergeCol.ColumnNameSQL);
                        }

                        _MergeTables.Add(newMergeTableItem);
                    }
                }
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_1027", e.Message, e.InnerException, "DSMetaData.generateDSTablesColumns");
            }
            //--------------END-------------for added table columns----------
        }

        /// <summary>
        /// Applies one customization group. Key -1 deletes matching rows in a single batch and
        /// returns the batch result. Key 1 inserts row by row with data source and company "1". Any
        /// other key does nothing and returns true. All errors become ERROR_309.
        /// </summary>
        private bool DSMetaDataCustomInsertTablesToTargetDB(KeyValuePair<int, List<BI4MetaDataTable>> _bi4MetaData, int _maxRecCnt)
        {
            try
            {
                if (!this.DataWarehouseConnector.IsConnectionOpen())
                {
                    this.DataWarehouseConnector.OpenConnection(true, false);
                }
                ct.ThrowIfCancellationRequestedOrPause();

                // Key -1 holds rows from the custom delete folder and key 1 holds rows from the
                // custom insert folder. The delete file is parsed first, so the dictionary order
                // runs deletes before inserts.
                if (_bi4MetaData.Key == -1) //delete...
                {
                    string SQLStringBI4MD = SQLStringDeleteMetaDataTables(_bi4MetaData.Value);
                    return DataWarehouseConnector.ExecuteQuery(SQLStringBI4MD);
                }

                else if (_bi4MetaData.Key == 1) //insert
                {
                    string SQLStringBI4MD = null;
                    // The INSERT template is built once per group, and only its placeholders
                    // change per row.
                    string[] metadataFields = MetadataTableFieldsArray();
                    string SQLQueryBI4MD = SQLQueryInsertMetaDataTables(metadataFields);

                    foreach (BI4MetaDataTable item in _bi4MetaData.Value)
                    {
                        SQLStringBI4MD = InsertBuilderTables(SQLQueryBI4MD, item, "1", "1", _maxRecCnt);
                        DataWarehouseConnector.ExecuteQuery(SQLStringBI4MD);
                        // RecID increases by one per inserted row. With 500 loaded rows, custom
                        // rows get 501, 502 and so on.
                        _maxRecCnt++;
                    }
                }

            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_309", ex.Message, ex.InnerException, "DSMetaData.DSMetaDataCustomInsertTablesToTargetDB");
            }

            return true;
        }

        /// <summary>
        /// Fills the placeholders of a template from SQLQueryInsertMetaDataTables with one row's
        /// values. Text fields are quoted with single quotes doubled, the two nullable flags become
        /// 0 or 1, and other values are inserted through ToString. Placeholders missing from the
        /// template are left alone by Replace.
        /// </summary>
        public string InsertBuilderTables(string sqlString, BI4MetaDataTable item, string _DS_id, string _companyID, int maxRecCounter)
        {
            // Placeholders are replaced in sequence. %_Table_% is replaced before %_TableName_%
            // and does not match inside it, because the full token includes the trailing _%.
            sqlString = sqlString.Replace("%_RecID_%", maxRecCounter.ToString());
            sqlString = sqlString.Replace("%_Profile_%", item.Profile.ToString());
            sqlString = sqlString.Replace("%_Table_%", item.Table.ToString());
            // Example: a table name O'Brien is written as 'O''Brien', and a null name as ''.
            sqlString = sqlString.Replace("%_TableName_%", GetSQLStringDefaultValue(item.TableName));
            sqlString = sqlString.Replace("%_Field_%", item.Field.ToString());
            sqlString = sqlString.Replace("%_FieldName_%", GetSQLStringDefaultValue(item.FieldName));
            sqlString = sqlString.Replace("%_FieldType_%", GetSQLStringDefaultValue(item.FieldType));
            sqlString = sqlString.Replace("%_FieldLen_%", item.FieldLen.ToString());
            sqlString = sqlString.Replace("%_DataTypeName_%", GetSQLStringDefaultValue(item.DataTypeName));
            sqlString = sqlString.Replace("%_FieldisDescription_%", item.FieldIsDescription.ToString());
            sqlString = sqlString.Replace("%_EnumID_%", item.EnumId.ToString());
            sqlString = sqlString.Replace("%_RelationTable_%", item.RelationTable.ToString());
            sqlString = sqlString.Replace("%_RelationTableName_%", GetSQLStringDefaultValue(item.RelationTableName));
            sqlString = sqlString.Replace("%_RelationField_%", item.RelationField.ToString());
            sqlString = sqlString.Replace("%_RelationFieldName_%", GetSQLStringDefaultValue(item.RelationFieldName));
            sqlString = sqlString.Replace("%_Language_%", item.Language.ToString());
            sqlString = sqlString.Replace("%_Translation_%", GetSQLStringDefaultValue(item.Translation));
            sqlString = sqlString.Replace("%_KeyNo_%", item.KeyNo.ToString());
            sqlString = sqlString.Replace("%_KeyFieldSequenceNo_%", item.KeyFieldSequenceNo.ToString());
            // A null flag counts as false and is written as 0.
            sqlString = sqlString.Replace("%_IsIndIncCol_%", GetSQLBoolDefaultValue(item.IsIndIncCol).ToString());
            sqlString = sqlString.Replace("%_IsClusteredIndex_%", GetSQLBoolDefaultValue(item.IsClusteredIndex).ToString());
            sqlString = sqlString.Replace("%_ConditionType_%", GetSQLStringDefaultValue(item.ConditionType));
            sqlString = sqlString.Replace("%_ConditionValue_%", GetSQLStringDefaultValue(item.ConditionValue));

            // CompanyID and DataSourceID come from the parameters, not from the row.
            sqlString = sqlString.Replace("%_CompanyID_%", _companyID.ToString());
            sqlString = sqlString.Replace("%_DataSourceID_%", _DS_id.ToString());

            return sqlString;
        }

        private string GetSQLStringDefaultValue(string sqlValue)
        {
            // Quotes are doubled so that values can be placed inside SQL text literals. Null and
            // empty both become ''.
            return string.Format("'{0}'", this.replaceCharacter(String.IsNullOrEmpty(sqlValue) ? String.Empty : sqlValue));
        }

        private int GetSQLBoolDefaultValue(bool? sqlValue)
        {
            if (sqlValue == false || sqlValue == null)
            {
                return 0;
            }
            else
                return 1;
        }

        /// <summary>
        /// Builds one DELETE per row on its own line, all in one batch. Example: Profile 1, Table
        /// 77, Field 0 gives "DELETE FROM [metadata].[AXTables] WHERE  [Profile] = 1 AND  [Table] =
        /// 77", which removes every field of table 77 in profile 1.
        /// </summary>
        public string SQLStringDeleteMetaDataTables(List<BI4MetaDataTable> _BI4MDTables)
        {
            StringBuilder SQLString = new StringBuilder();

            foreach (BI4MetaDataTable item in _BI4MDTables)
            {
                SQLString.Append("DELETE FROM [metadata].[AXTables] WHERE ");
                string deleteTables = string.Empty;
                // Only positive Profile, Table and Field values become conditions. If all three
                // are 0, the statement ends after WHERE and the batch fails.
                if (item.Profile > 0) deleteTables = string.Format(" [Profile] = {0}", item.Profile);
                if (item.Table > 0) deleteTables += ((!string.IsNullOrEmpty(deleteTables)) ? " AND " : string.Empty) + string.Format(" [Table] = {0}", item.Table);
                if (item.Field > 0) deleteTables += ((!string.IsNullOrEmpty(deleteTables)) ? " AND " : string.Empty) + string.Format(" [Field] = {0}", item.Field);

                SQLString.AppendLine(deleteTables);
            }
            return SQLString.ToString();
        }

        /// <summary>
        /// Produces "INSERT INTO [metadata].[AXTables] ([RecID], [Profile], ...) VALUES (%_RecID_%,
        /// %_Profile_%, ...)". Columns and placeholders follow the same array order, so they stay
        /// aligned.
        /// </summary>
        private string SQLQueryInsertMetaDataTables(string[] metadataTableFieldArray)
        {
            StringBuilder SQLInsertString = new StringBuilder();
            SQLInsertString.AppendLine("INSERT INTO [metadata].[AXTables] (");

            foreach (string item in metadataTableFieldArray)
            {
                SQLInsertString.AppendLine("\t[" + item + "],");
            }
            // Removes the trailing ",\r\n" of the last column; this is three characters only
            // because AppendLine uses Windows line endings.
            SQLInsertString.Remove(SQLInsertString.Length - 3, 3);
            // Placeholders are the column names wrapped in %_ and _%, so they match
            // InsertBuilderTables only while the array names and the Replace keys agree exactly.
            SQLInsertString.AppendLine(")\nVALUES (");

            foreach (string item in metadataTableFieldArray)
            {
                SQLInsertString.AppendLine("\t%_" + item + "_%,");
            }

            SQLInsertString.Remove(SQLInsertString.Length - 3, 3);
            SQLInsertString.Append("\n)");

            return SQLInsertString.ToString();
        }

        /// <summary>
        /// This order drives both lists in the INSERT. A new column needs an entry here and a
        /// matching Replace in InsertBuilderTables; otherwise the literal %_Name_% text reaches SQL
        /// Server.
        /// </summary>
        public string[] MetadataTableFieldsArray()
        {
            string[] mdTableFieldArray =
                {
                    "RecID",
                    "Profile",
                    "Table",
                    "TableName",
                    "Field",
                    "FieldName",
                    "FieldType",
                    "FieldLen",

                    "DataTypeName",

                    "FieldisDescription",

                    "EnumID",
                    "RelationTable",
                    "RelationTableName",
                    "RelationField",
                    "RelationFieldName",
                    "Language",
                    "Translation",
                    "KeyNo",
                    "KeyFieldSequenceNo",
                    "IsIndIncCol",
                    "IsClusteredIndex",
                    "ConditionType",
                    "ConditionValue",

                    "CompanyID",
                    "DataSourceID",
                };
            return mdTableFieldArray;
        }

        /// <summary>
        /// Enum counterpart of the table customization. Key -1 deletes by profile and enum ID, and
        /// key 1 inserts row by row into [metadata].[AXEnums] with RecIDs counting up from
        /// _maxRecCnt. Errors become ERROR_309.
        /// </summary>
        private bool DSMetaDataCustomInsertEnumsToTargetDB(KeyValuePair<int, List<BI4MetaDataEnum>> _BI4MDEnums, int _maxRecCnt)
        {
            try
            {
                if (!this.DataWarehouseConnector.IsConnectionOpen())
                {
                    this.DataWarehouseConnector.OpenConnection(true, false);
                }
                ct.ThrowIfCancellationRequestedOrPause();

                if (_BI4MDEnums.Key == -1) //delete...
                {
                    string SQLStringBI4MD = SQLStringDeleteMetaDataEnums(_BI4MDEnums.Value);
                    return DataWarehouseConnector.ExecuteQuery(SQLStringBI4MD);
                }
                else if (_BI4MDEnums.Key == 1) //insert...
                {
                    string SQLStringBI4MD = null;
                    string[] metadataFields = MetadataEnumFieldsArray();
                    string SQLQueryBI4MD = SQLQueryInsertMetaDataEnums(metadataFields);

                    foreach (BI4MetaDataEnum item in _BI4MDEnums.Value)
                    {
                        SQLStringBI4MD = InsertBuilderEnum(SQLQueryBI4MD, item, "1", "1", _maxRecCnt);
                        DataWarehouseConnector.ExecuteQuery(SQLStringBI4MD);
                        _maxRecCnt++;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_309", ex.Message, ex.InnerException, "DSMetaData.DSMetaDataCustomInsertEnumsToTargetDB");
            }

            return true;
        }

        /// <summary>
        /// Same template construction as for tables, against [metadata].[AXEnums]. The placeholder
        /// names come from MetadataEnumFieldsArray.
        /// </summary>
        public string SQLQueryInsertMetaDataEnums(string[] metadataEnumFieldArray)
        {
            StringBuilder SQLInsertString = new StringBuilder();
            SQLInsertString.AppendLine("INSERT INTO [metadata].[AXEnums] (");

            foreach (string item in metadataEnumFieldArray)
            {
                SQLInsertString.AppendLine("\t[" + item + "],");
            }
            SQLInsertString.Remove(SQLInsertString.Length - 3, 3);
            SQLInsertString.AppendLine(")\nVALUES (");

            foreach (string item in metadataEnumFieldArray)
            {
                SQLInsertString.AppendLine("\t%_" + item + "_%,");
            }
            SQLInsertString.Remove(SQLInsertString.Length - 3, 3);
            SQLInsertString.Append("\n)");

            return SQLInsertString.ToString();
        }

        /// <summary>
        /// Names and order feed SQLQueryInsertMetaDataEnums, and each name needs a matching
        /// %_Name_% replacement in InsertBuilderEnum with the same casing.
        /// </summary>
        public string[] MetadataEnumFieldsArray()
        {
            string[] mdEnumFieldArray =
                {
                    "RecID",
                    "Profile",
                    "EnumId",
                    "EnumName",
                    "OptionInteger",
                    "OptionText",
                    "Language",
                    "Translation",
                };
            return mdEnumFieldArray;
        }

        /// <summary>
        /// Quotes and escapes the three text values. RecID, profile, enum ID, option integer and
        /// language go in through ToString.
        /// </summary>
        public string InsertBuilderEnum(string sqlString, BI4MetaDataEnum item, string _DSId, string _CompID, int maxRecCounter)
        {
            sqlString = sqlString.Replace("%_RecID_%", maxRecCounter.ToString());
            sqlString = sqlString.Replace("%_Profile_%", item.Profile.ToString());
            sqlString = sqlString.Replace("%_EnumId_%", item.EnumId.ToString());
            sqlString = sqlString.Replace("%_EnumName_%", GetSQLStringDefaultValue(item.EnumName));
            sqlString = sqlString.Replace("%_OptionInteger_%", item.OptionInteger.ToString());
            sqlString = sqlString.Replace("%_OptionText_%", GetSQLStringDefaultValue(item.OptionText));
            sqlString = sqlString.Replace("%_Language_%", item.Language.ToString());
            sqlString = sqlString.Replace("%_Translation_%", GetSQLStringDefaultValue(item.Translation));

            return sqlString;
        }

        /// <summary>
        /// Doubling single quotes keeps a value inside one SQL string literal: it's becomes it''s.
        /// </summary>
        private string replaceCharacter(string strSource)
        {
            strSource = strSource.Replace("'", "''");
            return strSource;
        }

        /// <summary>
        /// Deletes by profile and by enum ID when they are positive. Profile 1 with EnumId 0
        /// removes every enum of profile 1.
        /// </summary>
        private string SQLStringDeleteMetaDataEnums(List<BI4MetaDataEnum> _BI4MDEnums)
        {
            StringBuilder SQLString = new StringBuilder();

            foreach (BI4MetaDataEnum item in _BI4MDEnums)
            {
                SQLString.Append("DELETE FROM [metadata].[AXEnums] WHERE ");
                string deleteTables = string.Empty;
                if (item.Profile > 0) deleteTables = string.Format(" [Profile] = {0}", item.Profile);
                if (item.EnumId > 0) deleteTables += ((!string.IsNullOrEmpty(deleteTables)) ? " AND " : string.Empty) + string.Format(" [EnumId] = {0}", item.EnumId);

                SQLString.AppendLine(deleteTables);
            }
            return SQLString.ToString();
        }

        /// <summary>
        /// Writes BI4MDTables and then BI4MDEnums to the warehouse under one data source ID. Setup
        /// procedures create [metadata].[AXTables] and [metadata].[AXEnums] when they are missing.
        /// Non-BI4 errors become ERROR_1003.
        /// </summary>
        private void DSMetaDataInsertToTargetDB()
        {
            try
            {
                logger.LogProgress(83);
                logger.LogInfo("INFO_144", true);
                if (!this.DataWarehouseConnector.IsConnectionOpen())
                {
                    this.DataWarehouseConnector.OpenConnection(true, false);
                }
                ct.ThrowIfCancellationRequestedOrPause();

                // DSId keeps its value 0 only if GetDataSourceID returns 0. For cloud sources the
                // ID comes from the services config, because there is no server or database name.
                int? DSId = 0;

                //Workaround with CloudDataSourceID ...
                if (!_dynamicsDatabaseConnector.DataSource.IsCloudSource)
                    DSId = DataWarehouseConnector.GetDataSourceID(_dynamicsDatabaseConnector.ServerName, _dynamicsDatabaseConnector.DatabaseName);
                else DSId = Instance.DataSources.First(x => x.ID == _dynamicsDatabaseConnector.DataSource.ID).CloudDataSourceID;

                // The standard tables-and-columns script runs on every load, before the AXTables
                // check.
                DataWarehouseConnector.ExecuteQuery(DatabaseSqlScripts.queryCreateStandardDSTablesColumns() );

                //create table if not exist ...
                string _isTableExist = DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(DatabaseSqlScripts.CheckTableExistance("metadata", "AXTables"))?.ToString();
                if (string.IsNullOrEmpty(_isTableExist)) DataWarehouseConnector.ExecuteStoredProcedure("metadata.CreateTableAXTables");

                // Table metadata is written with profile 1 and company "1"; the enums follow once
                // the AXEnums table exists.
                DataWarehouseConnector.BI4MetaDataInsertToTargetDBTablesLargeData(
                    this.Instance, this.BI4MDTables, DSId.ToString(), "1", this.logger, 1, true);

                ct.ThrowIfCancellationRequestedOrPause();
                
                //create table if not exist ...
                string _isTableExistEnums = DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(DatabaseSqlScripts.CheckTableExistance("metadata", "AXEnums"))?.ToString();
                if (string.IsNullOrEmpty(_isTableExistEnums)) DataWarehouseConnector.ExecuteStoredProcedure("metadata.CreateTableAXEnums");

                // Enums use the same data source ID and company "1" as the tables.
                DataWarehouseConnector.BI4MetaDataInsertToTargetDBEnumsLargeData(this.BI4MDEnums, DSId.ToString(), "1");

                logger.LogInfo("INFO_162", true);
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1003", ex.Message, ex.InnerException, "DSMetaData.DSMetaDataInsertToTargetDB");
            }
        }

        /// <summary>
        /// Saves both lists compressed to the instance's metadata files, which
        /// metaDataDeserializeFromFile reads in file mode. Any failure becomes ERROR_306.
        /// </summary>
        private void DSMetaDataSerializeToFile()
        {
            try
            {
                logger.LogInfo("INFO_143", true);
                FileXmlSerializer.CompressSerialize<List<BI4MetaDataTable>>(InsFolderHelper.mdTablesFileName, this.BI4MDTables);
                logger.LogInfo("INFO_170", true);
                FileXmlSerializer.CompressSerialize<List<BI4MetaDataEnum>>(InsFolderHelper.mdEnumsFileName, this.BI4MDEnums);
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_306", ex.Message, ex.InnerException, "DSMetaData.DSMetaDataSerializeToFile");
            }
        }

        /// <summary>
        /// Applies XML customizations to tables, then to enums, each group in dictionary order.
        /// Returns true or throws. BI4Exceptions are rebuilt with their own code, message and
        /// method name; others become ERROR_310.
        /// </summary>
        private bool customizationMetaData()
        {
            try
            {
                //metadata customizations ...
                Dictionary<int, List<BI4MetaDataTable>> _custMDTablesAppend = getCustMDTables();

                if (_custMDTablesAppend.Count > 0)
                {
                    logger.LogInfo("INFO_165", true);
                    foreach (KeyValuePair<int, List<BI4MetaDataTable>> item in _custMDTablesAppend)
                    {
                        // RecIDs for custom rows start after the base count (count+1) and go up by
                        // one for each row. The count reflects the loaded list, not existing rows.
                        DSMetaDataCustomInsertTablesToTargetDB(item, (this.BI4MDTables.Count + 1));
                    }
                    logger.LogInfo("INFO_166", true);
                }

                Dictionary<int, List<BI4MetaDataEnum>> _custMDEnumsAppend = getCustMDEnums();

                if (_custMDEnumsAppend.Count > 0)
                {
                    logger.LogInfo("INFO_171", true);
                    foreach (KeyValuePair<int, List<BI4MetaDataEnum>> item in _custMDEnumsAppend)
                    {
                        // Enum RecIDs likewise start at the loaded enum count plus one.
                        DSMetaDataCustomInsertEnumsToTargetDB(item, (this.BI4MDEnums.Count + 1));
                    }
                    logger.LogInfo("INFO_172", true);
                }
            }
            catch (BI4Exception ex)
            {
                throw new BI4Exception(ex.Code, ex.Message, ex.InnerException, ex.MethodName);
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_310", ex.Message, ex.InnerException, "DSMetaData.customizationMetaData");
            }

            return true;
        }

        /// <summary>
        /// Collects every *.xml file under the custom delete folder and its subfolders into key -1,
        /// and every *.xml under the custom insert folder into key 1. A key is present only when
        /// its files give at least one row, so a missing group does nothing.
        /// </summary>
        private Dictionary<int, List<BI4MetaDataTable>> getCustMDTables()
        {
            try
            {
                Dictionary<int, List<BI4MetaDataTable>> _custMDTables = new Dictionary<int, List<BI4MetaDataTable>>();

                List<BI4MetaDataTable> _workList = new List<BI4MetaDataTable>();
                // Files that fail to parse are silently skipped. The same folders are parsed again
                // as enum lists in getCustMDEnums, so one file can supply both kinds.
                List<string> directories = FileSystemProxy.EnumerateFiles(InsFolderHelper.mdCustomDeletePath, "*.xml", SearchOption.AllDirectories).ToList();
                foreach (string item in directories)
                {
                    List<BI4MetaDataTable> _curItem = null;
                    try
                    {
                        _curItem = FileXmlSerializer.DeserializeWithoutNameSpace<List<BI4MetaDataTable>>(item);
                    }
                    catch (Exception ex)
                    {
                    }
                    if (_curItem != null)
                    {
                        logger.LogInfo("INFO_167", item);
                        _workList.AddRange(_curItem);
                    }
                }
                if (_workList.Count > 0)
                {
                    _custMDTables.Add((-1), _workList);
                }

                directories = FileSystemProxy.EnumerateFiles(InsFolderHelper.mdCustomInsertPath, "*.xml", SearchOption.AllDirectories).ToList();
                List<BI4MetaDataTable> _workListReplace = new List<BI4MetaDataTable>();
                foreach (string item in directories)
                {
                    List<BI4MetaDataTable> _curItem = null;
                    try
                    {
                        _curItem = FileXmlSerializer.DeserializeWithoutNameSpace<List<BI4MetaDataTable>>(item);
                    }
                    catch (Exception ex)
                    {
                    }
                    if (_curItem != null)
                    {
                        logger.LogInfo("INFO_167", item);
                        _workListReplace.AddRange(_curItem);
                    }
                }
                if (_workListReplace.Count > 0)
                {
                    _custMDTables.Add((1), _workListReplace);
                }

                return _custMDTables;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_310", ex.Message, ex.InnerException, "DSMetaData.getCustMDTables");
            }
        }

        /// <summary>
        /// Same scan as getCustMDTables, with each file parsed as an enum list. Files whose parse
        /// fails add nothing, and a key is present only when it holds rows.
        /// </summary>
        private Dictionary<int, List<BI4MetaDataEnum>> getCustMDEnums()
        {
            Dictionary<int, List<BI4MetaDataEnum>> _custMDEnums = new Dictionary<int, List<BI4MetaDataEnum>>();

            try
            {
                List<BI4MetaDataEnum> _workList = new List<BI4MetaDataEnum>();
                List<string> directories = FileSystemProxy.EnumerateFiles(InsFolderHelper.mdCustomDeletePath, "*.xml", SearchOption.AllDirectories).ToList();
                foreach (string item in directories)
                {
                    List<BI4MetaDataEnum> _curItem = null;
                    try
                    {
                        _curItem = FileXmlSerializer.DeserializeWithoutNameSpace<List<BI4MetaDataEnum>>(item);
                    }
                    catch (Exception ex)
                    {
                    }
                    if (_curItem != null)
                    {
                        logger.LogInfo("INFO_173", item);
                        _workList.AddRange(_curItem);
                    }
                }
                if (_workList.Count > 0)
                {
                    _custMDEnums.Add((-1), _workList);
                }

                directories = FileSystemProxy.EnumerateFiles(InsFolderHelper.mdCustomInsertPath, "*.xml", SearchOption.AllDirectories).ToList();
                List<BI4MetaDataEnum> _workListReplace = new List<BI4MetaDataEnum>();
                foreach (string item in directories)
                {
                    List<BI4MetaDataEnum> _curItem = null;
                    try
                    {
                        _curItem = FileXmlSerializer.DeserializeWithoutNameSpace<List<BI4MetaDataEnum>>(item);
                    }
                    catch (Exception ex)
                    {
                    }
                    if (_curItem != null)
                    {
                        logger.LogInfo("INFO_173", item);
                        _workListReplace.AddRange(_curItem);
                    }
                }
                if (_workListReplace.Count > 0)
                {
                    _custMDEnums.Add((1), _workListReplace);
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_310", ex.Message, ex.InnerException, "DSMetaData.getCustMDEnums");
            }

            return _custMDEnums;
        }

        /// <summary>
        /// Formats the selected languages for the log as LCID-ISO pairs, for example "1033-en-us,
        /// 1031-de". With no language selected the result is an empty string.
        /// </summary>
        private string getSelectedAXLang(AXDataSource axDS)
        {
            StringBuilder _sbAXLangLog = new StringBuilder();

            foreach (SLangDesc item in axDS.AxDatabaseDataSource.AXDataSourceLanguages.Where(l => l.IsSelected == true))
            {
                _sbAXLangLog.Append(item.LCID);
                _sbAXLangLog.Append("-");
                _sbAXLangLog.Append(item.ISOCode);
                _sbAXLangLog.Append(", ");
            }

            // Removes the trailing ", " separator.
            if (_sbAXLangLog.Length > 0)
            {
                _sbAXLangLog.Remove(_sbAXLangLog.Length - 2, 2);
            }

            return _sbAXLangLog.ToString();
        }

        /// <summary>
        /// For each database index column whose table is in DSMetaTables (names compared in upper
        /// case), looks through that table's indexes for a name match. In a matching index, the
        /// field with the same column name gets IsIndxColIncl set. Flags are only set to true,
        /// never cleared. Example: table ID 77 with index Idx matches a database index named
        /// 077IDX.
        /// </summary>
        private void updateMetaDataIndexes(List<DSIndexes> _IndColumns)
        {
            foreach (DSIndexes incCol in _IndColumns)
            {
                foreach (STableMetadata itemTable in DSMetaTables)
                {
                    if (incCol.TableName.ToUpper() == itemTable.Name.ToUpper())
                    {
                        foreach (SIndic itemInd in itemTable.Indices)
                        {
                            // The database index name (upper case, I_ prefix dropped) is matched in
                            // three forms: the table ID plus the index name, then with a "0" prefix,
                            // then with "00"; names are compared without regard to case.
                            if (string.Format("{0}{1}", itemTable.ID, itemInd.Name).ToUpper() == incCol.IndexName.ToUpper())
                            {
                                foreach (DataField dataF in itemInd.Fields)
                                {
                                    if (incCol.ColumnName.ToUpper() == dataF.FiledName.ToUpper())
                                    {
                                        dataF.IsIndxColIncl = true;
                                    }
                                }
                            }
                            else if (string.Format("{0}{1}{2}", "0", itemTable.ID, itemInd.Name).ToUpper() == incCol.IndexName.ToUpper())
                            {
                                foreach (DataField dataF in itemInd.Fields)
                                {
                                    if (incCol.ColumnName.ToUpper() == dataF.FiledName.ToUpper())
                                    {
                                        dataF.IsIndxColIncl = true;
                                    }
                                }

                            }
                            else if (string.Format("{0}{0}{1}{2}", "0", itemTable.ID, itemInd.Name).ToUpper() == incCol.IndexName.ToUpper())
                            {
                                foreach (DataField dataF in itemInd.Fields)
                                {
                                    if (incCol.ColumnName.ToUpper() == dataF.FiledName.ToUpper())
                                    {
                                        dataF.IsIndxColIncl = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches metadata for every table name in batches through TaskRunner, waits for them,
        /// then throws the failure recorded by the exception callback, if any. Returns true or
        /// throws. DSMetaTables is reset first, so it holds only this call's results.
        /// </summary>
        private bool getMetaData(List<string> _tableNames, BI4CancellationToken ct)
        {
            try
            {
                DSMetaTables = new List<STableMetadata>();
                // The batch size must be non-zero; l % 0 would throw DivideByZeroException below.
                int batchSize = @global.MetaDataServiceBatchSize;

                List<STableMetadata> _removedMetaData = new List<STableMetadata>();

                List<List<string>> _batchItems = new List<List<string>>();
                List<string> _subTableList = new List<string>();

                // Splits table names into batches of batchSize. When l is a nonzero multiple of
                // batchSize, that name is added before the batch is closed, so batches after the
                // first hold batchSize names plus one. Example: batchSize 3 and 7 names give
                // [0,1,2,3], [4,5,6].
                int l = 0;
                for (; l < _tableNames.Count; l++)
                {
                    if (l % batchSize == 0)
                    {
                        if (l != 0)
                        {
                            _subTableList.Add(_tableNames[l]);
                            _batchItems.Add(_subTableList);
                            _subTableList = new List<string>();
                        }
                        else
                        {
                            _subTableList.Add(_tableNames[l]);
                        }
                    }
                    else
                    {
                        _subTableList.Add(_tableNames[l]);
                    }
                }

                // The last open batch is always added, even when empty, so an empty name list
                // still queues one call with no names.
                _batchItems.Add(_subTableList);

                // The total batch count and a running counter drive the 11..31 progress range in
                // GetTableMetadataBatchByNameService.
                TotalCounter = _batchItems.Count;
                counter = 1;

                //create tasking ...
                this.tasking = new TaskRunner(null,
                    new Action<object>(this.GetTablesMetaDataFinished),
                    new Action<object>(this.GetTablesMetaDataCanceled),
                    new Action<object>(this.GetTablesMetaDataException)
                    );

                List<List<string>> listItems = new List<List<string>>();
                foreach (List<string> item in _batchItems)
                {
                    // Each queued action captures its own batch list, because the foreach variable
                    // is new in every iteration.
                    tasking.AddQueue(new Action(() =>
                    {
                        GetTableMetadataBatchByNameService(item, ct);
                    }));
                }

                // Cleared before the run, so a failure from an earlier call is not thrown again.
                batchException = null;
                tasking.Run(false);
                // Blocks until a finished or exception callback calls Set on the static
                // AutoResetEvent; the event is shared by every instance, so two loads running at
                // once can release each other's wait. A failed batch is thrown here.
                _wait.WaitOne();
                if (batchException != null) throw batchException;

                // Name is required to be both empty and equal to "NumberSeqModule" at once, so
                // this filter matches nothing and the exclusion file write below never runs.
                List<STableMetadata> _propRemoSysNSEXBG = DSMetaTables.Where(l => l.ID == 0
                                                          && l.ClusterIndex == null
                                                          && string.IsNullOrEmpty(l.Name)
                                                          && l.Indices.Count == 0
                                                          && l.Name == "NumberSeqModule").ToList();

                if (_propRemoSysNSEXBG != null && _propRemoSysNSEXBG.Count > 0)
                {
                    // Stores the LabelId of the matched tables in the exclusion file that
                    // DSMetaDataGet reads on the next run.
                    new HelperMetaData(InsFolderHelper.InstancePath).WriteExcludedTablesToFile(_propRemoSysNSEXBG.Select(o => o.LabelId).ToList());
                }

                _propRemoSysNSEXBG.ForEach(table => {
                                        DSMetaTables.Remove(table);
                                    });
            }

            catch (OperationCanceledException ex)
            {
                ex.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

            }

            return true;
        }

        /// <summary>
        /// Set by an exception callback from the inner exception of the AggregateException it
        /// receives, and checked after each wait. A later failure overwrites an earlier one.
        /// </summary>
        Exception batchException = null;
        /// <summary>
        /// Exception callback for the table batches. It records the failure and releases the
        /// waiting getMetaData.
        /// </summary>
        private void GetTablesMetaDataException(object obj)
        {
            batchException = ((AggregateException)obj).InnerException;
            _wait.Set();
        }

        private void GetTablesMetaDataCanceled(object obj)
        {
        }
        /// <summary>
        /// Static and auto-reset: one Set releases exactly one WaitOne, and it is shared by the
        /// table batch run and every per-language label run.
        /// </summary>
        static AutoResetEvent _wait = new AutoResetEvent(false);
        /// <summary>
        /// Finish callback for the table batches; one Set releases the wait in getMetaData.
        /// </summary>
        private void GetTablesMetaDataFinished(object obj)
        {
            _wait.Set();
        }

        /// <summary>
        /// Shared counter for progress. The table batches, the label batches and the per-table
        /// field loop each start it at 1.
        /// </summary>
        int counter { get; set; }
        /// <summary>
        /// Progress divisor: the batch count for table batches, and languages times tables for
        /// labels and fields. A value of 0 makes the progress division throw.
        /// </summary>
        int TotalCounter { get; set; }
        /// <summary>
        /// Runs on a TaskRunner worker. It logs progress, checks cancellation, fetches metadata for
        /// one batch of names and adds it to DSMetaTables. Non-BI4 errors become ERROR_10061.
        /// </summary>
        private void GetTableMetadataBatchByNameService(List<string> items, BI4CancellationToken ct)
        {
            try
            {
                // Integer division: with 4 batches, counter 1 gives 20*1/4 = 5, so progress is 16;
                // it reaches 31 once counter equals the total.
                int currentProgress = 20 * counter / this.TotalCounter;

                int TotalProgress = 11 + currentProgress;
                logger.LogProgress(TotalProgress);
                ct.ThrowIfCancellationRequestedOrPause();

                List<STableMetadata> _batchedMetaData = new List<STableMetadata>();
                _batchedMetaData = axConnector.GetTableMetadataByName_Service(items);

                // Batches run through TaskRunner and all append to the one shared DSMetaTables
                // list; counter is also shared between them.
                DSMetaTables.AddRange(_batchedMetaData);
                counter++;
            }
            catch (OperationCanceledException ex)
            {
                ex.PreserveStackTrace();
                // throw ex resets the stack trace that was kept on the line above.
                throw ex;
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_10061", ex.Message, ex.InnerException, "DSMetaData.GetTableMetadataBatchByNameService");
            }
        }

        public List<AXEnum> getMetaDataEnums(List<AXEnum> _AXEnum, string _lang)
        {
            return axConnector.GetEnumMetadataByName_Service(_AXEnum, _lang);
        }

        private List<SLangDesc> getAXLang()
        {
            return axConnector.GetLanguages_Service();
        }

        /// <summary>
        /// Table labels for the language being processed. The label batch actions fill it, and it
        /// is cleared at the start of each language.
        /// </summary>
        List<SLabelMetadata> _TranslatedTables { get; set; }

        /// <summary>
        /// Builds translation rows per language. Table labels come from batched service calls and
        /// field labels from one call per table. Rows for all languages are returned together.
        /// Failures other than cancellation and BI4Exception become ERROR_303.
        /// </summary>
        public List<TranslationsTablesFields> getTranslationsTablesFields(List<SLangDesc> _LangInf, BI4CancellationToken ct)
        {
            try
            {
                _TranslatedTables = new List<SLabelMetadata>();

                // col and row counter .......................
                logger.LogInfo("INFO_151", true);

                List<TranslationsTablesFields> _tablesTransl = new List<TranslationsTablesFields>();

                logger.LogProgress(32);
                // This replaces only the local parameter; the ct field is not changed.
                if (ct == null)
                {
                    ct = new BI4CancellationToken();
                }

                // A new connector is built here from newDatasource, replacing the one used to
                // fetch table metadata. For V2009 it is disposed at the end of this method.
                this.axConnector = null;
                this.axConnectorFactory = null;

                this.axConnectorFactory = new AXConnectorFactory();
                if (newDatasource is AXDataSourceNew && newDatasource.ConnectorConfiguration.IsConfigValid())
                {
                    axConnector = (AXConnectorBase)
                        axConnectorFactory.GetConnector(this.newDatasource.AXVersion, this.newDatasource.ConnectorConfiguration, logger);
                }
                else if (newDatasource is AXDataSourceLegacy && newDatasource.AXVersion == AXVersion.V2009)
                {
                    axConnector = (AXConnectorBase)
                        axConnectorFactory.GetConnector(this.newDatasource.AXVersion, this.newDatasource.ConnectorConfiguration, logger);
                }

                // Progress total is languages times tables; it is set again inside the loop to the
                // same value.
                TotalCounter = _LangInf.Count * DSMetaTables.Count;

                //ADD NO LABEL TABLES WITH LabelID SINCE WE CANNOT FIND THEM USING THE METHOD BELOW ...
                var _propRemoSysTables = DSMetaTables.Where(l => l.LabelId == string.Empty).ToList();
                foreach (STableMetadata item in _propRemoSysTables)
                {
                    // Each table with an empty LabelId gets one en-us (1033) row, passing its name
                    // twice and field 0. These rows are added before the language loop, so each
                    // appears once however many languages are selected.
                    TranslationsTablesFields _TaTrFi =
                        new TranslationsTablesFields("en-us", 1033, "NoLabelId", item.LabelId, item.ID, item.Name, item.Name, 0, string.Empty, string.Empty);
                    _tablesTransl.Add(_TaTrFi);
                }

                counter = 1;

                for (int i = 0; i < _LangInf.Count; i++)
                {
                    // Each language reads only its own table labels.
                    _TranslatedTables.Clear();

                    //get unique values using linq ...
                    List<string> _AXTables = DSMetaTables.Where(o =>
                        (o.LabelId != string.Empty)
                        ).Select(l => l.LabelId).ToList<string>();

                    // Label IDs are batched by the same rule as table names in getMetaData.
                    // Duplicates are kept, so tables sharing a label ID ask for it more than once.
                    List<List<string>> _batchItems = new List<List<string>>();
                    int batchSize = @global.MetaDataServiceBatchSize;

                    List<string> _subTableList = new List<string>();
                    int l = 0;
                    for (; l < _AXTables.Count; l++)
                    {
                        if (l % batchSize == 0)
                        {
                            if (l != 0)
                            {
                                _subTableList.Add(_AXTables[l]);
                                _batchItems.Add(_subTableList);
                                _subTableList = new List<string>();
                            }
                            else
                            {
                                _subTableList.Add(_AXTables[l]);
                            }
                        }
                        else
                        {
                            _subTableList.Add(_AXTables[l]);
                        }
                    }

                    _batchItems.Add(_subTableList);


                    //create tasking ...
                    this.tasking = new TaskRunner(null,
                        new Action<object>(this.GetLabelMetadataForLanguageByIDListActionFinished),
                        new Action<object>(this.GetLabelMetadataForLanguageByIDListActionCanceled),
                        new Action<object>(this.GetLabelMetadataForLanguageByIDListActionException)
                        );

                    TotalCounter = _LangInf.Count * DSMetaTables.Count;

                    List<List<string>> listItems = new List<List<string>>();
                    foreach (List<string> item in _batchItems)
                    {
                        tasking.AddQueue(new Action(() =>
                        {
                            // The lambda captures the loop variable i. This is correct only
                            // because the wait below blocks until every queued action has
                            // finished, before i changes.
                            GetLabelMetadataForLanguageByIDListAction(_LangInf[i], item, ct);
                        }));
                    }

                    batchException = null;
                    tasking.Run(false);
                    // The finished callback for labels also calls Set and moves progress back to
                    // 42; the exception callback calls Set and a failed batch is thrown here.
                    _wait.WaitOne();
                    if (batchException != null) throw batchException;

                    //NEW LOGIC, using translation list ... 
                    foreach (STableMetadata tableMeta in DSMetaTables)
                    {
                        // Each table takes the first label returned for its LabelId. A table whose
                        // label was not returned gets no table row for this language.
                        foreach (SLabelMetadata labelMetaList in _TranslatedTables)
                        {
                            if (tableMeta.LabelId == labelMetaList.LabelId)
                            {
                                TranslationsTablesFields _TaTrFi =
                                    new TranslationsTablesFields()
                                    {
                                        Language = _LangInf[i].ISOCode,
                                        LanguageID = _LangInf[i].LCID,
                                        TableId = tableMeta.ID,
                                        TableName = tableMeta.Name,
                                        TableLabelID = tableMeta.LabelId,
                                        TableTransValue = labelMetaList.LabelString
                                    };
                                _tablesTransl.Add(_TaTrFi);
                                break;
                            }
                        }
                    }

                    counter = 1;

                    //for Fields batch for tables Metadata ... 
                    for (int j = 0; j < DSMetaTables.Count; j++)
                    {
                        // Progress for fields: 43 + 20*counter/total. counter restarts at 1 for
                        // each language, so the bar restarts for every language.
                        int currentProgress = 20 * counter / this.TotalCounter;

                        int TotalProgress = 43 + currentProgress;
                        logger.LogProgress(TotalProgress);

                        counter++;

                        ct.ThrowIfCancellationRequestedOrPause();

                        //Field list for each table ...
                        var _labelCodesList = new List<string>(DSMetaTables[j].Fields.Where(l =>
                           (!string.IsNullOrEmpty(l.LabelId))).Select(l => l.LabelId).ToArray());

                        List<SLabelMetadata> _labelMetadata = null;

                        try
                        {
                            // Fields are fetched one service call per table, not through the batch
                            // runner.
                            _labelMetadata = new List<SLabelMetadata>(axConnector.GetLabelMetadataForLanguageByIDList(_LangInf[i].ISOCode, _labelCodesList));
                        }
                        catch (BI4Exception ex)
                        {
                            throw ex;
                        }
                        catch (Exception ex)
                        {
                            throw new BI4Exception("ERROR_1005", ex.Message, ex.InnerException, "axConnector.GetLabelMetadataForLanguageByIDList");
                        }

                        foreach (SFieldMetadata _fieldMetadata in DSMetaTables[j].Fields.Where(l =>
                            (!string.IsNullOrEmpty(l.LabelId))))
                        {
                            try
                            {
                                // Fields whose label the service did not return are skipped. A
                                // label shared by several fields produces one row for each of
                                // them.
                                SLabelMetadata _labelMetaItem = _labelMetadata.Where(l => l.LabelId == _fieldMetadata.LabelId).FirstOrDefault();

                                if (_labelMetaItem != null)
                                {
                                    TranslationsTablesFields _TaTrFi = new TranslationsTablesFields(
                                    _LangInf[i].ISOCode,
                                    _LangInf[i].LCID,
                                    DSMetaTables[j].LabelId,
                                    _labelMetaItem.LabelId,
                                    DSMetaTables[j].ID,
                                    DSMetaTables[j].Name,
                                    string.Empty,
                                    _fieldMetadata.FieldID,
                                    _fieldMetadata.Name,
                                    _labelMetaItem.LabelString
                                    );

                                    _tablesTransl.Add(_TaTrFi);
                                }
                            }
                            catch (BI4Exception ex)
                            {
                                throw ex;
                            }
                            catch (Exception ex)
                            {
                                throw new BI4Exception("ERROR_1005", ex.Message, ex.InnerException, "DSMetaData.getTranslationsTablesFields");
                            }
                        }
                    }

                    //assign translations to tables ...
                    foreach (TranslationsTablesFields tableField in _tablesTransl.Where(l => l.Language == _LangInf[i].ISOCode))
                    {
                        // Sets the table translation on each of this language's rows from
                        // _TranslatedTables. Rows whose table label is not there keep their value,
                        // including the unlabeled en-us rows.
                        foreach (SLabelMetadata itemLabels in _TranslatedTables)
                        {
                            if (itemLabels.LabelId == tableField.TableLabelID)
                            {
                                tableField.TableTransValue = itemLabels.LabelString;
                                break;
                            }
                        }
                    }

                    // _TranslatedTables holds only table labels, so a field row changes here only
                    // when its FieldLabelID equals some table's label ID.
                    foreach (TranslationsTablesFields tableField in _tablesTransl.Where(l => l.Language == _LangInf[i].ISOCode))
                    {
                        foreach (SLabelMetadata itemLabels in _TranslatedTables)
                        {
                            if (itemLabels.LabelId == tableField.FieldLabelID)
                            {
                                tableField.FieldTransValue = itemLabels.LabelString;
                                break;
                            }
                        }
                    }
                }

                // axConnector.Version is read with no null check; the connector stays null when
                // newDatasource is neither of the two source types handled above.
                if (axConnector.Version == AXVersion.V2009)
                {
                    this.axConnector.Dispose();
                }

                logger.LogInfo("INFO_152", true);
                return _tablesTransl;
            }
            catch (OperationCanceledException ex)
            {
                ex.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_303", ex.Message, ex.InnerException, "DSMetaData.getTranslationsTablesFields");
            }
        }

        /// <summary>
        /// Exception callback for the label batches. It records the inner exception and releases
        /// the wait in the language loop.
        /// </summary>
        private void GetLabelMetadataForLanguageByIDListActionException(object obj)
        {
            batchException = ((AggregateException)obj).InnerException;
            _wait.Set();
        }

        private void GetLabelMetadataForLanguageByIDListActionCanceled(object obj)
        {
        }

        /// <summary>
        /// Releases the wait before logging 42, so the language loop may already continue while the
        /// progress is being written.
        /// </summary>
        private void GetLabelMetadataForLanguageByIDListActionFinished(object obj)
        {
            _wait.Set();
            logger.LogProgress(42);
        }
        /// <summary>
        /// Runs on a worker for one batch of table label IDs in one language. It appends the
        /// results to the shared _TranslatedTables and advances counter.
        /// </summary>
        private void GetLabelMetadataForLanguageByIDListAction(SLangDesc language, List<string> items, BI4CancellationToken ct)
        {
            // This first check is outside the try, so a cancellation here is not wrapped as
            // ERROR_303.
            ct.ThrowIfCancellationRequestedOrPause();
            try
            {
                // Label progress: 32 + 10*counter/total, using the shared counter.
                int currentProgress = 10 * counter / this.TotalCounter;

                int TotalProgress = 32 + currentProgress;
                // Example: 2 languages and 300 tables give TotalCounter 600. The third batch logs
                // 32 + 10*3/600 = 32, so label progress stays near 32 until counter nears 600.
                logger.LogProgress(TotalProgress, 100);

                ct.ThrowIfCancellationRequestedOrPause();

                List<STableMetadata> _batchedMetaData = new List<STableMetadata>();

                List<SLabelMetadata> testData = axConnector.GetLabelMetadataForLanguageByIDList(language.ISOCode, items);

                _TranslatedTables.AddRange(testData);
                counter++;
            }
            catch (OperationCanceledException ex)
            {
                ex.PreserveStackTrace();
                throw ex;
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_303", ex.Message, ex.InnerException, "DSMetaData.GetLabelMetadataForLanguageByIDListAction");
            }
        }

        /// <summary>
        /// Loads the compressed table and enum files saved by an online run. A missing file only
        /// logs a warning and keeps the current list, which is empty on a fresh instance, so
        /// isMDError then stops the run. Returns true or throws ERROR_307 with the original
        /// exception as inner.
        /// </summary>
        private bool metaDataDeserializeFromFile()
        {
            try
            {
                if (FileSystemProxy.FileExists(InsFolderHelper.mdTablesFileName))
                {
                    logger.LogInfo("INFO_164", true);
                    // Despite the name, this only decompresses and deserializes. A null result
                    // keeps the lists that are already loaded.
                    List<BI4MetaDataTable> _BI4MDTables = IsEncryptedMetaData<List<BI4MetaDataTable>>(InsFolderHelper.mdTablesFileName);
                    if (_BI4MDTables != null)
                    {
                        this.BI4MDTables = _BI4MDTables;
                    }
                }
                else
                {
                    logger.LogWarning("WARNING_71", InsFolderHelper.mdTablesFileName);
                }

                if (FileSystemProxy.FileExists(InsFolderHelper.mdEnumsFileName))
                {
                    logger.LogInfo("INFO_175", true);
                    List<BI4MetaDataEnum> _BI4MDEnums = IsEncryptedMetaData<List<BI4MetaDataEnum>>(InsFolderHelper.mdEnumsFileName);
                    if (_BI4MDEnums != null)
                    {
                        this.BI4MDEnums = _BI4MDEnums;
                    }
                }
                else
                {
                    logger.LogWarning("WARNING_72", InsFolderHelper.mdEnumsFileName);
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_307", ex.Message, ex, "DSMetaData.metaDataDeserializeFromFile");
            }

            return true;
        }

        private T IsEncryptedMetaData<T>(string metaDataFileName)
        {
            return FileXmlSerializer.DecompressDeserialize<T>(metaDataFileName);
        }
        #endregion

        public void CancelDatabaseExecution()
        {
        }
    }
}
