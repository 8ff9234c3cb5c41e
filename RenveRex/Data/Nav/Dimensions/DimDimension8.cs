/*
 * Defines a module for the eighth dimension, exported for MEF composition and tagged with
 * Dynamics365 metadata. Its constructor sets fixed file names and a namespace prefix, it reports
 * itself as not deployed, and it uses DarkBlue as its color.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimDimension8", ModuleID = "14", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDimension8 : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimDimension8()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Dimension_8.";

            AnalysisFile = "Dimension8.xml";
            TranslationOptionsFile = "";
            friendlyName = "Dimension8";

            TabularAnalysisFile = "TabularDimension8.xml";

        }

        public override string Description => "";

        /// <summary>
        /// Name has a space ("Dimension 8") while friendlyName does not ("Dimension8"), so the two
        /// strings are not interchangeable.
        /// </summary>
        public override string Name => "Dimension 8";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }

    }

}
