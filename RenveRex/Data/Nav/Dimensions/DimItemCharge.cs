/*
 * Declares the Item Charge dimension module, id 27, with the shared flow file names, its own
 * namespace and analysis file, and an empty translation options file. Unlike DimItem, it does not
 * override SetWizardLockedPropertis or AnalyticalObjectId.
 */
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Enums;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimItemCharge", ModuleID = "27", InstanceType = InstanceType.FullInstance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimItemCharge : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimItemCharge()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Item_Charge.";
            AnalysisFile = "DimItemCharge.xml";
            TranslationOptionsFile = "";
            friendlyName = "Item Charge";
            _isEditable = true;
        }

        public override string Description
        {
            get { return ""; }
        }

        /// <summary>
        /// Returns false rather than null, so the module always reports itself as not deployed.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Has no space, while friendlyName set in the constructor reads "Item Charge".
        /// </summary>
        public override string Name
        {
            get { return "ItemCharge"; }
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
    }
}
