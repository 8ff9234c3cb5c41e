/*
 * Describes the LSRetail POS analysis cube as a CubeModule that MEF exports and fills by importing
 * one object per dimension. The constructor sets the deployment, process, analysis and translation
 * file names and the module namespace. The overrides supply the display name, description, colour
 * and a null deployment answer. Dimensions gathers the imported objects into one list on its first
 * read and returns that same list afterwards, so composition must have run before anything reads
 * it.
 */
using RenveRex.Model.Modules.DeploymentFlow;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Utility;
using RenveRex.Data.Nav.Dimensions;
using RenveRex.Data.Module;

namespace RenveRex.Data.Nav.Cubes
{
    /// <summary>
    /// ModuleUsage records the module name, the ID string and CubeModule as the module type; Export
    /// lets the MEF container offer this class to importers.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeLSRetailPOS", ModuleID = "196", ModuleType = typeof(CubeModule))]
    [Export]
    public class CubeLSRetailPOS : CubeModule
    {
        /// <summary>
        /// Only assigns base-class settings and touches no dimension, since MEF sets the imported
        /// properties after the constructor has run.
        /// </summary>
        public CubeLSRetailPOS()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes._011_01_LSRetail_POS.";
            this.AnalysisFile = "POS.xml";

            // Only this cube names a translation options file; the Purchase, Sales and
            // Manufacturing cubes leave it blank.
            this.TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description
        {
            get { return ResourceMessages.PackageDescription("NAV_LSPOS"); }
        }

        public override string Name
        {
            get { return "LSRetail POS "; }
        }

        /// <summary>
        /// Backing field for ModuleColor, starting at dark blue; the setter changes it for this
        /// instance only.
        /// </summary>
        Color color = Colors.DarkBlue;
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// Gives null rather than true or false and consults no dimension, unlike the Manufacturing
        /// cube, which walks its dimensions' IsDeployed values.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return null;
        }

        public override DeploymentFlowObject DeploymentFlow
        {
            get { return null; }
        }

        /// <summary>
        /// Cache for Dimensions; null means the list has not been built yet.
        /// </summary>
        List<DimensionModule> _dimensions = null;
        public override List<DimensionModule> Dimensions
        {
            get
            {
                // Built once, so later reads share the same list object, and any import that was
                // still null at the first read stays null in it.
                if (_dimensions == null)
                {
                    // Adds 25 entries in an order that differs from the order of the import
                    // properties below; callers see the list order.
                    _dimensions = new List<DimensionModule>();
                    _dimensions.Add(DataSource);
                    _dimensions.Add(Company);
                    _dimensions.Add(Currency);
                    _dimensions.Add(SalesPersonPurchaser);
                    _dimensions.Add(Dimension1);
                    _dimensions.Add(Dimension2);
                    _dimensions.Add(DocumentSales);
                    _dimensions.Add(LSRetailTime);
                    _dimensions.Add(LSRetailItem);
                    _dimensions.Add(LSRetailCustomer);
                    _dimensions.Add(LSRetailDate);
                    _dimensions.Add(LSRetailStore);
                    _dimensions.Add(LSRetailPOSTerminal);
                    _dimensions.Add(LSRetailSalesType);
                    _dimensions.Add(LSRetailStaff);
                    _dimensions.Add(LSRetailPOSReceipt);
                    _dimensions.Add(LSRetailInfocode);
                    _dimensions.Add(LSRetailIncomeExpense);
                    _dimensions.Add(LSRetailSpecials);
                    _dimensions.Add(LSRetailPOSDiscType);
                    _dimensions.Add(LSRetailStorePlan);
                    _dimensions.Add(LSRetailTender);
                    _dimensions.Add(LSRetailPOSStatement);
                    _dimensions.Add(LSRetailPOSLineType);
                    _dimensions.Add(LSRetailPOSContactCustomer);
                }

                return _dimensions;
            }
        }

        #region Dimenzije
        /// <summary>
        /// MEF fills each property in this region with an exported instance of its type when it
        /// composes the cube.
        /// </summary>
        [Import]
        public DimDataSource DataSource { get; set; }

        [Import]
        public DimCompany Company { get; set; }

        [Import]
        public DimCurrency Currency { get; set; }

        [Import]
        public DimLSRetailCustomer LSRetailCustomer { get; set; }

        [Import]
        public DimLSRetailDate LSRetailDate { get; set; }

        [Import]
        public DimDimension1 Dimension1 { get; set; }

        [Import]
        public DimDimension2 Dimension2 { get; set; }

        [Import]
        public DimDocumentSales DocumentSales { get; set; }

        [Import]
        public DimLSRetailItem LSRetailItem { get; set; }

        [Import]
        public DimSalesPersonPurchaser SalesPersonPurchaser { get; set; }

        [Import]
        public DimLSRetailStore LSRetailStore { get; set; }

        [Import]
        public DimLSRetailPOSTerminal LSRetailPOSTerminal { get; set; }

        [Import]
        public DimLSRetailSalesType LSRetailSalesType { get; set; }

        [Import]
        public DimLSRetailStaff LSRetailStaff { get; set; }

        [Import]
        public DimLSRetailTime LSRetailTime { get; set; }

        [Import]
        public DimLSRetailPOSReceipt LSRetailPOSReceipt { get; set; }

        [Import]
        public DimLSRetailInfocode LSRetailInfocode { get; set; }

        [Import]
        public DimLSRetailIncomeExpenses LSRetailIncomeExpense { get; set; }

        [Import]
        public DimLSRetailSpecials LSRetailSpecials { get; set; }

        [Import]
        public DimLSRetailPOSDiscType LSRetailPOSDiscType { get; set; }

        [Import]
        public DimLSRetailStorePlan LSRetailStorePlan { get; set; }

        [Import]
        public DimLSRetailTender LSRetailTender { get; set; }

        [Import]
        public DimLSRetailPOSStatement LSRetailPOSStatement { get; set; }

        [Import]
        public DimLSRetailPOSLineType LSRetailPOSLineType { get; set; }

        [Import]
        public DimLSRetailPOSContactCustomer LSRetailPOSContactCustomer { get; set; }

        #endregion
    }
}
