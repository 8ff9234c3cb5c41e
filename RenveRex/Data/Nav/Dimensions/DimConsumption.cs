/*
 * Declares the Consumption dimension as a singleton dimension module exported through MEF. The
 * constructor configures its flow, analysis and namespace settings. Like Composition, it leaves
 * GetModuleTables to the base class, and its deployment check reports false.
 */
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using System.Windows.Media;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimConsumption",
            ModuleID = "102",
            InstanceType = InstanceType.SINGLETON,
            ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimConsumption : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimConsumption()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Consumption.";
            this.AnalysisFile = "Consumption.xml";
            this.TranslationOptionsFile = "";
            // The friendly name carries a (Manufacturing) qualifier that Name does not have.
            this.friendlyName = "Consumption (Manufacturing)";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Consumption"; }
        }

        protected override bool? IsModuleDeployed()
        {
            // Returns false rather than null, so this module never gives an unknown result for the
            // nullable deployment check.
            return false;
        }

        public override Color ModuleColor
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }
    }
}
