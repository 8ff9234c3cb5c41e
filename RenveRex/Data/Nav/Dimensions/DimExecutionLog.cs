/*
 * Exported dimension module with file names, namespace and friendly name set in its constructor, a
 * constant Name and Description, a deployment check that always answers false, and a per-instance
 * color.
 */
using System;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimExecutionLog", ModuleID = "340", InstanceType = InstanceType.None, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export()]
    public class DimExecutionLog : DimensionModule
    {
        /// <summary>
        /// Starts as DarkBlue; only this instance is affected by the setter.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimExecutionLog()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Execution_Log.";
            this.AnalysisFile = "ExecutionLog.xml";
            // No translation options file is given here, unlike the document modules that set
            // TranslationOptions.xml.
            this.TranslationOptionsFile = "";

            this.friendlyName = "Execution Log";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        public override string Name
        {
            get
            {
                // Name has no space, while the friendly name is 'Execution Log'.
                return "ExecutionLog";
            }
        }

        protected override Boolean? IsModuleDeployed()
        {
            return (false);
        }

        public override Color ModuleColor
        {
            get { return this.color; }

            set { this.color = value; }
        }
    }

}
