/*
 * Shared vocabulary of the model: enums for warehouse databases, module and authentication kinds,
 * analysis targets, job schedules, user roles, process stages and processing kinds. It adds two
 * delegates for stage-start and dirty-state notification. The remaining interfaces only declare
 * members: lookup of services and view models by type, and the contracts for instance management,
 * connectors, customization, deployment and processing. The execution stage flows from
 * IProcessService through ExecutionStageStartedEvent to its handlers.
 */
using RenveRex.Module.Classes.Base;
using RenveRex.Model.General.DataSource;
using RenveRex.Model.General.PBI;
using RenveRex.Model.Interface;
using RenveRex.Model.UI;
using RenveRex.Module.Classes.ProcessFlow;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;

namespace RenveRex.Model
{
    #region Enums
    /// <summary>
    /// IExecutionStep carries one of these per step, plus a string array of type names.
    /// </summary>
    public enum DBType
    {
        Dwh,
        Dwh_Snapshot
    }

    public enum EModuleType //type
    {
        Snapshot,
        Dimension,
        Fact,
        None,
        SSIS
    }

    /// <summary>
    /// Members take implicit values by position, so inserting one in the middle renumbers all that
    /// follow.
    /// </summary>
    public enum AuthenticationType //type
    {
        Windows,
        Sql,
        AzureActiveDirectory,
        AzureActiveDirectoryMFA,
        ClientSecret,
        LocalMachine,
        AccessTokenB2CCubeServer
    }

    /// <summary>
    /// Each [Description] carries the display label: Dwh reads as having no analysis database, and
    /// the others name the analysis model kind.
    /// </summary>
    public enum InstanceTargetMode
    {
        [Description("No Analysis Database")]
        Dwh,
        [Description("Multidimensional")]
        Analysis_MultiDim,
        [Description("Tabular")]
        Analysis_Tabular,
        [Description("Power BI (XMLA endpoint)")]
        Analysis_PBI_XMLAendpoint
    }
    public enum AgentjobFrequency
    {
        Daily,
        Weekly,
        Monthly,
        Onetime,
        OnceADay
    }
    
    /// <summary>
    /// Values are explicit, 0 through 7, so members can be reordered without changing their
    /// numbers.
    /// </summary>
    [DataContract]
    public enum UserType
    {
        // Summary:
        //     Not defined - onetime license.
        None = 0,
        //
        // Summary:
        //     The customer user.
        Customer = 1,
        //
        // Summary:
        //     The partner user.
        Partner = 2,
        //
        // Summary:
        //     The distributer user.
        Distributer = 3,
        //
        // Summary:
        //     The renverex user.
        RenveRex = 4,
        ProductionUser = 5,
        BI4CloudAdmin = 6,
        Uploadable = 7

    }


    public enum InstanceState
    {
        New,
        Edit
    }

    public enum SqlType
    {
        Standard,
        Custom,
        /// <summary>
        /// A package of the plan's SSIS folder, run by SSIS rather than as a procedure.
        /// </summary>
        SSIS
    }

    /// <summary>
    /// IProcessService exposes the current value and passes it to ExecutionStageStartedEvent
    /// handlers.
    /// </summary>
    public enum ProcessExecutionStage
    {
        NotStarted,
        Staging,
        Datawarehouse,
        Analysis,
        TabularProcessing
    }

    /// <summary>
    /// Null is an ordinary named member, not a C# null; default(ProcessTarget) is Stage, which is
    /// 0.
    /// </summary>
    public enum ProcessTarget
    {
        Stage,
        DataWarehouse,
        Analytical,
        AnalyticalDsw,
        All,
        Null,
        CalculatedTablePopulate
    }

    #endregion

    #region Delegates

    /// <summary>
    /// Despite its name this is the handler type, not an event-args class; IProcessService declares
    /// its ExecutionStageStartedEvent with it.
    /// </summary>
    public delegate void ExecutionStageStartedEventArgs(ProcessExecutionStage ExecutionStage);
    /// <summary>
    /// Invoking the delegate with no argument passes true, so a plain call marks the state dirty.
    /// </summary>
    public delegate void ChangeSaveStateEventHandler(bool isDirty = true);
    #endregion

    #region Services

    #region Interface

    public interface IServiceAttributeMetadata
    {
        Type Type { get; }
    }

    /// <summary>
    /// Inside RenveRex.Model this name binds to this generic interface rather than
    /// System.IServiceProvider, which resolves by Type instead.
    /// </summary>
    public interface IServiceProvider
    {
        T GetService<T>();
    }

    /// <summary>
    /// Looks up view models by type; GetAllViews returns them all through the common IViewModel
    /// interface.
    /// </summary>
    public interface IViewModelLocator
    {
        T GetViewModel<T>();
        void RefreshView<T>(string propertyName = "");
        IEnumerable<T> GetViews<T>();
        void RefreshAllViews(string propertyName = "");
        IEnumerable<IViewModel> GetAllViews();
        void RefreshViews<T>(string propertyName = "");
    }
    #endregion

    #region Tasking Service

    /// <summary>
    /// Instance lifecycle: create, open by name or by name and path, save, delete and copy, plus
    /// data source management and pushing module settings into the warehouse setup. Each
    /// Set…ToDWHSetup member reports its outcome as a bool.
    /// </summary>
    public interface IRalreToService
    {
        void CreateNewInstance(bool downloadLicense = true);
        bool OpenInstance(string fullInstanceName);
        bool OpenInstance(string fullInstanceName, string instancePath);
        bool SaveInstance();
        void DeleteInstance(bool showWarnin = true);
        /// <summary>
        /// Returns a Task, so completion and any exception are seen only by awaiting it.
        /// </summary>
        System.Threading.Tasks.Task CreateInstanceCopyAsync(RalreTo instanceCopy);
        void AddNewDataSource(Object dataSource);
        void RemoveDataSource(DatabaseDataSource selectedDataSource, bool restoreInstanceData = true);
        void AddNewCRMDataSource(Dynamics.AX.CRMDataSource crmDataSource);
        void RemoveCRMDataSource(Dynamics.AX.CRMDataSource crmDataSource);
        void SetDataVersions(bool setonlyDisableProp = false);

        /// <summary>
        /// Takes an option ID alongside the FiscalDate settings, whose option classes carry IDs 0
        /// to 3.
        /// </summary>
        bool SetInstanceDatePropertiesToDWHSetup(int FiscalDateID, AccountingPeriod.FiscalDate FiscalDates);
        bool SetInstanceDatePropertiesToDWHSetup();
        bool SetInstancePayablesPropertiesToDWHSetup();
        bool SetInstanceReceivablesPropertiesToDWHSetup();
        bool SetInstanceSalesPropertiesToDWHSetup();
        bool SetInstancePurchasePropertiesToDWHSetup();
        bool SetInstanceInventoryPropertiesToDWHSetup();

        bool ResetAllPackagesIsSelectedToFalse();
        DateTime TryGetActualDateTime();
    }

    #endregion

    #region Connection Services

    /// <summary>
    /// Factory for connectors, most built from a DatabaseDataSource. GetConnector picks the
    /// connector by an explicit Type. The properties connector and the agent-job manager take an
    /// existing connector, so that connector must be obtained first.
    /// </summary>
    public interface IConnector
    {
        Interface.IDatabaseConnector GetConnector(Type connectorType, DatabaseDataSource dds);
        Interface.IDatabaseConnector GetDatabaseConnector(DatabaseDataSource dds);
        Interface.IAnalysisDatabaseConnectorCore GetAnalysisDatabaseConnector(RalreTo instance);
        Interface.IAnalysisDatabaseConnector GetProfilerAnalysisDatabaseConnector(AnalysisServices.AnalysisDatabaseDataSourceBase dds);
        Interface.IDataWarehouseConnector GetDataWarehouseConnector(DatabaseDataSource dds);
        Interface.ISnapshotDatabaseConnector GetSnapshotDatabaseConnector(DatabaseDataSource dds);
        Interface.INavDatabaseConnector GetNavDatabaseConnector(DatabaseDataSource dds);
        RenveRex.Model.Interface.Nav.INavDatabaseConnectorTenat GetNavDatabaseConnectorTenat(DatabaseDataSource dds);
        Interface.IAXDatabaseConnector GetAXDatabaseConnector(DatabaseDataSource dds);
        Interface.Connector.IDatabasePropertiesConnector GetDatabasePropertiesConnector(Interface.IDatabaseConnector dds);
        Interface.AgentJob.ISqlAgentJobManager GetSqlAgentJobManager(Interface.IDataWarehouseConnector connector);
        Interface.Connector.IIntegrationServiceConnector GetIntegrationServiceConnector(DatabaseDataSource dds);
        Interface.Connector.IIntegrationServiceConnector GetSSISSnapShotConnector(DatabaseDataSource dds);
        Interface.PBI.IPbiDatamartDatabaseConnector GetPbiDatamartDatabaseConnector(DataSourceBase pbiDmDs);
    }

    #endregion

    #region Class Services

    /// <summary>
    /// Table and column import and export, stage updates and metadata checks, plus binding,
    /// previewing, deploying and processing of Power BI datamart, external and CRM sources.
    /// </summary>
    public interface ICustomizationService : IService
    {
        void ImportTablesColumns(List<MergedTable> importTables, IEnumerable<MergedTable> mergedTables);
        void ImportTablesColumnsWithSyncOption(Enums.InstanceFolderType folderType);
        /// <summary>
        /// isSingleMergeTable defaults to false, so callers that pass only the two table sets get
        /// the multi-table export.
        /// </summary>
        List<MergedTable> ExportTablesColumns(IEnumerable<MergedTable> mergedTables, IEnumerable<MergedTable> defaultSelectedTables, bool isSingleMergeTable = false);
        void UpdateStage(object param, bool isUpdate, MergedTable MT = null);
        /// <summary>
        /// Takes a cancellation token for stage processing; CancelCurrentCommand is a separate way
        /// to stop the running command.
        /// </summary>
        void ProcessStageTables(Tasking.BI4CancellationToken ct, List<MergedTable> mt);
        void CancelCurrentCommand();
        void DSMetaData(object param);
        void CheckMetadata(object param);

        List<General.Instance.MergedTableDataFilter> ExportTablesColumnsDataFilter(List<MergedTable> mergeTable);

        void GetPbiDatamartSourceMetaData(PbiDatamartDataSource pbiDatamartDataSource, string Ids);
        void GetPbiDatamartSourceMetaDataAll(List<PbiDatamartDataSource> pbiDatamartDataSource, string Ids);
        void DeployPbiDatamartSourceTables(PbiDatamartDataSource pbiDatamartDataSource);
        void DeployPbiDatamartSourceTable(PbiDatamartDataSource pbiDatamartDataSource, PbiDatamartTable pbiDatamartTable);
        Utility.ActionResultReporting.IActionResult ProcessPbiDatamartSourceTable(PbiDatamartDataSource pbiDatamartDataSource, List<string> tableNames);
        void ProcessPbiDatamartSourceTable(PbiDatamartDataSource pbiDatamartDataSource);
        void ProcessPbiDatamartSourceSelectedTable(PbiDatamartDataSource pbiDatamartDataSource, PbiDatamartTable pbiDatamartTable);
        List<PbiDatamartTable> BindPbiDatamartSourceTables(PbiDatamartDataSource pbiDatamartDataSource);
        List<PbiDatamartColumn> BindPbiDatamartSourceColumns(PbiDatamartDataSource pbiDatamartDataSource, PbiDatamartTable pbiDatamartTable);
        DataTable BindPbiDatamartSourceColumnsWithPreview(PbiDatamartDataSource pbiDatamartDataSource, PbiDatamartTable pbiDatamartTable, List<PbiDatamartColumn> pbiDatamartColumns);
        List<General.External.ExternalDataSourceTable> BindExternalDataSourceTables(General.External.ExternalDataSource externalDataSource);
        List<General.External.ExternalDataSourceColumn> BindExternalDataSourceColumns(General.External.ExternalDataSource externalDataSource, General.External.ExternalDataSourceTable externalDataSourceTable);
        DataTable BindExternalDataSourceColumnsWithPreview(General.External.ExternalDataSource externalDataSource, General.External.ExternalDataSourceTable externalDataSourceTable, List<General.External.ExternalDataSourceColumn> externalDataSourceColumns);
        void GetExternalDataSourceMetaData(General.External.ExternalDataSource externalDataSource, string Ids);
        void DeployExternalDataSourceTables(General.External.ExternalDataSource externalDataSource);
        void ProcessExternalDataSourceTable(General.External.ExternalDataSource externalDataSource);
        void ProcessCRM();
	}

    /// <summary>
    /// Deploys the whole solution or one layer at a time (stage, warehouse, analysis database),
    /// plus single data sources, companies and CRM sources. DeployCompany returns an action result,
    /// and DeployDataSource a bool.
    /// </summary>
    public interface IDeploymentService : IService
    {
        bool IsCustomDeployment { get; set; }
        void DeployAll(object param);
        void DeployStage(object param);
        void DeployDataWarehouse(object param);
        void DeployAnalysisDatabase(object param);
        void CancelCurrentCommand();
        void DeployEditedDimension(object param);
        bool DeployDataSource(DatabaseDataSource ds);
        Utility.ActionResultReporting.IActionResult DeployCompany(Model.Company company);
        void DeployCRMDataSource(Dynamics.AX.CRMDataSource crmDataSource);
        void DeployCRM(object param);

        /// <summary>
        /// Do not use deployment from other services
        /// </summary>
        /// <param name="isAutoProcess"></param>
        void SetAutoProcess(bool isAutoProcess);
        void DeployFramework();
    }

    /// <summary>
    /// Application-wide state: the open instance, the WPF main window, wizard and exception flags,
    /// version strings and the metadata batch size, alongside view refresh and lookup by type.
    /// </summary>
    public interface IGlobal
    {
        string RenveRexVersionRevision { get; set; }
        string RenveRexVersion { get; set; }
        RalreTo Instance { get; set; }
        Window MainWindow { get; set; }
        bool IsInWizard { get; set; }
        bool IsInstanceInException { get; set; }
        bool IsInstanceOpen { get; set; }
        /// <summary>
        /// Tables the AX metadata service is asked for in one call.
        /// </summary>
        int MetaDataServiceBatchSize { get; set; }
        void RefreshViews<T>(string propertyName = "");
        void RefreshView<T>(string propertyName = "");
        T GetViewModel<T>();
    }


    /// <summary>
    /// Mostly plural and singular pairs for tree nodes; Measure and MeasureCalc have no plural
    /// node.
    /// </summary>
    public enum TreeObjectType
    {
        Dimensions,
        Dimension,
        Cubes,
        Cube,
        MeasureGroups,
        MeasureGroup,
        Attributes,
        Measure,
        MeasureCalc,
        Attribute
    }

    /// <summary>
    /// Runs processing whole or by layer, single step, custom plan, named dimensions or named
    /// cubes. The member-list and plan members return a bool, while the layer members return
    /// nothing and take an untyped param.
    /// </summary>
    public interface IProcessService : IService
    {
        bool SetProcessflow(string name);
        void ProcessAll(object param);
        bool RebuildTabularRolesAndPermissions();
        bool ProcessSingleStep(ProcessExecutionStep step);
        void ProcessStage(object param);
        void ProcessDatawarehouse(object param);
        /// <summary>
        /// processIncremental defaults to false, so a plan runs non-incrementally unless asked.
        /// </summary>
        bool ProcessDwhCustomExecutionPlan(ProcessExecutionPlan processPlan, object param, bool processIncremental = false);
        bool ProcessDimensions(List<string> dimensions, object param);
        bool ProcessCubes(List<string> cubes, object param);
        void ProcessAnalysisDatabase(object param);
        void CancelCurrentCommand();
        /// <summary>
        /// Continue and ExecutionStage are read-write state shared between the service and its
        /// callers.
        /// </summary>
        bool Continue { get; set; }
        ProcessExecutionStage ExecutionStage { get; set; }
        event ExecutionStageStartedEventArgs ExecutionStageStartedEvent;

        void ChangeProcessTypeOnDatabase(bool isIncremental);

        /// <summary>
        /// Do not use in the deployment Call
        /// </summary>
        /// <param name="IsAutoProcess"></param>
        void SetAutoProcess(bool IsAutoProcess);

    }
    #endregion

    #endregion

    #region AS Defines

    /// <summary>
    /// Db is an extra member beside the processing kinds.
    /// </summary>
    public enum ProcessType
    {
        ProcessAdd,
        ProcessData,
        ProcessFull,
        ProcessIndexes,
        ProcessDefault,
        ProcessUpdate,
        Db
    }

    /// <summary>
    /// Internal, so only code in this assembly sees it. Colour and read-only state sit next to the
    /// SQL data, so a step serves both display and execution.
    /// </summary>
    internal interface IExecutionStep
    {
        DBType DBType { get; set; }
        string[] DBTypes { get; }
        Brush ForegroundColor { get; set; }
        bool IsIncluded { get; set; }
        bool IsReadonly { get; }
        string ModuleID { get; set; }
        ModuleTypeModel ModuleType { get; set; }
        string Name { get; set; }
        int SequenceNumber { get; set; }
        ScriptType SqlText { get; set; }
        SqlType SqlType { get; set; }
    }
    #endregion
}
