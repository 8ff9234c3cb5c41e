/*
 * Defines a dimension module for inventory documents, exported for MEF composition with
 * Dynamics365 metadata. Its constructor sets its file names, including translation options, a
 * namespace prefix and a friendly name. It reports itself as not deployed and starts in DarkBlue.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
   [ModuleUsage(ModuleName = "DimDocumentInventory", ModuleID = "17", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDocumentInventory : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimDocumentInventory()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
			ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Document_Inventory.";

			AnalysisFile = "DocumentInventory.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "Document Inventory";

        }
        public override string Description => "";
        public override string Name => "Document Inventory";
        /// <summary>
        /// Always returns false, never null, whatever state the target is in.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }

    }
}
