/*
 * Registers the time dimension module with the host. Metadata and a MEF export make it
 * discoverable, and the constructor sets files with no translation options file. The overrides
 * return fixed values, a changeable color and a newly built table set on each request.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 194 is the last of the unbroken run of LS Retail IDs from 192 to 194.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailTime", ModuleID = "194", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailTime : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimLSRetailTime()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_Time.";
            AnalysisFile = "LSRetailTime.xml";
            // Empty, so this module names no translation options file.
            TranslationOptionsFile = "";
            friendlyName = "LS Retail Time";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "LSRetail Time";
            }
        }

        /// <summary>
        /// Fixed at false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }
        /// <summary>
        /// Returns a new TablesColumns on every call, so no state carries over between calls.
        /// </summary>
        public override TC.TablesColumns GetModuleTables()
        {

            return new TC.TablesColumns();
        }
    }
}
