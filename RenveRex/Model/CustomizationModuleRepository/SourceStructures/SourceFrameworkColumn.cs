/*
 * Describes a column of a framework table by name, data type name, nullability and owning table;
 * every property declared here is marked JsonIgnore, so only inherited members can serialize.
 */
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.SourceStructures
{
    public class SourceFrameworkColumn : SourceObjectBase, ISourceColumn
    {
        [JsonIgnore]
        public string DataTypeName { get; set; }

        /// <summary>
        /// Alias of DataTypeName; both read and write the same value.
        /// </summary>
        [JsonIgnore]
        public string DataType { get => DataTypeName; set => DataTypeName = value; }

        [JsonIgnore]
        public bool Null { get; private set; }

        [JsonIgnore]
        public SourceFrameworkTable Parent { get; set; }

        [JsonConstructor]
        public SourceFrameworkColumn() { }

        public SourceFrameworkColumn(string columnName, string dataType, bool isNull, Enums.SourceType type) : base(columnName, type)
        {
            this.DataTypeName = dataType;
            this.Null = isNull;
        }
    }
}
