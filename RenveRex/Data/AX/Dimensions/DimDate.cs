/*
 * Defines the Date dimension module, exported through MEF with ModuleID 69 for single-instance
 * use. Its constructor sets the flow, analysis and namespace files.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimDate", ModuleID = "69", InstanceType = InstanceType.SINGLE, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDate : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimDate()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Date.";
            AnalysisFile = "Date.xml";
            // Date is the only dimension here that sets a TabularAnalysisFile. It never assigns
            // TranslationOptionsFile, so that property keeps whatever value DimensionModule gives
            // it.
            TabularAnalysisFile = "TabularDate.xml";
        }
        public override string Description
        {
            get { return ""; }
        }
        public override string Name
        {
            get { return "Date"; }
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
