/*
 * Declares the VAT product posting group dimension module, which can be found through MEF Export
 * and ModuleUsage. The constructor sets the flow files, the namespace,
 * DimVATProductPostingGroup.xml as its analysis file and the friendly name, and marks the module
 * editable.
 */
using System.Windows.Media;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimVATProductPostingGroup", ModuleID = "337", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimVATProductPostingGroup : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimVATProductPostingGroup()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.VAT_Product_Posting_Group.";

            AnalysisFile = "DimVATProductPostingGroup.xml";
            TranslationOptionsFile = "";

            friendlyName = "VAT Product Posting Group";
            // Sets the _isEditable field directly, as the business posting group module does.
            _isEditable = true;
        }

        public override string Description
        {
            get { return ""; }
        }

        /// <summary>
        /// Returns false without any check.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            // The same words as friendlyName with the spaces removed.
            get { return "VATProductPostingGroup"; }
        }

        public override Color ModuleColor { get => color; set => color = value; }
    }
}
