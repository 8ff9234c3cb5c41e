/*
 * Source column described by an integer ID, a name, a data type name and a SourceType.
 */
using RenveRex.Model.Enums; // SourceType

namespace RenveRex.Model.CustomizationModuleRepository.SourceStructures
{
    public interface ISourceColumn
    {
        int ID { get; set; }
        string Name { get; set; }
        string DataTypeName { get; set; }
        SourceType SourceType { get; set; }
    }
}
