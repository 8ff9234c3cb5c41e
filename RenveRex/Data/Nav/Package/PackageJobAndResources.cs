/*
 * Describes the Jobs & Resources package as a one-cube module whose deployment state, selection
 * and cube list all come from the imported CubeJobsAndResources. The cube reference is filled by
 * composition after construction, so these members only work once composition has run. Selecting
 * the package selects the cube too. Enabling or disabling only recalculates the tile colour and
 * notifies listeners of both ModuleColor and IsEnabled.
 */
namespace RenveRex.Data.Nav.Package
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows.Media;
    using RenveRex.Data.Module;
    using RenveRex.Model.Enums;
    using RenveRex.Utility;

    [ModuleUsage(ModuleName = "PackageJobAndResources",
                              ModuleID = "57",
                              InstanceType = InstanceType.Singleton,
                              ModuleType = typeof(PackageModule))]
    [Export]
    public class PackageJobAndResources : PackageModule
    {
        private ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/Jobs_Resources-01.png");
        private bool isSelected = false;
        private bool _isEnabled = true;
        private List<CubeModule> _cubes = null;

        /// <summary>
        /// Injected by composition and written with its full namespace, because no using directive
        /// in this file covers the Nav cubes namespace.
        /// </summary>
        [Import]
        public RenveRex.Data.Nav.Cubes.CubeJobsAndResources JobsandResources { get; set; }

        public PackageJobAndResources()
        {
        }

        #region Properties

        public override string Name
        {
            get
            {
                return "Jobs & Resources";
            }
        }

        public override string Description
        {
            get
            {
                // The text comes from the resource lookup under this key, so changing the
                // description means changing the resource entry.
                return ResourceMessages.PackageDescription("NAV_JOBSANDRESOURCES");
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
        /// Reports the cube's nullable deployment flag as it is.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return JobsandResources.IsDeployed;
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
                // Only a true value is forwarded; clearing the package selection leaves the cube's
                // selection as it was.
                if (value) JobsandResources.IsSelected = value;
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
                // The colour becomes disabledColor only when the package is both disabled and
                // unselected; every other combination uses enabledColor.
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
                // Created lazily on the first read and then returned as the same list instance, so
                // a caller that adds to it changes the cached contents.
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();
                    _cubes.Add(JobsandResources);
                }
                return _cubes;
            }
        }

        public override List<PackageModule> PackageDependencies
        {
            get
            {
                // There are no dependencies and no overridden dimensions: both lists are returned
                // as null.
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
