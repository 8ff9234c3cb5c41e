/*
 * Declares the Composition dimension as a singleton dimension module exported through MEF. The
 * constructor configures its flow, analysis and namespace settings. Because the class does not
 * override GetModuleTables, the base class implementation answers that call.
 */
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimComposition",
            ModuleID = "101",
            InstanceType = InstanceType.SINGLETON,
            ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimComposition : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimComposition()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Composition.";
            this.AnalysisFile = "Composition.xml";
            this.TranslationOptionsFile = "";
            // The friendly name adds a (Manufacturing) qualifier that the Name property does not
            // carry.
            this.friendlyName = "Composition (Manufacturing)";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Composition"; }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Reads and writes the private color field, which starts as dark blue.
        /// </summary>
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
