/*
 * Registers the Budget Allocation Method dimension as an MEF-exported module. Unlike files that
 * set TranslationOptionsFile to an empty string, this one names a translation options XML file
 * alongside the flow and analysis files. The overrides fix the name, return an empty description
 * and an empty table set, keep a replaceable dark blue colour, and always report the module as not
 * deployed.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [Export]
    [ModuleUsage(ModuleName = "DimBudgetAllocationMethod", ModuleID = "156", InstanceType = InstanceType.AX, ModuleType = typeof(DimensionModule))]
    public class DimBudgetAllocationMethod : DimensionModule
    {
        /// <summary>
        /// Holds the ModuleColor value. It starts dark blue and can be changed by the setter.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimBudgetAllocationMethod()
        {
            DeploymentFile          = "DeploymentFlow.xml";
            ProcessFile             = "ProcessFlow.xml";
            ModuleNamespace         = "RenveRex.Module.AX.Dimensions.Budget_Allocation_Method.";
            AnalysisFile            = "BudgetAllocationMethod.xml";
            TranslationOptionsFile  = "TranslationOptions.xml";
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns false unconditionally, with no lookup of any deployment target.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "Budget Allocation Method";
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
        /// Builds a fresh, empty TablesColumns on each call, so no two callers share the same
        /// instance.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
