/*
 * Defines a module for the sixth dimension, exported for MEF composition. Its constructor assigns
 * file names and a namespace prefix, it reports itself as not deployed, and its color starts as
 * DarkBlue.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// The attribute supplies the module name, a string ModuleID, the Dynamics365 instance type and
    /// DimensionModule as metadata, while [Export] lets MEF discover and create the class.
    /// </summary>
    [ModuleUsage(ModuleName = "DimDimension6", ModuleID = "12", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDimension6 : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimDimension6()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Dimension_6.";

            AnalysisFile = "Dimension6.xml";
            TranslationOptionsFile = "";
            friendlyName = "Dimension6";

            TabularAnalysisFile = "TabularDimension6.xml";

        }

        public override string Description => "";

        public override string Name => "Dimension 6";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }

    }

}
