/*
 * Declares the purchase cube as a composable part: the attributes register it under the module
 * name CubePurchase, and the class exports itself while importing one part for each dimension it
 * uses. The constructor sets the deployment, process and analysis file names and the namespace
 * prefix. The overrides supply a description looked up from resources, a fixed name, and a color
 * that defaults to dark blue. The Dimensions getter builds a fresh list from the imported parts on
 * every read and returns it empty when the current data-source version is "*" or empty, so the
 * imports must be composed before that list is requested.
 */
using System.Collections.Generic;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Data.AX.Dimensions;

namespace RenveRex.Data.AX.Cubes
{
    [ModuleUsage(ModuleName = "CubePurchase", ModuleID = "98", ModuleType = typeof(CubeModule), InstanceType = InstanceType.Instance)]
    [Export]
    public class CubePurchase : CubeModule
    {
        /// <summary>
        /// Backing store for ModuleColor; each instance starts dark blue and keeps whatever the
        /// setter last assigned.
        /// </summary>
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        /// <summary>
        /// The base constructor runs first, so the assignments below happen after it and replace
        /// any value it gave to the same properties.
        /// </summary>
        public CubePurchase() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Cubes.Purchase.";
            // The analysis file is named after purchase invoices rather than after the class,
            // unlike the receivables cube, which uses CubeReceivables.xml.
            this.AnalysisFile = "CubePurchaseInvoice.xml";
            this.TranslationOptionsFile = "";
        }

        public override string Description
        {
            // Looked up from the resource messages under the key AX_PURCHASE on every read, so the
            // text is whatever the resources return at that moment.
            get { return RenveRex.Utility.ResourceMessages.PackageDescription("AX_PURCHASE"); }
        }

        public override string Name
        {
            // A fixed display name, separate from the ModuleName given in the attribute on the
            // class.
            get { return "Purchase"; }
        }

        public override System.Windows.Media.Color ModuleColor
        {
            get { return color; }

            set
            {
                color = value;
            }
        }

        public override Model.Modules.DeploymentFlow.DeploymentFlowObject DeploymentFlow
        {
            // Always null here: this cube supplies no deployment flow object, so anything reading
            // this property must handle null.
            get { return null; }
        }

        public override bool? IsModuleDeployed()
        {
            // Returns null rather than true or false, so this module gives no answer about its
            // deployment state.
            return null;
        }

        /// <summary>
        /// Reassigned on every read of Dimensions, so it holds only the most recently built list; a
        /// list handed out earlier is not touched by later reads.
        /// </summary>
        private List<DimensionModule> _dimensions = null;
        public override List<DimensionModule> Dimensions
        {
            get
            {
                // A new list on each read means a caller can change the returned list without
                // affecting what later reads return.
                _dimensions = new List<DimensionModule>();

                // A version of "*" or an empty string returns the empty list at once, without
                // touching any imported dimension part.
                if (DataVersion.DataSourceVersion == "*" || DataVersion.DataSourceVersion == string.Empty)
                    return _dimensions;

                // The block below runs once for each entry in AllDataSourceVersions, and each pass
                // makes the same 42 AddDimension calls with the same imported parts. With two
                // entries that is 84 calls; with no entries the list comes back empty. What each
                // call actually adds is decided by AddDimension.
                foreach (string d in DataVersion.AllDataSourceVersions)
                {
                    AddDimension(_dimensions, Date);
                    AddDimension(_dimensions, Company);
                    AddDimension(_dimensions, Currency);
                    AddDimension(_dimensions, Vendor);

                    AddDimension(_dimensions, DocumentPurchase);
                    AddDimension(_dimensions, FinancialDimension1);
                    AddDimension(_dimensions, FinancialDimension2);
                    AddDimension(_dimensions, FinancialDimension3);
                    AddDimension(_dimensions, FinancialDimension4);
                    AddDimension(_dimensions, FinancialDimension5);
                    AddDimension(_dimensions, FinancialDimension6);
                    AddDimension(_dimensions, FinancialDimension7);
                    AddDimension(_dimensions, FinancialDimension8);
                    AddDimension(_dimensions, FinancialDimension9);
                    AddDimension(_dimensions, FinancialDimension10);
                    AddDimension(_dimensions, FinancialDimension11);
                    AddDimension(_dimensions, FinancialDimension12);
                    AddDimension(_dimensions, FinancialDimension13);
                    AddDimension(_dimensions, FinancialDimension14);
                    AddDimension(_dimensions, FinancialDimension15);

                    AddDimension(_dimensions, Item);
                    AddDimension(_dimensions, Inventory);
                    AddDimension(_dimensions, InventoryBatch);
                    AddDimension(_dimensions, InventorySerial);
                    AddDimension(_dimensions, InventorySize);

                    AddDimension(_dimensions, DeliveryMode);
                    AddDimension(_dimensions, DeliveryTerm);
                    AddDimension(_dimensions, ItemBuyerGroup);
                    AddDimension(_dimensions, DocumentPurchaseOrder);
                    AddDimension(_dimensions, PurchaseType);
                    AddDimension(_dimensions, PurchasePool);
                    AddDimension(_dimensions, PurchaseStatus);
                    AddDimension(_dimensions, Employee);
                    AddDimension(_dimensions, PaymentTerm);
                    AddDimension(_dimensions, Project);

                    AddDimension(_dimensions, DateTool);


                    AddDimension(_dimensions, DocumentPurchaseOrderLine);
                    AddDimension(_dimensions, Charges);
                    AddDimension(_dimensions, GeneralType);
                    AddDimension(_dimensions, ProcurementCategory);
                    AddDimension(_dimensions, Location);
                    AddDimension(_dimensions, UnitOfMeasure);
                }

                return _dimensions;
            }
        }

        /// <summary>
        /// The composition container sets each [Import] property when this part is composed. Until
        /// then each one is null, and Dimensions would pass that null on to AddDimension.
        /// </summary>
        [Import]
        public DimDate Date { get; set; } 

        [Import]
        public DimCompany Company { get; set; } 


        [Import]
        public DimCurrency Currency { get; set; }

        [Import]
        public DimDeliveryMode DeliveryMode { get; set; }

        [Import]
        public DimDeliveryTerm DeliveryTerm { get; set; }

        [Import]
        public DimEmployee Employee { get; set; }

        [Import]
        public DimVendor Vendor { get; set; }

        [Import]
        public DimDocumentPurchase DocumentPurchase { get; set; }

        /// <summary>
        /// Each of the fifteen financial dimension parts has its own type, so each import is
        /// matched to a separate export.
        /// </summary>
        [Import]
        public DimFinancialDimension1 FinancialDimension1 { get; set; }

        [Import]
        public DimFinancialDimension2 FinancialDimension2 { get; set; }

        [Import]
        public DimFinancialDimension3 FinancialDimension3 { get; set; }

        [Import]
        public DimFinancialDimension4 FinancialDimension4 { get; set; }


        [Import]
        public DimFinancialDimension5 FinancialDimension5 { get; set; }

        [Import]
        public DimFinancialDimension6 FinancialDimension6 { get; set; }

        [Import]
        public DimFinancialDimension7 FinancialDimension7 { get; set; }

        [Import]
        public DimFinancialDimension8 FinancialDimension8 { get; set; }


        [Import]
        public DimFinancialDimension9 FinancialDimension9 { get; set; }

        [Import]
        public DimFinancialDimension10 FinancialDimension10 { get; set; }

        [Import]
        public DimFinancialDimension11 FinancialDimension11 { get; set; }

        [Import]
        public DimFinancialDimension12 FinancialDimension12 { get; set; }

        [Import]
        public DimFinancialDimension13 FinancialDimension13 { get; set; }

        [Import]
        public DimFinancialDimension14 FinancialDimension14 { get; set; }

        [Import]
        public DimFinancialDimension15 FinancialDimension15 { get; set; }

        /// <summary>
        /// The item and inventory parts are added in Dimensions in the same group and order in
        /// which they are declared here.
        /// </summary>
        [Import]
        public DimItem Item { get; set; }

        [Import]
        public DimInventoryDimensions Inventory { get; set; }

        [Import]
        public DimInventoryBatch InventoryBatch { get; set; }

        [Import]
        public DimInventorySerial InventorySerial { get; set; }

        [Import]
        public DimInventorySize InventorySize { get; set; }



        [Import]
        public DimItemBuyerGroup ItemBuyerGroup { get; set; }


        [Import]
        public DimPaymentTerm PaymentTerm { get; set; }

        [Import]
        public DimProject Project { get; set; }

        [Import]
        public DimDocumentPurchaseOrder DocumentPurchaseOrder { get; set; }

        [Import]
        public DimPurchaseType PurchaseType { get; set; }

        [Import]
        public DimPurchasePool PurchasePool { get; set; }

        [Import]
        public DimPurchaseStatus PurchaseStatus { get; set; }

        [Import]
        public DimDateTool DateTool { get; set; }

        [Import]
        public DimDocumentPurchaseOrderLine DocumentPurchaseOrderLine { get; set; }

        [Import]
        public DimCharges Charges { get; set; }

        [Import]
        public DimGeneralType GeneralType { get; set; }

        [Import]
        public DimProcurementCategory ProcurementCategory { get; set; }

        [Import]
        public DimLocation Location { get; set; }

        [Import]
        public DimUnitOfMeasure UnitOfMeasure { get; set; }
    }
        
}
