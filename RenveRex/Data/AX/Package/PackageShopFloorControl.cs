/*
 * Presents the Shop Floor Control cube as an AX package that depends on the Production package.
 * MEF composition supplies both the cube and PackageProduction. Selecting this package selects its
 * cube and disables Production, while clearing it re-enables Production. The enabled state also
 * chooses the module colour, and the cube and dependency lists are each built lazily on first
 * read.
 */
using RenveRex.Data.AX.Cubes;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Package
{
    [Export]
    [ModuleUsage(ModuleName = "PackageShopFloorControl", ModuleID = "151", InstanceType = InstanceType.AX, ModuleType = typeof(PackageModule))]
    public class PackageShopFloorControl : PackageModule
    {
        private ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/ShopFloor ControlImages.png");
        private bool isSelected = false;

        /// <summary>
        /// Holds the IsEnabled value. It starts true.
        /// </summary>
        private bool _isEnabled = true;

        public override string Name
        {
            get
            {
                return "Shop Floor Control";
            }
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("AX_SHOPFLOORCONTROL");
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
            return ShopFloorControl.IsDeployed;
        }

        public override bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // There is no equality guard here, so assigning the same value again still reruns
                // the Production toggling and raises the change notice.
                isSelected = value;

                if (value)
                {
                    // Both imports are null-checked, so selection still goes through if
                    // composition left either of them unset.
                    if (ShopFloorControl != null)
                        ShopFloorControl.IsSelected = true;

                    if (PackageProduction != null)
                    {
                        // While this package is selected, Production is disabled. For example,
                        // setting true gives Production.IsEnabled false, and setting false
                        // afterwards makes it true again.
                        PackageProduction.IsEnabled = false;
                    }
                }
                else
                {
                    if (PackageProduction != null)
                        PackageProduction.IsEnabled = true;
                }

                OnPropertyChanged(nameof(IsSelected));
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

                // Uses the disabled colour only when the package is both disabled and unselected.
                // For example, IsEnabled false with isSelected true still gives enabledColor, so a
                // selected package keeps its enabled colour.
                if (value == false && isSelected == false)
                    ModuleColor = disabledColor;
                else
                    ModuleColor = enabledColor;


                // Both the colour and the enabled flag are announced, because the colour is
                // derived from the flag each time it is set.
                OnPropertyChanged(nameof(ModuleColor));
                OnPropertyChanged(nameof(IsEnabled));
            }
        }
        private List<CubeModule> _cubes = null;
        public override List<CubeModule> Cubes
        {
            get
            {
                // Cached on first read. If ShopFloorControl is still null at that moment, the list
                // is cached empty and stays empty on later reads.
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();
                    if (ShopFloorControl != null)
                        _cubes.Add(ShopFloorControl);
                }

                return _cubes;
            }
        }

        public override List<PackageModule> PackageDependencies
        {
            get
            {
                // Lazily stores the single dependency on PackageProduction in the inherited cache
                // field. The entry is whatever the import holds at first read, so that read should
                // follow composition.
                if (_packageDependencies == null)
                {
                    _packageDependencies = new List<PackageModule>();
                    _packageDependencies.Add(PackageProduction);
                }

                return _packageDependencies;
            }
        }

        public override PackageType PackageType => PackageType.Default;

        [Import]
        public CubeShopFloorControl ShopFloorControl { get; set; }

        /// <summary>
        /// The imported Production package. It is listed as this package's dependency and is
        /// enabled or disabled by this package's selection.
        /// </summary>
        [Import]
        public PackageProduction PackageProduction{ get; set; }
    }
}
