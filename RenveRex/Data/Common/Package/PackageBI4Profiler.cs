/*
 * Defines a system package that MEF exports and that holds one imported profiler cube. The Cubes
 * list is built on first read from that import, and the deployed state is read from the cube.
 * Selecting the package also marks the cube as selected, but deselecting it does not clear the
 * cube's selection.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;

using RenveRex.Data.Module;
using RenveRex.Model.Enums;

using RenveRex.Utility;
using RenveRex.Data.Common.Cubes;

using RenveRex.Data;

namespace RenveRex.Data.Common.Package
{
    [Export]
    public class PackageBI4Profiler : PackageModule
    {
        public PackageBI4Profiler()
        {
            image = ModuleCore.GetBitmapImage("DeployView/General_Ledger-01.png");
            isSelected = false;
            // Null makes the Cubes getter build the list on its first read.
            _cubes = null;
        }

        public override string Name
        {
            get { return "BI4Profiler"; }
        }

        public override bool IsSystem
        {
            get { return true; }
        }

        public override string Description
        {
            get { return ResourceMessages.PackageDescription("BI4ProfilerDescription"); }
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
            // The package reports the cube's IsDeployed value, not a state of its own.
            return BI4Profiler.IsDeployed;
        }

        public override bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set 
            { 
                // Only a real change updates the field and raises the notification, so setting the
                // same value twice raises IsSelected once.
                if (isSelected != value)
                {
                    isSelected = value;

                    // Only true is passed on to the cube. Setting false leaves the cube's
                    // IsSelected as it was.
                    if (value)
                    {
                        BI4Profiler.IsSelected = value;
                    }
                    
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public override List<CubeModule> Cubes
        {
            get
            {
                // Cached on first read, so read it only after the BI4Profiler import has been set;
                // otherwise a null is stored in the list and never replaced.
                if (_cubes == null)
                {
                    _cubes = new List<CubeModule>();

                    _cubes.Add(BI4Profiler);
                }

                return _cubes;
            }
        }

        public override List<PackageModule> PackageDependencies
        {
            // Returns null, not an empty list, so callers must check for null before iterating.
            get { return (null); }
        }

        public override PackageType PackageType
        {
            get { return (PackageType.System); }
        }

        [Import]
        public CubeBI4Profiler BI4Profiler { get; set; }
    }
}
