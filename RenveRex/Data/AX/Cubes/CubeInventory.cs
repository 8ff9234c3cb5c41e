/*
 * Defines the inventory cube as a tabular cube module, created by a MEF container and given its
 * dimension modules through Import properties. The constructor sets its file names and namespace,
 * and Description, Name and ModuleColor describe it to callers. Dimensions rebuilds its list from
 * the imported properties on each read and returns an empty list when the data source version is
 * "*" or blank.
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
    /// Registers the class under module name CubeInventory with ID 96 as a tabular cube module;
    /// Export makes it available to MEF composition.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeInventory", ModuleID = "96", ModuleType = typeof(CubeModule), InstanceType = Module.InstanceType.Tabular)]
    [Export]
    public class CubeInventory : CubeModule
    {
        /// <summary>
        /// Backing field for ModuleColor, dark blue until the setter changes it.
        /// </summary>
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// Reassigned on every read of Dimensions, so callers never share a list between reads.
        /// </summary>
        private List<DimensionModule> _dimensions = null;

        public CubeInventory()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            // The namespace string is stored with its trailing period.
            this.ModuleNamespace = "RenveRex.Module.AX.Cubes.Inventory.";
            this.AnalysisFile = "CubeInventory.xml";
            this.TranslationOptionsFile = "";
        }

        /// <summary>
        /// Looks up the text under the key AX_INVENTORY on each read.
        /// </summary>
        public override string Description => ResourceMessages.PackageDescription("AX_INVENTORY");

        public override string Name => "Inventory";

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

                // Returns the empty list for a "*" or empty DataSourceVersion, before any
                // dimension is added.
                if (this.DataVersion.DataSourceVersion == "*" || this.DataVersion.DataSourceVersion == string.Empty)
                    return _dimensions;

                // One pass per entry in AllDataSourceVersions; dataSource is not read, so each
                // pass offers the same 17 properties in the same order, and three versions mean 51
                // AddDimension calls.
                foreach (string dataSource in this.DataVersion.AllDataSourceVersions)
                {

                    // These are Import properties and stay null until composition has filled them.
                    AddDimension(_dimensions, Date);
                    AddDimension(_dimensions, Company);
                    AddDimension(_dimensions, Currency);
                    AddDimension(_dimensions, DocumentInventory);
                    AddDimension(_dimensions, DocumentInventoryInv);
                    AddDimension(_dimensions, Item);
                    AddDimension(_dimensions, Location);
                    AddDimension(_dimensions, InventoryDimensions);
                    AddDimension(_dimensions, InventoryBatch);
                    AddDimension(_dimensions, InventorySerial);
                    AddDimension(_dimensions, InventorySize);
                    AddDimension(_dimensions, ItemDimension1);
                    AddDimension(_dimensions, ItemDimension2);
                    AddDimension(_dimensions, ItemDimension3);
                    AddDimension(_dimensions, VendorCustomer);
                    AddDimension(_dimensions, DateTool);
                    AddDimension(_dimensions, InventoryAging);
                }
                // The same list also stays in _dimensions until the next read replaces it.
                return _dimensions;
            }
        }

        #region Imports
        /// <summary>
        /// Each property is filled by MEF composition from an export of its exact dimension type;
        /// the public setters also allow direct assignment.
        /// </summary>
        [Import]
        public DimCompany Company { get; set; }
        [Import]
        public DimCurrency Currency { get; set; }
        [Import]
        public DimDocumentInventory DocumentInventory { get; set; }
        [Import]
        public DimDocumentInventoryInv DocumentInventoryInv { get; set; }
        [Import]
        public DimItem Item { get; set; }
        [Import]
        public DimDate Date { get; set; }
        [Import]
        public DimLocation Location { get; set; }
        [Import]
        public DimInventoryDimensions InventoryDimensions { get; set; }
        [Import]
        public DimInventoryBatch InventoryBatch { get; set; }
        [Import]
        public DimInventorySerial InventorySerial { get; set; }
        [Import]
        public DimInventorySize InventorySize { get; set; }
        [Import]
        public DimItemDimension1 ItemDimension1 { get; set; }
        [Import]
        public DimItemDimension2 ItemDimension2 { get; set; }
        [Import]
        public DimItemDimension3 ItemDimension3 { get; set; }
        [Import]
        public DimVendorCustomer VendorCustomer { get; set; }
        [Import]
        public DimDateTool DateTool { get; set; }
        [Import]
        public DimInventoryAging InventoryAging { get; set; }

        #endregion
    }
}
