/*
 * Holds one view stage's tables as an ISqlTable list, created empty, with the parameterless
 * constructor marked for Newtonsoft.Json deserialization.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.CustomizationStructures.DwhStructures
{
    public class DwhViewBlockStage
    {
        public List<ISqlTable> Tables { get; set; } = new List<ISqlTable>();

        [JsonConstructor]
        public DwhViewBlockStage()
        {
        }
    }
}
