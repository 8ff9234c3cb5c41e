/*
 * Contract for an Analysis Services connector built on Microsoft.AnalysisServices.Core Server and
 * Database objects. It connects to the server and to a database, and queries edition and
 * deployability. It creates, drops and processes databases, and copies AnalysisDataBaseInfo in and
 * out.
 */
using System;
using Microsoft.AnalysisServices.Core;
using RenveRex.Model.AnalysisServices;

namespace RenveRex.Model.Interface
{
    public interface IAnalysisDatabaseConnectorCore : IDisposable
    {
        Server AnalysisServerCore { get; }
        Database AnalysisDatabaseCore { get; }
        AnalysisDatabaseDataSourceBase DataSource { get; }
        bool Disconnect();
        bool ConnectToServer();
        AnalysisServerEdition GetServerVersion();
        void CancelCurrentExecution();
        bool CreateDatabase();
        bool DropDatabase();
        /// <summary>
        /// This overload names the database to drop, while the parameterless form takes none.
        /// </summary>
        bool DropDatabase(string databasename);
        /// <summary>
        /// checkServerConnected defaults to true.
        /// </summary>
        bool IsConnectedToDatabase(bool checkServerConnected = true);
        /// <summary>
        /// databasename defaults to an empty string, as does databaseName in ConnectToDatabase.
        /// </summary>
        bool DatabaseExists(string databasename = "");
        bool ConnectToDatabase(string databaseName = "");
        void PrepareForDeploy();
        bool CreateDataSource(DatabaseDataSource WarehouseDataSource);
        bool IsDataSourceEqual(AnalysisDatabaseDataSourceBase analysisDatabaseDataSource);
        bool CanDeployOnServer();
        bool ProcessAll();
        AnalysisDataBaseInfo GetAnalysisInfo();
        bool SetAnalysisInfo(AnalysisDataBaseInfo source);
    }
}
