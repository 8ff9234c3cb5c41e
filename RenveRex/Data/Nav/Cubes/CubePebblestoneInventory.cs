/*
 * Defines the Pebblestone Inventory cube as an exported composable module with priority 1 and no
 * deployment flow of its own. Composition fills eight Pebblestone dimension imports plus an
 * imported inventory cube. Dimensions collects the eight dimensions into a list built on first
 * read, while MergeWith returns the inventory cube instead of listing it. The imports must be set
 * before Dimensions or MergeWith is read.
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
    /// The registered module name here differs from both the class name and the display Name.
    /// </summary>
    [ModuleUsage(ModuleName = "CubePebblestone",
        ModuleID = "169",
        ModuleType = typeof(CubeModule),
        InstanceType = Data.Module.InstanceType.Mono)]
    [Export()]
    public class CubePebblestoneInventory : CubeModule
    {
        private Color color = Colors.DarkBlue;
        /// <summary>
        /// Cache for Dimensions, null until its first read.
        /// </summary>
        private List<DimensionModule> _dimensions = null;

        public CubePebblestoneInventory()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Cubes.Pebblestone_Inventory.";
            AnalysisFile = "PebblestoneInventory.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get
            {
                // Resource lookup under the NAV_PEBBLESTONEINVENTORY key, repeated on each read.
                return ResourceMessages.PackageDescription("NAV_PEBBLESTONEINVENTORY");
            }
        }

        public override string Name
        {
            get { return "Pebblestone Inventory"; }
        }

        public override System.Windows.Media.Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }


        public override bool? IsModuleDeployed()
        {
            // Null instead of true or false, so the deployed state stays undetermined.
            return null;
        }

        public override DeploymentFlowObject DeploymentFlow
        {
            get { return null; }
        }

        /// <summary>
        /// Fixed at 1. No input changes it.
        /// </summary>
        public override int Priority
        {
            get { return 1; }
        }

        public override List<DimensionModule> Dimensions
        {
            get
            {
                // Built once with eight entries in the order below. Later reads reuse the same
                // list.
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();
                    _dimensions.Add(Brand);
                    _dimensions.Add(Collection);
                    _dimensions.Add(HorizontalComponent);
                    _dimensions.Add(ItemType);
                    _dimensions.Add(Season);
                    _dimensions.Add(Theme);
                    _dimensions.Add(VerticalComponent);
                    _dimensions.Add(PebblestoneItem);
                }
                return _dimensions;
            }
        }

        /// <summary>
        /// Returns the imported inventory cube, which is kept out of Dimensions. It is null until
        /// composition sets Inventory.
        /// </summary>
        public override CubeModule MergeWith
        {
            get { return Inventory; }
        }

        /// <summary>
        /// Imported cube used only by MergeWith.
        /// </summary>
        [Import()]
        public CubeInventory Inventory { get; set; }
        [Import()]
        public DimPebblestoneBrand Brand { get; set; }
        [Import()]
        public DimPebblestoneCollection Collection { get; set; }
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
        public DimPebblestoneItem PebblestoneItem { get; set; }

    }
}
