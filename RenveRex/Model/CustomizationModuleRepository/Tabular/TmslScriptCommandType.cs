/*
 * Kinds of TMSL script command: create, create-or-replace, or delete.
 */
namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public enum TmslScriptCommandType
    {
        Create,
        CreateOrReplace,
        Delete,
    }
}
