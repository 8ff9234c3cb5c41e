/*
 * Configures the production pool dimension for the DimensionModule base and exports it through
 * MEF. The constructor sets the flow and analysis file names and namespace prefix and leaves the
 * translation options file as an empty string.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimProductionPool", ModuleID = "116", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimProductionPool : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimProductionPool()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Production_Pool.";
            AnalysisFile = "ProductionPool.xml";
            TranslationOptionsFile = "";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "Production Pool"; } }

        /// <summary>
        /// Answers false without any check, so this override never reports the module as deployed.
        /// </summary>
        protected override bool? IsModuleDeployed() { return false; }

        public override Color ModuleColor { get { return color; } set { color = value; } }

    }
}
