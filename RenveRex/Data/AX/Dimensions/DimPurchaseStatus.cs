/*
 * Registers the purchase status dimension through MEF. It sets the usual deployment, process and
 * analysis file names and also names a translation options file. It returns a fresh, empty
 * TablesColumns from GetModuleTables and a deployment flag that is always false, and it keeps a
 * color per instance.
 */
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleID = "275", ModuleName = "DimPurchaseStatus", ModuleType = typeof(DimensionModule), InstanceType = InstanceType.Entity)]
    [Export]
    public class DimPurchaseStatus : DimensionModule
    {
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimPurchaseStatus()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Purchase_Status.";
            this.AnalysisFile = "PurchaseStatus.xml";
            // Unlike the modules that leave this empty, this one names a file, and it also
            // overrides GetModuleTables.
            this.TranslationOptionsFile = "TranslationOptions.xml";
        }

        /// <summary>
        /// Creates a new TablesColumns on every call, so callers never share one instance.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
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
                return "Purchase Status";
            }
        }

        /// <summary>
        /// Always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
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
    }
}
