/*
 * Defines a module for the second dimension, exported for MEF composition and tagged with
 * Dynamics365 module metadata. Its constructor sets the deployment, process, analysis and tabular
 * analysis file names and a namespace prefix. It reports itself as not deployed and shows in
 * DarkBlue.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimDimension2", ModuleID = "8", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDimension2 : DimensionModule
    {
        /// <summary>
        /// The field initializer runs before the base constructor, so ModuleColor already returns
        /// DarkBlue if base code reads it during construction.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimDimension2()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Dimension_2.";

            AnalysisFile = "Dimension2.xml";
            TranslationOptionsFile = "";
            friendlyName = "Dimension2";

            TabularAnalysisFile = "TabularDimension2.xml";

        }

        public override string Description => "";

        public override string Name => "Dimension 2";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }
    }

}
