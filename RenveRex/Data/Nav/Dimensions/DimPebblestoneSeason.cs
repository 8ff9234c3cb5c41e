/*
 * Exports the Pebblestone season dimension module for MEF and tags it with module ID "166". Its
 * constructor fills the inherited file names and namespace, pointing analysis at Season.xml. The
 * overrides return a fixed display name, an empty description, a false deployment answer and a
 * color with a plain get and set.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimPebblestoneSeason", ModuleID = "166", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimPebblestoneSeason : DimensionModule
    {   

        /// <summary>
        /// DarkBlue until ModuleColor is assigned; the setter does no validation.
        /// </summary>
        private System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimPebblestoneSeason()
        {
            base.DeploymentFile = "DeploymentFlow.xml";
			base.ProcessFile = "ProcessFlow.xml";
			base.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Pebblestone_Season.";
			base.AnalysisFile = "Season.xml";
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
                return "Pebblestone Season";
            }
        }

        /// <summary>
        /// Fixed false result.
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
