/*
 * Defines the payables cube as a tabular cube module. A MEF container creates it and fills its
 * Import properties with dimension modules. The constructor sets the deployment, process and
 * analysis files and the module namespace, and Description, Name and ModuleColor describe the
 * module to callers. Dimensions builds a new list from those imports on every read, so it should
 * be read after composition. It returns an empty list when the data source version is "*" or
 * blank.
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
    /// Registers the class under module name CubePayables with ID 97 as a tabular cube module;
    /// Export lets MEF composition create it and set its imports.
    /// </summary>
    [ModuleUsage(ModuleName = "CubePayables", ModuleID = "97", ModuleType = typeof(CubeModule), InstanceType = Module.InstanceType.Tabular)]
    [Export]
    public class CubePayables : CubeModule
    {

        /// <summary>
        /// Backing field for ModuleColor; dark blue until the setter assigns another color.
        /// </summary>
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// Overwritten by a new list on every read of Dimensions, so a list returned earlier is
        /// never refilled or reused.
        /// </summary>
        private List<DimensionModule> _dimensions = null;

        /// <summary>
        /// Fills file-name and namespace members inherited from CubeModule; the namespace keeps its
        /// trailing period.
        /// </summary>
        public CubePayables()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Cubes.Payables.";
            this.AnalysisFile = "CubePayables.xml";
            this.TranslationOptionsFile = "";
        }

        /// <summary>
        /// Evaluated on each read, using the key AX_PAYABLES with
        /// ResourceMessages.PackageDescription.
        /// </summary>
        public override string Description => ResourceMessages.PackageDescription("AX_PAYABLES");

        public override string Name => "Payables";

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

                // A "*" or empty DataSourceVersion returns the empty list at once, whatever
                // AllDataSourceVersions contains.
                if (this.DataVersion.DataSourceVersion == "*" || this.DataVersion.DataSourceVersion == string.Empty)
                    return _dimensions;

                // Runs once per entry in AllDataSourceVersions without reading dataSource, so each
                // pass passes the same 25 properties to AddDimension in the same order; two
                // versions mean 50 calls, none leave the list empty.
                foreach (string dataSource in this.DataVersion.AllDataSourceVersions)
                {

                    // Each argument is an Import property and is null until composition has set
                    // it; null or repeated entries are left to AddDimension.
                    AddDimension(_dimensions, Date);
                    AddDimension(_dimensions, Company);
                    AddDimension(_dimensions, Currency);
                    AddDimension(_dimensions, DocumentVendor);
                    AddDimension(_dimensions, DocumentVendorInv);
                    // The fifteen numbered financial dimensions are distinct imported types, each
                    // needing its own export.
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
                    AddDimension(_dimensions, Vendor);
                    AddDimension(_dimensions, Employee);
                    AddDimension(_dimensions, DueAnalysis);
                    AddDimension(_dimensions, DateTool);
                    AddDimension(_dimensions, DocumentPurchaseOrder);
                }
                // The list is also kept in _dimensions until the next read replaces it.
                return _dimensions;
            }
        }
        #region Imports
        /// <summary>
        /// MEF composition sets each property from an export of its exact type, one per dimension;
        /// the public setters also allow direct assignment before Dimensions is read.
        /// </summary>
        [Import]
        public DimCompany Company { get; set; }
        [Import]
        public DimCurrency Currency { get; set; }
        [Import]
        public DimDocumentVendor DocumentVendor { get; set; }
        [Import]
        public DimDocumentVendorInv DocumentVendorInv { get; set; }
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
        public DimVendor Vendor { get; set; }
        [Import]
        public DimEmployee Employee { get; set; }
        [Import]
        public DimDueAnalysis DueAnalysis { get; set; }
        [Import]
        public DimDateTool DateTool { get; set; }
        [Import]
        public DimDocumentPurchaseOrder DocumentPurchaseOrder { get; set; }

        #endregion
    }
}
