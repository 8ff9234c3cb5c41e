/*
 * Holds one step of an SSIS package: its sequence number, module id and name, SQL script and
 * module type.
 */
using RenveRex.Module.Classes.Base;
using RenveRex.Module.Classes.ProcessFlow;

namespace RenveRex.Model.General.SSIS
{
    public class SSISPackage
    {
        public SSISPackage()
        {
        }

        public int SequenceNr { get; set; }
        public string ModuleID { get; set; }

        public ScriptType SQLText { get; set; }
        public ModuleTypeModel ModuleType { get; set; }
        public string Name { get; set; }
    }
}
