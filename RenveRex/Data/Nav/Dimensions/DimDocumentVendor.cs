/*
 * Defines a dimension module for vendor documents, exported for MEF composition with Dynamics365
 * metadata. Its constructor sets the deployment, process, analysis and translation options file
 * names and a namespace prefix, and it reports itself as not deployed.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimDocumentVendor", ModuleID = "20", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDocumentVendor : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// friendlyName is not assigned here, so it keeps whatever value the base class left in it.
        /// </summary>
        public DimDocumentVendor()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
			ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Document_Vendor.";

			AnalysisFile = "DocumentVendor.xml";
            TranslationOptionsFile = "TranslationOptions.xml";

        }
        public override string Description => "";
        public override string Name => "Document Vendor";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }
        
    }

}
