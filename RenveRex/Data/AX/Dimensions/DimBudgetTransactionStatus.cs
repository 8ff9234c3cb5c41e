/*
 * Defines the Ax dimension module registered as DimBudgetTransactionStatus and exported for MEF
 * discovery. The constructor sets the flow, analysis and translation file names plus the
 * ModuleNamespace string. The overrides return fixed name and description text, a constant
 * not-deployed result, a per-instance colour and an empty table set.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimBudgetTransactionStatus", ModuleID = "202", InstanceType = InstanceType.Ax, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimBudgetTransactionStatus : RenveRex.Data.Module.DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimBudgetTransactionStatus() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Budget_Transaction_Status.";
            this.AnalysisFile = "BudgetTransactionStatus.xml";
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
        /// Always false; nothing about the environment is examined before answering.
        /// </summary>
        protected override Boolean? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "Budget Transaction Status";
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

        /// <summary>
        /// Builds a new, empty TablesColumns on each call, so no tables are reported and callers
        /// never share one instance between calls.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
