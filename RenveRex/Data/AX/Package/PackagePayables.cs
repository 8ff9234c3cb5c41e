/*
 * Presents the Payables cube as a selectable AX package. MEF composition fills the cube import.
 * The package's selection is pushed into the cube, deployment status is read from it, and the cube
 * list holds just that cube, built on first access. The name is fixed, the description comes from
 * a resource key, and dependencies are null.
 */
using RenveRex.Data.AX.Cubes;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Utility;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Model.Enums;

namespace RenveRex.Data.AX.Package
{
    [Export]
    [ModuleUsage(ModuleName = "PackagePayables", ModuleID = "97", InstanceType = InstanceType.AX, ModuleType = typeof(PackageModule))]
    public class PackagePayables : PackageModule
    {
        /// <summary>
        /// Loaded once per instance from a relative path. The setter swaps it and raises no notice.
        /// </summary>
        private ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/Payment-01.png");
        private bool isSelected = false;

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
                return ResourceMessages.PackageDescription("AX_PAYABLES");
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
        public override PackageType PackageType => PackageType.Default;

        public override bool? IsModuleDeployed()
        {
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
                // Returns early on an unchanged value, so only a real change raises
                // PropertyChanged.
                if (isSelected == value)
                    return;

                isSelected = value;

                // Only selection is propagated. Deselecting the package does not clear the cube's
                // flag.
                if (value)
                    Payables.IsSelected = value;

                OnPropertyChanged(nameof(IsSelected));
            }
        }

        private List<CubeModule> _cubes = null;
        public override List<CubeModule> Cubes
        {
            get
            {
                // Built and cached on first read. Payables must already be set by composition by
                // then.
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
                // Returns null to mean no dependencies, so callers must test for null.
                return null;
            }
        }

        [Import]
        public CubePayables Payables { get; set; }
    }
}
