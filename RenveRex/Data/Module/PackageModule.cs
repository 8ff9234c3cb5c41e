using RenveRex.Model.Enums;
using System.Collections.Generic;
using System.Windows.Media;

namespace RenveRex.Data.Module
{
    /// <summary>
    /// Base of the package modules: the unit a licence sells, holding cube modules.
    /// </summary>
    public abstract class PackageModule : ModuleCore
    {
        protected Color enabledColor = Colors.White;
        protected Color disabledColor = Colors.LightGray;
        protected ImageSource image = null;
        protected bool isSelected = false;
        protected List<CubeModule> _cubes = null;
        protected List<PackageModule> _packageDependencies = null;
        protected List<DimensionModule> _overridedDimensions = null;

        public abstract string Description { get; }
        public abstract string Name { get; }

        public virtual ImageSource Image
        {
            get { return image; }
            set { image = value; }
        }

        public abstract bool? IsModuleDeployed();
        public bool? IsDeployed { get => IsModuleDeployed(); }

        public abstract List<CubeModule> Cubes { get; }

        public abstract List<PackageModule> PackageDependencies { get; }

        public abstract PackageType PackageType { get; }

        /// <summary>
        /// Dimensions that this package replaces; they are deselected when it is selected.
        /// </summary>
        public virtual List<DimensionModule> OverridedDimensions { get { return null; } }

        /// <summary>
        /// A system package is deployed with every instance and is not offered for selection.
        /// </summary>
        public virtual bool IsSystem { get { return false; } }

        /// <summary>
        /// A package with a snapshot has objects in the snapshot database too.
        /// </summary>
        public virtual bool HasSnapshot { get { return false; } }
    }
}
