/*
 * Defines a dimension module for general ledger documents, exported for MEF composition with
 * Dynamics365 metadata. Its constructor sets the deployment, process, analysis and translation
 * options file names, a namespace prefix and a friendly name. It shows in DarkBlue and never
 * reports itself as deployed.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
  [ModuleUsage(ModuleName = "DimDocumentGeneralLedger", ModuleID = "16", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDocumentGeneralLedger : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimDocumentGeneralLedger()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // The prefix and the analysis file use the short GL form, while Name and friendlyName
            // spell out "General Ledger".
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Document_GL.";

            AnalysisFile = "DocumentGL.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "Document General Ledger";

        }
        public override string Description => "";
        public override string Name => "Document General Ledger";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }

    }
}
