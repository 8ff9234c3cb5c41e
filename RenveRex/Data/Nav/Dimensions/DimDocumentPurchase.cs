/*
 * Defines a dimension module for purchase documents, exported for MEF composition with Dynamics365
 * metadata. Its constructor sets the deployment, process, analysis and translation options file
 * names, a namespace prefix and a friendly name. It shows in DarkBlue and reports itself as not
 * deployed.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimDocumentPurchase", ModuleID = "18", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDocumentPurchase : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// These values are assigned after the base constructor has run, so they replace any
        /// defaults the base set.
        /// </summary>
        public DimDocumentPurchase()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
			ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Document_Purchase.";

			AnalysisFile = "DocumentPurchase.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "Document Purchase";

        }
        public override string Description => "";
        public override string Name => "Document Purchase";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }
        
    }

}
