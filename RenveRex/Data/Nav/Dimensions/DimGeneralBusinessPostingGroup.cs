/*
 * Describes the general business posting group dimension as a MEF-exported DimensionModule, with
 * its module metadata given by the ModuleUsage attribute. The constructor fixes its deployment,
 * process and analysis files and, unlike the fixed-asset module, sets _isEditable. It overrides no
 * locked-structure builder, only names, the deployment check and a per-instance color.
 */
namespace RenveRex.Data.Nav.Dimensions
{
    using RenveRex.Data.Module;
    using RenveRex.Model.Enums;
    using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
    using System.ComponentModel.Composition;

    [ModuleUsage(ModuleName = "DimGenBusinessPostingGroup", ModuleID = "21", InstanceType = 0, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimGeneralBusinessPostingGroup : DimensionModule
    {
        private System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        public DimGeneralBusinessPostingGroup()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.General_Business_Posting_Group.";
            this.AnalysisFile = "DimGenBusinessPostingGroup.xml";
            this.TranslationOptionsFile = "";
            friendlyName = "General Business Posting Group";
            this._isEditable = true;
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Name returns a shorter text than friendlyName and the attribute's ModuleName, so the
        /// three values are not interchangeable.
        /// </summary>
        public override string Name
        {
           get
           {
              return "GenBusinessPostingGroup";
           }
        }

        public override System.Windows.Media.Color ModuleColor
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
