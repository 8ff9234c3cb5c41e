/*
 * Defines a MEF-exported package module wrapping CubeGeneralLedger that refuses to be enabled
 * while either account schedules package is selected. It imports both account schedules packages
 * only to read their IsSelected, and they in turn disable and re-enable it from their own
 * IsSelected setters. Selecting it selects the cube; deselecting leaves the cube alone. It has no
 * package dependencies of its own.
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
    [ModuleUsage(ModuleName = "PackageGeneralLedger", ModuleID = "38", InstanceType = InstanceType.Customer, ModuleType = typeof(PackageModule))]
    [Export]
    public class PackageGeneralLedger : PackageModule
    {
        [Import]
        public CubeGeneralLedger GeneralLedger { get; set; }

        [Import]
        public PackageAccountSchedulesSingle PackageAccountSchedulesSingle { get; set; }

        [Import]
        public PackageAccountSchedulesMulti PackageAccountSchedulesMulti { get; set; }

        ImageSource image = ModuleCore.GetBitmapImage("DeployView/Metro/General_Ledger-01.png"); bool isSelected = false;
        bool isEnabled = true;
        List<CubeModule> _cubes = null;

        public override string Name
        {
            get
            {
                return "General Ledger";
            }
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_GENERALLEDGER");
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
            // Returns the cube's nullable deployment flag.
            return GeneralLedger.IsDeployed;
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

                // Forwards only true; deselecting leaves the cube's selection unchanged.
                if (value)
                    GeneralLedger.IsSelected = value;

                OnPropertyChanged("IsSelected");
            }
        }

        public override bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                // False is taken as is; true is kept only if neither account schedules package is
                // selected. Example: with PackageAccountSchedulesMulti selected, setting true
                // leaves isEnabled false.
                isEnabled = value;
                if (value)
                {
                    // Both imports are dereferenced without null checks, so both must be composed
                    // before any caller passes true.
                    if ((PackageAccountSchedulesSingle.IsSelected) || (PackageAccountSchedulesMulti.IsSelected))
                       isEnabled= false;
                }
                // Uses the final field value, so a refused enable still shows the disabled color
                // unless this package is selected.
                if ((!isEnabled) && (!isSelected))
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

                // Built on first read and reused afterwards.
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();
                    _cubes.Add(GeneralLedger);
                }
                return _cubes;
            }

        }
        public override List<PackageModule> PackageDependencies
        {
            get
            {
                // No dependencies, reported as null.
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
