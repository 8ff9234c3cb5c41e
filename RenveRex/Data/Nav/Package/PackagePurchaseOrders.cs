/*
 * Defines the Navision Purchase Orders package, ModuleID 58, whose only cube is the imported
 * CubePurchaseOrders; its deployed state comes from that cube, and selecting the package selects
 * the cube.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Data.Nav.Cubes;

namespace RenveRex.Data.Nav.Package
{
    /// <summary>
    /// Purchase Orders package; other packages import it to disable or select it with themselves.
    /// </summary>
    [ModuleUsage(ModuleName = "PackagePurchaseOrders", ModuleID = "58", InstanceType = InstanceType.Navision, ModuleType = typeof(PackageModule))]
    [Export]
    public class PackagePurchaseOrders : PackageModule
    {
        /// <summary>
        /// Filled by composition; IsModuleDeployed, IsSelected and Cubes read it without a null
        /// check, so the import must be done before they are used.
        /// </summary>
        [Import]
        public CubePurchaseOrders PurchaseOrders { get; set; }

        public override string Name => "Purchase Orders";

        public override string Description => "";

        /// <summary>
        /// Passes on the cube's IsDeployed, which may be null.
        /// </summary>
        public override bool? IsModuleDeployed() => PurchaseOrders.IsDeployed;

        public override bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Setting true also selects the cube, but setting false leaves the cube's
                // selection as it was; the change event is raised after the cube is updated.
                isSelected = value;
                if (value)
                    PurchaseOrders.IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Built on first read and kept, holding only the imported cube.
        /// </summary>
        public override List<CubeModule> Cubes => _cubes ?? (_cubes = new List<CubeModule> { PurchaseOrders });

        /// <summary>
        /// Null, not an empty list, stands for no dependencies.
        /// </summary>
        public override List<PackageModule> PackageDependencies => null;

        public override PackageType PackageType => PackageType.Standard;
    }
}
