/*
 * Registers DimVerticalSoftAccrualPostingGroup with ModuleID "132" as an exported DimensionModule.
 * Its constructor fills in the flow files, AccrualPostingGroup.xml and the
 * _021_01_Accrual_Posting_Group. prefix. Name returns "021-01 Accrual Posting Group", while
 * Description stays empty and deployment reads false.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimVerticalSoftAccrualPostingGroup", ModuleID = "132", InstanceType = InstanceType.SolutionInstance, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export]
    public class DimVerticalSoftAccrualPostingGroup : RenveRex.Data.Module.DimensionModule
    {
        /// <summary>
        /// Color starts as DarkBlue and is replaced only by assigning ModuleColor.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimVerticalSoftAccrualPostingGroup()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_01_Accrual_Posting_Group.";
            AnalysisFile = "AccrualPostingGroup.xml";
            TranslationOptionsFile = "";
        }
        #region Properties

        public override string Description
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Returns a fixed false; the nullable return type is never null here.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "021-01 Accrual Posting Group";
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
        #endregion
    }
}
