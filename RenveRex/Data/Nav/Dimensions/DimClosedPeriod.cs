/*
 * Declares the Closed Period dimension as a singleton dimension module exported through MEF. The
 * constructor wires the base class to its XML flow and analysis files and to its resource
 * namespace. The overrides return fixed values, apart from the display colour, which can be set.
 */
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using System.ComponentModel;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimClosedPeriod",
            ModuleID = "1",
            InstanceType = InstanceType.SINGLETON,
            ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimClosedPeriod : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// Unlike the other dimension modules here, this constructor does not assign friendlyName,
        /// so friendlyName keeps whatever the base class gives it.
        /// </summary>
        public DimClosedPeriod()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            // The namespace segment is written with an underscore as Closed_Period, while Name
            // below returns the spaced form.
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Closed_Period.";
            this.AnalysisFile = "ClosedPeriod.xml";
            this.TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Closed Period"; }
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
