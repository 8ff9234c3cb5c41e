/*
 * Defines a dimension module for purchase order documents, exported for MEF composition with
 * Dynamics365 metadata. Its constructor fixes its file names, including translation options, a
 * namespace prefix and a friendly name. It never reports itself as deployed, and its color starts
 * as DarkBlue.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
  /// <summary>
  /// The attribute carries the module name, the string ModuleID "47" and DimensionModule as module
  /// type, and [Export] makes the class discoverable by MEF.
  /// </summary>
  [ModuleUsage(ModuleName = "DimDocumentPurchaseOrder", ModuleID = "47", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDocumentPurchaseOrder : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimDocumentPurchaseOrder()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
			ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Document_Purchase_Order.";

			AnalysisFile = "DocumentPurchaseOrder.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "Document Purchase Order";

        }
        public override string Description => "";
        public override string Name => "Document Purchase Order";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }
        
    }
}
