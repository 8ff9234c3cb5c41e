/*
 * Registers the LS Retail Infocode dimension module (ID 178) for MEF composition, and its
 * constructor sets the flow, analysis and translation option files along with its namespace. It
 * overrides neither tables nor locked structure, and IsModuleDeployed always reports false.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimLSRetailInfocode", ModuleID = "178", InstanceType = InstanceType.Default, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimLSRetailInfocode : DimensionModule
    {
        Color color = Colors.DarkBlue;

        public DimLSRetailInfocode()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_Infocode.";
            this.AnalysisFile = "LSRetailInfocode.xml";
            this.TranslationOptionsFile = "TranslationOptions.xml";

            // friendlyName "LS Retail Infocode" has spaces, while Name is "LSRetail Infocode";
            // both are used as written.
            friendlyName = "LS Retail Infocode";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "LSRetail Infocode"; } }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor { get { return color; } set { color = value; } }

    }
}
