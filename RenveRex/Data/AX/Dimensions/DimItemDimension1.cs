/*
 * Sets up the first item dimension as an exported DimensionModule. The constructor fixes its file
 * names and namespace prefix, and the overrides return constants, apart from ModuleColor, which
 * uses a field.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimItemDimension1", ModuleID = "149", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimItemDimension1 : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimItemDimension1()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Item_Dimension_1.";
            AnalysisFile = "ItemDimension1.xml";
            TranslationOptionsFile = "";
        }

        public override string Description { get { return ""; } }

        /// <summary>
        /// Name returns text without spaces, which is a separate value from the attribute's
        /// ModuleName; changing one does not change the other.
        /// </summary>
        public override string Name { get { return "ItemDimension1"; } }

        protected override bool? IsModuleDeployed() { return false; }

        public override Color ModuleColor { get { return color; } set { color = value; } }
    }
}
