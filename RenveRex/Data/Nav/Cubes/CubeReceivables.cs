/*
 * Describes the receivables cube as a MEF-exported CubeModule. The constructor sets the XML file
 * names and the module namespace, and the overrides give a name, a resource-based description, a
 * changeable color and null deployment results. Dimensions gathers the injected dimension modules:
 * the list is built from the [Import] properties on its first read and then cached, so MEF must
 * set those properties before any caller reads it. Unlike CubePurchase, it has no DataSource
 * entry, adds customer-side entries such as Customer, DocumentCustomer, DueAnalysis and
 * CustomerPostingGroup, and does not override MergeWith.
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
    /// Registered under the name CubeReceivables with ID "41" as a CubeModule; [Export] makes it
    /// available to MEF.
    /// </summary>
    [ModuleUsageAttribute(ModuleName = "CubeReceivables", ModuleID = "41", ModuleType = typeof(CubeModule))]
    [Export()]
    public class CubeReceivables : CubeModule
    {
        /// <summary>
        /// Per-instance color for ModuleColor, DarkBlue until the setter changes it.
        /// </summary>
        private Color color = Colors.DarkBlue;
        private List<DimensionModule> _dimensions = null;

        public CubeReceivables() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes.Receivables.";
            this.AnalysisFile = "CubeReceivables.xml";
            this.TranslationOptionsFile = "";
        }

        /// <summary>
        /// Resolved on each read from the NAV_RECEIVABLES resource key, with no caching.
        /// </summary>
        public override String Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_RECEIVABLES");
            }
        }

        public override String Name => "Receivables";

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
        /// Null on every read, so callers must not expect a deployment flow from this cube.
        /// </summary>
        public override DeploymentFlowObject DeploymentFlow
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null on every call, so no deployed or undeployed state is ever reported.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return null;
        }

        /// <summary>
        /// Built once, after which the same list instance is returned; values set on the import
        /// properties after the first read never reach it.
        /// </summary>
        public override List<DimensionModule> Dimensions
        {
            get
            {
                // An import that is still null at the first read is added as a null entry. It
                // stays that way, because the cache is not rebuilt once it is non-null.
                if (this._dimensions == null)
                {
                    this._dimensions = new List<DimensionModule>();
                   
                    // The list starts with Company, not with Currency, which is declared first
                    // below. Consumers see this Add order, with Dimension1 to Dimension20 in the
                    // middle and DateTool last.
                    this._dimensions.Add(Company);
                    this._dimensions.Add(Customer);
                    this._dimensions.Add(Currency);
                    this._dimensions.Add(Date);
                    this._dimensions.Add(DocumentCustomer);
                    this._dimensions.Add(DueAnalysis);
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
                    this._dimensions.Add(SalesPersonPurchaser);
                    this._dimensions.Add(CustomerPostingGroup);
                    this._dimensions.Add(HelpLedgerEntryDimension);
                    this._dimensions.Add(HelpDimensionSetEntry);                
                    this._dimensions.Add(DateTool);
                }
                return this._dimensions;
            }
        }

        /// <summary>
        /// MEF fills each property with an exported part of its type. None is marked optional, so a
        /// missing part makes composition fail instead of leaving a null.
        /// </summary>
        [Import()] public DimCurrency Currency { get; set; }
        [Import()] public DimCompany Company { get; set; }
        [Import()] public DimCustomer Customer { get; set; }
        [Import()] public DimDate Date { get; set; }
        [Import()] public DimDocumentCustomer DocumentCustomer { get; set; }
        [Import()] public DimDueAnalysis DueAnalysis { get; set; }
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
        [Import()] public DimSalesPersonPurchaser SalesPersonPurchaser { get; set; }
        [Import()] public DimCustomerPostingGroup CustomerPostingGroup { get; set; }
        [Import()] public HelpLedgerEntryDimension HelpLedgerEntryDimension { get; set; }
        [Import()] public HelpDimensionSetEntry HelpDimensionSetEntry { get; set; }              
        [Import()] public DimDateTool DateTool { get; set; }

    }
}
