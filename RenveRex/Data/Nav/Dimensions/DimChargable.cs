/*
 * Declares the Chargeable dimension as a singleton dimension module exported through MEF. The
 * constructor points the base class at its deployment, process and analysis XML files and at its
 * resource namespace. The overrides return fixed values: an empty description, a constant name, a
 * deployment check that reports false and an empty table set. Only the display colour can be
 * changed.
 */
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimChargable",
            ModuleID = "46",
            InstanceType = InstanceType.SINGLETON,
            ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimChargable : DimensionModule
    {
        /// <summary>
        /// Backing store for ModuleColor; it starts as dark blue and the setter replaces it.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimChargable()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Chargeable.";
            this.AnalysisFile = "Chargable.xml";
            this.TranslationOptionsFile = "";
            this.friendlyName = "Chargable";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Chargable"; }
        }

        protected override bool? IsModuleDeployed()
        {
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

        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
