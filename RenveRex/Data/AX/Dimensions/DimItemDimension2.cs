/*
 * Defines the second item dimension as a MEF-exported DimensionModule whose constructor sets the
 * flow and analysis file names and the namespace prefix on the base.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimItemDimension2", ModuleID = "88", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimItemDimension2 : DimensionModule
    {
        /// <summary>
        /// Initialized before the base constructor runs, so a base constructor that reads
        /// ModuleColor through the override already sees DarkBlue.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimItemDimension2()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Item_Dimension_2.";
            AnalysisFile = "ItemDimension2.xml";
            TranslationOptionsFile = "";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "ItemDimension2"; } }

        /// <summary>
        /// Always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed() { return false; }

        public override Color ModuleColor { get { return color; } set { color = value; } }
    }
}
