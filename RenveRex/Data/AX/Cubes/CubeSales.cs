/*
 * Describes the sales-invoice analysis cube as a composable module. It is exported for MEF
 * composition and receives each of its dimension modules through an imported property. The
 * constructor sets the deployment, process and analysis file names and the namespace prefix. The
 * Dimensions getter gathers the imported dimension modules into a new list on every read, but only
 * once the host has assigned a DataVersion with a real data source version. Its description text
 * comes from the resource key AX_SALES, and its colour starts as dark blue but can be replaced.
 */
using RenveRex.Data.AX.Dimensions;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Module.Classes;
using RenveRex.Utility;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace RenveRex.Data.AX.Cubes
{
    /// <summary>
    /// Registered under the module name CubeSales with ID 100 as a CubeModule type; [Export] lets
    /// MEF hand this class to any [Import] of CubeSales, as the sales orders and sales forecast
    /// cubes below declare.
    /// </summary>
    [ModuleUsageAttribute(
        ModuleName = "CubeSales", ModuleID = "100",
        ModuleType = typeof(CubeModule), InstanceType = InstanceType.Multiple)]
    [Export]
    public class CubeSales : CubeModule
    {
        // module properties
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;
        /// <summary>
        /// Replaced with a fresh list on every read of Dimensions, so it only ever holds the result
        /// of the latest read and never serves as a cache.
        /// </summary>
        List<DimensionModule> _dimensions = null;
        public CubeSales()
        {
            // DeploymentFile and ProcessFile use the same names in every cube in this folder; what
            // tells the cubes apart is ModuleNamespace and AnalysisFile.
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // Ends with a dot, like every other cube namespace in this folder.
            ModuleNamespace = "RenveRex.Module.AX.Cubes.Sales.";
            AnalysisFile = "CubeSalesInvoice.xml";
            // Set to an empty string rather than left unassigned; CubeShopFloorControl does the
            // same, while the forecast and orders cubes never set it.
            TranslationOptionsFile = "";

        }
        public override string Description
        {
            // The text is looked up by resource key, so its wording is changed in the resources
            // and not here.
            get { return ResourceMessages.PackageDescription("AX_SALES"); }
        }
        public override string Name
        {
            get { return "Sales"; }
        }
        public override System.Windows.Media.Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        /// <summary>
        /// Both members return null: the cube supplies no deployment flow object of its own and
        /// reports neither deployed nor not deployed.
        /// </summary>
        public override DeploymentFlowObject DeploymentFlow { get { return null; } }
        public override bool? IsModuleDeployed() { return null; }

        public override List<DimensionModule> Dimensions
        {
            get
            {
                _dimensions = new List<DimensionModule>();

                // A null DataVersion or an empty DataSourceVersion skips the whole block, and the
                // new empty list is returned.
                if (DataVersion != null && DataVersion.DataSourceVersion != string.Empty)
                {
                    // A DataSourceVersion of "*" also yields an empty list, before any dimension
                    // is offered.
                    if (DataVersion.DataSourceVersion == "*")
                        return _dimensions;

                    // The body does not depend on the loop variable, so every entry in
                    // AllDataSourceVersions offers the same 39 modules in the same order. With two
                    // versions AddDimension is called 78 times, and with no versions the list
                    // stays empty.
                    foreach (var version in DataVersion.AllDataSourceVersions)
                    {
                        // The order of these calls is the order in which modules reach the list,
                        // so Date comes first even though its property is declared further down.
                        AddDimension(_dimensions, Date);
                        AddDimension(_dimensions, Company);
                        AddDimension(_dimensions, Currency);
                        AddDimension(_dimensions, Customer);
                        AddDimension(_dimensions, DocumentSalesInvoice);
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
                        AddDimension(_dimensions, ReasonCode);
                        AddDimension(_dimensions, Employee);
                        AddDimension(_dimensions, CommissionSalesGroup);
                        AddDimension(_dimensions, ReturnReasonCode);
                        AddDimension(_dimensions, ItemDimension1);
                        AddDimension(_dimensions, ItemDimension2);
                        AddDimension(_dimensions, ItemDimension3);
                        AddDimension(_dimensions, DateTool);
                        AddDimension(_dimensions, DocumentSalesInvoiceLine);
                        AddDimension(_dimensions, Charges);
                        AddDimension(_dimensions, GeneralType);
                        AddDimension(_dimensions, ProcurementCategory);
                        AddDimension(_dimensions, UnitOfMeasure);
                        AddDimension(_dimensions, Location);
                    }
                }
                // Reached both after the loop and when DataVersion is null or DataSourceVersion is
                // empty.
                return _dimensions;
            }
        }
        /// <summary>
        /// Each [Import] below is filled by MEF composition with the matching exported dimension
        /// module. Until then the properties are null, and Dimensions would pass those nulls to
        /// AddDimension.
        /// </summary>
        [Import]
        public DimCompany Company { get; set; }
        [Import]
        public DimCurrency Currency { get; set; }
        [Import]
        public DimCustomer Customer { get; set; }
        [Import]
        public DimDocumentSalesInvoice DocumentSalesInvoice { get; set; }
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
        public DimDate Date { get; set; }
        [Import]
        public DimReasonCode ReasonCode { get; set; }
        [Import]
        public DimEmployee Employee { get; set; }
        [Import]
        public DimCommissionSalesGroup CommissionSalesGroup { get; set; }
        [Import]
        public DimReturnReasonCode ReturnReasonCode { get; set; }
        [Import]
        public DimItemDimension1 ItemDimension1 { get; set; }
        [Import]
        public DimItemDimension2 ItemDimension2 { get; set; }
        [Import]
        public DimItemDimension3 ItemDimension3 { get; set; }
        [Import]
        public DimDateTool DateTool { get; set; }
        [Import]
        public DimDocumentSalesInvoiceLine DocumentSalesInvoiceLine { get; set; }
        [Import]
        public DimCharges Charges { get; set; }
        [Import]
        public DimGeneralType GeneralType { get; set; }
        [Import]
        public DimProcurementCategory ProcurementCategory { get; set; }
        [Import]
        public DimUnitOfMeasure UnitOfMeasure { get; set; }
        [Import]
        public DimLocation Location { get; set; }
    }
}
