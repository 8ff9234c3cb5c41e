using System;
using RenveRex.Model.Nav;
using RenveRex.Data.Module;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;

namespace RenveRex.Model.Interface
{
    /// <summary>
    /// Data warehouse connector covering stage tables, metadata tables, statistics and database
    /// lifecycle on the target warehouse server.
    /// </summary>
    public interface IDataWarehouseConnector : IRelationalConnector, IDatabaseConnector, IDisposable
    {
        bool CreateDatabase();
        bool CreateSqlAgentJob(DatabaseAgentJob agentJob, string agentJobFrequency);
        bool CreateStages(string tableIDs);
        bool DeleteAndDropTables(string tableStageName);
        /// <summary>
        /// A null return means no matching data source row was found.
        /// </summary>
        int? GetDataSourceID(string serverName, string databaseName);
        /// <summary>
        /// retrieve cloud data source id
        /// </summary>
        int? GetCloudDataSourceID(int cloudDSID);
        /// <summary>
        /// The dataSourceID is passed as a string even though GetDataSourceID returns an int.
        /// </summary>
        int? GetDataSourceTableID(string dataSourceID, string tableName);
        /// <summary>
        /// A null result means the production state could not be decided.
        /// </summary>
        bool? IsDatabaseProductionDataSource(InstanceType instanceType);
        bool? IsProductionDatabase { get; set; }
        bool UpdateStatisticsSetupTables();
        bool UpdateSetupDatabase(bool isCloud);
        bool DeleteStage(string tableID, MergedTable table);
        bool UpdateStage(string navTableNameStage, MergedTable table);
        bool IndexStage(string tableNameStage, MergedTable table);
        bool DropIndex(string tableNameStage);
        bool TruncateData();
        List<string> GetConnectorTimeStatistics();
        List<string> GetAllTablesIDsFromDWHTable();
        /// <summary>
        /// The columns list gives the columns to read from the first row; each name becomes a key
        /// in myList.
        /// </summary>
        void ExecuteAndReturnSingleRowData(string query, List<string> columns, out Dictionary<string, string> myList);
        void CancelCurrentCommand();

        /// <summary>
        /// The maxRecCounter caps how many records are written per insert batch.
        /// </summary>
        bool BI4MetaDataInsertToTargetDB(
            List<BI4MetaData> bi4Metadata,
            string _dsId,
            string _companyID,
            int maxRecCounter);

        /// <summary>
        /// The isAdf flag selects the path for large metadata sets.
        /// </summary>
        bool BI4MetaDataInsertToTargetDBLargeData(
            List<BI4MetaData> bi4Metadata,
            string _dsId,
            string _companyID,
            bool isAdf);

        bool BI4MetaDataTruncateTable();

        int GetMaxRecIDFromMetadata();

        bool BI4MetaDataProfile1InsertToTargetDBLargeData(List<Model.Modules.TablesColumns.TableStructure> standardTC);

        bool InsertPbiDatamartMetaTablesToDb(List<General.PBI.PbiDatamartMetaTable> pbiDatamartMetaTables);
        /// <summary>
        /// A linked server named after the Synapse SQL endpoint, signed in as the Synapse user for
        /// the warehouse's own user and the SQL Server Agent account. Remote calls are not promoted
        /// to distributed transactions (Synapse has none), so setup.CRMLoadStage can INSERT ... EXEC AT it.
        /// </summary>
        bool CreateLinkedServerToSynapse(string rowset_provider_name, string datasource, string authenticationUser, string authenticationPassword,
            string sqlServerUser, string sqlServerServiceAccountName, bool isSynapseANDSql);
        bool InsertExternalDataSourceMetaTablesToDb(List<General.External.ExternalDataSourceMetaTable> externalDataSourceMetaTables);
        /// <summary>
        /// For an Azure SQL warehouse, which has no linked servers: an elastic query data source
        /// (TYPE = RDBMS) named after the AX source database, with its database scoped credential.
        /// </summary>
        void CreateExternalDataSource(Dynamics.AX.AXDataSource ds);
        /// <summary>
        /// The external table [dbo].[VIRTUALDATAAREALIST] over the AX database of the last
        /// CreateExternalDataSource, which the virtual company script reads on an Azure warehouse.
        /// </summary>
        void CreateVirtualDataAreaListExtTable();
        /// <summary>
        /// Writes the AX table metadata of a source into metadata.AXTables, numbering the rows
        /// from firstRecID; replaceDataSource first removes the rows the source had.
        /// </summary>
        bool BI4MetaDataInsertToTargetDBTablesLargeData(RalreTo instance, List<Dynamics.AX.BI4MetaDataTable> tables, string dsId, string companyID,
            Utility.LoggerService.ILoggerService logger, int firstRecID, bool replaceDataSource);
        bool BI4MetaDataInsertToTargetDBEnumsLargeData(List<Dynamics.AX.BI4MetaDataEnum> enums, string dsId, string companyID);
        string SQLStringInsertStageMetaData(string[] metadataFieldArray);
        string SQLStringDeleteStageMetaData(List<BI4MetaData> metaData);
        /// <summary>
        /// The caller must dispose the returned reader, because the connection stays busy until
        /// then.
        /// </summary>
        SqlDataReader ExecuteReader(string query);
        bool ExecuteQuery(string query);
        bool ExecuteNonQuery(string query);
    

        bool ExecuteLongQuery();
        string AllStageIndexStats();
        /// <summary>
        /// These statistics lists collect log lines from the last run and are read back for
        /// reporting.
        /// </summary>
        string CurrentStageIndexStats { get; set; }
        List<string> CurrentRebuildIndexStats { get; set; }
        List<string> CurrentLoadStageStats { get; set; }
        List<string> CurrentDeleteStageStats { get; set; }
        List<string> CurrentExecuteCommandLog { get; set; }
        DataBaseInfo GetDataBaseInfo();
        bool SetDataBaseInfo(DataBaseInfo source);
        bool DropDatabase(string databasename);
        bool DatabaseExists(string databasename = "");
        /// <summary>
        /// This overload checks for the database through another warehouse connector rather than
        /// through this one.
        /// </summary>
        bool DatabaseExists(IDataWarehouseConnector dwhConnector, string databasename = "");
        bool RenameDatabase(string databasename);
        IDictionary<string, string> GetFactsFromDWH();
        IDictionary<string, int> GetFactsRowCounts();

        bool UpdateLasTimeStamp(string tableNameStage);
        bool BI4MetaDataDeleteToTargetDB(List<BI4MetaData> bi4MetaData);

        List<string> GetSchemaTableDWH(string filter, string TableType);

        List<string> GetSchemasDWH(string TableType);

        bool UpdateMetaDataTablesColumnsFieldSize();

        bool CreateStandardDSTablesColums();

        List<string> GetTablesForExternalSchemas(string query, int ColID);
        List<string[]> GetAccountScheduleCalculationGroupRecords();

        List<string[]> GetBI4RolesAndPermissionsAutomationRecords();
        List<string[]> GetBI4RolesAndPermissionsUserGroupMembers();

        /// <summary>
        /// The maximum record id is taken from the warehouse table, unlike GetMaxRecIDFromMetadata.
        /// </summary>
        int GetMaxRecID();
    }
}
