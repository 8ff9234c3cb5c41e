/*
 * Defines the Ax dimension module registered as DimCharges and exported for MEF composition. The
 * constructor supplies file names and the ModuleNamespace string, and the overrides give a fixed
 * name, an empty description, a constant not-deployed result and a settable colour.
 */
using RenveRex.Data.Module;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimCharges", ModuleID = "310", InstanceType = InstanceType.Ax, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimCharges : RenveRex.Data.Module.DimensionModule
    {
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// The base constructor runs before this body, so these assignments replace any values it
        /// set; TranslationOptionsFile is assigned an empty string here.
        /// </summary>
        public DimCharges() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Charges.";
            this.AnalysisFile = "Charges.xml";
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
                return "Charges";
            }
        }

        /// <summary>
        /// Constant false; the method examines no state.
        /// </summary>
        protected override Boolean? IsModuleDeployed()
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
    }
}
