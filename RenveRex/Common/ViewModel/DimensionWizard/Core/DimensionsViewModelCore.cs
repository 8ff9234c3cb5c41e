/*
 * Runs the first dimension wizard step, which is shared by the multidimensional and tabular
 * wizards. It lists the data source's dimensions, sorted and filtered by name. The selected item
 * becomes the parent's managed dimension, which the other steps read. Save, generate and generate
 * all run as background tasks through a TaskRunner, with a shared finish and error path. Update
 * now hands the dimensions marked in the list to the update service and can be cancelled from the
 * progress view. The service's list is cleared before each run and again on finish, cancel or
 * error.
 */
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.DimensionWizard.Core
{
    /// <summary>
    /// A dimension listed on the first dimension wizard step; UpdateNow marks it for the update
    /// now run.
    /// </summary>
    public class CustomizationDimensionItem : ViewModelBase<CustomizationDimensionItem>
    {
        public CustomizationDimensionItem(IDimensionObject dimensionObject)
        {
            DimensionObject = dimensionObject;
        }

        public IDimensionObject DimensionObject { get; }

        /// <summary>
        /// UpdateNow raises its change notification on every set, even when the value is unchanged.
        /// </summary>
        private bool _updateNow;
        public bool UpdateNow
        {
            get { return _updateNow; }
            set
            {
                _updateNow = value;
                OnPropertyChanged("UpdateNow");
            }
        }
    }

    /// <summary>
    /// First step of the dimension wizard: lists the manageable dimensions of the data source and
    /// saves, generates, deletes and updates them. The multidimensional and tabular steps supply
    /// the model-specific parts through the virtual methods.
    /// </summary>
    public class DimensionsViewModelCore : DimensionWizardStepViewModelBase
    {
        private CustomizationDimensionItem _selectedDimensionItem;
        private CollectionViewSource _dimensionsViewSource;
        private string _dimensionFilter = string.Empty;

        private DelegateCommand _addDimensionCommand = null;
        private DelegateCommand _editDimensionCommand = null;
        private DelegateCommand _editHierarchiesCommand = null;
        private DelegateCommand _saveDimensionCommand = null;
        private DelegateCommand _generateDimensionScriptsCommand = null;
        private DelegateCommand _deleteDimensionCommand = null;
        private DelegateCommand _generateAllCommand = null;
        private DelegateCommand _updateNowCommand = null;
        private DelegateCommand _cancelUpdateNowCommand = null;

        [Import(typeof(IUpdateDimensionsService))]
        protected IUpdateDimensionsService UpdateDimensionsService { get; set; }

        /// <summary>
        /// Holds the runner of the latest command, so cancel can reach the running update.
        /// </summary>
        protected TaskRunner Tasking { get; set; }

        public DimensionsViewModelCore()
        {
            TabCaption = ViewName;
            WizardButtonsVisible = Visibility.Hidden;
            DimensionsList = new List<CustomizationDimensionItem>();
        }

        #region Properties

        protected List<CustomizationDimensionItem> DimensionsList { get; set; }

        internal RalreTo Instance => Parent?.Instance;

        /// <summary>
        /// Created lazily and sorted by the dimension's BI4Name through a property path. That path
        /// must still match the item type if it is renamed.
        /// </summary>
        public CollectionViewSource DimensionsCollection
        {
            get
            {
                if (_dimensionsViewSource == null)
                {
                    _dimensionsViewSource = new CollectionViewSource();
                    _dimensionsViewSource.SortDescriptions.Add(new SortDescription("DimensionObject.BI4Name", ListSortDirection.Ascending));
                }
                return _dimensionsViewSource;
            }
        }

        /// <summary>
        /// Selecting an item makes its dimension the one the wizard manages.
        /// </summary>
        public CustomizationDimensionItem SelectedDimensionItem
        {
            get { return _selectedDimensionItem; }
            set
            {
                _selectedDimensionItem = value;
                // The parent's managed dimension follows the item, and SelectedDimension reads it
                // back from there. With no Parent, the item is stored but SelectedDimension stays
                // null.
                if (Parent != null)
                    Parent.DimensionObjectManaging = value?.DimensionObject;

                OnPropertyChanged("SelectedDimensionItem");
                OnPropertyChanged("SelectedDimension");
                RefreshCommandButtonsProperties();
            }
        }

        public IDimensionObject SelectedDimension => Parent?.DimensionObjectManaging;

        public string DimensionFilter
        {
            get { return _dimensionFilter; }
            set { _dimensionFilter = value; OnPropertyChanged("DimensionFilter"); }
        }

        public bool IsDimensionSelected => SelectedDimension != null;
        public bool IsDimensionNameValid => IsDimensionSelected && !string.IsNullOrWhiteSpace(SelectedDimension.BI4Name);
        public virtual bool CanEditDimension => IsDimensionSelected;
        public virtual bool CanEditHierarchies => IsDimensionNameValid;
        /// <summary>
        /// Generate all only needs a non-empty list, not a selection.
        /// </summary>
        public virtual bool CanGenerateAll => DimensionsList != null && DimensionsList.Any();
        public bool IsUpdateNowEnabled => DimensionsList != null && DimensionsList.Any(x => x.UpdateNow);

        public string ViewName => "Manage Dimensions";
        public int ViewSquenceNumber => 1;

        #endregion

        #region Commands

        public DelegateCommand AddDimensionCommand => _addDimensionCommand ?? (_addDimensionCommand = new DelegateCommand(CreateNewDimension));
        /// <summary>
        /// These commands move the parent wizard to fixed step numbers, so a change in the step
        /// order must be matched here.
        /// </summary>
        public DelegateCommand EditDimensionCommand => _editDimensionCommand ?? (_editDimensionCommand = new DelegateCommand(() => Parent.StepTo(2)));
        public DelegateCommand EditHierarchiesCommand => _editHierarchiesCommand ?? (_editHierarchiesCommand = new DelegateCommand(() => Parent.StepTo(5)));
        public DelegateCommand SaveDimensionCommand => _saveDimensionCommand ?? (_saveDimensionCommand = new DelegateCommand(OnSaveDimensionCommand));
        public DelegateCommand GenerateDimensionScriptsCommand => _generateDimensionScriptsCommand ?? (_generateDimensionScriptsCommand = new DelegateCommand(OnGenerateDimensionScriptsCommand));
        public DelegateCommand DeleteDimensionCommand => _deleteDimensionCommand ?? (_deleteDimensionCommand = new DelegateCommand(OnDeleteDimensionCommand));
        public DelegateCommand GenerateAllCommand => _generateAllCommand ?? (_generateAllCommand = new DelegateCommand(OnGenerateAllCommand));
        public DelegateCommand UpdateNowCommand => _updateNowCommand ?? (_updateNowCommand = new DelegateCommand(OnUpdateNowCommand));
        /// <summary>
        /// Private, because it is handed only to the progress view the update now task creates.
        /// </summary>
        private DelegateCommand CancelUpdateNowCommand => _cancelUpdateNowCommand ?? (_cancelUpdateNowCommand = new DelegateCommand(OnCancelUpdateNow));

        #endregion

        #region Model-specific parts

        /// <summary>
        /// These defaults do nothing. The model-specific subclasses override them.
        /// </summary>
        public virtual void CreateNewDimension()
        { }

        protected virtual void OnDeleteDimensionCommand()
        { }

        protected virtual void SaveDimensionConfiguration()
        { }

        protected virtual void GenerateDimensionScripts()
        { }

        protected virtual void ReloadDimensionsFromDataSource()
        { }

        /// <summary>
        /// Hands the dimensions marked for update now to the update service.
        /// </summary>
        protected virtual void CollectSelectedDimensions()
        {
            // Only items whose UpdateNow box is checked are handed over, as a new list of their
            // dimension objects.
            UpdateDimensionsService.AddObjectsToUpdate(DimensionsList.Where(x => x.UpdateNow).Select(x => x.DimensionObject).ToList(), null);
        }

        #endregion

        #region Command handlers

        /// <summary>
        /// Shared start of every command: marks the task as started, shows the info message and the
        /// info column, and closes the logger's info panel.
        /// </summary>
        private void StartTask(string title, string description)
        {
            OnTaskStarted(false);
            OnShowInfo(true, title, description);
            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();
        }

        private void OnSaveDimensionCommand()
        {
            if (SelectedDimension == null)
                return;

            StartTask("Saving ...", $"Saving '{SelectedDimension.BI4Name}' dimension configuration.");
            // The success message reads SelectedDimension when the task finishes, not when it
            // starts. Any error goes to the shared exception handler.
            Tasking = new TaskRunner(null, t => TaskFinished("Dimension saved", $"Dimension '{SelectedDimension.BI4Name}' has been successfully saved to the Wizard folder!"), null, DimensionsViewModelCommandsException);
            Tasking.AddQueue(SaveDimensionConfiguration);
            Tasking.Run(true);
        }

        private void OnGenerateDimensionScriptsCommand()
        {
            if (SelectedDimension == null)
                return;

            StartTask("Generating ...", $"Generating new scripts for the '{SelectedDimension.BI4Name}' dimension.");
            Tasking = new TaskRunner(null, t => TaskFinished("Scripts generated", $"Scripts for dimension '{SelectedDimension.BI4Name}' have been successfully generated!"), null, DimensionsViewModelCommandsException);
            Tasking.AddQueue(GenerateDimensionScripts);
            Tasking.Run(true);
        }

        private void OnGenerateAllCommand()
        {
            // Generate all does not depend on the selection: the parent's wizard data sources
            // generate the scripts of every dimension.
            StartTask("Generating all ...", "New scripts are being generated for all custom dimensions.");
            Tasking = new TaskRunner(null, t => TaskFinished("Generate all finished", "All dimension configurations have been saved to the Wizard folder and their scripts generated!"), null, DimensionsViewModelCommandsException);
            Tasking.AddQueue(() => Parent.WizardDataSources.GenerateAllDimensionsScripts());
            Tasking.Run(true);
        }

        /// <summary>
        /// Updates the dimensions marked for update now; the progress view's cancel button stops
        /// it.
        /// </summary>
        private void OnUpdateNowCommand()
        {
            if (!IsUpdateNowEnabled)
                return;

            StartTask("Updating ...", "Updating the selected dimensions.");
            // The service's list is cleared first, so dimensions left over from an earlier run are
            // not updated again.
            UpdateDimensionsService.ClearObjectsToUpdate();
            CollectSelectedDimensions();
            // Update now, unlike the other commands, gets a progress view wired to the cancel
            // command, plus its own finish, cancel and error callbacks.
            Tasking = new TaskRunner(HelpClasses.ProgressHelper.GetMainProgress(CancelUpdateNowCommand), UpdateNowFinished, UpdateNowCanceled, UpdateNowException);
            Tasking.AddQueue(UpdateDimensionsService.ExecuteUpdateNow);
            Tasking.Run(true);
        }

        private void OnCancelUpdateNow()
        {
            // Only a running task is cancelled. A click with nothing running does nothing.
            if (Tasking != null && Tasking.IsExecuting)
            {
                Tasking.Cancel();
                LoggerService.LogInfo("INFO_0", true);
            }
        }

        private void UpdateNowFinished(object t)
        {
            UpdateDimensionsService.ClearObjectsToUpdate();
            TaskFinished("Update finished", "Dimensions have been successfully updated.");
        }

        private void UpdateNowCanceled(object t)
        {
            // A cancel goes through neither TaskFinished nor the exception handler, so it resets
            // the executing flag and the task state itself.
            IsExecuting = false;
            UpdateDimensionsService.ClearObjectsToUpdate();
            OnTaskExecuted(false);
            OnShowInfo(true, "Update Now canceled", "");
        }

        /// <summary>
        /// The service's list is cleared before the shared error handling, so a failed run leaves
        /// nothing queued.
        /// </summary>
        private void UpdateNowException(object exception)
        {
            UpdateDimensionsService.ClearObjectsToUpdate();
            DimensionsViewModelCommandsException(exception);
        }

        private void TaskFinished(string title, string message)
        {
            OnTaskExecuted(false);
            RefreshGenerateAll();
            OnShowInfo(true, title, message);
        }

        protected void DeleteDimensionFinished(object t)
        {
            // The name is read before the item is removed, because removal clears the selection
            // and with it the parent's managed dimension.
            string dimName = SelectedDimension != null ? SelectedDimension.BI4Name : string.Empty;
            RemoveSelectedDimensionFromDimensionsList();
            RefreshDimensionsCollectionSource();
            RefreshUpdateNowButton();
            TaskFinished("Dimension deleted", $"Dimension {dimName} has been successfully deleted with its scripts!");
        }

        /// <summary>
        /// The exception is written to the log first, then the task state and info message are
        /// reset, and then the error is shown to the user.
        /// </summary>
        protected void DimensionsViewModelCommandsException(object exception)
        {
            LoggerService.LogMessage(exception);
            OnTaskExecuted(false);
            OnShowInfo(false, "", "");
            LoggerService.ShowError(exception);
        }

        #endregion

        #region Helpers

        protected void ClearDimensionScripts(string dimensionId)
        {
            FileHelper.DeleteWizardDimensionScripts(Parent.Instance.InstancePath, dimensionId, CurrentInstanceTargetMode);
        }

        protected void RemoveSelectedDimensionFromDimensionsList()
        {
            if (SelectedDimensionItem != null)
                DimensionsList.Remove(SelectedDimensionItem);

            // Cleared even when no item was selected. Through the setter this also clears the
            // parent's managed dimension and refreshes the buttons.
            SelectedDimensionItem = null;
        }

        protected void RefreshDimensionsCollectionSource()
        {
            DimensionsCollection.Source = DimensionsList;
            if (DimensionsCollection.View != null)
                DimensionsCollection.View.Refresh();
        }

        public void FilterDimensions()
        {
            if (DimensionsCollection.View != null)
            {
                // Same rule as the MDX measure filter: an empty filter removes filtering;
                // otherwise the match is a case-insensitive substring of the name.
                if (string.IsNullOrEmpty(DimensionFilter)) DimensionsCollection.View.Filter = null;
                else DimensionsCollection.View.Filter = new Predicate<object>(x => (x as CustomizationDimensionItem).DimensionObject.BI4Name.ToLowerInvariant().Contains(DimensionFilter.ToLowerInvariant()));
                DimensionsCollection.View.Refresh();
            }
        }

        public void RefreshUpdateNowButton()
        {
            OnPropertyChanged("IsUpdateNowEnabled");
        }

        protected void RefreshGenerateAll()
        {
            OnPropertyChanged("CanGenerateAll");
        }

        protected virtual void RefreshCommandButtonsProperties()
        {
            OnPropertyChanged("IsDimensionSelected");
            OnPropertyChanged("IsDimensionNameValid");
            OnPropertyChanged("CanEditDimension");
            OnPropertyChanged("CanEditHierarchies");
        }

        #endregion

        #region IWizardViewModel

        /// <summary>
        /// Reloading can change the list, so the generate all and update now buttons are refreshed
        /// afterwards.
        /// </summary>
        public virtual void ReloadDimensionsForGUI()
        {
            ReloadDimensionsFromDataSource();
            RefreshGenerateAll();
            RefreshUpdateNowButton();
        }

        public virtual void OnSelected()
        {
            // Entering the step always clears the filter and shows every dimension again.
            DimensionFilter = string.Empty;
            FilterDimensions();
            RefreshCommandButtonsProperties();
            RefreshGenerateAll();
            RefreshUpdateNowButton();
            OnPropertyChanged("CurrentInstanceTargetMode");
            OnShowInfo(false, "", "");
        }

        /// <summary>
        /// This step has no wizard action of its own and always returns null.
        /// </summary>
        public virtual bool? Execute()
        {
            return null;
        }

        /// <summary>
        /// Goes through the SelectedDimensionItem setter, so the parent's managed dimension and the
        /// buttons are reset too.
        /// </summary>
        public virtual void Reset()
        {
            SelectedDimensionItem = null;
        }

        #endregion
    }
}
