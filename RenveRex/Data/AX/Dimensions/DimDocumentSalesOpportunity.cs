/*
 * Defines the Document Sales Opportunity dimension module, exported through MEF with ModuleID 312
 * for single-instance use. Its constructor fixes the flow, analysis and namespace files, and the
 * remaining members return constants or the stored color.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;

using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimDocumentSalesOpportunity", ModuleID = "312", InstanceType = InstanceType.SINGLE, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDocumentSalesOpportunity : DimensionModule
    {
        /// <summary>
        /// Each instance gets its own field, initialised to DarkBlue. The ModuleColor setter
        /// replaces only this instance's value, never a shared one.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimDocumentSalesOpportunity()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Document_Sales_Opportunity.";
            AnalysisFile = "DocumentSalesOpportunity.xml";
            TranslationOptionsFile = "";
        }
        public override string Description
        {
            get { return ""; }
        }
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override string Name
        {
            get { return "Document Sales Opportunity"; }
        }

        public override Color ModuleColor
        {
            get => color;
            set => color = value;
        }

    }
}
