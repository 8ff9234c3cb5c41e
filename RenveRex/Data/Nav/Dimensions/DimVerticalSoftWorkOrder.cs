/*
 * Exports a dimension module that assigns inherited file and namespace settings in its constructor
 * and answers metadata queries with constants.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Registered under the class name with ID "136" as a Master instance of DimensionModule.
    /// </summary>
    [ModuleUsage(ModuleName = "DimVerticalSoftWorkOrder", ModuleID = "136", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimVerticalSoftWorkOrder : DimensionModule
    {
        /// <summary>
        /// Per-instance colour, DarkBlue by default.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimVerticalSoftWorkOrder()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_04_Work_Order.";
            AnalysisFile = "WorkOrder.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }
        /// <summary>
        /// Hard-coded false; no code path returns null or true.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        /// <summary>
        /// Shares the "021-04" prefix with the Maintenance Trade and other Work Order modules.
        /// </summary>
        public override string Name
        {
            get
            {
                return "021-04 Work Order";
            }
        }

        /// <summary>
        /// Exposes the color field directly, with no validation on set.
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
