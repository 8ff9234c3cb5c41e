/*
 * Defines a dimension module for sales order documents, exported for MEF composition with
 * Dynamics365 metadata. Its constructor fixes its file names, including translation options, a
 * namespace prefix and a friendly name. It always reports itself as not deployed and uses DarkBlue
 * as its initial color.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
   [ModuleUsage(ModuleName = "DimDocumentSalesOrder", ModuleID = "48", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDocumentSalesOrder : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// The base constructor runs before these assignments, so the values set here take
        /// precedence over any base defaults.
        /// </summary>
        public DimDocumentSalesOrder()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
			ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Document_Sales_Order.";

			AnalysisFile = "DocumentSalesOrder.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "Document Sales Order";

        }
        public override string Description => "";
        public override string Name => "Document Sales Order";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }
        
    }
}
