/*
 * Exported dimension module configured with file names and a namespace in its constructor, without
 * a friendly name. It answers its overrides with a fixed Name, an empty Description, false for
 * deployment and a per-instance color.
 */
using System;
using RenveRex.Data.Module;

using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimPurchaseBudget", ModuleID = "243", InstanceType = InstanceType.None, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export()]
    public class DimPurchaseBudget : DimensionModule
    {
        /// <summary>
        /// Per-instance color, DarkBlue until set.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimPurchaseBudget()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Purchase_Budget.";
            this.AnalysisFile = "PurchaseBudget.xml";
            // The constructor stops here without assigning friendlyName, leaving that field to the
            // base class.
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
                return "Purchase Budget";
            }
        }

        protected override Boolean? IsModuleDeployed()
        {
            // Constant false, never null.
            return (false);
        }

        public override Color ModuleColor
        {
            get { return this.color; }

            set { this.color = value; }
        }
    }

}
