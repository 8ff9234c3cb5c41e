using Newtonsoft.Json;

using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.SourceStructures
{
    /// <summary>
    /// Kinds of join condition: column to related column, fixed number or text on either side.
    /// </summary>
    public enum ConditionTypes
    {
        Related,
        FRelated,
        FromF,
        SRelated,
        FromS,
        SFromS
    }

    /// <summary>
    /// Common part of every relation between two tables: the join type, the relation key and the
    /// kind of condition it was read with, and the lock the condition lists are changed under.
    /// </summary>
    public class TableRelationBase : CustomizationObjectBase
    {
        [JsonIgnore]
        protected readonly object syncRoot = new object();

        public JoinType JoinType { get; set; } = JoinType.LeftOuter;

        public int RelationKeyId { get; set; }

        public int ConditionType { get; set; }

        [JsonConstructor]
        public TableRelationBase() { }

        public TableRelationBase(int relationKeyId, int conditionType) : this(conditionType)
        {
            this.RelationKeyId = relationKeyId;
        }

        public TableRelationBase(int conditionType)
        {
            this.ConditionType = conditionType;
        }

        public TableRelationBase(JoinType joinType)
        {
            this.JoinType = joinType;
        }
    }
}
