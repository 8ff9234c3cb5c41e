/*
 * Processes an analysis database through the shared AnalysisConnector. Execute connects and then
 * sends the work down a tabular path or a multidimensional path, chosen by the instance's target
 * mode. Other entry points process listed dimensions or cubes, or apply extra role files. Every
 * Execute method wraps its work in a using block on that one connector, so the connector is
 * disposed when each of them ends, even when one is called from inside another. The
 * multidimensional path writes roles, applies role files through ExecuteAddRolesAndPermission and
 * can record statistics through the System field. The tabular path asks TabularComposer which
 * tables or partitions to process. A null token is replaced by a fresh one, cancellation is
 * checked only between steps, and failures reach callers as AnalysisConnectorException or
 * BI4Exception.
 */
using RenveRex.Data.Wizard;
using RenveRex.Model.Interface;
using RenveRex.RoboticTests;
using RenveRex.Service.Base;
using RenveRex.Service.Tabular;
using RenveRex.Tasking;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Service.Process
{
    internal class ProcessAnalysis : ExecutionBase, Model.Interface.Services.IExecutionProcess, Model.Interface.Services.IExecutionBase
    {
        /// <summary>
        /// Set only by the second constructor; with the first it stays null, and ProcessTabular
        /// passes it to TabularComposer as it is.
        /// </summary>
        private IWizardDataSources WizardDataSources { get; set; }

        /// <summary>
        /// Read only when the multidimensional path records statistics; it starts as null, so a
        /// caller must assign it before Execute reaches that step.
        /// </summary>
        public DeployProcessSystem System = null;

        /// <summary>
        /// Leaves WizardDataSources unset; the multidimensional, dimension, cube and role entry
        /// points never read it.
        /// </summary>
        public ProcessAnalysis(Model.IConnector Connector,
            Model.IGlobal global,
            Utility.LoggerService.ILoggerService logger,
            Data.Module.IModuleRepository moduleRepository)
            : base(Connector, global, logger, moduleRepository)
        {
        }

        /// <summary>
        /// Chains to the first constructor so the base setup is shared, then stores the wizard
        /// sources that the tabular path needs.
        /// </summary>
        public ProcessAnalysis(Model.IConnector Connector,
            Model.IGlobal global,
            Utility.LoggerService.ILoggerService logger,
            Data.Module.IModuleRepository moduleRepository,
            IWizardDataSources wizardDataSources)
            : this(Connector, global, logger, moduleRepository)
        {
            WizardDataSources = wizardDataSources;
        }

        /// <summary>
        /// Returns the result of the chosen processing path; a failed connection throws ERROR_95
        /// instead of returning false.
        /// </summary>
        public override bool Execute(BI4CancellationToken token)
        {
            try
            {
                if (token == null)
                    token = new BI4CancellationToken();

                // The robotic-test entry, INFO_66 and progress 90 are written before connecting,
                // so they appear even when the connection then fails.
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ETL, LogTypeEnum.Information, "Processing Analysis Database");

                logger.LogInfo("INFO_66", true);
                logger.LogProgress(90);

                // The connector is disposed when this block ends, so it cannot be reused after
                // Execute returns.
                using (AnalysisConnector)
                {
                    bool connected = AnalysisConnector.ConnectToDatabase("");

                    if (connected)
                    {
                        // Only the two tabular modes take the tabular path; every other target
                        // mode is processed as multidimensional.
                        if (Instance.InstanceTargetMode == Model.InstanceTargetMode.Analysis_Tabular || Instance.InstanceTargetMode == Model.InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                            return ProcessTabular(token);
                        else
                            return ProcessMultidimensional(token);
                    }
                    else
                        throw new Utility.Exceptions.AnalysisConnectorException("ERROR_95", null, null, "ProcessAnalysis.Execute");
                }
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation, disposal and connector errors, including the ERROR_95 thrown
                // above, are rethrown unchanged, so callers can tell them apart from the ERROR_82
                // wrapper below.
                ex.PreserveStackTrace();
                throw;
            }
            catch (ObjectDisposedException ex)
            {
                ex.PreserveStackTrace();
                throw;
            }
            catch (Utility.Exceptions.AnalysisConnectorException ex)
            {
                ex.PreserveStackTrace();
                throw;
            }
            catch (Exception e)
            {
                // Any other failure is wrapped as ERROR_82, keeping the original as the inner
                // exception.
                throw new Utility.Exceptions.BI4Exception("ERROR_82", e.Message4BI(), e, "ProcessAnalysis.Execute");
            }
        }

        /// <summary>
        /// Returns false only when ProcessAll fails; failures while writing or applying roles are
        /// logged and do not change the result.
        /// </summary>
        private bool ProcessMultidimensional(BI4CancellationToken token)
        {
            // Start and end times bracket ProcessAll for the statistics recorded below.
            DateTime startTime = global::System.DateTime.Now;
            // Checked before ProcessAll starts, since the token is not consulted during that long
            // call.
            token.ThrowIfCancellationRequested();
            logger.LogInfo("INFO_67", true);
            // When ProcessAll returns false, roles, statistics and final progress are all skipped,
            // and the method returns false.
            if (AnalysisConnector.ProcessAll())
            {
                //finished task and process dimension attribute
                token.ThrowIfCancellationRequested();
                DateTime endTime = global::System.DateTime.Now;

                {
                    // Roles
                    if (!((IAnalysisDatabaseConnector)AnalysisConnector).WriteRolesAndPermissions(Instance.InstancePath, ((Model.DatabaseDataSource)Instance.AnalysisDataSource).DatabaseName))
                    {
                        // A failed role write is logged and processing goes on to the role files
                        // and statistics.
                        logger.LogError("ERROR_283", "", "");
                    }
                    // Checked here because ExecuteAddRolesAndPermission is passed null and builds
                    // its own token, so cancelling this token is not seen while role files are
                    // applied.
                    token.ThrowIfCancellationRequested();
                    // Additional roles are applied only when role files exist in the instance
                    // path.
                    if (((IAnalysisDatabaseConnector)AnalysisConnector).GetDBRolesFileNames(Instance.InstancePath).Count > 0 && !ExecuteAddRolesAndPermission(null))
                    {
                        logger.LogError("ERROR_281", "", "");
                    }
                }

                logger.LogProgress(100);
                // Statistics are recorded only when a selected cube uses the profiler analysis
                // file.
                if (moduleRepository.Cubes.Where(l => l.IsSelected == true && l.AnalysisFile == "BI4Profiler.xml").Count() > 0)
                {
                    // The plan id comes from the SSIS plan or the regular plan depending on the
                    // instance setting.
                    string planId = Instance.IsSSISEditPFEnabled ? global.Instance.SelectedProcessExecutionSSISPlan.PlanId : global.Instance.SelectedProcessExecutionPlan.PlanId;
                    // Uses the database name of the connector's data source, cast to
                    // DatabaseDataSource, and needs System to be non-null at this point.
                    this.System.ExecuteAnalysisStatistics(startTime, endTime, planId, ((Model.DatabaseDataSource)AnalysisConnector.DataSource).DatabaseName);
                }

                logger.LogInfo("INFO_33", true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Serializes the roles before processing; unlike the multidimensional path, it applies no
        /// role files and records no statistics afterwards.
        /// </summary>
        private bool ProcessTabular(BI4CancellationToken token)
        {
            DateTime startTime = global::System.DateTime.Now;
            token.ThrowIfCancellationRequested();

            ((ITabularDatabaseConnector)AnalysisConnector).SerializeRolesAndPermissions();

            // Needs WizardDataSources from the second constructor. The composer reloads partition
            // settings from it and returns, for each table, either the whole table or its recent
            // and unloaded partitions.
            var tabularComposer = new TabularComposer(WizardDataSources);
            var objectToProcess = tabularComposer.CollectObjectsToProcess(((ITabularDatabaseConnector)AnalysisConnector).AnalysisDatabase.Model);

            // A non-empty selection processes only those tables and partitions; otherwise the
            // whole database is processed.
            bool processed;
            if (objectToProcess != null && objectToProcess.Any())
            {
                logger.LogInfo("INFO_67_1", true);
                ((ITabularDatabaseConnector)AnalysisConnector).ProcessAll(objectToProcess);
                // Set to true without reading the outcome of the selective call, so only the
                // whole-database branch can make this method return false.
                processed = true;
            }
            else
            {
                logger.LogInfo("INFO_67", true);
                processed = AnalysisConnector.ProcessAll();
            }
            //finished task and process dimension attribute
            token.ThrowIfCancellationRequested();
            // The cancellation check comes first, so a cancelled run throws even when processing
            // also failed.
            if (!processed)
                return false;
            DateTime endTime = global::System.DateTime.Now;
            logger.LogProgress(100);
            logger.LogInfo("INFO_33", true);

            return true;
        }

        /// <summary>
        /// Forwards cancellation to the connector's running operation, whereas the token is only
        /// checked between steps.
        /// </summary>
        public void CancelDatabaseExecution()
        {
            AnalysisConnector.CancelCurrentExecution();
        }

        /// <summary>
        /// Returns false only when applying the roles fails. ProcessMultidimensional calls it with
        /// a null token, and it is also a standalone entry point.
        /// </summary>
        public bool ExecuteAddRolesAndPermission(BI4CancellationToken token)
        {
            try
            {
                // When called from ProcessMultidimensional, the progress goes 90, then 0, 4, 13,
                // 13 again in AddRolesAndPermissions, then 93, and finally 100.
                logger.LogProgress(0);
                if (token == null)
                {
                    token = new BI4CancellationToken();
                }
                // Disposes the connector on exit, which also happens when this is called from
                // inside the multidimensional processing.
                using (AnalysisConnector)
                {
                    // The role file names are read before connecting, so no connection is
                    // attempted when the instance path has none.
                    IList<string> additionalRoles = ((IAnalysisDatabaseConnector)AnalysisConnector).GetDBRolesFileNames(Instance.InstancePath);
                    logger.LogProgress(4);

                    // Does nothing and returns true when there are no role files or the connection
                    // fails.
                    if (additionalRoles.Count > 0)
                    {
                        if (AnalysisConnector.ConnectToDatabase(""))
                        {
                            // Checked once, after connecting and before roles are applied; it is
                            // not checked again during the apply.
                            token.ThrowIfCancellationRequested();
                            logger.LogProgress(13);
                            logger.LogInfo("INFO_134", true);
                            if (!AddRolesAndPermissions(Instance.InstancePath))
                            {
                                // A false result is logged and returned rather than thrown, so the
                                // catch below handles only exceptions.
                                logger.LogFullError("ERROR_282", "", "");
                                return false;
                            }
                            logger.LogProgress(93);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the inner exception of the caught one is kept, not the caught exception
                // itself.
                throw new Utility.Exceptions.BI4Exception("ERROR_282", e.Message, e.InnerException, "ProcessAnalysis.ExecuteAddRolesAndPermission");
            }
            return true;
        }

        /// <summary>
        /// Logs progress 13 a second time and passes the connector's result straight back to
        /// ExecuteAddRolesAndPermission.
        /// </summary>
        private bool AddRolesAndPermissions(string InstancePath)
        {
            logger.LogProgress(13);
            //Add roles, user, permission.
            return ((IAnalysisDatabaseConnector)AnalysisConnector).ApplyRolesAndPermissions(InstancePath);
        }

        /// <summary>
        /// Connects even for an empty list and then returns true. A failed connection throws
        /// ERROR_95, which the matching catch rethrows as a new exception.
        /// </summary>
        public bool ExecuteProcessDimensions(List<string> dimensions, BI4CancellationToken token, bool showProgress = false)
        {
            try
            {
                if (token == null)
                    token = new BI4CancellationToken();

                using (AnalysisConnector)
                {
                    bool connected = AnalysisConnector.ConnectToDatabase("");
                    if (connected)
                    {
                        token.ThrowIfCancellationRequested();
                        // Dimensions run in list order and processing stops at the first failure,
                        // leaving the remaining ones unprocessed.
                        foreach (var currItem in dimensions)
                        {
                            // showProgress only chooses the LogInfo overload that takes true as
                            // its second argument; the dimension name is logged either way.
                            if (showProgress)
                                logger.LogInfo("INFO_691", true, currItem);
                            else
                                logger.LogInfo("INFO_691", currItem);

                            if (!((IAnalysisDatabaseConnector)AnalysisConnector).ProcessDimension(currItem))
                            {
                                logger.LogWarning("WARNING_270_1", currItem);
                                return false;
                            }
                        }
                    }
                    else
                        throw new Utility.Exceptions.AnalysisConnectorException("ERROR_95", null, null, "ProcessAnalysis.ExecuteProcessDimensions");
                }
                return true;
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation and disposal propagate unchanged, as they do in Execute.
                ex.PreserveStackTrace();
                throw;
            }
            catch (ObjectDisposedException ex)
            {
                ex.PreserveStackTrace();
                throw;
            }
            catch (Utility.Exceptions.AnalysisConnectorException ex)
            {
                // Rethrown as a new exception built from the same code, message and inner
                // exception.
                throw new Utility.Exceptions.AnalysisConnectorException(ex.Code, ex.Message, ex.InnerException, ex.MethodName);
            }
            catch (Exception e)
            {
                // Keeps e's message but only e's inner exception, so when e has no inner exception
                // the wrapped one has none either.
                throw new Utility.Exceptions.BI4Exception("ERROR_82", e.Message, e.InnerException, "ProcessAnalysis.ExecuteProcessDimensions");
            }
        }

        /// <summary>
        /// The date tool dimension is processed once before any cube, even when the list is empty,
        /// and its result is not read.
        /// </summary>
        public bool ExecuteProcessCubes(List<string> cubes, BI4CancellationToken token, bool showProgress = false)
        {
            try
            {
                if (token == null)
                    token = new BI4CancellationToken();

                using (AnalysisConnector)
                {
                    bool connected = AnalysisConnector.ConnectToDatabase("");
                    if (connected)
                    {
                        token.ThrowIfCancellationRequested();
                        ((IAnalysisDatabaseConnector)AnalysisConnector).ProcessDateToolDimension();
                        // Cubes run in list order; showProgress picks the LogInfo overload in the
                        // same way as for dimensions.
                        foreach (var currItem in cubes)
                        {
                            if (showProgress)
                                logger.LogInfo("INFO_690", true, currItem);
                            else
                                logger.LogInfo("INFO_690", currItem);

                            // Stops at the first cube that fails, returning false after logging a
                            // warning; later cubes are not processed.
                            if (!((IAnalysisDatabaseConnector)AnalysisConnector).ProcessCube(currItem))
                            {
                                logger.LogWarning("WARNING_270", currItem);
                                return false;
                            }
                        }
                    }
                    else
                        throw new Utility.Exceptions.AnalysisConnectorException("ERROR_95", null, null, "ProcessAnalysis.ExecuteProcessCubes");
                }
                // Also reached when the list is empty, after the date tool dimension has been
                // processed.
                return true;
            }
            catch (OperationCanceledException ex)
            {
                // Cancellation and disposal propagate unchanged, as in the other entry points.
                ex.PreserveStackTrace();
                throw;
            }
            catch (ObjectDisposedException ex)
            {
                ex.PreserveStackTrace();
                throw;
            }
            catch (Utility.Exceptions.AnalysisConnectorException ex)
            {
                // Unlike the dimension variant, the caught exception itself becomes the inner
                // exception.
                throw new Utility.Exceptions.AnalysisConnectorException(ex.Code, ex.Message, ex, ex.MethodName);
            }
            catch (Exception e)
            {
                // The caught exception itself becomes the inner exception here, unlike the
                // dimension variant, which keeps only e's inner exception.
                throw new Utility.Exceptions.BI4Exception("ERROR_82", e.Message, e, "ProcessAnalysis.ExecuteProcessCubes");
            }
        }
    }
}
