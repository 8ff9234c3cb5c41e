/*
 * Declares the general product posting group dimension as a DimensionModule that MEF can compose.
 * The constructor fills inherited file, namespace and display values. Name returns the attribute's
 * ModuleName without its Dim prefix. ModuleColor reads and writes a field that starts at DarkBlue.
 * No wizard structure is overridden here.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;


namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimGenProductPostingGroup", ModuleID = "22", InstanceType = InstanceType.OnlyOne, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export]
    public class DimGeneralProductPostingGroup : RenveRex.Data.Module.DimensionModule
    {
        private Color color = Colors.DarkBlue;


        public DimGeneralProductPostingGroup()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // ModuleNamespace and AnalysisFile are the settings that differ from the sibling
            // dimension modules; the flow file names are shared.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.General_Product_Posting_Group.";
            AnalysisFile = "GenProductPostingGroup.xml";
            TranslationOptionsFile = "";

            friendlyName = "General Product Posting Group";
            _isEditable = true;
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Reports false on every call without checking any deployment state.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "GenProductPostingGroup";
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
