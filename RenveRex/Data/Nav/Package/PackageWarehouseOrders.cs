using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;

using RenveRex.Data.Module;
using RenveRex.Data.Nav.Cubes;
using RenveRex.Model.Enums;
using RenveRex.Utility;

namespace RenveRex.Data.Nav.Package
{
    /// <summary>
    /// Package Warehouse orders
    /// </summary>
    [ModuleUsage(ModuleName = "PackageWarehouseOrders", ModuleID = "299", InstanceType = InstanceType.Standard, ModuleType = typeof(PackageModule))]
    [Export]
    public class PackageWarehouseOrders : PackageModule
    {
        /// <summary>
        /// Creates a new PackageWarehouseOrders
        /// </summary>
        public PackageWarehouseOrders()
        {
        }

        /// <summary>
        /// Has snapshot
        /// </summary>
        public override bool HasSnapshot
        {
            // Always true, so this package is always reported as having a snapshot.
            get { return true; }
        }

        /// <summary>
        /// Returns Warehouse Orders
        /// </summary>
        public override string Name
        {
            get
            {
                return "Warehouse Orders";
            }
        }

        /// <summary>
        /// Gets or sets ModuleCore Description
        /// </summary>
        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_WAREHOUSEORDERS");
            }
        }

        private ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/inventory-+-inventory-time.png");

        /// <summary>
        /// Gets or sets ModuleCore Image
        /// </summary>
        public override ImageSource Image
        {
            get { return image; }
            set
            {
                image = value;
            }
        }

        /// <summary>
        /// IsModuleDeployed
        /// </summary>
        /// <returns></returns>
        public override bool? IsModuleDeployed()
        {
            // The package reports the deployment state of its single cube, not a state of its own.
            return WarehouseOrders.IsDeployed;
        }

        /// <summary>
        /// Gets or sets wether ModuleCore is selectable
        /// </summary>
        private bool isSelected = false;
        public override bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                // Selecting this package selects its cube and then turns off and locks the base
                // warehouse package, so the two are never both selected.
                if (value)
                {
                    if (WarehouseOrders != null)
                        WarehouseOrders.IsSelected = true;

                    if (PackageWarehouse != null)
                    {
                        // Inside this branch value is true, so both assignments write false.
                        PackageWarehouse.IsEnabled = !value;
                        PackageWarehouse.IsSelected = !value;
                    }
                }
                else
                {
                    // Deselecting only unlocks the base package. It does not reselect it, and the
                    // cube stays selected.
                    if (PackageWarehouse != null)
                        PackageWarehouse.IsEnabled = true;
                }

                // Raised after the cube and the base package have been updated, so listeners see
                // the final state.
                OnPropertyChanged("IsSelected");
            }
        }

        private bool _isEnabled = false;
        public override bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                // A selected package keeps the enabled colour even when it is disabled.
                if (!value && !isSelected)
                    ModuleColor = disabledColor;
                else
                    ModuleColor = enabledColor;

                // ModuleColor is notified here because its setter is not called through a
                // notifying path in this class.
                OnPropertyChanged("ModuleColor");
                OnPropertyChanged("IsEnabled");
            }
        }

        private List<CubeModule> _cubes = null;
        /// <summary>
        /// Gets the list of cubes on the ModuleCore.  Override and return a valid list to overwrite default cubes (all cubes in the folder).
        /// </summary>
        public override List<CubeModule> Cubes
        {
            get
            {
                // The list is built on the first read and then cached. If the cube import is still
                // null at that point, the list stays empty.
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();
                    if (WarehouseOrders != null)
                        _cubes.Add(WarehouseOrders);
                }
                return _cubes;
            }
        }

        /// <summary>
        /// Gets the list of PackageModules the current package depends on
        /// </summary>
        public override List<PackageModule> PackageDependencies
        {
            get
            {
                if (_packageDependencies == null)
                {
                    // Built once on the first read. It always contains exactly the imported base
                    // warehouse package.
                    _packageDependencies = new List<PackageModule>();
                    _packageDependencies.Add(PackageWarehouse);
                }
                return _packageDependencies;
            }
        }


        /// <summary>
        /// Gets the list of overrided dimensions on this package. Override and return a valid list to overwrite or add new dimensions.
        /// </summary>
        public override List<DimensionModule> OverridedDimensions
        {
            get { return null; }
        }

        /// <summary>
        /// Gets or sets PackageType
        /// </summary>
        public override PackageType PackageType
        {
            get { return PackageType.FTABLE; }
        }

        /// <summary>
        /// Gets cubes
        /// </summary>
        [Import]
        public CubeWarehouseOrders WarehouseOrders { get; set; }

        /// <summary>
        /// The base warehouse package is imported so that selecting this package can lock it and
        /// list it as a dependency.
        /// </summary>
        [Import]
        public PackageWarehouse PackageWarehouse { get; set; }
    }
}
