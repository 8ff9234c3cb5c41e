using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// A measure group that counts the distinct members of a dimension of the cube; Source is the
    /// cube dimension (or dimension action) it counts, and it goes with it.
    /// </summary>
    public class DistinctCountMeasureGroupObject : MeasureGroupObject
    {
        [JsonIgnore]
        public CustomizationObjectNamedComponentBase Source { get; set; }

        [JsonConstructor]
        public DistinctCountMeasureGroupObject() : base() { }
    }
}
