/*
 * Defines the Ax dimension module registered as DimBudgetTransactionCode, which [Export] makes
 * discoverable through MEF composition. The constructor fills in the flow, analysis and
 * translation file names and the ModuleNamespace value that the inherited DimensionModule members
 * work from. The overrides supply a fixed display name, an empty description, a constant
 * not-deployed answer and a colour that can be changed per instance.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimBudgetTransactionCode", ModuleID = "201", InstanceType = InstanceType.Ax, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimBudgetTransactionCode : RenveRex.Data.Module.DimensionModule
    {
        /// <summary>
        /// Starting colour for this instance only; the ModuleColor setter overwrites it.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimBudgetTransactionCode() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Budget_Transaction_Code.";
            this.AnalysisFile = "BudgetTransactionCode.xml";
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
        /// Returns a constant false and inspects nothing, so every caller sees this module as not
        /// deployed.
        /// </summary>
        protected override Boolean? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "Budget Transaction Code";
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
    }
}
