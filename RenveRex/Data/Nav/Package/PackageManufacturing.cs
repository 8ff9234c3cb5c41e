/*
 * Defines the Manufacturing package as a one-cube module around CubeManufacturing, with an
 * enablement rule tied to the imported PackageVerticalSoftManufacturing. Selecting the package
 * selects the cube, and deployment state is read straight from the cube. The enabled setter
 * ignores the requested value and forces false whenever that vertical package is selected. The
 * result of any IsEnabled assignment therefore depends on that package's selection at the moment
 * of the call.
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

    [ModuleUsage(ModuleName = "PackageManufacturing",
                              ModuleID = "108",
                              InstanceType = InstanceType.Singleton,
                              ModuleType = typeof(PackageModule))]
    [Export]
    public class PackageManufacturing : PackageModule
    {
        private ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/Manufacturing-01.png");
        private bool isSelected = false;
        /// <summary>
        /// Holds the effective value after the vertical-package check, which is not always the last
        /// value assigned.
        /// </summary>
        private bool isEnabled = true;
        private List<CubeModule> _cubes = null;

        [Import]
        public CubeManufacturing CubeManufacturing { get; set; }

        /// <summary>
        /// Read on every IsEnabled assignment, so it must be composed before the first assignment.
        /// </summary>
        [Import]
        public PackageVerticalSoftManufacturing PackageVerticalSoftManufacturing { get; set; }

        public PackageManufacturing()
        {
        }

        #region Properties

        public override string Name
        {
            get
            {
                return "Manufacturing";
            }
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_MANUFACTURING");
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
            return CubeManufacturing.IsDeployed;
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
                // Deselecting the package leaves CubeManufacturing selected.
                if (value) CubeManufacturing.IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public override bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                // Example: while PackageVerticalSoftManufacturing is selected, IsEnabled = true
                // still stores false, and the getter returns false.
                if (PackageVerticalSoftManufacturing.IsSelected)
                    isEnabled = false;
                else
                    isEnabled = value;
                // Uses the stored field rather than the incoming value, so a package forced off
                // while unselected shows disabledColor.
                if (!isEnabled && !isSelected)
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
                // Cached after the first read, holding the single manufacturing cube.
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();
                    _cubes.Add(CubeManufacturing);
                }
                return _cubes;
            }
        }

        public override List<PackageModule> PackageDependencies
        {
            get
            {
                // Null rather than an empty list, for both dependencies and overridden dimensions.
                return null;
            }
        }

        public override List<DimensionModule> OverridedDimensions
        {
            get
            {
                return null;
            }
        }

        public override PackageType PackageType
        {
            get
            {
                return PackageType.Module;
            }
        }
        #endregion
    }
}
