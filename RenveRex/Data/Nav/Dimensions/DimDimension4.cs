/*
 * Defines a module for the fourth dimension, exported for MEF composition and tagged with
 * Dynamics365 module metadata. Its constructor sets fixed file names and a namespace prefix, and
 * it starts with a DarkBlue color.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimDimension4", ModuleID = "10", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDimension4 : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimDimension4()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Dimension_4.";

            AnalysisFile = "Dimension4.xml";
            TranslationOptionsFile = "";
            friendlyName = "Dimension4";

            TabularAnalysisFile = "TabularDimension4.xml";

        }

        public override string Description => "";

        public override string Name => "Dimension 4";
        /// <summary>
        /// Returns false on every call, never null or true, so callers get the same deployment
        /// answer whatever the target holds.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }
    }

}
