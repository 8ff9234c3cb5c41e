/*
 * Exports a MEF dimension module that fills in inherited file and namespace properties on
 * construction and returns fixed metadata through its overrides.
 */
using System;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ModuleID "137"; ModuleName is the class name, while Name supplies the "021-04 Work Order
    /// Action Code" display text.
    /// </summary>
    [ModuleUsage(ModuleName = "DimVerticalSoftWorkOrderActionCode", ModuleID = "137", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimVerticalSoftWorkOrderActionCode : DimensionModule
    {
        /// <summary>
        /// Backing field for ModuleColor, initialised to DarkBlue for each new instance.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimVerticalSoftWorkOrderActionCode()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // The namespace and the analysis file below are both specific to this module rather
            // than shared with DimVerticalSoftWorkOrder.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_04_Work_Order_Action_Code.";
            AnalysisFile = "WorkOrderActionCode.xml";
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
        /// Always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "021-04 Work Order Action Code";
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
    }
}
