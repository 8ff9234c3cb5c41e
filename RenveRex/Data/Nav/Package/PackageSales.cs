/*
 * Defines the Navision Sales package, ModuleID 39, built around one imported CubeSales; the
 * package reports its deployed state from that cube, and selecting the package selects the cube
 * too.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Data.AX.Cubes;

namespace RenveRex.Data.Nav.Package
{
    /// <summary>
    /// Sales package; other packages import it to disable or select it with themselves.
    /// </summary>
    [ModuleUsage(ModuleName = "PackageSales", ModuleID = "39", InstanceType = InstanceType.Navision, ModuleType = typeof(PackageModule))]
    [Export]
    public class PackageSales : PackageModule
    {
        /// <summary>
        /// Set by composition before use; IsModuleDeployed, IsSelected and Cubes read it directly.
        /// </summary>
        [Import]
        public CubeSales Sales { get; set; }

        public override string Name => "Sales";

        public override string Description => "";

        public override bool? IsModuleDeployed() => Sales.IsDeployed;

        public override bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Only true is passed to the cube, so deselecting the package keeps the cube
                // selected; OnPropertyChanged runs last.
                isSelected = value;
                if (value)
                    Sales.IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Cached after the first read, with Sales as the only entry.
        /// </summary>
        public override List<CubeModule> Cubes => _cubes ?? (_cubes = new List<CubeModule> { Sales });

        public override List<PackageModule> PackageDependencies => null;

        /// <summary>
        /// Standard, as against the Vertical type of PackageVerticalSoftManufacturing.
        /// </summary>
        public override PackageType PackageType => PackageType.Standard;
    }
}
