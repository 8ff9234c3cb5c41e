/*
 * Declares a dimension module for POS terminals that MEF can discover through its Export
 * attribute. The constructor fills the file names, the resource namespace prefix and the display
 * name. It always reports itself as not deployed, and keeps its own color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// MEF export with ModuleID "187".
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailPOSTerminal", ModuleID = "187", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailPOSTerminal : PF.DimensionModule
    {

        /// <summary>
        /// Backing field for ModuleColor; each instance starts as DarkBlue, and a set changes only
        /// that instance.
        /// </summary>
        private Color color = Colors.DarkBlue;


        public DimLSRetailPOSTerminal()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_POS_Terminal.";
            AnalysisFile = "LSRetailPOSTerminal.xml";
            // Empty string: this dimension names no translation options file.
            TranslationOptionsFile = "";
            // friendlyName "LS Retail POS Terminal" differs from Name, which returns "LSRetail POS
            // Terminal".
            friendlyName = "LS Retail POS Terminal";
        }

        /// <summary>
        /// Returns an empty string, not null.
        /// </summary>
        public override string Description => "";
        public override string Name
        {
            get
            {
                // The Name string differs from ModuleName "DimLSRetailPOSTerminal".
                return "LSRetail POS Terminal";
            }
        }

        /// <summary>
        /// Always reports not deployed.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        /// <summary>
        /// Reads and writes the color field directly, with no other effect.
        /// </summary>
        public override Color ModuleColor { get => color; set => color = value; }

    }
}
