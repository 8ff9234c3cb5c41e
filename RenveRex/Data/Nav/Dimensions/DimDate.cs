/*
 * Registers the date dimension as a MEF export. Besides the deployment, process and analysis
 * files, its constructor also sets TabularAnalysisFile, which DimCustomer does not. The other
 * overrides return fixed values, apart from ModuleColor, which stores into the per-instance color
 * field that starts at DarkBlue.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using CustomizationUsageAttribute = RenveRex.Data.Module.ModuleUsageAttribute;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [CustomizationUsage(ModuleName = "DimDate", ModuleID = "6", InstanceType = InstanceType.Default, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDate : DimensionModule
    {
        Color color = Colors.DarkBlue;

        public DimDate()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Date.";
            AnalysisFile = "Date.xml";
            TranslationOptionsFile = "";
			
			this.friendlyName = "Date";
            // Set in addition to AnalysisFile, so the module names two analysis files.
            this.TabularAnalysisFile = "TabularDate.xml";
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
            // Always false; the nullable null value is never returned.
            return false;
        }

        public override Color ModuleColor
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }
    }
}
