/*
 * Registers the quotation status dimension through MEF. It fixes its file names, including a
 * translation options file, and its namespace prefix. It reports a constant name and an empty
 * description, always returns false from the deployment check, keeps a settable color, and hands
 * out a fresh, empty TablesColumns on each request.
 */
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleID = "235", ModuleName = "DimQuotationStatus", ModuleType = typeof(DimensionModule), InstanceType = InstanceType.Entity)]
    [Export]
    public class DimQuotationStatus : DimensionModule
    {
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimQuotationStatus()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Quotation_Status.";
            this.AnalysisFile = "QuotationStatus.xml";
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
                return "Quotation Status";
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
        /// Each call builds a new empty TablesColumns, so no instance is shared between callers.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
