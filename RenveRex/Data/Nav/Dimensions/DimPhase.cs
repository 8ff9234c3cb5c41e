/*
 * Exports the phase dimension module for MEF, tagged with module ID "50". Its constructor fills
 * the inherited file names and namespace and sets a friendly name. The overrides return the
 * display name, an empty description, a false deployment answer and a settable color.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimPhase", ModuleID = "50", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimPhase : DimensionModule
    {   

        private System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimPhase()
        {
            base.DeploymentFile = "DeploymentFlow.xml";
			base.ProcessFile = "ProcessFlow.xml";
			base.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Phase.";
			base.AnalysisFile = "Phase.xml";
            base.TranslationOptionsFile = "";
		// Set independently of Name, so the texts differ here: "Phase (Jobs)" versus "Phase".
		friendlyName = "Phase (Jobs)";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        public override string Name
        {
            get
            {
                return "Phase";
            }
        }

        /// <summary>
        /// Always false.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override System.Windows.Media.Color ModuleColor
        {
            get
            {
                return color;
            }
            set
            {
                this.color = value;
            }
        }
    }
}
