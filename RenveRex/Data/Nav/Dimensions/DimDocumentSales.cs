/*
 * Defines a dimension module for sales documents, exported for MEF composition with Dynamics365
 * metadata. Its constructor sets the deployment, process, analysis and translation options file
 * names, a namespace prefix and a friendly name. It reports itself as not deployed.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
  [ModuleUsage(ModuleName = "DimDocumentSales", ModuleID = "19", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDocumentSales : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimDocumentSales()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Document_Sales.";

            AnalysisFile = "DocumentSales.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "Document Sales";

        }
        public override string Description => "";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override string Name => "Document Sales";

        /// <summary>
        /// The setter changes the color only for this instance; each new instance starts again at
        /// DarkBlue from the field initializer.
        /// </summary>
        public override Color ModuleColor { get { return color; } set { color = value; } }

    }

}
