/*
 * Defines the Payables package, a single-cube module whose members delegate to the imported
 * CubePayables. Deployment state comes straight from the cube, and selecting the package also
 * selects the cube. The enabled flag only drives the tile colour and two change notifications. Its
 * IsEnabled setter stores exactly the value it is given, with no check on other packages.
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

    [ModuleUsage(ModuleName = "PackagePayables",
                              ModuleID = "42",
                              InstanceType = InstanceType.Singleton,
                              ModuleType = typeof(PackageModule))]
    [Export]
    public class PackagePayables : PackageModule
    {
        /// <summary>
        /// Created at construction from the relative resource path and replaceable later through
        /// Image.
        /// </summary>
        private ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/Payment-01.png");
        private bool isSelected = false;
        private bool _isEnabled = true;
        private List<CubeModule> _cubes = null;

        /// <summary>
        /// Set by composition and null until then; deployment state, selection and the cube list
        /// all read it.
        /// </summary>
        [Import]
        public CubePayables Payables { get; set; }

        public PackagePayables()
        {
        }

        #region Properties

        public override string Name
        {
            get
            {
                return "Payables";
            }
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_PAYABLES");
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
            // The nullable result is passed through from the cube unchanged.
            return Payables.IsDeployed;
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
                // False is not forwarded, so clearing the package does not clear the cube.
                if (value) Payables.IsSelected = value;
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
                // Example: IsEnabled = false on an unselected package gives disabledColor, while
                // the same call on a selected package gives enabledColor.
                if (!value && !isSelected)
                    ModuleColor = disabledColor;
                else
                    ModuleColor = enabledColor;
                // ModuleColor is announced first and IsEnabled second, after both values are
                // stored.
                OnPropertyChanged("ModuleColor");
                OnPropertyChanged("IsEnabled");
            }
        }

        public override List<CubeModule> Cubes
        {
            get
            {
                // The first read creates and caches the list; later reads return the same
                // instance.
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();
                    _cubes.Add(Payables);
                }
                return _cubes;
            }
        }

        public override List<PackageModule> PackageDependencies
        {
            get
            {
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
