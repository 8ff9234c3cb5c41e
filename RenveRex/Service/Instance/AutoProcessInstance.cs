/*
 * Runs an instance file without user interaction. Each public entry point opens the instance
 * through the instance service and checks the data warehouse and analysis connections. It then
 * hands one processing or deployment step to the lazily imported process or deployment service.
 * Every private worker follows one order: refresh merged table data, load process flows, check the
 * licence, select the flow held in SelectedProcessFlowName, run, then finish through
 * OnProcessAllFinished, which saves the log and the instance and raises CloseApplication. The two
 * flow-name properties are shared state set by the entry point, and the catch blocks use
 * DefaultProcessFlowName to select a flow again after a failure. The data-mart overload of Start
 * skips the connection check and the workers and goes straight to OnProcessAllFinished.
 */
using RenveRex.Common.ViewModel;
using RenveRex.Data;
using RenveRex.Data.Helper;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Model.Enums;
using RenveRex.Model.General.PBI;
using RenveRex.Model.Interface;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Mef;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Service.Instance
{
    /// <summary>
    /// All services come from MEF composition in the constructor. Entry points read Instance after
    /// the open, so an instance must be opened by this object before any worker runs.
    /// </summary>
    internal class AutoProcessInstance
    {

        private bool _autoProcess;
        private LoggerService _logger;


        #region "Services"

        private IDatabaseConnector DbConnector { get; set; }

        /// <summary>
        /// Imported field read only by UpdateMergedTablesColumns for its cubes and dimensions; it
        /// is null until the constructor's composition has run.
        /// </summary>
        [Import(typeof(IModuleRepository))]
        private IModuleRepository moduleRepository;

        /// <summary>
        /// Flow the run selects in the process service. SetUpProcessFlowProperties replaces an
        /// empty or whitespace value with "RenveRex" and stores it back, so once a worker has
        /// started it is never blank.
        /// </summary>
        private string SelectedProcessFlowName { get; set; }

        /// <summary>
        /// Flow selected again in the catch blocks after a failure. Most entry points fill it with
        /// the instance's selected process plan id. Start with a non-empty name uses that name, so
        /// for Start(path, "Nightly") both names are "Nightly" and a failure selects the same flow
        /// again. The three-argument Start never sets it.
        /// </summary>
        private string DefaultProcessFlowName { get; set; }

        [Import("AppInstance")]
        public AppInstance App { get; set; }

        [Import(typeof(ICustomizationService))]
        private ICustomizationService customizationService { get; set; }

        /// <summary>
        /// The instance the application currently holds, or null while App is null; every step
        /// after OpenInstanceAutoProcess reads it and relies on the open having succeeded.
        /// </summary>
        public RalreTo Instance
        {
            get
            {
                if (!this.App.IsNull())
                    return this.App.Instance;
                else
                    return null;
            }
        }

        private List<GetDynamicsStructure> ReadDataSourceCollection { get; set; }
        public AutoProcessInstance()
        {
            ReadDataSourceCollection = new List<GetDynamicsStructure>();
            _autoProcess = true;
            // Fills every [Import] member, including the services used by all entry points; before
            // this line they are null, so nothing earlier in the constructor may use them.
            MefLibrary.ReComposePart(this);
        }

        [Import]
        private IConnector Connector { get; set; }
        /// <summary>
        /// Only overwrites the flag the constructor set to true; it starts no run.
        /// </summary>
        public void SetAutoProcessInstanceProperties(bool autoProcess)
        {
            _autoProcess = autoProcess;
        }
        /// <summary>
        /// Imported under the "LoggerService" contract; every log entry in this class goes through
        /// it.
        /// </summary>
        [Import("LoggerService")]
        public LoggerService Logger
        {
            get { return _logger; }
            set
            {
                _logger = value;
            }
        }

        /// <summary>
        /// Returns an empty string, not null, when App is not set.
        /// </summary>
        public string RenveRexVersion
        {
            get
            {
                if (!this.App.IsNull())
                    return this.App.RenveRexVersion;
                else
                    return string.Empty;
            }
        }


        #endregion

        #region "Import Services"

        /// <summary>
        /// Opens the instance file in OpenInstanceAutoProcess and saves it in OnProcessAllFinished.
        /// </summary>
        [Import] private IRalreToService instanceService { get; set; }
        /// <summary>
        /// Lazy, so the process service is created on the first .Value read, which on a normal run
        /// is in SetUpProcessFlowProperties.
        /// </summary>
        [Import] private Lazy<IProcessService> processService { get; set; }
        [Import] private Lazy<IDeploymentService> deploymentService { get; set; }
        /// <summary>
        /// AllowRecomposition lets MEF replace this export when the container changes; each worker
        /// asks it CanProcessDataSources before running anything.
        /// </summary>
        [Import("LicenseCheck", AllowRecomposition = true)] public ILicenseCheck LicenseCheck { get; set; }
        #endregion


        #region "Events"

        public delegate void CloseApplicationEvent();
        /// <summary>
        /// Raised as the last step of OnProcessAllFinished, after the instance is saved; with no
        /// subscriber the ?.Invoke does nothing.
        /// </summary>
        public event CloseApplicationEvent CloseApplication;
        private void OnCloseApplication()
        {
            CloseApplication?.Invoke();
        }

        public delegate void SaveLogEvent(RalreTo Instance, bool saveInstanceLog);
        /// <summary>
        /// Every call in this class passes true for saveInstanceLog. It fires on a failed
        /// connection, in each catch block and in OnProcessAllFinished.
        /// </summary>
        public event SaveLogEvent SaveLog;
        private void OnSaveLog(RalreTo instance, bool saveInstanceLog)
        {
            SaveLog?.Invoke(instance, saveInstanceLog);
        }


        #endregion "Events"
        
        #region "Public Methods"

        /// <summary>
        /// Runs the whole process flow. With an empty processflowName, SelectedProcessFlowName
        /// stays empty until SetUpProcessFlowProperties turns it into "RenveRex", while
        /// DefaultProcessFlowName takes the selected plan id.
        /// </summary>
        public void Start(string instancePath, string processflowName)
        {
            this.SelectedProcessFlowName = processflowName;
            if (OpenInstanceAutoProcess(instancePath))
            {
                if (string.IsNullOrEmpty(processflowName))
                {
                    this.DefaultProcessFlowName = this.Instance.SelectedProcessExecutionPlan.PlanId;
                }
                else
                {
                    this.DefaultProcessFlowName = processflowName;
                }
                // With SSIS edit enabled, the SSIS plan whose PlanId equals processflowName
                // (case-sensitive) becomes the selected plan; when none matches, the selections
                // are left as opened.
                if (App.Instance.IsSSISEditPFEnabled)
                {
                    var items = App.Instance.ProcessExecutionSSISPlans.Where(l => l.PlanId == processflowName).FirstOrDefault();
                    if (!items.IsNull())
                    {
                        // Every plan is cleared first, so the matched plan ends up the only one
                        // selected.
                        foreach (ProcessExecutionPlan v in App.Instance.ProcessExecutionSSISPlans)
                        {
                            v.IsSelected = false;
                        }

                        items.IsSelected = true;
                    }
                }
            }
            else
                throw new BI4Exception("ERROR_186", "Can not open the instance from file system! Path: " + instancePath, null, "AutoProcessInstance.Start");

            // Reached only after a successful open, because the else branch throws.
            // CheckConnectors never returns false: a failed connection throws, so ProcessAll runs
            // only when both connections opened.
            if (CheckConnectors())
                this.ProcessAll();

        }

        /// <summary>
        /// Processes report data-mart sources only. No connector check and no licence check beyond
        /// the open's licence read is made on this path. processflowName names data-mart flows, not
        /// a process plan, so the run keeps the instance's selected plan, which OnProcessAllFinished
        /// selects again before the save.
        /// </summary>
        public void Start(string instancePath, string processflowName, string processType)
        {
            if (OpenInstanceAutoProcess(instancePath))
            {
                // Taken from the SSIS plan list when SSIS edit is enabled. With no selected plan
                // the ?. yields null, which the SetUpProcessFlowProperties call in
                // OnProcessAllFinished turns into "RenveRex".
                this.SelectedProcessFlowName = (Instance.IsSSISEditPFEnabled ? Instance.SelectedProcessExecutionSSISPlan : Instance.SelectedProcessExecutionPlan)?.PlanId;
                ObservableCollection<PbiDatamartDataSource> pbiDatamartDataSources = null;
                ObservableCollection<PbiDatasources> selectedDatamarats = null;

                // Exact, case-sensitive match. "Process" processes every data-mart source of the
                // instance. Any other value, "process" included, is treated as a flow name below.
                if (processflowName == "Process")
                {
                    // The loop runs over a copy, so the instance's own collection can change
                    // during processing without breaking the enumeration.
                    pbiDatamartDataSources = new ObservableCollection<PbiDatamartDataSource>(this.App.Instance.PbiDatamartDataSources);
                    foreach (var item in pbiDatamartDataSources)
                    {
                        customizationService.ProcessPbiDatamartSourceTable(item);
                    }
                    // Nothing on this path catches, so an exception from a table process
                    // propagates before this call; the log and instance are then not saved and
                    // CloseApplication is not raised.
                    this.OnProcessAllFinished(true);
                }
                else
                {
                    // Flow names are compared after ToLowerInvariant, so "Nightly" picks flows
                    // named "NIGHTLY" or "nightly". Several flows with that name are all
                    // processed. When none matches, nothing is processed and the run still
                    // finishes.
                    ObservableCollection<PbiDatamartProcessFlow> pbiDatamartProcessFlows = new ObservableCollection<PbiDatamartProcessFlow>(this.App.Instance.PbiDatamartProcessFlows.ToList().Where(x => x.ProcessFlowName.ToLowerInvariant() == processflowName.ToLowerInvariant()));
                    foreach (var flowItem in pbiDatamartProcessFlows)
                    {
                        // Only the sources ticked in this flow are taken.
                        selectedDatamarats = new ObservableCollection<PbiDatasources>(flowItem.PbiDatamartDataSources.Where(x => x.IsSelected));
                        pbiDatamartDataSources = new ObservableCollection<PbiDatamartDataSource>();

                        foreach (var item in selectedDatamarats)
                        {
                            // Each selected entry becomes a data-mart source carrying just these
                            // six fields; any other field keeps the value a new object starts
                            // with.
                            pbiDatamartDataSources.Add(
                                new PbiDatamartDataSource()
                                {
                                    DatamartId = item.DatamartId,
                                    FriendlyName = item.FriendlyName,
                                    StagingSchemaName = item.StagingSchemaName,
                                    MetadataSchema = item.MetadataSchema,
                                    DeployedSchema = item.DeployedSchema,
                                    PbiDatamartDatabaseDataSource = item.PbiDatamartDatabaseDataSource
                                });
                        }

                        // A source ticked in two matching flows is processed once for each flow.
                        foreach (var item in pbiDatamartDataSources)
                        {
                            customizationService.ProcessPbiDatamartSourceTable(item);
                        }
                    }
                    // Runs once after all matching flows, not once per flow.
                    this.OnProcessAllFinished(true);
                }
            }
            else
                throw new BI4Exception("ERROR_186", "Can not open the instance from file system! Path: " + instancePath, null, "AutoProcessInstance.Start");
        }

        /// <summary>
        /// Returns the service's open result unchanged; the merged table refresh on success does
        /// not affect it.
        /// </summary>
        private bool OpenInstanceAutoProcess(string instancePath)
        {
            bool result = instanceService.OpenInstance(instancePath);

            if (result)
            {
                // With no data sources the import is skipped.
                if (this.Instance.DataSources.Count > 0)
                {
                    // The pending changes are copied before the import and assigned back after it.
                    // Whatever the import does to ChangesOnMergedTables, the instance keeps the
                    // changes found at open, and these are what the WARNING_53 checks here and in
                    // the workers inspect.
                    List<MergedTable> ChangesOnMergedTables = new List<MergedTable>(this.Instance.ChangesOnMergedTables);
                    this.customizationService.ImportTablesColumnsWithSyncOption(InstanceFolderType.AxDatabases);
                    this.Instance.ChangesOnMergedTables = ChangesOnMergedTables;
                    if (!this.Instance.ChangesOnMergedTables.IsNull() && this.Instance.ChangesOnMergedTables.Count() > 0)
                    {
                        // Each worker checks the same list and logs this warning again, so a
                        // process or deploy run with pending changes can log it twice.
                        Logger.LogWarning("WARNING_53");
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Follows the same sequence as Start, but DefaultProcessFlowName is always the selected
        /// process plan id, even when a name is given, and no SSIS plan is selected.
        /// </summary>
        public void StartStage(string instancePath, string processflowName)
        {
            this.SelectedProcessFlowName = processflowName;
            if (OpenInstanceAutoProcess(instancePath))
                this.DefaultProcessFlowName = this.Instance.SelectedProcessExecutionPlan.PlanId;
            else
                throw new BI4Exception("ERROR_186", "Can not open the instance from file system! Path: " + instancePath, null, "AutoProcessInstance.StartStage");

            if (CheckConnectors())
                this.ProcessStage();

        }

        /// <summary>
        /// Same steps as StartStage; only the data-warehouse worker runs.
        /// </summary>
        public void StartDWH(string instancePath, string processflowName)
        {
            this.SelectedProcessFlowName = processflowName;
            if (OpenInstanceAutoProcess(instancePath))
                this.DefaultProcessFlowName = this.Instance.SelectedProcessExecutionPlan.PlanId;
            else
                throw new BI4Exception("ERROR_186", "Can not open the instance from file system! Path: " + instancePath, null, "AutoProcessInstance.StartDWH");

            if (CheckConnectors())
                ProcessDWH();
        }

        /// <summary>
        /// Same steps as StartStage; only the analysis database worker runs.
        /// </summary>
        public void StartSSAS(string instancePath, string processflowName)
        {
            this.SelectedProcessFlowName = processflowName;
            if (OpenInstanceAutoProcess(instancePath))
                this.DefaultProcessFlowName = this.Instance.SelectedProcessExecutionPlan.PlanId;
            else
                throw new BI4Exception("ERROR_186", "Can not open the instance from file system! Path: " + instancePath, null, "AutoProcessInstance.StartSSAS");

            if (CheckConnectors())
                this.ProcessSSAS();
        }

        /// <summary>
        /// The deploy entry points run with the flow given, as the process entry points do.
        /// </summary>
        public void DeployAll(string instancePath, string processflowName)
        {
            this.SelectedProcessFlowName = processflowName;
            // As in StartStage, the fallback flow is the selected process plan, not
            // processflowName.
            if (OpenInstanceAutoProcess(instancePath))
                this.DefaultProcessFlowName = this.Instance.SelectedProcessExecutionPlan.PlanId;
            else
                throw new BI4Exception("ERROR_186", "Can not open the instance from file system! Path: " + instancePath, null, "AutoProcessInstance.DeployAll");

            if (CheckConnectors())
                this.StartDeployAll();

        }

        /// <summary>
        /// Same steps as DeployAll; only the stage is deployed.
        /// </summary>
        public void DeployStage(string instancePath, string processflowName)
        {
            this.SelectedProcessFlowName = processflowName;
            if (OpenInstanceAutoProcess(instancePath))
                this.DefaultProcessFlowName = this.Instance.SelectedProcessExecutionPlan.PlanId;
            else
                throw new BI4Exception("ERROR_186", "Can not open the instance from file system! Path: " + instancePath, null, "AutoProcessInstance.DeployStage");

            if (CheckConnectors())
                this.StartDeployStage();

        }

        /// <summary>
        /// Same steps as DeployAll; only the data warehouse is deployed.
        /// </summary>
        public void DeployDWH(string instancePath, string processflowName)
        {
            this.SelectedProcessFlowName = processflowName;
            if (OpenInstanceAutoProcess(instancePath))
                this.DefaultProcessFlowName = this.Instance.SelectedProcessExecutionPlan.PlanId;
            else
                throw new BI4Exception("ERROR_186", "Can not open the instance from file system! Path: " + instancePath, null, "AutoProcessInstance.DeployDWH");

            if (CheckConnectors())
                this.StartDeployDWH();

        }

        /// <summary>
        /// Same steps as DeployAll; only the analysis database is deployed.
        /// </summary>
        public void DeploySSAS(string instancePath, string processflowName)
        {
            this.SelectedProcessFlowName = processflowName;
            if (OpenInstanceAutoProcess(instancePath))
                this.DefaultProcessFlowName = this.Instance.SelectedProcessExecutionPlan.PlanId;
            else
                throw new BI4Exception("ERROR_186", "Can not open the instance from file system! Path: " + instancePath, null, "AutoProcessInstance.DeploySSAS");

            if (CheckConnectors())
                this.StartDeploySSAS();
        }

        /// <summary>
        /// Refreshes the standard process flow view model and loads process flows with false,
        /// whatever IsSSISEditPFEnabled says.
        /// </summary>
        private void StartDeployAll()
        {
            this.App.GetViewModel<ProcessFlowViewModel>().UpdateCurrentProcessFlow();
            if (!this.Instance.ChangesOnMergedTables.IsNull() && this.Instance.ChangesOnMergedTables.Count() > 0 )
            {
                this.Logger.LogWarning("WARNING_53");
            }
            // This refresh and LoadProcessFlows run outside the try, so an exception from them
            // leaves without ERROR_185 or SaveLog.
            this.UpdateMergedTablesColumns();
            Instance.LoadProcessFlows(false);
            try
            {
                if (LicenseCheck.CanProcessDataSources())
                {
                    // Selecting the flow can itself throw ERROR_187; because that happens inside
                    // the try, it is thrown again below as ERROR_184 with the original as inner
                    // exception.
                    SetUpProcessFlowProperties();
                    processService.Value.Continue = false;
                    deploymentService.Value.DeployAll(null);
                    // On success this saves the log, deletes the agent log, saves the instance and
                    // raises CloseApplication. An exception from any of these also lands in the
                    // catches below.
                    OnProcessAllFinished(true);
                }
                else
                {
                    // Licence refused: the log and instance are saved and CloseApplication is
                    // raised first. The throw below sits inside the try, so one of the catches
                    // takes it, logs ERROR_185, raises SaveLog again and throws a new ERROR_184
                    // wrapping it.
                    OnProcessAllFinished(false);
                    throw new BI4Exception("ERROR_184",
                                           "", null, "AutoProcessInstance.StartDeployAll");
                }
            }
            catch (ProcessingServiceException ex)
            {
                // Both catches log ERROR_185 with message and stack trace, select
                // DefaultProcessFlowName again, raise SaveLog and throw ERROR_184 with the caught
                // exception as inner. The typed catch has to come first, since C# rejects a
                // specific catch placed after catch (Exception).
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);
                // Sets the flow back to the default only when a flow name was given.
                // SetUpProcessFlowProperties fills in "RenveRex" for an empty name, so once it has
                // run this branch is always taken.
                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.StartDeployAll");
            }
            catch (Exception ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);

                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.StartDeployAll");
            }
        }


        /// <summary>
        /// Unlike StartDeployAll, no view model is refreshed; the rest keeps the same order and
        /// error handling.
        /// </summary>
        private void StartDeployStage()
        {
            if (!this.Instance.ChangesOnMergedTables.IsNull() && this.Instance.ChangesOnMergedTables.Count() > 0)
            {
                this.Logger.LogWarning("WARNING_53");
            }
            this.UpdateMergedTablesColumns();
            Instance.LoadProcessFlows(false);
            try
            {
                if (LicenseCheck.CanProcessDataSources())
                {
                    SetUpProcessFlowProperties();
                    processService.Value.Continue = false;
                    deploymentService.Value.DeployStage(null);
                    OnProcessAllFinished(true);
                }
                else
                {
                    OnProcessAllFinished(false);
                    throw new BI4Exception("ERROR_184",
                                           "", null, "AutoProcessInstance.StartDeployStage");
                }
            }
            catch (ProcessingServiceException ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);
                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.StartDeployStage");
            }
            catch (Exception ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);

                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.StartDeployStage");
            }
        }

        /// <summary>
        /// Refreshes the standard process flow view model first, as StartDeployAll does, then
        /// deploys only the data warehouse.
        /// </summary>
        private void StartDeployDWH()
        {
            this.App.GetViewModel<ProcessFlowViewModel>().UpdateCurrentProcessFlow();
            if (!this.Instance.ChangesOnMergedTables.IsNull() && this.Instance.ChangesOnMergedTables.Count() > 0)
            {
                this.Logger.LogWarning("WARNING_53");
            }
            this.UpdateMergedTablesColumns();
            Instance.LoadProcessFlows(false);
            try
            {
                if (LicenseCheck.CanProcessDataSources())
                {
                    SetUpProcessFlowProperties();
                    processService.Value.Continue = false;
                    deploymentService.Value.DeployDataWarehouse(null);
                    OnProcessAllFinished(true);
                }
                else
                {
                    OnProcessAllFinished(false);
                    throw new BI4Exception("ERROR_184",
                                           "", null, "AutoProcessInstance.StartDeployDWH");
                }
            }
            catch (ProcessingServiceException ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);
                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.StartDeployDWH");
            }
            catch (Exception ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);

                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.StartDeployDWH");
            }
        }

        /// <summary>
        /// Public, unlike the other workers, but it reads Instance and the imports directly. It
        /// needs an instance already opened and connections checked, as DeploySSAS does before
        /// calling it. No view model is refreshed.
        /// </summary>
        public void StartDeploySSAS()
        {
            if (!this.Instance.ChangesOnMergedTables.IsNull() && this.Instance.ChangesOnMergedTables.Count() > 0)
            {
                this.Logger.LogWarning("WARNING_53");
            }
            this.UpdateMergedTablesColumns();
            Instance.LoadProcessFlows(false);
            try
            {
                if (LicenseCheck.CanProcessDataSources())
                {
                    SetUpProcessFlowProperties();
                    processService.Value.Continue = false;
                    deploymentService.Value.DeployAnalysisDatabase(null);
                    OnProcessAllFinished(true);
                }
                else
                {
                    OnProcessAllFinished(false);
                    throw new BI4Exception("ERROR_184",
                                           "", null, "AutoProcessInstance.StartDeploySSAS");
                }
            }
            catch (ProcessingServiceException ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);
                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.StartDeploySSAS");
            }
            catch (Exception ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);

                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.StartDeploySSAS");
            }
        }


        #endregion "Public Methods"

        #region "Private Methods"
        /// <summary>
        /// Checks the data warehouse first and the analysis database second; the second is not
        /// tried when the first fails. A failure logs, raises SaveLog and throws, so the method
        /// only ever returns true.
        /// </summary>
        private bool CheckConnectors()
        {
            this.Logger.LogInfo("INFO_83", Instance.WarehouseDataSource.ID);


            var connection = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource);
            if (!connection.OpenConnection(true, false))
            {
                this.Logger.LogErrorWithParams("ERROR_182");
                OnSaveLog(Instance, true);
                throw new BI4Exception("ERROR_182", "Problems with connection to data warehouse " + Instance.WarehouseDataSource.ID, null, "AutoProcessInstance.CheckConnectors");
            }
            this.Logger.LogInfo("INFO_84", true);

            this.Logger.LogInfo("INFO_85", Instance.AnalysisDataSource.ID);

            var connectionSSAS = Connector.GetAnalysisDatabaseConnector(Instance);
            // Reached only when the warehouse connection opened; INFO_84 is logged after each
            // successful check.
            if (!connectionSSAS.ConnectToServer())
            {
                this.Logger.LogErrorWithParams("ERROR_183");
                OnSaveLog(Instance, true);
                throw new BI4Exception("ERROR_183", "Problems with connection to analyis database " + Instance.AnalysisDataSource.ID, null, "AutoProcessInstance.CheckConnectors");
            }
            this.Logger.LogInfo("INFO_84", true);
            return true;
        }

        /// <summary>
        /// An empty selection falls back to the flow named "RenveRex". A name the process service
        /// rejects is logged as ERROR_188 and thrown as ERROR_187 with that log entry's
        /// description.
        /// </summary>
        private void SetUpProcessFlowProperties()
        {
            // Whitespace counts as empty too, so "  " becomes "RenveRex"; the value is stored
            // back, so later catch blocks see a non-blank name.
            if (string.IsNullOrWhiteSpace(this.SelectedProcessFlowName))
            {
                this.SelectedProcessFlowName = "RenveRex";
            }
            if (!processService.Value.SetProcessflow(this.SelectedProcessFlowName))
            {
                // The log entry is created first so that the thrown exception can carry its
                // description text.
                LogErrorMessage logger = this.Logger.LogErrorWithParams("ERROR_188", this.SelectedProcessFlowName);
                throw new BI4Exception("ERROR_187", logger.DetailMessage.Description, null, "AutoProcessInstance.SetUpProcessFlowProperties");
            }
        }

        /// <summary>
        /// The only worker whose view model and LoadProcessFlows argument follow
        /// IsSSISEditPFEnabled: the SSIS view model and true when it is enabled, the standard ones
        /// otherwise.
        /// </summary>
        private void ProcessAll()
        {
            if (App.Instance.IsSSISEditPFEnabled)
            {
                this.App.GetViewModel<ProcessFlowSSISViewModel>().UpdateCurrentProcessFlow();
            }
            else
            {
                this.App.GetViewModel<ProcessFlowViewModel>().UpdateCurrentProcessFlow();
            }

            if (!this.Instance.ChangesOnMergedTables.IsNull() && this.Instance.ChangesOnMergedTables.Count() > 0)
            {
                this.Logger.LogWarning("WARNING_53");
            }

            this.UpdateMergedTablesColumns();


            Instance.LoadProcessFlows(Instance.IsSSISEditPFEnabled);

            try
            {
                if (LicenseCheck.CanProcessDataSources())
                {
                    SetUpProcessFlowProperties();
                    processService.Value.Continue = false;
                    // Runs after the flow is selected and Continue is set to false, in that order,
                    // as in every worker.
                    processService.Value.ProcessAll(null);
                    OnProcessAllFinished(true);
                }
                else
                {
                    OnProcessAllFinished(false);
                    throw new BI4Exception("ERROR_184",
                                           "", null, "AutoProcessInstance.ProcessAll");
                }
            }
            catch (ProcessingServiceException ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);
                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.ProcessAll");
            }
            catch (Exception ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);

                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.ProcessAll");
            }
        }

        /// <summary>
        /// No view model is refreshed; otherwise this is the ProcessAll sequence with
        /// LoadProcessFlows(false) and only the stage processed.
        /// </summary>
        private void ProcessStage()
        {
            if (!this.Instance.ChangesOnMergedTables.IsNull() && this.Instance.ChangesOnMergedTables.Count() > 0)
            {
                this.Logger.LogWarning("WARNING_53");
            }
            this.UpdateMergedTablesColumns();


            Instance.LoadProcessFlows(false);
            try
            {
                if (LicenseCheck.CanProcessDataSources())
                {
                    SetUpProcessFlowProperties();
                    processService.Value.Continue = false;
                    this.processService.Value.ProcessStage(null);
                    OnProcessAllFinished(true);
                }
                else
                {
                    OnProcessAllFinished(false);
                    throw new BI4Exception("ERROR_184",
                                           "", null, "AutoProcessInstance.ProcessStage");
                }
            }
            catch (ProcessingServiceException ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);
                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.ProcessStage");
            }
            catch (Exception ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);

                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.ProcessStage");
            }

        }

        /// <summary>
        /// Refreshes the standard process flow view model first, even with SSIS edit enabled, then
        /// processes only the data warehouse.
        /// </summary>
        private void ProcessDWH()
        {
            this.App.GetViewModel<ProcessFlowViewModel>().UpdateCurrentProcessFlow();
            if (!this.Instance.ChangesOnMergedTables.IsNull() && this.Instance.ChangesOnMergedTables.Count() > 0)
            {
                this.Logger.LogWarning("WARNING_53");
            }

            UpdateMergedTablesColumns();

            Instance.LoadProcessFlows(false);
            try
            {
                if (LicenseCheck.CanProcessDataSources())
                {
                    SetUpProcessFlowProperties();
                    processService.Value.Continue = false;
                    processService.Value.ProcessDatawarehouse(null);
                    OnProcessAllFinished(true);
                }
                else
                {
                    OnProcessAllFinished(false);
                    throw new BI4Exception("ERROR_184",
                                           "", null, "AutoProcessInstance.ProcessDWH");
                }
            }
            catch (ProcessingServiceException ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);
                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.ProcessDWH");
            }
            catch (Exception ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);

                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.ProcessDWH");
            }

        }

        /// <summary>
        /// Like ProcessStage, no view model is refreshed; only the analysis database is processed.
        /// </summary>
        private void ProcessSSAS()
        {
            if (!this.Instance.ChangesOnMergedTables.IsNull() && this.Instance.ChangesOnMergedTables.Count() > 0)
            {
                this.Logger.LogWarning("WARNING_53");
            }
            this.UpdateMergedTablesColumns();


            Instance.LoadProcessFlows(false);
            try
            {
                if (LicenseCheck.CanProcessDataSources())
                {
                    SetUpProcessFlowProperties();
                    processService.Value.Continue = false;
                    processService.Value.ProcessAnalysisDatabase(null);
                    OnProcessAllFinished(true);
                }
                else
                {
                    OnProcessAllFinished(false);
                    throw new BI4Exception("ERROR_184",
                                           "", null, "AutoProcessInstance.ProcessSSAS");
                }
            }
            catch (ProcessingServiceException ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);
                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.ProcessSSAS");
            }
            catch (Exception ex)
            {
                this.Logger.LogError("ERROR_185", ex.Message, ex.StackTrace);

                if (!string.IsNullOrWhiteSpace(SelectedProcessFlowName))
                    processService.Value.SetProcessflow(DefaultProcessFlowName);

                OnSaveLog(this.Instance, true);
                throw new BI4Exception("ERROR_184", ex.Message4BI(), ex, "AutoProcessInstance.ProcessSSAS");
            }
        }

        /// <summary>
        /// Ends every run of this class. Both results raise SaveLog with true. The flow is selected
        /// again and the instance saved before CloseApplication, so a subscriber that closes the
        /// application acts after the save. If SetUpProcessFlowProperties throws ERROR_187 here,
        /// the save and the close are skipped.
        /// </summary>
        private void OnProcessAllFinished(bool result)
        {
            // Forces a full collection and blocks until pending finalizers finish; the log and
            // instance saves come only after that.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (result)
            {
                // The log is saved before the agent log is deleted; a failed run keeps its agent
                // log.
                OnSaveLog(this.Instance, true);
                Logger.DeleteAgentLog();
            }
            else
            {
                OnSaveLog(this.Instance, true);
            }
            SetUpProcessFlowProperties();
            instanceService.SaveInstance();
            OnCloseApplication();
        }

        private void AddTablesColumnsToMergedCollection(DatabaseDataSource ds)
        {
            this.Instance.AddTablesColumnsToMergedCollection(ds);
        }

        /// <summary>
        /// For every cube and dimension module, passes each table to the instance's merged list:
        /// index and primary key first, then dummy columns.
        /// </summary>
        private void UpdateMergedTablesColumns()
        {
            // ToList takes a snapshot of the repository's modules and provides List.ForEach.
            this.moduleRepository.CubesAndDimensions.ToList().ForEach(moduleCore =>
            {
                var tables = moduleCore.GetModuleTables() as TablesColumns;
                // A module whose tables are not a TablesColumns, or that has no table list, is
                // skipped. The return ends only this module's callback, and ForEach moves on to
                // the next module.
                if (tables == null) return;
                if (tables.Tables == null) return;
                tables.Tables.ForEach(table =>
                {
                    Instance.SetTableIndexAndPrimaryKeyInMergedList(table);
                    Instance.UpdateDummyTablesColumns(table);
                });
            });

            // Runs once, after all modules are done, not once per module.
            this.Instance.RestoreSelectedTableModules();
        }

        #endregion
    }
}
