/*
 * Describes the Framework package as a single-cube module for the deployment view, tying its
 * selection and enablement to the imported CubeFramework. Composition fills the Framework property
 * after construction. Deployment state, selection and the cube list all read that import.
 * Selecting the package also selects the cube, while the enabled flag only changes the displayed
 * colour and raises change notifications.
 */
namespace RenveRex.Data.Nav.Package
{
    using RenveRex.Data.Module;
    using RenveRex.Data.Nav.Cubes;
    using RenveRex.Model.Enums;
    using RenveRex.Utility;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows.Media;

    [ModuleUsage(ModuleName = "PackageFramework",
                              ModuleID = "339",
                              InstanceType = InstanceType.Singleton,
                              ModuleType = typeof(PackageModule))]
    [Export]
    public class PackageFramework : PackageModule
    {
        /// <summary>
        /// Loaded once when the instance is constructed and used as the tile image until it is
        /// replaced through the Image setter.
        /// </summary>
        private ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/verticals.png");
        private bool isSelected = false;
        private bool _isEnabled = true;
        private List<CubeModule> _cubes = null;

        /// <summary>
        /// Supplied by composition after the constructor runs, so it is still null inside the
        /// constructor.
        /// </summary>
        [Import]
        public CubeFramework Framework { get; set; }

        public PackageFramework()
        {
        }

        #region Properties

        public override string Name
        {
            get
            {
                return "Framework";
            }
        }

        public override string Description
        {
            get
            {
                return "Analyze performance of processing stage and data warehouse areas.";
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
        /// Passes the cube's nullable deployment flag through unchanged, so a null from the cube
        /// also comes back as null here.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return Framework.IsDeployed;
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
                // Selection flows only one way: deselecting the package leaves the cube selected.
                if (value) Framework.IsSelected = value;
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
                // A selected package keeps the enabled colour even when it is disabled; for
                // example, IsEnabled = false with isSelected = true still assigns enabledColor.
                if (!value && !isSelected)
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
                // Built once on first read and then cached; if Framework is still null at that
                // moment, the cached list holds a null entry and is not rebuilt.
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();
                    _cubes.Add(Framework);
                }
                return _cubes;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list, as OverridedDimensions below also does.
        /// </summary>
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
