/*
 * Exports a dimension module that fills in inherited file and namespace values at construction and
 * reports constant name, deployment and colour data.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID "139", Master instance type, registered as a DimensionModule under the class name.
    /// </summary>
    [ModuleUsage(ModuleName = "DimVerticalSoftWorkOrderFaultCode", ModuleID = "139", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimVerticalSoftWorkOrderFaultCode : DimensionModule
    {
        /// <summary>
        /// Per-instance colour, DarkBlue until set.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimVerticalSoftWorkOrderFaultCode()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // Follows the same pattern as the Action Code and Cause Code modules: its own
            // namespace and a matching analysis file name.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_04_Work_Order_Fault_Code.";
            AnalysisFile = "WorkOrderFaultCode.xml";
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
        /// Constant false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "021-04 Work Order Fault Code";
            }
        }

        /// <summary>
        /// Stores the assigned Color by value in the field.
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
