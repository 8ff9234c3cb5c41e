/*
 * Registers DimVerticalSoftAccrualPlan with ModuleID "131" for MEF discovery. The constructor sets
 * the deployment and process flow files, AccrualPlan.xml and the _021_01_Accrual_Plan. prefix on
 * the base class. Name returns "021-01 Accrual Plan"; friendlyName and the editable flag are left
 * untouched.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimVerticalSoftAccrualPlan", ModuleID = "131", InstanceType = InstanceType.SolutionInstance, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export]
    public class DimVerticalSoftAccrualPlan : RenveRex.Data.Module.DimensionModule
    {
        /// <summary>
        /// Backing field for ModuleColor, starting at DarkBlue for each new instance.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimVerticalSoftAccrualPlan()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_01_Accrual_Plan.";
            AnalysisFile = "AccrualPlan.xml";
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
        /// Returns a fixed false, so this module is never reported as deployed.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "021-01 Accrual Plan";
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
