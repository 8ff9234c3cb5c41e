/*
 * Provides the output dimension as an exported DimensionModule. Its constructor supplies the
 * deployment, process, analysis and translation options file names plus the namespace prefix, and
 * the overrides report a fixed name, an empty description, false for deployment and a settable
 * color.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimOutput", ModuleID = "111", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimOutput : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimOutput()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Output.";
            AnalysisFile = "Output.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "Output"; } }

        /// <summary>
        /// Returns false, so the nullable result is never null here.
        /// </summary>
        protected override bool? IsModuleDeployed() { return false; }

        public override Color ModuleColor { get { return color; } set { color = value; } }

    }
}
