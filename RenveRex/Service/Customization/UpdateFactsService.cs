/*
 * Rebuilds, deploys and processes a queued set of fact (measure group) objects, and optionally
 * their dimensions, across the stage, data warehouse and Analysis Services layers. Callers queue
 * facts with AddFactToUpdate or AddFactsToUpdate, pick the layers with SetUpdateAreasType, run
 * ExecuteUpdateNow and reset with ClearObjectsToUpdate. A run deploys first and then processes,
 * and the two phases share state: the base class's MergedTablesToUpdate list plus the
 * _scriptsRebuilt and _mergedTablesLoaded flags, which let processing reuse scripts and merge
 * lists that deployment has already produced. Cube dimensions are collected only in the tabular
 * and Power BI XMLA modes. The multidimensional mode works on whole cubes instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using RenveRex.Tasking;
using Microsoft.AnalysisServices.Tabular;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Exceptions;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using Microsoft.Data.SqlClient;
using RenveRex.Model.Enums;
using RenveRex.Data;
using System.IO;
using RenveRex.Data.Wizard;
using RenveRex.Common;

namespace RenveRex.Service.Customization
{
    [Export(typeof(IUpdateFactsService))]
    public class UpdateFactsService : WizardUpdateServiceBase, IUpdateFactsService
    {
        #region Public Properties

        /// <summary>
        /// When true, the dimension objects behind the facts' tabular cube dimensions are rebuilt,
        /// deployed and processed along with the facts; when false only the facts are.
        /// SetUpdateAreasType sets it.
        /// </summary>
        private bool UpdateFactAndDims { get; set; }
        /// <summary>
        /// Set after warehouse processing to the BI4Name of the last queued fact, paired with
        /// ProcessDwh.TotalUpdatedOrInsertedLast from the process service. ClearObjectsToUpdate
        /// sets it back to null.
        /// </summary>
        public Tuple<String, Int32> LastProcessedFact { get; set; }

        #endregion

        #region Private Members

        /// <summary>
        /// Queue of facts for the next run. Facts are appended as given, so the same fact can be
        /// queued twice.
        /// </summary>
        private List<IMeasureGroupObject> MeasureGroups { get; set; } = new List<IMeasureGroupObject>();
        private List<IDimensionObject> DimensionObjectsToDeploy { get; set; } = new List<IDimensionObject>();
        /// <summary>
        /// Becomes true only when GetMergedTablesToUpdate finishes without error. Processing then
        /// skips reloading the merges that the deploy phase of the same run already loaded.
        /// </summary>
        private bool _mergedTablesLoaded = false;
        /// <summary>
        /// Set once UpdateFacts has rebuilt objects and scripts, so that
        /// CheckIfMergedTablesToUpdateLoaded does not rebuild them a second time.
        /// </summary>
        private bool _scriptsRebuilt = false;
        /// <summary>
        /// Passed to both stage merge processing and the warehouse execution plan run.
        /// </summary>
        public bool ProcessIncremental { get; set; } = false;
        #endregion

        #region Constructor

        /// <summary>
        /// MEF supplies every dependency, and all of them are handed straight to the base class.
        /// </summary>
        [ImportingConstructor]
        public UpdateFactsService(ILoggerService logger, IGlobal app, IConnector connector, ICustomizationService customizationService, IProcessService processService, IWizardDataSources wizardDataSources)
            : base(logger, app, connector, customizationService, processService, wizardDataSources)
        { }

        #endregion

        #region Public Methods

        public override void ExecuteUpdateNow(object param)
        {
            // Both flags are reset so that state left by an earlier run on this shared instance
            // cannot make processing skip a rebuild or a merge load.
            _mergedTablesLoaded = false;
            _scriptsRebuilt = false;
            // A null param gets a new token that is never cancelled. Any other value must be a
            // BI4CancellationToken, or the cast throws InvalidCastException.
            BI4CancellationToken cancellationToken = param == null ? new BI4CancellationToken() : (BI4CancellationToken)param;
            // Item1 holds cube dimensions whose tables are redeployed and refreshed; Item2 holds
            // further dimensions that are only refreshed in the tabular model. Outside tabular
            // modes both are null.
            var cubeDimensions = CollectCubeDimensions(MeasureGroups);
            Logger.LogInfo("INFO_WIZ_20", true);

            //Deploy Fact and Dim Tables
            if (this.Deploy)
            {
                // Deploy runs before Process so that processing can reuse the rebuilt scripts and
                // loaded merges through the flags reset above.
                UpdateFacts(this.MeasureGroups, cubeDimensions, cancellationToken);
                Logger.LogInfo("INFO_WIZ_21", true);
            }

            if (this.Process)
            {
                ProcessUpdatedFactObjects(this.MeasureGroups, cubeDimensions, cancellationToken);
                Logger.LogInfo("INFO_WIZ_22", true);
            }
        }


        public void AddFactToUpdate(IMeasureGroupObject fact)
        {
            MeasureGroups.Add(fact);
        }

        public void AddFactsToUpdate(List<IMeasureGroupObject> facts)
        {
            MeasureGroups.AddRange(facts);
        }

        /// <summary>
        /// The last three flags are forwarded to the base class's SetUpdateAreas. Only factAndDims
        /// is kept here.
        /// </summary>
        public void SetUpdateAreasType(bool factAndDims, bool updateStage, bool updateDwh, bool updateAnalysis)
        {
            UpdateFactAndDims = factAndDims;
            SetUpdateAreas(updateStage, updateDwh, updateAnalysis);
        }

        /// <summary>
        /// Empties both queues and LastProcessedFact. The run flags are not touched here, because
        /// ExecuteUpdateNow resets them at its start.
        /// </summary>
        public override void ClearObjectsToUpdate()
        {
            base.ClearObjectsToUpdate();
            MeasureGroups?.Clear();
            DimensionObjectsToDeploy?.Clear();
            LastProcessedFact = null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Deploy sequence: rebuild objects and scripts, save them, reload the execution plan, then
        /// update stage merges, warehouse tables and the Analysis Services database, each only if
        /// its area is selected. Item1 is null outside tabular modes, so there the dimension list
        /// stays empty.
        /// </summary>
        private void UpdateFacts(List<IMeasureGroupObject> facts, Tuple<List<ICubeDimBase>, List<ICubeDimBase>> cubeDimensions, BI4CancellationToken cancellationToken)
        {
            var dims = new List<IDimensionObject>();
            if (cubeDimensions.Item1 != null && UpdateFactAndDims)
                dims.AddRange(GetDistinctDimensionObjects(cubeDimensions.Item1));

            //Rebuild objects and scripts based on current config
            Rebuild(facts, dims);
            // Tells the processing phase that objects and scripts already reflect the current
            // configuration.
            _scriptsRebuilt = true;

            //if option selected, save configuration
            SaveScriptsAndConfigurations(facts, dims, cancellationToken);

            //Reload Execution Plan
            WizardDataSources.ReloadSelectedProcessExecutionPlan();
            //Update Stage Tables and Stored procedures
            if (UpdateStage)
            {
                // Fills the base class's MergedTablesToUpdate list and sets _mergedTablesLoaded.
                // The stage step here and the processing phase later in the same run both depend
                // on that list.
                GetMergedTablesToUpdate(facts, dims);
                UpdateMergedTablesOnStage(cancellationToken);
            }

            //Deploy Dwh Facts and dimensions Tables
            if (UpdateDwh)
            {
                Logger.LogInfo("INFO_57", true);
                DeployFactAndDimTables(facts, dims, cancellationToken);
            }

            //Update Analysis Services Database instance
            if (UpdateAnalysis && WizardDataSources != null && WizardDataSources.App != null && WizardDataSources.App.Instance != null)
            {
                // The multidimensional mode replaces whole cubes. The tabular and Power BI XMLA
                // modes update model tables for the facts and dimensions.
                if (WizardDataSources.App.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_MultiDim)
                    UpdateAnalyticalMeasureGroups(facts, cancellationToken);
                else if (WizardDataSources.App.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular || this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                {
                    UpdateAnalyticalModel(facts, dims, cancellationToken);
                }
            }
        }

        /// <summary>
        /// Mirrors UpdateFacts for the processing phase: stage merges, then a warehouse execution
        /// plan built from the facts' steps, then a cube process (multidimensional) or a table
        /// refresh (tabular). The dimension list is derived the same way as during deployment.
        /// </summary>
        private void ProcessUpdatedFactObjects(List<IMeasureGroupObject> facts, Tuple<List<ICubeDimBase>, List<ICubeDimBase>> cubeDimensions, BI4CancellationToken cancellationToken)
        {
            var dims = new List<IDimensionObject>();
            if (cubeDimensions.Item1 != null && UpdateFactAndDims)
                dims.AddRange(GetDistinctDimensionObjects(cubeDimensions.Item1));

            //Update Stage Tables
            if (UpdateStage)
            {
                // Runs only when the instance has AutoProcess enabled.
                InitExecutionLogging();
                // Loads merges (and rebuilds scripts if needed) only when deployment did not
                // already do so in this run, for example when Deploy is off.
                CheckIfMergedTablesToUpdateLoaded(cubeDimensions);
                ProcessMergedTablesOnStage(cancellationToken, ProcessIncremental);
            }

            //Update Datawarehouse Facts and Dimenisons Tables
            if (UpdateDwh)
            {
                ProcessDwhFacts(facts, dims, cancellationToken, ProcessIncremental);
            }

            //Update Analysis Services Database instance: a multidimensional fact's cube, a tabular fact's tables
            if (UpdateAnalysis && Instance.InstanceTargetMode == InstanceTargetMode.Analysis_MultiDim)
                ProcessService.ProcessCubes(facts.Cast<MeasureGroupObject>().Select(x => x.ParentCubeObject.Cube.ID).Distinct().ToList(), cancellationToken);
            else if (UpdateAnalysis && (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular || Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint))
            {
                // Each tabular table is refreshed once per call. Item1 and Item2 are added as they
                // come, and each fact's global cube dimensions are added only if no collected
                // dimension has the same table name. Example: Item1 holds Customer and the global
                // dimensions are Customer and Date, so only Date is appended.
                Logger.LogInfo("INFO_WIZ_24", true);
                var refreshDims = new List<CubeDimensionBase>();
                if (cubeDimensions.Item1!=null) refreshDims.AddRange(cubeDimensions.Item1.Cast<CubeDimensionBase>());
                if (cubeDimensions.Item2!=null) refreshDims.AddRange(cubeDimensions.Item2.Cast<CubeDimensionBase>());
                foreach (var gcd in facts.Select(x => x.GlobalCubeDimensions).SelectMany(cd => cd.GlobalCubeDimensions))
                    if (!refreshDims.Any(x => x.Table.Name == (gcd as CubeDimensionBase).Table.Name)) refreshDims.Add(gcd as CubeDimensionBase);

                // Enumerable.Cast is deferred, so a fact that is not a TabularMeasureGroupObject
                // only fails when ProcessAnalyticalModel enumerates it.
                var tabMgObjects = facts.Cast<TabularMeasureGroupObject>();

                ProcessAnalyticalModel(tabMgObjects, refreshDims, cancellationToken);
            }

        }

        /// <summary>
        /// Opens the warehouse connection and runs the setup database update, passing the
        /// instance's IsFOCloud flag.
        /// </summary>
        private void InitExecutionLogging()
        {
            if (Instance.AutoProcess)
            {
                this.Logger.LogInfo("INFO_52", true, "Updating Update Database -> setup.UpdateDatabase");
                this.DataWarehouseConnector.OpenConnection(true, false);
                this.DataWarehouseConnector.UpdateSetupDatabase(this.Instance.IsFOCloud);
                Logger.LogInfo("INFO_52", true, "Updating Update Database -> Done!");
            }
        }

        /// <summary>
        /// Works on the MeasureGroups field, not a passed list. Outside tabular modes Item1 is
        /// null, but GetDistinctDimensionObjects never reads its input there, so the result is an
        /// empty list and not an exception.
        /// </summary>
        private void CheckIfMergedTablesToUpdateLoaded(Tuple<List<ICubeDimBase>, List<ICubeDimBase>> cubeDimensions)
        {
            if (_mergedTablesLoaded) return;
            var dims = UpdateFactAndDims ? GetDistinctDimensionObjects(cubeDimensions.Item1) : new List<IDimensionObject>();

            if (!_scriptsRebuilt)
                Rebuild(MeasureGroups, dims);
            GetMergedTablesToUpdate(MeasureGroups, dims);
        }

        /// <summary>
        /// The list is cleared and the flag lowered first, so a failure partway through leaves
        /// _mergedTablesLoaded false and any later caller reloads. Only some objects have staging
        /// merges: in tabular modes, facts of type BI4Fact and dimensions of type BI4DimFromTable;
        /// in multidimensional mode, CustomFact facts. Any exception is rewrapped as ERROR_W40.
        /// </summary>
        private void GetMergedTablesToUpdate(List<IMeasureGroupObject> facts, List<IDimensionObject> dimensions)
        {
            try
            {
                this.MergedTablesToUpdate.Clear();
                _mergedTablesLoaded = false;
                foreach (var fact in facts)
                {
                    if ((this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular || this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint))
                    {
                        var tmg = fact as TabularMeasureGroupObject;
                        if (tmg.CustomizationType == CustObjType.BI4Fact) GetMergedTablesToUpdate(tmg.FactObject.Stage);
                    }
                    else
                    {
                        var tmg = fact as MeasureGroupObject;
                        if (tmg.CustomizationType == CustomizationType.CustomFact) GetMergedTablesToUpdate(tmg.FactObject.Stage);
                    }
                }

                //Determine dimension merges to update
                foreach (var dim in dimensions)
                {
                    if ((this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular || this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint))
                    {
                        var tdim = dim as TabularDimensionObject;
                        if (tdim.CustomizationType == CustObjType.BI4DimFromTable) GetMergedTablesToUpdate(tdim.DwhDimensionObject.Stage);
                    }
                    else
                    {
                        var tdim = dim as DimensionObject;
                        // In multidimensional mode, the table dimensions (new and overridden) have
                        // staging merges.
                        if (tdim.CustomizationType == CustomizationType.CustomDimFromTable || tdim.CustomizationType == CustomizationType.CustomOverridenDimFromTable)
                            GetMergedTablesToUpdate(tdim.DwhDimensionObject.Stage);
                    }
                }

                _mergedTablesLoaded = true;
            }
            catch (Exception ex) { throw new WizardException("ERROR_W40", ex.Message, ex.InnerException, "UpdateFactsService.GetMergedTablesToUpdate"); }
        }

        /// <summary>
        /// Deploys every dimension before any fact inside one warehouse connection, which the using
        /// block disposes. If OpenConnection returns false, nothing is deployed and no error is
        /// raised. Cancellation is checked before each object.
        /// </summary>
        private void DeployFactAndDimTables(List<IMeasureGroupObject> facts, List<IDimensionObject> dimObjects, BI4CancellationToken cancellationToken)
        {
            // Names the object being deployed, so a connector error can say which one failed.
            // Example: a failure on fact Sales yields "Fact: Sales", a newline, then the connector
            // message. It is emptied after the loops, so errors raised outside them carry only the
            // plain message.
            string currentDimensionFact = string.Empty;
            try
            {
                using (this.DataWarehouseConnector)
                {
                    if (this.DataWarehouseConnector.OpenConnection(true, false))
                    {
                        foreach (var dim in dimObjects)
                        {
                            currentDimensionFact = "Dimension: " + dim.BI4Name;
                            cancellationToken.ThrowIfCancellationRequested();
                            if (dim is TabularDimensionObject)
                                UpdateAlterDwhDimension(dim as TabularDimensionObject, cancellationToken);
                            else if (dim is DimensionObject)
                                UpdateAlterDwhDimension(dim as DimensionObject, cancellationToken);
                        }
                        foreach (var fact in facts)
                        {
                            currentDimensionFact = "Fact: " + fact.BI4Name;
                            cancellationToken.ThrowIfCancellationRequested();
                            if (fact is TabularMeasureGroupObject)
                                DeployDwhFact((fact as TabularMeasureGroupObject).FactObject);
                            else if (fact is MeasureGroupObject)
                                DeployDwhFact((fact as MeasureGroupObject).FactObject);
                        }
                        currentDimensionFact = string.Empty;
                    }
                }
            }
            catch (OperationCanceledException ocex) { ExceptionExtension.PreserveStackTrace(ocex); throw; }
            catch (ConnectorException cex)
            {
                if (!string.IsNullOrWhiteSpace(currentDimensionFact))
                    throw new WizardException(cex.Code, currentDimensionFact + "\n " + cex.Message, cex.InnerException, cex.MethodName);
                throw new WizardException(cex.Code, cex.Message, cex.InnerException, cex.MethodName);
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W41", ex.Message, ex.InnerException, "UpdateDimensionsService.DeployFactTables");
            }
        }

        /// <summary>
        /// Runs the fact's create, truncate and load scripts in that order. The logged names come
        /// from the CreateTable script's file name generator with sequence numbers 1, 2 and 3,
        /// under the warehouse folder joined with the table name.
        /// </summary>
        private void DeployDwhFact(FactObjectCore fact)
        {
            //Calculate path for setup.DWT scripts
            var dim1Path = Path.Combine(FileHelper.GetFolderByModuleType(InstanceFolderType.Datawarehouse, this.Instance.InstancePath), fact.DWHTableName);

            //Create table
            Logger.LogInfo("INFO_52", fact.FactScripts.CreateTable.GenerateScriptFileName(dim1Path, 1));
            var fullScript = fact.FactScripts.CreateTable.Script;
            this.DataWarehouseConnector.ExecuteSqlScripts(fullScript, true);

            //Truncate Fact
            Logger.LogInfo("INFO_52", fact.FactScripts.CreateTable.GenerateScriptFileName(dim1Path, 2));
            fullScript = fact.FactScripts.Truncate.Script;
            this.DataWarehouseConnector.ExecuteSqlScripts(fullScript, true);

            //Load Fact
            Logger.LogInfo("INFO_52", fact.FactScripts.CreateTable.GenerateScriptFileName(dim1Path, 3));
            fullScript = fact.FactScripts.Load.Script;
            this.DataWarehouseConnector.ExecuteSqlScripts(fullScript, true);

            //Restart watermark on associated Dates tables to load all records again
            Logger.LogInfo("INFO_52", string.Format("Updating setup.DWTableSourceTable for fact table {0}", fact.DWHTableName));
            // Clearing MaxTimestamp and LastLoad for every source row linked to this table makes
            // the next load read all source records again. Single quotes in the table name are
            // doubled, so O'Hare becomes O''Hare inside the literal.
            fullScript = string.Format("UPDATE dwst SET MaxTimestamp = NULL, LastLoad = NULL FROM setup.DWTableSourceTable dwst LEFT OUTER JOIN setup.DWTable dwt ON dwst.DWTableID = dwt.DWTableID WHERE dwt.TableName = '{0}'", fact.DWHTableName?.Replace("'", "''"));
            this.DataWarehouseConnector.ExecuteSqlScript(fullScript, true);

        }

        /// <summary>
        /// Every fact must be a MeasureGroupObject, because the foreach cast throws otherwise. The
        /// database is refreshed after the data source views are filled, and each cube is then sent
        /// as a clone of the wizard's object.
        /// </summary>
        private void UpdateAnalyticalMeasureGroups(List<IMeasureGroupObject> facts, BI4CancellationToken cancellationToken)
        {
            try
            {
                // One module per cube holding the facts, with the facts' warehouse tables for its
                // data source view; the cube is then replaced on the server by the wizard's cube.
                var analyticalModules = new List<AnalyticalModule>();
                foreach (MeasureGroupObject fact in facts)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Facts are grouped by cube object reference. Example: facts A and B in cube
                    // Sales and C in cube Finance give two modules, Sales listing "schema.A" and
                    // "schema.B".
                    var module = analyticalModules.FirstOrDefault(x => x.AnalyticalObject == fact.ParentCubeObject.Cube);
                    if (module == null) analyticalModules.Add(module = new AnalyticalModule() { AnalyticalObject = fact.ParentCubeObject.Cube });
                    module.AnalyticalDsvTableName.Add(fact.FactObject.Schema + "." + fact.FactObject.DWHTableName);
                }

                using (this.AnalysisConnector)
                {
                    // If the connection fails, nothing is updated and no exception is raised.
                    if (this.AnalysisConnector.ConnectToDatabase(""))
                    {
                        foreach (var analyticalModule in analyticalModules)
                            ((IAnalysisDatabaseConnector)this.AnalysisConnector).FillDatasourceViews(analyticalModule.AnalyticalDsvTableName, this.Instance.WarehouseDataSource);

                        if (this.AnalysisConnector.AnalysisDatabaseCore != null)
                            this.AnalysisConnector.AnalysisDatabaseCore.Refresh(true);

                        foreach (var analyticalModule in analyticalModules)
                        {
                            Logger.LogInfo("INFO_81", analyticalModule.AnalyticalObject.Name);
                            ((IAnalysisDatabaseConnector)this.AnalysisConnector).AddCube((analyticalModule.AnalyticalObject as Microsoft.AnalysisServices.Cube).Clone());
                        }
                        Logger.LogInfo("INFO_107", true);
                    }
                }
            }
            catch (OperationCanceledException ocex) { ExceptionExtension.PreserveStackTrace(ocex); throw; }
            catch (AnalysisConnectorException acex)
            {
                throw new WizardException(acex.Code, acex.Message, acex.InnerException, acex.MethodName);
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W41", ex.Message, ex.InnerException, "UpdateFactsService.UpdateAnalyticalMeasureGroups");
            }
        }

        /// <summary>
        /// Refreshes the connected tabular database, then hands the facts and dimensions to the
        /// tabular connector's UpdateFacts. Both casts are deferred, so a wrong object type
        /// surfaces inside that call and is rewrapped as ERROR_W41.
        /// </summary>
        private void UpdateAnalyticalModel(List<IMeasureGroupObject> facts, List<IDimensionObject> dimObjects, BI4CancellationToken cancellationToken)
        {
            try
            {
                using (this.AnalysisConnector)
                {
                    if (this.AnalysisConnector.ConnectToDatabase(""))
                    {
                        //Refresh the analysis database
                        if (this.AnalysisConnector.AnalysisDatabaseCore != null)
                            this.AnalysisConnector.AnalysisDatabaseCore.Refresh(true);

                        var tabDimObjects = dimObjects.Cast<TabularDimensionObject>();
                        var tabMgObjects = facts.Cast<TabularMeasureGroupObject>();

                        cancellationToken.ThrowIfCancellationRequested();
                        Logger.LogInfo("INFO_107", true);
                        (this.AnalysisConnector as ITabularDatabaseConnector).UpdateFacts(tabMgObjects, tabDimObjects);

                    }
                }
            }
            catch (OperationCanceledException ocex) { ExceptionExtension.PreserveStackTrace(ocex); throw; }
            catch (AnalysisConnectorException acex)
            {
                throw new WizardException(acex.Code, acex.Message, acex.InnerException, acex.MethodName);
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W41", ex.Message, ex.InnerException, "UpdateDimensionsService.UpdateAnalyticalModel");
            }
        }

        /// <summary>
        /// Builds one custom execution plan from steps already present in the instance plans, runs
        /// it on an open warehouse connection, then rebuilds indexes for the fact tables. The SSIS
        /// plans are the source when IsSSISEditPFEnabled is set. Dimension steps are added only in
        /// tabular modes, so in multidimensional mode the plan holds fact steps alone.
        /// </summary>
        private void ProcessDwhFacts(List<IMeasureGroupObject> facts, List<IDimensionObject> dimObjects, BI4CancellationToken cancellationToken, bool processIncremental)
        {
            var execPlan = new ProcessExecutionPlan();
            try
            {
                var execPlans = (Instance.IsSSISEditPFEnabled) ? Instance.ProcessExecutionSSISPlans : Instance.ProcessExecutionPlans;

                //Fill Exec Plan with Detail Dimension scripts
                foreach (var dim in dimObjects)
                {
                    foreach (var processExecutionPlan in Instance.ProcessExecutionPlans)
                    {
                        if (this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular || this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                            AddDwhDimProcessStepsToExecPlan((dim as TabularDimensionObject).DwhDimensionObject, execPlans, execPlan);
                    }
                }

                //Fill Exec Plan with Fact scripts
                var factTableNamesUpdated = new List<String>();
                foreach (var fact in facts)
                {
                    foreach (var processExecutionPlan in Instance.ProcessExecutionPlans)
                    {
                        if (fact is TabularMeasureGroupObject)
                        {
                            AddFactProcessStepsToExecPlan((fact as TabularMeasureGroupObject).FactObject, execPlans, execPlan);
                            factTableNamesUpdated.Add((fact as TabularMeasureGroupObject).FactObject.DWHTableName);
                        }
                        else if (fact is MeasureGroupObject)
                        {
                            AddFactProcessStepsToExecPlan((fact as MeasureGroupObject).FactObject, execPlans, execPlan);
                            factTableNamesUpdated.Add((fact as MeasureGroupObject).FactObject.DWHTableName);
                        }
                    }
                }
                cancellationToken.ThrowIfCancellationRequested();

                //Process custom script execution plan loaded on object memory
                using (this.DataWarehouseConnector)
                {
                    if (this.DataWarehouseConnector.OpenConnection(true, false))
                    {
                        // Uses the ProcessIncremental property rather than the processIncremental
                        // parameter.
                        this.ProcessService.ProcessDwhCustomExecutionPlan(execPlan, cancellationToken, ProcessIncremental);
                        // The row count is read from the process service after the plan has run,
                        // so it reflects this run.
                        LastProcessedFact = new Tuple<String, Int32>(facts.LastOrDefault().BI4Name, (this.ProcessService as ProcessService).ProcessDwh.TotalUpdatedOrInsertedLast);
                        // setup.CreateFactTableIndex is called once per collected table name, each
                        // passed as the TableList parameter.
                        foreach (var ftn in factTableNamesUpdated)
                            this.DataWarehouseConnector.ExecuteProcedureWithParams("setup.CreateFactTableIndex", new SqlParameter("TableList", ftn));
                    }
                }
            }
            catch (OperationCanceledException ocex) { ExceptionExtension.PreserveStackTrace(ocex); throw; }
            catch (ConnectorException cex) { throw new WizardException(cex.Code, cex.Message, cex.InnerException, cex.MethodName); }
            catch (BI4Exception bex) { throw new WizardException(bex.Code, bex.Message, bex.InnerException, bex.MethodName); }
            catch (Exception ex) { throw new WizardException("ERROR_W41", ex.Message, ex.InnerException, "UpdateDimensionsService.ProcessDwhDimensions"); }
        }

        /// <summary>
        /// Copies matching steps from each source plan into processPlan: first the fact's truncate
        /// procedure, then its load procedure, so truncate comes before load. A step qualifies only
        /// if it is included, belongs to the Fact module and its script name equals the procedure
        /// name. A script name already in processPlan is skipped. Example: if plans P1 and P2 both
        /// hold the truncate step, only P1's copy is added.
        /// </summary>
        private void AddFactProcessStepsToExecPlan(FactObjectCore fact,
            IEnumerable<ProcessExecutionPlan> execPlans, ProcessExecutionPlan processPlan)
        {
            foreach (var dimensionExecutionPlan in execPlans)
            {
                IEnumerable<ProcessExecutionStep> execSteps = null;
                //Add Fact truncate
                string sqlText = fact.GetTruncateProcedureNameQ();
                execSteps = dimensionExecutionPlan.Steps.Where(x => x.SqlText.ScriptName == sqlText && x.ModuleType.ModuleName == EModuleType.Fact.ToString() && x.IsIncluded);
                foreach (var execStep in execSteps)
                    if (!processPlan.Steps.Select(x => x.SqlText.ScriptName).Contains(execStep.SqlText.ScriptName))
                        processPlan.Steps.Add(execStep);
                //Fact load
                sqlText = fact.GetLoadProcedureNameQ();
                execSteps = dimensionExecutionPlan.Steps.Where(x => x.SqlText.ScriptName == sqlText && x.ModuleType.ModuleName == EModuleType.Fact.ToString() && x.IsIncluded);
                foreach (var execStep in execSteps)
                    if (!processPlan.Steps.Select(x => x.SqlText.ScriptName).Contains(execStep.SqlText.ScriptName))
                        processPlan.Steps.Add(execStep);
            }
        }


        /// <summary>
        /// Gathers distinct dimension table names, then appends fact table names without
        /// deduplication (null when a fact has no Table), and sends them all in one full refresh.
        /// Cancellation is checked only after the refresh returns.
        /// </summary>
        private void ProcessAnalyticalModel(IEnumerable<TabularMeasureGroupObject> tabMgObjects,IEnumerable<CubeDimensionBase> cubeDimensions, BI4CancellationToken cancellationToken)
        {
            if (this.AnalysisConnector.ConnectToDatabase(""))
            {
                var tables = new List<String>();
                foreach (var tcd in cubeDimensions)
                {
                    if (!tables.Contains(tcd.Table.Name))
                        tables.Add(tcd.Table.Name);
                }
                tables.AddRange(tabMgObjects.Select(x => x.Table?.Name));
                (this.AnalysisConnector as ITabularDatabaseConnector).ProcessTables(tables, RefreshType.Full);
                cancellationToken.ThrowIfCancellationRequested();
            }
        }


        /// <summary>
        /// Collect the list of Cube Dimension required to update to modify DWH Tables, Stage Merged Tables, 
        /// SSAS Dimension and Tabular model Tables
        /// </summary>
        /// <param name="facts"></param>
        /// <returns></returns>
        private Tuple<List<ICubeDimBase>, List<ICubeDimBase>> CollectCubeDimensions(List<IMeasureGroupObject> facts)
        {
            // Tabular modes return two lists from the tabular database object: dimensions to
            // redeploy, and dimensions only to refresh. See ExecuteUpdateNow.
            if (this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular ||
                this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
            {
                return this.WizardDataSources.DataSource.TabularDatabaseObject.GetCubeDimensionsUsedOnFacts(facts);
            }
            // Other modes collect no cube dimensions.
            return new Tuple<List<ICubeDimBase>, List<ICubeDimBase>>(null, null);
        }

        /// <summary>
        /// Deduplicates by object reference. Example: three cube dimensions pointing to two
        /// dimension objects yield two entries. Outside tabular modes the result is empty and the
        /// input, even null, is never read.
        /// </summary>
        private List<IDimensionObject> GetDistinctDimensionObjects(List<ICubeDimBase> cubeDimensions)
        {
            var dimObjects = new List<IDimensionObject>();
            if (this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular ||
                this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
            {
                foreach (var cd in cubeDimensions)
                {
                    var tabCubeDim = cd as CubeDimensionBase;
                    if (!dimObjects.Any(x => x == tabCubeDim.DimensionObject)) dimObjects.Add(tabCubeDim.DimensionObject);
                }
            }

            return dimObjects;
        }

        #endregion

    }
}
