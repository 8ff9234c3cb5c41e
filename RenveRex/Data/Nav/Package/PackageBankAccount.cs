/*
 * Defines a MEF-exported package module wrapping a single CubeBankAccount, with no package
 * dependencies and no links to other packages. Selecting it also selects the cube; deselecting
 * leaves the cube as it is. IsEnabled takes the value as given and only drives the module color.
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
    [ModuleUsage(ModuleName = "PackageBankAccount", ModuleID = "287", InstanceType = InstanceType.Customer, ModuleType = typeof(PackageModule))]
    [Export]
    public class PackageBankAccount : PackageModule
    {

        [Import]
        public CubeBankAccount BankAccount { get; set; }

        /// <summary>
        /// The image is loaded once when the package is constructed; the Image setter can replace
        /// it.
        /// </summary>
        ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/BANK.PNG"); bool isSelected = false;
        bool _isEnabled = true;
        List<CubeModule> _cubes = null;

        public override string Name
        {
            get
            {
                return "Bank Account";
            }
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_BANKACCOUNT");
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

        public override bool? IsModuleDeployed()
        {
            // Reads the cube's deployment state; throws NullReferenceException if the cube import
            // was not composed.
            return BankAccount.IsDeployed;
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
                // Only true is forwarded; a false value leaves the cube selected if it already
                // was.
                if (value)
                    BankAccount.IsSelected = value;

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
                // Greyed only when disabled and not selected; a selected package shows the enabled
                // color even when disabled.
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

                // Built on first read and reused, holding the cube reference current at that
                // moment.
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();
                    _cubes.Add(BankAccount);
                }
                return _cubes;
            }

        }
        public override List<PackageModule> PackageDependencies
        {
            get
            {
                // Returns null rather than an empty list.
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
