using Newtonsoft.Json;

using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// A relation of a stage table to another table of the same stage, joined on its conditions.
    /// </summary>
    public class StageTableRelation<TAB, COL> : TableRelation<TAB, COL>
    {
        [JsonConstructor]
        public StageTableRelation() : base() { }

        public StageTableRelation(TAB relTable) : base(relTable, JoinType.LeftOuter) { }

        public StageTableRelation(TAB relTable, JoinType joinType) : base(relTable, joinType) { }
    }
}
