/*
 * Describes the purchase-orders cube as a MEF-exported CubeModule, with the same fixed settings
 * pattern as CubePurchase. It holds only two dimension entries and points MergeWith at the
 * imported CubePurchase instance. Dimensions is built from the imported properties on first read
 * and then cached, so composition must finish before that first read.
 */
using RenveRex.Data.Module;
using RenveRex.Data.Nav.Dimensions;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Cubes
{
    /// <summary>
    /// Registered under the name CubePurchaseOrders with ID "58", separate from the "40" used by
    /// CubePurchase.
    /// </summary>
    [ModuleUsageAttribute(ModuleName = "CubePurchaseOrders", ModuleID = "58", ModuleType = typeof(CubeModule))]
    [Export()]
    public class CubePurchaseOrders : CubeModule
    {
        private Color color = Colors.DarkBlue;
        private List<DimensionModule> _dimensions = null;

        public CubePurchaseOrders() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes.Purchase_Orders.";
            this.AnalysisFile = "PurchaseOrders.xml";
            this.TranslationOptionsFile = "";
        }

        public override String Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_PURCHASEORDERS");
            }
        }

        public override String Name => "Purchase Orders";

        public override Color ModuleColor
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }

        public override DeploymentFlowObject DeploymentFlow
        {
            get
            {
                return null;
            }
        }

        public override bool? IsModuleDeployed()
        {
            return null;
        }

        public override List<DimensionModule> Dimensions
        {
            get
            {
                // Built once and reused; an import that is still null at the first read stays a
                // null entry, because the cache is never rebuilt.
                if (this._dimensions == null)
                {
                    this._dimensions = new List<DimensionModule>();
                    // Only these two entries are listed, DocumentPurchaseOrder first. The purchase
                    // dimensions live in the CubePurchase list reached through MergeWith.
                    this._dimensions.Add(this.DocumentPurchaseOrder);
                    this._dimensions.Add(this.HelpDocumentDimension);
                }
                return this._dimensions;
            }
        }
        /// <summary>
        /// Returns whatever MEF injected into Purchase, so it is null until composition sets that
        /// import.
        /// </summary>
        public override CubeModule MergeWith { get => this.Purchase; }

        [Import()] public DimDocumentPurchaseOrder DocumentPurchaseOrder { get; set; }
        [Import()] public CubePurchase Purchase { get; set; }
        [Import()] public HelpDocumentDimension HelpDocumentDimension { get; set; }
        
    }
}
