/*
 * Describes one column of an external data source table by its name, source type and data type
 * name.
 */
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.SourceStructures
{
    public class SourceExternalDataSourceColumn : SourceObjectBase, ISourceColumn
    {
        public string DataTypeName { get; set; }

        /// <summary>
        /// Link back to the owning table, set by AddSourceExternalDataSourceColumn and not
        /// serialized.
        /// </summary>
        [JsonIgnore]
        public SourceExternalDataSourceTable Parent { get; set; }

        [JsonConstructor]
        public SourceExternalDataSourceColumn() { }

        public SourceExternalDataSourceColumn(string name, string dataType, Enums.SourceType type) : base(name, type)
        {
            this.DataTypeName = dataType;
        }
    }
}
