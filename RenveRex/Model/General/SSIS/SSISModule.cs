/*
 * Describes an SSIS module by its package file, procedure name, module name and a list of module
 * names.
 */
using System.Collections.Generic;

namespace RenveRex.Model.General.SSIS
{
    public class SSISModule
    {
        public SSISModule()
        {
            // Modules is still null here, so the constructor starts it as an empty list.
            Modules = Modules == null ? new List<string>() : Modules;
        }

        public string PackageFileName { get; set; }
        public string ProcedureName { get; set; }
        public string ModuleName { get; set; }
        public List<string> Modules { get; set; }
    }
}
