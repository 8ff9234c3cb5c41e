/*
 * Defines the fixed assets cube as a composable CubeModule registered for the Axapta instance
 * type. The constructor sets the file names and module namespace the base class works with, and
 * the properties supply a fixed display name, a resource-based description and a settable colour.
 * The composition container fills the imported dimension properties. Each read of Dimensions
 * builds a new list from those properties through the base AddDimension helper, once per entry in
 * the data source version list, unless the current version is "*" or empty. DeploymentFlow and
 * IsModuleDeployed both return null.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Data.Module;
using RenveRex.Data.AX.Dimensions;
using System.Windows.Media;
using RenveRex.Utility;

namespace RenveRex.Data.AX.Cubes
{
    /// <summary>
    /// Represents the cube fixed assets
    /// </summary>
    [ModuleUsage(ModuleName = "CubeFixedAssets", ModuleID = "313", ModuleType = typeof(CubeModule), InstanceType = InstanceType.Axapta)]
    [Export]
    public class CubeFixedAssets : CubeModule
    {

        #region FIELDS
        /// <summary>
        /// Backing store for ModuleColor; it starts as dark blue and keeps whatever value a caller
        /// sets on this instance.
        /// </summary>
        private Color color = Colors.DarkBlue;
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Initializes a new instance of the CubeFixedAssets class.
        /// </summary>
        public CubeFixedAssets()
        {
            // These values are assigned in the constructor body, so every new instance carries
            // them, but base-class constructor code runs earlier and does not yet see them.
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Cubes.Fixed_Assets.";
            AnalysisFile = "CubeFA.xml";
            TranslationOptionsFile = "";
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Gets the cub description.
        /// </summary>
        public override string Description
        {
            // The text comes from the resource lookup under the "AX_FIXEDASSETS" key, unlike Name,
            // which is a fixed literal.
            get { return ResourceMessages.PackageDescription("AX_FIXEDASSETS"); }
        }

        /// <summary>
        /// Gets the cube name.
        /// </summary>
        public override string Name
        {
            get { return "Fixed Assets"; }
        }

        /// <summary>
        /// Gets or sets the cube color.
        /// </summary>
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// understands the deployment of the module
        /// </summary>
        public override DeploymentFlowObject DeploymentFlow
        {
            // Returns null, so this cube offers no deployment flow object.
            get { return null; }
        }

        /// <summary>
        /// The nullable result allows a yes, no or null answer; this cube always returns null.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return null;
        }

        /// <summary>
        /// Reassigned on every read of Dimensions, so it holds only the list from the most recent
        /// read.
        /// </summary>
        private List<DimensionModule> _dimensions = null;
        public override List<DimensionModule> Dimensions
        {
            get
            {
                // A new list is built on each get, so changes a caller makes to a returned list
                // are gone at the next read.
                _dimensions = new List<DimensionModule>();
                // A current version of "*" or an empty string ends the build early and yields an
                // empty list.
                if (DataVersion.DataSourceVersion == "*" || DataVersion.DataSourceVersion == string.Empty)
                    return _dimensions;
                // For each entry in AllDataSourceVersions, the same 25 dimensions are passed to
                // AddDimension in this order. With 3 entries, AddDimension runs 75 times, and what
                // ends up in the list depends on how AddDimension treats repeats.
                foreach (string item in DataVersion.AllDataSourceVersions)
                {
                    // Passing the properties reads them at call time, so they must already be
                    // filled by composition before Dimensions is read.
                    AddDimension(_dimensions, Date);
                    AddDimension(_dimensions, Company);
                    AddDimension(_dimensions, Currency);
                    AddDimension(_dimensions, DateTool);
                    AddDimension(_dimensions, FixedAssetsType);
                    AddDimension(_dimensions, FixedAssetsBook);
                    AddDimension(_dimensions, FixedAsset);
                    AddDimension(_dimensions, FixedAssetsLocation);
                    AddDimension(_dimensions, FixedAssetsGroup);
                    AddDimension(_dimensions, FixedAssetsStatus);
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
                }

                return _dimensions;
            }
        }
        #endregion
        
        /// <summary>
        /// MEF sets each [Import] property when the exported instance is composed, and the property
        /// is null until then. With a plain Import, composition fails if the container has no
        /// matching export.
        /// </summary>
        [Import]
        public DimDate Date { get; set; }

        [Import]
        public DimCompany Company { get; set; }

        [Import]
        public DimCurrency Currency { get; set; }

        [Import]
        public DimDateTool DateTool { get; set; }

        [Import]
        public DimFixedAssetsType FixedAssetsType { get; set; }

        [Import]
        public DimFixedAssetsBook FixedAssetsBook { get; set; }

        [Import]
        public DimFixedAsset FixedAsset { get; set; }

        [Import]
        public DimFixedAssetsLocation FixedAssetsLocation { get; set; }

        [Import]
        public DimFixedAssetsGroup FixedAssetsGroup { get; set; }

        [Import]
        public DimFixedAssetsStatus FixedAssetsStatus { get; set; }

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
    }
}
