/*
 * Registers the third item dimension for MEF composition and gives the DimensionModule base its
 * deployment, process and analysis file names and namespace prefix. All other overrides are
 * constants except the color.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimItemDimension3", ModuleID = "89", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimItemDimension3 : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimItemDimension3()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Item_Dimension_3.";
            AnalysisFile = "ItemDimension3.xml";
            TranslationOptionsFile = "";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "ItemDimension3"; } }

        protected override bool? IsModuleDeployed() { return false; }

        /// <summary>
        /// Setting a color changes only this instance; each new instance starts again at DarkBlue
        /// from the field initializer.
        /// </summary>
        public override Color ModuleColor { get { return color; } set { color = value; } }
    }
}
