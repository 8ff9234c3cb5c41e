/*
 * Sets up the production route dimension as an exported DimensionModule, naming the deployment,
 * process, analysis and translation options files and a namespace prefix in its constructor. The
 * overrides return constant text, false and the stored color.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimProductionRoute", ModuleID = "117", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimProductionRoute : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// Runs after the base constructor, so these values replace whatever it assigned.
        /// </summary>
        public DimProductionRoute()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Production_Route.";
            AnalysisFile = "ProductionRoute.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "Production Route"; } }

        /// <summary>
        /// Always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed() { return false; }

        public override Color ModuleColor { get { return color; } set { color = value; } }

    }
}
