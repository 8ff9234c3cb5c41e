/*
 * Defines the Ax dimension module registered as DimClosedPeriod and exported for MEF discovery.
 * The constructor fills in the deployment, process, analysis and translation file names and the
 * ModuleNamespace string. The overrides return a fixed name, an empty description, a constant
 * false for deployment and a colour stored per instance.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules;
using RenveRex.Model.Modules.TablesColumns;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimClosedPeriod", ModuleID = "63", InstanceType = InstanceType.Ax, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimClosedPeriod : RenveRex.Data.Module.DimensionModule
    {
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// Runs after base(), so each assignment here overrides whatever the base constructor left
        /// in that property.
        /// </summary>
        public DimClosedPeriod() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Closed_Period.";
            this.AnalysisFile = "ClosedPeriod.xml";
            this.TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Always false, whatever the environment holds.
        /// </summary>
        protected override Boolean? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "Closed Period";
            }
        }

        /// <summary>
        /// Reads and writes the private color field, which starts as DarkBlue.
        /// </summary>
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
