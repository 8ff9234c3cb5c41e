/*
 * Defines a module for the fifth dimension, exported for MEF composition with Dynamics365 module
 * metadata. Its constructor fills in the deployment, process, analysis and tabular analysis file
 * names and a namespace prefix, and it reports itself as not deployed.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimDimension5", ModuleID = "11", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDimension5 : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimDimension5()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Dimension_5.";

            AnalysisFile = "Dimension5.xml";
            TranslationOptionsFile = "";
            friendlyName = "Dimension5";

            TabularAnalysisFile = "TabularDimension5.xml";

        }

        public override string Description => "";

        public override string Name => "Dimension 5";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        /// <summary>
        /// The color is stored per instance and starts as DarkBlue; the setter overwrites it only
        /// for this module object.
        /// </summary>
        public override Color ModuleColor { get { return color; } set { color = value; } }

    }

}
