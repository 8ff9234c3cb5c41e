/*
 * Runs a warehouse instance's processing in three stages: staging, data warehouse and analysis.
 * ProcessAll runs them together, separate methods run one stage at a time, and others run single
 * steps, chosen dimensions or cubes, and custom warehouse plans. The stage methods build fresh
 * workers (ProcessStage, ProcessDwh, ProcessAnalysis) around a DeployProcessSystem, then call
 * NewBatch, run the worker with a BI4CancellationToken, and finish with EndBatch and Process. The
 * running worker is kept in ExecutionProcess so CancelCurrentCommand can stop its database work,
 * and ExecutionStage raises ExecutionStageStartedEvent when a stage starts. The Continue flag
 * keeps earlier step results so a run can resume. App.Instance.IsSSISEditPFEnabled chooses between
 * standard and SSIS plans, and in SSIS mode the selected plan's flags decide which stages run.
 */
using RenveRex.Common;
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Data.Wizard;
using RenveRex.Licensing;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Service.Process;
using RenveRex.Tasking;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Resource;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using RolesAndPermissionsAutomation = RenveRex.Model.RolesAndPermissionsAutomation;


namespace RenveRex.Service
{
    /// <summary>
    /// Exported to MEF under the IProcessService contract; MEF builds it through the importing
    /// constructor below, and the customization service and AutoProcess are then filled in as
    /// property imports.
    /// </summary>
    [Export(typeof(IProcessService))]
    public class ProcessService : ServiceBase, IProcessService
    {

     
        #region MEF Imports

        /// <summary>
        /// Stage workers are replaced on each run. The exception is processStage: ProcessAll reuses
        /// it when Continue is set.
        /// </summary>
        private ProcessStage processStage;
        private ProcessAnalysis processAnalysis;
        private DeployProcessSystem systemService;
        private ProcessSingleStep processSingleStep;

        private AXServerConnector.Model.IAXConnectorFactory axConnectorFactory;
        private ILicenseProvider licenseProvider;
        private IModuleRepository moduleRepository;
        IWizardDataSources WizardDataSources { get; set; }
        /// <summary>
        /// Passed to ProcessDwh only by ProcessAll and ProcessDatawarehouse; the custom-plan path
        /// does not assign it.
        /// </summary>
        [Import(typeof(ICustomizationService))]
        private ICustomizationService customizationService { get; set; }

      
        
        /// <summary>
        /// Passed to every NewBatch call; SetAutoProcess can override the imported value later.
        /// </summary>
        [Import("AutoProcess")]
        public bool AutoProcess { get; set; }

        public ProcessDwh ProcessDwh { get; set; }
        ResourceLoader ResourceLoader { get; set; }
        IConnector Connector { get; set; }
        /// <summary>
        /// The worker now running, set just before each stage starts; it stays null until the first
        /// run, which CancelCurrentCommand checks for.
        /// </summary>
        public IExecutionProcess ExecutionProcess { get; set; }


        /// <summary>
        /// When true, ProcessAll skips the staging phase, and ProcessAll, ProcessDatawarehouse and
        /// ProcessDwhCustomExecutionPlan keep the existing IsExecuted flags.
        /// </summary>
        private bool _continue = false;

        #endregion


        #region Constructors
        /// <summary>
        /// Only stores the dependencies; every worker is built later, per call, from these same
        /// objects.
        /// </summary>
        [ImportingConstructor]
        public ProcessService(IConnector Connector, ILicenseProvider LicenseProvider, ILoggerService Logger
            , [Import(typeof(IModuleRepository))] IModuleRepository moduleRepository, IGlobal App, AXServerConnector.Model.IAXConnectorFactory axConnectorFactory, IWizardDataSources wizardDataSources)
            : base(Logger, App)
        {
            this.Connector = Connector;
            this.licenseProvider = LicenseProvider;
            this.moduleRepository = moduleRepository;
            this.axConnectorFactory = axConnectorFactory;
            this.WizardDataSources = wizardDataSources;
        }

        
        #endregion

        #region IProcessService implementation

        /// <summary>
        /// Overwrites the processStage field, so a later ProcessAll with Continue set reuses this
        /// same staging worker.
        /// </summary>
        public List<MergedTable> GetSelectedTables()
        {
            processStage = new ProcessStage(Connector, App, Logger, moduleRepository, licenseProvider, axConnectorFactory);
            return processStage.GetSelectedTables();
        }

      

        public void SetAutoProcess(bool IsAutoProcess)
        {
            this.AutoProcess = IsAutoProcess;
        }

        /// <summary>
        /// Does nothing when no stage has started yet.
        /// </summary>
        public void CancelCurrentCommand()
        {
            if (this.ExecutionProcess != null)
                this.ExecutionProcess.CancelDatabaseExecution();
        }
        
        /// <summary>
        /// Selects a process flow by name, comparing PlanId and name after ToUpperTrim on both, so
        /// " daily " matches "DAILY". Returns false when there is no instance, when no plan of the
        /// active kind is selected yet, or when the name is unknown; unknown names are logged.
        /// </summary>
        public bool SetProcessflow(string name)
        {
            if (Instance.IsNull())
                return false;

            // The current selection must exist before switching, because the standard branch below
            // reads the old plan's PlanId.
            if (App.Instance.IsSSISEditPFEnabled)
            {
                if (App.Instance.SelectedProcessExecutionSSISPlan.IsNull())
                    return false;
            }
            else
            {
                if (Instance.SelectedProcessExecutionPlan.IsNull())
                    return false;
            }

			ProcessExecutionPlan selectedProcess = null;

            if (App.Instance.IsSSISEditPFEnabled)
            {
                // In SSIS mode the selection is a direct property assignment.
                selectedProcess = Instance.ProcessExecutionSSISPlans.FirstOrDefault(pfn => pfn.PlanId.ToUpperTrim().Equals(name.ToUpperTrim()));

                if (selectedProcess.IsNull())
                {
                    Logger.LogError("ERROR_1111", name, "");

                    return false;
                }

                Instance.SelectedProcessExecutionSSISPlan = selectedProcess;
            }
            else
            {
                // In standard mode the found plan is not assigned here; the selection is expressed
                // through the IsSelected flags moved below.
                selectedProcess = Instance.ProcessExecutionPlans.FirstOrDefault(pfn => pfn.PlanId.ToUpperTrim().Equals(name.ToUpperTrim()));

                if (selectedProcess.IsNull())
                {
                    Logger.LogError("ERROR_1110", name, "");

                    return false;
                }
            }


            // The standard plans have their IsSelected flags moved here; the SSIS plan found above
            // is already the selected one.
            if (!App.Instance.IsSSISEditPFEnabled && !App.Instance.IsSSISEditPFEnabled)
            {
                // Si no es SSIS ES PROCESAMIENTO ESTANDARD

                var oldPlanID = Instance.SelectedProcessExecutionPlan.PlanId;

                // The same plan is already selected: success, with no flags touched.
                if (oldPlanID.ToUpperTrim().Equals(name.ToUpperTrim()))
                    return true;

                var oldSelectedProcess = Instance.ProcessExecutionPlans.FirstOrDefault(pfn => pfn.PlanId.ToUpperTrim().Equals(oldPlanID.ToUpperTrim()));

                // If the old id no longer matches any plan, the method fails before changing any
                // flag, so at most one plan ends up selected.
                if (oldSelectedProcess.IsNull())
                    return false;


                oldSelectedProcess.IsSelected = false;
                selectedProcess.IsSelected = true;
            }


            return true;
        }


        /// <summary>
        /// Runs staging, warehouse and analysis in order in one batch, then marks the plan's steps
        /// executed. A failed staging or warehouse stage logs a warning and returns early, so
        /// EndBatch, Process and the step marking are skipped. Cancellation is checked between
        /// stages.
        /// </summary>
        public void ProcessAll(object param)
        {
            ExecutionStage = ProcessExecutionStage.NotStarted;


			BI4CancellationToken token;

			// A null param, or any object whose exact type is not BI4CancellationToken (a derived
			// token type included), gets a fresh token that no caller holds.
			if (param == null)
				token = new BI4CancellationToken();
			else if (param != null && param.GetType() != typeof(BI4CancellationToken))
			{
				token = new BI4CancellationToken();
			}
			else
				token = (BI4CancellationToken)param;

			// One system object for the whole run; all three workers are pointed at it below, so
			// their work lands in the same batch ended at EndBatch.
			this.systemService = new DeployProcessSystem(Connector, App, Logger, moduleRepository);
            this.processAnalysis = new ProcessAnalysis(Connector, App, Logger, moduleRepository, WizardDataSources);

            // When continuing, the staging worker from an earlier call, such as GetSelectedTables
            // or a previous run, is kept.
            if (!_continue)
                this.processStage = new ProcessStage(Connector, App, Logger, moduleRepository, licenseProvider, axConnectorFactory);

            this.processSingleStep = new ProcessSingleStep(Connector, App, Logger, moduleRepository);
            this.ProcessDwh = new ProcessDwh(processSingleStep, Connector, App, Logger, moduleRepository, licenseProvider);

            // Covers Continue being set before any staging worker was ever created.
            if (processStage == null)
            {
                this.processStage = new ProcessStage(Connector, App, Logger, moduleRepository, licenseProvider, axConnectorFactory);
            }

            processStage.System = systemService;
            ProcessDwh.System = systemService;
            ProcessDwh.CustomizationService = customizationService;
            processAnalysis.System = systemService;


            // Staging and the step reset happen only on a fresh run, not when resuming.
            if (_continue == false)
            {
                // Staging runs in standard mode, or in SSIS mode when a plan is selected and that
                // plan has staging selected.
                if ((App.Instance.IsSSISEditPFEnabled && App.Instance.SelectedProcessExecutionSSISPlan != null && App.Instance.SelectedProcessExecutionSSISPlan.IsProcessStageSelected)
                   || !App.Instance.IsSSISEditPFEnabled)
                {
                    systemService.NewBatch(ProcessExecutionStage.NotStarted, AutoProcess);

                    // Clears IsExecuted on every step of the active plan, so this run starts from
                    // scratch.
                    if (App.Instance.IsSSISEditPFEnabled && App.Instance.SelectedProcessExecutionSSISPlan != null)
                    {
                        App.Instance.SelectedProcessExecutionSSISPlan.Steps.ForEach(l => l.IsExecuted = false);
                    }
                    else if (App.Instance.SelectedProcessExecutionPlan != null)
                    {
                        App.Instance.SelectedProcessExecutionPlan.Steps.ForEach(l => l.IsExecuted = false);
                    }

                    // ExecutionProcess is set before ExecutionStage, so handlers of the stage
                    // event and CancelCurrentCommand already see the staging worker.
                    ExecutionProcess = processStage;

                    ExecutionStage = ProcessExecutionStage.Staging;

                    // A false result logs WARNING_36 and abandons the run, so the warehouse and
                    // analysis stages never start.
                    if (!processStage.Execute(token))
                    {
                        Logger.LogWarning("WARNING_36");
                        return;
                    }
                }

                // SSIS plan with the warehouse stage but without staging: only included steps are
                // reset, so excluded steps keep their earlier state.
                if (App.Instance.IsSSISEditPFEnabled && App.Instance.SelectedProcessExecutionSSISPlan != null && !App.Instance.SelectedProcessExecutionSSISPlan.IsProcessStageSelected
                    && App.Instance.SelectedProcessExecutionSSISPlan.IsProcessDWHSelected)
                {
                        App.Instance.SelectedProcessExecutionSSISPlan.Steps.Where(l => l.IsIncluded).ToList().ForEach(l => l.IsExecuted = false);
                }

                
            }

            


            // Lets a cancel requested during staging stop the run before the warehouse stage
            // begins.
            token.ThrowIfCancellationRequestedOrPause();


            // && binds tighter than ||, so this reads: (SSIS mode, plan selected, warehouse
            // selected) or standard mode.
            if (App.Instance.IsSSISEditPFEnabled && App.Instance.SelectedProcessExecutionSSISPlan != null && App.Instance.SelectedProcessExecutionSSISPlan.IsProcessDWHSelected || !App.Instance.IsSSISEditPFEnabled)
            {
                ExecutionProcess = ProcessDwh;
                ExecutionStage = ProcessExecutionStage.Datawarehouse;

                // A false result logs WARNING_37 and returns before analysis and before the batch
                // is ended.
                if (!ProcessDwh.Execute(token))
                {
                    Logger.LogWarning("WARNING_37");
                    return;
                }
            }

            token.ThrowIfCancellationRequestedOrPause();

            // Analysis is skipped entirely when the instance targets only the warehouse. Otherwise
            // the stage event fires even when an SSIS plan leaves analysis unselected.
            if (Instance.InstanceTargetMode != InstanceTargetMode.Dwh)
            {
                ExecutionProcess = processAnalysis;
                ExecutionStage = ProcessExecutionStage.Analysis;

                if ((App.Instance.IsSSISEditPFEnabled && App.Instance.SelectedProcessExecutionSSISPlan != null && App.Instance.SelectedProcessExecutionSSISPlan.IsProcessAnalysisSelected) || !App.Instance.IsSSISEditPFEnabled)
                {
                    // Unlike the earlier stages, a false result here does not stop the run;
                    // EndBatch and Process still follow.
                    if (!processAnalysis.Execute(token))
                    {

                    }
                   
                } 

                
            }

            // EndBatch closes the batch opened before staging; Process then runs it with a new
            // single-step worker.
            systemService.EndBatch();
            systemService.Process(token, new ProcessSingleStep(Connector, App, Logger, moduleRepository));

            // Standard mode marks all steps of the selected plan executed; SSIS mode does so only
            // when its plan includes the warehouse stage.
            if (App.Instance.SelectedProcessExecutionPlan != null && !App.Instance.IsSSISEditPFEnabled)
            {
                foreach (var step in Instance.SelectedProcessExecutionPlan.Steps)
                {
                    step.IsExecuted = true;
                }
            } else 
            {
                if (App.Instance.SelectedProcessExecutionSSISPlan != null && App.Instance.SelectedProcessExecutionSSISPlan.IsProcessDWHSelected)
                {
                    foreach (var step in Instance.SelectedProcessExecutionSSISPlan.Steps)
                    {
                        step.IsExecuted = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Runs staging alone, in its own batch, after a licence check. An online licence is first
        /// renewed if near expiry, and a failed renewal ends the call silently. An expired licence
        /// logs ERROR_1201 with the expiry date as dd/MM/yyyy, and nothing runs.
        /// </summary>
        public void ProcessStage(object param)
        {
            // Writes the backing field rather than ExecutionStage, so ExecutionStageStartedEvent
            // is not raised for this stage.
            executionStage = ProcessExecutionStage.Staging;
            BI4CancellationToken token;

            if (param == null)
                token = new BI4CancellationToken();
            else if (param != null && param.GetType() != typeof(BI4CancellationToken))
            {
                token = new BI4CancellationToken();
            }
            else
                token = (BI4CancellationToken)param;

            LicenseHelper licenseHelper = new LicenseHelper();

            if (!licenseProvider.License.IsOffline)
            {
                if (!updateLicense())
                    return;
            }

            // The licence file is read after the possible download, so a renewed licence is the
            // one checked.
            LicenseXml license = licenseHelper.ReadLicense(App.Instance.LicensePath);

            if (licenseHelper.ChkLicenseExpDate(license, App.Instance.ActualDate))
            {
                DeployProcessSystem processSystem = new DeployProcessSystem(Connector, App, Logger, moduleRepository);
                this.processStage = new ProcessStage(Connector, App, Logger, moduleRepository, licenseProvider, axConnectorFactory);
                this.ExecutionProcess = processStage;
                processStage.System = processSystem;
                // NewBatch, Execute, EndBatch, Process must run in this order. Execute's result is
                // not checked, so the batch is ended and processed either way.
                processSystem.NewBatch(ProcessExecutionStage.Staging, AutoProcess);
                processStage.Execute(token);
                processSystem.EndBatch();
                processSystem.Process(token, new ProcessSingleStep(Connector, App, Logger, moduleRepository));
            }
            else
            {
                Logger.LogFullError("ERROR_1201", DateTime.Parse(license.ExpirationDate).ToString("dd/MM/yyyy"), (string)null, new string[] { "ProcessService.ProcessStage" });
            }
        }

        /// <summary>
        /// Downloads a new licence when fewer than 7 whole days remain. Example: expiry on the 10th
        /// with ActualDate on the 5th gives 5 days, so it downloads; expiry on the 20th gives 15,
        /// so it returns true without downloading. TimeSpan.Days truncates, so 6 days 23 hours
        /// counts as 6, and an already expired licence gives a negative value and also downloads.
        /// An unparsable ExpirationDate makes DateTime.Parse throw.
        /// </summary>
        private bool updateLicense()
        {
            LicenseHelper licenseHelper = new LicenseHelper();
            LicenseXml license = licenseHelper.ReadLicense(App.Instance.LicensePath);

            if ((DateTime.Parse(license.ExpirationDate) - App.Instance.ActualDate).Days < 7)
            {
                ILicenseService licenseService = new LicenseService(licenseProvider, Logger, moduleRepository, App);
                return licenseService.DownloadLicense(true);
            }
            else
                return true;
        }
                       
        /// <summary>
        /// Runs the warehouse stage alone in its own batch. A non-null param must be a
        /// BI4CancellationToken; the direct cast throws InvalidCastException otherwise.
        /// </summary>
        public void ProcessDatawarehouse(object param)
        {
            ExecutionStage = ProcessExecutionStage.Datawarehouse;
            BI4CancellationToken token;

            if (param == null)
                token = new BI4CancellationToken();
            else
                token = (BI4CancellationToken)param;

            // Unless resuming, resets only the included steps of the plan for the active mode, so
            // excluded steps keep their state.
            if (!_continue)
            {
                if (App.Instance.IsSSISEditPFEnabled)
                {
                    App.Instance.SelectedProcessExecutionSSISPlan.Steps.Where(l => l.IsIncluded).ToList().ForEach(l => l.IsExecuted = false);
                }
                else
                {
                    App.Instance.SelectedProcessExecutionPlan.Steps.Where(l => l.IsIncluded).ToList().ForEach(l => l.IsExecuted = false);
                }
            }

            
            // For ProcessType 0, the warehouse database first runs the
            // UpdateDWTableSourceTableMaxTimeStamp script, on its own connection, before any
            // warehouse step.
            if (this.Instance.ProcessType == 0)
            {
                var sql = DatabaseSqlScripts.UpdateDWTableSourceTableMaxTimeStamp(this.Instance.WarehouseDataSource.DatabaseName);

                using (SqlConnection conn = new SqlConnection(this.Instance.WarehouseDataSource.GetConnectionString(true, false)))
                {
                    using (SqlCommand comm = new SqlCommand(sql, conn))
                    {
                        conn.Open();
                        comm.ExecuteNonQuery();
                        conn.Close();
                    }
                }
            }


            DeployProcessSystem ProcessSystem = new DeployProcessSystem(Connector, App, Logger, moduleRepository);
            // This single-step worker serves both ProcessDwh and the final Process call, so both
            // share the same step runner.
            this.processSingleStep = new ProcessSingleStep(Connector, App, Logger, moduleRepository);
            this.ProcessDwh = new ProcessDwh(processSingleStep, Connector, App, Logger, moduleRepository, licenseProvider);
            this.ExecutionProcess = ProcessDwh;
            ProcessDwh.System = ProcessSystem;
            ProcessDwh.CustomizationService = customizationService;
            ProcessSystem.NewBatch(ProcessExecutionStage.Datawarehouse, AutoProcess);
            ProcessDwh.Execute(token);
            ProcessSystem.EndBatch();
            ProcessSystem.Process(token, processSingleStep);
        }

        /// <summary>
        /// Runs the analysis stage alone in its own batch. There is no licence check here, and a
        /// non-null param must be a BI4CancellationToken.
        /// </summary>
        public void ProcessAnalysisDatabase(object param)
        {
            ExecutionStage = ProcessExecutionStage.Analysis;
            BI4CancellationToken token;

            if (param == null)
                token = new BI4CancellationToken();
            else
                token = (BI4CancellationToken)param;

            DeployProcessSystem ProcessSystem = new DeployProcessSystem(Connector, App, Logger, moduleRepository);
            this.processAnalysis = new ProcessAnalysis(Connector, App, Logger, moduleRepository, WizardDataSources);
            this.ExecutionProcess = processAnalysis;
            processAnalysis.System = ProcessSystem;
            ProcessSystem.NewBatch(ProcessExecutionStage.Analysis, AutoProcess);
            processAnalysis.Execute(token);
            ProcessSystem.EndBatch();
            ProcessSystem.Process(token, new ProcessSingleStep(Connector, App, Logger, moduleRepository));
        }

        /// <summary>
        /// Runs one step on its own, outside any batch, with a token no caller can cancel. The step
        /// is unmarked before running and again on failure. BI4Exception is rethrown; any other
        /// exception becomes BI4Exception ERROR_1116, which carries the original message and the
        /// step's script name.
        /// </summary>
        public bool ProcessSingleStep(ProcessExecutionStep step)
        {
            try
            {
                // Cleared first, so a step that fails midway is not left marked as executed from
                // an earlier run.
                step.IsExecuted = false;
                ProcessSingleStep processSingleStep = new ProcessSingleStep(step, Connector, App, Logger, moduleRepository);
                return processSingleStep.Execute(new BI4CancellationToken());
            }
            catch (BI4Exception e)
            {
                step.IsExecuted = false;
                throw e;
            }
            catch (Exception e)
            {
                step.IsExecuted = false;
                throw new BI4Exception("ERROR_1116",
                    e.Message4BI(),
                   new Exception(String.Format("Some errors accured whice executing step {0}", step.SqlText.ScriptName)),
                   "ProcessService.ProcessSingleStep");
            }

        }


        #endregion

        /// <summary>
        /// Only defers to the base hook.
        /// </summary>
        public override void OnImportsSatisfied()
        {
            base.OnImportsSatisfied();
        }

        /// <summary>
        /// Set by the caller before rerunning ProcessAll, ProcessDatawarehouse or a custom plan to
        /// resume rather than restart.
        /// </summary>
        public bool Continue
        {
            get { return this._continue; }
            set
            {
                this._continue = value;
            }
        }

        /// <summary>
        /// Backing field; ProcessStage writes it directly and so bypasses the event.
        /// </summary>
        private ProcessExecutionStage executionStage = ProcessExecutionStage.NotStarted;

        public ProcessExecutionStage ExecutionStage
        {
            get
            {
                return executionStage;
            }
            set
            {
                executionStage = value;
                // Every assignment other than NotStarted raises the event, including one that
                // repeats the current stage.
                if (executionStage != ProcessExecutionStage.NotStarted)
                {
                    if (ExecutionStageStartedEvent != null)
                        ExecutionStageStartedEvent(value);
                }
            }
        }

        public event ExecutionStageStartedEventArgs ExecutionStageStartedEvent;


        /// <summary>
        /// Changes the current incremental state of a DW
        /// </summary>
        /// <param name="isIncremental"></param>
        public void ChangeProcessTypeOnDatabase(bool isIncremental)
        {
            // Writes "1" or "0" through the UpdateIncrementalProperty script on the warehouse; the
            // using block disposes the connector after the script runs.
            var connection = this.Connector.GetDataWarehouseConnector(this.Instance.WarehouseDataSource);

            using (connection)
            {
                connection.OpenConnection(true, false);
                connection.ExecuteSqlScript(DatabaseSqlScripts.UpdateIncrementalProperty((isIncremental?"1":"0")), false);
            }
        }

        /// <summary>
        /// Rebuilds the tabular model's bi4app roles from the reporting security the warehouse
        /// holds (stage.BI4REPORTINGSECURITY: one row per member, permission and detail) and the
        /// data source's user groups. False when the warehouse holds no reporting security.
        /// </summary>
        public bool RebuildTabularRolesAndPermissions()
        {
            // Both record sets are read on one warehouse connection, which is closed before the
            // tabular database is touched.
            List<string[]> records, groupMembers;
            using (var connection = this.Connector.GetDataWarehouseConnector(this.Instance.WarehouseDataSource))
            {
                connection.OpenConnection(true, false);
                records = connection.GetBI4RolesAndPermissionsAutomationRecords();
                // Missing group-member data becomes an empty list, so user-group roles are built
                // with no members rather than failing.
                groupMembers = connection.GetBI4RolesAndPermissionsUserGroupMembers() ?? new List<string[]>();
            }
            // Only null means no reporting security. An empty list goes on and rebuilds the model
            // with no roles.
            if (records == null)
                return false;

            // Columns: MemberType, MemberName, PermissionBase, Permissionfilter, PermissionDetails,
            // StartDate, EndDate, Deny, Authentication (the member's Windows login, as the user
            // refresh writes it; group members: UserGroupCode, Username, Authentication).
            var appRoles = new List<RolesAndPermissionsAutomation.BI4AppRoleBase>();
            // One role per (MemberType, MemberName) pair, one permission per (PermissionBase,
            // Permissionfilter) pair within it, and one detail per row. Example: three rows for
            // member G with base X, two with filter A and one with filter B, give one role holding
            // two permissions with 2 and 1 details.
            foreach (var member in records.GroupBy(r => new { Type = r[0], Name = r[1] }))
            {
                RolesAndPermissionsAutomation.BI4AppRoleMemberType memberType;
                // When the type text does not parse, TryParse leaves memberType at the enum's
                // default value, and the comparison below decides the role kind from that.
                Enum.TryParse(member.Key.Type, true, out memberType);
                RolesAndPermissionsAutomation.BI4AppRoleBase role;
                // Group members are the rows whose UserGroupCode equals the role name, taking each
                // one's Authentication column. A user role takes the Authentication column of its
                // first row.
                if (memberType == RolesAndPermissionsAutomation.BI4AppRoleMemberType.UserGroup)
                    role = new RolesAndPermissionsAutomation.BI4AppUserGroupRole { MembersNames = groupMembers.Where(g => g[0] == member.Key.Name).Select(g => g[2]).ToList() };
                else
                    role = new RolesAndPermissionsAutomation.BI4AppUserRole { MemberName = member.First()[8] };
                role.Name = member.Key.Name;
                role.AuthType = RolesAndPermissionsAutomation.AuthenticationType.Windows;

                foreach (var permission in member.GroupBy(r => new { Base = r[2], Filter = r[3] }))
                {
                    RolesAndPermissionsAutomation.BI4AppRoleTargetType targetType;
                    // Rows whose PermissionBase is not a known target type are dropped without
                    // logging.
                    if (!Enum.TryParse(permission.Key.Base, true, out targetType))
                        continue;
                    var appPermission = new RolesAndPermissionsAutomation.BI4AppPermission { TargetType = targetType, TargetObjectArea = permission.Key.Filter };
                    foreach (var r in permission)
                    {
                        DateTime date;
                        // Dates that do not parse become null. Deny is true only for "1" or "true"
                        // in any case; every other value means allow.
                        appPermission.PermissionDetails.Add(new RolesAndPermissionsAutomation.BI4AppPermissionDetails
                        {
                            DetailedInfo = r[4],
                            StartDate = DateTime.TryParse(r[5], out date) ? date : (DateTime?)null,
                            EndDate = DateTime.TryParse(r[6], out date) ? date : (DateTime?)null,
                            Deny = r[7] == "1" || r[7].Equals("True", StringComparison.OrdinalIgnoreCase)
                        });
                    }
                    role.Permissions.Add(appPermission);
                }
                appRoles.Add(role);
            }

            // If the tabular database cannot be connected, the result is false even though the
            // records were read. The connector must implement ITabularDatabaseConnector, or the
            // cast throws.
            using (var analysisConnector = this.Connector.GetAnalysisDatabaseConnector(this.Instance))
            {
                if (!analysisConnector.ConnectToDatabase(""))
                    return false;
                ((ITabularDatabaseConnector)analysisConnector).RebuildBI4RolesAndPermissions(appRoles);
            }
            return true;
        }

        /// <summary>
        /// Processes the given analysis database dimensions
        /// </summary>
        /// <param name="param">Cancellation token</param>
        /// <returns>True if all process applied successfully</returns>
        public bool ProcessDimensions(List<string> dimensions, object param)
        {
            // Runs without a batch and without a licence check. The result is true whenever
            // ExecuteProcessDimensions returns, since its outcome is not inspected.
            ExecutionStage = ProcessExecutionStage.Analysis;

            BI4CancellationToken token;
            if (param == null)
                token = new BI4CancellationToken();
            else
                token = (BI4CancellationToken)param;

            this.processAnalysis = new ProcessAnalysis(Connector, App, Logger, moduleRepository, WizardDataSources);
            this.ExecutionProcess = processAnalysis;

            processAnalysis.ExecuteProcessDimensions(dimensions, token, false);

            return true;
        }




        /// <summary>
        /// Processes the given analysis database cubes
        /// </summary>
        /// <param name="param">Cancellation token</param>
        /// <returns>True if all process applied successfully</returns>
        public bool ProcessCubes(List<string> cubes, object param)
        {
            ExecutionStage = ProcessExecutionStage.Analysis;

            BI4CancellationToken token;
            if (param == null)
                token = new BI4CancellationToken();
            else
                token = (BI4CancellationToken)param;


            LicenseHelper licenseHelper = new LicenseHelper();

            LicenseXml license = licenseHelper.ReadLicense(App.Instance.LicensePath);

            // Reads the licence file and throws ERROR_266 with the expiry date when it has
            // expired, before any cube is touched.
            if (!licenseHelper.ChkLicenseExpDate(license, App.Instance.ActualDate))
                throw new BI4Exception("ERROR_266", "ExpirationDate: " + DateTime.Parse(license.ExpirationDate).ToString("dd/MM/yyyy"), null, "ProcessService.ProcessAnalysisDatabase");


            this.processAnalysis = new ProcessAnalysis(Connector, App, Logger, moduleRepository, WizardDataSources);
            this.ExecutionProcess = processAnalysis;

            // As with dimensions, no batch is opened and true is returned whenever this call
            // returns.
            processAnalysis.ExecuteProcessCubes(cubes, token, false);

            return true;
        }

        /// <summary>
        /// Processes DWH for specific execution plan
        /// </summary>
        /// <param name="processPlan">Desired execution plan to execute</param>
        /// <param name="param">Cancellation token</param>
        /// <param name="processIncremental">True for incremental, false for full processing</param>
        /// <returns>True if all process applied successfully</returns>
        public bool ProcessDwhCustomExecutionPlan(ProcessExecutionPlan processPlan, object param, bool processIncremental = false)
        {
            ExecutionStage = ProcessExecutionStage.Datawarehouse;

            BI4CancellationToken token;
            if (param == null)
                token = new BI4CancellationToken();
            else
                token = (BI4CancellationToken)param;

            LicenseHelper licenseHelper = new LicenseHelper();

            // Checks the in-memory licence from licenseProvider rather than the licence file, and
            // throws ERROR_1201 when it has expired.
            if (!licenseHelper.ChkLicenseExpDate(licenseProvider.License, App.Instance.ActualDate))
                throw new BI4Exception("ERROR_1201", "ExpirationDate: " + DateTime.Parse(licenseProvider.License.ExpirationDate).ToString("dd/MM/yyyy"), null, "ProcessService.ProcessDwhCustomExecutionPlan");


            // Unless resuming, every step of the given plan is reset, not only the included ones.
            if (!_continue)
                processPlan.Steps.ForEach(l => l.IsExecuted = false);



            DeployProcessSystem processSystem = new DeployProcessSystem(Connector, App, Logger, moduleRepository);
            this.processSingleStep = new ProcessSingleStep(Connector, App, Logger, moduleRepository);
            this.ProcessDwh = new ProcessDwh(processSingleStep, Connector, App, Logger, moduleRepository, licenseProvider);
            // The token is handed both to ProcessDwh and to the call below. No batch is opened and
            // no customization service is assigned on this path.
            ProcessDwh.token = token;
            ProcessDwh.System = processSystem;
            this.ExecutionProcess = ProcessDwh;


            // The steps run directly through ExecuteCustomProcessSteps, and its result is returned
            // unchanged.
            if (!ProcessDwh.ExecuteCustomProcessSteps(processPlan.Steps, token, processIncremental))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
