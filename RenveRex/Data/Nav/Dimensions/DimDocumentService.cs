/*
 * Defines a dimension module for service documents, exported for MEF composition with Dynamics365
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
   [ModuleUsage(ModuleName = "DimDocumentService", ModuleID = "119", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDocumentService : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimDocumentService()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
			ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Document_Service.";

			AnalysisFile = "DocumentService.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "Document Service";

        }
        public override string Description => "";
        public override string Name => "Document Service";
        /// <summary>
        /// Returns false on every call, so the nullable result never carries null or true from this
        /// module.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }
        
    }
}
