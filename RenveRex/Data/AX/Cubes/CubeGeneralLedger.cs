/*
 * Defines the general ledger cube as a tabular cube module. A MEF container finds it through its
 * Export attribute and fills its Import properties with one dimension module per dimension type.
 * The constructor sets the deployment, process and analysis file names and the module namespace.
 * Description, Name and ModuleColor describe the module to callers. Dimensions builds a fresh list
 * from the imported dimension properties on each read. It therefore reflects the imports only
 * after composition has set them, and it stays empty when the data source version is "*" or blank.
 */
using RenveRex.Data.AX.Dimensions;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Utility;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows.Media;

namespace RenveRex.Data.AX.Cubes
{
    /// <summary>
    /// Registers the class under module name CubeGeneralLedger with ID 95 as a tabular cube module;
    /// Export lets a MEF container create it and satisfy the Import properties below.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeGeneralLedger", ModuleID = "95", ModuleType = typeof(CubeModule), InstanceType = Module.InstanceType.Tabular)]
    [Export]
    public class CubeGeneralLedger : CubeModule
    {
        /// <summary>
        /// Backing field for ModuleColor; it starts as dark blue and changes only through that
        /// property's setter.
        /// </summary>
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// Replaced by a new list on every read of Dimensions, so two reads never share a list and
        /// changes made to a returned list are gone on the next read.
        /// </summary>
        private List<DimensionModule> _dimensions = null;

        /// <summary>
        /// Stores the file names and namespace in members inherited from CubeModule; the namespace
        /// string is kept with its trailing period.
        /// </summary>
        public CubeGeneralLedger()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Cubes.General_Ledger.";
            this.AnalysisFile = "CubeGL.xml";
            this.TranslationOptionsFile = "";
        }

        /// <summary>
        /// Evaluated on every read: the text comes from ResourceMessages.PackageDescription with
        /// the key AX_GENERALLEDGER each time rather than from a stored copy.
        /// </summary>
        public override string Description => ResourceMessages.PackageDescription("AX_GENERALLEDGER");

        public override string Name => "General Ledger";

        public override Color ModuleColor { get => color; set => color = value; }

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
                _dimensions = new List<DimensionModule>();

                // A DataSourceVersion of "*" or an empty string returns the empty list before any
                // dimension is added, whatever AllDataSourceVersions holds.
                if (this.DataVersion.DataSourceVersion == "*" || this.DataVersion.DataSourceVersion == string.Empty)
                    return _dimensions;

                // The body runs once per entry in AllDataSourceVersions and never reads
                // dataSource, so every pass hands the same 31 properties to AddDimension in the
                // same order; two versions mean 62 calls, and no versions leave the list empty.
                foreach (string dataSource in this.DataVersion.AllDataSourceVersions)
                {

                    // Each argument is an Import property, so it is null until composition has
                    // run; what happens to a null or repeated dimension is up to AddDimension.
                    AddDimension(_dimensions, Date);
                    AddDimension(_dimensions, Company);
                    AddDimension(_dimensions, Currency);
                    AddDimension(_dimensions, DocumentGeneralLedger);
                    AddDimension(_dimensions, GeneralLedgerAccount);
                    AddDimension(_dimensions, ClosedPeriod);
                    // The fifteen numbered financial dimensions are separate imported types, so
                    // each one must have its own export for composition to fill it.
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
                    AddDimension(_dimensions, GeneralLedgerBudget);
                    AddDimension(_dimensions, PostingLayer);
                    AddDimension(_dimensions, BudgetTransactionCode);
                    AddDimension(_dimensions, BudgetTransactionStatus);
                    AddDimension(_dimensions, BudgetType);
                    AddDimension(_dimensions, LedgerTransactionType);
                    AddDimension(_dimensions, PostingType);
                    AddDimension(_dimensions, BudgetAllocationMethod);
                    AddDimension(_dimensions, DateTool);
                    AddDimension(_dimensions, FinancialStatements);
                }
                // The same list is also left in _dimensions, but the next read replaces it.
                return _dimensions;
            }
        }

        #region Imports
        /// <summary>
        /// MEF composition sets each property from a matching export, one per dimension type; the
        /// setters are public, so code can also assign them directly before Dimensions is read.
        /// </summary>
        [Import]
        public DimCompany Company { get; set; }
        [Import]
        public DimCurrency Currency { get; set; }
        [Import]
        public DimDocumentGeneralLedger DocumentGeneralLedger { get; set; }
        [Import]
        public DimGeneralLedgerAccount GeneralLedgerAccount { get; set; }
        [Import]
        public DimClosedPeriod ClosedPeriod { get; set; }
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
        public DimGeneralLedgerBudget GeneralLedgerBudget { get; set; }
        [Import]
        public DimPostingLayer PostingLayer { get; set; }
        [Import]
        public DimBudgetAllocationMethod BudgetAllocationMethod { get; set; }
        [Import]
        public DimBudgetTransactionCode BudgetTransactionCode { get; set; }
        [Import]
        public DimBudgetTransactionStatus BudgetTransactionStatus { get; set; }
        [Import]
        public DimBudgetType BudgetType { get; set; }
        [Import]
        public DimLedgerTransactionType LedgerTransactionType { get; set; }
        [Import]
        public DimPostingType PostingType { get; set; }
        [Import]
        public DimDateTool DateTool { get; set; }
        [Import]
        public DimFinancialStatements FinancialStatements { get; set; }

        #endregion
    }
}
