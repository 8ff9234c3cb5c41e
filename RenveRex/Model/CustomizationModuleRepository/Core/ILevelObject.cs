/*
 * Named hierarchy level with one hook for a change of its source attribute.
 */
using System.Xml.Serialization;
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface ILevelObject : INamedObject
    {
        void OnSourceAttributeObjectChanged();
    }
}
