/*
 * Pairs a script name with an IsIndepended flag.
 */
namespace RenveRex.Model.General.SSIS
{
    public class ContentValue
    {
        public bool IsIndepended { get; set; }
        public string ScriptName { get; set; }
    }
}
