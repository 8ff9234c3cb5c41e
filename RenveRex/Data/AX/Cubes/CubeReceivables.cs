/*
 * Declares the receivables cube as a composable part registered under the module name
 * CubeReceivables; it exports itself and imports each customer, document, financial, date and
 * due-analysis dimension part it reports on. The constructor sets the deployment, process and
 * analysis file names and the namespace prefix. The overrides return a description taken from
 * resources, the fixed name Receivables, and a color that defaults to dark blue. Dimensions
 * rebuilds its list from the imports on each read and returns it empty when the current
 * data-source version is "*" or empty.
 */
using System.Collections.Generic;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Data.AX.Dimensions;

namespace RenveRex.Data.AX.Cubes
{
    [ModuleUsage(ModuleName = "CubeReceivables", ModuleID = "99", ModuleType = typeof(CubeModule), InstanceType = InstanceType.Instance)]
    [Export]
    public class CubeReceivables : CubeModule
    {
        /// <summary>
        /// Per-instance backing store for ModuleColor, starting at dark blue and replaced by the
        /// setter.
        /// </summary>
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;

        /// <summary>
        /// The base constructor runs first; the file names and namespace set here are assigned
        /// after it.
        /// </summary>
        public CubeReceivables() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Cubes.Receivables.";
            this.AnalysisFile = "CubeReceivables.xml";
            this.TranslationOptionsFile = "";
        }

        public override string Description
        {
            // Taken from the resource messages under the key AX_RECEIVABLES on each read.
            get { return RenveRex.Utility.ResourceMessages.PackageDescription("AX_RECEIVABLES"); }
        }

        public override string Name
        {
            get { return "Receivables"; }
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
            // Always null: callers get no deployment flow object from this cube.
            get { return null; }
        }

        public override bool? IsModuleDeployed()
        {
            // Null instead of true or false, so this module gives no answer about whether it is
            // deployed.
            return null;
        }

        /// <summary>
        /// Replaced on each read of Dimensions, so it holds only the latest list built.
        /// </summary>
        private List<DimensionModule> _dimensions = null;
        public override List<DimensionModule> Dimensions
        {
            get
            {
                _dimensions = new List<DimensionModule>();

                // For "*" or an empty version the empty list is returned, and no imported part is
                // used.
                if (DataVersion.DataSourceVersion == "*" || DataVersion.DataSourceVersion == string.Empty)
                    return _dimensions;

                // Runs once for each entry in AllDataSourceVersions, and each pass makes the same
                // 25 AddDimension calls; three entries give 75 calls, and no entries give an empty
                // list. Unlike the purchase cube, no item, inventory or vendor parts are added.
                foreach (string d in DataVersion.AllDataSourceVersions)
                {
                    AddDimension(_dimensions, Date);
                    AddDimension(_dimensions, Company);
                    AddDimension(_dimensions, Currency);
                    AddDimension(_dimensions, Customer);
                    AddDimension(_dimensions, DocumentCustomer);
                    AddDimension(_dimensions, DocumentCustomerInv);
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
                    AddDimension(_dimensions, Employee);
                    AddDimension(_dimensions, DueAnalysis);
                    AddDimension(_dimensions, DateTool);
                    AddDimension(_dimensions, DocumentSalesOrder);

                }

                return _dimensions;
            }
        }

        /// <summary>
        /// The composition container sets each [Import] property when this part is composed, and
        /// each stays null until then. Date is declared further down but is the first part added in
        /// Dimensions.
        /// </summary>
        [Import]
        public DimCompany Company { get; set; }

        [Import]
        public DimCurrency Currency { get; set; }

        [Import]
        public DimCustomer Customer { get; set; }

        [Import]
        public DimDocumentCustomer DocumentCustomer { get; set; }

        [Import]
        public DimDocumentCustomerInv DocumentCustomerInv { get; set; }

        /// <summary>
        /// Fifteen financial dimension imports, each with its own type, added in numeric order in
        /// Dimensions.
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

        [Import]
        public DimDate Date { get; set; }

        [Import]
        public DimEmployee Employee { get; set; }

        /// <summary>
        /// The due-analysis part is added to this cube's list but not to the purchase cube's.
        /// </summary>
        [Import]
        public DimDueAnalysis DueAnalysis { get; set; }

        [Import]
        public DimDateTool DateTool { get; set; }

        [Import]
        public DimDocumentSalesOrder DocumentSalesOrder { get; set; }
      
    }
        
}
