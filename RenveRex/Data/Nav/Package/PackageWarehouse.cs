/*
 * Defines the Navision Warehouse package, ModuleID 288, a Standard package that imports no cube,
 * so its cube list is empty and its deployed state is unknown.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.Enums;

namespace RenveRex.Data.Nav.Package
{
    /// <summary>
    /// Warehouse package; other packages import it to disable or select it with themselves.
    /// </summary>
    [ModuleUsage(ModuleName = "PackageWarehouse", ModuleID = "288", InstanceType = InstanceType.Navision, ModuleType = typeof(PackageModule))]
    [Export]
    public class PackageWarehouse : PackageModule
    {
        public override string Name => "Warehouse";

        public override string Description => "";

        /// <summary>
        /// Null, because no cube exists from which to read a deployed state.
        /// </summary>
        public override bool? IsModuleDeployed() => null;

        public override bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Only the flag is stored; no cube selection follows.
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Created empty on first read and kept.
        /// </summary>
        public override List<CubeModule> Cubes => _cubes ?? (_cubes = new List<CubeModule>());

        /// <summary>
        /// Null stands for no package dependencies.
        /// </summary>
        public override List<PackageModule> PackageDependencies => null;

        public override PackageType PackageType => PackageType.Standard;
    }
}
