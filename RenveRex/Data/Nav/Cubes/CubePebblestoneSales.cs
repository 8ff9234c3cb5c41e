/*
 * Defines the Pebblestone Sales cube as an exported composable module with priority 1 and null
 * deployment answers. Composition fills an imported sales cube and twelve Pebblestone dimension
 * imports. Dimensions collects the twelve dimensions into a list built and cached on first read.
 * MergeWith returns the sales cube instead of listing it. Because the list is fixed once built,
 * the imports must be in place before its first read.
 */
using System.Collections.Generic;
using RenveRex.Data.AX.Cubes;
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Data.Nav.Dimensions;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Model;
using RenveRex.Model.Modules.ProcessFlow;
using System.Windows.Media;
using RenveRex.Utility;

namespace RenveRex.Data.Nav.Cubes
{
    /// <summary>
    /// Registers under ID 200, with a module name matching the class name.
    /// </summary>
    [ModuleUsage(ModuleName = "CubePebblestoneSales",
        ModuleID = "200",
        ModuleType = typeof(CubeModule),
        InstanceType = Data.Module.InstanceType.Mono)]
    [Export()]
    public class CubePebblestoneSales : CubeModule
    {
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// Cache for Dimensions, null until its first read.
        /// </summary>
        private List<DimensionModule> _dimensions = null;

        public CubePebblestoneSales()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Cubes.Pebblestone_Sales.";
            AnalysisFile = "PebblestoneSales.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get
            {
                // Resource lookup under the NAV_PEBBLESTONESALES key, repeated on each read.
                return ResourceMessages.PackageDescription("NAV_PEBBLESTONESALES");
            }
        }

        public override string Name
        {
            get { return "Pebblestone Sales"; }
        }

        public override System.Windows.Media.Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }


        public override bool? IsModuleDeployed()
        {
            // Null, leaving the deployed state undetermined.
            return null;
        }

        public override DeploymentFlowObject DeploymentFlow
        {
            get { return null; }
        }

        public override int Priority
        {
            // Fixed at 1, matching the other Pebblestone cubes.
            get { return 1; }
        }

        public override List<DimensionModule> Dimensions
        {
            get
            {
                // Built once with twelve entries. Compared with the purchase cube, it uses the
                // sales order history document dimension, adds order type and customer, and has no
                // Pebblestone item entry.
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();
                    _dimensions.Add(Brand);
                    _dimensions.Add(Collection);
                    _dimensions.Add(DocumentSalesOrderHistory);
                    _dimensions.Add(HorizontalComponent);
                    _dimensions.Add(ItemType);
                    _dimensions.Add(Season);
                    _dimensions.Add(Theme);
                    _dimensions.Add(VerticalComponent);
                    _dimensions.Add(BuyingGroup);
                    _dimensions.Add(OrderHistory);
                    _dimensions.Add(OrderType);
                    _dimensions.Add(PebblestoneCustomer);
                }
                return _dimensions;
            }
        }

        /// <summary>
        /// Returns the imported sales cube, which is kept out of Dimensions. It is null until
        /// composition sets Sales.
        /// </summary>
        public override CubeModule MergeWith
        {
            get { return Sales; }
        }

        /// <summary>
        /// Imported cube used only by MergeWith.
        /// </summary>
        [Import()]
        public CubeSales Sales { get; set; }
        [Import()]
        public DimPebblestoneBrand Brand { get; set; }
        [Import()]
        public DimPebblestoneCollection Collection { get; set; }
        [Import()]
        public DimPebblestoneDocumentSalesOrderHistory DocumentSalesOrderHistory { get; set; }
        [Import()]
        public DimPebblestoneHorizontalComponent HorizontalComponent { get; set; }
        [Import()]
        public DimPebblestoneItemType ItemType { get; set; }
        [Import()]
        public DimPebblestoneSeason Season { get; set; }
        [Import()]
        public DimPebblestoneTheme Theme { get; set; }
        [Import()]
        public DimPebblestoneVerticalComponent VerticalComponent { get; set; }
        [Import()]
        public DimPebblestoneBuyingGroup BuyingGroup { get; set; }
        [Import()]
        public DimPebblestoneOrderHistory OrderHistory { get; set; }
        [Import()]
        public DimPebblestoneOrderType OrderType { get; set; }
        /// <summary>
        /// Last entry added to the Dimensions list.
        /// </summary>
        [Import()]
        public DimPebblestoneCustomer PebblestoneCustomer { get; set; }
    }
}
