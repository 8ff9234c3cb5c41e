/*
 * Defines a module for the seventh dimension, exported for MEF composition with Dynamics365
 * metadata. It configures fixed deployment, process, analysis and tabular analysis file names and
 * a namespace prefix, and it reports itself as not deployed.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimDimension7", ModuleID = "13", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDimension7 : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// The base constructor runs first and only then are the file names, prefix and
        /// friendlyName set, so these values override any that the base assigned.
        /// </summary>
        public DimDimension7()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Dimension_7.";

            AnalysisFile = "Dimension7.xml";
            TranslationOptionsFile = "";
            friendlyName = "Dimension7";

            TabularAnalysisFile = "TabularDimension7.xml";

        }

        public override string Description => "";

        public override string Name => "Dimension 7";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }

    }

}
