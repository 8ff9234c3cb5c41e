/*
 * Deploys an instance's data warehouse in stages: a staging database, the process system, the
 * warehouse itself and, unless the instance targets only the warehouse, an analysis database.
 * DeployAll checks the license and the selected execution plan, then runs the stages in order and
 * stops at the first whose Execute returns false. DeployStage, DeployDataWarehouse and
 * DeployAnalysisDatabase each run one stage with a newly built worker that replaces the stored
 * one, so later calls use that worker. Each run stores its active worker in ExecutionDeploy, which
 * CancelCurrentCommand uses to stop the running database work. Smaller entry points deploy single
 * CRM sources, tables, data sources or companies through the stage worker, and some report
 * failures on an action-result object instead of throwing.
 */
namespace RenveRex.Service
{
    using RenveRex.Utility.ActionResultReporting;
    using RenveRex.Data;
    using RenveRex.Data.Module;
    using RenveRex.Data.Wizard;
    using RenveRex.Deployment;
    using RenveRex.Licensing;
    using RenveRex.Mef;
    using RenveRex.Model;
    using RenveRex.Model.Dynamics.AX;
    using RenveRex.Model.Enums;
    using RenveRex.Model.Interface.Services;
    using RenveRex.Model.Web.NetworkInfo;
    using RenveRex.ADF.Model;
    using RenveRex.Tasking;
    using RenveRex.Utility;
    using RenveRex.Utility.Exceptions;
    using RenveRex.Utility.Info;
    using RenveRex.Utility.LoggerService;
    using RenveRex.Utility.Resource;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using RenveRex.Service.Deployment;
    using RenveRex.Service.Process;
    using AXServerConnector.Model;

    [Export(typeof(IDeploymentService))]
    public class DeploymentService : ServiceBase, IDeploymentService
    {
        private IDeployAnalysisWorker deployAnalysis;
        private IDeployStageWorker deployStage;
        /// <summary>
        /// Not injected: stays null until DeployAll or DeployDataWarehouse builds one, each run
        /// getting a new instance.
        /// </summary>
        private DeployDatawarehouse deployDatawarehouse;
        private IModuleRepository moduleRepository;
        private IAXConnectorFactory axConnectorFactory;
        private ILicenseProvider licenseProvider;

        private IWizardDataSources WizardDataSources { get; set; }
        private FrameworkModule FrameworkModule { get; set; }
        private IConnector Connector { get; set; }

        public IBI4ResourceLoader BI4ResLoader { get; set; }

        /// <summary>
        /// Starts from the MEF "AutoProcess" export and changes only through SetAutoProcess;
        /// workers built later in DeployStage and DeployAnalysisDatabase take this value through
        /// their constructors.
        /// </summary>
        private bool AutoProcess { get; set; }
        /// <summary>
        /// True only while DeployEditedDimension runs DeployAll, which then imports customised
        /// tables and columns an extra time before the stage runs.
        /// </summary>
        private bool isCustomDeployment = false;

        /// <summary>
        /// Stores the injected collaborators only and does no work; the warehouse worker is not
        /// among them.
        /// </summary>
        [ImportingConstructor]
        public DeploymentService(
            IConnector Connector, ILicenseProvider LicenseProvider,
            [Import("FrameworkModule")] FrameworkModule FrameworkModule,
            ILoggerService Logger, INetworkService NetworkService,
            [Import(typeof(IModuleRepository))] IModuleRepository moduleRepository,
            IGlobal App, ICustomizationService customizationService,
            [Import("AutoProcess")] bool AutoProcess,
            IAXConnectorFactory axConnectorFactory,
            IDeployStageWorker dstageWorker,
            IDeployAnalysisWorker analyWorker,
            [Import("BI4ResourceLoader", typeof(IBI4ResourceLoader))] IBI4ResourceLoader resloader,
            IWizardDataSources wizardDataSources)
            : base(Logger, App)
        {
            licenseProvider = LicenseProvider;
            this.moduleRepository = moduleRepository;
            this.FrameworkModule = FrameworkModule;
            this.Connector = Connector;
            this.customizationService = customizationService;
            this.NetworkService = NetworkService;
            this.AutoProcess = AutoProcess;
            this.axConnectorFactory = axConnectorFactory;
            deployStage = dstageWorker;
            deployAnalysis = analyWorker;
            BI4ResLoader = resloader;
            WizardDataSources = wizardDataSources;
        }

        #region Public methods

        

        /// <summary>
        /// Pushes the flag into the current stage and analysis workers, because they keep their own
        /// copies; a worker replaced later gets the value through its constructor instead.
        /// </summary>
        public void SetAutoProcess(bool isAutoProcess)
        {
            AutoProcess = isAutoProcess;
            deployStage.SetAutoProcess(AutoProcess);
            deployAnalysis.SetAutoProcess(AutoProcess);
        }

        /// <summary>
        /// ExecutionDeploy is null until a deployment has started, so a cancel before then does
        /// nothing; afterwards it targets the last worker assigned, even if that run has ended.
        /// </summary>
        public void CancelCurrentCommand()
        {
            if(ExecutionDeploy != null)
                ExecutionDeploy.CancelDatabaseExecution();
        }

        /// <summary>
        /// Reassigned just before each worker's Execute call, so it always names the worker most
        /// recently started.
        /// </summary>
        public IExecutionDeploy ExecutionDeploy { get; set; }

        private ICustomizationService customizationService { get; set; }

        public bool IsCustomDeployment { get { return isCustomDeployment; } set { isCustomDeployment = value; } }

        /// <summary>
        /// The stage worker's result is returned unchanged.
        /// </summary>
        public bool CreateDwhDatabase()
        {
            return deployStage.CheckAndInitializeDatabase();
        }

        //Full deployment
        public void DeployAll(object param)
        {
            // A null parameter gets a fresh token that nothing else holds, so the run can't be
            // cancelled through it; a non-null parameter of another type fails the cast with
            // InvalidCastException.
            BI4CancellationToken ct;
            if(param == null)
            {
                ct = new BI4CancellationToken();
            }
            else
            {
                ct = (BI4CancellationToken)param;
            }

            // Only cloud-admin licenses are checked here. An Azure license is downloaded and read
            // again, while any other is tied to this machine's hardware serials.
            if(licenseProvider.License.UserType == UserType.BI4CloudAdmin)
            {
                if(licenseProvider.License.IsAzure)
                {
                    licenseProvider.ReadLicense(new LicenseHelper().
                        DownloadLicense(this.App.Instance.LicensePath, App.Instance.LicenseKey, App.RenveRexVersion, App.Instance.ActualDate), App.Instance.LicenseKey, true);
                }
                else
                {
                    // If any of the three serials differs from the license, ERROR_312 is logged
                    // and the method returns before any database work or progress report.
                    IDictionary<string, string> SN = SystemInfo.GetServerID();
                    if(licenseProvider.License.PCMBSN != SN["MBSN"]
                        || licenseProvider.License.PCCPUSN != SN["CPUSN"]
                        || licenseProvider.License.PCHDDSN != SN["HDDSN"])
                    {
                        Logger.LogError("ERROR_312");
                        return;
                    }
                }

            }

            // The plan that must have at least one step depends on the SSIS edit flag: the process
            // plan when it is off, the SSIS plan when it is on. A null plan, null steps or zero
            // steps logs ERROR_256 and deploys nothing.
            if((this.Instance.SelectedProcessExecutionPlan == null ||
                this.Instance.SelectedProcessExecutionPlan.Steps == null ||
                this.Instance.SelectedProcessExecutionPlan.Steps.Count == 0) &&
                !App.Instance.IsSSISEditPFEnabled)
            {
                Logger.LogError("ERROR_256");
            }
            else if((this.Instance.SelectedProcessExecutionSSISPlan == null ||
                this.Instance.SelectedProcessExecutionSSISPlan.Steps == null ||
                this.Instance.SelectedProcessExecutionSSISPlan.Steps.Count == 0) &&
                App.Instance.IsSSISEditPFEnabled)
            {
                Logger.LogError("ERROR_256");
            }
            else
            {



                // Built with the last argument false; DeployDataWarehouse builds its own with
                // true.
                deployDatawarehouse = new DeployDatawarehouse(Connector, App, Logger, moduleRepository, false);

                //BID-7672 forced database drop in case of a target Azure instance
                if(this.Instance.IsTargetAzure)
                    deployStage.ForceDatabaseDrop = true;

                if(isCustomDeployment)
                    ImportCustomisedTablesColumns();

                // Clears IsExecuted on every step of the active plan so this run executes each
                // step again.
                if(this.Instance.IsSSISEditPFEnabled)
                {
                    this.Instance.SelectedProcessExecutionSSISPlan.Steps.ForEach(l => l.IsExecuted = false);
                }
                else
                {
                    this.Instance.SelectedProcessExecutionPlan.Steps.ForEach(l => l.IsExecuted = false);
                }


                // Last chance to cancel before anything touches a database.
                ct.ThrowIfCancellationRequested();

                Logger.LogProgress(0);

                // Runs before the stage. A LicenseException thrown here ends DeployAll before any
                // stage starts, and it is skipped entirely in auto-process mode.
                PreDeploymentAuthorisationCheck();

                ImportCustomisedTablesColumns();

                ExecutionDeploy = deployStage;
                // Marks loaded info as stale before the stage rebuilds the database;
                // DeployDataWarehouse and DeployAnalysisDatabase clear only their own parts.
                WizardDataSources.LoadInfo.SetLoadedFalse();
                // Each later stage runs only if the one before returned true; a false result ends
                // the method with no error raised here. Progress goes 0, 33 after the process
                // system, 75 after the warehouse.
                if(deployStage.Execute(ct))
                {
                    var processDeployer = new DeployProcessSystem(Connector, App, Logger, moduleRepository);
                    processDeployer.Deploy(FrameworkModule);

                    ct.ThrowIfCancellationRequested();
                    Logger.LogProgress(33);
                    
                    ExecutionDeploy = deployDatawarehouse;
                    if(deployDatawarehouse.Execute(ct))
                    {
                        ct.ThrowIfCancellationRequested();
                        Logger.LogProgress(75);
                        // An instance in Dwh target mode stops after the warehouse. The analysis
                        // result is not checked, so BI4Version is recorded whenever the warehouse
                        // step succeeded.
                        if(Instance.InstanceTargetMode != InstanceTargetMode.Dwh)
                        {
                            ExecutionDeploy = deployAnalysis;
                            deployAnalysis.Execute(ct);
                        }
                        this.Instance.BI4Version = App.RenveRexVersion;
                    }
                }
            }
        }

        //Deploys only the DWH Stage
        public void DeployStage(object param)
        {
            BI4CancellationToken ct;
            if(param == null)
            {
                ct = new BI4CancellationToken();
            }
            else
            {
                ct = (BI4CancellationToken)param;
            }

            // Only the plan matching the SSIS edit flag is checked, and only for null; a plan with
            // null Steps throws in ForEach.
            if(this.Instance.IsSSISEditPFEnabled)
            {
                if(this.Instance.SelectedProcessExecutionSSISPlan == null)
                {
                    Logger.LogError("ERROR_256");
                    return;
                }
                else
                {
                    this.Instance.SelectedProcessExecutionSSISPlan.Steps.ForEach(l => l.IsExecuted = false);
                }
            }
            else
            {
                if(!this.Instance.IsSSISEditPFEnabled && this.Instance.SelectedProcessExecutionPlan == null)
                {
                    Logger.LogError("ERROR_256");
                    return;
                }
                else
                {
                    this.Instance.SelectedProcessExecutionPlan.Steps.ForEach(l => l.IsExecuted = false);
                }
            }

            // Replaces the injected worker, so later calls such as DeployCRM, DeployDataSource and
            // SetAutoProcess go to this new instance.
            deployStage = new DeployStageWorker(Connector, FrameworkModule, App, Logger, moduleRepository, AutoProcess, BI4ResLoader);

            // Resets the drop that DeployAll sets for Azure targets, so a stage-only deploy keeps
            // the existing database.
            deployStage.ForceDatabaseDrop = false;

            ImportCustomisedTablesColumns();

            ExecutionDeploy = deployStage;
            WizardDataSources.LoadInfo.SetLoadedFalse();
            deployStage.Execute(ct);

            // Here the check runs after the stage has executed, so a LicenseException from it is
            // raised with the stage already deployed.
            PreDeploymentAuthorisationCheck();
        }

        public void DeployCRMDataSource(CRMDataSource crmDataSource)
        {
            deployStage.DeployCRMDataSource(crmDataSource);
        }
        
        /// <summary>
        /// The parameter is ignored, and no token or progress is used.
        /// </summary>
        public void DeployCRM(object param)
        {
            deployStage.DeployCRMDataSources();
        }

        public void DeployCRMTable(CRMTables table)
        {
            deployStage.DeployCRMTable(table);
        }

        public void DeployFramework()
        {
            // The logger is handed over so the worker reports through this service's logger.
            deployStage.CreateAndInitFramework(Logger);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sends this machine's network info before deploying. A send failure blocks the deployment
        /// with a LicenseException for partner and Azure cloud-admin licenses; for any other
        /// license only a warning is logged.
        /// </summary>
        private void PreDeploymentAuthorisationCheck()
        {
            // Auto-process runs skip the check, so no network call is made.
            if(AutoProcess) return;

            // Send networkinfo to server
            try
            {
                Logger.LogInfo("INFO_116", true);
                string resp = SendNetworkInfoToBI4Server();
                // A reply other than "OK" logs nothing and raises nothing; only an exception
                // reaches the license rules below.
                if(resp != null && resp == "OK")
                {
                    Logger.LogInfo("INFO_117", true);
                }
            }
            catch(Exception)
            {
                if(licenseProvider.License.UserType == UserType.Partner)
                {
                    throw new LicenseException("ERROR_250");
                }
                else if(licenseProvider.License.UserType == UserType.BI4CloudAdmin && licenseProvider.License.IsAzure)
                {
                    throw new LicenseException("ERROR_250");
                }
                else
                {
                    Logger.LogWarning("WARNING_55");
                }
            }


        }

        public INetworkService NetworkService { get; set; }

        #endregion


        //deploydatawarehouse
        public void DeployDataWarehouse(object param)
        {
            BI4CancellationToken ct;
            if(param == null)
            {
                ct = new BI4CancellationToken();
            }
            else
            {
                ct = (BI4CancellationToken)param;
            }
            // The plan of the instance's kind is reset (the SSIS plan when SSIS editing is on), as
            // DeployAll and DeployStage reset it; it is not null-checked.
            foreach(ProcessExecutionStep step in (Instance.IsSSISEditPFEnabled ? Instance.SelectedProcessExecutionSSISPlan : Instance.SelectedProcessExecutionPlan).Steps)
            {
                step.IsExecuted = false;
            }
            // The last argument true is the value that DeployAll does not pass.
            deployDatawarehouse = new DeployDatawarehouse(Connector, App, Logger, moduleRepository, true);
            ExecutionDeploy = deployDatawarehouse;
            // Only framework-table load state is cleared, unlike the full SetLoadedFalse of
            // DeployAll and DeployStage.
            WizardDataSources.LoadInfo.SetFrameworkTablesLoadedFalse();
            deployDatawarehouse.Execute(ct);
        }
        //deployanalysisdatabase
        public void DeployAnalysisDatabase(object param)
        {
            BI4CancellationToken ct;
            if(param == null)
            {
                ct = new BI4CancellationToken();
            }
            else
            {
                ct = (BI4CancellationToken)param;
            }
            // Replaces the stored analysis worker, which SetAutoProcess and later DeployAll runs
            // then use.
            deployAnalysis = new DeployAnalysisWorker(Connector, App, Logger, moduleRepository, AutoProcess);
            ExecutionDeploy = deployAnalysis;
            WizardDataSources.LoadInfo.SetAnalysisDbLoadedFalse();
            deployAnalysis.Execute(ct);
        }

        /// <summary>
        /// Sets the flag for the duration of the full deployment, then clears it when DeployAll
        /// returns normally.
        /// </summary>
        public void DeployEditedDimension(object param)
        {
            isCustomDeployment = true;
            DeployAll(param);
            isCustomDeployment = false;
        }

        private string SendNetworkInfoToBI4Server()
        {
            // An offline license never contacts the server and reports "OK", so the check passes
            // without a network call.
            if(!licenseProvider.License.IsOffline)
            {
                string resp =
                    new LicenseHelper().SendNetworkInfoToServer(
                        new NetworkService(Logger, App).GetBI4NetworkInformation("Deploy"));
                return resp;
            }
            else
                return "OK";
        }

        /// <summary>
        /// Asks the license server for this instance's network info by its license key.
        /// </summary>
        private BI4NetworkInformation GetNetworkInfoFromBI4Server()
        {
            LicenseHelper helper = new LicenseHelper();
            return helper.GetNetworkInfoFromServer(Instance.LicenseKey);
        }

        /// <summary>
        /// Collects the TAC files under the instance folder, keeps only their TAC entries and
        /// passes them to the customization service with a null second argument.
        /// </summary>
        private void ImportCustomisedTablesColumns()
        {
            FileHelper fileSvc = new FileHelper(Logger, "");
            var autoFilesList = fileSvc.AutoImportTacFiles(Instance.InstancePath, InstanceFolderType.TAC);
            var toProcesList = autoFilesList.FileAndTACListToTACListOnly();
            customizationService.ImportTablesColumns(toProcesList, null);
        }

        public Utility.ActionResultReporting.IActionResult DeployDataSource(AXDataSource ds)
        {
            // The result starts as success and each step can only lower it.
            var a = new Utility.ActionResultReporting.ActionResult(true)
            {
                Target = "Deploy DataSource"
            };

            try
            {
                // The &= operator on bool does not short-circuit, so InitDataSourceData runs even
                // when DeployDataSource returned false; for example true & false leaves Success
                // false, and a later true does not restore it.
                a.Success &= deployStage.DeployDataSource(ds);
                a.Success &= deployStage.InitDataSourceData(ds);
            }
            catch(Exception ex)
            {
                // An exception is stored on the result instead of rethrown; storing it sets
                // Success to false.
                a.Exception = ex;
            }
            return a;
        }

        public bool DeployDataSource(DatabaseDataSource ds)
        {
            return deployStage.DeployDataSource(ds);
        }

        public Utility.ActionResultReporting.IActionResult DeployCompany(RenveRex.Model.Company company)
        {
            var a = new Utility.ActionResultReporting.ActionResult(true)
            {
                Target = "Deploy Company"
            };

            try
            {
                // An unselected company is refused before any lookup or database call, with a
                // short failure message.
                if(!company.IsSelected)
                {
                    a.Success = false;
                    a.SetShortMessage("F", "Deployment of an unselected company is not allowed");
                    return a;
                }

                // The company links to its data source by ID; with no match, the method returns a
                // failed result instead of throwing.
                var axDs = this.Instance.DataSources.FirstOrDefault(x => x.ID == company.DataSourceID);
                if(axDs == null)
                {
                    a.Success = false;
                    a.SetShortMessage("F", "Couldn't find the data source with the ID specified in the Company object!");
                    return a;
                }
                // The data source's database ID identifies the target for company initialisation.
                // Any exception from this cast or from InitDBCompany is stored on the result by
                // the catch below.
                var instanceid = (int)axDs.IdOnDatabase;
                a.Success &= deployStage.InitDBCompany(instanceid, new List<RenveRex.Model.Company>() { company });

            }
            catch(Exception ex)
            {
                a.Exception = ex;
            }
            return a;
        }

        /// <summary>
        /// Adds nothing to the base class handling once MEF has satisfied the imports.
        /// </summary>
        public override void OnImportsSatisfied()
        {
            base.OnImportsSatisfied();
        }
    }
}
