/*
 * Result of SqlScriptHelper.GetScriptInfo; Schema stays null for one-part names.
 */
namespace RenveRex.Service.Deployment
{
    internal class SqlScriptInfo
    {
        internal string Schema;
        internal string Name;
        internal SqlScriptType Type;
    }
}
