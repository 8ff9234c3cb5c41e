/*
 * Tabular model connector contract on Microsoft.AnalysisServices.Tabular that extends the core
 * Analysis Services connector. It deploys a whole Model and updates dimensions, facts, DAX
 * measures and dimension calculation groups. It also deploys partitions and rebuilds account
 * schedule calculation groups and roles and permissions. Tables are refreshed by RefreshType.
 */
using System;
using System.Collections.Generic;
using Microsoft.AnalysisServices.Tabular;
using RenveRex.Model.CustomizationModuleRepository.Tabular.Partitions;
using RenveRex.Model.Licensing;
using RenveRex.Model.RolesAndPermissionsAutomation;
using RenveRex.Model.CustomizationModuleRepository.Tabular;

namespace RenveRex.Model.Interface
{
    public interface ITabularDatabaseConnector : IAnalysisDatabaseConnectorCore, IDisposable
    {
        Database AnalysisDatabase { get; }
        void DeployModel(Microsoft.AnalysisServices.Tabular.Model model);
        /// <summary>
        /// Takes rows as string arrays, the same List&lt;string[]&gt; shape that
        /// IDataWarehouseConnector.GetAccountScheduleCalculationGroupRecords returns.
        /// </summary>
        void RebuildAccountSchedulesCalculationGroups(List<string[]> accScheduleRecords);
        void SerializeRolesAndPermissions();
        void RebuildBI4RolesAndPermissions(List<BI4AppRoleBase> appRoles);
        void UpdateDaxMeasuresOnFactTable(TabularMeasureGroupObject mgObj, System.Collections.Generic.IEnumerable<DaxMeasureObject> measures);
        void UpdateDimensions(System.Collections.Generic.IEnumerable<TabularDimensionObject> dimensions);
        /// <summary>
        /// UpdateFacts receives the dimensions as well as the facts, while UpdateDimensions
        /// receives only dimensions.
        /// </summary>
        void UpdateFacts(System.Collections.Generic.IEnumerable<TabularMeasureGroupObject> facts,
            System.Collections.Generic.IEnumerable<TabularDimensionObject> dimensions);
        void DeployPartitions(System.Collections.Generic.IEnumerable<TabularMeasureGroupObject> facts);
        void UpdateDimCalcGroups(System.Collections.Generic.IEnumerable<TabularDimCalcGroupObject> dimCalcGroupObjects);
        void ProcessTable(string tableName, RefreshType refreshType);
        /// <summary>
        /// refreshType defaults to RefreshType.Full here, while ProcessTable requires it.
        /// </summary>
        void ProcessTables(IEnumerable<string> tableNames, RefreshType refreshType = RefreshType.Full);
        /// <summary>
        /// Overloads the inherited ProcessAll with a list of NamedMetadataObject; this one returns
        /// void, while the inherited one returns bool.
        /// </summary>
        void ProcessAll(List<NamedMetadataObject> namedObjects);
        void ProcesDimensions(System.Collections.Generic.IEnumerable<TabularDimensionObject> dimensionObjects);
        void ProcessMeasureGroups(System.Collections.Generic.IEnumerable<TabularMeasureGroupObject> mgObjects);
    }
}
