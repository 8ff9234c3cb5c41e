/*
 * Lets the user link one more cube to a virtual cube. The constructor lists only the cubes whose
 * AnalyticalObjectId is not yet in the virtual cube's LinkedCubes. The current selection drives
 * CanAddLinkedCube, and AddLinkedCubeToVirtualCube passes the chosen cube's id to the virtual
 * cube.
 */
using RenveRex.Common.ViewModel.VirtualCubeWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Utility;
using System;
using System.Collections.Generic;

namespace RenveRex.Common.ViewModel.VirtualCubeWizard
{
    public class AddLinkedCubeViewModel : ViewModelBase<AddLinkedCubeViewModel>
    {
        public VirtualCubeObject SelectedVirtualCube { get; set; }
        List<CubeObject> ExistingCubeObjects { get; set; }
        public List<CubeObject> AvailableCubeObjects { get; set; }

        CubeObject _selectedLinkedCube;
        public CubeObject SelectedLinkedCube
        {
            get
            {
                return _selectedLinkedCube;

            }
            set
            {
                _selectedLinkedCube = value;
                // CanAddLinkedCube depends on the selection, so its change is raised here too,
                // letting a bound Add button enable or disable.
                OnPropertyChanged("SelectedLinkedCube");
                OnPropertyChanged("CanAddLinkedCube");

            }
        }
        public bool CanAddLinkedCube
        {
            get
            {
                return SelectedLinkedCube != null;
            }
        }
        public AddLinkedCubeViewModel(object selectedVirtualCube, object existingCubeObjects)
        {
            SelectedVirtualCube = selectedVirtualCube as VirtualCubeObject;
            AvailableCubeObjects = new List<CubeObject>();
            // Both arguments arrive as object and are cast here. Cubes already linked by id are
            // left out: with 7 in LinkedCubes, cube 7 is skipped and cube 8 is listed.
            foreach (var cube in existingCubeObjects as List<CubeObject>)
            {
                if (!SelectedVirtualCube.LinkedCubes.Contains(cube.AnalyticalObjectId))
                    AvailableCubeObjects.Add(cube);
            }
        }
        public void AddLinkedCubeToVirtualCube()
        {
            // Without both a virtual cube and a selection, nothing is added.
            if (SelectedVirtualCube != null && SelectedLinkedCube != null)
            {
                SelectedVirtualCube.AddLinkedCube(SelectedLinkedCube.AnalyticalObjectId);
            }
        }
    }
}
