/*
 * Declares the VAT business posting group dimension module, which can be found through MEF Export
 * and ModuleUsage. The constructor sets the flow files, the namespace,
 * DimVATBusinessPostingGroup.xml as its analysis file and the friendly name, and marks the module
 * editable.
 */
using System.Windows.Media;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimVATBusinessPostingGroup", ModuleID = "336", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimVATBusinessPostingGroup : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimVATBusinessPostingGroup()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.VAT_Business_Posting_Group.";

            AnalysisFile = "DimVATBusinessPostingGroup.xml";
            TranslationOptionsFile = "";

            friendlyName = "VAT Business Posting Group";
            // Writes the _isEditable field directly rather than going through the IsEditable
            // property.
            _isEditable = true;
        }

        public override string Description
        {
            get { return ""; }
        }

        /// <summary>
        /// Always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            // The space-free form of friendlyName.
            get { return "VATBusinessPostingGroup"; }
        }

        public override Color ModuleColor { get => color; set => color = value; }
    }
}
