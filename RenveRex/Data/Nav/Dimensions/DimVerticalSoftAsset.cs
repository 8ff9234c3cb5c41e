/*
 * Registers DimVerticalSoftAsset with ModuleID "134" and exports it for MEF. The constructor sets
 * the shared flow file names, Asset.xml and the _021_04_Asset. prefix on the base class. Name
 * returns "021-04 Asset"; the other overrides give an empty description, a not-deployed answer and
 * a settable color.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimVerticalSoftAsset", ModuleID = "134", InstanceType = InstanceType.SolutionInstance, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export]
    public class DimVerticalSoftAsset : RenveRex.Data.Module.DimensionModule
    {
        /// <summary>
        /// Instance color, DarkBlue until ModuleColor is assigned.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimVerticalSoftAsset()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_04_Asset.";
            AnalysisFile = "Asset.xml";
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
        /// Returns a fixed false, never null, whatever the instance state.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "021-04 Asset";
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
