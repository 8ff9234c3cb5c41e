/*
 * Registers the sales status dimension through MEF. It fixes its file names, including a
 * translation options file, and its namespace prefix. It reports a constant name and an empty
 * description, always returns false from the deployment check, keeps a settable color, and returns
 * a new empty TablesColumns on every call.
 */
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleID = "238", ModuleName = "DimSalesStatus", ModuleType = typeof(DimensionModule), InstanceType = InstanceType.Entity)]
    [Export]
    public class DimSalesStatus : DimensionModule
    {
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimSalesStatus()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Sales_Status.";
            this.AnalysisFile = "SalesStatus.xml";
            this.TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description
        {
            get
            {
                return "";
            }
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
            get
            {
                return "Sales Status";
            }
        }

        public override System.Windows.Media.Color ModuleColor
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }
        /// <summary>
        /// Returns a fresh, empty TablesColumns each time, so callers do not share one instance.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
