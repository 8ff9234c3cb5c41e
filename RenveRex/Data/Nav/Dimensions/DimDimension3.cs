/*
 * Defines a module for the third dimension, exported for MEF composition with Dynamics365 module
 * metadata. Its constructor fixes the deployment, process, analysis and tabular analysis file
 * names and a namespace prefix. It always reports itself as not deployed, and its color starts as
 * DarkBlue.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimDimension3", ModuleID = "9", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDimension3 : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimDimension3()
            : base()
        {
            // These assignments run after the base constructor, so they replace any defaults it
            // set, including the tabular analysis file name below.
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Dimension_3.";

            AnalysisFile = "Dimension3.xml";
            TranslationOptionsFile = "";
            friendlyName = "Dimension3";

            TabularAnalysisFile = "TabularDimension3.xml";

        }

        public override string Description => "";

        public override string Name => "Dimension 3";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }

    }

}
