/*
 * Declares an exported dimension module whose constructor sets inherited flow, analysis and
 * namespace settings and whose members return constants or the stored colour.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Registered with ID "138" under its class name; [Export] makes it discoverable by a MEF
    /// container.
    /// </summary>
    [ModuleUsage(ModuleName = "DimVerticalSoftWorkOrderCauseCode", ModuleID = "138", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimVerticalSoftWorkOrderCauseCode : DimensionModule
    {
        /// <summary>
        /// Starts as DarkBlue; changed only through the ModuleColor setter.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimVerticalSoftWorkOrderCauseCode()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_04_Work_Order_Cause_Code.";
            AnalysisFile = "WorkOrderCauseCode.xml";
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
        /// Returns false on every call; the nullable type's null case is unused here.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Uses the same "021-04" prefix as the other Work Order modules.
        /// </summary>
        public override string Name
        {
            get
            {
                return "021-04 Work Order Cause Code";
            }
        }

        /// <summary>
        /// Gets and sets the color field; a set changes this instance only.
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
