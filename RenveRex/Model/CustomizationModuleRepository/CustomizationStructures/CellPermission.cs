/*
 * Has no members of its own; cube permissions hold instances of it in a list.
 */
namespace RenveRex.Model.CustomizationModuleRepository.CustomizationStructures
{
    public class CellPermission
    {
    }
}
