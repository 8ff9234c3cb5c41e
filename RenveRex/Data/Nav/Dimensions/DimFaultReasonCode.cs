/*
 * Defines a dimension module for fault reason codes, exported for MEF composition with Dynamics365
 * metadata. Its constructor sets the deployment, process and analysis file names, a namespace
 * prefix and a friendly name. It reports itself as not deployed.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimFaultReasonCode", ModuleID = "122", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimFaultReasonCode : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimFaultReasonCode()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Fault_Reason_Code.";

            AnalysisFile = "FaultReasonCode.xml";
            TranslationOptionsFile = "";
            friendlyName = "Fault Reason Code";

        }
        public override string Description => "";
        public override string Name => "Fault Reason Code";
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        /// <summary>
        /// The backing field starts as DarkBlue, and the setter replaces the color only for this
        /// instance.
        /// </summary>
        public override Color ModuleColor { get { return color; } set { color = value; } }
    }

}
