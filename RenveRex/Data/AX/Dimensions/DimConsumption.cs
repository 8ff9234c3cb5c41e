/*
 * Defines the Ax dimension module registered as DimConsumption and exported for MEF composition.
 * The constructor fills in its file names and the ModuleNamespace string, and the overrides give a
 * fixed name, an empty description, a constant not-deployed answer and a changeable colour.
 */
using RenveRex.Data.Module;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    /// <summary>
    /// ModuleUsage attaches the registration name, the ID as a string, the Ax instance type and
    /// DimensionModule as the module type.
    /// </summary>
    [ModuleUsage(ModuleName = "DimConsumption", ModuleID = "110", InstanceType = InstanceType.Ax, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimConsumption : RenveRex.Data.Module.DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimConsumption() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Consumption.";
            this.AnalysisFile = "Consumption.xml";
            this.TranslationOptionsFile = "TranslationOptions.xml";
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
                return "Consumption";
            }
        }

        /// <summary>
        /// Constant false; nothing is inspected before returning.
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
