/*
 * Defines a dimension module for fault areas, exported for MEF composition with Dynamics365
 * metadata. Its constructor sets the deployment, process and analysis file names, a namespace
 * prefix and a friendly name. It always reports itself as not deployed and starts with a DarkBlue
 * color.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimFaultArea", ModuleID = "120", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimFaultArea : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// The assignments run after the base constructor, so they override any values the base set
        /// for these members.
        /// </summary>
        public DimFaultArea()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Fault_Area.";

            AnalysisFile = "FaultArea.xml";
            TranslationOptionsFile = "";
            friendlyName = "Fault Area";

        }
        public override string Description => "";
        public override string Name => "Fault Area";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }
    }

}
