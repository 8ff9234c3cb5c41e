/*
 * Declares the inventory posting group dimension as a DimensionModule that MEF can compose. The
 * constructor fills inherited file, namespace and display values, and ModuleColor reads and writes
 * a field that starts at DarkBlue. No wizard structure is overridden here.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;


namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimInventoryPostingGroup", ModuleID = "25", InstanceType = InstanceType.OnlyOne, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export]
    public class DimInventoryPostingGroup : RenveRex.Data.Module.DimensionModule
    {
        private Color color = Colors.DarkBlue;


        public DimInventoryPostingGroup()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // ModuleNamespace and AnalysisFile are the settings that differ from the sibling
            // dimension modules; the flow file names are shared.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Inventory_Posting_Group.";
            AnalysisFile = "InventoryPostingGroup.xml";
            TranslationOptionsFile = "";

            friendlyName = "Inventory Posting Group";
            _isEditable = true;
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                // Unlike the sibling modules, Name here contains spaces and equals the
                // friendlyName text, not the attribute's ModuleName without its Dim prefix.
                return "Inventory Posting Group";
            }
        }
       
        public override Color ModuleColor
        {
            get
            {
                return color;
            }

            set
            {
                color = value;
            }

        }

        

    }
}
