/*
 * Defines a dimension module for fault codes, exported for MEF composition with Dynamics365
 * metadata. Its constructor sets the deployment, process and analysis file names, a namespace
 * prefix and a friendly name. It reports itself as not deployed and shows in DarkBlue.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimFaultCode", ModuleID = "121", InstanceType = InstanceType.Dynamics365, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimFaultCode : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimFaultCode()
            : base()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Fault_Code.";

            AnalysisFile = "FaultCode.xml";
            TranslationOptionsFile = "";
            friendlyName = "Fault Code";

        }
        public override string Description => "";
        public override string Name => "Fault Code";
        /// <summary>
        /// Returns false unconditionally, never null, whatever the deployment target contains.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor { get { return color; } set { color = value; } }
    }

}
