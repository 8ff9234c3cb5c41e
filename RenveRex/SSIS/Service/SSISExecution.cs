/*
 * Runs the warehouse load work (staging, data-warehouse process-flow modules, single steps and
 * Analysis Services processing) through either a version-specific SSIS connector or an Azure Data
 * Factory connector chosen per instance. Each public entry point first calls SetSSISConnector,
 * which fills ssisBase or adfBase from the instance settings. It then hands off to a private
 * executor that builds packages through that connector, runs them and reports progress and logs.
 * The executors share mutable fields for the package counter, package name, progress counters and
 * last execution logs, so concurrent flows on one object would overwrite each other's counters.
 * IsSSISRunning separately checks that the SSIS assemblies load and that the SSIS Windows service
 * is running, and failures surface as BI4Exception with an error code and method name.
 */
using RenveRex.ADF;
using RenveRex.ADF.Model;
using RenveRex.Model;
using RenveRex.Model.General.SSIS;
using RenveRex.Model.Interface;
using RenveRex.Model.Nav;
using RenveRex.Module.Classes.Base;
using RenveRex.SSIS.Model;
using RenveRex.SSIS2016;
using RenveRex.SSIS2017;
using RenveRex.SSIS2019;
using RenveRex.SSIS2022;
using RenveRex.Tasking;
using RenveRex.Utility.Common;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.TimeStatistics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;

namespace RenveRex.SSIS.Service
{
    /// <summary>
    /// Holds the instance configuration and the connector chosen for it; the connector fields are
    /// set only by SetSSISConnector, so every execution entry point calls that before doing any
    /// work.
    /// </summary>
    public class SSISExecution
    {
        // -------------------------------------------------
        #region Constructor, Property

        public SSISExecution(RalreTo _Instance, ILoggerService _logger, IConnector _Connector = null)
        {
            Instance = _Instance;
            logger = _logger;
            // Connector may be omitted; without it SetSSISConnector leaves SnapshotConnector
            // unset.
            Connector = _Connector;
        }

        /// <summary>
        /// Instance configuration read throughout: data sources, the ADF switch IsADFEditPFEnabled,
        /// the integration service version, the instance path and the selected execution plan.
        /// </summary>
        public RalreTo Instance { get; set; } = null;

        public ILoggerService logger { get; set; } = null;

        /// <summary>
        /// Staging package list, stored by ExecutionStage before the stage run starts.
        /// </summary>
        public List<SSISPackage> SSISTables { get; set; }

        /// <summary>
        /// SSIS connector for the detected server version; null when no version prefix matched, and
        /// disposed by the executors when a run ends.
        /// </summary>
        SSISBase ssisBase { get; set; }

        /// <summary>
        /// Data Factory connector, set by SetSSISConnector only when IsADFEditPFEnabled is true;
        /// the executors pick between it and ssisBase on each call.
        /// </summary>
        ADFBase adfBase { get; set; }

        /// <summary>
        /// Last result of CheckAssemblyVersion, overwritten for each assembly that is checked.
        /// </summary>
        bool execResult { get; set; } = false;

        /// <summary>
        /// Result of the most recent package run; each executor replaces it before building a
        /// package and passes it on to the reporting call.
        /// </summary>
        PackageExecutionResultInfo execLogs { get; set; }

        DateTime StartPackage { get; set; }

        /// <summary>
        /// Two-digit package counter used in DWH and SSAS package names; ExecuteDWHEditProcessFlow
        /// resets it and both that method and ExecuteSteps advance it.
        /// </summary>
        int stepCnt { get; set; }

        /// <summary>
        /// Name of the last package built by ExecuteSteps; reset to empty each time that method is
        /// called.
        /// </summary>
        string packageName { get; set; }

        /// <summary>
        /// Running sum of steps handed to packages so far, passed with step_Total to the reporting
        /// calls as the progress numerator.
        /// </summary>
        double step_progress { get; set; }

        /// <summary>
        /// Progress denominator: the count of all execution steps in the DWH flow, or errors plus
        /// task hosts after an SSAS run.
        /// </summary>
        double step_Total { get; set; }


        /// <summary>
        /// Snapshot database connector obtained from Connector when one was supplied.
        /// </summary>
        ISnapshotDatabaseConnector SnapshotConnector { get; set; }

        /// <summary>
        /// Optional injected connector; its only use here is to supply the snapshot database
        /// connector.
        /// </summary>
        IConnector Connector { get; set; } = null;

        #endregion

        #region "Set SSIS Connector"

        //-------------------------------------------
        public static Storage2SqlDataFactoryConnector CreateStorage2SqlConnector(RalreTo instance, DatabaseDataSource ds, ILoggerService logger)
        {
            string tenantID = "RenveRex";
            string accountName = "account@company.example";


            // The factory name, app id, authentication key, subscription, tenant, resource group
            // and region all come from the data source's ADF settings; the connector receives the
            // instance, data source and logger alongside this model.
            AzureDataFactoryModel azureDataFactoryModel = new AzureDataFactoryModel(tenantID, accountName,
                                                                                    ds.ADF.AdfDFName, ds.ADF.ADFAppId, ds.ADF.ADFAuthenticationKey, ds.ADF.ADFSubscriptionId,
                                                                                    ds.ADF.ADFTenantId, ds.ADF.ADFResourceGroup, ds.ADF.ADFRegion);

            return new Storage2SqlDataFactoryConnector(instance, ds, logger, azureDataFactoryModel);
        }

        /// <summary>
        /// Sets a connector field from the instance settings: ADF mode builds adfBase from a data
        /// source, otherwise ssisBase is chosen by the leading digits of the SQL Server version
        /// string. Callers test the connector fields afterwards to decide whether to continue.
        /// </summary>
        void SetSSISConnector()
        {
            try
            {
                if (Instance.IsADFEditPFEnabled)
                {
                    // Takes the data source with the highest DataSorceVersionDouble; when several
                    // share that maximum, the first in list order wins. The inner Max is evaluated
                    // again for each element.
                    DatabaseDataSource ds = Instance.DataSources.Where(l => l.DataSorceVersionDouble == Instance.DataSources.Max(x => x.DataSorceVersionDouble)).FirstOrDefault();
                    adfBase = CreateStorage2SqlConnector(Instance, ds, logger);
                }
                else
                {
                    // The integration service version is preferred; the warehouse server version
                    // is used when it is null or empty, after a warning is logged.
                    string _SQLVer = Instance.IntegrationService.ServerVersion;
                    if (string.IsNullOrEmpty(_SQLVer))
                    {
                        logger.LogWarning("WARNING_100", new string[] { "IntegrationService data missing! Falling back to DWH server version to obtain the SSIS connector ...\n\nTo fix this, please re-select the SQL Integration Service option in the 'Edit instance' window, then select 'Save & Restart Instance'." });
                        _SQLVer = Instance.WarehouseDataSource.ServerVersion;
                    }

                    logger.LogInfo("INFO_52", new string[] { $"Setting up SSIS connector for SQL server version '{_SQLVer}' ..." });
                    // Matching is by string prefix, so a version such as "15.0.2000.5" selects
                    // SSIS2019. The same prefix table appears in checkSSISAssemblyLoad, so both
                    // must change together.
                    if (_SQLVer.StartsWith("13"))
                    {
                        ssisBase = new SSIS2016.SSIS2016(Instance, logger);
                    }
                    else if (_SQLVer.StartsWith("14"))
                    {
                        ssisBase = new SSIS2017.SSIS2017(Instance, logger);
                    }
                    else if (_SQLVer.StartsWith("15"))
                    {
                        ssisBase = new SSIS2019.SSIS2019(Instance, logger);
                    }
                    else if (_SQLVer.StartsWith("16"))
                    {
                        ssisBase = new SSIS2022.SSIS2022(Instance, logger);
                    }
                    else
                    {
                        // No match leaves ssisBase null; the public entry points check for that
                        // and log an error instead of running.
                        ssisBase = null;
                        logger.LogWarning("WARNING_100", new string[] { $"An SSIS connector for SQL server version '{Instance.IntegrationService.ServerVersion}' was not found!" });
                    }
                }

                // Runs in both ADF and SSIS mode; without an injected Connector the snapshot
                // connector stays unset.
                if (Connector != null)
                {
                    SnapshotConnector = Connector.GetSnapshotDatabaseConnector(Instance.SnapshotDataSource);
                }
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1100", ex.Message, ex.InnerException, "SSISExecution.SetSSISConnector");
            }
        }
        #endregion

        #region "Check SSIS"

        //-------------------------------------------
        public bool IsSSISRunning(out List<AssemblyName> result)
        {
            // Returns false early in two cases: some required SSIS assembly failed to load or
            // verify (those are listed in result), or no SSIS service is installed. Only a service
            // that is found and is in the Running state yields true.
            bool OutVal = false;
            string _SSISVer = string.Empty;
            ServiceController sc;

            try
            {
                _SSISVer = Instance.WarehouseDataSource.ServerVersion;

                // The assembly check comes first; a non-empty list means SSIS cannot be used, so
                // the service is not looked up at all.
                result = new List<AssemblyName>(checkSSISDlls(Instance.WarehouseDataSource.ServerVersion));

                if (result.Count > 0)
                {
                    return false;
                }

                // Builds the versioned service name, MsDtsServer followed by the string SQLVersion
                // returns for the warehouse version; this comparison is case-sensitive.
                _SSISVer = String.Format("MsDtsServer{0}", SQLVersion.GetSQLVersionString(_SSISVer));
                sc = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == _SSISVer);

                // switch for local DB
                if (sc == null)
                {
                    // The unversioned fallback name is compared case-insensitively by upper-casing
                    // both sides.
                    _SSISVer = "MsDtsServer";
                    sc = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName.ToUpper() == _SSISVer.ToUpper());
                }
                
                if (sc == null)
                {
                    return false;
                }

                // Any status other than Running, such as StartPending or Paused, counts as not
                // running.
                if (sc.Status == ServiceControllerStatus.Running)
                {
                    OutVal = true;
                }
                else
                {
                    OutVal = false;
                }
            }
            catch (Exception ex)
            {
                string msg = string.Empty;
                // An empty version means the warehouse version was never provided, so a refresh
                // hint is added. For example, an empty warehouse version makes checkSSISDlls fail
                // on Substring while _SSISVer is still empty, so this hint appears; any other
                // failure keeps its own message.
                if (string.IsNullOrEmpty(_SSISVer))
                    msg = string.Format("SQL Warehouse version is not provided! Try with refresh button and enable SSIS again.{0}{1}", Environment.NewLine, ex.Message);
                else
                    msg = ex.Message;

                throw new BI4Exception("ERROR_1114", msg, ex.InnerException, "SSISExecution.IsSSISRunning");
            }

            return OutVal;
        }

        /// <summary>
        /// Returns the assemblies that could not be used: each listed name is loaded, and it is
        /// added to the result if loading throws or the version check fails. An empty result means
        /// every assembly passed.
        /// </summary>
        List<AssemblyName> checkSSISDlls(string _SQLVer)
        {
            try
            {
                // Keeps only the major part before the first dot, for example "14.0.1000" becomes
                // "14". A string with no dot gives -1, Substring throws, and the error is wrapped
                // as ERROR_1114.
                int pos = _SQLVer.IndexOf('.');
                _SQLVer = _SQLVer.Substring(0, pos);
                List<AssemblyName> result = new List<AssemblyName>();
                var data = new List<AssemblyName>(SSISAssembly.SSISAssemblyNames(_SQLVer));
                Assembly asm = null;
                foreach (AssemblyName itemAssembly in data)
                {
                    // The per-assembly catch records failures instead of stopping, so every
                    // assembly is tried. It also catches the BI4Exception that
                    // checkSSISAssemblyLoad throws for an unknown major version, so with such a
                    // version every loadable assembly ends up in the result.
                    try
                    {
                        asm = Assembly.Load(itemAssembly);
                        if (!checkSSISAssemblyLoad(itemAssembly, _SQLVer))
                        {
                            result.Add(itemAssembly);
                        }
                    }
                    catch (Exception)
                    {
                        result.Add(itemAssembly);
                    }
                }

                return result;
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1114", ex.Message, ex.InnerException, "SSISExecution.ExecuteSSISPackageSQLTask");
            }
        }

        /// <summary>
        /// Creates a throwaway SSIS object for the given major version just to call
        /// CheckAssemblyVersion, then disposes it; the shared ssisBase is not replaced.
        /// </summary>
        bool checkSSISAssemblyLoad(AssemblyName _asm, string _SQLSSISVer)
        {
            try
            {
                SSISBase _Ssis = null;

                if (_SQLSSISVer.StartsWith("13"))
                {
                    _Ssis = new SSIS2016.SSIS2016(Instance, logger);
                }
                else if (_SQLSSISVer.StartsWith("14"))
                {
                    _Ssis = new SSIS2017.SSIS2017(Instance, logger);
                }
                else if (_SQLSSISVer.StartsWith("15"))
                {
                    _Ssis = new SSIS2019.SSIS2019(Instance, logger);
                }
                else if (_SQLSSISVer.StartsWith("16"))
                {
                    _Ssis = new SSIS2022.SSIS2022(Instance, logger);
                }
                else
                {
                    // Unknown major versions throw; checkSSISDlls turns this into a failed entry
                    // for the assembly being checked.
                    throw new BI4Exception("Unsupported version of SQL server detected.", (Exception)null);
                }

                // The result is kept in execResult as well as returned.
                execResult = _Ssis.CheckAssemblyVersion();

                _Ssis.Dispose();

                return execResult;
            }
            catch (BI4Exception ex)
            {
                ssisBase?.Dispose();
                throw ex;
            }
            catch (Exception ex)
            {
                ssisBase?.Dispose();
                throw new BI4Exception("ERROR_1114", ex.Message, ex.InnerException, "SSISExecution.checkSSISAssemblyLoad");
            }
        }

        string getSQLVersion(string _SQLVer)
        {

            switch (_SQLVer)
            {
                // SQL Server 2017
                case "14.0":
                    return "140";
                // SQL Server 2016
                case "13.0":
                    return "130";
                // SQL Server 2014
                case "12.0":
                    return "120";
                // SQL Server 2012
                case "11.0":
                    return "110";
                // SQL Server 2008 R2
                case "10.50":
                    return "100";
                // SQL Server 2008
                case "10.0":
                    return "100";
                default:
                    return "";
            }
        }

        #endregion

        #region Execution






        /// <summary>
        /// Runs one process step through the SSIS connector only; adfBase is not consulted here,
        /// and a null ssisBase logs ERROR_292_1 and returns false.
        /// </summary>
        public bool ExecuteSinglePackage(ProcessExecutionStep _step)
        {
            try
            {
                bool result = false;

                SetSSISConnector();

                if (ssisBase == null)
                {
                    logger.LogError("ERROR_292_1", Instance.IntegrationService.ServerVersion, "");
                    return false;
                }

                result = ExecuteSSISSinglePackage(_step);
                return result;
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1116", ex.Message, ex.InnerException, "SSISExecution.ExecuteSinglePackage");
            }
        }

        /// <summary>
        /// Stage entry point: stores the package list in SSISTables, sets up a connector and runs
        /// the four stage steps. Either connector is accepted; false is returned only when neither
        /// is set.
        /// </summary>
        public bool ExecutionStage(List<SSISPackage> _SSISTables)
        {
            bool result = false;

            try
            {
                SSISTables = _SSISTables;

                SetSSISConnector();

                if (ssisBase == null && adfBase == null)
                {
                    logger.LogError("ERROR_292_1", Instance.IntegrationService.ServerVersion, "");
                    return false;
                }

                result = ExecuteStage(SSISTables);
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_288", ex.Message, ex.InnerException, "SSISExecution.ExecutionStage");
            }

            return result;
        }

        /// <summary>
        /// Runs the stage as four packages in fixed order: delete, drop indexes, load, create
        /// indexes. Progress moves in quarters: with 3 tables totalSteps is 12 and the calls pass
        /// 3, 6, 9 and 12, logging 25, 50, 75 and 100 percent. The local packageName and stepCnt
        /// shadow the fields, so the DWH counters are untouched.
        /// </summary>
        bool ExecuteStage(List<SSISPackage> SSISTables)
        {
            try
            {
                DateTime startTime = DateTime.Now;
                string packageName = "RenveRex_Stage";
                int stepCnt = 1;

                int countPkgs = SSISTables.Count;
                int totalSteps = countPkgs * 4;

                // The call order is the order the stage procedures run in; a failing step throws
                // from ExecuteSSISPackageSQLTask, so the later steps never start.
                ExecuteSSISPackageSQLTask(SSISTables, "setup.DeleteStage", string.Format("{0}_{1}_Delete", packageName, stepCnt.ToString("00")),
                                          countPkgs,
                                          totalSteps,
                                          false);

                stepCnt++;
                // Dropping indexes is a single task: the procedure runs once for the whole stage
                // instead of being given the table list.
                ExecuteSSISPackageSQLTask(SSISTables, "setup.DropIndexStageALL", string.Format("{0}_{1}_DropIndex", packageName, stepCnt.ToString("00")),
                                          countPkgs * 2,
                                          totalSteps,
                                          true);

                stepCnt++;
                ExecuteSSISPackageSQLTask(SSISTables, "setup.LoadStage", string.Format("{0}_{1}_Load", packageName, stepCnt.ToString("00")),
                                          countPkgs * 3,
                                          totalSteps,
                                          false);

                stepCnt++;
                ExecuteSSISPackageSQLTask(SSISTables, "setup.IndexStage", string.Format("{0}_{1}_CreateIndex", packageName, stepCnt.ToString("00")),
                                          countPkgs * 4,
                                          totalSteps,
                                          false);
                stepCnt++;

                logger.LogInfo("INFO_128", true, string.Format("{0} Execution time {1}", ProcessTarget.Stage, new TimeConvert().ConvertTimeToString(startTime, DateTime.Now)));

                if (ssisBase != null)
                    ssisBase.Dispose();
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_288", ex.Message, ex.InnerException, "SSISExecution.ExecuteStage");
            }

            return true;
        }


        /// <summary>
        /// DWH entry point: sets up a connector and runs the process-flow plan; either connector is
        /// enough to proceed.
        /// </summary>
        public bool ExecutionDWHEditProcessFlow(List<ProcessExecutionStep> _execSteps, BI4CancellationToken _token)
        {
            try
            {
                SetSSISConnector();

                if (ssisBase == null && adfBase == null)
                {
                    logger.LogError("ERROR_292_1", Instance.IntegrationService.ServerVersion, "");
                    return false;
                }

                return ExecuteDWHEditProcessFlow(_execSteps, _token);
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_295_1", ex.Message, ex.InnerException, "SSISExecution.ExecutionDWHEditProcessFlow");
            }
        }

        /// <summary>
        /// Walks the plan's module types in OrderID order and runs each as one package. There are
        /// three routes: five fixed modules go through ExecuteSteps, standard load modules are
        /// grouped by their SQL module type, and any other name uses the connector's custom lookup.
        /// A group returning false ends the flow with false; exceptions dispose ssisBase and
        /// propagate.
        /// </summary>
        bool ExecuteDWHEditProcessFlow(List<ProcessExecutionStep> _execSteps, BI4CancellationToken _token)
        {
            // A missing token is replaced by a fresh one so the cancellation checks below can run
            // unconditionally; a pending cancel or pause is honoured before any work starts.
            if (_token == null) _token = new BI4CancellationToken();
            _token.ThrowIfCancellationRequestedOrPause();

            try
            {
                DateTime startTime = DateTime.Now;
                string packageName = "RenveRex_DWH";
                // stepCnt numbers the packages and increases only when a package actually runs, so
                // skipped modules leave no gap in names such as "RenveRex_DWH_03_DimLoad".
                stepCnt = 1;
                // Progress is measured against all supplied steps. Each group adds its size to
                // step_progress before reporting, so with 40 steps a first group of 10 reports 10
                // of 40.
                step_Total = _execSteps.Count;
                step_progress = 0;
                var SelectedModuleTypes = Instance.SelectedProcessExecutionSSISPlan.ModuleTypes.OrderBy(l => l.OrderID).ToArray();
                for (int i = 0; i < SelectedModuleTypes.Length; i++)
                {
                    ModuleTypeModel itemModuleType = SelectedModuleTypes[i];

                    // Names are compared case-insensitively by upper-casing both sides. These five
                    // modules are resolved by getExecStepsByModuleType inside ExecuteSteps, and
                    // names starting with SNAPSHOT run against the snapshot database.
                    if (itemModuleType.ModuleName.ToUpper() == "SnapshotDate".ToUpper() ||
                        itemModuleType.ModuleName.ToUpper() == "Snapshot".ToUpper() ||
                        itemModuleType.ModuleName.ToUpper() == "DimDate".ToUpper() ||
                        itemModuleType.ModuleName.ToUpper() == "FactDropConstraintIndex".ToUpper() ||
                        itemModuleType.ModuleName.ToUpper() == "FactCreateConstraintIndex".ToUpper())
                    {
                        _token.ThrowIfCancellationRequestedOrPause();

                        if (!ExecuteSteps(_execSteps, itemModuleType.ModuleName, packageName, step_Total, itemModuleType.ModuleName.ToUpper().StartsWith("SNAPSHOT")))
                        {
                            return false;
                        }
                    }
                    else if (itemModuleType.ModuleName.ToUpper() == "DimHelp".ToUpper() ||
                                   itemModuleType.ModuleName.ToUpper() == "FactHelp".ToUpper() ||
                                   itemModuleType.ModuleName.ToUpper() == "DimLoadBefore".ToUpper() ||
                                   itemModuleType.ModuleName.ToUpper() == "DimLoad".ToUpper() ||
                                   itemModuleType.ModuleName.ToUpper() == "DimLoadAfter".ToUpper() ||
                                   itemModuleType.ModuleName.ToUpper() == "FactLoadBefore".ToUpper() ||
                                   itemModuleType.ModuleName.ToUpper() == "FactLoadAfter".ToUpper() ||
                                   itemModuleType.ModuleName.ToUpper() == "FactLoad".ToUpper())
                    {
                        // Only steps whose SQL module type matches, which are not yet executed and
                        // are included, form the group, ordered by ModuleID.
                        List<ProcessExecutionStep> execStepsOne = _execSteps.OrderBy(z => z.ModuleID)
                                                                .Where(o => o.SqlText.ModuleType.ToUpper() == itemModuleType.ModuleName.ToUpper() &&
                                                                                            o.IsExecuted == false &&
                                                                                            o.IsIncluded == true).ToList();

                        _token.ThrowIfCancellationRequestedOrPause();

                        // An empty group is skipped without using a package number.
                        if (execStepsOne.Count == 0)
                        {
                            continue;
                        }

                        string pckName = string.Format("{0}_{1}_{2}", packageName, stepCnt.ToString("00"), itemModuleType.ModuleName);
                        step_progress = step_progress + execStepsOne.Count;
                        // The first argument is the base name RenveRex_DWH; the package itself
                        // gets a name like RenveRex_DWH_04_DimLoad.
                        if (!ExecuteSSISPackageSQLTaskGroupByModule(packageName, pckName, stepCnt, execStepsOne, step_progress, step_Total))
                        {
                            return false;
                        }

                        stepCnt++;
                    }
                    else
                    {
                        // Any other module name is resolved by the connector's custom lookup,
                        // using ssisBase when it is set and adfBase otherwise, and runs through
                        // the from-file variant.
                        List<ProcessExecutionStep> execStepsOne = ssisBase != null ? ssisBase.getExecStepsByModuleTypeCustom(itemModuleType.ModuleName, _execSteps).ToList() : adfBase.getExecStepsByModuleTypeCustom(itemModuleType.ModuleName, _execSteps).ToList();

                        if (execStepsOne.Count > 0)
                        {
                            string pckName = string.Format("{0}_{1}_{2}", packageName, stepCnt.ToString("00"), itemModuleType.ModuleName);
                            step_progress = step_progress + execStepsOne.Count;
                            if (!ExecuteSSISPackageSQLTaskGroupByModuleFromFile(packageName, pckName, stepCnt, execStepsOne, step_progress, step_Total))
                            {
                                return false;
                            }

                            stepCnt++;
                        }
                    }
                }

                logger.LogInfo("INFO_128", true, string.Format("{0} Execution time {1}", ProcessTarget.DataWarehouse, new TimeConvert().ConvertTimeToString(startTime, DateTime.Now)));

                // Progress is set to 100 at the end regardless of how many steps actually ran.
                logger.LogProgress(100);

                if (ssisBase != null)
                    ssisBase.Dispose();
            }
            catch (BI4Exception ex)
            {
                ssisBase?.Dispose();
                throw ex;
            }
            catch (Exception ex)
            {
                ssisBase?.Dispose();
                throw new BI4Exception("ERROR_1115", ex.Message, ex.InnerException, "SSISExecution.ExecuteDWHEditProcessFlow");
            }

            return true;
        }

        /// <summary>
        /// Finds the steps by ModuleType and executes them as one package
        /// </summary>
        /// <param name="_execAllSteps"></param>
        /// <param name="_groupName"></param>
        /// <param name="_packageName"></param>
        /// <param name="_stepCntTotal"></param>
        /// <param name="isSnapshot"></param>
        /// <returns></returns>
        bool ExecuteSteps(List<ProcessExecutionStep> _execAllSteps, string _groupName, string _packageName, double _stepCntTotal, bool isSnapshot = false)
        {
            try
            {
                // Steps are found by module type through whichever connector is set. The shared
                // packageName and stepCnt fields are used, so the name continues the sequence of
                // ExecuteDWHEditProcessFlow; with stepCnt 2 and group DimDate it becomes
                // RenveRex_DWH_02_DimDate.
                List<ProcessExecutionStep> execSteps = ssisBase != null ? ssisBase.getExecStepsByModuleType(_groupName, _execAllSteps).ToList() : adfBase.getExecStepsByModuleType(_groupName, _execAllSteps).ToList();
                packageName = string.Empty;
                if (execSteps != null && execSteps.Count > 0)
                {

                    packageName = string.Format("{0}_{1}_{2}", _packageName, stepCnt.ToString("00"), _groupName);
                    step_progress = step_progress + execSteps.Count;
                    // The same name serves as both package name and description; isSnapshot
                    // redirects the run to the snapshot data source.
                    if (!ExecuteSSISPackageSQLTask(execSteps, packageName, packageName, step_progress, _stepCntTotal, isSnapshot))
                    {
                        return false;
                    }

                    // The counter advances only when a package was built; an empty group returns
                    // true and leaves it unchanged.
                    stepCnt++;
                }
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1115", ex.Message, ex.InnerException, "SSISExecution.ExecuteSteps");
            }

            return true;
        }


        //--------------------------------------------
        public bool ExecutionSSAS(object DataSource, bool processArchive, BI4CancellationToken _token = null)
        {
            try
            {
                if (_token == null)
                {
                    // A null token is replaced so callers may omit it.
                    _token = new BI4CancellationToken();
                }

                SetSSISConnector();

                // Analysis processing needs the SSIS connector; a missing ssisBase logs ERROR_292
                // and returns false.
                if (ssisBase == null)
                {
                    logger.LogError("ERROR_292", Instance.IntegrationService.ServerVersion, "");
                    return false;
                }

                return ExecuteSSAS(DataSource, _token, processArchive);
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_295", ex.Message, ex.InnerException, "SSISExecution.ExecutionDWHEditProcessFlow");
            }
        }

        /// <summary>
        /// Runs the analysis package and disposes ssisBase on each exit: a false result, an
        /// exception or success.
        /// </summary>
        bool ExecuteSSAS(object DataSource, BI4CancellationToken _token, bool processArchive)
        {
            if (_token == null) _token = new BI4CancellationToken();
            logger.LogProgress(0);
            _token.ThrowIfCancellationRequestedOrPause();


            try
            {
                DateTime ssasStartTime = DateTime.Now;
                // Progress restarts at zero for the analysis run.
                step_progress = 0;
                if (!ExecuteSSISSSASPackageDimCubes(DataSource, processArchive))
                {
                    logger.LogError("ERROR_1115", "", "");
                    ssisBase.Dispose();
                    return false;
                }

                logger.LogProgress(100);
            }
            catch (BI4Exception ex)
            {
                ssisBase.Dispose();
                throw ex;
            }
            catch (Exception ex)
            {
                ssisBase.Dispose();
                throw new BI4Exception("ERROR_1115", ex.Message, ex.InnerException, "SSISExecution.ExecuteDWHEditProcessFlow");
            }

            ssisBase.Dispose();

            return true;
        }

        /// <summary>
        /// A null analysis object throws ArgumentNullException, which the general catch wraps as
        /// ERROR_1115.
        /// </summary>
        bool ExecuteSSISSSASPackageDimCubes(object DataSource, bool processArchive)
        {
            try
            {
                if (DataSource != null)
                {
                    if (!ExecuteSSISSSASPackage(DataSource, processArchive))
                    {
                        return false;
                    }
                }
                else
                {
                    throw new ArgumentNullException("Analysis object is null");
                }
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1115", ex.Message, ex.InnerException, "SSISExecution.ExecuteSteps");
            }

            return true;
        }


        //-------------------------------------------
        bool ExecuteSSISSSASPackage(object database, bool processArchive)
        {
            logger.LogProgress(0);

            // Builds and runs one package named RenveRex_SSIS_Analysis against the analysis
            // server, resetting the shared counters first.
            string pckName = "RenveRex_SSIS_Analysis";
            stepCnt = 1;
            step_progress = 0;

            try
            {
                execLogs = new PackageExecutionResultInfo();
                logger.LogInfo("INFO_126", true, pckName);

                DateTime startTime = DateTime.Now;
                execLogs = ssisBase.CreateSSISPackagesSSASTaskAndExecute(pckName, database,
                                        Instance.AnalysisDataSource.ServerInstanceName,
                                        Instance.AnalysisDataSource.DatabaseName,
                                        Instance.InstancePath, processArchive);

                // The step total is derived after the run: for example 2 errors and 5 task hosts
                // give 7, which goes to the report both as the progress total and as the package
                // count.
                step_Total = Convert.ToDouble(execLogs.SSISExecErrors.Count) + Convert.ToDouble(execLogs.SSISTaskHosts.Count);

                // step_progress is still 0 when passed here.
                ssisBase.ReportSSASAfterExecutionPackage(pckName, step_progress, step_Total, startTime, Convert.ToInt32(step_Total), pckName, execLogs);
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1115", ex.Message, ex.InnerException, "SSISExecution.ExecuteSSISSSASPackage");
            }

            return true;
        }

        /// <summary>
        /// Execute a stage package
        /// </summary>
        /// <param name="_SSISTables"></param>
        /// <param name="_procName"></param>
        /// <param name="_pckName"></param>
        /// <param name="_curSteps"></param>
        /// <param name="_AllSteps"></param>
        /// <param name="_IsSingleTask"></param>
        void ExecuteSSISPackageSQLTask(List<SSISPackage> _SSISTables, string _procName, string _pckName, int _curSteps, int _AllSteps, bool _IsSingleTask = false)
        {
            try
            {
                // Stage worker: builds and runs one package for a stage procedure through the
                // connector chosen by IsADFEditPFEnabled, then logs progress and timing. It throws
                // ERROR_288 when the log writer reports failure.
                execLogs = new PackageExecutionResultInfo();
                logger.LogInfo("INFO_126", true, string.Format("{0}", _pckName));

                // A single task runs the procedure once; otherwise the table list is passed so the
                // connector builds the package for those tables.
                if (_IsSingleTask)
                {
                    if (!Instance.IsADFEditPFEnabled)
                        execLogs = ssisBase.CreateSSISPackageSQLSingleTaskAndExecute(ProcessTarget.Stage, _procName, _pckName,
                                                                                Instance.WarehouseDataSource.ServerInstanceName,
                                                                                Instance.WarehouseDataSource.DatabaseName,
                                                                                Instance.InstancePath);
                    else
                        execLogs = adfBase.CreateSSISPackageSQLSingleTaskAndExecute(ProcessTarget.Stage, _procName, _pckName,
                                                                               Instance.WarehouseDataSource.ServerInstanceName,
                                                                               Instance.WarehouseDataSource.DatabaseName,
                                                                               Instance.InstancePath);
                }
                else
                {
                    if (!Instance.IsADFEditPFEnabled)
                        execLogs = ssisBase.CreateSSISPackagesSQLTaskAndExecute(ProcessTarget.Stage, _procName, _pckName, _SSISTables,
                                                                                    Instance.WarehouseDataSource.ServerInstanceName,
                                                                                    Instance.WarehouseDataSource.DatabaseName,
                                                                                    Instance.InstancePath);
                    else
                        execLogs = adfBase.CreateSSISPackagesSQLTaskAndExecute(ProcessTarget.Stage, _procName, _pckName, _SSISTables,
                                                                                    Instance.WarehouseDataSource.ServerInstanceName,
                                                                                    Instance.WarehouseDataSource.DatabaseName,
                                                                                    Instance.InstancePath);
                }

                StartPackage = DateTime.Now;
                // Progress is the caller's cumulative count over the total, times 100; for example
                // 6 of 12 logs 50.
                double currSteps = Convert.ToDouble(Convert.ToDouble(_curSteps) / Convert.ToDouble(_AllSteps) * 100);
                logger.LogProgress(currSteps);

                List<String> sSISErrMsgs = !Instance.IsADFEditPFEnabled ? ssisBase.SSISGetErrorMsgs(execLogs.SSISTaskHosts) : adfBase.SSISGetErrorMsgs(execLogs.SSISTaskHosts);
                // Start and end times come from the task hosts of the run, so the logged duration
                // is the package's own execution time. The sub-package count in the message is
                // _SSISTables.Count even for a single task.
                DateTime sSISStartTime = !Instance.IsADFEditPFEnabled ? ssisBase.SSISGetPackageStartTime(execLogs.SSISTaskHosts) : adfBase.SSISGetPackageStartTime(execLogs.SSISTaskHosts);
                DateTime sSISEndTime = !Instance.IsADFEditPFEnabled ? ssisBase.SSISGetPackageEndTime(execLogs.SSISTaskHosts) : adfBase.SSISGetPackageEndTime(execLogs.SSISTaskHosts);
                logger.LogInfo("INFO_128", true, string.Format("{0} Execution time {1} for {2} sub packages", _pckName, new TimeConvert().ConvertTimeToString(sSISStartTime, sSISEndTime), _SSISTables.Count));

                // A false result means the package did not succeed; it becomes ERROR_288 naming
                // the package, which ends the stage run.
                bool result = !Instance.IsADFEditPFEnabled ? ssisBase.SSISWriteLogsAndExecSteps(execLogs, null, ProcessTarget.Stage, false) : adfBase.SSISWriteLogsAndExecSteps(execLogs, null, ProcessTarget.Stage, false);
                if (!result)
                {
                    Exception allErrMsg = new Exception(string.Format("{0} Package", _pckName), new Exception(_pckName));
                    throw new BI4Exception("ERROR_288", allErrMsg.Message, allErrMsg.InnerException, "ProcessStage.Execute");
                }

                StartPackage = DateTime.Now;
            }
            catch (BI4Exception ex)
            {
                // A BI4Exception is rebuilt with the same code, message, inner exception and
                // method name, so callers see the original code.
                throw new BI4Exception(ex.Code, ex.Message, ex.InnerException, ex.MethodName);
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1106", ex.Message, ex.InnerException, "SSISExecution.ExecuteSSISPackageSQLTask");
            }
        }


        /// <summary>
        /// Runs a group of DWH steps as one package built from file batches: steps are sorted by
        /// ModuleID, the distinct IDs define the batches, the package runs on the warehouse
        /// database, and the report counts one package per distinct ID.
        /// </summary>
        bool ExecuteSSISPackageSQLTaskGroupByModuleFromFile(string _stepCntName, string _pckName, int _stepCnt, List<ProcessExecutionStep> _execSteps, double _stepsCnt, double _AllStepsCnt)
        {
            try
            {
                DateTime startTime = DateTime.Now;
                execLogs = new PackageExecutionResultInfo();

                List<ProcessExecutionStep> steps = _execSteps.OrderBy(z => z.ModuleID).ToList();
                // For example, steps with ModuleIDs B, A, A are sorted to A, A, B, giving ids A, B
                // and a package count of 2 in the report.
                List<string> ids = steps.Select(o => o.ModuleID).Distinct().ToList();
                List<SSISModule> ssisBatches = !Instance.IsADFEditPFEnabled ? ssisBase.SSISCreateFileBatch(steps, ids) : adfBase.SSISCreateFileBatch(steps, ids);

                logger.LogInfo("INFO_126", true, _pckName);
                execLogs = !Instance.IsADFEditPFEnabled ? ssisBase.CreateSSISPackageGroupSQLTaskCustomFromFileAndExecute(ProcessTarget.DataWarehouse, _pckName, ssisBatches,
                                                                    Instance.WarehouseDataSource.ServerInstanceName,
                                                                    Instance.WarehouseDataSource.DatabaseName,
                                                                    Instance.InstancePath) :
                                                                    adfBase.CreateSSISPackageGroupSQLTaskCustomFromFileAndExecute(ProcessTarget.DataWarehouse, _pckName, ssisBatches,
                                                                    Instance.WarehouseDataSource.ServerInstanceName,
                                                                    Instance.WarehouseDataSource.DatabaseName,
                                                                    Instance.InstancePath);

                // Reporting goes to the same connector that ran the package and receives the
                // caller's cumulative step count and total.
                if (!Instance.IsADFEditPFEnabled)
                    ssisBase.ReportAfterExecutionPackage(_pckName, _stepsCnt, _AllStepsCnt, startTime, ids.Count, steps, _pckName, execLogs);
                else
                    adfBase.ReportAfterExecutionPackage(_pckName, _stepsCnt, _AllStepsCnt, startTime, ids.Count, steps, _pckName, execLogs);
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1104", ex.Message, ex.InnerException, "SSISExecution.ExecuteSSISPackageSQLTaskGroupByModuleFromFile");
            }

            return true;
        }


        /// <summary>
        /// Execute group of packages by Module Name 
        /// orders the steps by module
        /// creates the batches for the modules
        /// creates and executes the package
        /// report 
        /// </summary>
        /// <param name="_StepCntName"></param>
        /// <param name="pckName"></param>
        /// <param name="_stepCnt"></param>
        /// <param name="_execSteps"></param>
        /// <param name="_stepsCnt"></param>
        /// <param name="_AllStepsCnt"></param>
        /// <returns></returns>
        bool ExecuteSSISPackageSQLTaskGroupByModule(string _StepCntName, string pckName, int _stepCnt, List<ProcessExecutionStep> _execSteps, double _stepsCnt, double _AllStepsCnt)
        {
            try
            {
                // Same sequence as ExecuteSSISPackageSQLTaskGroupByModuleFromFile, but failures
                // are wrapped as ERROR_1107 instead of ERROR_1104.
                DateTime startTime = DateTime.Now;
                execLogs = new PackageExecutionResultInfo();

                // Sorting by ModuleID first makes the distinct ID list and the batches follow
                // module order.
                List<ProcessExecutionStep> steps = _execSteps.OrderBy(z => z.ModuleID).ToList();
                List<string> ids = steps.Select(o => o.ModuleID).Distinct().ToList();
                List<SSISModule> ssisBatches = !Instance.IsADFEditPFEnabled ? ssisBase.SSISCreateFileBatch(steps, ids) : adfBase.SSISCreateFileBatch(steps, ids);

                logger.LogInfo("INFO_126", true, pckName);
                execLogs = !Instance.IsADFEditPFEnabled ? ssisBase.CreateSSISPackageGroupSQLTaskCustomFromFileAndExecute(ProcessTarget.DataWarehouse, pckName, ssisBatches,
                                                                    Instance.WarehouseDataSource.ServerInstanceName,
                                                                    Instance.WarehouseDataSource.DatabaseName,
                                                                    Instance.InstancePath) :
                                                                   adfBase.CreateSSISPackageGroupSQLTaskCustomFromFileAndExecute(ProcessTarget.DataWarehouse, pckName, ssisBatches,
                                                                    Instance.WarehouseDataSource.ServerInstanceName,
                                                                    Instance.WarehouseDataSource.DatabaseName,
                                                                    Instance.InstancePath);

                if (!Instance.IsADFEditPFEnabled)
                    ssisBase.ReportAfterExecutionPackage(pckName, _stepsCnt, _AllStepsCnt, startTime, ids.Count, steps, pckName, execLogs);
                else
                    adfBase.ReportAfterExecutionPackage(pckName, _stepsCnt, _AllStepsCnt, startTime, ids.Count, steps, pckName, execLogs);
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1107", ex.Message, ex.InnerException, "SSISExecution.ExecuteSSISPackageSQLTaskGroupByModule");
            }

            return true;
        }

        /// <summary>
        /// Runs one step through ssisBase: a name ending in .dtsx (case-sensitive) is loaded from
        /// file, and anything else runs the step's script as a single task whose procedure and
        /// package names are both the script name.
        /// </summary>
        bool ExecuteSSISSinglePackage(ProcessExecutionStep _execStep)
        {
            try
            {
                // A null step is wrapped as ERROR_1116 by the general catch.
                if (_execStep == null)
                {
                    throw new ArgumentNullException("No selected process step");
                }

                DateTime startTime = DateTime.Now;
                execLogs = new PackageExecutionResultInfo();

                // Combining a single path element returns it unchanged, so this logs the step name
                // as given.
                string sourceFile = System.IO.Path.Combine(new string[] { _execStep.Name });
                logger.LogInfo("INFO_126", true, sourceFile);            

                if (_execStep.Name.EndsWith(".dtsx"))
                {
                    execLogs = ssisBase.LoadPackageFromFileAndExecute(_execStep, Instance.WarehouseDataSource.ServerInstanceName,
                                                                        Instance.WarehouseDataSource.DatabaseName,
                                                                        Instance.InstancePath);
                }
                else
                {
                    execLogs = ssisBase.CreateSSISPackageSQLSingleTaskAndExecute(ProcessTarget.Stage, _execStep.SqlText.ScriptName, _execStep.SqlText.ScriptName
                                                                             , Instance.WarehouseDataSource.ServerInstanceName,
                                                                        Instance.WarehouseDataSource.DatabaseName,
                                                                        Instance.InstancePath);
                }
                // Reported as one of one step with one package, so the progress for this run is
                // complete.
                ssisBase.ReportAfterExecutionPackage(_execStep.Name, 1, 1, startTime, 1, new List<ProcessExecutionStep>() { _execStep }, _execStep.Name, execLogs);
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1116", ex.Message, ex.InnerException, "SSISExecution.ExecuteSSISSinglePackage");
            }
            return true;
        }

        /// <summary>
        /// Execute group of packages by PackageName 
        /// gets the packages for the execute steps
        /// creates and executes the packages on the warehouse or snapshot database
        /// report 
        /// </summary>
        /// <param name="_execSteps">All SSIS execute steps</param>
        /// <param name="_pckName">PackageName, the same as Package Name in Logs</param>
        /// <param name="_DescName">Package System Name</param>
        /// <param name="_stepsCnt"></param>
        /// <param name="_AllStepsCnt"></param>
        /// <param name="_isSnapShot">for snapshot </param>
        /// <returns></returns>
        bool ExecuteSSISPackageSQLTask(List<ProcessExecutionStep> _execSteps, string _pckName, string _DescName, double _stepsCnt, double _AllStepsCnt, bool _isSnapShot = false)
        {
            try
            {
                // Maps steps to packages through the active connector. When none map, nothing
                // runs, no report is written, and the method still returns true with an empty
                // execLogs.
                DateTime startTime = DateTime.Now;

                List<SSISPackage> ssisPackages = !Instance.IsADFEditPFEnabled ? ssisBase.getExecStepName(_execSteps).ToList() : adfBase.getExecStepName(_execSteps).ToList();
                execLogs = new PackageExecutionResultInfo();
                if (ssisPackages.Count > 0)
                {
                    logger.LogInfo("INFO_126", true, _DescName);

                    string ServerInstanceName = string.Empty;
                    string DatabaseName = string.Empty;

                    // Snapshot modules target the snapshot server and database; everything else
                    // targets the warehouse.
                    if (_isSnapShot)
                    {
                        ServerInstanceName = Instance.SnapshotDataSource.ServerInstanceName;
                        DatabaseName = Instance.SnapshotDataSource.DatabaseName;
                    }
                    else
                    {
                        ServerInstanceName = Instance.WarehouseDataSource.ServerInstanceName;
                        DatabaseName = Instance.WarehouseDataSource.DatabaseName;
                    }

                    execLogs = !Instance.IsADFEditPFEnabled ? ssisBase.CreateSSISPackagesSQLTaskAndExecute(ProcessTarget.DataWarehouse, _pckName, _DescName, ssisPackages,
                                                                    ServerInstanceName, DatabaseName,
                                                                    Instance.InstancePath) :
                                                                    adfBase.CreateSSISPackagesSQLTaskAndExecute(ProcessTarget.DataWarehouse, _pckName, _DescName, ssisPackages,
                                                                    ServerInstanceName, DatabaseName,
                                                                    Instance.InstancePath);

                    // The report uses the description as its title, the package count from the
                    // mapping and the full step list that was passed in.
                    if (!Instance.IsADFEditPFEnabled)
                        ssisBase.ReportAfterExecutionPackage(_DescName, _stepsCnt, _AllStepsCnt, startTime, ssisPackages.Count, _execSteps, _pckName, execLogs);
                    else
                        adfBase.ReportAfterExecutionPackage(_DescName, _stepsCnt, _AllStepsCnt, startTime, ssisPackages.Count, _execSteps, _pckName, execLogs);
                }
            }
            catch (BI4Exception ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1108", ex.Message, ex.InnerException, "SSISExecution.ExecuteSSISPackageSQLTask");
            }

            return true;
        }

        #endregion
    }
}
