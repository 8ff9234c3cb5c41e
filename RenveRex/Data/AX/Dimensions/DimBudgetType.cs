/*
 * Defines the Ax dimension module registered as DimBudgetType and exported so MEF can compose it.
 * Its constructor assigns the deployment, process, analysis and translation file names and the
 * ModuleNamespace string. The overrides return a fixed name, an empty description, a constant
 * false for deployment, a changeable colour and an empty table set.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System;
using System.Windows.Media;
using System.ComponentModel.Composition;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimBudgetType", ModuleID = "203", InstanceType = InstanceType.Ax, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimBudgetType : RenveRex.Data.Module.DimensionModule
    {
        /// <summary>
        /// Each instance starts at DarkBlue; changing ModuleColor on one instance leaves the others
        /// untouched.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimBudgetType() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Budget_Type.";
            this.AnalysisFile = "BudgetType.xml";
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
        /// Hard-coded false, so callers always treat this module as not deployed.
        /// </summary>
        protected override Boolean? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "Budget Type";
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
        /// A fresh, empty TablesColumns is returned on every call.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
