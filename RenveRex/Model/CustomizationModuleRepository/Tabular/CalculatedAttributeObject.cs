using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    /// <summary>
    /// An attribute of a dimension that is a calculated column reading a column of the fact table
    /// (a dimension from another column of the fact).
    /// </summary>
    public class CalculatedAttributeObject : CalculatedTableColumnObject
    {
        [JsonIgnore]
        public TabularDimensionObject Parent { get; set; }

        public StageColumnObject StageColumn { get; set; }

        [JsonConstructor]
        public CalculatedAttributeObject() : base() { }

        public CalculatedAttributeObject(TabularDimensionObject parent, StageColumnObject stageColumn)
            : base(CustObjType.BI4CalculatedAttribute, true)
        {
            Parent = parent;
            StageColumn = stageColumn;
            BI4Name = stageColumn.Name;
        }
    }
}
