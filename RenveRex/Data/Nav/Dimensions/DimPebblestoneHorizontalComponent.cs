/*
 * Defines a dimension module that MEF can compose under its own class type, tagged through
 * ModuleUsage with name, ID "162" and base type. The constructor fills the inherited file and
 * namespace settings, and the overrides supply a display name, an empty description, a fixed
 * not-deployed answer and an adjustable color.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimPebblestoneHorizontalComponent", ModuleID = "162", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimPebblestoneHorizontalComponent : DimensionModule
    {   

        /// <summary>
        /// Per-instance color, DarkBlue until a caller assigns ModuleColor.
        /// </summary>
        private System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimPebblestoneHorizontalComponent()
        {
            base.DeploymentFile = "DeploymentFlow.xml";
			base.ProcessFile = "ProcessFlow.xml";
			base.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Pebblestone_Horizontal_Component.";
			base.AnalysisFile = "HorizontalComponent.xml";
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
                return "Pebblestone Horizontal Component";
            }
        }

        /// <summary>
        /// Returns false on every call, never true or null.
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
