/*
 * Declares the Payables cube as a composable module. The class is exported for composition, and
 * the container then fills its imported properties, each holding one dimension module. The
 * constructor sets the flow, analysis and namespace file settings. Description comes from a
 * resource lookup, Name is fixed, and both deployment members answer null. Dimensions gathers the
 * imported dimensions into one list on its first read, so composition has to set the import
 * properties before anything reads Dimensions.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Data.Nav.Dimensions;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Model;
using RenveRex.Model.Modules.ProcessFlow;
using System.Windows.Media;
using System.Xml.Serialization;
using RenveRex.Utility;

namespace RenveRex.Data.Nav.Cubes
{
    /// <summary>
    /// The registered module name and ID live in this attribute and are separate from the display
    /// text that Name returns.
    /// </summary>
    [ModuleUsage(ModuleName = "CubePayables",
        ModuleID = "42",
        ModuleType = typeof(CubeModule),
        InstanceType = Data.Module.InstanceType.Mono)]
    [Export()]
    public class CubePayables : CubeModule
    {
        /// <summary>
        /// Backing store for ModuleColor. It starts as DarkBlue and keeps whatever the setter
        /// assigns, for this instance only.
        /// </summary>
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// Cache for Dimensions. It stays null until the getter's first call builds the list.
        /// </summary>
        private List<DimensionModule> _dimensions = null;

        public CubePayables()
        {

            // The constructor only assigns file and namespace settings. The imports are filled
            // after construction, so the constructor cannot use them.
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Cubes.Payables.";
            AnalysisFile = "CubePayables.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get
            {
                // Looks up the text under the NAV_PAYABLES key on every read. Nothing is cached
                // here.
                return ResourceMessages.PackageDescription("NAV_PAYABLES");
            }
        }

        public override string Name
        {
            get { return "Payables"; }
        }

        public override System.Windows.Media.Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        /// <summary>
        /// Always null, so this cube supplies no deployment flow object of its own.
        /// </summary>
        public override DeploymentFlowObject DeploymentFlow
        {
            get { return null; }
        }


        /// <summary>
        /// Returns null rather than true or false, leaving the deployed state undetermined for this
        /// cube.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return null;
        }

        public override List<DimensionModule> Dimensions
        {
            get
            {
                // The list is built once. Later reads return the same instance, so changes callers
                // make to it persist. Import properties replaced after the first read are not
                // reflected in the list.
                if (_dimensions == null)
                {
                    // Insertion order is the order callers see, 31 entries in all. It runs
                    // company, currency, date, document vendor and due analysis, then the twenty
                    // numbered dimensions, then salesperson/purchaser, vendor and vendor posting
                    // group, then the two help modules, with the date tool last.
                    _dimensions = new List<DimensionModule>();
                    _dimensions.Add(Company);
                    _dimensions.Add(Currency);
                    _dimensions.Add(Date);
                    _dimensions.Add(DocumentVendor);
                    _dimensions.Add(DueAnalysis);
                    _dimensions.Add(Dimension1);
                    _dimensions.Add(Dimension2);
                    _dimensions.Add(Dimension3);
                    _dimensions.Add(Dimension4);
                    _dimensions.Add(Dimension5);
                    _dimensions.Add(Dimension6);
                    _dimensions.Add(Dimension7);
                    _dimensions.Add(Dimension8);
                    _dimensions.Add(Dimension9);
                    _dimensions.Add(Dimension10);
                    _dimensions.Add(Dimension11);
                    _dimensions.Add(Dimension12);
                    _dimensions.Add(Dimension13);
                    _dimensions.Add(Dimension14);
                    _dimensions.Add(Dimension15);
                    _dimensions.Add(Dimension16);
                    _dimensions.Add(Dimension17);
                    _dimensions.Add(Dimension18);
                    _dimensions.Add(Dimension19);
                    _dimensions.Add(Dimension20);
                    _dimensions.Add(SalesPersonPurchaser);
                    _dimensions.Add(Vendor);
                    _dimensions.Add(VendorPostingGroup);
                    _dimensions.Add(HelpLedgerEntryDimension);
                    _dimensions.Add(HelpDimensionSetEntry);

                    _dimensions.Add(DateTool);
                }
                return _dimensions;
            }
        }

        /// <summary>
        /// The composition container fills each import after construction. Every import in this
        /// class is placed in the Dimensions list.
        /// </summary>
        [Import()]
        public DimCompany Company { get; set; }
        [Import()]
        public DimCurrency Currency { get; set; }
        [Import()]
        public DimDate Date { get; set; }
        [Import()]
        public DimDocumentVendor DocumentVendor { get; set; }
        [Import()]
        public DimDueAnalysis DueAnalysis { get; set; }
        [Import()]
        public DimDimension1 Dimension1 { get; set; }
        [Import()]
        public DimDimension2 Dimension2 { get; set; }
        [Import()]
        public DimDimension3 Dimension3 { get; set; }
        [Import()]
        public DimDimension4 Dimension4 { get; set; }
        [Import()]
        public DimDimension5 Dimension5 { get; set; }
        [Import()]
        public DimDimension6 Dimension6 { get; set; }
        [Import()]
        public DimDimension7 Dimension7 { get; set; }
        [Import()]
        public DimDimension8 Dimension8 { get; set; }
        [Import()]
        public DimDimension9 Dimension9 { get; set; }
        [Import()]
        public DimDimension10 Dimension10 { get; set; }
        [Import()]
        public DimDimension11 Dimension11 { get; set; }
        [Import()]
        public DimDimension12 Dimension12 { get; set; }
        [Import()]
        public DimDimension13 Dimension13 { get; set; }
        [Import()]
        public DimDimension14 Dimension14 { get; set; }
        [Import()]
        public DimDimension15 Dimension15 { get; set; }
        [Import()]
        public DimDimension16 Dimension16 { get; set; }
        [Import()]
        public DimDimension17 Dimension17 { get; set; }
        [Import()]
        public DimDimension18 Dimension18 { get; set; }
        [Import()]
        public DimDimension19 Dimension19 { get; set; }
        [Import()]
        public DimDimension20 Dimension20 { get; set; }
        [Import()]
        public DimSalesPersonPurchaser SalesPersonPurchaser { get; set; }
        [Import()]
        public DimVendor Vendor { get; set; }
        [Import()]
        public DimVendorPostingGroup VendorPostingGroup { get; set; }
        [Import()]
        public HelpLedgerEntryDimension HelpLedgerEntryDimension { get; set; }
        [Import()]
        public HelpDimensionSetEntry HelpDimensionSetEntry { get; set; }

        /// <summary>
        /// Added last to the list, after the two help modules.
        /// </summary>
        [Import()]
        public DimDateTool DateTool { get; set; }

    }
}
