/*
 * Deploys and then processes a batch of dimension objects, and optionally cubes, across the stage,
 * data warehouse and analysis layers of an instance. Callers queue objects with
 * AddObjectsToUpdate, run ExecuteUpdateNow, and reset the queued state with ClearObjectsToUpdate.
 * The flags Deploy, Process, UpdateStage, UpdateDwh and UpdateAnalysis come from
 * WizardUpdateServiceBase and pick which steps run. The instance target mode picks the object
 * type: tabular and Power BI XMLA endpoint modes treat every item as TabularDimensionObject, and
 * multidimensional mode treats it as DimensionObject. Most failures reach the caller as
 * WizardException, while cancellation is rethrown unwrapped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RenveRex.Common;
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Interface;
using Microsoft.AnalysisServices;
using System.ComponentModel.Composition;
using RenveRex.Model.Interface.Services;
using RenveRex.Tasking;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using ITabularDatabaseConnector = RenveRex.Model.Interface.ITabularDatabaseConnector;
using IAnalysisDatabaseConnector = RenveRex.Model.Interface.IAnalysisDatabaseConnector;
using RenveRex.Utility.Exceptions;
using Microsoft.AnalysisServices.Tabular;
using TabularDatabaseConnector = RenveRex.SqlConnector.TabularDatabaseConnector;
namespace RenveRex.Service.Customization
{
    /// <summary>
    /// Registered with MEF under the IUpdateDimensionsService contract, so a composition container
    /// can resolve it by that interface.
    /// </summary>
    [Export(typeof(RenveRex.Model.Interface.Services.IUpdateDimensionsService))]
    public class UpdateDimensionsService : WizardUpdateServiceBase, IUpdateDimensionsService
    {
        /// <summary>
        /// Queue of dimensions to deploy or process. Its items must match the target mode:
        /// TabularDimensionObject in tabular and XMLA endpoint modes, DimensionObject otherwise.
        /// Any other type fails with a cast or null error, which is then wrapped as a
        /// WizardException.
        /// </summary>
        private List<IDimensionObject> Dimensions { get; set; } = new List<IDimensionObject>();

        /// <summary>
        /// Cubes are read only by multidimensional processing, which processes them after the
        /// queued dimensions.
        /// </summary>
        private List<Cube> Cubes { get; set; } = new List<Cube>();

        /// <summary>
        /// Maps a dimension's BI4Name to the names of the model tables on the "from" side of
        /// relationships that point at it. It is filled only in tabular and XMLA endpoint modes,
        /// for dimensions whose warehouse update reported true.
        /// </summary>
        public Dictionary<string, List<string>> DimsWithRelatedFacts { get; } = new Dictionary<string, List<string>>();

        /// <summary>
        /// Holds the BI4Name of the last queued dimension, or null for an empty queue, paired with
        /// ProcessDwh.TotalUpdatedOrInsertedLast after warehouse processing. It is reset to null by
        /// ClearObjectsToUpdate.
        /// </summary>
        public Tuple<string, int> LastProcessedDimension { get; set; }

        /// <summary>
        /// All dependencies go straight to the base class; this type adds no state beyond its own
        /// queues.
        /// </summary>
        [System.ComponentModel.Composition.ImportingConstructor]
        public UpdateDimensionsService(IGlobal app, ILoggerService logger, IConnector connector,
            ICustomizationService customizationService, IProcessService processService,
            IWizardDataSources wizardDataSources)
            : base(logger, app, connector, customizationService, processService, wizardDataSources)
        {
        }

        #region Methods

        /// <summary>
        /// Deployment runs before processing, so when both flags are set the processing step works
        /// on the objects that were just updated. A non-null param that is not a
        /// BI4CancellationToken throws InvalidCastException here, before anything is logged.
        /// </summary>
        public override void ExecuteUpdateNow(object param)
        {
            var cancelationToken = param == null ? new BI4CancellationToken() : (BI4CancellationToken)param;

            // Cleared at the start of each run so the map only holds this run's results. Without
            // this, a dimension already recorded by an earlier run would make Dictionary.Add throw
            // on its key.
            DimsWithRelatedFacts.Clear();

            // The list is created non-null and ClearObjectsToUpdate only empties it. An empty
            // queue therefore still goes through every enabled step, just with no items.
            if (this.Dimensions != null)
            {
                Logger.LogInfo("INFO_WIZ_10", true);

                if (this.Deploy)
                {
                    this.UpdateDimensions(this.Dimensions, cancelationToken);
                    Logger.LogInfo("INFO_WIZ_11", true);
                }

                if (this.Process)
                {
                    this.ProcessUpdatedDimensions(this.Dimensions, this.Cubes, cancelationToken);
                    Logger.LogInfo("INFO_WIZ_12", true);
                }
            }
        }

        /// <summary>
        /// The base state is cleared first, then the dimension and cube queues, the last-processed
        /// marker and the related-facts map.
        /// </summary>
        public override void ClearObjectsToUpdate()
        {
            base.ClearObjectsToUpdate();

            this.Dimensions?.Clear();
            this.Cubes?.Clear();
            LastProcessedDimension = null;
            this.DimsWithRelatedFacts?.Clear();
        }

        /// <summary>
        /// Appends to the existing queues, so repeated calls accumulate and duplicates are kept. A
        /// null dimensions list makes AddRange throw, while a null cubes list is simply skipped.
        /// </summary>
        public void AddObjectsToUpdate(List<IDimensionObject> dimensions, List<Cube> cubes = null)
        {
            this.Dimensions.AddRange(dimensions);
            if (cubes != null) this.Cubes.AddRange(cubes);
        }

        /// <summary>
        /// The steps run in a fixed order: rebuild the in-memory objects, save scripts and
        /// configurations, reload the selected process execution plan, then update stage, warehouse
        /// and analysis in turn. The related-facts lookup runs last, against the model as it stands
        /// after the analysis update.
        /// </summary>
        private void UpdateDimensions(List<IDimensionObject> dimensions, BI4CancellationToken cancelationToken)
        {
            // Stays null unless the warehouse step runs, and in that case the related-facts
            // collection below is skipped.
            List<IDimensionObject> differentDimensions = null; //wizard functional for different db

            Rebuild(dimensions);

            this.SaveScriptsAndConfigurations(dimensions, cancelationToken);

            this.WizardDataSources.ReloadSelectedProcessExecutionPlan();

            if (this.UpdateStage)
            {
                this.GetMergedTablesToUpdate(dimensions);
                this.UpdateMergedTablesOnStage(cancelationToken);
            }

            if (this.UpdateDwh)
            {
                differentDimensions = this.UpdateAlterDwhDimensions(dimensions, cancelationToken);
            }

            // The analysis update needs both the UpdateAnalysis flag and a non-null instance
            // reached through WizardDataSources.App. Multidimensional mode updates dimension
            // structures, while the tabular modes push the whole set to the model in one call.
            if (this.UpdateAnalysis && this.WizardDataSources?.App?.Instance != null)
            {
                if (this.WizardDataSources.App.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_MultiDim)
                    this.UpdateAnalyticalDimensions(dimensions, cancelationToken);
                else if (this.WizardDataSources.App.Instance.InstanceTargetMode ==
                         InstanceTargetMode.Analysis_Tabular ||
                         this.Instance.InstanceTargetMode ==
                         InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                {
                    this.UpdateAnalyticalModel(dimensions, cancelationToken);
                }
            }

            // Runs whether or not UpdateAnalysis is set, so the lookup reads relationships from
            // whatever model the analysis connector reaches.
            if (this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular ||
                this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
            {
                if (differentDimensions != null)
                    this.CollectDimensionsRelatedFacts(differentDimensions.Cast<TabularDimensionObject>());
            }
        }

        /// <summary>
        /// Processing follows the same stage, warehouse, analysis order and the same flags as
        /// deployment.
        /// </summary>
        private void ProcessUpdatedDimensions(List<IDimensionObject> dimensions, List<Cube> cubes, BI4CancellationToken cancelationToken)
        {
            if (this.UpdateStage)
            {
                this.ProcessMergedTablesOnStage(cancelationToken, false);
            }

            if (this.UpdateDwh)
            {
                this.ProcessDwhDimensions(dimensions, cancelationToken);
            }

            if (this.UpdateAnalysis && this.WizardDataSources?.App?.Instance != null)
            {
                if (this.WizardDataSources.App.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_MultiDim)
                    this.ProcessAnalyticalDimensions(dimensions, cubes, cancelationToken);
                else if (this.WizardDataSources.App.Instance.InstanceTargetMode ==
                         InstanceTargetMode.Analysis_Tabular ||
                         this.Instance.InstanceTargetMode ==
                         InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                {
                    this.ProcessAnalyticalModel(dimensions, cancelationToken);
                }
            }
        }

        /// <summary>
        /// MergedTablesToUpdate is cleared first so only this batch contributes. Each dimension
        /// hands the Stage of its DwhDimensionObject to the base overload. Any failure, including
        /// an item of the wrong type, becomes ERROR_W40; the original exception's InnerException is
        /// passed on, not the exception itself.
        /// </summary>
        private void GetMergedTablesToUpdate(List<IDimensionObject> dimensions)
        {
            try
            {
                this.MergedTablesToUpdate.Clear();
                foreach (var dim in dimensions)
                {
                    if (this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular ||
                        this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                        base.GetMergedTablesToUpdate(((dim as TabularDimensionObject))
                            .DwhDimensionObject.Stage);
                    else
                        base.GetMergedTablesToUpdate(
                            (dim as RenveRex.Model.CustomizationModuleRepository.DimensionObject).DwhDimensionObject.Stage);
                }
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W40", ex.Message, ex.InnerException, "UpdateDimensionsService.GetMergedTablesToUpdate");
            }
        }

        /// <summary>
        /// The warehouse connector is opened once for the whole batch and disposed when the using
        /// block ends. If OpenConnection returns false, the loop is skipped and an empty list comes
        /// back. In tabular and XMLA endpoint modes the list holds the dimensions whose
        /// per-dimension update returned true. In multidimensional mode that return value is
        /// ignored, so the list is always empty.
        /// </summary>
        private List<IDimensionObject> UpdateAlterDwhDimensions(List<IDimensionObject> dimensions, BI4CancellationToken cancelToken)
        {
            try
            {
                List<IDimensionObject> differentDimensions = new List<IDimensionObject>();

                using (this.DataWarehouseConnector)
                {
                    if (this.DataWarehouseConnector.OpenConnection())
                    {
                        foreach (var dimension in dimensions)
                        {
                            // Cancellation is checked before each dimension. On cancel, dimensions
                            // already altered stay altered and the rest are left untouched.
                            cancelToken.ThrowIfCancellationRequested();

                            if (this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular ||
                                this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                            {
                                if (UpdateAlterDwhDimension(dimension as TabularDimensionObject
                                    , cancelToken))
                                    differentDimensions.Add(dimension); //wizard functional for different db
                            }
                            else
                                UpdateAlterDwhDimension(dimension as
                                                            RenveRex.Model.CustomizationModuleRepository.DimensionObject
                                    , cancelToken);
                        }
                    }
                }
                return differentDimensions;
            }
            catch (OperationCanceledException ex)
            {
                // The cancellation catch comes before the general one, so a cancel reaches the
                // caller as OperationCanceledException rather than ERROR_W41.
                ex.PreserveStackTrace();
                throw;
            }
            catch (ConnectorException cEx)
            {
                // Connector failures keep their own code and method name instead of the generic
                // ERROR_W41.
                throw new WizardException(cEx.Code, cEx.Message, cEx.InnerException, cEx.MethodName);
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W41", ex.Message, ex.InnerException, "UpdateDimensionsService.UpdateAlterDwhDimensions");
            }
        }

        /// <summary>
        /// Builds a single ProcessExecutionPlan for the whole batch, then runs it once. The plans
        /// the steps are drawn from depend on IsSSISEditPFEnabled.
        /// </summary>
        private void ProcessDwhDimensions(List<IDimensionObject> dimensions, BI4CancellationToken cancelToken)
        {
            ProcessExecutionPlan execPlan = new ProcessExecutionPlan();
            try
            {
                var instanceProcessExecutionPlans =
                    this.Instance.IsSSISEditPFEnabled
                        ? this.Instance.ProcessExecutionSSISPlans
                        : this.Instance.ProcessExecutionPlans;
                foreach (var dimension in dimensions)
                {
                    // The loop variable is not used in the body. Each dimension's steps are
                    // therefore requested once per entry of Instance.ProcessExecutionPlans,
                    // whatever the SSIS flag says. With no entries, execPlan stays empty.
                    foreach (var processPlan in this.Instance.ProcessExecutionPlans)
                    {
                        if (this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular ||
                            this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                            this.AddDwhDimProcessStepsToExecPlan(((dimension as TabularDimensionObject))
                                .DwhDimensionObject, instanceProcessExecutionPlans, execPlan);
                        else
                            this.AddDwhDimProcessStepsToExecPlan(
                                (dimension as RenveRex.Model.CustomizationModuleRepository.DimensionObject).DwhDimensionObject,
                                instanceProcessExecutionPlans, execPlan);
                    }

                }

                // Cancellation is checked once, after the plan is built and before anything runs.
                cancelToken.ThrowIfCancellationRequested();

                // The connector is disposed after the plan runs; this method does not open it
                // itself.
                using (this.DataWarehouseConnector)
                {
                    this.ProcessService.ProcessDwhCustomExecutionPlan(execPlan, cancelToken, false);
                    // The injected IProcessService must be the concrete ProcessService. Otherwise
                    // the `as` cast yields null, the member access fails, and the error is
                    // reported as ERROR_W41.
                    LastProcessedDimension = new Tuple<string, int>(dimensions.LastOrDefault()?.BI4Name, (this.ProcessService as ProcessService).ProcessDwh.TotalUpdatedOrInsertedLast);
                }

            }
            catch (OperationCanceledException ex)
            {
                ex.PreserveStackTrace();
                throw;
            }
            catch (ConnectorException cEx)
            {
                throw new WizardException(cEx.Code, cEx.Message, cEx.InnerException, cEx.MethodName);
            }
            catch (BI4Exception biEx)
            {
                throw new WizardException(biEx.Code, biEx.Message, biEx.InnerException, biEx.MethodName);
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W41", ex.Message, ex.InnerException, "UpdateDimensionsService.ProcessDwhDimensions");
            }
        }

        /// <summary>
        /// For multidimensional mode, this collects the data source view tables each dimension
        /// reads, fills those views, refreshes the database and then adds attributes and
        /// hierarchies. Every item must be a DimensionObject, because the direct cast below throws
        /// otherwise.
        /// </summary>
        private void UpdateAnalyticalDimensions(List<IDimensionObject> dimensions, BI4CancellationToken cancelToken)
        {
            try
            {
                List<AnalyticalModule> analyticalModules = new List<AnalyticalModule>();

                foreach (var dim in dimensions)
                {
                    var dimension = (RenveRex.Model.CustomizationModuleRepository.DimensionObject)dim;
                    List<string> dsvTables = new List<string>();

                    // Cancellation is checked only while collecting, once per dimension. The
                    // connector calls further down run without any check.
                    cancelToken.ThrowIfCancellationRequested();
                    //Dim optimization added -> select just for help, dim tables
                    foreach (DimensionAttribute att in dimension.Dimension.Attributes)
                    {
                        foreach (DataItem item in att.KeyColumns)
                        {
                            if (item.Source is ColumnBinding)
                            {
                                ColumnBinding binding = item.Source as ColumnBinding;
                                // The TableID is split at its first underscore only. For example,
                                // "dim_Customer" gives "dim" and "Customer", and "Help_Date_Ext"
                                // gives "Help" and "Date_Ext". A TableID with no underscore yields
                                // one part and is ignored.
                                var splittedResult = binding.TableID.Split(new[] { '_' }, 2);
                                if (splittedResult.Length == 2)
                                {
                                    var dsvTableName = string.Empty;
                                    // The prefix is compared case-insensitively. HELP is tested
                                    // before DIM, so a prefix containing both goes to help, and a
                                    // prefix containing neither adds nothing.
                                    if (splittedResult[0].ToUpper().Contains("HELP"))
                                    {
                                        dsvTableName = "help." + splittedResult[1];
                                        if (!dsvTables.Contains(dsvTableName))
                                            dsvTables.Add(dsvTableName);
                                    }
                                    else if (splittedResult[0].ToUpper().Contains("DIM"))
                                    {
                                        dsvTableName = "dim." + splittedResult[1];
                                        if (!dsvTables.Contains(dsvTableName))
                                            dsvTables.Add(dsvTableName);
                                    }
                                }
                            }
                        }

                    }

                    // Pairs the AMO Dimension with its distinct view table names, for example
                    // "dim.Customer" and "help.Date_Ext".
                    AnalyticalModule adim = new AnalyticalModule()
                    {
                        AnalyticalObject = dimension.Dimension,
                        AnalyticalDsvTableName = dsvTables //wizard functional for different db          
                    };
                    // If the same dimension ID appears twice in the batch, the later module
                    // replaces the earlier one at its original position. The list therefore holds
                    // one module per ID, in order of first appearance.
                    var existingModule = analyticalModules.LastOrDefault(x => x.AnalyticalObject.ID == adim.AnalyticalObject.ID);
                    if (existingModule != null)
                    {
                        int index = analyticalModules.IndexOf(existingModule);
                        analyticalModules.RemoveAt(index);
                        analyticalModules.Insert(index, adim);
                    }
                    else
                        analyticalModules.Add(adim);
                }

                // The analysis connector is disposed at the end of the block. If ConnectToDatabase
                // returns false, nothing is filled or added and no error is raised.
                using (this.AnalysisConnector)
                {
                    if (this.AnalysisConnector.ConnectToDatabase())
                    {

                        this.Logger.LogInfo("INFO_WIZ_15", true);
                        // All data source views are filled first. Refresh(true) then reloads the
                        // database object and its children from the server, and only after that
                        // are attributes and hierarchies added.
                        foreach (var analyticalModule in analyticalModules)
                            ((IAnalysisDatabaseConnector)this.AnalysisConnector).FillDatasourceViews(
                                analyticalModule.AnalyticalDsvTableName, this.Instance.WarehouseDataSource);

                        if (this.AnalysisConnector.AnalysisDatabaseCore != null)
                            this.AnalysisConnector.AnalysisDatabaseCore.Refresh(true);

                        foreach (var analyticalModule in analyticalModules)
                        {
                            // A clone of each Dimension is handed to the connector, so the object
                            // kept in the module is not the one passed along.
                            this.Logger.LogInfo("INFO_WIZ_16", new[] { analyticalModule.AnalyticalObject.Name });
                            ((IAnalysisDatabaseConnector)this.AnalysisConnector)
                                .AddAtributesAndHierarchiesToDimension(
                                    (analyticalModule.AnalyticalObject as Dimension).Clone());
                        }

                        this.Logger.LogInfo("INFO_107", true);
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                ex.PreserveStackTrace();
                throw;
            }
            catch (AnalysisConnectorException ancEx)
            {
                throw new WizardException(ancEx.Code, ancEx.Message, ancEx.InnerException, ancEx.MethodName);
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W41", ex.Message, ex.InnerException, "UpdateDimensionsService.UpdateAnalyticalDimensions");
            }
        }

        /// <summary>
        /// Tabular and XMLA endpoint deployment: one connector call receives the whole batch.
        /// Cancellation is checked once, before that call, and the connector is disposed
        /// afterwards.
        /// </summary>
        private void UpdateAnalyticalModel(List<IDimensionObject> dimensions, BI4CancellationToken cancelToken)
        {
            try
            {
                using (this.AnalysisConnector)
                {
                    if (this.AnalysisConnector.ConnectToDatabase())
                    {
                        // Cast is lazy, so an item of the wrong type only throws when the
                        // connector enumerates it. That InvalidCastException is then reported as
                        // ERROR_W41.
                        IEnumerable<TabularDimensionObject> tDims = dimensions.Cast<TabularDimensionObject>();

                        cancelToken.ThrowIfCancellationRequested();
                        this.Logger.LogInfo("INFO_107", true);
                        ((ITabularDatabaseConnector)this.AnalysisConnector).UpdateDimensions(tDims);
                    }
                }

            }
            catch (OperationCanceledException ex)
            {
                ex.PreserveStackTrace();
                throw;
            }
            catch (AnalysisConnectorException ancEx)
            {
                throw new WizardException(ancEx.Code, ancEx.Message, ancEx.InnerException, ancEx.MethodName);
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W41", ex.Message, ex.InnerException, "UpdateDimensionsService.UpdateAnalyticalModel");
            }
        }

        /// <summary>
        /// Dimension processing runs before cube processing. The connector is not wrapped in a
        /// using here, so this method does not dispose it. An empty cube list still leads to a
        /// ProcessCubes call with no IDs.
        /// </summary>
        private void ProcessAnalyticalDimensions(List<IDimensionObject> dimensions, List<Cube> cubes,
            BI4CancellationToken cancelToken)
        {
            try
            {
                if (this.AnalysisConnector.ConnectToDatabase())
                {
                    List<string> dimensionIds = new List<string>();

                    foreach (var dim in dimensions)
                    {
                        // A direct cast, so an item that is not a DimensionObject throws
                        // InvalidCastException and is reported as ERROR_W41.
                        var dimension = (RenveRex.Model.CustomizationModuleRepository.DimensionObject)dim;
                        dimensionIds.Add(dimension.Dimension.ID);
                    }

                    this.ProcessService.ProcessDimensions(dimensionIds, cancelToken);

                    var cubeIds = new List<string>();
                    cubes.ForEach(x => cubeIds.Add(x.ID));

                    this.ProcessService.ProcessCubes(cubeIds, cancelToken);
                }
            }
            catch (OperationCanceledException ex)
            {
                ex.PreserveStackTrace();
                throw;
            }
            catch (AnalysisConnectorException ancEx)
            {
                throw new WizardException(ancEx.Code, ancEx.Message, ancEx.InnerException, ancEx.MethodName);
            }
            catch (BI4Exception biEx)
            {
                throw new WizardException(biEx.Code, biEx.Message, biEx.InnerException, biEx.MethodName);
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W41", ex.Message, ex.InnerException, "UpdateDimensionsService.ProcessAnalyticalDimensions");
            }
        }

        /// <summary>
        /// Each pass of the loop sends the whole batch to ProcesDimensions, so three dimensions
        /// mean three calls, each carrying all three. An empty list makes no call, and cancellation
        /// is checked before each call.
        /// </summary>
        private void ProcessAnalyticalModel(List<IDimensionObject> dimensions, BI4CancellationToken cancelToken)
        {
            try
            {
                if (this.AnalysisConnector.ConnectToDatabase())
                {
                    foreach (TabularDimensionObject dim in dimensions)
                    {
                        IEnumerable<TabularDimensionObject> tDims = dimensions.Cast<TabularDimensionObject>();

                        cancelToken.ThrowIfCancellationRequested();
                        ((ITabularDatabaseConnector)this.AnalysisConnector).ProcesDimensions(tDims);
                    }
                }

            }
            catch (OperationCanceledException ex)
            {
                ex.PreserveStackTrace();
                throw;
            }
            catch (AnalysisConnectorException ancEx)
            {
                throw new WizardException(ancEx.Code, ancEx.Message, ancEx.InnerException, ancEx.MethodName);
            }
            catch (Exception ex)
            {
                throw new WizardException("ERROR_W41", ex.Message, ex.InnerException, "UpdateDimensionsService.ProcessAnalyticalModel");
            }
        }

        /// <summary>
        /// The connector is cast to the concrete SqlConnector TabularDatabaseConnector to reach its
        /// Model. For each dimension, every relationship whose ToTable name equals its BI4Name adds
        /// that relationship's FromTable name. For example, Sales→Customer and Returns→Customer
        /// produce "Customer": ["Sales", "Returns"]. Two relationships from the same table list it
        /// twice. A dimension with no such relationship gets no entry, and a BI4Name repeated in
        /// one batch makes Add throw. Failures here are not wrapped.
        /// </summary>
        private void CollectDimensionsRelatedFacts(IEnumerable<TabularDimensionObject> dimensions)
        {
            if (dimensions != null && dimensions.Any())
            {
                if (this.AnalysisConnector.ConnectToDatabase())
                {
                    var model = (this.AnalysisConnector as TabularDatabaseConnector).Model;

                    foreach (TabularDimensionObject dimObject in dimensions)
                    {
                        var relatedRelationships = model.Relationships.Where(x =>
                            x.ToTable.Name == dimObject.BI4Name);
                        if (relatedRelationships != null && relatedRelationships.Any())
                        {
                            List<string> factNames = new List<string>();
                            foreach (var rel in relatedRelationships)
                                factNames.Add(rel.FromTable.Name);

                            this.DimsWithRelatedFacts.Add(dimObject.BI4Name, factNames);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Use it only for currently opened (updated) dimensions
        /// </summary>
        /// <param name="dimensionObjects"></param>
        private void Rebuild(List<IDimensionObject> dimensionObjects)
        {
            // Tabular and XMLA endpoint modes each rebuild the whole set through their own
            // ModelObject method. Any other mode rebuilds each object one by one, and every object
            // must then implement INamedObject or the cast throws.
            if (this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular)
            {
                var tabularObjects = dimensionObjects.Cast<TabularDimensionObject>();
                this.WizardDataSources.DataSource.TabularDatabaseObject.ModelObject.RebuildDimensions(tabularObjects);
            }
            else if (this.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
            {
                var tabularObjects = dimensionObjects.Cast<TabularDimensionObject>();
                this.WizardDataSources.DataSource.TabularDatabaseObject.ModelObject.RebuildDimensionsPbiXmla(tabularObjects);
            }
            else
            {
                foreach (var dimensionObject in dimensionObjects)
                {
                    ((INamedObject)dimensionObject).Rebuild();
                }
            }
        }
        #endregion
    }
}
