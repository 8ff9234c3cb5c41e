/*
 * Describes the sales orders cube, exported for MEF, which takes its order, quotation, delivery
 * and project dimension modules and the sales cube through imported properties. The Dimensions
 * getter builds a new list from those imports on each read. MergeWith names the imported sales
 * cube as the cube it merges with. The constructor fixes the file names and namespace prefix, and
 * the description comes from resource key AX_SALESORDERS.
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
    /// Registered as CubeSalesOrders with ID 241 and exported, so it can itself be imported by
    /// type.
    /// </summary>
    [ModuleUsageAttribute(
        ModuleName = "CubeSalesOrders", ModuleID = "241",
        ModuleType = typeof(CubeModule), InstanceType = InstanceType.Multiple)]
    [Export]
    public class CubeSalesOrders : CubeModule
    {
        // module properties
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;
        /// <summary>
        /// Overwritten on every read of Dimensions, so it never holds on to an earlier result.
        /// </summary>
        List<DimensionModule> _dimensions = null;
        public CubeSalesOrders()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // Sales_Orders writes the display name's space as an underscore, matching
            // Sales_Forecast and Shop_Floor_Control in the other cubes.
            ModuleNamespace = "RenveRex.Module.AX.Cubes.Sales_Orders.";
            AnalysisFile = "CubeSalesOrders.xml";
        }
        public override string Description
        {
            get { return ResourceMessages.PackageDescription("AX_SALESORDERS"); }
        }
        public override string Name
        {
            get { return "Sales Orders"; }
        }
        public override System.Windows.Media.Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        /// <summary>
        /// Returns null for both the deployment flow and the deployed state, as the other cubes
        /// here do.
        /// </summary>
        public override DeploymentFlowObject DeploymentFlow { get { return null; } }
        public override bool? IsModuleDeployed() { return null; }

        public override List<DimensionModule> Dimensions
        {
            get
            {
                _dimensions = new List<DimensionModule>();

                // DataVersion is dereferenced without a null check, so it must be assigned before
                // this getter runs; a version of "*" or an empty string returns the new empty
                // list.
                if (DataVersion.DataSourceVersion == "*" || DataVersion.DataSourceVersion == string.Empty)
                    return _dimensions;
                else
                {
                    // The body does not depend on d, so each entry in AllDataSourceVersions
                    // repeats the same 26 AddDimension calls: one version means 26 calls, three
                    // versions mean 78.
                    foreach (var d in DataVersion.AllDataSourceVersions)
                    {
                        // This list has no Date or Item dimension; Currency, DateTool,
                        // ProcurementCategory, Location and UnitOfMeasure are the only modules
                        // that both this cube and CubeSales add.
                        AddDimension(_dimensions, AccountManager);
                        AddDimension(_dimensions, BillOfLading);
                        AddDimension(_dimensions, ContactPerson);
                        AddDimension(_dimensions, Country);
                        AddDimension(_dimensions, Currency);
                        AddDimension(_dimensions, DeliveryMode);
                        AddDimension(_dimensions, DeliveryReasonCode);
                        AddDimension(_dimensions, DeliveryTerm);
                        AddDimension(_dimensions, DocumentSalesOrder);
                        AddDimension(_dimensions, QuotationRejectReason);
                        AddDimension(_dimensions, QuotationStatus);
                        AddDimension(_dimensions, QuotationType);
                        AddDimension(_dimensions, PackingSlip);
                        AddDimension(_dimensions, PaymentTerm);
                        AddDimension(_dimensions, Project);
                        AddDimension(_dimensions, ProjectCategory);
                        AddDimension(_dimensions, SalesPool);
                        AddDimension(_dimensions, SalesStatus);
                        AddDimension(_dimensions, SalesType);
                        AddDimension(_dimensions, DateTool);
                        AddDimension(_dimensions, DocumentSalesQuotation);
                        AddDimension(_dimensions, DocumentSalesOrderLine);
                        AddDimension(_dimensions, DocumentSalesOpportunity);
                        AddDimension(_dimensions, ProcurementCategory);
                        AddDimension(_dimensions, Location);
                        AddDimension(_dimensions, UnitOfMeasure);
                    }
                    // With no versions the loop never runs, and the list returned here is empty.
                    return _dimensions;
                }
            }
        }
        /// <summary>
        /// Returns the imported CubeSales, which stays null until MEF composition fills it.
        /// </summary>
        public override CubeModule MergeWith { get { return CubeSales; } }
        /// <summary>
        /// Every import below except CubeSales is read by the Dimensions getter. Declaration order
        /// has no effect on the list, which follows the order of the AddDimension calls.
        /// </summary>
        [Import]
        public DimBillOfLading BillOfLading { get; set; }
        [Import]
        public DimContactPerson ContactPerson { get; set; }
        [Import]
        public DimCountry Country { get; set; }
        [Import]
        public DimCurrency Currency { get; set; }
        [Import]
        public DimDeliveryMode DeliveryMode { get; set; }
        [Import]
        public DimDeliveryReasonCode DeliveryReasonCode { get; set; }
        [Import]
        public DimDeliveryTerm DeliveryTerm { get; set; }
        [Import]
        public DimPackingSlip PackingSlip { get; set; }
        [Import]
        public DimProjectCategory ProjectCategory { get; set; }
        [Import]
        public DimQuotationRejectReason QuotationRejectReason { get; set; }
        [Import]
        public DimQuotationStatus QuotationStatus { get; set; }
        [Import]
        public DimQuotationType QuotationType { get; set; }
        [Import]
        public DimDocumentSalesOrder DocumentSalesOrder { get; set; }
        [Import]
        public DimSalesStatus SalesStatus { get; set; }
        [Import]
        public DimSalesType SalesType { get; set; }
        [Import]
        public DimPaymentTerm PaymentTerm { get; set; }
        [Import]
        public DimSalesPool SalesPool { get; set; }
        [Import]
        public DimProject Project { get; set; }
        [Import]
        public DimAccountManager AccountManager { get; set; }
        /// <summary>
        /// Used only as the MergeWith target, never as a dimension.
        /// </summary>
        [Import]
        public CubeSales CubeSales { get; set; }
        [Import]
        public DimDateTool DateTool { get; set; }
        [Import]
        public DimDocumentSalesQuotation DocumentSalesQuotation { get; set; }
        [Import]
        public DimDocumentSalesOrderLine DocumentSalesOrderLine { get; set; }
        [Import]
        public DimDocumentSalesOpportunity DocumentSalesOpportunity { get; set; }
        [Import]
        public DimProcurementCategory ProcurementCategory { get; set; }
        [Import]
        public DimLocation Location { get; set; }
        [Import]
        public DimUnitOfMeasure UnitOfMeasure { get; set; }
    }
}
