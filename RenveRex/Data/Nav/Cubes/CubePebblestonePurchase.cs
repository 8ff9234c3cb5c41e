/*
 * Defines the Pebblestone Purchase cube as an exported composable module with priority 1 and null
 * deployment answers. The composition container fills one imported purchase cube and eleven
 * Pebblestone dimension imports. Dimensions places the eleven dimensions in a list built and
 * cached on its first read. MergeWith returns the purchase cube, which stays out of that list.
 * Both members depend on composition having set the imports before they are read.
 */
using System.Collections.Generic;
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
    /// Registers under ID 199, with a module name matching the class name.
    /// </summary>
    [ModuleUsage(ModuleName = "CubePebblestonePurchase",
        ModuleID = "199",
        ModuleType = typeof(CubeModule),
        InstanceType = Data.Module.InstanceType.Mono)]
    [Export()]
   public class CubePebblestonePurchase : CubeModule
    {
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// Cache for Dimensions, null until its first read.
        /// </summary>
        private List<DimensionModule> _dimensions = null;

        public CubePebblestonePurchase()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Cubes.Pebblestone_Purchase.";
            AnalysisFile = "PebblestonePurchase.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get
            {
                // Resource lookup under the NAV_PEBBLESTONEPURCHASE key, repeated on each read.
                return ResourceMessages.PackageDescription("NAV_PEBBLESTONEPURCHASE");
            }
        }

        public override string Name
        {
            get { return "Pebblestone Purchase"; }
        }

        public override System.Windows.Media.Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// Fixed at 1, the same value the other Pebblestone cubes return.
        /// </summary>
        public override int Priority
        {
            get { return 1; }
        }


        public override bool? IsModuleDeployed()
        {
            // Null, so the deployed state is neither confirmed nor denied.
            return null;
        }

        public override DeploymentFlowObject DeploymentFlow
        {
            // No deployment flow object is supplied by this cube.
            get { return null; }
        }

        public override List<DimensionModule> Dimensions
        {
            get
            {
                // Built once with eleven entries. The purchase order history document dimension
                // sits third, and the buying group and order history dimensions follow the
                // vertical component. The Pebblestone item is last.
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();
                    _dimensions.Add(Brand);
                    _dimensions.Add(Collection);
                    _dimensions.Add(DocumentPurchaseOrderHistory);
                    _dimensions.Add(HorizontalComponent);
                    _dimensions.Add(ItemType);
                    _dimensions.Add(Season);
                    _dimensions.Add(Theme);
                    _dimensions.Add(VerticalComponent);
                    _dimensions.Add(BuyingGroup);
                    _dimensions.Add(OrderHistory);
                    _dimensions.Add(PebblestoneItem);
                }
                return _dimensions;
            }
        }

        /// <summary>
        /// Returns the imported purchase cube, which is not among the Dimensions entries. It is
        /// null until composition sets Purchase.
        /// </summary>
        public override CubeModule MergeWith
        {
            get { return Purchase; }
        }

        [Import()]
        public CubePurchase Purchase { get; set; }
        /// <summary>
        /// Apart from Purchase, every import from here on is added to Dimensions.
        /// </summary>
        [Import()]
        public DimPebblestoneBrand Brand { get; set; }
        [Import()]
        public DimPebblestoneCollection Collection { get; set; }
        [Import()]
        public DimPebblestoneDocumentPurchaseOrderHistory DocumentPurchaseOrderHistory { get; set; }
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
        /// <summary>
        /// Last entry added to the Dimensions list.
        /// </summary>
        [Import()]
        public DimPebblestoneItem PebblestoneItem { get; set; }


    }
}
