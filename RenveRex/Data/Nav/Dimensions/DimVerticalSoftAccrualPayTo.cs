/*
 * Registers DimVerticalSoftAccrualPayTo with ModuleID "130" as an exported DimensionModule. The
 * constructor points the base class at AccrualPayTo.xml and the _021_01_Accrual_Pay_To. namespace
 * prefix, and Name returns "021-01 Accrual Pay To". Unlike the Vendor modules, it sets no
 * friendlyName or editable flag.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimVerticalSoftAccrualPayTo", ModuleID = "130", InstanceType = InstanceType.SolutionInstance, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export]
    public class DimVerticalSoftAccrualPayTo : RenveRex.Data.Module.DimensionModule
    {
        /// <summary>
        /// Holds the module color, which starts as DarkBlue and is changed only through the
        /// ModuleColor setter.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimVerticalSoftAccrualPayTo()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_01_Accrual_Pay_To.";
            AnalysisFile = "AccrualPayTo.xml";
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
        /// Returns a fixed false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "021-01 Accrual Pay To";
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
