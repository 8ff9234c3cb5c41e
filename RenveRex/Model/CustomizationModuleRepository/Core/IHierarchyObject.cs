/*
 * Named hierarchy whose level objects are managed through a matching add and remove pair.
 */
using System.Xml.Serialization;
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface IHierarchyObject : INamedObject
    {  
        void AddHierarchyLevelObject(ILevelObject levelObj);
        void RemoveHierarchyLevelObject(ILevelObject levelObj);
    }
}
