/*
 * Defines the LS Retail vertical package. It bundles the standard inventory, purchase and sales
 * cubes with four LS Retail cubes and overrides the item, customer and location dimensions.
 * Selecting it selects the four LS Retail cubes and disables the Inventory, Purchase and Sales
 * packages; deselecting it enables them again. All collaborators arrive through composition
 * imports. The selection setter checks each one for null, while the lazily built lists add them as
 * they are. Its colour reads as a fixed grey, and its deployment state is always reported as null.
 */
namespace RenveRex.Data.Nav.Package
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows.Media;
    using RenveRex.Data.Module;
    using RenveRex.Data.Nav.Cubes;
    using RenveRex.Data.Nav.Dimensions;
    using RenveRex.Model.Enums;
    using RenveRex.Utility;

    [ModuleUsage(ModuleName = "PackageLSRetail",
                              ModuleID = "196",
                              InstanceType = InstanceType.Singleton,
                              ModuleType = typeof(PackageModule))]
    [Export]
    public class PackageLSRetail : PackageModule
    {
        private ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/verticals.png");
        private bool isSelected = false;
        private bool _isEnabled = true;
        private List<CubeModule> _cubes = null;

        /// <summary>
        /// These three packages are switched off while this vertical is selected, and they also
        /// make up its dependency list.
        /// </summary>
        [Import]
        public PackageInventory PackageInventory { get; set; }

        [Import]
        public PackagePurchase PackagePurchase { get; set; }

        [Import]
        public PackageSales PackageSales { get; set; }

        [Import]
        public RenveRex.Data.Nav.Cubes.CubeInventory CubeInventory { get; set; }

        [Import]
        public RenveRex.Data.Nav.Cubes.CubePurchase CubePurchase { get; set; }

        /// <summary>
        /// Typed from the AX cubes namespace, while every other cube import here comes from the Nav
        /// cubes namespace.
        /// </summary>
        [Import]
        public RenveRex.Data.AX.Cubes.CubeSales CubeSales { get; set; }

        [Import]
        public RenveRex.Data.Nav.Cubes.CubeLSRetailPOS CubeLSRetailPOS { get; set; }

        [Import]
        public RenveRex.Data.Nav.Cubes.CubeLSRetailInventory CubeLSRetailInventory { get; set; }
        
        [Import]
        public RenveRex.Data.Nav.Cubes.CubeLSRetailPurchase CubeLSRetailPurchase { get; set; }
        
        [Import]
        public RenveRex.Data.Nav.Cubes.CubeLSRetailSales CubeLSRetailSales { get; set; }

        /// <summary>
        /// Private imports that composition still fills; only OverridedDimensions reads them.
        /// </summary>
        [Import]
        DimItem DimensionItem { get; set; }

        [Import]
        DimCustomer DimensionCustomer { get; set; }

        [Import]
        DimLocation DimensionLocation { get; set; }

        public PackageLSRetail()
        {
        }

        #region Properties

        public override string Name
        {
            get
            {
                return "LS Retail";
            }
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_LS");
            }
        }

        /// <summary>
        /// Only the getter is overridden, so reads always return this grey regardless of what
        /// IsEnabled assigns.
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

        /// <summary>
        /// Always null: this vertical reports no deployment state of its own and does not combine
        /// its cubes' flags.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return null;
        }

        public override bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                // The field is set before the dependent packages are touched, so any of them that
                // consults this package's IsSelected during its own IsEnabled setter already sees
                // the new value.
                if (value == true)
                {
                    // Only the four LS Retail cubes are selected here; the standard inventory,
                    // purchase and sales cubes listed in Cubes are left unchanged.
                    if (CubeLSRetailPOS != null) CubeLSRetailPOS.IsSelected = true;
                    if (CubeLSRetailInventory != null) CubeLSRetailInventory.IsSelected = true;
                    if (CubeLSRetailPurchase != null) CubeLSRetailPurchase.IsSelected = true;
                    if (CubeLSRetailSales != null) CubeLSRetailSales.IsSelected = true;
                    if (PackageInventory != null)
                    {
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
                else 
                {
                    // Enabling the packages again does not deselect any cubes; the LS Retail cubes
                    // stay selected after this package is cleared.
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
                // Disabled-and-unselected assigns disabledColor, and any other case assigns the
                // same grey, but the getter override returns the grey either way.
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
                    // Cached on first read in this order: the three standard cubes, then the four
                    // LS Retail cubes. Any import that is null at that moment is stored as a null
                    // entry.
                    _cubes = new List<CubeModule>();
                    _cubes.Add(CubeInventory);
                    _cubes.Add(CubePurchase);
                    _cubes.Add(CubeSales);
                    _cubes.Add(CubeLSRetailPOS);
                    _cubes.Add(CubeLSRetailInventory);
                    _cubes.Add(CubeLSRetailPurchase);
                    _cubes.Add(CubeLSRetailSales);
                }
                return _cubes;
            }
        }

        public override List<PackageModule> PackageDependencies
        {
            get
            {
                // Uses the base class field, built once with Inventory, Purchase and Sales in that
                // order.
                if (_packageDependencies == null)
                {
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
                // Holds the customer, item and location dimensions, cached in the base class field
                // after the first read.
                if (_overridedDimensions == null)
                {
                    _overridedDimensions = new List<DimensionModule>();
                    _overridedDimensions.Add(DimensionCustomer);
                    _overridedDimensions.Add(DimensionItem);
                    _overridedDimensions.Add(DimensionLocation);
                }
                return _overridedDimensions;
            }
        }

        public override PackageType PackageType
        {
            get
            {
                // Vertical sets this apart from the single-cube Module packages and from
                // Pebblestone, which is typed as an Extension.
                return PackageType.Vertical;
            }
        }
        #endregion
    }
}
