/*
 * Defines a MEF-exported package module wrapping CubeInventoryStateandAging that depends on
 * PackageInventory. Selecting it selects the cube and disables PackageInventory; deselecting
 * re-enables it. Its own IsEnabled setter refuses to enable while PackagePebblestone is selected,
 * but unlike the account schedules pair it leaves selection as it is. Both package imports are
 * null-checked before use in the setters.
 */
using System.Collections.Generic;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Data.Nav.Cubes;
using System.ComponentModel.Composition;


namespace RenveRex.Data.Nav.Package
{
    [ModuleUsage(ModuleName = "PackageInventoryStateandAging", ModuleID = "257", InstanceType = InstanceType.Customer, ModuleType = typeof(PackageModule))]
    [Export]
    public class PackageInventoryStateandAging : PackageModule
    {
        [Import]
        public CubeInventoryStateandAging InventoryStateandAging { get; set; }

        [Import]
        public PackagePebblestone PackagePebblestone { get; set; }

        [Import]
        public PackageInventory PackageInventory { get; set; }

        /// <summary>
        /// Loaded once when constructed; replaceable through the Image setter.
        /// </summary>
        ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/Inventory-01-TIME.PNG"); bool isSelected = false;
        bool _isEnabled = true;
        List<CubeModule> _cubes = null;

        public override string Name
        {
            get
            {
                return "Inventory Aging";
            }
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_INVENTORYSTATEANDAGING");
            }
        }

        public override ImageSource Image
        {
            set
            {
                image = value;
            }
            get
            {

                return image;
            }
        }

        public override bool? IsModuleDeployed()
        {
            // Returns the cube's nullable deployment flag; needs the cube import composed.
            return InventoryStateandAging.IsDeployed;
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
                // The two branches differ: true selects the cube and disables inventory, while
                // false only re-enables inventory and leaves the cube selected.
                if (value)
                {
                    if (InventoryStateandAging != null)
                        InventoryStateandAging.IsSelected = true;

                    if (PackageInventory != null)
                    {                       
                        // PackageInventory's IsEnabled setter stores false without checks, so
                        // inventory is greyed unless it is itself selected.
                        PackageInventory.IsEnabled = false;
                    }
                }
                else
                {
                    // Re-enabling always succeeds, since PackageInventory's setter has no
                    // conditions.
                    if (PackageInventory != null)
                        PackageInventory.IsEnabled = true;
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
                // With PackagePebblestone selected, the stored flag is forced false and isSelected
                // is not touched. A missing Pebblestone import counts as not selected.
                if (PackagePebblestone != null && PackagePebblestone.IsSelected)
                {
                    _isEnabled = false;
                }
                else
                {                
                    _isEnabled = value;
                }
                if ((!value) && (!isSelected))
                    ModuleColor = disabledColor;
                else
                    ModuleColor = enabledColor;
                OnPropertyChanged("ModuleColor");
                OnPropertyChanged("IsEnabled");

            }
        }

        public override List<CubeModule> Cubes
        {
            get
            {

                // Built on first read and reused, fixing the cube reference at that time.
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();
                    _cubes.Add(InventoryStateandAging);
                }
                return _cubes;
            }

        }
        public override List<PackageModule> PackageDependencies
        {
            get
            {
                // Lazily fills the inherited dependency list with the inventory package, so
                // inventory is the single dependency.
                if (_packageDependencies == null)
                {
                    _packageDependencies = new List<PackageModule>();
                    _packageDependencies.Add(PackageInventory);
                }
                return _packageDependencies;
            }
        }

        public override List<DimensionModule> OverridedDimensions
        {
            get
            {

                // Null rather than an empty list.
                return null;
            }
        }

        public override PackageType PackageType
        {
            get
            {
                return PackageType.Category; 
            }
        }

    }
}
