/*
 * Adds no members to the shared role base it derives from.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;

namespace RenveRex.Model.CustomizationModuleRepository.CustomizationStructures
{
    public class MultiDimRole : RoleCore
    {
    }
}
