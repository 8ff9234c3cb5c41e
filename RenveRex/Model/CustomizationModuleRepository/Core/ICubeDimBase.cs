/*
 * Base contract for the other cube-dimension interfaces: a named object with a fact relation, a
 * deploy flag and select/deselect calls.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using System.Xml.Serialization;
using RenveRex.Model.Enums;


namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface ICubeDimBase : INamedObject
    {
        FactDimRelation FactDimensionRelation { get; set; }
        bool Deploy { get; set; }
        void Select();
        void Deselect();
    }
}
