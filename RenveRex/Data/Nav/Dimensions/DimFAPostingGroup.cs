/*
 * Exported dimension module whose constructor sets the file names and namespace but no friendly
 * name. Its overrides return a fixed Name, an empty Description, false for deployment and a
 * per-instance color.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimFAPostingGroup", ModuleID = "245", InstanceType = InstanceType.None, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export()]
    public class DimFAPostingGroup : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimFAPostingGroup()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.FA_Posting_Group.";
            this.AnalysisFile = "FAPostingGroup.xml";
            // The constructor ends here without assigning friendlyName, so that field keeps
            // whatever value the base constructor leaves.
            this.TranslationOptionsFile = "";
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
                // Name is the only human-readable label this module sets for itself.
                return "FA Posting Group";
            }
        }

        protected override Boolean? IsModuleDeployed()
        {
            // Constant false, never null.
            return (false);
        }

        public override Color ModuleColor
        {
            get { return this.color; }

            set { this.color = value; }
        }
    }

}
