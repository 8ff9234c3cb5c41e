/*
 * Defines the Pebblestone extension package. It covers three Pebblestone cubes for inventory,
 * purchase and sales and depends on the standard Inventory, Purchase and Sales packages. Selecting
 * it selects its three cubes and disables those three packages. Deselecting it enables them again
 * and leaves the cubes selected. PackagePurchase checks this package's selection in its own
 * IsEnabled setter. Its deployment state is true only when all three cubes report true, and its
 * colour reads as a fixed grey.
 */
namespace RenveRex.Data.Nav.Package
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows.Media;
    using RenveRex.Data.Module;
    using RenveRex.Data.Nav.Cubes;
    using RenveRex.Model.Enums;
    using RenveRex.Utility;

    [ModuleUsage(ModuleName = "PackagePebblestone",
                              ModuleID = "169",
                              InstanceType = InstanceType.Singleton,
                              ModuleType = typeof(PackageModule))]
    [Export]
    public class PackagePebblestone : PackageModule
    {
        private ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/verticals.png");
        private bool isSelected = false;
        private bool _isEnabled = true;
        private List<CubeModule> _cubes = null;

        [Import]
        public PackageInventory PackageInventory { get; set; }

        [Import]
        public PackagePurchase PackagePurchase { get; set; }

        [Import]
        public PackageSales PackageSales { get; set; }

        /// <summary>
        /// These three cubes form both the selection set and the Cubes list.
        /// </summary>
        [Import]
        public CubePebblestoneInventory CubePebblestoneInventory { get; set; }

        [Import]
        public CubePebblestonePurchase CubePebblestonePurchase { get; set; }

        [Import]
        public CubePebblestoneSales CubePebblestoneSales { get; set; }

        public PackagePebblestone()
        {
        }

        #region Properties

        public override string Name
        {
            get
            {
                return "Pebblestone";
            }
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_PEBBLESTONE");
            }
        }

        /// <summary>
        /// A getter-only override: the colour reads as this grey whatever IsEnabled assigns.
        /// </summary>
        public override Color ModuleColor
        {
            get
            {
                return Color.FromRgb(163, 163, 163);
            }
        }

        public override ImageSource Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
            }
        }

        public override bool? IsModuleDeployed()
        {
            // Each nullable flag is compared to true, so null counts as not deployed. For example,
            // the flags true, null, true yield false, and the method never returns null.
            if (CubePebblestoneInventory.IsDeployed == true &&
                CubePebblestonePurchase.IsDeployed == true &&
                CubePebblestoneSales.IsDeployed == true)
                return true;
            else
                return false;
        }

        public override bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Assigned first so that PackagePurchase, which checks
                // PackagePebblestone.IsSelected inside its IsEnabled setter, sees the new state.
                // On deselect it reads false and accepts the true that is assigned below.
                isSelected = value;
                if (value == true)
                {

                    if (CubePebblestoneInventory != null) CubePebblestoneInventory.IsSelected = true;
                    if (CubePebblestonePurchase != null) CubePebblestonePurchase.IsSelected = true;
                    if (CubePebblestoneSales != null) CubePebblestoneSales.IsSelected = true;
                    if (PackageInventory != null)
                    {
                        // Disabling the dependency packages does not change their own selection.
                        PackageInventory.IsEnabled = false;
                    }
                    if (PackagePurchase != null)
                    {
                        PackagePurchase.IsEnabled = false;
                    }
                    if (PackageSales != null)
                    {
                        PackageSales.IsEnabled = false;
                    }
                }
                else {
                    if (PackageInventory != null) PackageInventory.IsEnabled = true;
                    if (PackagePurchase != null) PackagePurchase.IsEnabled = true;
                    if (PackageSales != null) PackageSales.IsEnabled = true;

                }
                OnPropertyChanged("IsSelected");
            }
        }

        public override bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                // disabledColor is used only when the package is disabled and unselected;
                // otherwise the setter assigns the same grey that the getter returns.
                if (!value && !isSelected)
                    ModuleColor = disabledColor;
                else
                    ModuleColor = Color.FromRgb(163, 163, 163);
                OnPropertyChanged("ModuleColor");
                OnPropertyChanged("IsEnabled");
            }
        }

        public override List<CubeModule> Cubes
        {
            get
            {
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();
                    // Only the inventory import is checked. When it is present, all three cubes
                    // are added; when it is null on first read, the cached list stays empty from
                    // then on.
                    if (CubePebblestoneInventory != null)
                    {
                        _cubes.Add(CubePebblestoneInventory);
                        _cubes.Add(CubePebblestonePurchase);
                        _cubes.Add(CubePebblestoneSales);
                    }
                    
                }
                return _cubes;
            }
        }

        public override List<PackageModule> PackageDependencies
        {
            get
            {
                if (_packageDependencies == null)
                {
                    // Uses the base class field, built once with Inventory, Purchase and Sales,
                    // the same packages that IsSelected toggles.
                    _packageDependencies = new List<PackageModule>();
                    _packageDependencies.Add(PackageInventory);
                    _packageDependencies.Add(PackagePurchase);
                    _packageDependencies.Add(PackageSales);

                }
                return _packageDependencies;
            }
        }

        public override List<DimensionModule> OverridedDimensions
        {
            get
            {
                // No overridden dimensions, unlike the LS Retail vertical.
                return null;
            }
        }

        public override PackageType PackageType
        {
            get
            {
                // Extension, rather than Module or Vertical.
                return PackageType.Extension;
            }
        }
        #endregion
    }
}
