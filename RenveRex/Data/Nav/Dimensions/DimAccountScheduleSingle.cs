/*
 * Exported dimension module described by ModuleUsage metadata and configured in its constructor
 * with deployment, process and analysis file names, an empty translation file name, a namespace
 * and a friendly name. Its overrides return constants apart from ModuleColor, which stores a
 * per-instance color.
 */
using RenveRex.Data.Module;
using System;

using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimAccountScheduleSingle", ModuleID = "45", InstanceType = InstanceType.None, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export()]
    public class DimAccountScheduleSingle : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimAccountScheduleSingle()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            // Differs from the multi-company module only in this namespace, the analysis file, the
            // friendly name, Name and the module ID.
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Account_Schedule.";
            this.AnalysisFile = "AccountSchedule.xml";
            this.TranslationOptionsFile = "";

            this.friendlyName = "Account Schedule Single Company";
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
                return "AccountScheduleSingle";
            }
        }

        protected override Boolean? IsModuleDeployed()
        {
            // Always false.
            return (false);
        }

        public override Color ModuleColor
        {
            get { return this.color; }

            set { this.color = value; }
        }
    }
}
