/*
 * Adds nothing to the shared permission base; cube permissions keep instances in a list.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;

namespace RenveRex.Model.CustomizationModuleRepository.CustomizationStructures
{
    public class CubeDimensionPermission : ObjectPermissionCore
    {
    }
}
