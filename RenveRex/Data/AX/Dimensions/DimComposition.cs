/*
 * Defines the Ax dimension module registered as DimComposition and exported so MEF can discover
 * it. The constructor assigns the deployment, process, analysis and translation file names and the
 * ModuleNamespace string. The overrides give a fixed name, an empty description, a constant false
 * for deployment, a settable colour and an empty table set.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System;
using System.Windows.Media;
using System.ComponentModel.Composition;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimComposition", ModuleID = "109", InstanceType = InstanceType.Ax, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimComposition : RenveRex.Data.Module.DimensionModule
    {
        /// <summary>
        /// Per-instance colour that starts as DarkBlue and is replaced through ModuleColor.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimComposition() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Composition.";
            this.AnalysisFile = "Composition.xml";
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
                return "Composition";
            }
        }

        /// <summary>
        /// Returns false unconditionally, so this module always reports as not deployed.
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

        /// <summary>
        /// Each call creates a separate, empty TablesColumns.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
