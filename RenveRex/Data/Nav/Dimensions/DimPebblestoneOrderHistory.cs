/*
 * Exports the Pebblestone order history dimension module for MEF, tagged with module ID "164". The
 * constructor sets the inherited file names and the module namespace. The overrides return a fixed
 * name, an empty description, a not-deployed flag and a settable color, and GetModuleTables is
 * overridden as well.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimPebblestoneOrderHistory", ModuleID = "164", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimPebblestoneOrderHistory : DimensionModule
    {   

        private System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimPebblestoneOrderHistory()
        {
            base.DeploymentFile = "DeploymentFlow.xml";
			base.ProcessFile = "ProcessFlow.xml";
			base.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Pebblestone_Order_History.";
			base.AnalysisFile = "OrderHistory.xml";
            base.TranslationOptionsFile = "";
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
                return "Pebblestone Order History";
            }
        }

        /// <summary>
        /// Returns false on every call.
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
		/// <summary>
		/// Builds a new default-constructed TablesColumns on every call, so each caller gets its
		/// own instance.
		/// </summary>
		public override Model.Modules.TablesColumns.TablesColumns GetModuleTables() {
			return new Model.Modules.TablesColumns.TablesColumns();
		}
	}
}
