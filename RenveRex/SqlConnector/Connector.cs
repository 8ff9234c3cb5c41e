/*
 * Hands out connector objects for plain, warehouse, snapshot, navigation, AX, properties, agent
 * job, Power BI datamart, integration service and analysis targets, and is exported through MEF as
 * the IConnector. Most methods build a new connector on every call from the data source or
 * connector passed in. GetConnector picks a factory method by testing the requested interface
 * type. The exception is GetAnalysisDatabaseConnector: it keeps the connector it last returned in
 * a field and disconnects it before replacing it. The imported logger goes only to the analysis
 * connectors.
 */
using System;
using System.ComponentModel.Composition;

using RenveRex.Model;
using RenveRex.Model.Nav;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.AgentJob;
using RenveRex.Model.Interface.Connector;
using RenveRex.Model.Interface.Nav;
using RenveRex.SqlConnector.Database;
using RenveRex.SqlConnector.Database.AgentJob;
using RenveRex.SqlConnector.Database.Properties;
using RenveRex.SqlConnector.Smo;
using RenveRex.SqlConnector.Smo.Database.IntegrationService;
using RenveRex.SqlConnector.Smo.Database.PBI;
using RenveRex.Utility.LoggerService;

namespace RenveRex.SqlConnector
{
    [Export(typeof(IConnector))]
    public class Connector : IConnector
    {
        /// <summary>
        /// Filled by MEF composition; if this object is created outside a container it stays unset,
        /// and the analysis connectors receive null.
        /// </summary>
        [System.ComponentModel.Composition.Import(typeof(ILoggerService))]
        private ILoggerService Logger { set; get; }

        public IDatabaseConnector GetConnector(Type connectorType, DatabaseDataSource dds)
        {
            // Order matters because the first matching test wins: a type assignable to both
            // IDataWarehouseConnector and ISnapshotDatabaseConnector yields a warehouse connector.
            // The general IDatabaseConnector test comes last so more specific types match first. A
            // type outside all five tests gets null.
            if (typeof(IDataWarehouseConnector).IsAssignableFrom(connectorType)) 
                return GetDataWarehouseConnector(dds);
            else if (typeof(ISnapshotDatabaseConnector).IsAssignableFrom(connectorType)) 
                return GetSnapshotDatabaseConnector(dds);
            else if (typeof(INavDatabaseConnector).IsAssignableFrom(connectorType)) 
                return GetNavDatabaseConnector(dds);
            else if (typeof(INavDatabaseConnectorTenat).IsAssignableFrom(connectorType)) 
                return GetNavDatabaseConnectorTenat(dds);
            else if (typeof(IDatabaseConnector).IsAssignableFrom(connectorType)) 
                return GetDatabaseConnector(dds);
            else 
                return null;
        }

        public IDatabaseConnector GetDatabaseConnector(DatabaseDataSource dds)
        {
            return new DatabaseConnector(dds);
        }

        /// <summary>
        /// Last connector returned by GetAnalysisDatabaseConnector, kept so the next call can
        /// disconnect it.
        /// </summary>
        IAnalysisDatabaseConnectorCore _analysisConnector = null;
        public IAnalysisDatabaseConnectorCore GetAnalysisDatabaseConnector(RalreTo instance)
        {
            // A caller still holding the earlier reference is left with a connector on which
            // Disconnect has already been called.
            if (_analysisConnector != null) _analysisConnector.Disconnect();
            // Tabular models go through TOM; any other target mode falls through to the
            // multidimensional AnalysisDatabaseConnector.
            if (instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular)
                _analysisConnector = new TabularDatabaseConnector(instance, Logger);
            else if (instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                _analysisConnector = new PowerBIXmlaEndpointConnector(instance, Logger); 
            else _analysisConnector = new AnalysisDatabaseConnector(instance, Logger);
            return _analysisConnector;
        }

        /// <summary>
        /// The multidimensional profiler database (the process statistics cube) on the given
        /// analysis data source.
        /// </summary>
        public IAnalysisDatabaseConnector GetProfilerAnalysisDatabaseConnector(Model.AnalysisServices.AnalysisDatabaseDataSourceBase dds)
        {
            // Builds a fresh multidimensional connector that is not stored in the cached field, so
            // it neither disconnects nor is disconnected by GetAnalysisDatabaseConnector.
            return new AnalysisDatabaseConnector(new RalreTo { InstanceTargetMode = InstanceTargetMode.Analysis_MultiDim, AnalysisDataSource = dds }, Logger);
        }

        public IDataWarehouseConnector GetDataWarehouseConnector(DatabaseDataSource dds)
        {
            return new DataWarehouseConnector(dds);
        }

        public ISnapshotDatabaseConnector GetSnapshotDatabaseConnector(DatabaseDataSource dds)
        {
            return new SnapshotDatabaseConnector(dds);
        }

        public INavDatabaseConnector GetNavDatabaseConnector(DatabaseDataSource dds)
        {
            // The as cast yields null when dds is not a NavDatabaseDataSource, and that null goes
            // to the constructor.
            return new NavDatabaseConnector(dds as NavDatabaseDataSource);
        }

            public INavDatabaseConnectorTenat GetNavDatabaseConnectorTenat(DatabaseDataSource dds)
        {
            // As with the other navigation connector, a source of the wrong type becomes null
            // here.
            return new NavDatabaseConnectorTenat(dds as NavDatabaseDataSourceTenat);
        }

        public IAXDatabaseConnector GetAXDatabaseConnector(DatabaseDataSource dds)
        {
            return new AXDatabaseConnector(dds as RenveRex.Model.AX.AXDatabaseDataSource);
        }

        /// <summary>
        /// Wraps an existing connector instead of a data source.
        /// </summary>
        public IDatabasePropertiesConnector GetDatabasePropertiesConnector(IDatabaseConnector dds)
        {
            return new DatabasePropertiesConnector(dds);
        }

        /// <summary>
        /// The job manager works through a warehouse connector, not a data source.
        /// </summary>
        public ISqlAgentJobManager GetSqlAgentJobManager(IDataWarehouseConnector connector)
        {
            return new SqlAgentJobManager(connector);
        }
        /// <summary>
        /// Unlike the others, this accepts any DataSourceBase, not only a DatabaseDataSource.
        /// </summary>
        public RenveRex.Model.Interface.PBI.IPbiDatamartDatabaseConnector GetPbiDatamartDatabaseConnector(RenveRex.Model.General.DataSource.DataSourceBase pbiDmDs) => new RenveRex.SqlConnector.Smo.Database.PBI.PbiDatamartDatabaseConnector(pbiDmDs);

        public IIntegrationServiceConnector GetIntegrationServiceConnector(DatabaseDataSource dds)
        {
            return new IntegrationServiceConnector(dds);
        }

        /// <summary>
        /// Builds the same kind of connector, in the same way, as GetIntegrationServiceConnector.
        /// </summary>
        public IIntegrationServiceConnector GetSSISSnapShotConnector(DatabaseDataSource dds)
        {
            return new IntegrationServiceConnector(dds);
        }
    }
}
