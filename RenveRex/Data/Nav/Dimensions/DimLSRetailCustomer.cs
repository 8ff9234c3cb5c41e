/*
 * Registers the LS Retail Customer dimension module (ID 174) for MEF composition. Its constructor
 * sets the flow, analysis and translation option file names along with the module namespace and
 * friendly name. It defines no locked wizard structure. IsModuleDeployed always reports false.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimLSRetailCustomer", ModuleID = "174", InstanceType = InstanceType.Default, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimLSRetailCustomer : DimensionModule
    {
        Color color = Colors.DarkBlue;

        public DimLSRetailCustomer()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_Customer.";
            this.AnalysisFile = "LSRetailCustomer.xml";
            this.TranslationOptionsFile = "TranslationOptions.xml";

            friendlyName = "LS Retail Customer";
        }

        public override string Description { get { return ""; } }

        public override string Name { get { return "LSRetailCustomer"; } }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }

        public override TablesColumns GetModuleTables()
        {
            // A new empty TablesColumns is returned on each call, so this module exposes no
            // tables, and callers share no instance.
            return new TablesColumns();
        }
    }
}
