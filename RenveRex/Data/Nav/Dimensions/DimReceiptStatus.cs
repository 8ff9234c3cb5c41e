/*
 * Exports the receipt status dimension module for MEF with module ID "295". The constructor sets
 * the inherited files and namespace, a friendly name and a non-editable flag. The overrides return
 * the display name, an empty description, a false deployment answer and a settable color, and
 * GetModuleTables hands back a new TablesColumns on each call.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimReceiptStatus", ModuleID = "295", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimReceiptStatus : DimensionModule
    {   

        private System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimReceiptStatus()
        {
            base.DeploymentFile = "DeploymentFlow.xml";
			base.ProcessFile = "ProcessFlow.xml";
			base.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Receipt_Status.";
			base.AnalysisFile = "ReceiptStatus.xml";
            base.TranslationOptionsFile = "";
		// Written without the space that Name, "Receipt Status", has.
		friendlyName = "ReceiptStatus";
			_isEditable = false;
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
                return "Receipt Status";
            }
        }

        protected override bool? IsModuleDeployed()
        {
            // Returns false on every call.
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
		/// Default-constructed per call, so no instance is shared between callers.
		/// </summary>
		public override Model.Modules.TablesColumns.TablesColumns GetModuleTables() {
			return new Model.Modules.TablesColumns.TablesColumns();
		}
	}
}
