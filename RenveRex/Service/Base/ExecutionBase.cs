/*
 * Base for executable services that share a set of connectors, each tied to one data source of the
 * instance held by the IGlobal object. Each single-connector property builds its connector through
 * IConnector on first use and rebuilds it when the instance's matching data source no longer
 * equals the cached one, so changed instance settings switch connectors without any explicit
 * reset; the Dynamics source list is the exception and is built once. The repository constructor
 * supplies the modules that Cubes and Dimensions filter, Initialize swaps in the standard set, and
 * subclasses implement Execute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Connector;
using RenveRex.Model.Interface.Services;
using RenveRex.Tasking;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using Microsoft.AnalysisServices.Tabular;

namespace RenveRex.Service.Base
{
    public abstract class ExecutionBase : IExecutionBase
    {
        protected ILoggerService logger;

        /// <summary>
        /// Cached connectors behind the properties below: null until first access, then overwritten
        /// by the getter whenever the matching data source changes.
        /// </summary>
        private IDataWarehouseConnector _dataWarehouseConnector = null;
        private List<IDynamicsDatabaseConnector> _dataSourceConnectors = null;
        private IAnalysisDatabaseConnectorCore _analysisConnector = null;
        private ISnapshotDatabaseConnector _snapshotConnector = null;
        private IDataWarehouseConnector _systemDataWarehouseConnector = null;
        private IAnalysisDatabaseConnector _systemAnalysisConnector = null;
        private IAnalysisDatabaseConnector _ProfilerAnalysisConnector = null;

        private IIntegrationServiceConnector _IntegrationServiceConnector = null;

        /// <summary>
        /// Takes CubesAndDimensions from the repository right away; with a null repository,
        /// CubesDimensions stays null and a later Initialize throws.
        /// </summary>
        public ExecutionBase(IConnector Connector, IGlobal @global, ILoggerService logger, IModuleRepository moduleRepository)
        {
            this.global = @global;
            this.logger = logger;
            this.Connector = Connector;
            this.CubesDimensions = moduleRepository?.CubesAndDimensions;

            this.moduleRepository = moduleRepository;
        }

        /// <summary>
        /// Leaves moduleRepository and CubesDimensions null, so Initialize throws, and Cubes or
        /// Dimensions throw ArgumentNullException from Where unless a subclass sets
        /// CubesDimensions.
        /// </summary>
        public ExecutionBase(IConnector connector, IGlobal global, ILoggerService logger)
        {
            this.Connector = connector;
            this.global = global;
            this.logger = logger;
        }

        /// <summary>
        /// Replaces the modules taken from CubesAndDimensions in the constructor with the
        /// repository's standard set.
        /// </summary>
        public void Initialize()
        {
            if(this.moduleRepository != null)
            {
                this.CubesDimensions = moduleRepository.GetStandardCubesAndDimensions();
            }
            else
            {
                throw new Exception("Error occured at initializing ExecutionBase::Initialize() as Modulerepository member is null or invalid!");
            }
        }

        protected IGlobal global
        { get; set; }

        protected IConnector Connector { get; set; }
        protected IModuleRepository moduleRepository { get; set; }
        protected IEnumerable<ModuleCore> CubesDimensions { get; set; }

        /// <summary>
        /// Re-filtered on each enumeration by runtime type, so a later change to CubesDimensions
        /// shows up on the next read.
        /// </summary>
        protected IEnumerable<ModuleCore> Cubes
        {
            get
            {
                return CubesDimensions.Where(x => x is CubeModule);
            }
        }

        protected IEnumerable<ModuleCore> Dimensions
        {
            get
            {
                return this.CubesDimensions.Where(x => x is DimensionModule);
            }
        }

        protected RalreTo Instance { get { return global.Instance; } }

        /// <summary>
        /// Reads global.Instance on every access, so a null global or Instance throws
        /// NullReferenceException; the connector getters below follow the same rebuild-on-change
        /// rule.
        /// </summary>
        public virtual IDataWarehouseConnector DataWarehouseConnector
        {
            get
            {
                if (_dataWarehouseConnector == null || !_dataWarehouseConnector.IsDataSourceEqual(global.Instance.WarehouseDataSource))
                    _dataWarehouseConnector = Connector.GetDataWarehouseConnector(global.Instance.WarehouseDataSource);

                return _dataWarehouseConnector;
            }
        }

        /// <summary>
        /// This list is built once and kept, so data sources added to the instance later are not
        /// picked up; if global or Instance is null at first access, an empty list is cached.
        /// </summary>
        protected virtual List<IDynamicsDatabaseConnector> DataSourceConnectors
        {
            get
            {
                if (_dataSourceConnectors == null)
                {
                    _dataSourceConnectors = new List<IDynamicsDatabaseConnector>();

                    if (global != null)
                        if (global.Instance != null)
                        {
                            // The foreach casts each source to AXDatabaseDataSource and each
                            // result to IDynamicsDatabaseConnector, so a mismatch in either throws
                            // InvalidCastException.
                            foreach (AXDatabaseDataSource item in global.Instance.DataSources)
                            {
                                _dataSourceConnectors.Add((IDynamicsDatabaseConnector)Connector.GetAXDatabaseConnector(item));
                            }
                        }
                }

                return _dataSourceConnectors;
            }
        }

        protected virtual IAnalysisDatabaseConnectorCore AnalysisConnector
        {
            get
            {
                // The check compares against AnalysisDataSource, but the new connector is built
                // from the whole Instance.
                if (_analysisConnector == null || !_analysisConnector.IsDataSourceEqual(global.Instance.AnalysisDataSource))
                {
                    _analysisConnector = Connector.GetAnalysisDatabaseConnector(global.Instance);
                }

                return _analysisConnector;
            }
        }

        protected virtual ISnapshotDatabaseConnector SnapshotConnector
        {
            get
            {
                if (_snapshotConnector == null || !_snapshotConnector.IsDataSourceEqual(global.Instance.SnapshotDataSource))
                    _snapshotConnector = Connector.GetSnapshotDatabaseConnector(global.Instance.SnapshotDataSource);

                return _snapshotConnector;
            }
        }

        protected virtual IDataWarehouseConnector SystemDataWarehouseConnector
        {
            get
            {
                if (_systemDataWarehouseConnector == null || !_systemDataWarehouseConnector.IsDataSourceEqual(global.Instance.SystemWarehouseDataSource))
                    _systemDataWarehouseConnector = Connector.GetDataWarehouseConnector(global.Instance.SystemWarehouseDataSource);

                return _systemDataWarehouseConnector;
            }
        }

        protected virtual IAnalysisDatabaseConnector SystemAnalysisConnector
        {
            get
            {
                // Built from the same call and data source as ProfilerAnalysisConnector, but each
                // property keeps its own cached connector.
                if (_systemAnalysisConnector == null || !_systemAnalysisConnector.IsDataSourceEqual(global.Instance.SystemAnalysisDataSource))
                    _systemAnalysisConnector = Connector.GetProfilerAnalysisDatabaseConnector(global.Instance.SystemAnalysisDataSource);

                return _systemAnalysisConnector;
            }
        }

        protected virtual IAnalysisDatabaseConnector ProfilerAnalysisConnector
        {
            get
            {
                if (_ProfilerAnalysisConnector == null || !_ProfilerAnalysisConnector.IsDataSourceEqual(global.Instance.SystemAnalysisDataSource))
                    _ProfilerAnalysisConnector = Connector.GetProfilerAnalysisDatabaseConnector(global.Instance.SystemAnalysisDataSource);

                return _ProfilerAnalysisConnector;
            }
        }

        public virtual IIntegrationServiceConnector IntegrationServiceConnector
        {
            get
            {
                if (_IntegrationServiceConnector == null || !_IntegrationServiceConnector.IsDataSourceEqual(global.Instance.IntegrationService))
                    _IntegrationServiceConnector = Connector.GetIntegrationServiceConnector(global.Instance.IntegrationService);

                return _IntegrationServiceConnector;
            }
        }

        /// <summary>
        /// Entry point each concrete service implements; what the returned bool means is up to the
        /// implementation.
        /// </summary>
        public abstract bool Execute(BI4CancellationToken ct);
    }
}
