/*
 * Exports the Pebblestone vertical component dimension module for MEF, with module ID "168" on its
 * ModuleUsage attribute. Construction fills the inherited file names and namespace, with
 * VerticalComponent.xml as the analysis file. The overrides return a fixed name, an empty
 * description, a false deployment answer and a settable color.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimPebblestoneVerticalComponent", ModuleID = "168", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimPebblestoneVerticalComponent : DimensionModule
    {   

        /// <summary>
        /// Each instance keeps its own color, DarkBlue until ModuleColor is set.
        /// </summary>
        private System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimPebblestoneVerticalComponent()
        {
            base.DeploymentFile = "DeploymentFlow.xml";
			base.ProcessFile = "ProcessFlow.xml";
			base.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Pebblestone_Vertical_Component.";
			base.AnalysisFile = "VerticalComponent.xml";
            base.TranslationOptionsFile = "";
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
                return "Pebblestone Vertical Component";
            }
        }

        /// <summary>
        /// Returns false unconditionally.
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
