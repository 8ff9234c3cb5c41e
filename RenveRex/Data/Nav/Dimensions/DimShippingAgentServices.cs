/*
 * Declares the shipping agent services dimension module, which can be found through MEF Export and
 * ModuleUsage. The constructor sets the flow files, the namespace and the friendly name, and marks
 * the module editable. Unlike the shipping agent module, it does not override AnalyticalObjectId
 * or SetWizardLockedPropertis.
 */
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimShippingAgentServices", ModuleID = "303", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimShippingAgentServices : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimShippingAgentServices()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Shipping_Agent_Services.";

            // The analysis and translation options file names are set to empty strings.
            AnalysisFile = "";
            TranslationOptionsFile = "";

            friendlyName = "Shipping Agent Services";

            // Editability is set through the IsEditable property.
            IsEditable = true;
        }

        public override string Description
        {
            get { return ""; }
        }

        /// <summary>
        /// Always reports false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed(){
            return false;
        }

        public override string Name
        {
            get { return "ShippingAgentServices"; }
        }

        public override Color ModuleColor { get => color; set => color = value; }
    }
}
