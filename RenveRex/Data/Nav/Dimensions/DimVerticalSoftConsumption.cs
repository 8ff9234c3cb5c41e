/*
 * Registers DimVerticalSoftConsumption with ModuleID "153" for MEF discovery. The constructor
 * gives the base class the flow files, Consumption.xml and the _021_05_Consumption. prefix. Name
 * returns "021-05 Consumption", with an empty description and a color that can be reassigned.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimVerticalSoftConsumption", ModuleID = "153", InstanceType = InstanceType.SolutionInstance, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export]
    public class DimVerticalSoftConsumption : RenveRex.Data.Module.DimensionModule
    {
        /// <summary>
        /// DarkBlue is the starting color; ModuleColor reads and replaces it.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimVerticalSoftConsumption()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._021_05_Consumption.";
            AnalysisFile = "Consumption.xml";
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
                return "021-05 Consumption";
            }
        }

        /// <summary>
        /// Returns a fixed false and never null.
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
