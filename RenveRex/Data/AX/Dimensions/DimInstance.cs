/*
 * Registers the Instance dimension as an MEF-exported module. The constructor names the flow
 * files, a namespace prefix, and both a standard and a tabular analysis file. The overrides give a
 * fixed name, an empty description, a settable dark blue colour, a new empty table set on every
 * call, and a deployment check fixed at false.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [Export]
    [ModuleUsage(ModuleName = "DimInstance", ModuleID = "800", InstanceType = InstanceType.AX, ModuleType = typeof(DimensionModule))]
    public class DimInstance : DimensionModule
    {
        /// <summary>
        /// Holds the ModuleColor value. It starts dark blue and changes only through the setter.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimInstance()
        {
            DeploymentFile           = "DeploymentFlow.xml";
            ProcessFile              = "ProcessFlow.xml";
            ModuleNamespace          = "RenveRex.Module.AX.Dimensions.Instance.";
            AnalysisFile             = "Instance.xml";
            TabularAnalysisFile      = "TabularInstance.xml";
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns false without checking anything, so Instance always reads as not deployed.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "Instance";
            }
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

        /// <summary>
        /// Returns a newly built, empty TablesColumns on each call.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
