/*
 * Groups the fact table partitions of one cube under an Id and Name, and ResetAll calls Reset on
 * each fact partition in turn.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using Newtonsoft.Json;
using System.Collections.Generic;
using RenveRex.Utility;
using RenveRex.Model.CustomizationModuleRepository.Metadata;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular.Partitions
{
    public class TabularCubePartition : CustomizationObjectBase
    {
        public string Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Removes every "Analysis" from Id and then applies RemoveWhiteSpaces, so Id must be
        /// non-null when this is read.
        /// </summary>
        [JsonIgnore]
        public string AppArea => this.Id.Replace("Analysis", "").RemoveWhiteSpaces();

        public List<TabularFactTablePartition> FactPartitions { get; set; } = new List<TabularFactTablePartition>();

        public TabularCubePartition() : base()
        {

        }

        public void ResetAll()
        {
            foreach (TabularFactTablePartition data in FactPartitions)
                data.Reset();
        }
    }
}
