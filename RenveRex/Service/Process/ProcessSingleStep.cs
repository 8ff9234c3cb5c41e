/*
 * Runs one process step, either as an SSIS package or as a stored procedure on the data warehouse
 * or snapshot database. Execute checks that a step and global.Instance are present and then hands
 * off to ExecuteSingleStep. ExecuteSingleStep picks the route, opens the matching connection and
 * calls ProcesStep or the SSIS runner. Execute then writes the result back to Step.IsExecuted.
 * ProcesStep is public and takes its connectors as arguments, so it can run steps outside this
 * flow. CancelDatabaseExecution cancels the current command on both connectors.
 */
using System;
using System.IO;
using System.Windows;
using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Service.Base;
using RenveRex.SSIS.Service;
using RenveRex.Tasking;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using RenveRex.Data.Module;

namespace RenveRex.Service.Process
{
    public class ProcessSingleStep : ExecutionBase, IExecutionProcess, IExecutionBase
    {
        /// <summary>
        /// Set only by the first constructor; with the other constructor it stays null and Execute
        /// returns false.
        /// </summary>
        private ProcessExecutionStep Step { get; set; }

        public ProcessSingleStep(ProcessExecutionStep Step, IConnector Connector, IGlobal global, ILoggerService logger, IModuleRepository moduleRepository)
            : base(Connector, global, logger, moduleRepository)
        {
            this.Step = Step;
        }

        /// <summary>
        /// An instance built without a step can still use ProcesStep and CancelDatabaseExecution,
        /// but its Execute always returns false.
        /// </summary>
        public ProcessSingleStep(IConnector Connector, IGlobal global, ILoggerService logger, IModuleRepository moduleRepository)
            : base(Connector, global, logger, moduleRepository)
        {

        }

        /// <summary>
        /// The warehouse command is cancelled first, then the snapshot command.
        /// </summary>
        public void CancelDatabaseExecution()
        {
            ((IDataWarehouseConnector)DataWarehouseConnector).CancelCurrentCommand();
            ((ISnapshotDatabaseConnector)SnapshotConnector).CancelCurrentCommand();
        }

        public override bool Execute(BI4CancellationToken token)
        {
            bool result;
            try
            {
                // If either is missing, nothing runs and the result is false.
                if (Step != null && global.Instance != null)
                {
                    result = ExecuteSingleStep();
                }
                else
                    result = false;

                if (Step != null)
                {
                    // This overwrites whatever ProcesStep set. A step that ProcesStep skipped with
                    // a warning still returns true, so it ends up marked as executed.
                    if (result) Step.IsExecuted = true; else Step.IsExecuted = false;
                }

            }
            catch (Exception ex)
            {
                // After this call, the bare throw rethrows the same exception object rather than
                // wrapping it.
                ex.PreserveStackTrace();
                throw;
            }
            return result;
        }

        private bool ExecuteSingleStep()
        {
            string packageName = String.Empty;

            #region SSIS
            bool successful = false;
            // If either flag is false, the step takes the SQL branch below, even when its name
            // ends in .dtsx.
            if (Step.IsSSISCustomPackage && Instance.IsSSISEditPFEnabled)
            {
                if (Step.Name.EndsWith(".dtsx"))
                {
                    // packageName is only used for the INFO_126 log line; the SSIS runner receives
                    // the whole Step.
                    packageName = Path.Combine(Instance.InstancePath, Step.Name);
                }
                else if (Step.Name.EndsWith(".sql"))
                {
                    // Path.Combine with a single element returns that element, so packageName
                    // equals Step.Name.
                    packageName = System.IO.Path.Combine(new string[] { Step.Name });
                }
                else
                {
                    // EndsWith here is case-sensitive, so a name such as "load.DTSX" ends up on
                    // this path. It returns early, so INFO_126 is not logged.
                    logger.LogError("ERROR_1119", Step.Name, "");
                    return false;
                }

                successful = new SSISExecution(Instance, logger).ExecuteSinglePackage(Step);
            }
            #endregion SSIS
            else
            {
                // As above, this leaves packageName equal to Step.Name.
                packageName = System.IO.Path.Combine(new string[] { Step.Name });
                #region SQL

                // Any DBType other than Dwh or Dwh_Snapshot leaves successful false.
                if (Step.DBType == DBType.Dwh)
                {
                    if (DataWarehouseConnector.OpenConnection(true, false))
                    {
                        successful = ProcesStep(Step, DataWarehouseConnector, SnapshotConnector);
                    }
                    else
                        successful = false;
                }
                else if (Step.DBType == DBType.Dwh_Snapshot)
                {
                    if (SnapshotConnector.OpenConnection(true, false))
                    {
                        // The snapshot is made writable only while the procedure runs, and is set
                        // back to read-only whether or not the procedure succeeded.
                        SnapshotConnector.SetSnapshotReadOnly(false);
                        successful = ProcesStep(Step, DataWarehouseConnector, SnapshotConnector);
                        SnapshotConnector.SetSnapshotReadOnly(true);
                    }
                    else
                        successful = false;

                }
                #endregion SQL
            }
            // Logged for both the SSIS and SQL routes, whether the step succeeded or failed.
            logger.LogInfo("INFO_126", true, new[] { packageName });
            return successful;
        }


        /// <summary>
        /// Runs the step's script on the connector matching its DBType and records the outcome in
        /// step.IsExecuted. A step with an unexpected SqlType, or a custom procedure with an
        /// unexpected DBType, is logged, left untouched and still reported as success.
        /// </summary>
        public bool ProcesStep(ProcessExecutionStep step, IDataWarehouseConnector dwhConnector, ISnapshotDatabaseConnector snapshotConnector, Action pre = null, Action post = null, bool showProgress = true)
        {
            // The Standard and Custom branches behave the same; they differ only in which INFO
            // message id they log.
            switch (step.SqlType)
            {
                // Module procedure
                case SqlType.Standard:
                    // A Standard step whose DBType is neither Dwh nor Dwh_Snapshot matches no
                    // case. It is not logged, its IsExecuted is not changed, and the method
                    // returns true.
                    switch (step.DBType)
                    {
                        case DBType.Dwh_Snapshot:

                            logger.LogInfo("INFO_70", showProgress, new string[] { step.SqlText.ScriptName });
                            // When the connector returns false, the step is marked not executed
                            // and the method returns false at once, skipping the final return
                            // true.
                            if (!snapshotConnector.ExecuteStoredProcedure(step.SqlText.ScriptName))
                            {
                                logger.LogWarning("WARNING_28", new[] { step.SqlText.ScriptName });
                                step.IsExecuted = false;
                                return false;
                            }

                            step.IsExecuted = true;
                            break;
                        case DBType.Dwh:

                            logger.LogInfo("INFO_71", showProgress, new string[] { step.SqlText.ScriptName });
                            if (!dwhConnector.ExecuteStoredProcedure(step.SqlText.ScriptName))
                            {
                                logger.LogWarning("WARNING_28", new[] { step.SqlText.ScriptName });
                                step.IsExecuted = false;
                                return false;
                            }

                            step.IsExecuted = true;
                            break;
                    }
                    break;

                // Custom procedure
                case SqlType.Custom:
                    switch (step.DBType)
                    {
                        case DBType.Dwh_Snapshot:

                            logger.LogInfo("INFO_72", showProgress, new string[] { step.SqlText.ScriptName });
                            if (!snapshotConnector.ExecuteStoredProcedure(step.SqlText.ScriptName))
                            {
                                logger.LogWarning("WARNING_28", new[] { step.SqlText.ScriptName });
                                step.IsExecuted = false;
                                return false;
                            }

                            step.IsExecuted = true;
                            break;
                        case DBType.Dwh:

                            logger.LogInfo("INFO_73", showProgress, new string[] { step.SqlText.ScriptName });
                            if (!dwhConnector.ExecuteStoredProcedure(step.SqlText.ScriptName))
                            {
                                logger.LogWarning("WARNING_28", new[] { step.SqlText.ScriptName });
                                step.IsExecuted = false;
                                return false;
                            }

                            step.IsExecuted = true;
                            break;
                        // An unexpected DBType leaves step.IsExecuted unchanged and falls through
                        // to return true.
                        default:
                            logger.LogWarning("WARNING_100", new []
                            {
                                $"Unexpected process step DBType: '{step.DBType}' (for procedure {step.SqlText.ScriptName}). Skipping process step."
                            });
                            break;
                    }
                    break;
                default:
                    logger.LogWarning("WARNING_100", new[]
                    {
                        $"Unexpected process step SqlType: '{step.SqlType}' (for procedure {step.SqlText.ScriptName}). Skipping process step."
                    });
                    break;
            }
            // Reached after a successful procedure or after any skipped step, so a true result
            // does not by itself mean that a procedure ran.
            return true;
        }

    }
}
