/*
 * Runs the data warehouse stage of a process run. It gathers the steps of the selected plan, which
 * is either the normal plan or the SSIS edit plan: dimensions in priority order, then cubes, then
 * SSIS steps. Steps whose script name contains "ETL_" go to a Pbi datamart refresh through
 * CustomizationService. If the SSIS plan is selected, all steps are handed to SSISExecution.
 * Otherwise the warehouse connector, and the snapshot connector when needed, are opened and
 * ExecuteProcessSteps runs each included step by sequence number through ProcessSingleStep. The
 * shared token field lets that loop pause, resume and cancel.
 */
using RenveRex.Model;
using RenveRex.Data;
using RenveRex.Model.Interface.Services;
using RenveRex.Service.Base;
using RenveRex.Tasking;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using RenveRex.Data.Module;
using RenveRex.Model.AX;
using RenveRex.Model.Modules.ProcessFlow;
using RenveRex.Model.Interface;
using RenveRex.Utility.ActionResultReporting;
using RenveRex.Utility.Exceptions;
using RenveRex.RoboticTests;
using RenveRex.Model.General;
using RenveRex.Module.Classes.ProcessFlow;
using RenveRex.Model.Modules.Base;
using RenveRex.Utility.Extensions;
using RenveRex.Model.General.PBI;
using RenveRex.Model.General.SSIS;
using RenveRex.SSIS.Service;

namespace RenveRex.Service.Process
{
    /// <summary>
    /// DataWarehouseConnector, SnapshotConnector, Instance and Cubes are used but not declared in
    /// this class, so they come from ExecutionBase. Execute and ExecuteCustomProcessSteps both
    /// dispose those connectors when they finish.
    /// </summary>
    public class ProcessDwh : ExecutionBase, IExecutionProcess
    {
        #region Variables

        /// <summary>
        /// Runs each single step and is also told to cancel its database work in
        /// CancelDatabaseExecution.
        /// </summary>
        private ProcessSingleStep stepProcessing;
        private System.Diagnostics.Stopwatch timer;

        /// <summary>
        /// Filled only by AddDimensionSteps in normal mode, keyed by dimension. Dictionary.Add
        /// throws if a module is added a second time, so each module can be added only once per
        /// instance.
        /// </summary>
        private Dictionary<ModuleCore, List<ProcessExecutionStep>> ProcessDatawareHouseSteps = new Dictionary<ModuleCore, List<ProcessExecutionStep>>();
        /// <summary>
        /// Filled in SSIS edit mode by both AddDimensionSteps and AddCubeSteps, with each module's
        /// included, not yet executed steps; the same one-entry-per-module rule holds.
        /// </summary>
        private Dictionary<ModuleCore, List<ProcessExecutionStep>> ProcessDatawareHouseSSISSteps = new Dictionary<ModuleCore, List<ProcessExecutionStep>>();
        /// <summary>
        /// injection.
        /// </summary>
        private ILicenseProvider LicenseProvider;

        /// <summary>
        /// Null until a caller assigns it, yet ExecuteProcessSteps calls StartStatistics,
        /// StopStatistics and ForceStopExecuting on it for every step, so it must be set before any
        /// step runs.
        /// </summary>
        public DeployProcessSystem System = null;

        /// <summary>
        /// Must be assigned before Execute when ETL steps and a Pbi datamart data source are both
        /// present, since Execute then calls ProcessPbiDatamartSourceTable on it.
        /// </summary>
        public ICustomizationService CustomizationService = null;

        /// <summary>
        /// Set by Execute and ExecuteCustomProcessSteps before steps run; ExecuteProcessSteps reads
        /// it after every step and when a procedure is interrupted, so it must not be null there.
        /// </summary>
        internal BI4CancellationToken token;

        /// <summary>
        /// Holds inserted plus updated rows of the latest successful step only, not a running
        /// total; a failed step sets it back to 0.
        /// </summary>
        public int TotalUpdatedOrInsertedLast { get; private set; } = 0;
        #endregion

        #region Pre / Post Action Delegate

        /// <summary>
        /// Handed to stepProcessing.ProcesStep with every step.
        /// </summary>
        private Action pre = null;
        private Action post = null;

        #endregion

        #region Construcotr

        /// <summary>
        /// System and CustomizationService are public fields not set here, so callers assign them
        /// after construction.
        /// </summary>
        public ProcessDwh(ProcessSingleStep stepProcessing, IConnector Connector, IGlobal global, ILoggerService logger, IModuleRepository moduleRepository, ILicenseProvider LicenseProvider)
            : base(Connector, global, logger, moduleRepository)
        {
            this.stepProcessing = stepProcessing;
            this.LicenseProvider = LicenseProvider;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Stops work at three levels: the single-step processor and the current command on each
        /// connector.
        /// </summary>
        public void CancelDatabaseExecution()
        {
            stepProcessing.CancelDatabaseExecution();
            DataWarehouseConnector.CancelCurrentCommand();
            SnapshotConnector.CancelCurrentCommand();
        }
        #region GetAllProcessSteps

        /// <summary>
        /// Returns null when the plan needed for the requested mode is not selected. Otherwise it
        /// returns dimension steps, then cube steps, then SSIS steps, in that order. Execute sorts
        /// the list by SequenceNumber afterwards, and because OrderBy is stable, this order only
        /// decides ties between equal sequence numbers.
        /// </summary>
        private List<ProcessExecutionStep> GetAllProcessSteps(bool isSSIS)
        {
            List<ProcessExecutionStep> processExecutionSteps = null;

            if (@global.Instance.SelectedProcessExecutionPlan == null && !isSSIS && !@global.Instance.IsSSISEditPFEnabled) return processExecutionSteps;
            if (@global.Instance.SelectedProcessExecutionSSISPlan == null && isSSIS && @global.Instance.IsSSISEditPFEnabled) return processExecutionSteps;


            // Dimensions are taken in ascending Priority; cubes keep the repository's order.
            var dimensions = moduleRepository.GetStandardCubesAndDimensions().Where(l => l is DimensionModule).OrderBy(f => f.Priority);
            var cubes = moduleRepository.GetStandardCubesAndDimensions().Where(l => l is CubeModule);

            // Used only as a list to collect steps; nothing else of the plan is read.
            var tempPlan = new ProcessExecutionPlan();

            AddDimensionSteps(dimensions, tempPlan);
            AddCubeSteps(cubes, tempPlan);

            // The SSIS edit path adds steps in three passes. First come included, unexecuted SSIS
            // steps. Next come custom SSIS packages, with no include or executed filter. Last
            // comes any included, unexecuted non-SSIS step not yet listed, whatever its module.
            if (isSSIS && @global.Instance.IsSSISEditPFEnabled)
            {
                foreach (var sSISExecution in @global.Instance.SelectedProcessExecutionSSISPlan.Steps.Where(s => s.SqlType == SqlType.SSIS && s.IsIncluded && !s.IsExecuted))
                {
                    tempPlan.Steps.Add(sSISExecution);
                }

                foreach (var tempStep in @global.Instance.SelectedProcessExecutionSSISPlan.Steps.Where(s => s.IsSSISCustomPackage))
                {
                    // A step counts as already listed when both its script name and its module
                    // type match; the same pair, not object identity, is used in the third pass.
                    if (!tempPlan.Steps.Exists(l => l.SqlText.ScriptName == tempStep.SqlText.ScriptName && l.SqlText.ModuleType == tempStep.SqlText.ModuleType))
                        tempPlan.Steps.Add(tempStep);
                }

                foreach (var tempStep in @global.Instance.SelectedProcessExecutionSSISPlan.Steps.Where(s => s.SqlType != SqlType.SSIS && s.IsIncluded && !s.IsExecuted))
                {
                    if (!tempPlan.Steps.Exists(l => l.SqlText.ScriptName == tempStep.SqlText.ScriptName && l.SqlText.ModuleType == tempStep.SqlText.ModuleType))
                        tempPlan.Steps.Add(tempStep);
                }

            }
            else
            {
                // In normal mode every SSIS step is taken, whether or not it is included or
                // executed; Execute and ExecuteProcessSteps filter those flags later.
                foreach (var sSISExecution in @global.Instance.SelectedProcessExecutionPlan.Steps.Where(s => s.SqlType == SqlType.SSIS))
                {
                    tempPlan.Steps.Add(sSISExecution);
                }
            }
            processExecutionSteps = tempPlan.Steps.ToList();

            return processExecutionSteps;
        }



        /// <summary>
        /// Builds a numbered step list for the cube named "BI4Profiler". For each of its
        /// dimensions, snapshot scripts come first and warehouse scripts second. The cube's own
        /// snapshot and warehouse scripts follow. Example: two dimensions with one snapshot and two
        /// warehouse scripts each, and one of each for the cube, give numbers 1–3, 4–6, then 7 and
        /// 8. It returns null when no normal plan is selected, when there are no cubes, or when no
        /// cube has that name. SingleOrDefault throws if two cubes share the name.
        /// </summary>
        private List<ProcessExecutionStep> GetBI4ProfilerProcessSteps()
        {
            List<ProcessExecutionStep> processExecutionSteps = null;

            if (@global.Instance.SelectedProcessExecutionPlan == null) return processExecutionSteps;
            if (Cubes.Count() == 0) return processExecutionSteps;
            var currentCube = Cubes.SingleOrDefault(cd => (cd as CubeModule).Name == "BI4Profiler");
            // Pre-incremented at each use, so the first step gets 1 and numbers never repeat
            // within one call.
            int stepNr = 0;

            if (currentCube.IsNull() == false)
            {
                processExecutionSteps = new List<ProcessExecutionStep>();
                foreach (var currentDimension in (currentCube as CubeModule).Dimensions)
                {
                    var process = currentDimension.GetProcessFlow();

                    foreach (var scriptType in process.ProcessFlowObject.ProcessSnapshotObjects)
                    {
                        // Dimension scripts for the snapshot database are typed Dwh_Snapshot,
                        // which sends them to the snapshot connector in ExecuteProcessSteps.
                        var newStep = ProcessExecutionPlan.CreateProcessExecutionStep(
                          currentDimension.Name,
                          scriptType,
                          currentDimension.Name,
                          ++stepNr,
                          DBType.Dwh_Snapshot,
                          EModuleType.Dimension,
                          SqlType.Standard);
                        processExecutionSteps.Add(newStep);
                    }
                    foreach (var scriptType in process.ProcessFlowObject.ProcessDwhObjects)
                    {
                        var newStep = ProcessExecutionPlan.CreateProcessExecutionStep(
                          currentDimension.Name,
                          scriptType,
                          currentDimension.Name,
                          ++stepNr,
                          DBType.Dwh,
                          EModuleType.Dimension,
                          SqlType.Standard);
                        processExecutionSteps.Add(newStep);
                    }
                }

                // Process the cube
                var cubeProcess = currentCube.GetProcessFlow();
                var cubeName = (currentCube as CubeModule).Name;

                foreach (var scriptType in cubeProcess.ProcessFlowObject.ProcessSnapshotObjects)
                {
                    var newStep = ProcessExecutionPlan.CreateProcessExecutionStep(
                      cubeName,
                      scriptType,
                      cubeName,
                      ++stepNr,
                      DBType.Dwh_Snapshot,
                      EModuleType.Fact,
                      SqlType.Standard);
                    processExecutionSteps.Add(newStep);
                }

                foreach (var scriptType in cubeProcess.ProcessFlowObject.ProcessDwhObjects)
                {
                    // Cube warehouse steps are typed Fact where the dimension steps were
                    // Dimension.
                    var newStep = ProcessExecutionPlan.CreateProcessExecutionStep(
                      cubeName,
                      scriptType,
                      cubeName,
                      ++stepNr,
                      DBType.Dwh,
                      EModuleType.Fact,
                      SqlType.Standard);
                    processExecutionSteps.Add(newStep);
                }
            }

            return processExecutionSteps;
        }


        /// <summary>
        /// Adds the steps of each cube that has not expired. In SSIS mode it adds the cube's own
        /// steps, then independent scripts, then the fact drop/create constraint-index scripts. In
        /// normal mode the cube gets no dictionary entry.
        /// </summary>
        private void AddCubeSteps(IEnumerable<ModuleCore> cubes, ProcessExecutionPlan tempPlan)
        {
            foreach (var currentCube in cubes)
            {
                // Only expiration dates strictly before today's date are skipped, so a cube
                // expiring today still runs, while one that expired the day before is logged with
                // WARNING_35 and left out.
                if (((CubeModule)currentCube).ExpirationDate < Instance.ActualDate.Date)
                {
                    logger.LogWarning("WARNING_35", ((CubeModule)currentCube).Name, currentCube.ExpirationDate.ToString());
                    continue;
                }

                if (@global.Instance.IsSSISEditPFEnabled)
                {
                    // A deferred query: it is enumerated once by the foreach and again by ToList
                    // for the dictionary. GetModuleMetaData runs for each plan step on each pass.
                    var steps = @global.Instance.SelectedProcessExecutionSSISPlan.Steps.Where(s => s.SqlType != SqlType.SSIS && s.ModuleID == moduleRepository.GetModuleMetaData(currentCube).ModuleName && s.IsIncluded && !s.IsExecuted);
                    foreach (var step in steps)
                    {
                        tempPlan.Steps.Add(step);
                    }
                    // Independent scripts are matched by the IsIndepended flag alone, not by
                    // module.
                    var independedScripts = @global.Instance.SelectedProcessExecutionSSISPlan.Steps.Where(s => s.SqlType != SqlType.SSIS && s.SqlText.IsIndepended && s.IsIncluded && !s.IsExecuted);
                    foreach (var script in independedScripts)
                    {
                        tempPlan.Steps.Add(script);
                    }
                    // The constraint-index scripts are picked by the two module-type strings and
                    // skipped when a step whose SqlText compares equal with == is already listed.
                    var drops = @global.Instance.SelectedProcessExecutionSSISPlan.Steps.Where(s => (s.SqlText.ModuleType == "FactDropConstraintIndex" || s.SqlText.ModuleType == "FactCreateConstraintIndex") && s.IsIncluded && !s.IsExecuted);
                    foreach (var tempStep in drops)
                    {
                        if (tempPlan.Steps.Where(l => l.SqlText == tempStep.SqlText).FirstOrDefault() == null)
                            tempPlan.Steps.Add(tempStep);
                    }
                    ProcessDatawareHouseSSISSteps.Add(currentCube, steps.ToList());
                }
                else
                {
                    // Unlike the SSIS path, this filter ignores IsIncluded and IsExecuted; those
                    // flags are applied when the steps run.
                    var steps = @global.Instance.SelectedProcessExecutionPlan.Steps.Where(s => s.SqlType != SqlType.SSIS && s.ModuleID == moduleRepository.GetModuleMetaData(currentCube).ModuleName);
                    foreach (var step in steps)
                    {
                        tempPlan.Steps.Add(step);
                    }
                    var independedScripts = @global.Instance.SelectedProcessExecutionPlan.Steps.Where(s => s.SqlType != SqlType.SSIS && s.SqlText.IsIndepended && s.IsIncluded && !s.IsExecuted);
                    foreach (var script in independedScripts)
                    {
                        tempPlan.Steps.Add(script);
                    }
                    var drops = @global.Instance.SelectedProcessExecutionPlan.Steps.Where(s => (s.SqlText.ModuleType == "FactDropConstraintIndex" || s.SqlText.ModuleType == "FactCreateConstraintIndex") && s.IsIncluded && !s.IsExecuted);
                    foreach (var tempStep in drops)
                    {
                        if (tempPlan.Steps.Where(l => l.SqlText == tempStep.SqlText).FirstOrDefault() == null)
                            tempPlan.Steps.Add(tempStep);
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as AddCubeSteps for dimensions, without the independent and
        /// constraint-index scripts, but recording every non-expired dimension in the dictionary
        /// for its mode. Expired dimensions are logged with WARNING_34 and skipped.
        /// </summary>
        private void AddDimensionSteps(IEnumerable<ModuleCore> dimensions, ProcessExecutionPlan tempPlan)
        {
            foreach (var currentDimension in dimensions)
            {
                if (currentDimension.ExpirationDate < Instance.ActualDate.Date)
                {
                    logger.LogWarning("WARNING_34", ((DimensionModule)currentDimension).Name, currentDimension.ExpirationDate.ToString());
                    continue;
                }
                if (@global.Instance.IsSSISEditPFEnabled)
                {
                    var steps = @global.Instance.SelectedProcessExecutionSSISPlan.Steps.Where(s => s.SqlType != SqlType.SSIS && s.ModuleID == moduleRepository.GetModuleMetaData(currentDimension).ModuleName && s.IsIncluded && !s.IsExecuted);
                    foreach (var step in steps)
                    {
                        tempPlan.Steps.Add(step);
                    }
                    ProcessDatawareHouseSSISSteps.Add(currentDimension, steps.ToList());
                }
                else
                {
                    var steps = @global.Instance.SelectedProcessExecutionPlan.Steps.Where(s => s.SqlType != SqlType.SSIS && s.ModuleID == moduleRepository.GetModuleMetaData(currentDimension).ModuleName);
                    foreach (var step in steps)
                    {
                        tempPlan.Steps.Add(step);
                    }

                    ProcessDatawareHouseSteps.Add(currentDimension, steps.ToList());
                }
            }
        }


        /// <summary>
        /// Orders steps by SequenceNumber, and the zero branch gives the same result as a plain
        /// integer compare. For example, 0 against 5 gives -1, 0 against -2 gives 1, 0 against 0
        /// gives 0, and 7 against 3 gives 1.
        /// </summary>
        private int SortStepsBySeqNumber(ProcessExecutionStep first, ProcessExecutionStep second)
        {
            if (first.SequenceNumber != 0)
            {
                if (first.SequenceNumber > second.SequenceNumber)
                {
                    return 1;
                }
                else if (first.SequenceNumber < second.SequenceNumber)
                {
                    return -1;
                }
                else if (first.SequenceNumber == second.SequenceNumber)
                {
                    return 0;
                }
            }
            else
            {
                if (second.SequenceNumber == 0)
                {
                    return 0;
                }
                else if (second.SequenceNumber > 0)
                {
                    return -1;
                }
                else if (second.SequenceNumber < 0)
                {
                    return 1;
                }
            }
            return 0;
        }

        #endregion
        #region Reset Incremetnal Steps
        /// <summary>
        /// Resets the warehouse's incremental property table when either the license or the
        /// instance has ProcessType 0; any other pair leaves it untouched and reports success.
        /// Every exception is rethrown as a ConnectorException with code ERROR_87.
        /// </summary>
        private bool ResetIncrementalProcessProperties()
        {
            try
            {
                if (LicenseProvider.License.ProcessType == 0 || Instance.ProcessType == 0)
                    return DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.ResetPropertyTable(DataWarehouseConnector.DataSource.DatabaseName, "0", "1753-01-01"), true);
                else
                    return true;
            }
            catch (ConnectorException cex)
            {
                throw new ConnectorException("ERROR_87", cex.Message4BI(), cex, "ProcessStage.ResetIncrementalProcessProperties");
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_87", ex.Message4BI(), ex, "ProcessStage.ResetIncrementalProcessProperties");
            }
        }

        #region getExecStepName

        /// <summary>
        /// Projects each step into an SSISPackage with its sequence number, module id, SQL text,
        /// name and module type; getExecStepNameSSIS below does exactly the same.
        /// </summary>
        private List<SSISPackage> getExecStepName(List<ProcessExecutionStep> execSteps)
        {
            return new List<SSISPackage>(execSteps.Select(o => new SSISPackage { SequenceNr = o.SequenceNumber, ModuleID = o.ModuleID, SQLText = o.SqlText, Name = o.Name, ModuleType = o.ModuleType }).ToList());
        }
        
        private List<SSISPackage> getExecStepNameSSIS(List<ProcessExecutionStep> execSteps)
        {
            return new List<SSISPackage>(execSteps.Select(o => new SSISPackage { SequenceNr = o.SequenceNumber, ModuleID = o.ModuleID, SQLText = o.SqlText, Name = o.Name, ModuleType = o.ModuleType }).ToList());
        }

        #endregion
        #endregion
        #endregion

        #region IExecutionBase Members

        /// <summary>
        /// Drives the whole stage. It builds and sorts the steps, runs the ETL datamart refresh,
        /// and delegates to SSIS when its plan is selected. Otherwise it opens the connectors,
        /// makes the snapshot writable, resets incremental properties and runs the pending steps.
        /// Then it sets the snapshot back to read-only and truncates and shrinks the warehouse log.
        /// A false return means nothing to run, a connection or reset failure, a failed step or a
        /// failed ETL refresh.
        /// </summary>
        public override bool Execute(BI4CancellationToken token)
        {
            try
            {
                // The field is set before the null check and reassigned below, so the field and
                // the local always end up as the same non-null token.
                this.token = token;

                logger.LogProgress(0, 0);
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ProcessingDwh, LogTypeEnum.BI4Process, "Processing Data Warehouse");

                logger.LogInfo("INFO_65", true);

                if (token == null) token = this.token = new BI4CancellationToken();
                token.ThrowIfCancellationRequestedOrPause();

                // Null when GetAllProcessSteps found no plan; the null-conditional keeps that null
                // rather than throwing.
                List<ProcessExecutionStep> processExecutionSteps = GetAllProcessSteps(Instance.IsSSISEditPFEnabled)?.ToList().OrderBy(l => l.SequenceNumber).ToList();
                // Only included, unexecuted steps whose script name contains "ETL_" are sent to
                // the datamart.
                List<ProcessExecutionStep> etlSteps = processExecutionSteps?.Where(t => t.IsIncluded && !t.IsExecuted && t.SqlText.ScriptName.Contains("ETL_")).ToList();

                bool stepsExecuted = true;
                if (etlSteps != null && etlSteps.Count > 0 && Instance?.PbiDatamartDataSources?.FirstOrDefault() != null)
                {
                    // The name between the first and the last underscore is passed on. For
                    // example, "ETL_Sales_01" becomes "Sales". A name with one underscore passes
                    // on what follows it, so "ETL_Sales" becomes "Sales".
                    var scriptNames = etlSteps.Select(t => t.SqlText.ScriptName.Substring(t.SqlText.ScriptName.IndexOf("_") + 1)).Select(n => n.Contains("_") ? n.Substring(0, n.LastIndexOf("_")) : n).ToList();
                    // Only the first Pbi datamart data source is used, whatever number are
                    // configured.
                    IActionResult result = CustomizationService.ProcessPbiDatamartSourceTable(Instance.PbiDatamartDataSources.FirstOrDefault(), scriptNames);

                    if (!result.Success)
                    {
                        logger.LogErrorWithParams("ERROR_180", $"Processing ETL SSIS failed:\n\n{result.Exception}");
                        stepsExecuted = false;
                    }
                    // The ETL steps are marked executed even when the datamart refresh failed, so
                    // the normal step execution below never runs them again; the run then returns
                    // false.
                    foreach (var step in etlSteps)
                        step.IsExecuted = true;
                }

                // When the SSIS plan is selected, the sorted list, including the ETL steps just
                // marked executed, goes to SSISExecution. The result is combined with the ETL
                // outcome, and the connector blocks below are never entered.
                if (Instance.IsSSISEditPFEnabled && Instance.SelectedProcessExecutionSSISPlan != null && Instance.SelectedProcessExecutionSSISPlan.IsSelected)
                {
                    return new SSISExecution(Instance, logger).ExecutionDWHEditProcessFlow(processExecutionSteps, token) && stepsExecuted;
                }

                // Both connectors are disposed when these blocks exit, on every return path
                // including the early false returns.
                using (DataWarehouseConnector)
                {
                    using (SnapshotConnector)
                    {
                        // Checked inside the using blocks, so a null or empty list still disposes
                        // both connectors before returning false.
                        if (processExecutionSteps.IsNull() || processExecutionSteps.Count == 0)
                        {
                            return false;
                        }
                        if (!DataWarehouseConnector.OpenConnection(true, false))
                        {
                            return false;
                        }


                        // The snapshot connector is opened only when some step in the full list
                        // targets Dwh_Snapshot, executed or not.
                        if (processExecutionSteps.FirstOrDefault(s => s.DBType == DBType.Dwh_Snapshot) != null)
                        {
                            if (!SnapshotConnector.OpenConnection(true, false))
                            {
                                return false;
                            }
                            token.ThrowIfCancellationRequestedOrPause();

                            // The snapshot database is made writable here and set back to
                            // read-only after the steps run, under the same condition.
                            if (!SnapshotConnector.SetSnapshotReadOnly(false))
                            {
                                return false;
                            }
                        }

                        #region Reset Incremental Properties
                        if (!ResetIncrementalProcessProperties())
                        {
                            return false;
                        }
                        #endregion
                        #region Execution

                        token.ThrowIfCancellationRequestedOrPause();


                        token.ThrowIfCancellationRequestedOrPause();

                        // A failed step is logged, and the run still goes on to restore
                        // read-only, truncate and shrink, then returns false.
                        if (!ExecuteProcessSteps(processExecutionSteps.Where(x => !x.IsExecuted && x.IsIncluded).ToList()))
                        {
                            // Logged with the full error, unlike ExecuteCustomProcessSteps, which
                            // logs ERROR_117 with LogError.
                            logger.LogFullError("ERROR_117");
                            stepsExecuted = false;
                        }

                        #endregion
                        token.ThrowIfCancellationRequestedOrPause();
                        if (processExecutionSteps.FirstOrDefault(s => s.DBType == DBType.Dwh_Snapshot) != null)
                            SnapshotConnector.SetSnapshotReadOnly(true);

                        DataWarehouseConnector.TruncateData();
                        DataWarehouseConnector.ShrinkLog();
                    }
                    // Runs again after the snapshot block has closed, so truncate and shrink
                    // happen twice on the normal path.
                    DataWarehouseConnector.TruncateData();
                    DataWarehouseConnector.ShrinkLog();
                    token.ThrowIfCancellationRequestedOrPause();
                    // Carries false from either the ETL refresh or the step run.
                    return stepsExecuted;
                }
            }
            catch (ObjectDisposedException od)
            {
                // Disposal and cancellation are rethrown unchanged, so callers can tell a cancel
                // from a failure; the clauses below wrap everything else.
                od.PreserveStackTrace();
                throw;
            }
            catch (OperationCanceledException oc)
            {
                oc.PreserveStackTrace();
                throw;
            }
            catch (ConnectorException ce)
            {
                // Connector failures are wrapped under ERROR_83 with the method name
                // "ProcessDWH.Execute".
                throw new ConnectorException("ERROR_83", ce.Message4BI(), ce, "ProcessDWH.Execute");
            }
            catch (BI4Exception bi4e)
            {
                // A BI4Exception is rebuilt with its own code, message, inner exception and method
                // name, so its code is kept and not replaced by ERROR_83.
                throw new BI4Exception(bi4e.Code, bi4e.Message4BI(), bi4e.InnerException, bi4e.MethodName);
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_83", ex.Message4BI(), ex, "ProcessDWH.Execute");
            }
        }

        /// <summary>
        /// Logs INFO_69 once each time the step name changes, comparing upper-cased names, and
        /// reports progress on every call when showProgress is set. currentModuleName is passed by
        /// ref so the last name carries from one loop pass to the next. Example: steps named Sales,
        /// SALES, Stock log "Sales" and then "Stock".
        /// </summary>
        private void WriteCurrentStep2Log(ProcessExecutionStep step, int index, int count, ref string currentModuleName, bool showProgress = true)
        {
            if (!currentModuleName.ToUpper().Equals(step.Name.ToUpper()))
            {
                currentModuleName = step.Name;
                if (showProgress)
                    logger.LogInfo("INFO_69", true, currentModuleName);
                else
                    logger.LogInfo("INFO_69", currentModuleName);
            }
            if (showProgress)
                logger.LogProgress(index, count);
        }

        /// <summary>
        /// Runs each named script on the warehouse connector in list order, logging INFO_71 first;
        /// any exception stops the loop and propagates, so true means all ran.
        /// </summary>
        private bool execIndAndConstOnFacts(List<string> procedureName)
        {
            try
            {
                foreach (string name in procedureName)
                {
                    logger.LogInfo("INFO_71", true, name);
                    DataWarehouseConnector.ExecuteSqlScript(name, true);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return true;
        }

        #endregion
        /// <summary>
        /// Runs a caller-supplied step list on the warehouse connector only, without progress
        /// output, and disposes that connector at the end. Unless processIncremental is set, each
        /// Fact step first has its fact table source reset with "NULL" values, once per step, so a
        /// module with three fact steps is reset three times. Returns false for an empty list, a
        /// failed open or a failed step.
        /// </summary>
        public bool ExecuteCustomProcessSteps(List<ProcessExecutionStep> executingSteps, BI4CancellationToken token = null, bool processIncremental = false)
        {
            try
            {
                this.token = token;
                //Create an empty cancelation token in case the parameter is null
                if (token == null) token = this.token = new BI4CancellationToken(new CancellationTokenSource());
                token.Resume();

                using (DataWarehouseConnector)
                {
                    if (executingSteps.IsNull() || executingSteps.Count == 0)
                    {
                        return false;
                    }

                    if (!DataWarehouseConnector.OpenConnection(true, false))
                    {
                        return false;
                    }

                    token.ThrowIfCancellationRequestedOrPause();


                    if (!processIncremental)
                        foreach (var step in executingSteps.Where(x => x.ModuleType.ModuleName.ToString() == EModuleType.Fact.ToString()))
                        {
                            DataWarehouseConnector.ExecuteSqlScripts(DatabaseSqlScripts.ResetFactTableSourceTable(DataWarehouseConnector.DataSource.DatabaseName, step.ModuleID, "NULL", "NULL"), true);
                        }

                    if (!ExecuteProcessSteps(executingSteps, false, false))
                    {
                        logger.LogError("ERROR_117");
                        return false;
                    }
                }
                token.ThrowIfCancellationRequestedOrPause();
                return true;
            }
            catch (ObjectDisposedException od)
            {
                od.PreserveStackTrace();
                throw;
            }
            catch (OperationCanceledException oc)
            {
                oc.PreserveStackTrace();
                throw;
            }
            catch (ConnectorException ex)
            {
                // The new exception keeps the code, message, inner exception and method name, but
                // not the caught exception itself as its inner exception.
                throw new ConnectorException(ex.Code, ex.Message, ex.InnerException, ex.MethodName);
            }
            catch (Exception ex)
            {
                // Other exceptions become ERROR_83 carrying the original's inner exception, not
                // the original.
                throw new ConnectorException("ERROR_83", ex.Message, ex.InnerException, "ProcessDWH.ExecuteCustomProcessSteps");
            }
        }

        /// <summary>
        /// Runs the steps in SequenceNumber order and stops at the first one ProcesStep reports as
        /// failed. Each step runs on the warehouse connector when its DBType is Dwh and on the
        /// snapshot connector otherwise, with statistics started and stopped around it. count
        /// covers included steps only while f counts every step. Example: with five steps and one
        /// excluded, count is 4 but f can reach 4.
        /// </summary>
        private bool ExecuteProcessSteps(List<ProcessExecutionStep> _executingSteps, bool runBI4Profiler = false, bool showProgress = true)
        {
            timer = new Stopwatch();

            string currentModuleName = String.Empty;
            // Sorted again here, so callers may pass steps in any order.
            List<ProcessExecutionStep> executingSteps = _executingSteps.OrderBy(l => l.SequenceNumber).ToList();
            int count = executingSteps.Count(s => s.IsIncluded);
            for (int f = 0; f < executingSteps.Count; f++)
            {
                ProcessExecutionStep executionStep = executingSteps[f];
                // Step skipped by user
                if (!executionStep.IsIncluded) continue;


                WriteCurrentStep2Log(executionStep, f, count, ref currentModuleName, showProgress);

                try
                {
                    IRelationalConnector currentConnector = (executionStep.DBType == DBType.Dwh) ? DataWarehouseConnector : SnapshotConnector;
                    string DatabaseName = currentConnector.DataSource.DatabaseName;
                    // Statistics are filed under the normal plan's id, even for steps taken from
                    // the SSIS plan; with no normal plan selected the id is null.
                    System.StartStatistics(DatabaseName, global.Instance.SelectedProcessExecutionPlan?.PlanId, executionStep.SqlText.ScriptName, "");
                    // A false return ends the whole run: statistics are stopped, the row counter
                    // is cleared, and no later step runs.
                    if (!stepProcessing.ProcesStep(executionStep, DataWarehouseConnector, SnapshotConnector, pre, post, showProgress))
                    {
                        TotalUpdatedOrInsertedLast = 0;
                        System.ForceStopExecuting();
                        return false;
                    }

                    // The row-count output parameters exist only when the step's command declared
                    // them; a missing one counts as 0, and the deleted count is kept as text.
                    int newRows = currentConnector.ConnectorCommand.Parameters.Contains("@InsertedRowCount") ? (int)currentConnector.ConnectorCommand.Parameters["@InsertedRowCount"].Value : 0;
                    int modifiedRows = currentConnector.ConnectorCommand.Parameters.Contains("@UpdatedRowCount") ? (int)currentConnector.ConnectorCommand.Parameters["@UpdatedRowCount"].Value : 0;
                    string deletedRows = currentConnector.ConnectorCommand.Parameters.Contains("@DeletedRowCount") ? currentConnector.ConnectorCommand.Parameters["@DeletedRowCount"].Value.ToString() : "0";
                    System.StopStatistics(deletedRows, newRows.ToString(), modifiedRows.ToString());
                    // Example: 120 inserted and 30 updated rows give 150.
                    TotalUpdatedOrInsertedLast = newRows + modifiedRows;

                }
                catch (SqlProcedureCancalledException)
                {
                    // On an interrupted procedure, a cancel request throws
                    // OperationCanceledException. A pause waits on the token and then goes on. If
                    // the warehouse connector reports ExecutionCancalled, f is decremented first,
                    // so the same step runs again after the loop's f++. Example: an interrupted
                    // step 3 becomes 2, then 3 again. With neither cancel nor pause, the run moves
                    // on to the next step.
                    System.ForceStopExecuting();
                    if (token != null)
                    {
                        if (token.IsCancellationRequested) token.ThrowIfCancellationRequested();
                        if (token.IsInPause)
                        {
                            token.Wait();
                            if (DataWarehouseConnector.ExecutionCancalled) f--;
                            continue;
                        }
                    }


                }
                // Checked after every step that did not take the pause path, so cancelling or
                // pausing between steps takes effect before the next one starts.
                token.ThrowIfCancellationRequestedOrPause();
            }
            // Reached only when no included step failed.
            return true;
        }
    }
}
