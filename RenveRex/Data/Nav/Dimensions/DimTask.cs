/*
 * Declares the jobs task dimension module, which can be found through MEF Export and ModuleUsage.
 * The constructor sets the flow files, the namespace, Task.xml as its analysis file and an empty
 * translation options file.
 */
using System.Windows.Media;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimTask", ModuleID = "54", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimTask : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimTask()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Task.";

            AnalysisFile = "Task.xml";
            TranslationOptionsFile = "";

            // The friendly name adds "(Jobs)". Name is plain "Task".
            friendlyName = "Task (Jobs)";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Task"; }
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
