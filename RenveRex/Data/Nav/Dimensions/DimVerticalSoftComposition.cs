/*
 * Registers DimVerticalSoftComposition with ModuleID "152" as an exported DimensionModule. The
 * constructor sets the flow files, Composition.xml and the _021_05_Composition. namespace prefix.
 * Name returns "021-05 Composition", and the module always reports itself as not deployed.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimVerticalSoftComposition", ModuleID = "152", InstanceType = InstanceType.SolutionInstance, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export]
    public class DimVerticalSoftComposition : RenveRex.Data.Module.DimensionModule
    {
        /// <summary>
        /// Backing field for ModuleColor, starting as DarkBlue for every instance.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimVerticalSoftComposition()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_05_Composition.";
            AnalysisFile = "Composition.xml";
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

        public override string Name
        {
            get
            {
                return "021-05 Composition";
            }
        }

        /// <summary>
        /// Returns a fixed false, so the nullable result is never true or null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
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
