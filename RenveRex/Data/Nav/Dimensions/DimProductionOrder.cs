/*
 * Exports the production order dimension module for MEF with module ID "103". The constructor
 * points the inherited settings at the Production_Order namespace and ProductionOrder.xml and sets
 * a friendly name. The overrides return a fixed name, an empty description, a false deployment
 * answer and a color callers may change.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimProductionOrder", ModuleID = "103", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimProductionOrder : DimensionModule
    {   

        private System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimProductionOrder()
        {
            base.DeploymentFile = "DeploymentFlow.xml";
			base.ProcessFile = "ProcessFlow.xml";
			base.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Production_Order.";
			base.AnalysisFile = "ProductionOrder.xml";
            base.TranslationOptionsFile = "";
		// Set apart from Name, though both read "Production Order" here.
		friendlyName = "Production Order";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        public override string Name
        {
            get
            {
                return "Production Order";
            }
        }

        /// <summary>
        /// False on every call, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override System.Windows.Media.Color ModuleColor
        {
            get
            {
                return color;
            }
            set
            {
                this.color = value;
            }
        }
    }
}
