/*
 * Permission grades; Default is 0, the value of an unset field, and is distinct from None (1).
 */
namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public enum PermissionLevel
    {
        Default,
        None,
        Read,
        ReadProcess,
        Process,
        Admin
    }
}
