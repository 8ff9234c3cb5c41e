/*
 * Registers the LS Retail Income Expenses dimension module (ID 177) for MEF composition, and its
 * constructor sets the flow, analysis and translation option files. It overrides neither
 * GetModuleTables nor the locked-structure builder, so the base class behaviour applies for both.
 * IsModuleDeployed always reports false.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ModuleName here is "DimLSRetailIncomeExpense", singular, while the class and Name use the
    /// plural, so each string has to be matched exactly as written.
    /// </summary>
    [ModuleUsage(ModuleName = "DimLSRetailIncomeExpense", ModuleID = "177", InstanceType = InstanceType.Default, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimLSRetailIncomeExpenses : DimensionModule
    {
        Color color = Colors.DarkBlue;

        public DimLSRetailIncomeExpenses()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_Income_Expense.";
            this.AnalysisFile = "LSRetailIncomeExpense.xml";
            this.TranslationOptionsFile = "TranslationOptions.xml";

            friendlyName = "LS Retail Income Expenses";
        }

        public override string Description { get { return ""; } }
        
        public override string Name { get { return "LSRetail Income Expenses"; } }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor { get { return color; } set { color = value; } }

    }
}
