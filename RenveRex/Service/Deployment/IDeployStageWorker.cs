using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Tasking;
using RenveRex.Utility.LoggerService;
using RenveRex.Model.Dynamics.AX;
using System.Collections.Generic;
using System.Linq;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.General.PBI;
using System.Security.Policy;
using AMO = Microsoft.AnalysisServices;
using TOM = Microsoft.AnalysisServices.Tabular;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.General.External;

namespace RenveRex.Service.Deployment
{
    /// <summary>
    /// DeployWorker is the worker which handles real installation processes of the framework.
    /// </summary>
    public interface IDeployStageWorker : IExecutionDeploy, IExecutionBase
    {
        /// <summary>
        /// Returns false when the staging database cannot be checked or prepared.
        /// </summary>
        bool CheckAndInitializeDatabase();

        void CheckPrimaryColumns(MergedTable navTable);

        bool CreateDatabaseExceptions();

        bool DropDatabase();

        bool Execute(BI4CancellationToken token);

        bool ExecuteFramework(BI4CancellationToken token);

        /// <summary>
        /// When set, the database is dropped even where the worker would otherwise keep it.
        /// </summary>
        bool ForceDatabaseDrop { get; set; }

        /// <summary>
        /// Initializes Legal Entity related data
        /// </summary>
        /// <param name="dsID">Datasource ID</param>
        /// <param name="userSelectedCompanies">
        /// This parameter is to override companies behavior to be deployed. So that datasource can run automatic deployment without the need to have it in config location.
        /// Can be forced from Mef container when requiring deployment of only certain legal entities.
        /// </param>
        bool InitDBCompany(int dsID, IEnumerable<Company> userSelectedCompanies);

        /// <summary>
        /// Puts DeployWorker into the mode for automatic deployment.
        /// In this case process is not starting from dialogs but it is being forced by automatic services.
        /// That changes some of the behaviors of the deployment process.
        /// </summary>
        void SetAutoProcess(bool isAutoProcess);

        /// <summary>
        /// Loads exception data for the given data source into the staging database.
        /// </summary>
        bool InitDBExceptions(int dsID, DatabaseDataSource ds);

        /// <summary>
        /// Loads table and column metadata for the given data source.
        /// </summary>
        bool InitDBTablesAndColumns(int dsID, AXDatabaseDataSource ds);

        object usrsCom { get; set; }
        bool CreateFramework(ILoggerService logger);
        bool OpenDwhConnection();
        bool CloseDwhConnection();
        bool DeployDataSource(AXDataSource ds);
        bool DeployDataSource(DatabaseDataSource ds);
        void DeployCRMDataSources();
        void DeployCRMTable(CRMTables table);
        void DeployCRMDataSource(CRMDataSource crmDataSource);
        bool InitDataSourceData(AXDataSource ds);


        /// <summary>
        /// Creates the framework objects and then initializes them, reporting through the given
        /// logger.
        /// </summary>
        void CreateAndInitFramework(ILoggerService logger);

        /// <summary>
        /// Deploy of Classic sources requires updated queries
        /// </summary>
        void DeployPbiDatamartSource(PbiDatamartDataSource pbiDatamartDataSource, IEnumerable<string[]> scripts);

        /// <summary>
        /// Deploy of Classic sources requires updated queries
        /// </summary>
        void DeployPbiDatamartSourceTable(PbiDatamartDataSource pbiDatamartDataSource,IEnumerable<string[]> scripts);

        void DeployExternalDataSource(ExternalDataSource externalDataSource, IEnumerable<string[]> scripts);
        void DeployExternalDataSourceTable(ExternalDataSource externalDataSource, IEnumerable<string[]> scripts);
        /// <summary>
        /// Returns the new data source id, or null when none was created.
        /// </summary>
        int? DeploySetupExternalDataSource(string script);
        /// <summary>
        /// Returns the new table id, or null when none was created.
        /// </summary>
        int? DeploySetupExternalDataSourceTable(string script);
        void DeploySetupExternalDataSourceTableColumn(string script);
    }

    /// <summary>
    /// Classifies deployed SQL scripts; Error marks a script that could not be classified.
    /// </summary>
    enum SqlScriptType { Procedure, Function, View, Other, Error }
}
