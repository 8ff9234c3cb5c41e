/*
 * Defines a MEF-exported package module that wraps CubeAccountSchedulesMulti and keeps its
 * selection exclusive with PackageAccountSchedulesSingle. Selecting it marks the cube selected,
 * disables PackageGeneralLedger, and deselects and disables the sibling; deselecting asks to
 * re-enable both packages. The three packages read each other's IsSelected inside their IsEnabled
 * setters, so the selection field is assigned before the cascade runs. PackageGeneralLedger is
 * also its declared dependency, and the imports are set only once MEF composes the object.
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
    [ModuleUsage(ModuleName = "PackageAccountSchedulesMulti", ModuleID = "62", InstanceType = InstanceType.Customer, ModuleType = typeof(PackageModule))]
    [Export]
    public class PackageAccountSchedulesMulti : PackageModule
    {
        [Import]
        public CubeAccountSchedulesMulti CubeAccountSchedulesMulti { get; set; }

        [Import]
        public PackageAccountSchedulesSingle PackageAccountSchedulesSingle { get; set; }

        [Import]
        public PackageGeneralLedger PackageGeneralLedger { get; set; }

        ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/Account_ScheduleS_multi.png"); bool isSelected = false;
        bool _isEnabled = true;
        List<CubeModule> _cubes = null;

        public override string Name
        {
            get
            {
                return "Account Schedules (multi)";
            }
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_ACCOUNTSCHEDULESMULTI");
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
            return CubeAccountSchedulesMulti.IsDeployed;
        }

        public override bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Stored first because the calls below re-enter the sibling's and the ledger's
                // setters, which read this property; the ledger stays disabled only because this
                // package already reports selected.
                isSelected = value;
                if (value)
                {
                    if (CubeAccountSchedulesMulti != null)
                        CubeAccountSchedulesMulti.IsSelected = true;
                    if (PackageGeneralLedger != null)
                        PackageGeneralLedger.IsEnabled = false;
                    if (PackageAccountSchedulesSingle != null)
                    {
                        // Deselecting the sibling runs its else branch, which sets this package's
                        // IsEnabled and the ledger's IsEnabled to true; the ledger then sees this
                        // package selected and turns itself back off.
                        PackageAccountSchedulesSingle.IsSelected = !value;
                        // The sibling's IsEnabled setter sees this package selected, so it ends
                        // disabled and unselected whatever value is passed.
                        PackageAccountSchedulesSingle.IsEnabled = !value;
                    }
                }
                else
                {
                    // Here !value is true; the sibling accepts it because this package no longer
                    // reports selected.
                    if (PackageAccountSchedulesSingle != null)
                        PackageAccountSchedulesSingle.IsEnabled = !value;
                    if (PackageGeneralLedger != null)
                        PackageGeneralLedger.IsEnabled = true;
                }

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
                // The passed value is ignored while the sibling is selected; isSelected is cleared
                // on the field, so no cascade or IsSelected notification follows. The sibling
                // import must be composed before this runs.
                if (PackageAccountSchedulesSingle.IsSelected)
                {
                    _isEnabled = false;
                    isSelected = false;
                }
                else
                {
                    _isEnabled = value;
                }
                // Greyed only when both disabled and unselected; a selected package keeps the
                // enabled color.
                if ((!_isEnabled) && (!isSelected))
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

                // Built once on first read with the cube reference current at that moment, then
                // reused.
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();
                    _cubes.Add(CubeAccountSchedulesMulti);
                }
                return _cubes;
            }

        }
        public override List<PackageModule> PackageDependencies
        {
            get
            {
                // Uses the inherited _packageDependencies field; the ledger is the only
                // dependency.
                if (_packageDependencies == null)
                {
                    _packageDependencies = new List<PackageModule>();
                    _packageDependencies.Add(PackageGeneralLedger);
                }
                return _packageDependencies;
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
