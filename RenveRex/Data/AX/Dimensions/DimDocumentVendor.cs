/*
 * Defines the Document Vendor dimension module, exported through MEF with ModuleID 77 for
 * single-instance use. Its constructor fixes the flow, analysis, namespace and translation options
 * files, and the remaining members return constants or the stored color.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;

using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimDocumentVendor", ModuleID = "77", InstanceType = InstanceType.SINGLE, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDocumentVendor : DimensionModule
    {
        /// <summary>
        /// Starts at DarkBlue. ModuleColor reads and writes only this field, so a change affects
        /// just this instance.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimDocumentVendor()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Document_Vendor.";
            AnalysisFile = "DocumentVendor.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }
        public override string Description
        {
            get { return ""; }
        }
        public override string Name
        {
            get { return "Document Vendor"; }
        }
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor
        {
            get => color;
            set => color = value;
        }
    }
}
