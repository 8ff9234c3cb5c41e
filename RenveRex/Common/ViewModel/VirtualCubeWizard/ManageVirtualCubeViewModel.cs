/*
 * Lists the virtual cubes of the parent's analysis database and lets the user create, save and
 * delete them and edit their linked cubes. The selected virtual cube and selected linked cube are
 * stored on the wizard Parent, so the setters here raise change notifications for every property
 * derived from them. Save and delete each build a new TaskRunner with its own finish callback and
 * a shared error callback, queue the worker method, and run it. The finish callbacks update the
 * selection and show the result message.
 */
#region

using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using RenveRex.Common.ViewModel.BaseClasses;
using RenveRex.Common.View.VirtualCubeWizard;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using Windows = System.Windows;

#endregion

namespace RenveRex.Common.ViewModel.VirtualCubeWizard
{
    [ViewExport(typeof (ManageVirtualCubeViewModel))]
    public class ManageVirtualCubeViewModel : VirtualCubeWizardStepViewModelBase, IVirtualCubeWizardViewModel
    {
        #region Fields

        /// <summary>
        /// Holds the runner of the latest save or delete; each command replaces it with a new
        /// instance.
        /// </summary>
        private TaskRunner Tasking { get; set; }

        #endregion

        #region Properties

        public ObservableCollection<VirtualCubeObject> VirtualCubesCollection { get; set; }

        /// <summary>
        /// Backed by Parent.VirtualCubeObjectManaging; with no Parent the getter returns null and
        /// the setter stores nothing but still raises all four notifications.
        /// </summary>
        public VirtualCubeObject SelectedVirtualCube
        {
            get { return Parent?.VirtualCubeObjectManaging; }
            set
            {
                if (Parent != null) Parent.VirtualCubeObjectManaging = value;
                OnPropertyChanged("LinkedCubesCollection");
                OnPropertyChanged("IsVirtualCubeSelected");
                OnPropertyChanged("IsVirtualCubeValid");
                OnPropertyChanged("SelectedVirtualCube");
            }
        }

        public bool IsVirtualCubeSelected => SelectedVirtualCube != null;

        /// <summary>
        /// True only when a cube is selected and its NameState is OK; any other state counts as
        /// invalid.
        /// </summary>
        public bool IsVirtualCubeValid => SelectedVirtualCube != null &&
                                          SelectedVirtualCube.NameState == CustomizationObjectState.OK;

        public ObservableCollection<string> LinkedCubesCollection
        {
            // Builds a fresh copy of LinkedCubes on every read, so edits to the cube's list appear
            // only after a LinkedCubesCollection notification, as AddLinkedCube and
            // DeleteLinkedCube raise. Returns null when nothing is selected.
            get { return SelectedVirtualCube != null ? new ObservableCollection<string>(SelectedVirtualCube.LinkedCubes) : null; }
        }

        public string SelectedLinkedCube
        {
            // Backed by Parent.LinkedCubeManaging in the same way as SelectedVirtualCube.
            get { return Parent?.LinkedCubeManaging; }
            set
            {
                if (Parent != null) Parent.LinkedCubeManaging = value;
                OnPropertyChanged("SelectedLinkedCube");
                OnPropertyChanged("IsLinkedCubeSelected");
            }
        }

        public bool IsLinkedCubeSelected => SelectedLinkedCube != null;

        #endregion

        public ManageVirtualCubeViewModel()
        {
            // Starts empty; ReloadVirtualCubesFromDataSource fills it from the database.
            VirtualCubesCollection = new ObservableCollection<VirtualCubeObject>();
            this.TabCaption = "Virtual Cubes";
            WizardButtonsVisible = Visibility.Hidden;
        }

        #region Save Virtual Cube

        private DelegateCommand _saveVirtualCubeCommand = null;

        public DelegateCommand SaveVirtualCubeCommand
        {
            get
            {
                // Created on first read and reused afterwards.
                if (_saveVirtualCubeCommand == null)
                    _saveVirtualCubeCommand = new DelegateCommand(OnSaveVirtualCubeCommand);
                return _saveVirtualCubeCommand;
            }
        }

        private void OnSaveVirtualCubeCommand()
        {
            // Expects a selected cube, because its BI4Name is read for the progress message before
            // the task is queued.
            OnTaskStarted(false);
            OnShowInfo(true, "Saving ...", "Saving " + SelectedVirtualCube.BI4Name + " virtual cube configuration.");

            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();
                    
            // SaveVirtualCubeFinished runs on success and
            // ManageVirtualCubeViewModelCommandsException on failure.
            Tasking = new TaskRunner(null, SaveVirtualCubeFinished, null, ManageVirtualCubeViewModelCommandsException);
            Tasking.AddQueue(SaveVirtualCubeConfiguration);
            Tasking.Run(true);
        }

        private void SaveVirtualCubeFinished(object t)
        {
            // Reports success using the name of the cube that is still selected.
            OnTaskExecuted(false);
            OnShowInfo(true, "Virtual Cube saved",
                "Virtual Cube " + SelectedVirtualCube.BI4Name + " has been successfully saved " +
                "to VirtualCubes setup folder!");
        }

        #endregion
               
        #region Delete Virtual Cube

        private DelegateCommand _deleteVirtualCubeCommand = null;

        public DelegateCommand DeleteVirtualCubeCommand
        {
            get
            {
                if (_deleteVirtualCubeCommand == null)
                    _deleteVirtualCubeCommand = new DelegateCommand(OnDeleteVirtualCubeCommand);
                return _deleteVirtualCubeCommand;
            }
        }

        private void OnDeleteVirtualCubeCommand()
        {
            // Clears the info text first; nothing else happens without a selection or if the user
            // answers No.
            OnShowInfo(false, "", "");
            if (SelectedVirtualCube != null)
            {
                if (WindowMessage.ShowTaskWarning(
                    "Do you really want to delete this virtual cube?", null, "", false,
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    OnTaskStarted(false);
                    OnShowInfo(true, "Deleting ...",
                        "Deleting " + SelectedVirtualCube.BI4Name + " virtual cube.");

                    Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
                    Parent.InfoPanel.Visibility = Visibility.Visible;
                    Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

                    Tasking = new TaskRunner(null, DeleteVirtualCubeFinished, null, ManageVirtualCubeViewModelCommandsException);
                    Tasking.AddQueue(DeleteVirtualCube);
                    Tasking.Run(true);
                }
            }
        }

        private void DeleteVirtualCubeFinished(object t)
        {
            // The name is read before RefreshVirtualCubesCollection changes the selection, so the
            // message names the deleted cube and not the next one.
            var virtualCubeName = SelectedVirtualCube.BI4Name;

            RefreshVirtualCubesCollection();
            OnTaskExecuted(false);

            OnShowInfo(true, "Virtual Cube deleted",
                "Virtual Cube " + virtualCubeName + " with related configuration file has been successfully deleted!");
        }

        #endregion

        /// <summary>
        /// Shared failure handler for save and delete: it logs the exception, ends the task state,
        /// clears the progress text, then shows the error.
        /// </summary>
        private void ManageVirtualCubeViewModelCommandsException(object exception)
        {
            LoggerService.LogMessage(exception);
            OnTaskExecuted(false);
            OnShowInfo(false, "", "");
            LoggerService.ShowError(exception);
        }

        public void ReloadVirtualCubesFromDataSource()
        {
            // Rebuilds the list from the database and skips any cube whose ID is already present.
            // For example, source IDs 1, 2, 1 leave two cubes, and the first cube with ID 1 is
            // kept.
            VirtualCubesCollection.Clear();

            foreach (var cube in Parent.DataSource.AnalysisDatabaseObject.VirtualCubes)
            {
                if (!VirtualCubesCollection.Select(x => x.ID).Contains(cube.ID))
                {
                    VirtualCubesCollection.Add(cube);
                }
            }
        }

        /// <summary>
        /// Re-raises the validity flags when the selected cube changes in place, for instance its
        /// name state, without going through the setter.
        /// </summary>
        public void RefreshSelectedVirtualCube()
        {
            OnPropertyChanged("IsVirtualCubeSelected");
            OnPropertyChanged("IsVirtualCubeValid");
        }

        public void NewVirtualCube()
        {
            // The new cube has an empty name and is only added to the local list; it joins the
            // database when SaveVirtualCubeConfiguration runs.
            var newVirtualCube = new VirtualCubeObject(Parent.DataSource.AnalysisDatabaseObject, "");

            VirtualCubesCollection.Add(newVirtualCube);
            SelectedVirtualCube = newVirtualCube;
        }

        public void DeleteVirtualCube()
        {
            try
            {
                // Removes the cube from the database, deletes the configuration file named by its
                // BI4Name under the instance path, then refreshes the names of unadded cubes.
                Parent.DataSource.AnalysisDatabaseObject.RemoveVirtualCube(SelectedVirtualCube);
                FileHelper.DeleteVirtualCubeConfigurationFile(Parent.Instance.InstancePath, SelectedVirtualCube.BI4Name);
                RefreshCubes();
            }
            catch (System.UnauthorizedAccessException ex)
            {
                // Access and IO failures are wrapped as WizardException with codes W20 and W21;
                // other exceptions are not wrapped here.
                throw new WizardException("ERROR_W20", ex.Message4BI(), ex.InnerException, "ManageVirtualCubeViewModel.DeleteVirtualCube");
            }
            catch (System.IO.IOException ex)
            {
                throw new WizardException("ERROR_W21", ex.Message4BI(), ex.InnerException, "ManageVirtualCubeViewModel.DeleteVirtualCube");
            }
        }

        public void SaveVirtualCubeConfiguration()
        {
            try
            {
                if (SelectedVirtualCube != null)
                {
                    // Adds the cube to the database only if it is neither flagged as added nor
                    // already in VirtualCubes, so saving the same cube again does not add it
                    // twice.
                    if (!SelectedVirtualCube.IsAddedInParentCollection 
                        && !Parent.DataSource.AnalysisDatabaseObject.VirtualCubes.Contains(SelectedVirtualCube))
                    {
                        Parent.DataSource.AnalysisDatabaseObject.AddVirtualCube(SelectedVirtualCube);
                    }
                    // The configuration file is written on every save, including saves of cubes
                    // already in the database.
                    FileHelper.SaveVirtualCubeConfigurationFile(Parent.Instance.InstancePath, SelectedVirtualCube);
                }
                // Runs even when no cube is selected.
                RefreshCubes();
            }
            catch (System.UnauthorizedAccessException ex)
            {
                throw new WizardException("ERROR_W20", ex.Message4BI(), ex.InnerException, "ManageVirtualCubeViewModel.SaveVirtualCubeConfiguration");
            }
            catch (System.IO.IOException ex)
            {
                throw new WizardException("ERROR_W21", ex.Message4BI(), ex.InnerException, "ManageVirtualCubeViewModel.SaveVirtualCubeConfiguration");
            }
            catch (System.Exception ex)
            {
                // Specific access and IO cases map to W20 and W21; any other exception becomes
                // W22.
                throw new WizardException("ERROR_W22", ex.Message4BI(), ex.InnerException, "ManageVirtualCubeViewModel.SaveVirtualCubeConfiguration");
            }
        }

        public void AddLinkedCube()
        {
            if (SelectedVirtualCube != null)
            {
                // The dialog gets the selected cube, the database's cubes, and the main window as
                // owner; only a true dialog result re-raises the linked list.
                var addLinkedCubeWindow = new AddLinkedCubeWindow(SelectedVirtualCube, Parent.DataSource.AnalysisDatabaseObject.CubeObjects, Parent.App.MainWindow);
                if (addLinkedCubeWindow.ShowDialog() == true)
                {
                    OnPropertyChanged("LinkedCubesCollection");
                }
            }
        }

        public void DeleteLinkedCube()
        {
            if (SelectedVirtualCube != null && SelectedLinkedCube != null)
            {
                // Removes the link on the cube itself; the notification then rebuilds the
                // displayed copy.
                SelectedVirtualCube.RemoveLinkedCube(SelectedLinkedCube);
                OnPropertyChanged("LinkedCubesCollection");
            }
        }

        private void RefreshVirtualCubesCollection()
        {
            // remove previous selected Virtual Cube
            if (VirtualCubesCollection.Contains(SelectedVirtualCube)) VirtualCubesCollection.Remove(SelectedVirtualCube);
            // Selects the last remaining cube, or null when the list is empty; the setter updates
            // Parent and the dependent flags.
            SelectedVirtualCube = VirtualCubesCollection.LastOrDefault();
        }

        private void RefreshCubes()
        {
            // Only cubes not yet flagged IsAddedInParentCollection get their BI4Name recomputed.
            foreach (var cube in VirtualCubesCollection.Where(x => !x.IsAddedInParentCollection))
                cube.RefreshBI4Name();
        }

        /// <summary>
        /// Does nothing for this step, and Reset below is likewise empty.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
        }

        public void Reset()
        {
        }

        public void OnSelected()
        {
            OnShowInfo(false, "", "");
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        public bool? Execute()
        {
            return null;
        }

        public string ViewName
        {
            get { return "Virtual Cubes"; }
        }

        public int ViewSquenceNumber
        {
            get { return 1; }
        }

        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
        {
            // Forwards subscriptions for the explicit interface event to the base class event.
            add { base.ChangeSaveStateEvent += value; }
            remove { base.ChangeSaveStateEvent -= value; }
        }
    }
}
