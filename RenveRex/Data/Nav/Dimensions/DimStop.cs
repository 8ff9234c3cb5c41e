/*
 * Declares the manufacturing stop dimension module, which can be found through MEF Export and
 * ModuleUsage. The constructor sets the flow files, the namespace, Stop.xml as its analysis file
 * and an empty translation options file.
 */
using System.Windows.Media;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimStop", ModuleID = "105", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimStop : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimStop()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Stop.";

            AnalysisFile = "Stop.xml";
            TranslationOptionsFile = "";

            // Only the friendly name carries "(Manufacturing)". Name stays "Stop".
            friendlyName = "Stop (Manufacturing)";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Stop"; }
        }

        /// <summary>
        /// Always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor { get => color; set => color = value; }
    }
}
