/*
 * Registers the purchase order line dimension as an MEF export. It sets fixed deployment, process
 * and analysis file names and a module namespace, and reports a display name, an empty description
 * and a deployment flag that is always false. It also keeps a color that can be changed per
 * instance.
 */
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
    /// <summary>
    /// ModuleName carries the class name, while Name returns "Purchase Line" style display text
    /// with spaces; they are separate strings.
    /// </summary>
    [ModuleUsage(ModuleID = "308", ModuleName = "DimDocumentPurchaseOrderLine", ModuleType = typeof(DimensionModule), InstanceType = InstanceType.Entity)]
    [Export]
    public class DimDocumentPurchaseOrderLine : DimensionModule
    {
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimDocumentPurchaseOrderLine()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Document_Purchase_Order_Line.";
            this.AnalysisFile = "DocumentPurchaseOrderLine.xml";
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
                return "Purchase Order Line";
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
