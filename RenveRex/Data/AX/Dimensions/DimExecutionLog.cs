/*
 * Registers the Execution Log dimension as a MEF-exported module under ID "342" and points its
 * inherited settings at the shared flow files, ExecutionLog.xml and its namespace. It reports
 * itself as not deployed and keeps a per-instance color.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimExecutionLog",
                 ModuleID = "342",
                 InstanceType = InstanceType.StandardInstance,
                 ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimExecutionLog : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimExecutionLog()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Execution_Log.";
            AnalysisFile = "ExecutionLog.xml";
            TranslationOptionsFile = "";
            // Of the modules in this folder only this one sets friendlyName, here spelled with a
            // space that the Name value "ExecutionLog" lacks.
            friendlyName = "Execution Log";
        }

        public override string Description => "";

        public override string Name
        {
            get
            {
                return "ExecutionLog";
            }
        }
        #region Panel UI

        /// <summary>
        /// Returns false unconditionally, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Backed by an instance field that starts DarkBlue; a set changes only this instance.
        /// </summary>
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        #endregion
    }
}
