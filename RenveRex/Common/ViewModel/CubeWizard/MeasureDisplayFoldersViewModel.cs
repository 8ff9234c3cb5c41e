/*
 * Edits which display folders one measure belongs to by moving folders between two lists.
 * SelectedDisplayFolders starts as a copy of the measure's current folders and
 * AvailableDisplayFolders as every other folder passed in; the add and remove commands move one
 * folder across and refresh the bindings. A folder created through the dialog joins the available
 * list, not the selected one. The measure itself changes only when the owner calls Apply, which
 * writes the selected list back.
 */
using RenveRex.Common.View.CubeWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class MeasureDisplayFoldersViewModel : ViewModelBase<MeasureDisplayFoldersViewModel>
    {
        InstanceTargetMode _targetMode;
        IMeasureObjectBase MeasureObject { get; set; }
        IWizDisplayFoldersParentObject Parent { get; set; }

        public string MeasureName { get { return MeasureObject.BI4Name; } }

        public ObservableCollection<IDisplayFolder> AvailableDisplayFolders { get; private set; }

        CollectionViewSource _selectedDisplayFoldersViewSource = null;
        /// <summary>
        /// Created on first read so the view and every refresh share the same source object.
        /// </summary>
        public CollectionViewSource SelectedDisplayFoldersViewSource { get { if (_selectedDisplayFoldersViewSource == null) _selectedDisplayFoldersViewSource = new CollectionViewSource(); return _selectedDisplayFoldersViewSource; } }
        /// <summary>
        /// A plain List raises no change events, which is why every edit reassigns it to
        /// SelectedDisplayFoldersViewSource and refreshes the view.
        /// </summary>
        private List<IDisplayFolder> SelectedDisplayFolders { get; set; }
        public MeasureDisplayFoldersViewModel(IMeasureObjectBase measureObject, IWizDisplayFoldersParentObject parent, IEnumerable<IDisplayFolder> allDisplayFolders, InstanceTargetMode targetMode)
        {
            // Parent is used later by the create-folder dialog, so it is set before OnInit.
            this.Parent = parent;

            OnInit(measureObject, allDisplayFolders, targetMode);
        }

        #region Delagate commands
        DelegateCommand<IDisplayFolder> _addDisplayFolderCommand = null;
        public DelegateCommand<IDisplayFolder> AddDisplayFolderCommand
        {
            get
            {
                // Commands are built on first read and cached, so repeated binding reads get the
                // same instance.
                if (_addDisplayFolderCommand == null)
                    _addDisplayFolderCommand = new DelegateCommand<IDisplayFolder>(OnAddDisplayFolder);

                return _addDisplayFolderCommand;
            }
        }
        DelegateCommand<IDisplayFolder> _removeDisplayFolderCommand = null;
        public DelegateCommand<IDisplayFolder> RemoveDisplayFolderCommand
        {
            get
            {
                if (_removeDisplayFolderCommand == null)
                    _removeDisplayFolderCommand = new DelegateCommand<IDisplayFolder>(OnRemoveDisplayFolder);

                return _removeDisplayFolderCommand;
            }
        }

        private DelegateCommand _createNewDisplayFolderCommand = null;
        public DelegateCommand CreateNewDisplayFolderCommand
        {
            get
            {
                if (_createNewDisplayFolderCommand == null)
                    _createNewDisplayFolderCommand = new DelegateCommand(OnCreateNewDisplayFolderCommand);

                return _createNewDisplayFolderCommand;
            }
        }
        #endregion

        #region Command methods
        private void OnAddDisplayFolder(IDisplayFolder displayFolder)
        {
            // The Contains checks keep both lists free of duplicates: repeating a command, or
            // moving a folder already on the target side, adds nothing twice.
            if (!SelectedDisplayFolders.Contains(displayFolder)) SelectedDisplayFolders.Add(displayFolder);
            if (AvailableDisplayFolders.Contains(displayFolder)) AvailableDisplayFolders.Remove(displayFolder);

            RefreshSelectedAndAvailableDisplayFoldersSources();
        }

        private void OnRemoveDisplayFolder(IDisplayFolder displayFolder)
        {
            if (SelectedDisplayFolders.Contains(displayFolder)) SelectedDisplayFolders.Remove(displayFolder);
            if (!AvailableDisplayFolders.Contains(displayFolder)) AvailableDisplayFolders.Add(displayFolder);

            RefreshSelectedAndAvailableDisplayFoldersSources();
        }

        private void OnCreateNewDisplayFolderCommand()
        {
            // The dialog gets the parent object and target mode; only an OK result adds its view
            // model's DisplayFolderObject to the available list, and cancel or close leaves both
            // lists as they were.
            var addWindow = new AddDisplayFolderWindow(this.Parent, this._targetMode);
            var dialogResult = addWindow.ShowDialog();

            if (dialogResult == true)
            {
                if (!AvailableDisplayFolders.Contains(addWindow.ViewModel.DisplayFolderObject))
                    AvailableDisplayFolders.Add(addWindow.ViewModel.DisplayFolderObject);

                this.OnPropertyChanged("AvailableDisplayFolders");
            }
        } 
        #endregion

        #region Private methods
        private void OnInit(IMeasureObjectBase measureObject, IEnumerable<IDisplayFolder> allDisplayFolders, InstanceTargetMode targetMode)
        {
            _targetMode = targetMode;
            this.MeasureObject = measureObject;

            // Only tabular and Power BI targets fill the lists; for other modes both stay null and
            // the add, remove and apply paths would fail on them.
            if (targetMode == InstanceTargetMode.Analysis_Tabular || targetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
            {
                // The current folders are copied into a new list, so add and remove edit that copy
                // and not the measure's own collection.
                var tabMeasureObject = this.MeasureObject as MeasureObjectBase;
                SelectedDisplayFolders = tabMeasureObject.MeasureDisplayFolderObjects.DisplayFolderObjects.Cast<IDisplayFolder>().ToList();
                // Except drops folders the measure already has, using the folders' default
                // equality; a null allDisplayFolders gives an empty available list.
                AvailableDisplayFolders = (allDisplayFolders != null) ? new ObservableCollection<IDisplayFolder>(allDisplayFolders.Except(SelectedDisplayFolders)) : new ObservableCollection<IDisplayFolder>();
            }

            RefreshSelectedAndAvailableDisplayFoldersSources();

            OnPropertyChanged("MeasureName");
        }

        private void RefreshSelectedAndAvailableDisplayFoldersSources()
        {
            // Reassigning Source and refreshing the view makes list edits visible; the refresh is
            // skipped when the list is null, since a CollectionViewSource with no Source has no
            // View.
            this.SelectedDisplayFoldersViewSource.Source = SelectedDisplayFolders;
            if (this.SelectedDisplayFoldersViewSource.Source != null) this.SelectedDisplayFoldersViewSource.View.Refresh();

            this.OnPropertyChanged("AvailableDisplayFolders");
        }
        #endregion

        #region Internals
        internal void Apply()
        {
            // Cast throws InvalidCastException when enumerated if any selected folder is not a
            // TabularDisplayFolderObject; in other target modes nothing is written.
            if (_targetMode == InstanceTargetMode.Analysis_Tabular || _targetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                (this.MeasureObject as MeasureObjectBase).SetMeasureDisplayFolders(SelectedDisplayFolders.Cast<TabularDisplayFolderObject>());
        }
        #endregion

    }
}
