/*
 * Holds a Stage of staging tables for a Dwh view block, along with a list of view columns kept
 * only in memory. AddMainStageTableToBlockForDimensionFromTablesUnion adds a source table to the
 * Stage, locks it, and appends data source id and company id columns before returning it.
 */
using RenveRex.Model.Enums;
using RenveRex.Model.SqlObjects;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Windows.Documents;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class DwhViewBlockObject
    {
        [JsonProperty(Order = 1)]
        public Stage Stage { get; set; } = new Stage();

        /// <summary>
        /// JsonIgnore keeps this list out of saved JSON, so after loading it starts as an empty
        /// list.
        /// </summary>
        [JsonIgnore]
        public List<ViewColumn> DwhViewColumns { get; set; } = new List<ViewColumn>();

        [JsonConstructor]
        public DwhViewBlockObject() { }

        internal StageTableObject AddMainStageTableToBlockForDimensionFromTablesUnion(SourceTable sourceTable, DwhObjectType objectType, string decimalPrecision)
        {
            var stagingTable = Stage.AddTableToStage(sourceTable, objectType, decimalPrecision, false);
            stagingTable.IsLocked = true;
            stagingTable.AddDataSourceIdColumn(true);
            stagingTable.AddCompanyIdColumn(true);

            return stagingTable;
        }

        public void AddTableToBlock(SourceObjectBase sourceTable)
        {
        }

        public void AddTableToSubqueryUnion(SourceObjectBase sourceTable, CustomizationStructures.DwhStructures.SubqueryUnionAsTable subqueryUnion)
        {
        }
    }
}
