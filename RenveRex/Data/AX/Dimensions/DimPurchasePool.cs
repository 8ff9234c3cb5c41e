/*
 * Registers the purchase pool dimension for MEF discovery through a fixed module number and the
 * Export attribute. Its constructor stores the file names and the namespace prefix, and its
 * members report a constant name, an empty description, a deployment flag that is always false and
 * a settable color.
 */
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleID = "277", ModuleName = "DimPurchasePool", ModuleType = typeof(DimensionModule), InstanceType = InstanceType.Entity)]
    [Export]
    public class DimPurchasePool : DimensionModule
    {
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimPurchasePool()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Purchase_Pool.";
            this.AnalysisFile = "PurchasePool.xml";
            // An empty string here, where some sibling modules name TranslationOptions.xml.
            this.TranslationOptionsFile = "";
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
                return "Purchase Pool";
            }
        }

        /// <summary>
        /// Returns false in every case, never null.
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
