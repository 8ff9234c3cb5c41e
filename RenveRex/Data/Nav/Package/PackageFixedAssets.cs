/*
 * Defines a MEF-exported package module wrapping CubeFixedAssets, with no package dependencies.
 * Unlike its siblings, it reports itself deployed without asking the cube. Selecting it selects
 * the cube, while deselecting leaves the cube untouched; IsEnabled only stores the flag and sets
 * the color.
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
    [ModuleUsage(ModuleName = "PackageFixedAssets", ModuleID = "212", InstanceType = InstanceType.Customer, ModuleType = typeof(PackageModule))]
     [Export]
    public class PackageFixedAssets : PackageModule
    {
        [Import]
        public CubeFixedAssets FixedAssets { get; set; }

        /// <summary>
        /// Loaded when the instance is constructed; the Image setter may replace it later.
        /// </summary>
        ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/fixed_assets.png"); bool isSelected = false;
        bool _isEnabled = true;
        List<CubeModule> _cubes = null;

        public override string Name
        {
            get
            {
                return "Fixed Assets";
            }
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_FIXEDASSETS");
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

        /// <summary>
        /// Always reports deployed without reading FixedAssets.IsDeployed; the result is never null
        /// or false.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return true;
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

                // Forwards only true; clearing this package's selection does not clear the cube's.
                if (value)
                    FixedAssets.IsSelected = value;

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
                // The disabled color shows only when the package is both disabled and unselected.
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

                // The list is created once on first read and the same instance is returned
                // afterwards, so the cube reference is fixed at that moment.
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();
                    _cubes.Add(FixedAssets);
                }
                return _cubes;
            }

        }
        public override List<PackageModule> PackageDependencies
        {
            get
            {
                // No dependencies; null is returned, not an empty list.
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
                return PackageType.Category; 
            }
        }

    }
}
