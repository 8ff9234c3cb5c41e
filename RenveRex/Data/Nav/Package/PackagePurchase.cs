/*
 * Defines the Purchase package as a one-cube module around CubePurchase, whose enablement is also
 * governed by two other packages. Selecting it selects the purchase cube, and deployment state
 * comes from that cube. The IsEnabled setter forces false while PackagePurchaseOrders or
 * PackagePebblestone is selected. The stored flag therefore reflects both the requested value and
 * those packages' current selection.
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

    [ModuleUsage(ModuleName = "PackagePurchase",
                              ModuleID = "40",
                              InstanceType = InstanceType.Singleton,
                              ModuleType = typeof(PackageModule))]
    [Export]
    public class PackagePurchase : PackageModule
    {
        private ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/purchases-01-01-01.png");
        private bool isSelected = false;
        private bool _isEnabled = true;
        private List<CubeModule> _cubes = null;

        [Import]
        public CubePurchase Purchase { get; set; }

        /// <summary>
        /// Must be composed before IsEnabled is first assigned, because the setter reads its
        /// IsSelected directly.
        /// </summary>
        [Import]
        public PackagePurchaseOrders PackagePurchaseOrders { get; set; }

        /// <summary>
        /// Checked for null in the IsEnabled setter before its selection is read.
        /// </summary>
        [Import]
        public PackagePebblestone PackagePebblestone { get; set; }

        public PackagePurchase()
        {
        }

        #region Properties

        public override string Name
        {
            get
            {
                return "Purchase";
            }
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_PURCHASE");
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
            return Purchase.IsDeployed;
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
                // Only true is forwarded to the cube; deselecting leaves the cube selected.
                if (value) Purchase.IsSelected = value;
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
                // Example: PackagePebblestone's selection setter stores its new state before
                // assigning IsEnabled here. Selecting it and assigning false stores false;
                // deselecting it and assigning true stores true, unless PackagePurchaseOrders is
                // selected.
                if (PackagePurchaseOrders.IsSelected || (PackagePebblestone != null && PackagePebblestone.IsSelected))
                {
                    _isEnabled = false;
                }
                else
                {
                    _isEnabled = value;
                }
                // Uses the stored flag, so a package forced off while unselected shows
                // disabledColor.
                if (!_isEnabled && !isSelected)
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
                // Built on first read with the single purchase cube, then cached.
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();
                    _cubes.Add(Purchase);
                }
                return _cubes;
            }
        }

        public override List<PackageModule> PackageDependencies
        {
            get
            {
                // Null is returned for both lists, not an empty list.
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
                // Module, the same type as the other single-cube packages.
                return PackageType.Module;
            }
        }
        #endregion
    }

}
