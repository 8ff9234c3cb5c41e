/*
 * Defines the Ax dimension module registered as DimCommissionSalesGroup and exported for MEF
 * composition. The constructor sets its file names and the ModuleNamespace string, with
 * TranslationOptionsFile assigned an empty string. The overrides return a fixed name, an empty
 * description, a constant not-deployed answer and a settable colour.
 */
using RenveRex.Data.Module;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimCommissionSalesGroup", ModuleID = "64", InstanceType = InstanceType.Ax, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimCommissionSalesGroup : RenveRex.Data.Module.DimensionModule
    {
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// These assignments follow base(), so they take precedence over any values the base
        /// constructor assigned.
        /// </summary>
        public DimCommissionSalesGroup() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Commission_Sales_Group.";
            this.AnalysisFile = "CommissionSalesGroup.xml";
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
                return "Commission Sales Group";
            }
        }

        /// <summary>
        /// Fixed false; no deployment check is made here.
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
