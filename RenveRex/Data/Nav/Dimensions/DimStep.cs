/*
 * Declares the jobs step dimension module, which can be found through MEF Export and ModuleUsage.
 * The constructor sets the flow files, the namespace, Step.xml as its analysis file and an empty
 * translation options file.
 */
using System.Windows.Media;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimStep", ModuleID = "53", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimStep : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimStep()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Step.";

            AnalysisFile = "Step.xml";
            TranslationOptionsFile = "";

            // The friendly name carries the "(Jobs)" qualifier, while Name is just "Step".
            friendlyName = "Step (Jobs)";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Step"; }
        }

        /// <summary>
        /// Returns false without any check.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor { get => color; set => color = value; }
    }
}
