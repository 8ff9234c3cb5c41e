/*
 * Declares the production order dimension as an exported DimensionModule, with its ModuleName and
 * ModuleID in the attribute. The constructor sets the deployment, process, analysis and
 * translation options files and the namespace prefix.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimProductionOrder", ModuleID = "115", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimProductionOrder : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimProductionOrder()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Production_Order.";
            AnalysisFile = "ProductionOrder.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "Production Order"; } }

        protected override bool? IsModuleDeployed() { return false; }

        /// <summary>
        /// Backed by the color field, so a value set here lasts for this instance only and starts
        /// as DarkBlue.
        /// </summary>
        public override Color ModuleColor { get { return color; } set { color = value; } }

    }
}
