/*
 * Configures the item buyer group dimension for the DimensionModule base and exports it for MEF
 * composition, with the ModuleName and ModuleID given in its attribute.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimItemBuyerGroup", ModuleID = "87", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimItemBuyerGroup : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// The base constructor runs first, so these values overwrite any defaults it assigns; no
        /// translation options file is named.
        /// </summary>
        public DimItemBuyerGroup()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Item_Buyer_Group.";
            AnalysisFile = "ItemBuyerGroup.xml";
            TranslationOptionsFile = "";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "Item Buyer Group"; } }

        protected override bool? IsModuleDeployed() { return false; }

        /// <summary>
        /// Reads and writes the per-instance color field.
        /// </summary>
        public override Color ModuleColor { get { return color; } set { color = value; } }
    }
}
