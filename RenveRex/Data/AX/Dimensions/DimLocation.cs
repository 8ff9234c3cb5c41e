/*
 * Makes the location dimension available as a MEF export and sets the base module's file names and
 * namespace prefix in the constructor. The overrides return constant text, false for deployment,
 * and the stored color.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimLocation", ModuleID = "90", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimLocation : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// The base constructor runs first, so these assignments overwrite its values; the
        /// translation options file is an empty string.
        /// </summary>
        public DimLocation()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Location.";
            AnalysisFile = "Location.xml";
            TranslationOptionsFile = "";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "Location"; } }

        protected override bool? IsModuleDeployed() { return false; }

        public override Color ModuleColor { get { return color; } set { color = value; } }
    }
}
