/*
 * Loads the warehouse's stage tables and several side sources into the warehouse, after license
 * checks. Execute checks the license and starts a background task that fetches AX financial
 * dimension values. It can refresh data source metadata, then either hands the selected stage
 * tables to SSIS packages or runs delete, load and index steps per table through the shared
 * DataWarehouseConnector, with pause and resume. At the end it waits for the background task and
 * writes its values through setup.LoadFinancialDimensionExternal. The other public methods repeat
 * the license sequence, then copy Power BI datamart or external database tables in batches, or run
 * CRM scripts in parallel.
 */
using RenveRex.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AXServerConnector.Model;
using RenveRex.Model;
using RenveRex.Module.Classes;
using RenveRex.Service.Base;
using RenveRex.Service.DSMetaData;
using RenveRex.Tasking;
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Model.AX;
using RenveRex.Model.General.External;
using RenveRex.Model.General.PBI;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Model.Interface;
using RenveRex.SSIS.Service;
using TablesColumns = RenveRex.Model.Modules.TablesColumns.TablesColumns;
using RenveRex.Model.Interface.Services;
using RenveRex.Licensing;
using RenveRex.Model.Dynamics.AX;
using Microsoft.Data.SqlClient;
using System.Diagnostics;
using RenveRex.Utility.Info;
using RenveRex.ADF.Model.Helpers.DB;
using RenveRex.Module.Classes.ProcessFlow;
using RenveRex.Model.General.SSIS;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Common;
using RenveRex.Utility.Extensions;
using RenveRex.Model.Interface.PBI;

namespace RenveRex.Service.Process
{
    using Model.Dynamics;
    using Model.Dynamics.AX;


    /// <summary>
    /// Process stage tables
    /// </summary>

    class ProcessStage : ExecutionBase, IExecutionProcess
    {
        /// <summary>
        /// Gives GetFinancialDimensionDataForDatasource one AX service connector per data source.
        /// Only the first constructor sets it.
        /// </summary>
        private readonly IAXConnectorFactory AxConnectorFactory;
        /// <summary>
        /// Holds the current license. Its ProcessType, offline flag, user type, hardware serials
        /// and expiration date drive the checks at the start of each public run method. For Azure
        /// uploadable licenses, ReadLicense replaces what it holds.
        /// </summary>
        private readonly ILicenseProvider LicenseProvider;
        /// <summary>
        /// Times the background financial dimension fetch. Execute starts it and the task's
        /// continuation stops it. InitDBFinancialDimensionsFromTaskResult reads Elapsed while it
        /// waits, and stops it again if the continuation has not run yet.
        /// </summary>
        private Stopwatch FetchFinancialDimensionDataTaskStopwatch { get; set; } = new Stopwatch();


        /// <summary>
        ///     Set list of tableIDs if execution should be from
        /// </summary>
        public List<string> TableIDs { get; set; }

        /// <summary>
        ///     Set system information for statistics if execution is initialized by DeployProcessSystem
        /// </summary>
        public DeployProcessSystem System = null;

        /// <summary>
        /// 
        /// Constructor - instantiate process 
        /// 
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="global"></param>
        /// <param name="logger"></param>
        public ProcessStage(IConnector Connector, IGlobal global, ILoggerService logger, IModuleRepository moduleRepository, ILicenseProvider LicenseProvider, IAXConnectorFactory axConnectorFactory) : base(Connector, global, logger, moduleRepository)
        {
            // Used by the license checks in Execute and in the copy methods, and by UpdateLicense,
            // which passes it on to LicenseService.
            this.LicenseProvider = LicenseProvider;
            // GetFinancialDimensionDataForDatasource asks this factory for a connector that
            // matches each data source's AX version and connector configuration.
            AxConnectorFactory = axConnectorFactory;
        }


        /// <summary>
        /// Constructor for UnitTest
        /// </summary>
        /// <param name="Connector"></param>
        /// <param name="global"></param>
        /// <param name="logger"></param>
        /// <param name="LicenseProvider"></param>
        public ProcessStage(IConnector Connector, IGlobal global, ILoggerService logger, ILicenseProvider LicenseProvider) : base(Connector, global, logger)
        {
            // AxConnectorFactory stays null with this constructor. A financial dimension fetch for
            // a data source that uses services then fails inside the background task, and
            // InitDBFinancialDimensionsFromTaskResult reports that only as a warning.
            this.LicenseProvider = LicenseProvider;
        }

        /// <summary>
        /// use to cancel command for progress button use
        /// </summary>
        public void CancelDatabaseExecution()
        {
            // Cancels the current command on the warehouse connector first, then on the snapshot
            // connector. It does not touch the BI4CancellationToken that Execute checks between
            // steps.
            DataWarehouseConnector.CancelCurrentCommand();
            SnapshotConnector.CancelCurrentCommand();
        }

        /// <summary>
        ///     Get selected tables to process
        /// </summary>
        /// <returns>list of selected tables</returns>
        public List<MergedTable> GetSelectedTables()
        {

            try
            {
                // Only dimension and cube modules whose expiration date is earlier than the date
                // part of ActualDate lose their tables. Example: an ExpirationDate on the day
                // before ActualDate excludes the module, while an ExpirationDate at midnight of
                // the same day keeps it.
                var expiredCubesDimensionModules = CubesDimensions.Where(cd => (cd is DimensionModule || cd is CubeModule) && cd.ExpirationDate < Instance.ActualDate.Date);
                // Starts from every table flagged as selected. ToList makes a new list, so the
                // removals below do not change the merged table collection itself.
                var filteredTables = @global.Instance.MergedTableCollection.Where(mt => mt.IsSelected).ToList();

                foreach (var module in expiredCubesDimensionModules)
                {
                    var moduleTables = module.GetModuleTables();
                    foreach (var moduleTableStructure in moduleTables.Tables)
                    {
                        // Tables are matched by TableNameStage. SingleOrDefault throws if two
                        // selected tables share a stage name, and the general catch reports that
                        // as ERROR_85.
                        var filteredTable = filteredTables.SingleOrDefault(st => st.TableNameStage == moduleTableStructure.TableNameStage);
                        // A module table that is not among the selected tables is ignored.
                        if (filteredTable != null) filteredTables.Remove(filteredTable);
                    }
                }

                // This filter tests only the expiration date, but warnings are written only for
                // dimension and cube modules, so the warned modules are the ones whose tables were
                // removed above.
                var expiredCubesDimensionModulesLogging = CubesDimensions.Where(cd => cd.ExpirationDate < Instance.ActualDate.Date);
                foreach (var module in expiredCubesDimensionModulesLogging)
                {
                    if (module is DimensionModule)
                    {
                        // Dimension modules log WARNING_34 and cube modules log WARNING_35, each
                        // with the module name and its expiration date as text.
                        logger.LogWarning("WARNING_34",
                            ((module as DimensionModule).Name), (module as DimensionModule).ExpirationDate.ToString());
                    }

                    if (module is CubeModule)
                    {
                        logger.LogWarning("WARNING_35",
                            ((module as CubeModule).Name), (module as CubeModule).ExpirationDate.ToString());
                    }
                }

                // The order follows the merged table collection. Execute relies on repeated calls
                // returning the same order when it pairs TableIDs with selectedTables by index.
                return filteredTables;
            }
            catch (ModuleCoreException e)
            {
                // Each catch re-wraps with ERROR_85 and this method's name, and keeps the module
                // or license exception type, so callers can still catch those types.
                throw new ModuleCoreException("ERROR_85", e.Message4BI(), e, e.ModuleName, "ProcesStage.GetSelectedTables");
            }
            catch (LicenseProviderException e)
            {
                throw new LicenseProviderException("ERROR_85", e.Message4BI(), e.LicenseKey, e.Path, e, "ProcessStage.GetSelectedTables");
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_85", e.Message4BI(), e, "ProcesStage.GetSelectedTables");
            }
        }

        /// <summary>
        /// New service for running stage. Based on the stage serrvice from Data which uses direcly instance from GUI
        /// </summary>
        private bool InitializeFWFromGUI()
        {
            try
            {
                // Collects one UPDATE statement per pair of selected table and data source, each
                // followed by a GO separator, so the whole set runs as one script at the end.
                var executeCustomIncrementalSql = "";
                // Deferred query, so it is enumerated again for every data source and reads the
                // IsSelected flags current at that moment.
                var selectedTables = Instance.MergedTableCollection.Where(mt => mt.IsSelected);

                // initialize table if data source is always initialized
                foreach (var ds in @Instance.DataSources)
                {
                    // Data sources at version 7.0 or later identify a setup.DataSourceTable row by
                    // TableNameStage, older ones by TableID. Version.Parse throws on a malformed
                    // version string, and the general catch turns that into ERROR_86.
                    var getDataSourceVersion = Version.Parse(ds.DataSourceVersion) >= Version.Parse("7.0")
                        ? "Update [{0}].[setup].[DataSourceTable] set CheckForDeletedRecords = {1}, SkipVirtualCompany = {2} where DataSourceID = {3} and TableNameStage = '{4}'"
                        : "Update [{0}].[setup].[DataSourceTable] set CheckForDeletedRecords = {1}, SkipVirtualCompany = {2} where DataSourceID = {3} and TableID = {4}";

                    var row = new Dictionary<string, string>();
                    var test = new List<string> { "DataSourceID" };
                    // Looks up the warehouse's own DataSourceID for this data source by server,
                    // database and version. Single quotes in the names are doubled so they stay
                    // inside the SQL string literals.
                    DataWarehouseConnector.ExecuteAndReturnSingleRowData(string.Format(
                        "Select DataSourceID from [{0}].[setup].[DataSource] where ServerName = '{1}' AND DatabaseName = '{2}' and Version = {3}",
                        DataWarehouseConnector.DataSource.DatabaseName, ds.ServerInstanceName?.Replace("'", "''"), ds.DatabaseName?.Replace("'", "''"), ds.DataSourceVersion), test, out row);


                    // If a data source has no DataSourceID row, the whole method returns false
                    // before any UPDATE runs, even when earlier data sources matched.
                    if (row["DataSourceID"] != null && row["DataSourceID"].ToString() != "")
                    {
                        foreach (var tbl in selectedTables)
                        {
                            // Only tables that reference this data source get a statement. A table
                            // that references it twice makes SingleOrDefault throw.
                            var dataSourceReference = tbl.DataSourceReferences.SingleOrDefault(dsRef => dsRef.DataSourceID == ds.ID);
                            if (dataSourceReference != null)
                            {
                                // If any data source of the instance is a cloud source, each
                                // reference handled here gets SkipVirtualCompany = 1. The value
                                // changes on the in-memory reference and in the UPDATE.
                                if (Instance.DataSources.Any(x => x.IsCloudSource)) dataSourceReference.SkipVirtualCompany = 1;
                                // The last placeholder is the stage name, with quotes doubled, for
                                // version 7.0 and later, and the literal 0 otherwise. Example: a
                                // data source at version 6.3 with DataSourceID 5 yields "... where
                                // DataSourceID = 5 and TableID = 0".
                                executeCustomIncrementalSql += string.Format(getDataSourceVersion
                                    , DataWarehouseConnector.DataSource.DatabaseName
                                    , dataSourceReference.CheckForDeletedRecords.ToString()
                                    , dataSourceReference.SkipVirtualCompany
                                    , row["DataSourceID"].ToString()
                                    , Version.Parse(ds.DataSourceVersion) >= Version.Parse("7.0") ? tbl.TableNameStage?.Replace("'", "''") : "0") + "\nGO\n";
                            }
                        }
                    }
                    else return false;
                }

                // An empty script means no selected table referenced any data source. Nothing is
                // sent to the database and the method reports success.
                if (executeCustomIncrementalSql != string.Empty)
                    return DataWarehouseConnector.ExecuteSqlScripts(executeCustomIncrementalSql, true);
                else return true;
            }
            catch (ConnectorException e)
            {
                // Connector and instance errors keep their types under ERROR_86. Every other error
                // becomes a BI4Exception with the same code.
                throw new ConnectorException("ERROR_86", e.Message4BI(), e, "ProcessStage.InitializeFWFromGUI");
            }
            catch (InstanceException e)
            {
                throw new InstanceException("ERROR_86", e.Message4BI(), e, "ProcessStage.InitializeFWFromGUI");
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_86", e.Message4BI(), e, "ProcessStage.InitializeFWFromGUI");
            }
        }

        private bool ResetIncrementalProcessProperties()
        {
            try
            {
                // Runs when either the license or the instance asks for incremental processing.
                // The reset script gets the warehouse database name, a 0 and a fixed date literal.
                // Full processing returns true without touching the database.
                if (LicenseProvider.License.ProcessType == Model.License.ProcessType.Incremental ||
                    @Instance.ProcessType == Model.General.Instance.ProcessType.Incremental) return DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.ResetPropertyTable(DataWarehouseConnector.DataSource.DatabaseName, "0", "1753-01-01"), true);
                return true;
            }
            catch (ConnectorException e)
            {
                // Both catches produce a ConnectorException with ERROR_87, so any failure here
                // looks like a connector failure to the caller.
                throw new ConnectorException("ERROR_87", e.Message4BI(), e, "ProcessStage.ResetIncrementalProcessProperties");
            }
            catch (Exception e)
            {
                throw new ConnectorException("ERROR_87", e.Message4BI(), e, "ProcessStage.ResetIncrementalProcessProperties");
            }
        }

        /// <summary>
        /// 
        /// execute process
        /// 
        /// </summary>
        /// <returns>true if process is success; otherwise false</returns>
        public override bool Execute(BI4CancellationToken token)
        {
            try
            {
                // A null token is replaced with a fresh one, so the pause and cancellation checks
                // below need no null test.
                if (token == null) token = new BI4CancellationToken();
                // Online licenses are refreshed first. UpdateLicense downloads only when fewer
                // than seven days are left, and a failed download ends the run with false.
                if (!LicenseProvider.License.IsOffline)
                {
                    if (!UpdateLicense())
                        return false;

                    // send network information to office database 
                    new LicenseHelper().SendNetworkInfoToServer(new NetworkService(logger, @global).GetBI4NetworkInformation("Process"));
                }

                // Check Local License
                if(LicenseProvider.License.UserType == UserType.Uploadable)
                {
                    // Uploadable Azure licenses are downloaded again and loaded into the provider.
                    // Other uploadable licenses are bound to the machine and must match its CPU,
                    // disk and motherboard serials.
                    if (LicenseProvider.License.IsAzure)
                    {
                        LicenseProvider.ReadLicense(new LicenseHelper().DownloadLicense(@global.Instance.LicensePath, @global.Instance.LicenseKey, @global.RenveRexVersion, @global.Instance.ActualDate),
                                @global.Instance.LicenseKey, true);
                    }
                    else
                    {
                        IDictionary<string, string> systemInfo = SystemInfo.GetServerID();
                        // If any one of the three serials differs by exact string comparison,
                        // ERROR_312 is logged and the run stops with false.
                        if (LicenseProvider.License.PCCPUSN != systemInfo["CPUSN"] ||
                            LicenseProvider.License.PCHDDSN != systemInfo["HDDSN"] ||
                            LicenseProvider.License.PCMBSN != systemInfo["MBSN"])
                        {
                            logger.LogError("ERROR_312", "", "");
                            return false;
                        }
                    }
                }

                // license and chkLicense come from separate helper instances. chkLicense is the
                // license file as it is on disk, before any download below replaces it.
                var license = new LicenseHelper();
                LicenseXml chkLicense = new LicenseHelper().ReadLicense(Instance.LicensePath);
                // Offline licenses are checked only locally. The run stops when ActualDate is past
                // the expiration date, or when HelperVersion rejects the program version against
                // EnhancementMaxVer.
                if (LicenseProvider.License.IsOffline)
                {
                    // ActualDate keeps its time part, while the parsed expiration date is cut to
                    // midnight of its day.
                    if (Instance.ActualDate > DateTime.Parse(LicenseProvider.License.ExpirationDate).Date)
                    {
                        logger.LogError("ERROR_1201", "", "");
                        return false;
                    }
                    // The enhancement limit is read from the license file on disk, not from the
                    // provider's license.
                    if (!new HelperVersion().CompareVersion(Version.Parse(Instance.BI4Version), Version.Parse(chkLicense.LicenseInformation.EnhancementMaxVer)))
                    {
                        logger.LogError("ERROR_1200", "", "");
                        return false;
                    }
                }
                else
                {
                    // Online licenses are downloaded on every run. The download is written to
                    // LicensePath only when a local license file could already be read.
                    var newLicense = license.DownloadLicense(Instance.LicensePath, Instance.LicenseKey, Instance.BI4Version, Instance.ActualDate);
                    if (chkLicense != null)
                    {
                        license.SaveLicense(newLicense, Instance.LicensePath);
                    }

                    // The file is read back, so the expiry check sees what was just saved. These
                    // online checks throw instead of returning false, and the general catch
                    // reports them as ERROR_84.
                    var checkLicense = license.ReadLicense(Instance.LicensePath);
                    if (!license.ChkLicenseExpDate(checkLicense, Instance.ActualDate))
                    {
                        // The date in the message comes from the license read before the download,
                        // formatted as day/month/year.
                        throw new BI4Exception("ERROR_1201", DateTime.Parse(chkLicense.ExpirationDate).ToString("dd/MM/yyyy"), null, "ProcessService.ProcessAll");
                    }


                    // The enhancement check is made online, with the license key and the program
                    // version.
                    if (!license.CheckLicenseEnhDateOnline(Instance.LicenseKey, Version.Parse(Instance.BI4Version)))
                    {
                        throw new BI4Exception("ERROR_1200", DateTime.Parse(chkLicense.EnhancementDate).ToString("dd/MM/yyyy"), null, "ProcessService.ProcessAll");
                    }

                    // send network information to office database 
                    new LicenseHelper().SendNetworkInfoToServer(new NetworkService(logger, @global).GetBI4NetworkInformation("Process Stage"));
                }

                // INFO_64 is logged once all license checks have passed, before any processing
                // starts.
                logger.LogInfo("INFO_64", true);


                // The fetch starts here so that the AX service calls overlap with the metadata and
                // stage work. Its result is used only at the end, by
                // InitDBFinancialDimensionsFromTaskResult.
                FetchFinancialDimensionDataTaskStopwatch.Start();
                var fetchFinancialDimensionDataTask = RunGetFinancialDimensionDataTask();

                // The continuation only stops the stopwatch and logs the elapsed time as
                // minutes:seconds. The task it returns is not kept, and the code below waits on
                // the original task, so the continuation may still be pending when the data is
                // used.
                fetchFinancialDimensionDataTask.ContinueWith(data =>
                {
                    FetchFinancialDimensionDataTaskStopwatch.Stop();
                    logger.LogInfo("INFO_52", string.Format("AX financial dimension service call is complete ... (Total elapsed time: {0:mm\\:ss})",
                        FetchFinancialDimensionDataTaskStopwatch.Elapsed));
                    return data;
                });

                // The optional metadata refresh runs synchronously before any stage work. A false
                // result throws ERROR_301, which the general catch hands to the caller wrapped as
                // ERROR_84.
                if (@Instance.GetAutoMetaData)
                {
                    var dsMD = new DSMetaData.DSMetaData(Connector, @global, logger);
                    var resultDsMD = dsMD.Execute(token);
                    if (resultDsMD == false)
                    {
                        throw new BI4Exception("ERROR_301", null, null, "ProcessStage.Execute");
                    }
                }
                // Progress is reset to 0 before either processing path starts.
                logger.LogProgress(0);

                // With SSIS editing enabled, SSIS packages load the stage tables instead of the
                // per-table loop below, and the method returns from inside this branch.
                if (this.Instance.IsSSISEditPFEnabled)
                {
                    // The using disposes the shared connector at the end of this block. Later code
                    // that needs it, such as the financial dimension inserts, opens it again.
                    using (DataWarehouseConnector)
                    {
                        // If the connection does not open, the reset and the framework sync are
                        // skipped, but the statistics and database updates below are still tried.
                        if (DataWarehouseConnector.OpenConnection())
                        {
                            // The reset runs before the sync, so incremental properties are
                            // cleared before the setup tables receive the GUI's settings.
                            if (!ResetIncrementalProcessProperties())
                                return false;
                            if (!InitializeFWFromGUI())
                                return false;
                        }

                        try
                        {
                            logger.LogInfo("INFO_52", true, "Updating setup statistics -> setup.UpdateStatisticsSetupTables");
                            // In this path a failure of either setup procedure ends the run with
                            // false. The per-table path below only warns when the statistics step
                            // fails.
                            DataWarehouseConnector.UpdateStatisticsSetupTables();
                            logger.LogInfo("INFO_52", true, "Updating setup statistics -> Done!");
                        }
                        catch (Exception)
                        {
                            logger.LogWarning("WARNING_57", "Updating statistics for setup tables has failed. Please check [setup].[UpdateStatisticsSetupTables] stored procedure!");
                            return false;
                        }
                        try
                        {
                            logger.LogInfo("INFO_52", true, "Updating Update Database -> setup.UpdateDatabase");
                            // The instance's IsFOCloud flag is passed to the setup.UpdateDatabase
                            // call. Any exception becomes WARNING_100 and the run returns false.
                            DataWarehouseConnector.UpdateSetupDatabase(this.Instance.IsFOCloud);
                            logger.LogInfo("INFO_52", true, "Updating Update Database -> Done!");
                        }
                        catch (Exception)
                        {
                            logger.LogWarning("WARNING_100", "Updating statistics for setup database has failed. Please check [setup].[UpdateDatabase] stored procedure!");
                            return false;
                        }

                    }

                    // Builds one package entry per selected, non-expired stage table, named by its
                    // TableNameStage through ScriptName.
                    var ssispackages = (from mt in this.GetSelectedTables() select new SSISPackage() { SQLText = new ScriptType() { ScriptName = mt.TableNameStage } }).ToList();

                    if (ssispackages.Count > 0)
                    {

                        // The wake-up procedure is called before the packages only when at least
                        // one data source is a cloud source.
                        if (@Instance.DataSources.Any(x => x.IsCloudSource))
                        {
                            logger.LogInfo("INFO_CLOUD_1", true);
                            DbScripts.WakeUpSynapseCallStoredProcedure(Instance, Connector, logger);
                        }

                        // A false result from SSISExecution ends the run before the financial
                        // dimension data is stored.
                        if (!new SSISExecution(this.Instance, logger).ExecutionStage(ssispackages))
                            return false;
                    }

                    // Store the retrieved Financial Dimension data to DWH
                    InitDBFinancialDimensionsFromTaskResult(fetchFinancialDimensionDataTask);

                    // Even with no packages, the financial dimension data is stored and progress
                    // is reported as 100.
                    logger.LogProgress(100);

                    return true;
                }

                // Unlike the SSIS path, this path returns false at once when the warehouse
                // connection cannot be opened.
                using (DataWarehouseConnector)
                {
                    if (!DataWarehouseConnector.OpenConnection())
                        return false;

                    if (Version.Parse(Instance.BI4Version) >= Version.Parse("3.1.10.0"))
                    {
                        // The token is checked before the reset and again before the sync, so a
                        // request made during the license and metadata work is seen before the
                        // database is changed.
                        token.ThrowIfCancellationRequestedOrPause();

                        // reset incremental properties
                        if (!ResetIncrementalProcessProperties())
                            return false;

                        // do inicial setting for process run
                        token.ThrowIfCancellationRequestedOrPause();
                        // A run that is paused at this point blocks in Wait until it resumes.
                        if (token.IsInPause) token.Wait();

                        // synchronize felxible framework values with new GUI
                        if (!InitializeFWFromGUI())
                            return false;
                    }

                    var selectedTables = new List<MergedTable>();
                    // Without TableIDs every selected table is processed. If TableIDs is supplied
                    // from outside, the selected tables among them are processed.
                    if (TableIDs == null)
                    {
                        // GetSelectedTables is called twice, and both lists come from the same
                        // selection. TableIDs[i] and selectedTables[i] therefore name the same
                        // table, which the loop depends on.
                        TableIDs = (from mt in this.GetSelectedTables() select mt.TableNameStage.ToString()).ToList();
                        selectedTables = this.GetSelectedTables().ToList();
                    }
                    else
                    {
                        // Entries in TableIDs that are not selected, or whose module has expired,
                        // drop out. TableIDs is then rebuilt from the remaining tables in
                        // selection order, so both lists line up again. Example: TableIDs {B, X}
                        // with selected tables {A, B} gives {B}.
                        selectedTables = this.GetSelectedTables().Where(mt => TableIDs.Contains(mt.TableNameStage)).ToList();
                        TableIDs = (from mt in selectedTables select mt.TableNameStage.ToString()).ToList();
                    }

                    //  process selected tables
                    if (TableIDs.IsNullOrEmpty()) return true;

                    // Measures the whole table loop; the total is logged once, after the last
                    // table.
                    Utility.TimeStatistics.TimeStatistics timeStatistics = new Utility.TimeStatistics.TimeStatistics();
                    timeStatistics.StartMeasure();

                    // Progress is reported as table number out of this count, for example 2 of 5
                    // while the second table runs.
                    var maxProgress = TableIDs.Count();
                    // These flags mark which steps have finished for the current table: delete,
                    // load and index. They are all reset once the table has finished.
                    bool spstart = false;
                    bool rows = false;
                    bool index = false;

                    logger.LogInfo("INFO_52", true, "Updating setup statistics -> setup.UpdateStatisticsSetupTables");
                    try
                    {
                        // In this path a failing statistics procedure only logs WARNING_57, and
                        // processing goes on.
                        DataWarehouseConnector.UpdateStatisticsSetupTables();
                        logger.LogInfo("INFO_52", true, "Updating setup statistics -> Done!");
                    }
                    catch (Exception)
                    {
                        logger.LogWarning("WARNING_57", "Updating statistics for setup tables has failed. Please check [setup].[UpdateStatisticsSetupTables] stored procedure!");
                    }

                    // Count() is evaluated on each pass, but the loop does not change TableIDs.
                    for (int i = 0; i < TableIDs.Count(); i++)
                    {
                        // When a table runs again after a resume, the same progress number is
                        // logged again.
                        logger.LogProgress(i + 1, maxProgress);
                        logger.LogInfo("INFO_52", true, $"STARTED -> [{TableIDs[i]} {selectedTables[i].TableNameStage}] ");

                        if (Version.Parse(Instance.BI4Version) >= Version.Parse("3.1.10.0"))
                        {
                            try
                            {
                                if (!spstart)
                                {
                                    // System must be set by the caller before this path runs. The
                                    // statistics entry opened here is closed after the load with
                                    // the load's row counts, so it covers the delete and the load
                                    // together.
                                    System.StartStatistics(DataWarehouseConnector.DataSource.DatabaseName,
                                        @global.Instance.SelectedProcessExecutionPlan.PlanId, "setup.DeleteStage", "stage." + selectedTables[i].TableNameStage);

                                    // A false result from DeleteStage force-stops the open
                                    // statistics entry and ends the run. The later tables and the
                                    // financial dimension inserts do not run.
                                    if (!DataWarehouseConnector.DeleteStage(TableIDs[i], selectedTables[i]))
                                    {
                                        System.ForceStopExecuting();
                                        return false;
                                    }
                                    // Set only after a successful delete, so a resumed table skips
                                    // the delete but repeats the steps after it.
                                    spstart = true;
                                }
                            }
                            catch (SqlProcedureCancalledException)
                            {
                                // If the pause cancelled the database command, i steps back and
                                // "continue" runs the interrupted table again after the resume; the
                                // flags keep the steps it had already finished.
                                var resumeIndex = StagePauseCatch(token, i);
                                // When StagePauseCatch returns i unchanged, control falls through
                                // to the load step of the same table with spstart still false.
                                if (resumeIndex != i) { i = resumeIndex; continue; }
                            }
                        }

                        // Checked between the delete and the load, so a request made during the
                        // delete is seen before more data is loaded.
                        token.ThrowIfCancellationRequestedOrPause();
                        // generating insert command
                        try
                        {
                            // inserting rows to remote database

                            if (!rows)
                            {
                                // UpdateStage loads the table's rows; a false result ends the
                                // whole run with false.
                                if (!this.DataWarehouseConnector.UpdateStage(TableIDs[i], selectedTables[i]))
                                    return false;

                                // Row counts are read from the output parameters of the
                                // connector's last command when they exist, and "0" is used
                                // otherwise. They go to StopStatistics in the order deleted,
                                // inserted, updated.
                                string insertedStat = DataWarehouseConnector.ConnectorCommand.Parameters.Contains("@InsertedRowCount")
                                    ? DataWarehouseConnector.ConnectorCommand.Parameters["@InsertedRowCount"].Value.ToString() : "0";
                                string updatedStat = DataWarehouseConnector.ConnectorCommand.Parameters.Contains("@UpdatedRowCount")
                                    ? DataWarehouseConnector.ConnectorCommand.Parameters["@UpdatedRowCount"].Value.ToString() : "0";
                                string deletedStat = DataWarehouseConnector.ConnectorCommand.Parameters.Contains("@DeletedRowCount")
                                    ? DataWarehouseConnector.ConnectorCommand.Parameters["@DeletedRowCount"].Value.ToString() : "0";

                                System.StopStatistics(deletedStat, insertedStat, updatedStat);

                                // Load messages collected by the connector are logged one per
                                // line, unless the list is null.
                                if (!DataWarehouseConnector.CurrentLoadStageStats.IsNull())
                                {
                                    foreach (string loadStats in DataWarehouseConnector.CurrentLoadStageStats)
                                        logger.LogInfo("INFO_52", true, loadStats);
                                }
                            }

                            // Set after a successful load, and also when the load had already
                            // finished before a resume.
                            rows = true;
                        }
                        catch (SqlProcedureCancalledException)
                        {
                            // The statistics entry is force-stopped before StagePauseCatch decides
                            // whether the table runs again.
                            System.ForceStopExecuting();

                            var resumeIndex = StagePauseCatch(token, i);
                            if (resumeIndex != i) { i = resumeIndex; continue; }
                        }

                        // Checked again before the index step starts.
                        token.ThrowIfCancellationRequestedOrPause();

                        // generating index command

                        System.StartStatistics(DataWarehouseConnector.DataSource.DatabaseName, @global.Instance.SelectedProcessExecutionPlan.PlanId, "setup.IndexStage", "stage." + selectedTables[i].TableNameStage);
                        // The IndexStage statistics entry opened just above is closed with the
                        // index step's row counts.
                        try
                        {
                            // inserting index to the remote database

                            if (!index)
                            {
                                // A failed index step force-stops its statistics entry and ends
                                // the run with false.
                                if (!DataWarehouseConnector.IndexStage(TableIDs[i], selectedTables[i]))
                                {
                                    System.ForceStopExecuting();
                                    return false;
                                }

                                string insertedStat = DataWarehouseConnector.ConnectorCommand.Parameters.Contains("@InsertedRowCount")
                                    ? DataWarehouseConnector.ConnectorCommand.Parameters["@InsertedRowCount"].Value.ToString() : "0";
                                string updatedStat = DataWarehouseConnector.ConnectorCommand.Parameters.Contains("@UpdatedRowCount")
                                    ? DataWarehouseConnector.ConnectorCommand.Parameters["@UpdatedRowCount"].Value.ToString() : "0";
                                string deletedStat = DataWarehouseConnector.ConnectorCommand.Parameters.Contains("@DeletedRowCount")
                                    ? DataWarehouseConnector.ConnectorCommand.Parameters["@DeletedRowCount"].Value.ToString() : "0";

                                System.StopStatistics(deletedStat, insertedStat, updatedStat);

                                // Rebuild messages are logged line by line. Then comes the
                                // connector's stage index summary, which the FINISHED line below
                                // repeats.
                                if (!DataWarehouseConnector.CurrentRebuildIndexStats.IsNull())
                                {
                                    foreach (string rebuildStats in DataWarehouseConnector.CurrentRebuildIndexStats)
                                        logger.LogInfo("INFO_52", true, rebuildStats);
                                }
                                logger.LogInfo("INFO_52", true, DataWarehouseConnector.CurrentStageIndexStats);
                            }

                            index = true;
                        }
                        catch (SqlProcedureCancalledException)
                        {
                            // As with the load, the index entry is force-stopped before the pause
                            // decision.
                            System.ForceStopExecuting();

                            var resumeIndex = StagePauseCatch(token, i);
                            if (resumeIndex != i) { i = resumeIndex; continue; }
                        }
                        // A final check after the index step, so a request is seen before the
                        // table is reported finished.
                        token.ThrowIfCancellationRequestedOrPause();

                        logger.LogInfo("INFO_52", true, $"FINISHED -> {DataWarehouseConnector.CurrentStageIndexStats}");

                        // All three flags are cleared together, so the next table runs delete,
                        // load and index from the start.
                        spstart = false;
                        index = false;
                        rows = false;
                    }

                    // The loop's total time is logged under its label, formatted through "{0}".
                    timeStatistics.StopMeasure("process all stage tables", true);
                    string generalTimeStats = timeStatistics.GetSingleOverallTimeElapsed("process all stage tables", true, "{0}");
                    logger.LogInfo("INFO_52", true, generalTimeStats);
                    token.ThrowIfCancellationRequestedOrPause();


                    List<string> testStats = DataWarehouseConnector.GetConnectorTimeStatistics();

                    // Store the retrieved Financial Dimension data to DWH
                    InitDBFinancialDimensionsFromTaskResult(fetchFinancialDimensionDataTask);
                }

                // Reached only after the table loop has finished and the financial dimension data
                // has been handled inside the using block.
                return true;
            }
            catch (ConnectorException e)
            {
                // ConnectorException keeps its type under ERROR_84. Every other exception,
                // including the BI4Exceptions from the license checks and metadata refresh,
                // becomes a BI4Exception with ERROR_84.
                throw new ConnectorException("ERROR_84", e.Message4BI(), e, "ProcessStage.Execute");
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_84", e.Message4BI(), e, "ProcessStage.Execute");
            }
        }
        /// <summary>
        /// Copies whole Power BI datamart tables from the datamart's model schema into the
        /// warehouse. It reports the outcome in an ActionResult instead of throwing.
        /// </summary>
        public RenveRex.Utility.ActionResultReporting.ActionResult ExecuteProcessPbiDatamartSourceTables(PbiDatamartDataSource pbiDatamartDataSource, IEnumerable<string> tables)
        {
            // The result starts as a failure, and only a full run sets Success, so every early
            // return reports failure.
            Utility.ActionResultReporting.ActionResult result = new Utility.ActionResultReporting.ActionResult(false) { Target = "ETL SSIS process" };

            // A null table list returns the failed result with neither an Error text nor an
            // Exception.
            if (tables == null) return result;

            try
            {
                // Validate license
                if (!LicenseProvider.License.IsOffline)
                {
                    // The license sequence matches Execute's, but every failure returns the
                    // result. Only a failed UpdateLicense sets an Error text, and exceptions from
                    // the online checks end up in result.Exception.
                    if (!UpdateLicense())
                    {
                        result.Error = "Update license failed!";
                        return result;
                    }

                    // send network information to office database 
                    new LicenseHelper().SendNetworkInfoToServer(new NetworkService(logger, @global).GetBI4NetworkInformation("Process"));
                }

                // Check Local License
                if (LicenseProvider.License.UserType == UserType.Uploadable)
                {
                    if (LicenseProvider.License.IsAzure)
                    {
                        LicenseProvider.ReadLicense(new LicenseHelper().DownloadLicense(@global.Instance.LicensePath, @global.Instance.LicenseKey, @global.RenveRexVersion, @global.Instance.ActualDate),
                                @global.Instance.LicenseKey, true);
                    }
                    else
                    {
                        IDictionary<string, string> systemInfo = SystemInfo.GetServerID();
                        if (LicenseProvider.License.PCCPUSN != systemInfo["CPUSN"] ||
                            LicenseProvider.License.PCHDDSN != systemInfo["HDDSN"] ||
                            LicenseProvider.License.PCMBSN != systemInfo["MBSN"])
                        {
                            logger.LogError("ERROR_312", "", "");
                            return result;
                        }
                    }
                }

                var license = new LicenseHelper();
                LicenseXml chkLicense = new LicenseHelper().ReadLicense(Instance.LicensePath);
                if (LicenseProvider.License.IsOffline)
                {
                    if (Instance.ActualDate > DateTime.Parse(LicenseProvider.License.ExpirationDate).Date)
                    {
                        logger.LogError("ERROR_1201", "", "");
                        return result;
                    }
                    if (!new HelperVersion().CompareVersion(Version.Parse(Instance.BI4Version), Version.Parse(chkLicense.LicenseInformation.EnhancementMaxVer)))
                    {
                        logger.LogError("ERROR_1200", "", "");
                        return result;
                    }
                }
                else
                {
                    var newLicense = license.DownloadLicense(Instance.LicensePath, Instance.LicenseKey, Instance.BI4Version, Instance.ActualDate);
                    if (chkLicense != null)
                    {
                        license.SaveLicense(newLicense, Instance.LicensePath);
                    }

                    var checkLicense = license.ReadLicense(Instance.LicensePath);
                    if (!license.ChkLicenseExpDate(checkLicense, Instance.ActualDate))
                    {
                        throw new BI4Exception("ERROR_1201", DateTime.Parse(chkLicense.ExpirationDate).ToString("dd/MM/yyyy"), null, "ProcessService.ProcessAll");
                    }


                    if (!license.CheckLicenseEnhDateOnline(Instance.LicenseKey, Version.Parse(Instance.BI4Version)))
                    {
                        throw new BI4Exception("ERROR_1200", DateTime.Parse(chkLicense.EnhancementDate).ToString("dd/MM/yyyy"), null, "ProcessService.ProcessAll");
                    }

                    // send network information to office database 
                    new LicenseHelper().SendNetworkInfoToServer(new NetworkService(logger, @global).GetBI4NetworkInformation("Process Stage"));
                }

                // The datamart connector is built from the data source's
                // PbiDatamartDatabaseDataSource. The nested using blocks dispose both connectors.
                IPbiDatamartDatabaseConnector pbiDatamartDatabaseConnector = Connector.GetPbiDatamartDatabaseConnector(pbiDatamartDataSource.PbiDatamartDatabaseDataSource);
                using (pbiDatamartDatabaseConnector)
                {
                    using (DataWarehouseConnector)
                    {
                        // Open Connections
                        if (!pbiDatamartDatabaseConnector.OpenConnection()) return result;
                        // If either connection fails to open, the method returns the failed
                        // result.
                        if (!DataWarehouseConnector.OpenConnection()) return result;

                        // Tables are copied one after another. A failure stops the loop, and the
                        // tables already copied stay written.
                        foreach (var table in tables)
                        {
                            DataTable table_to_process;
                            // Load Data
                            var sqlQueryBuilder = "SELECT * FROM [model].[" + table + "]";
                            // Each table is read in full into memory with SELECT * from
                            // [model].[name] before anything is written.
                            using (var cmd = pbiDatamartDatabaseConnector.GetCommand(sqlQueryBuilder))
                            {
                                using (var reader = cmd.ExecuteReader())
                                {
                                    // The DataTable is named after the table, and Load builds its
                                    // columns from the reader.
                                    table_to_process = new DataTable(table);
                                    table_to_process.Load(reader);
                                }
                            }

                            // Save data
                            using (var cmd_save = DataWarehouseConnector.GetCommand(string.Empty))
                            {
                                // The bulk copy uses the warehouse command's connection and adds
                                // rows. This method does not empty the destination first.
                                using (var bulkCopy = new SqlBulkCopy(cmd_save.Connection))
                                {
                                    // DeployedSchema is used when it is set, and StagingSchemaName
                                    // otherwise. Example: an empty DeployedSchema with
                                    // StagingSchemaName "stg" gives [stg].[Sales] for table Sales.
                                    var schema = !string.IsNullOrEmpty(pbiDatamartDataSource.DeployedSchema)
                                                ? pbiDatamartDataSource.DeployedSchema
                                                : pbiDatamartDataSource.StagingSchemaName;
                                    bulkCopy.DestinationTableName = "[" + schema + "].[" + table + "]";
                                    // No column mappings are set, so SqlBulkCopy maps source and
                                    // destination columns by ordinal position.
                                    bulkCopy.WriteToServer(table_to_process);
                                }
                            }

                        }

                    }
                }

                // Set only after every table has been copied.
                result.Success = true;
            }
            catch (Exception ex)
            {
                // Any exception, including those from the license checks, is stored on the result
                // instead of being rethrown.
                result.Exception = ex;
            }

            return result;
        }

        /// <summary>
        /// Runs CRM SQL scripts against the warehouse in parallel. Each dictionary key is the SQL
        /// text, and its value is the label used in the log and error messages.
        /// </summary>
        public bool ExecProcessCRM(Dictionary<string, string> crmQueries)
        {

            // An empty dictionary returns true without opening any connection.
            if (crmQueries.Count > 0)
            {
                // The shared connector is opened only as a check. The scripts themselves run on
                // new connections built from its connection string.
                if (!DataWarehouseConnector.OpenConnection()) return false;

                // Parallel.ForEach returns only after every script has finished or failed.
                Parallel.ForEach(crmQueries, (script) =>
                {
                    // Each script opens its own SqlConnection, because one SqlConnection cannot
                    // run commands from several threads at once.
                    using (SqlConnection conn = new SqlConnection(DataWarehouseConnector.DataSource.GetConnectionString(true)))
                    {
                        try
                        {
                            conn.Open();
                            logger.LogInfo("INFO_CRM_9", script.Value);
                            // Each parallel iteration has a command of its own.
                            var cmd = new SqlCommand(script.Key, conn);
                            // The timeout is 3600 seconds, one hour per script.
                            cmd.CommandTimeout = 3600;
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            // A failing script is reported through ShowError with its label and
                            // message, and the other scripts keep running. The method still
                            // returns true.
                            logger.ShowError("ERROR_CRM_1", script.Value, ex.Message);
                        }
                    }
                });
            }

            return true;
        }

        /// <summary>
        /// Copies Power BI datamart tables in batches. For each table it counts the source rows,
        /// truncates the warehouse table, and bulk copies pages of 10,000 rows ordered by every
        /// listed column.
        /// </summary>
        public bool ExecProcessPbiDatamartSourceTables(PbiDatamartDataSource pbiDatamartDataSource, IEnumerable<SourcePbiDatamartTable> tables)
        {

            // A null table list skips everything and returns true.
            if (tables != null)
            {
                // Validate license
                if (!LicenseProvider.License.IsOffline)
                {
                    // Same license sequence as Execute: check failures return false, and failed
                    // online checks throw.
                    if (!UpdateLicense())
                    {
                        return false;
                    }

                    // send network information to office database 
                    new LicenseHelper().SendNetworkInfoToServer(new NetworkService(logger, @global).GetBI4NetworkInformation("Process PowerBI Datamart Source Tables"));
                }

                // Check Local License
                if (LicenseProvider.License.UserType == UserType.Uploadable)
                {
                    if (LicenseProvider.License.IsAzure)
                    {
                        LicenseProvider.ReadLicense(new LicenseHelper().DownloadLicense(@global.Instance.LicensePath, @global.Instance.LicenseKey, @global.RenveRexVersion, @global.Instance.ActualDate),
                                @global.Instance.LicenseKey, true);
                    }
                    else
                    {
                        IDictionary<string, string> systemInfo = SystemInfo.GetServerID();
                        if (LicenseProvider.License.PCCPUSN != systemInfo["CPUSN"] ||
                            LicenseProvider.License.PCHDDSN != systemInfo["HDDSN"] ||
                            LicenseProvider.License.PCMBSN != systemInfo["MBSN"])
                        {
                            logger.LogError("ERROR_312", "", "");
                            return false;
                        }
                    }
                }

                var license = new LicenseHelper();
                LicenseXml chkLicense = new LicenseHelper().ReadLicense(Instance.LicensePath);
                if (LicenseProvider.License.IsOffline)
                {
                    if (Instance.ActualDate > DateTime.Parse(LicenseProvider.License.ExpirationDate).Date)
                    {
                        logger.LogError("ERROR_1201", "", "");
                        return false;
                    }
                    if (!new HelperVersion().CompareVersion(Version.Parse(Instance.BI4Version), Version.Parse(chkLicense.LicenseInformation.EnhancementMaxVer)))
                    {
                        logger.LogError("ERROR_1200", "", "");
                        return false;
                    }
                }
                else
                {
                    var newLicense = license.DownloadLicense(Instance.LicensePath, Instance.LicenseKey, Instance.BI4Version, Instance.ActualDate);
                    if (chkLicense != null)
                    {
                        license.SaveLicense(newLicense, Instance.LicensePath);
                    }

                    var checkLicense = license.ReadLicense(Instance.LicensePath);
                    if (!license.ChkLicenseExpDate(checkLicense, Instance.ActualDate))
                    {
                        throw new BI4Exception("ERROR_1201", DateTime.Parse(chkLicense.ExpirationDate).ToString("dd/MM/yyyy"), null, "ProcessService.ProcessAll");
                    }


                    if (!license.CheckLicenseEnhDateOnline(Instance.LicenseKey, Version.Parse(Instance.BI4Version)))
                    {
                        throw new BI4Exception("ERROR_1200", DateTime.Parse(chkLicense.EnhancementDate).ToString("dd/MM/yyyy"), null, "ProcessService.ProcessAll");
                    }

                    // send network information to office database 
                    new LicenseHelper().SendNetworkInfoToServer(new NetworkService(logger, @global).GetBI4NetworkInformation("Process Stage"));
                }

                IPbiDatamartDatabaseConnector pbiDatamartDatabaseConnector = null;

                try
                {
                    // Both connectors live in nested using blocks. The catch below rethrows any
                    // exception unchanged.
                    pbiDatamartDatabaseConnector = Connector.GetPbiDatamartDatabaseConnector(pbiDatamartDataSource.PbiDatamartDatabaseDataSource);
                    using (pbiDatamartDatabaseConnector)
                    {
                        using (DataWarehouseConnector)
                        {
                            // Open Connections
                            if (!pbiDatamartDatabaseConnector.OpenConnection()) return false;
                            if (!DataWarehouseConnector.OpenConnection()) return false;

                            // Page size for the OFFSET/FETCH batches.
                            int splitInBatchesSize = 10000;

                            foreach (var table in tables)
                            {
                                DataTable table_to_process = new DataTable();
                                int rowsNum = 0;
                                int batchOffset = 0;
                                string fields = string.Empty;

                                // Builds the bracketed, comma-separated column list used both as
                                // the SELECT list and in ORDER BY. For example, columns Id and
                                // Name give "[Id], [Name]".
                                foreach (var col in table.Columns)
                                {
                                    if (!string.IsNullOrEmpty(fields)) fields += ", ";
                                    fields += "[" + col.Name + "]";
                                }

                                // Both branches run the same query with the same SqlClient command.
                                if (pbiDatamartDataSource.PbiDatamartDatabaseDataSource.Credentials.AuthenticationType == AuthenticationType.AzureActiveDirectory)
                                {
                                    // COUNT_BIG returns a bigint. TryParse leaves rowsNum at 0
                                    // when the text cannot be parsed or does not fit an int, and a
                                    // count of 0 still yields one batch below.
                                    using (Microsoft.Data.SqlClient.SqlCommand cmdNoOfRows = pbiDatamartDatabaseConnector.GetCommand("SELECT COUNT_BIG(*) as NoOfRows FROM [model].[" + table.Name + "]", 90))
                                    {
                                        using (Microsoft.Data.SqlClient.SqlDataReader readerNoOfRows = cmdNoOfRows.ExecuteReader())
                                        {
                                            while (readerNoOfRows.Read())
                                            {
                                                int.TryParse(readerNoOfRows.Data("NoOfRows"),
                                                    out rowsNum);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    using (SqlCommand cmdNoOfRows = pbiDatamartDatabaseConnector.GetCommand("SELECT COUNT_BIG(*) as NoOfRows FROM [model].[" + table.Name + "]", 90))
                                    {
                                        using (SqlDataReader readerNoOfRows = cmdNoOfRows.ExecuteReader())
                                        {
                                            while (readerNoOfRows.Read())
                                            {
                                                int.TryParse(readerNoOfRows.Data("NoOfRows"),
                                                    out rowsNum);

                                            }
                                        }
                                    }
                                }

                                // Integer division gives the index of the last batch, and the loop
                                // runs batchLimit + 1 times. Example: 25,000 rows gives 2, so
                                // batches start at offsets 0, 10,000 and 20,000. Exactly 20,000
                                // rows also gives 2, and the third batch returns no rows.
                                int batchLimit = rowsNum / splitInBatchesSize;
                                var batchCounter = 0;

                                // Same schema choice as in ExecuteProcessPbiDatamartSourceTables:
                                // DeployedSchema when set, otherwise StagingSchemaName.
                                var schema = !string.IsNullOrEmpty(pbiDatamartDataSource.DeployedSchema)
                                                    ? pbiDatamartDataSource.DeployedSchema
                                                    : pbiDatamartDataSource.StagingSchemaName;
                                var destinationTable = "[" + schema + "].[" + table.Name + "]";

                                // The destination table is emptied first, so each run replaces its
                                // contents instead of adding to them.
                                using (var cmdTrunc = DataWarehouseConnector.GetCommand("TRUNCATE TABLE " + destinationTable))
                                {
                                    cmdTrunc.ExecuteNonQuery();

                                    // Save data
                                    using (var bulkCopy = new SqlBulkCopy(cmdTrunc.Connection))
                                    {
                                        // One SqlBulkCopy on the warehouse connection receives
                                        // every batch of this table.
                                        bulkCopy.DestinationTableName = destinationTable;

                                        // Runs while batchCounter is not greater than batchLimit,
                                        // that is, for counters 0 through batchLimit.
                                        while (!(batchCounter > batchLimit))
                                        {
                                            // OFFSET/FETCH needs an ORDER BY; here it lists every
                                            // column in column order.
                                            var sqlQueryBuilder = "SELECT " + fields + " FROM [model].[" + table.Name
                                                           + "] ORDER BY "
                                                           + fields
                                                           + $" OFFSET {batchOffset} ROWS"
                                                           + $" FETCH NEXT {splitInBatchesSize} ROWS ONLY";

                                            // Load Data
                                            if (pbiDatamartDataSource.PbiDatamartDatabaseDataSource.Credentials.AuthenticationType == AuthenticationType.AzureActiveDirectory)
                                            {
                                                using (var cmd = pbiDatamartDatabaseConnector.GetCommand(sqlQueryBuilder, 90))
                                                {
                                                    using (var reader = cmd.ExecuteReader())
                                                    {
                                                        // The reader streams straight into the bulk copy,
                                                        // without filling a DataTable.
                                                        bulkCopy.WriteToServer(reader);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                using (var cmd = pbiDatamartDatabaseConnector.GetCommand(sqlQueryBuilder, 90))
                                                {
                                                    using (var reader = cmd.ExecuteReader())
                                                    {
                                                        bulkCopy.WriteToServer(reader);
                                                    }
                                                }
                                            }

                                            batchCounter++;
                                            // The offset moves forward one page per batch, in step
                                            // with batchCounter.
                                            batchOffset += splitInBatchesSize;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }

            return true;
        }

        /// <summary>
        /// The same batched copy as the datamart version, but from an external database. The source
        /// is [TableSchema].[Name], the warehouse destination is [SourceSchema].[Name], and xml and
        /// geography columns are left out of ORDER BY.
        /// </summary>
        public bool ExecProcessExternalDataSourceTables(ExternalDataSource externalDataSource, IEnumerable<SourceExternalDataSourceTable> tables)
        {

            if (tables != null)
            {
                // Validate license
                if (!LicenseProvider.License.IsOffline)
                {
                    // Same license sequence as Execute, but the exceptions from the online checks
                    // name this method as their origin.
                    if (!UpdateLicense())
                    {
                        return false;
                    }

                    // send network information to office database 
                    new LicenseHelper().SendNetworkInfoToServer(new NetworkService(logger, @global).GetBI4NetworkInformation("Process External Data Source Tables"));
                }

                // Check Local License
                if (LicenseProvider.License.UserType == UserType.Uploadable)
                {
                    if (LicenseProvider.License.IsAzure)
                    {
                        LicenseProvider.ReadLicense(new LicenseHelper().DownloadLicense(@global.Instance.LicensePath, @global.Instance.LicenseKey, @global.RenveRexVersion, @global.Instance.ActualDate),
                                @global.Instance.LicenseKey, true);
                    }
                    else
                    {
                        IDictionary<string, string> systemInfo = SystemInfo.GetServerID();
                        if (LicenseProvider.License.PCCPUSN != systemInfo["CPUSN"] ||
                            LicenseProvider.License.PCHDDSN != systemInfo["HDDSN"] ||
                            LicenseProvider.License.PCMBSN != systemInfo["MBSN"])
                        {
                            logger.LogError("ERROR_312", "", "");
                            return false;
                        }
                    }
                }

                var license = new LicenseHelper();
                LicenseXml chkLicense = new LicenseHelper().ReadLicense(Instance.LicensePath);
                if (LicenseProvider.License.IsOffline)
                {
                    if (Instance.ActualDate > DateTime.Parse(LicenseProvider.License.ExpirationDate).Date)
                    {
                        logger.LogError("ERROR_1201", "", "");
                        return false;
                    }
                    if (!new HelperVersion().CompareVersion(Version.Parse(Instance.BI4Version), Version.Parse(chkLicense.LicenseInformation.EnhancementMaxVer)))
                    {
                        logger.LogError("ERROR_1200", "", "");
                        return false;
                    }
                }
                else
                {
                    var newLicense = license.DownloadLicense(Instance.LicensePath, Instance.LicenseKey, Instance.BI4Version, Instance.ActualDate);
                    if (chkLicense != null)
                    {
                        license.SaveLicense(newLicense, Instance.LicensePath);
                    }

                    var checkLicense = license.ReadLicense(Instance.LicensePath);
                    if (!license.ChkLicenseExpDate(checkLicense, Instance.ActualDate))
                    {
                        throw new BI4Exception("ERROR_1201", DateTime.Parse(chkLicense.ExpirationDate).ToString("dd/MM/yyyy"), null, "ProcessStage.ExecProcessExternalDataSourceTables");
                    }


                    if (!license.CheckLicenseEnhDateOnline(Instance.LicenseKey, Version.Parse(Instance.BI4Version)))
                    {
                        throw new BI4Exception("ERROR_1200", DateTime.Parse(chkLicense.EnhancementDate).ToString("dd/MM/yyyy"), null, "ProcessStage.ExecProcessExternalDataSourceTables");
                    }

                    // send network information to office database 
                    new LicenseHelper().SendNetworkInfoToServer(new NetworkService(logger, @global).GetBI4NetworkInformation("Process External Data Source Tables"));
                }

                IDatabaseConnector databaseConnector = null;

                try
                {
                    // Connector picks the database connector for this external data source; the
                    // using blocks below dispose it together with the warehouse connector.
                    databaseConnector = Connector.GetDatabaseConnector(externalDataSource);
                    using (databaseConnector)
                    {
                        using (DataWarehouseConnector)
                        {
                            // Open Connections
                            if (!databaseConnector.OpenConnection()) return false;
                            if (!DataWarehouseConnector.OpenConnection()) return false;

                            int splitInBatchesSize = 10000;

                            foreach (var table in tables)
                            {
                                DataTable table_to_process = new DataTable();
                                int rowsNum = 0;
                                int batchOffset = 0;
                                string fields = string.Empty;
                                string orderFields = string.Empty;

                                foreach (var col in table.Columns)
                                {
                                    if (!string.IsNullOrEmpty(fields)) fields += ", ";
                                    fields += "[" + col.Name + "]";

                                    // xml and geography columns are still selected but kept out of
                                    // ORDER BY, because SQL Server cannot sort on those types. The
                                    // test is a case-sensitive substring match on DataTypeName.
                                    if (col.DataTypeName.Contains("xml") || col.DataTypeName.Contains("geography")) { }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(orderFields)) orderFields += ", ";
                                        orderFields += "[" + col.Name + "]";
                                    }
                                }

                                // Row count and batch arithmetic work as in
                                // ExecProcessPbiDatamartSourceTables, for example 25,000 rows give
                                // three batches.
                                using (var cmdNoOfRows = databaseConnector.GetCommand("SELECT COUNT_BIG(*) as NoOfRows FROM [" + table.TableSchema + "].[" + table.Name + "]", 90))
                                {
                                    using (var readerNoOfRows = cmdNoOfRows.ExecuteReader())
                                    {
                                        while (readerNoOfRows.Read())
                                        {
                                            int.TryParse(readerNoOfRows.Data("NoOfRows"),
                                                out rowsNum);

                                        }
                                    }
                                }

                                int batchLimit = rowsNum / splitInBatchesSize;
                                var batchCounter = 0;

                                // Holds the bracketed destination table name built from
                                // SourceSchema and Name, for example [ext].[Customer].
                                var schema = "[" + table.SourceSchema + "].[" + table.Name + "]";

                                // Truncated before loading, so the warehouse table holds only this
                                // run's rows.
                                using (var cmdTrunc = DataWarehouseConnector.GetCommand("TRUNCATE TABLE " + schema))
                                {
                                    cmdTrunc.ExecuteNonQuery();

                                    // Save data
                                    using (var bulkCopy = new SqlBulkCopy(cmdTrunc.Connection))
                                    {

                                        bulkCopy.DestinationTableName = schema;


                                        while (!(batchCounter > batchLimit))
                                        {
                                            // Selects every column but orders only by orderFields.
                                            var sqlQueryBuilder = "SELECT " + fields + " FROM [" + table.TableSchema + "].[" + table.Name
                                                           + "] ORDER BY "
                                                           + orderFields
                                                           + $" OFFSET {batchOffset} ROWS"
                                                           + $" FETCH NEXT {splitInBatchesSize} ROWS ONLY";

                                            using (var cmd = databaseConnector.GetCommand(sqlQueryBuilder, 90))
                                            {
                                                using (var reader = cmd.ExecuteReader())
                                                {

                                                    bulkCopy.WriteToServer(reader);
                                                }
                                            }

                                            batchCounter++;
                                            batchOffset += splitInBatchesSize;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }

            return true;
        }

        /// <summary>
        /// Renews the license through LicenseService when fewer than seven whole days remain before
        /// expiry. Otherwise it reports success without any network call.
        /// </summary>
        private bool UpdateLicense()
        {
            // Example: an expiration three days and some hours after ActualDate gives span.Days 3,
            // so a download runs. An already expired license gives a negative Days and also
            // triggers a download.
            TimeSpan span = DateTime.Parse(LicenseProvider.License.ExpirationDate) - @Instance.ActualDate;
            if (span.Days < 7)
            {
                ILicenseService licenseService = new LicenseService(LicenseProvider, logger, moduleRepository, @global);
                // Its result decides whether Execute and the copy methods continue; the network
                // information is sent whatever the result.
                var result = licenseService.DownloadLicense(true);
                // send network information to office database 
                new LicenseHelper().SendNetworkInfoToServer(new NetworkService(logger, @global).GetBI4NetworkInformation("Update license"));
                return result;

            }
            return true;
        }

        /// <summary>
        /// Returns i - 1 only when a pause ended with the connector reporting a cancelled
        /// execution. When it differs from i, callers set i to it and continue, so the loop runs
        /// table i again from the step that was cancelled.
        /// </summary>
        private int StagePauseCatch(BI4CancellationToken token, int i)
        {
            // Cancellation is checked before the pause, so a cancelled run throws instead of
            // waiting.
            token.ThrowIfCancellationRequested();
            if (token.IsInPause)
            {
                token.Wait();
                // Only when the connector reports that the pause cancelled a running command is
                // the table stepped back.
                if (DataWarehouseConnector.ExecutionCancalled)
                    return i - 1;
                else return i;
            }
            else return i;
        }


        /// <summary>
        /// Writes a company's financial dimension load settings to the setup tables as 1 or 0
        /// flags. It uses a warehouse connector of its own, built from WarehouseDataSource, rather
        /// than the shared DataWarehouseConnector.
        /// </summary>
        public void ChangeFinancialDimensionLoadProperties(int companyid, bool useServices, bool useDb)
        {
            var dataWarehouse = this.Connector.GetDataWarehouseConnector(this.Instance.WarehouseDataSource);
            using (dataWarehouse)
            {
                dataWarehouse.OpenConnection();
                // Example: useServices false and useDb true send "0" and "1". This is how a failed
                // AX service call for a company switches it to database loading.
                dataWarehouse.ExecuteSqlScript(DatabaseSqlScripts.UpdateSetupCompanyServiceProperties(companyid.ToString(), useServices ? "1" : "0", useDb ? "1" : "0"), false);
            }

        }

        /// <summary>
        /// Starts the financial dimension fetch for every AX data source that uses services and
        /// returns the task that collects the results.
        /// </summary>
        private Task<List<DatasourceFinancialDimensionData>> RunGetFinancialDimensionDataTask()
        {
            logger.LogInfo("INFO_52", "Asynchronous collection of financial dimension data began ...");
            // Runs on a thread pool thread. Any exception faults the returned task and is seen
            // only when InitDBFinancialDimensionsFromTaskResult waits on it.
            return Task.Run(() =>
            {
                var datasourceFinancialDimensionDataList = new List<DatasourceFinancialDimensionData>();
                // Only AX data sources that use services are queried. An instance without any
                // yields an empty list, which later leads to the empty-data warning.
                IEnumerable<AXDataSource> cloudDs = AXDataSource.OfInstance(Instance).Where(x => x.IsUsingServices == true);

                foreach (AXDataSource ds in cloudDs)
                {
                    // A data source without a database id stops the whole fetch with ERROR_271,
                    // and the data sources after it are not queried.
                    if (!ds.AxDatabaseDataSource.IdOnDatabase.HasValue)
                        throw new BI4Exception("ERROR_271", "Datasource name:  " + ds.AxDatabaseDataSource.Name, null, "");
                    datasourceFinancialDimensionDataList.Add(GetFinancialDimensionDataForDatasource(ds));
                }
                return datasourceFinancialDimensionDataList;
            });
        }

        /// <summary>
        /// Asks the AX service for the values of each selected dimension of each selected company
        /// of one data source, and returns them keyed by company dimension.
        /// </summary>
        private DatasourceFinancialDimensionData GetFinancialDimensionDataForDatasource(AXDataSource ds)
        {
            var financialDimensionValuesDict = new Dictionary<CompanyDimensionObject, List<AXDimensionValue>>();
            // The connector matches the data source's AX version and configuration and is disposed
            // after the last company.
            var connector = AxConnectorFactory.GetConnector(ds.AXVersion, ds.ConnectorConfiguration);

            // Companies that are in compatibility mode are skipped.
            IEnumerable<Company> selectedCompanies = ds.AxDatabaseDataSource.Companies.Where(x => x.IsSelected && !x.IsInCompatibilityMode);
            using (connector)
                foreach (Company cmp in selectedCompanies)
                {
                    try
                    {
                        foreach (CompanyDimensionObject cmpnFinDimension in cmp.SelectedDimensions)
                        {
                            var aXDimensionValues = connector.GetDimensionValues(cmp.CompanyCode, cmp.PartitionCode, cmpnFinDimension.Name, cmpnFinDimension.BackingEntityType);

                            // A null answer leaves the dimension out of the dictionary, so nothing
                            // is written for it.
                            if (aXDimensionValues == null) continue;

                            // If the same key comes up again, the later values replace the earlier
                            // ones.
                            if (financialDimensionValuesDict.ContainsKey(cmpnFinDimension))
                            {
                                financialDimensionValuesDict[cmpnFinDimension] = aXDimensionValues.ToList();
                            }
                            else financialDimensionValuesDict.Add(cmpnFinDimension, aXDimensionValues.ToList());
                        }

                    }
                    catch (AXServiceOperationException operationException)
                    {
                        // An operation failure for one company is logged, and that company is
                        // switched to database loading. The loop moves on to the next company, and
                        // values already fetched for this one are kept.
                        logger.LogError(operationException.Code, operationException.Message4BI(), "");
                        ChangeFinancialDimensionLoadProperties(cmp.CompanyID.Value, false, true);
                    }
                    catch (AXServiceException serviceException)
                    {
                        // A service-level failure is logged and rethrown, which faults the whole
                        // background task.
                        logger.LogError(serviceException.Code, serviceException.Message4BI(), "");
                        throw;
                    }
                }

            return new DatasourceFinancialDimensionData(ds, financialDimensionValuesDict);

        }

        /// <summary>
        /// Pairs one AX data source with the dimension values fetched for it, so the insert step
        /// knows which database id to write under.
        /// </summary>
        private class DatasourceFinancialDimensionData
        {
            public AXDataSource DataSource { get; private set; }
            public Dictionary<CompanyDimensionObject, List<AXDimensionValue>> CompanyDimensionDataDict { get; private set; }
            public DatasourceFinancialDimensionData(AXDataSource dataSource, Dictionary<CompanyDimensionObject, List<AXDimensionValue>> companyDimensionDataDict)
            {
                DataSource = dataSource;
                CompanyDimensionDataDict = companyDimensionDataDict;
            }
        }

        /// <summary>
        /// Waits for the background fetch and writes its results to the warehouse. Every error
        /// here, including a faulted task, is logged as WARNING_200, so it never fails the calling
        /// run.
        /// </summary>
        private void InitDBFinancialDimensionsFromTaskResult(Task<List<DatasourceFinancialDimensionData>> fetchFinacialDimensionDataTask)
        {
            List<DatasourceFinancialDimensionData> dsFinancialDimDataList;
            try
            {
                if (!fetchFinacialDimensionDataTask.IsCompleted)
                {
                    logger.LogInfo("INFO_52", $"Waiting for the AX financial dimension service call to complete ... (Currently elapsed time: {FetchFinancialDimensionDataTaskStopwatch.Elapsed:mm\\:ss})");
                    // The wait blocks the caller, so the inserts below run before Execute returns.
                    // GetResult throws the task's own exception, as an await would.
                    fetchFinacialDimensionDataTask.GetAwaiter().GetResult();
                }
                // Result is read once the task is complete. For a faulted task it throws, and the
                // catch below turns that into a warning.
                dsFinancialDimDataList = fetchFinacialDimensionDataTask.Result;

                // The continuation may not have run yet, so the stopwatch is stopped here as well.
                if (FetchFinancialDimensionDataTaskStopwatch.IsRunning) FetchFinancialDimensionDataTaskStopwatch.Stop();

                // If no data source uses services, or the result is null, the method ends here
                // with a warning and makes no database calls.
                if (dsFinancialDimDataList.IsNullOrEmpty())
                {
                    logger.LogWarning("WARNING_100", "Received financial dimension data is empty!");
                    return;
                }

                logger.LogInfo("INFO_52", "Inserting financial dimension data to DWH ...");
                foreach (DatasourceFinancialDimensionData dsFinancialDimData in dsFinancialDimDataList)
                {
                    // IdOnDatabase has a value here, because the fetch throws ERROR_271 for any
                    // data source without one.
                    UpdateFinancialDimensionsInDB(dsFinancialDimData.DataSource.AxDatabaseDataSource.IdOnDatabase.Value,
                        dsFinancialDimData.CompanyDimensionDataDict);
                }
            }
            catch (Exception ex)
            {
                logger.LogWarning("WARNING_200", "Financial dimension settings weren't synchronized to DWH because of the following error: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes each fetched dimension value through setup.LoadFinancialDimensionExternal, one
        /// procedure call per value.
        /// </summary>
        private bool UpdateFinancialDimensionsInDB(int dsID, Dictionary<CompanyDimensionObject, List<AXDimensionValue>> companyDimValuesDict)
        {
            string errText;

            foreach (CompanyDimensionObject cmpnFinDimension in companyDimValuesDict.Keys)
            {
                // Finds the data source's companies that selected this dimension. Only the first
                // company's CompanyID is used for all of the dimension's values.
                var dimComps = GetDimensionCompanies(dsID, cmpnFinDimension);

                if (dimComps.IsNullOrEmpty()) continue;

                var company = dimComps.FirstOrDefault();
                if (!company.CompanyID.HasValue)
                {
                    // A company without a database id aborts with ERROR_270, which
                    // InitDBFinancialDimensionsFromTaskResult logs as a warning.
                    throw new BI4Exception("ERROR_270", $"Company name:  {company.Name}", null, "");
                }

                // The companies step maps a company dimension to the global's Name (as the stage
                // deploy finds it); a global's Code stays as made when the global is renamed.
                var globFinancialDimension = this.Instance.GlobalFinancialDimensions.FirstOrDefault(x => x.Name == cmpnFinDimension.MappedObjectCode);

                // Dimensions with no matching global financial dimension are skipped, so they
                // are never loaded.
                if (globFinancialDimension == null)
                {
                    // Selected fin. dimension is excluded in global settings.
                    continue;
                }
                // Each value of the dimension becomes one procedure call with a fresh parameter
                // array.
                foreach (var dimensionValue in companyDimValuesDict[cmpnFinDimension])
                {
                    // Eight typed parameters are created; the NVarChar ones are given no size
                    // here.
                    var paramList = new[] {
                                new SqlParameter("@nrwDataSourceID", SqlDbType.Int),
                                new SqlParameter("@nrwCompanyID", SqlDbType.Int),
                                new SqlParameter("@nrwDimensionCode", SqlDbType.NVarChar),
                                new SqlParameter("@nrwCode", SqlDbType.NVarChar),
                                new SqlParameter("@nrwName", SqlDbType.NVarChar),
                                new SqlParameter("@nrwNoNameDesc", SqlDbType.NVarChar),
                                new SqlParameter("@nrwNameNoDesc", SqlDbType.NVarChar),
                                new SqlParameter("@dimGlobalPosition", SqlDbType.Int)
                    };
                    paramList[0].Value = dsID;
                    paramList[1].Value = company.CompanyID.Value;
                    // The dimension's own Code is sent, while the global match above uses
                    // MappedObjectCode.
                    paramList[2].Value = cmpnFinDimension.Code;
                    paramList[3].Value = dimensionValue.Value;
                    paramList[4].Value = dimensionValue.Description;
                    // Example: Value D01 with Description Sales gives "D01 - Sales" here and
                    // "Sales - D01" in the next parameter.
                    paramList[5].Value = dimensionValue.Value + " - " + dimensionValue.Description;
                    paramList[6].Value = dimensionValue.Description + " - " + dimensionValue.Value;
                    // The matched global dimension's Index is sent as its position.
                    paramList[7].Value = globFinancialDimension.Index;

                    try
                    {
                        // For each value the shared connector is opened and then disposed again
                        // after the call.
                        using (DataWarehouseConnector)
                        {
                            if (DataWarehouseConnector.OpenConnection())
                                DataWarehouseConnector.ExecuteProcedureWithParams("[setup].[LoadFinancialDimensionExternal]", paramList);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The inner exception's message is logged when it exists and is not empty;
                        // otherwise the outer message is logged.
                        errText = (ex.InnerException != null && !String.IsNullOrEmpty(ex.InnerException.Message)) ? ex.InnerException.Message : ex.Message;
                        logger.LogError("ERROR_200", errText, "");
                        // The first failed insert is logged and stops the remaining values. The
                        // caller then turns the error into a warning.
                        throw;
                    }
                }
            }
            // Reached only when every value was written; errors throw instead of returning false.
            return true;
        }

        /// <summary>
        /// Finds the companies of the data source with this database id whose selected dimensions
        /// include the given one.
        /// </summary>
        private IEnumerable<Company> GetDimensionCompanies(int sdID, CompanyDimensionObject dimension)
        {
            var axDataSource = this.Instance.DataSources.FirstOrDefault(x => x.IdOnDatabase.HasValue && x.IdOnDatabase.Equals(sdID));
            if (axDataSource != null)
            {
                // The match uses the == operator that applies once the selected entry is cast to
                // CompanyObject.
                return axDataSource.Companies.Where(x => x.SelectedDimensions.Any(y => (CompanyObject)y == dimension));
            }

            // Returned when no data source has this id; the caller passes the result to
            // IsNullOrEmpty before using it.
            return null;
        }
    }
}
