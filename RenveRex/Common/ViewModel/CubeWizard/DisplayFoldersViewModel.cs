/*
 * Lists a cube's display folders for the wizard and lets the user remove one or edit its
 * translations. The constructor stores the cube and target mode, then ReloadDisplayFolders copies
 * the cube's folders into a sorted observable collection for binding. Both actions act on
 * SelectedDisplayFolder, and setting it also raises the change for CanRemoveDisplayFolder.
 */
using RenveRex.Common.View.CubeWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class DisplayFoldersViewModel : ViewModelBase<DisplayFoldersViewModel>
    {
        InstanceTargetMode _currentInstanceTargetMode;

        public IWizDisplayFoldersParentObject CustomizationObject { get; private set; }

        public ObservableCollection<IDisplayFolder> DisplayFolderObjects { get; set; }

        private IDisplayFolder _selectedDisplayFolder = null;
        /// <summary>
        /// Raising CanRemoveDisplayFolder here keeps that derived flag in step with the selection,
        /// so a bound remove button enables and disables with it.
        /// </summary>
        public IDisplayFolder SelectedDisplayFolder { get { return _selectedDisplayFolder; } set { _selectedDisplayFolder = value; OnPropertyChanged("SelectedDisplayFolder"); OnPropertyChanged("CanRemoveDisplayFolder"); } }

        public InstanceTargetMode CurrentInstanceTargetMode { get { return _currentInstanceTargetMode; } }
        public bool CanRemoveDisplayFolder { get { return SelectedDisplayFolder != null; } }

        public DisplayFoldersViewModel(ICubeObject customizationObject, InstanceTargetMode instanceTargetMode)
        {
            this.CustomizationObject = customizationObject;


            _currentInstanceTargetMode = instanceTargetMode;
            OnPropertyChanged("CurrentInstanceTargetMode");

            ReloadDisplayFolders();
        }

        #region Public methods
        /// <summary>
        /// Removes the folder from the cube model first and then from the bound list, so the two
        /// stay matched; clearing the selection turns CanRemoveDisplayFolder back to false.
        /// </summary>
        public void RemoveDisplayFolder()
        {
            if (SelectedDisplayFolder != null && this.CustomizationObject != null)
            {
                this.CustomizationObject.RemoveDisplayFolder(SelectedDisplayFolder);

                if (DisplayFolderObjects != null && DisplayFolderObjects.Contains(SelectedDisplayFolder)) DisplayFolderObjects.Remove(SelectedDisplayFolder);
                SelectedDisplayFolder = null;
            }
        }

        /// <summary>
        /// Opens a modal translations window owned by parentWindow; with no selection it does
        /// nothing.
        /// </summary>
        public void ShowDisplayFolderTranslations(Window parentWindow)
        {
            if (SelectedDisplayFolder != null)
            {
                var transWindow = new TranslationsWindow(SelectedDisplayFolder, parentWindow);
                transWindow.ShowDialog();
            }
        }
        #endregion

        /// <summary>
        /// The checks compare exact runtime types, so a subclass of either cube type is not
        /// matched; that case, or a null folder list, leaves DisplayFolderObjects unchanged, null
        /// on first load, though the change is still raised.
        /// </summary>
        private void ReloadDisplayFolders()
        {
            if (this.CustomizationObject != null)
            {
                var type = this.CustomizationObject.GetType();
                if (type == typeof(CubeObject))
                {
                    var cubeObj = this.CustomizationObject as CubeObject;
                    if (cubeObj.DisplayFolderObjects != null)
                    {
                        // Each OrderBy re-sorts the whole sequence stably, so the last call is the
                        // primary key: folders are ordered by DisplayFolderName, and earlier keys
                        // only break ties.
                        DisplayFolderObjects = new ObservableCollection<IDisplayFolder>(cubeObj.DisplayFolderObjects
                            .OrderBy(x => x.ParentId == cubeObj.ID)
                            .OrderBy(x => x.ParentId)
                            .OrderBy(x => x.DisplayFolderName));
                    }
                }
                else if (type == typeof(TabularCubeObject))
                {
                    var cubeObj = this.CustomizationObject as TabularCubeObject;
                    if (cubeObj.DisplayFolderObjects != null)
                    {
                        // Same ordering as above, but the parent test compares ParentId with
                        // BI4Name rather than ID.
                        DisplayFolderObjects = new ObservableCollection<IDisplayFolder>(cubeObj.DisplayFolderObjects
                            .OrderBy(x => x.ParentId == cubeObj.BI4Name)
                            .OrderBy(x => x.ParentId)
                            .OrderBy(x => x.DisplayFolderName));
                    }
                }
            }
            OnPropertyChanged("DisplayFolderObjects");
        }
    }
}
