/*
 * Describes the purchase cube as a MEF-exported CubeModule. The constructor fixes the XML file
 * names and the module namespace, and fixed overrides supply the name, a resource-based
 * description and a changeable color, while the deployment members report null. The core is
 * Dimensions, which gathers the dimension modules that MEF injects into the [Import] properties
 * into one list. That list is built on first read and then cached. Composition has to finish
 * before Dimensions is first read, because the list captures whatever the properties hold at that
 * moment and is never rebuilt.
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
    /// The ModuleUsageAttribute metadata registers this class as a CubeModule under the name
    /// CubePurchase with ID "40". [Export] lets MEF supply it, for example to the Purchase import
    /// in CubePurchaseOrders.
    /// </summary>
    [ModuleUsageAttribute(ModuleName = "CubePurchase", ModuleID = "40", ModuleType = typeof(CubeModule))]
    [Export()]
    public class CubePurchase : CubeModule
    {
        /// <summary>
        /// Per-instance color behind ModuleColor; it starts as DarkBlue and only the setter changes
        /// it.
        /// </summary>
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// Cache for Dimensions; it stays null until the first read of that property fills it.
        /// </summary>
        private List<DimensionModule> _dimensions = null;

        /// <summary>
        /// Only sets the file and namespace settings held by the base CubeModule. The dimension
        /// list is not built here, because MEF sets property imports after the constructor has run.
        /// </summary>
        public CubePurchase() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes.Purchase.";
            this.AnalysisFile = "CubePurchase.xml";
            this.TranslationOptionsFile = "";
        }

        /// <summary>
        /// Looked up on every read through ResourceMessages.PackageDescription with the key
        /// NAV_PURCHASE; nothing is cached here.
        /// </summary>
        public override String Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_PURCHASE");
            }
        }

        public override String Name => "Purchase";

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

        /// <summary>
        /// Returns null on every read, so callers get no deployment flow object from this cube and
        /// must handle null.
        /// </summary>
        public override DeploymentFlowObject DeploymentFlow
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null on every call, so the nullable result never reports this cube as either
        /// deployed or not deployed.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return null;
        }

        /// <summary>
        /// Builds the list once and hands back the same instance on every later read. A caller's
        /// changes to that list are not reset, and later changes to the import properties are not
        /// picked up.
        /// </summary>
        public override List<DimensionModule> Dimensions
        {
            get
            {
                // If composition has not yet set an import, Add still accepts its null value.
                // Because the list is then non-null, that entry stays null for the life of the
                // instance.
                if (this._dimensions == null)
                {
                    this._dimensions = new List<DimensionModule>();
                    // Entries follow this Add order, not the declaration order of the properties
                    // below. For example, ItemCharge and Type come before Item here, although Item
                    // is declared before them.
                    this._dimensions.Add(DataSource);
                    this._dimensions.Add(Company);
                    this._dimensions.Add(Currency);
                    this._dimensions.Add(Date);
                    this._dimensions.Add(DocumentPurchase);
                    this._dimensions.Add(FixedAsset);
                    this._dimensions.Add(GenBusinessPostingGroup);
                    this._dimensions.Add(GeneralLedgerAccount);
                    this._dimensions.Add(GenProductPostingGroup);
                    this._dimensions.Add(Dimension1);
                    this._dimensions.Add(Dimension2);
                    this._dimensions.Add(Dimension3);
                    this._dimensions.Add(Dimension4);
                    this._dimensions.Add(Dimension5);
                    this._dimensions.Add(Dimension6);
                    this._dimensions.Add(Dimension7);
                    this._dimensions.Add(Dimension8);
                    this._dimensions.Add(Dimension9);
                    this._dimensions.Add(Dimension10);
                    this._dimensions.Add(Dimension11);
                    this._dimensions.Add(Dimension12);
                    this._dimensions.Add(Dimension13);
                    this._dimensions.Add(Dimension14);
                    this._dimensions.Add(Dimension15);
                    this._dimensions.Add(Dimension16);
                    this._dimensions.Add(Dimension17);
                    this._dimensions.Add(Dimension18);
                    this._dimensions.Add(Dimension19);
                    this._dimensions.Add(Dimension20);
                    this._dimensions.Add(InventoryPostingGroup);
                    this._dimensions.Add(ItemCharge);
                    this._dimensions.Add(Type);
                    this._dimensions.Add(Item);
                    this._dimensions.Add(Location);
                    this._dimensions.Add(ReasonCode);
                    this._dimensions.Add(SalesPersonPurchaser);
                    this._dimensions.Add(SourceCode);
                    this._dimensions.Add(Vendor);
                    this._dimensions.Add(VendorPostingGroup);
                    // The Help entries come from their own imported properties and sit in the same
                    // list as the dimensions.
                    this._dimensions.Add(HelpLedgerEntryDimension);
                    this._dimensions.Add(HelpPostedDocumentDimension);
                    this._dimensions.Add(HelpDimensionSetEntry);
                    this._dimensions.Add(TransportMethod);
                    this._dimensions.Add(ShipmentMethod);
                    this._dimensions.Add(DateTool);
                    this._dimensions.Add(ItemVariant);
                }
                return this._dimensions;
            }
        }

        /// <summary>
        /// MEF sets each [Import] property from an exported part of the declared type. None of
        /// these imports is marked optional, so a missing part makes composition fail rather than
        /// leave the property null.
        /// </summary>
        [Import()] public DimDataSource DataSource { get; set; }
        [Import()] public DimCompany Company { get; set; }
        [Import()] public DimCurrency Currency { get; set; }
        [Import()] public DimDate Date { get; set; }
        [Import()] public DimDocumentPurchase DocumentPurchase { get; set; }
        [Import()] public DimFixedAsset FixedAsset { get; set; }
        [Import()] public DimGeneralBusinessPostingGroup GenBusinessPostingGroup { get; set; }
        [Import()] public DimGeneralLedgerAccount GeneralLedgerAccount { get; set; }
        [Import()] public DimGeneralProductPostingGroup GenProductPostingGroup { get; set; }
        [Import()] public DimDimension1 Dimension1 { get; set; }
        [Import()] public DimDimension2 Dimension2 { get; set; }
        [Import()] public DimDimension3 Dimension3 { get; set; }
        [Import()] public DimDimension4 Dimension4 { get; set; }
        [Import()] public DimDimension5 Dimension5 { get; set; }
        [Import()] public DimDimension6 Dimension6 { get; set; }
        [Import()] public DimDimension7 Dimension7 { get; set; }
        [Import()] public DimDimension8 Dimension8 { get; set; }
        [Import()] public DimDimension9 Dimension9 { get; set; }
        [Import()] public DimDimension10 Dimension10 { get; set; }
        [Import()] public DimDimension11 Dimension11 { get; set; }
        [Import()] public DimDimension12 Dimension12 { get; set; }
        [Import()] public DimDimension13 Dimension13 { get; set; }
        [Import()] public DimDimension14 Dimension14 { get; set; }
        [Import()] public DimDimension15 Dimension15 { get; set; }
        [Import()] public DimDimension16 Dimension16 { get; set; }
        [Import()] public DimDimension17 Dimension17 { get; set; }
        [Import()] public DimDimension18 Dimension18 { get; set; }
        [Import()] public DimDimension19 Dimension19 { get; set; }
        [Import()] public DimDimension20 Dimension20 { get; set; }
        [Import()] public DimInventoryPostingGroup InventoryPostingGroup { get; set; }
        [Import()] public DimItem Item { get; set; }
        [Import()] public DimItemCharge ItemCharge { get; set; }
        [Import()] public DimType Type { get; set; }
        [Import()] public DimLocation Location { get; set; }
        [Import()] public DimReasonCode ReasonCode { get; set; }
        [Import()] public DimResource Resource { get; set; }
        [Import()] public DimSalesPersonPurchaser SalesPersonPurchaser { get; set; }
        [Import()] public DimSourceCode SourceCode { get; set; }
        [Import()] public DimVendor Vendor { get; set; }
        [Import()] public DimVendorPostingGroup VendorPostingGroup { get; set; }
        [Import()] public HelpLedgerEntryDimension HelpLedgerEntryDimension { get; set; }
        [Import()] public HelpPostedDocumentDimension HelpPostedDocumentDimension { get; set; }
        [Import()] public HelpDimensionSetEntry HelpDimensionSetEntry { get; set; }
        [Import()] public DimTransportMethod TransportMethod { get; set; }
        [Import()] public DimShipmentMethod ShipmentMethod { get; set; }
        [Import()] public DimDateTool DateTool { get; set; }
        [Import()] public DimItemVariant ItemVariant { get; set; }  

       
    }
}
