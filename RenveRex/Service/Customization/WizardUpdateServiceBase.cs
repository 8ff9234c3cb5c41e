using System;
using System.Collections.Generic;
using System.Linq;
using RenveRex.Data;
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.CustomizationModuleRepository.Tabular.Partitions;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Service.Tabular;
using RenveRex.Tasking;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Service.Customization
{
    /// <summary>
    /// What the wizard updates share: the objects are queued by the service, the areas (stage,
    /// warehouse, analysis) and the steps (deploy, process) are chosen, then ExecuteUpdateNow runs.
    /// The connectors are made for the open instance and made again when it points elsewhere.
    /// </summary>
    public abstract class WizardUpdateServiceBase : ServiceBase, IWizardUpdateServiceBase
    {
        private IDataWarehouseConnector _dataWarehouseConnector = null;
        private IAnalysisDatabaseConnectorCore _analysisConnector = null;

        protected WizardUpdateServiceBase(ILoggerService logger, IGlobal app, IConnector connector, ICustomizationService customizationService, IProcessService processService, IWizardDataSources wizardDataSources)
            : base(logger, app)
        {
            this.Connector = connector;
            this.CustomizationService = customizationService;
            this.ProcessService = processService;
            this.WizardDataSources = wizardDataSources;
        }

        #region Properties

        protected IConnector Connector { get; }
        protected ICustomizationService CustomizationService { get; }
        protected IProcessService ProcessService { get; }
        protected IWizardDataSources WizardDataSources { get; }

        protected bool UpdateStage { get; private set; } = true;
        protected bool UpdateDwh { get; private set; } = true;
        protected bool UpdateAnalysis { get; private set; } = true;
        protected bool Deploy { get; private set; } = true;
        protected bool Process { get; private set; } = true;

        /// <summary>
        /// The source tables behind the stage tables of the queued objects.
        /// </summary>
        protected List<MergedTable> MergedTablesToUpdate { get; } = new List<MergedTable>();

        protected IDataWarehouseConnector DataWarehouseConnector
        {
            get
            {
                if (_dataWarehouseConnector == null || !_dataWarehouseConnector.IsDataSourceEqual(Instance.WarehouseDataSource))
                    _dataWarehouseConnector = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource);
                return _dataWarehouseConnector;
            }
        }

        protected IAnalysisDatabaseConnectorCore AnalysisConnector
        {
            get
            {
                if (_analysisConnector == null || !_analysisConnector.IsDataSourceEqual(Instance.AnalysisDataSource))
                    _analysisConnector = Connector.GetAnalysisDatabaseConnector(Instance);
                return _analysisConnector;
            }
        }

        #endregion

        #region IWizardUpdateServiceBase

        public abstract void ExecuteUpdateNow(object param);

        public virtual void ClearObjectsToUpdate()
        {
            MergedTablesToUpdate.Clear();
        }

        public void SetUpdateAreas(bool updateStage, bool updateDwh, bool updateAnalysis)
        {
            UpdateStage = updateStage;
            UpdateDwh = updateDwh;
            UpdateAnalysis = updateAnalysis;
        }

        public void SetDeployProcessOptions(bool deploy, bool process)
        {
            Deploy = deploy;
            Process = process;
        }

        public void DeployPartitions(IEnumerable<IMeasureGroupObject> facts)
        {
            using (AnalysisConnector)
            {
                if (AnalysisConnector.ConnectToDatabase(""))
                    (AnalysisConnector as ITabularDatabaseConnector).DeployPartitions(facts.Cast<TabularMeasureGroupObject>());
            }
        }

        /// <summary>
        /// Processes what the facts' partition settings choose (TabularComposer): the last
        /// partitions and those never loaded, or the whole table when its partitions are inactive.
        /// </summary>
        public void ProcessPartitions(IEnumerable<TabularFactTablePartition> partitions)
        {
            using (AnalysisConnector)
            {
                var tabular = AnalysisConnector as ITabularDatabaseConnector;
                if (AnalysisConnector.ConnectToDatabase(""))
                {
                    var objects = new TabularComposer(WizardDataSources).CollectObjectsToProcess(tabular.AnalysisDatabase.Model, partitions);
                    if (objects.Any()) tabular.ProcessAll(objects);
                }
            }
        }

        #endregion

        #region Shared steps

        /// <summary>
        /// Rebuilds the objects and their scripts from the current configuration: a tabular model
        /// rebuilds its measure groups with their dimensions, other models each object on its own;
        /// a multidimensional fact is rebuilt with its cube (the cube's tag and its measure groups,
        /// whose scripts are saved and which is deployed whole).
        /// </summary>
        protected void Rebuild(List<IMeasureGroupObject> facts, List<IDimensionObject> dimensions)
        {
            dimensions = dimensions ?? new List<IDimensionObject>();
            var model = WizardDataSources.DataSource?.TabularDatabaseObject?.ModelObject;
            if (model != null && facts.All(x => x is TabularMeasureGroupObject))
                model.RebuildMeasureGroups(facts, dimensions);
            else
            {
                foreach (var dim in dimensions) ((INamedObject)dim).Rebuild();
                foreach (var cube in facts.OfType<MeasureGroupObject>().Select(x => x.ParentCubeObject).Where(x => x != null).Distinct()) cube.Rebuild();
                foreach (var fact in facts.Where(x => !(x is MeasureGroupObject))) ((INamedObject)fact).Rebuild();
            }
        }

        /// <summary>
        /// Saves the dimensions' scripts and configuration files, then those of the cubes holding
        /// the facts, into the instance folder; with a multidimensional fact also the configuration
        /// files of the wizard dimensions the custom cubes use.
        /// </summary>
        protected void SaveScriptsAndConfigurations(List<IMeasureGroupObject> facts, List<IDimensionObject> dimensions, BI4CancellationToken cancellationToken)
        {
            SaveScriptsAndConfigurations(dimensions ?? new List<IDimensionObject>(), cancellationToken);
            var cubes = facts.Select(x => x is TabularMeasureGroupObject ? (ICubeObject)(x as TabularMeasureGroupObject).Parent : (x as MeasureGroupObject)?.ParentCubeObject)
                .Where(x => x != null).Distinct();
            foreach (var cube in cubes)
            {
                cancellationToken.ThrowIfCancellationRequested();
                FileHelper.SaveWizardCubeScripts(Instance.InstancePath, cube, Instance.InstanceTargetMode);
                FileHelper.SaveWizardCubeConfigurationFile(Instance.InstancePath, cube);
            }

            if (facts.Any(x => x is MeasureGroupObject))
                SaveWizardDimensionsUsedOnCubes();
        }

        /// <summary>
        /// Saves the configuration files of the wizard dimensions the custom cubes use (a dimension
        /// made from a field and the like), as the model wizard's Save saves them with a cube.
        /// </summary>
        protected void SaveWizardDimensionsUsedOnCubes()
        {
            foreach (var dim in WizardDataSources.DataSource.AnalysisDatabaseObject.GetAllWizardDimensionObjectsUsedOnDb())
                FileHelper.SaveWizardDimensionConfigurationFile(WizardDataSources.Instance.InstancePath, dim);
        }

        protected void SaveScriptsAndConfigurations(List<IDimensionObject> dimensions, BI4CancellationToken cancellationToken)
        {
            foreach (var dim in dimensions)
            {
                cancellationToken.ThrowIfCancellationRequested();
                FileHelper.SaveWizardDimensionScripts(Instance.InstancePath, dim, Instance.InstanceTargetMode);
                FileHelper.SaveWizardDimensionConfigurationFile(Instance.InstancePath, dim, Instance.InstanceTargetMode);
            }
        }

        /// <summary>
        /// Adds the source tables behind a stage's tables, each once.
        /// </summary>
        protected void GetMergedTablesToUpdate(Stage stage)
        {
            foreach (var table in stage.Tables.OfType<StageTableObject>())
            {
                var mergedTable = (table.SourceTable as SourceTable)?.MergedTable;
                if (mergedTable != null && !MergedTablesToUpdate.Contains(mergedTable))
                    MergedTablesToUpdate.Add(mergedTable);
            }
        }

        /// <summary>
        /// Deploy step: recreates the stage tables (UpdateStage.UpdateTables) without loading them;
        /// the process step loads them (ProcessMergedTablesOnStage).
        /// </summary>
        protected void UpdateMergedTablesOnStage(BI4CancellationToken cancellationToken)
        {
            if (MergedTablesToUpdate.Any())
                new UpdateStage(Connector, App, Logger).UpdateTables(MergedTablesToUpdate, cancellationToken);
        }

        protected void ProcessMergedTablesOnStage(BI4CancellationToken cancellationToken, bool processIncremental)
        {
            if (MergedTablesToUpdate.Any())
                new UpdateStage(Connector, App, Logger).ProcessTables(MergedTablesToUpdate, cancellationToken, processIncremental);
        }

        /// <summary>
        /// Deploys a dimension's warehouse table, view and load procedure on the open warehouse
        /// connection; true when its table was created anew.
        /// </summary>
        protected bool UpdateAlterDwhDimension(IDimensionObject dimension, BI4CancellationToken cancellationToken)
        {
            var dwh = dimension is DimensionObject ? (dimension as DimensionObject).DwhDimensionObject : (dimension as TabularDimensionObject)?.DwhDimensionObject;
            if (dwh == null) return false;
            cancellationToken.ThrowIfCancellationRequested();
            Logger.LogInfo("INFO_52", dwh.DimensionScripts.TableName);
            bool created = DataWarehouseConnector.ExecuteSqlScripts(dwh.DimensionScripts.CreateTable.Script, true);
            DataWarehouseConnector.ExecuteSqlScripts(dwh.DimensionScripts.View.Script, true);
            DataWarehouseConnector.ExecuteSqlScripts(dwh.DimensionScripts.Load.Script, true);
            return created;
        }

        /// <summary>
        /// Adds the included warehouse steps that load the dimension, from every plan given, each
        /// script once.
        /// </summary>
        protected void AddDwhDimProcessStepsToExecPlan(DwhDimensionObjectBase dimension, IEnumerable<ProcessExecutionPlan> execPlans, ProcessExecutionPlan processPlan)
        {
            string sqlText = dimension.DimensionScripts.Load.GetProcedureNameQ();
            foreach (var plan in execPlans)
                foreach (var execStep in plan.Steps.Where(x => x.SqlText.ScriptName == sqlText && x.ModuleType.ModuleName == EModuleType.Dimension.ToString() && x.IsIncluded))
                    if (!processPlan.Steps.Select(x => x.SqlText.ScriptName).Contains(execStep.SqlText.ScriptName))
                        processPlan.Steps.Add(execStep);
        }

        #endregion
    }
}
