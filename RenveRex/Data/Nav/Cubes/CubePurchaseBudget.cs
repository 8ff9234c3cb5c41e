/*
 * Declares the purchase budget cube. Its two imported dimensions, the purchase budget and a help
 * item budget dimension, form its cached dimension list, and the imported purchase cube is its
 * merge target. Construction sets the resource names with an empty translation options file, and
 * the deployment members return null.
 */
using RenveRex.Data.Module;
using RenveRex.Data.Nav.Dimensions;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Utility;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Cubes
{
    [ModuleUsage(ModuleName = "CubePurchaseBudget", ModuleID = "244", ModuleType = typeof(CubeModule))]
    [Export]
    public class CubePurchaseBudget : CubeModule
    {
        Color color = Colors.DarkBlue;
        public CubePurchaseBudget()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes.Purchase_Budget.";
            // This analysis file name lacks the Cube prefix used by the other cubes here.
            this.AnalysisFile = "PurchaseBudget.xml";
            this.TranslationOptionsFile = "";
        }
        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_PURCHASEBUDGET");
            }
        }
        public override string Name
        {
            get
            {
                return "Purchase Budget";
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
        public override DeploymentFlowObject DeploymentFlow
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Always null; neither imported dimension is consulted.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return null;
        }

        List<DimensionModule> _dimensions = null;
        /// <summary>
        /// Holds two entries in fixed order, the budget dimension first and the help dimension
        /// second; the list is created once and reused.
        /// </summary>
        public override List<DimensionModule> Dimensions
        {
            get
            {
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();

                    _dimensions.Add(PurchaseBudget);
                    _dimensions.Add(HelpItemBudgetDimension);
                }

                return _dimensions;
            }
        }

        /// <summary>
        /// The merge target is the imported CubePurchase, which is available only after
        /// composition.
        /// </summary>
        public override CubeModule MergeWith
        {
            get
            {
                return this.Purchase;
            }
        }

        [Import]
        public DimPurchaseBudget PurchaseBudget { get; set; }

        [Import]
        public CubePurchase Purchase { get; set; }

        /// <summary>
        /// This import is read only by the Dimensions getter; no other member here uses it.
        /// </summary>
        [Import]
        public HelpItemBudgetDimension HelpItemBudgetDimension { get; set; }
    }
}
