/*
 * Presents the Production cube as a selectable AX package. MEF composition supplies the cube.
 * Selecting the package selects the cube, deployment status comes from it, and the one-item cube
 * list is created lazily. The name is fixed, the description is looked up by resource key, and
 * dependencies are reported as null.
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
    [ModuleUsage(ModuleName = "PackageProduction", ModuleID = "118", InstanceType = InstanceType.AX, ModuleType = typeof(PackageModule))]
    public class PackageProduction : PackageModule
    {
        /// <summary>
        /// Loaded once per instance from a relative path. The setter replaces it without notifying.
        /// </summary>
        private ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/Manufacturing-01.png");
        private bool isSelected = false;

        public override string Name
        {
            get
            {
                return "Production";
            }
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("AX_PRODUCTION");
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
            return Production.IsDeployed;
        }

        public override bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Returns early on an unchanged value, so repeated assignments raise no
                // PropertyChanged.
                if (isSelected == value)
                    return;

                isSelected = value;

                // Only a true value is passed to the cube. Clearing the package leaves the cube's
                // flag as it was.
                if (value)
                    Production.IsSelected = value;

                OnPropertyChanged(nameof(IsSelected));
            }
        }

        private List<CubeModule> _cubes = null;
        public override List<CubeModule> Cubes
        {
            get
            {
                // Created on first read and reused after that. It reads the Production import, so
                // that read should come after composition.
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();
                    _cubes.Add(Production);
                }

                return _cubes;
            }
        }
        public override List<PackageModule> PackageDependencies
        {
            get
            {
                // Null stands for no dependencies, so callers must check for null instead of
                // expecting an empty list.
                return null;
            }
        }

        public override PackageType PackageType => PackageType.Default;

        [Import]
        public CubeProduction Production { get; set; }
    }
}
