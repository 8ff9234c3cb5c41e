/*
 * Drives a wizard step that customizes analysis dimensions, keeping two lists: DimensionsList for
 * dimensions under customization and StdDimensionsList for standard dimensions that can be taken
 * over. Each list is shown through a CollectionViewSource, and ReloadDimensionsForGUI fills both
 * from Parent.DataSource.AnalysisDatabaseObject. ManageStdDimension converts a standard dimension
 * and moves it into DimensionsList. Deleting either removes a dimension from the model and cube
 * measure groups, or returns an overridden standard dimension to the standard list; either job
 * runs as a TaskRunner queue with a completion callback. Script generation rebuilds and checks the
 * selected dimension before saving its configuration and scripts, and file and access errors are
 * rethrown as WizardException with a code and method label.
 */
using RenveRex.Utility;
using RenveRex.TaskNew;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System;
using System.Linq;
using System.Windows.Data;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Utility.Exceptions;
using RenveRex.Data;
using RenveRex.Common.View.DimensionWizard;
using RenveRex.Model.Enums;
using RenveRex.Model.UI;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Common.ViewModel.DimensionWizard.Core;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model;

namespace RenveRex.Common.ViewModel.DimensionWizard
{
    [ViewExport(typeof(DimensionsViewModel))]
    public class DimensionsViewModel : DimensionsViewModelCore, IDimensionWizardViewModel
    {
        #region Private members

        private List<CustomizationDimensionItem> _dimensionsList = null;
        /// <summary>
        /// Backing view source for StdDimensionsCollection, created on first access.
        /// </summary>
        private CollectionViewSource _stdDimensionsViewSource = null;
        /// <summary>
        /// Standard dimensions offered for takeover; assigned in the constructor, so Clear and Add
        /// in the reload methods never see null.
        /// </summary>
        private List<DimensionObject> _stdDimensionsList = null;
        private DimensionObject _selectedStdDimension;
        /// <summary>
        /// Filter text for the standard list; an empty string means no filter in
        /// FilterStdDimensions.
        /// </summary>
        private string _stdDimensionFilter = string.Empty;

        #endregion

        #region Public properties
        /// <summary>
        /// Yields null when there is no parent, nothing is being managed, or the managed object is
        /// not a DimensionObject, because of the as cast.
        /// </summary>
        public DimensionObject SelectedDimension
        {
            get { return ((Parent == null) || (Parent.DimensionObjectManaging == null)) ? null : Parent.DimensionObjectManaging as DimensionObject; }
        }

        public CollectionViewSource StdDimensionsCollection
        {
            get
            {
                // Created once with an ascending BI4Name sort, so the bound view is sorted
                // whatever order StdDimensionsList is filled in.
                if (_stdDimensionsViewSource == null)
                {
                    _stdDimensionsViewSource = new CollectionViewSource();
                    _stdDimensionsViewSource.SortDescriptions.Add(new SortDescription("BI4Name", ListSortDirection.Ascending));
                }
                return _stdDimensionsViewSource;
            }
        }

        private List<DimensionObject> StdDimensionsList
        {
            get { return _stdDimensionsList; }
            set { _stdDimensionsList = value; }
        }

        public DimensionObject SelectedStdDimension
        {
            get
            {
                return _selectedStdDimension;
            }

            // IsStdDimensionSelected is derived from this value, so its change is raised here as
            // well.
            set
            {
                _selectedStdDimension = value;
                OnPropertyChanged("SelectedStdDimension");
                OnPropertyChanged("IsStdDimensionSelected");
            }
        }

        /// <summary>
        /// Setting the text does not apply it; FilterStdDimensions has to be called to rebuild the
        /// view filter.
        /// </summary>
        public string StdDimensionFilter
        {
            get { return _stdDimensionFilter; }
            set { _stdDimensionFilter = value; OnPropertyChanged("StdDimensionFilter"); }
        }

        /// <summary>
        /// The &amp;&amp; short-circuit means SelectedDimension is only dereferenced once
        /// IsDimensionSelected is true; Date dimensions are never editable.
        /// </summary>
        public override bool CanEditDimension => IsDimensionSelected && SelectedDimension.CustomizationType != CustomizationType.Date;
        /// <summary>
        /// Same Date exclusion, gated on IsDimensionNameValid instead of selection.
        /// </summary>
        public override bool CanEditHierarchies => IsDimensionNameValid && SelectedDimension.CustomizationType != CustomizationType.Date;
        public bool IsStdDimensionSelected => SelectedStdDimension != null;

        /// <summary>
        /// Enabled when at least one listed dimension has a customization type other than Standard.
        /// </summary>
        public override bool CanGenerateAll => DimensionsList != null &&
                                               DimensionsList.Any(x =>
                                                   x.DimensionObject != null && (x.DimensionObject as DimensionObject).CustomizationType !=
                                                   CustomizationType.Standard);

        #endregion

        #region Commands

        /// <summary>
        /// Built on first read of ManageStdDimensionCommand and reused afterwards.
        /// </summary>
        DelegateCommand _manageStdDimensionCommand = null;
        #endregion

        #region Constructor

        public DimensionsViewModel() : base()
        {
            StdDimensionsList = new List<DimensionObject>();
        }
        #endregion


        #region Private methods
        /// <summary>
        /// Does nothing without a selection or a Yes answer. A CustomOverridenDimFromTable
        /// dimension is queued to ReturnCustomOverridenToStd with CustomOverridenReturnedToStd as
        /// completion; any other type is queued to DeleteDimension with DeleteDimensionFinished.
        /// Both report errors through DimensionsViewModelCommandsException.
        /// </summary>
        protected override void OnDeleteDimensionCommand()
        {
            // Hides any earlier info message before the confirmation prompt.
            OnShowInfo(false, "", "");

            if (SelectedDimension != null)
            {
                if (WindowMessage.ShowTaskWarning("Do you really want to delete this dimension?", null, "",
                        false, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // The info panel and column are shown before the task starts so the progress
                    // message is visible while the queued work runs.
                    OnTaskStarted(false);
                    OnShowInfo(true, "Deleting ...", "Deleting " + SelectedDimension.BI4Name + " dimension with related scripts.");
                    Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
                    Parent.InfoPanel.Visibility = Visibility.Visible;
                    Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

                    if (SelectedDimension.CustomizationType == CustomizationType.CustomOverridenDimFromTable)
                    {
                        Tasking = new TaskRunner(null, CustomOverridenReturnedToStd, null, DimensionsViewModelCommandsException);
                        Tasking.AddQueue(ReturnCustomOverridenToStd);
                        Tasking.Run(true);
                    }
                    else
                    {
                        Tasking = new TaskRunner(null, DeleteDimensionFinished, null, DimensionsViewModelCommandsException);
                        Tasking.AddQueue(DeleteDimension);
                        Tasking.Run(true);
                    }
                }
            }
        }
        public DelegateCommand ManageStdDimensionCommand
        {
            get { if (_manageStdDimensionCommand == null) _manageStdDimensionCommand = new DelegateCommand(ManageStdDimension); return _manageStdDimensionCommand; }
        }
        /// <summary>
        /// The dialog is modal; only a DialogResult of true adds an item, and the new item is
        /// selected after the view source is refreshed so it is already present in the view.
        /// </summary>
        public override void CreateNewDimension()
        {
            AddNewDimensionWindow windowAddDimension = new AddNewDimensionWindow
                                                                (Parent.DataSource.AnalysisDatabaseObject
                                                                , CurrentInstanceTargetMode
                                                                , Parent.DataSource.AvailableLanguages
                                                                , Parent.App.MainWindow);
            windowAddDimension.ShowDialog();

            if (windowAddDimension.DialogResult == true)
            {
                CustomizationDimensionItem dsItem = new CustomizationDimensionItem(windowAddDimension.ViewModel.NewDimensionObjectCore);
                DimensionsList.Add(dsItem);
                RefreshDimensionsCollectionSource();
                SelectedDimensionItem = dsItem;
            }
        }
        /// <summary>
        /// Removes scripts, then the configuration file, then the model object. If a file step
        /// throws, the dimension stays in the model and on the cubes.
        /// </summary>
        public void DeleteDimension()
        {
            try
            {
                ClearDimensionScripts(SelectedDimension.AnalyticalObjectId);

                FileHelper.DeleteWizardDimensionConfigurationFile(Parent.Instance.InstancePath, SelectedDimension.AnalyticalObjectId, CurrentInstanceTargetMode);
                // Looked up by ID among all dimension objects; when nothing matches, only the
                // scripts and configuration file are removed.
                var dimObject = Parent.DataSource.AnalysisDatabaseObject.DimensionObjects.Find(x => x.ID == SelectedDimension.ID);

                if (dimObject != null)
                {
                    Parent.DataSource.AnalysisDatabaseObject.RemoveDimensionObject(dimObject);
                    DeleteDimensionOnCubes(dimObject);
                }
            }
            catch (WizardException exc)
            {
                // Rethrows with this method's label; access errors map to ERROR_W12 and IO errors
                // to ERROR_W13, while other exception types pass through unchanged.
                throw new WizardException(exc.Code, exc.Message, exc.InnerException, "DimensionsViewModel.DeleteDimension");
            }
            catch (System.UnauthorizedAccessException exc)
            {
                throw new WizardException("ERROR_W12", exc.Message4BI(), exc.InnerException, "DimensionsViewModel.DeleteDimension");
            }
            catch (System.IO.IOException exc)
            {
                throw new WizardException("ERROR_W13", exc.Message4BI(), exc.InnerException, "DimensionsViewModel.DeleteDimension");
            }
        }

        /// <summary>
        /// Walks every measure group of every cube and, in each of five action-item collections,
        /// deselects deployed items whose DimensionObject compares equal to the deleted one. The
        /// tables-union and many-to-many collections are null-checked; the other three are iterated
        /// directly.
        /// </summary>
        private void DeleteDimensionOnCubes(DimensionObject dimObject)
        {
            foreach (CubeObject cube in Parent.DataSource.AnalysisDatabaseObject.CubeObjects)
            {
                foreach (MeasureGroupObject mgObject in cube.MeasureGroupObjects)
                {
                    foreach (CubeDimensionObjectFromRelation cdObject in mgObject.DimensionActionItemsFromRelation.Where(x => x.Deploy))
                    {
                        if (cdObject.DimensionObject == dimObject)
                        {
                            cdObject.DeselectActionItemWithoutDimensionObject();
                        }
                    }
                    foreach (CubeDimensionObjectFromOptionField cdObject in mgObject.DimensionActionItemsFromOptionField.Where(x => x.Deploy))
                    {
                        if (cdObject.DimensionObject == dimObject) cdObject.DeselectActionItemWithoutDimensionObject();
                    }
                    if (mgObject.DimensionActionItemsFromTablesUnion != null)
                    {
                        foreach (CubeDimensionObjectFromTablesUnion cdObject in mgObject.DimensionActionItemsFromTablesUnion.Where(x => x.Deploy))
                        {
                            if (cdObject.DimensionObject == dimObject) cdObject.DeselectActionItemWithoutDimensionObject();
                        }
                    }
                    if (mgObject.DimensionActionItemsManyToMany != null)
                    {
                        foreach (CubeDimensionObjectManyToMany cdObject in mgObject.DimensionActionItemsManyToMany.Where(x => x.Deploy))
                        {
                            if (cdObject.DimensionObject == dimObject) cdObject.DeselectActionItemWithoutDimensionObject();
                        }
                    }
                    foreach (CubeDimensionObjectCustom cdObject in mgObject.DimensionActionItemsCustom.Where(x => x.Deploy))
                    {
                        if (cdObject.DimensionObject == dimObject)
                        {
                            cdObject.DeselectActionItemWithoutDimensionObject();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// No-op when nothing is selected.
        /// </summary>
        protected override void SaveDimensionConfiguration()
        {
            if (SelectedDimension != null) SaveDimensionConfiguration(SelectedDimension);
        }

        /// <summary>
        /// Catch order matters: WizardException keeps its code, access and IO errors become
        /// ERROR_W12 and ERROR_W13, and any remaining exception becomes ERROR_W15.
        /// </summary>
        private void SaveDimensionConfiguration(DimensionObject dimObject)
        {
            if (dimObject != null)
            {
                try
                {
                    FileHelper.SaveWizardDimensionConfigurationFile(Parent.Instance.InstancePath, dimObject, CurrentInstanceTargetMode);
                }
                catch (WizardException exc)
                {
                    throw new WizardException(exc.Code, exc.Message4BI(), exc.InnerException, "DimensionsViewModel.SaveDimensionConfiguration");
                }
                catch (System.UnauthorizedAccessException exc)
                {
                    throw new WizardException("ERROR_W12", exc.Message4BI(), exc.InnerException, "DimensionsViewModel.SaveDimensionConfiguration");
                }
                catch (System.IO.IOException exc)
                {
                    throw new WizardException("ERROR_W13", exc.Message4BI(), exc.InnerException, "DimensionsViewModel.SaveDimensionConfiguration");
                }
                catch (Exception exc)
                {
                    throw new WizardException("ERROR_W15", exc.Message4BI(), exc.InnerException, "DimensionsViewModel.SaveDimensionConfiguration");
                }
            }
        }

        /// <summary>
        /// The dimension is rebuilt and its state checked before anything is written; a failed
        /// check throws ERROR_W32 and no configuration or scripts are saved. On success the
        /// execution plan is reloaded so it reflects the new scripts.
        /// </summary>
        protected override void GenerateDimensionScripts()
        {
            if (SelectedDimension != null)
            {
                try
                {
                    SelectedDimension.Rebuild();

                    if (!SelectedDimension.RefreshDimensionState())
                    {
                        throw new WizardException("ERROR_W32", "Dimension is not structured ok. Please check attributes configuration.", null, "DimensionsViewModel.GenerateDimensionScripts");
                    }

                    SaveDimensionConfiguration();
                    FileHelper.SaveWizardDimensionScripts(Parent.Instance.InstancePath, SelectedDimension, CurrentInstanceTargetMode);
                    Parent.ReloadSelectedProcessExecutionPlan();
                }
                catch (WizardException exc)
                {
                    // A WizardException keeps its original method name rather than this method's
                    // label.
                    throw new WizardException(exc.Code, exc.Message, exc.InnerException, exc.MethodName);
                }
                catch (System.UnauthorizedAccessException exc)
                {
                    throw new WizardException("ERROR_W12", exc.Message4BI(), exc.InnerException, "DimensionsViewModel.GenerateDimensionScripts");
                }
                catch (System.IO.IOException exc)
                {
                    throw new WizardException("ERROR_W13", exc.Message4BI(), exc.InnerException, "DimensionsViewModel.GenerateDimensionScripts");
                }
            }
        }

        /// <summary>
        /// The list is cleared first, so with no data source it ends empty but the view is still
        /// refreshed.
        /// </summary>
        protected override void ReloadDimensionsFromDataSource()
        {
            DimensionsList.Clear();
            if (Parent != null && Parent.DataSource != null && Parent.DataSource.AnalysisDatabaseObject != null)
            {
                var dimensions = Parent.DataSource.AnalysisDatabaseObject.GetManageableDimensions();

                foreach (DimensionObject dimObject in dimensions)
                {
                    // Deduplicates by BI4Name, so the first dimension returned wins; two
                    // dimensions both named Customer yield one item.
                    if (!DimensionsList.Select(x => x.DimensionObject.BI4Name).Contains(dimObject.BI4Name))
                        DimensionsList.Add(new CustomizationDimensionItem(dimObject));
                }
            }
            RefreshDimensionsCollectionSource();
        }

        private void RefreshStdDimensionsCollectionSource()
        {
            // The source is reassigned before the refresh so the view reflects the current list
            // object.
            StdDimensionsCollection.Source = StdDimensionsList;
            if (StdDimensionsCollection.Source != null)
                StdDimensionsCollection.View.Refresh();
        }

        /// <summary>
        /// Keeps only dimensions of exact type StdDimensionObject (subclasses fail the GetType
        /// test) that are Standard and have a DimensionModule. It skips four fixed
        /// AnalyticalObjectId values and deduplicates by AnalyticalObjectId.
        /// </summary>
        private void ReloadStdDimensionsFromDataSource()
        {
            StdDimensionsList.Clear();
            foreach (DimensionObject dimObject in Parent.DataSource.AnalysisDatabaseObject.DimensionObjects
                .Where(x => x.CustomizationType == CustomizationType.Standard && x.GetType() == typeof(StdDimensionObject) && (x as StdDimensionObject).DimensionModule != null))
            {
                if (dimObject.AnalyticalObjectId == "Date" || dimObject.AnalyticalObjectId == "DateTool" || dimObject.AnalyticalObjectId == "DataSource" ||
                    dimObject.AnalyticalObjectId == "Company") continue;
                if (!StdDimensionsList.Select(x => x.AnalyticalObjectId).Contains(dimObject.AnalyticalObjectId)) StdDimensionsList.Add(dimObject);
            }
            RefreshStdDimensionsCollectionSource();
        }

        /// <summary>
        /// Matches a case-insensitive substring of BI4Name: the filter cust keeps Customer. An
        /// empty filter removes filtering, and nothing happens while the view is still null.
        /// </summary>
        public void FilterStdDimensions()
        {
            if (StdDimensionsCollection.View != null)
            {
                if (string.IsNullOrEmpty(StdDimensionFilter)) StdDimensionsCollection.View.Filter = null;
                else StdDimensionsCollection.View.Filter = new Predicate<object>(x => ((x as DimensionObject).BI4Name.ToLowerInvariant().Contains(StdDimensionFilter.ToLowerInvariant())));
                StdDimensionsCollection.View.Refresh();
            }
        }

        /// <summary>
        /// Converts the selected standard dimension, adds it to DimensionsList if it is absent, and
        /// removes it from the standard list, refreshing each view only when its list changed.
        /// RefreshGenerateAll runs even when nothing is selected.
        /// </summary>
        private void ManageStdDimension()
        {
            if (SelectedStdDimension != null)
            {
                (SelectedStdDimension as StdDimensionObject).ChangeFromStdToCustomOverriden();

                if (!DimensionsList.Select(x => x.DimensionObject).Contains(SelectedStdDimension))
                {
                    DimensionsList.Add(new CustomizationDimensionItem(SelectedStdDimension));
                    RefreshDimensionsCollectionSource();
                }

                if (StdDimensionsList.Contains(SelectedStdDimension))
                {
                    StdDimensionsList.Remove(SelectedStdDimension);
                    RefreshStdDimensionsCollectionSource();
                }
            }

            RefreshGenerateAll();
        }

        /// <summary>
        /// Reverts the dimension, clears its scripts and deletes its configuration file; exceptions
        /// are rewrapped the same way as in DeleteDimension and carry the DeleteDimension label.
        /// </summary>
        private void ReturnCustomOverridenToStd()
        {
            try
            {
                if (SelectedDimension != null)
                {
                    (SelectedDimension as StdDimensionObject).ReturnFromCustomOverridenToStd();
                }

                ClearDimensionScripts(SelectedDimension.AnalyticalObjectId);

                FileHelper.DeleteWizardDimensionConfigurationFile(Parent.Instance.InstancePath, SelectedDimension.AnalyticalObjectId, CurrentInstanceTargetMode);
                RefreshGenerateAll();
            }
            catch (WizardException exc)
            {
                throw new WizardException(exc.Code, exc.Message, exc.InnerException, "DimensionsViewModel.DeleteDimension");
            }
            catch (System.UnauthorizedAccessException exc)
            {
                throw new WizardException("ERROR_W12", exc.Message4BI(), exc.InnerException, "DimensionsViewModel.DeleteDimension");
            }
            catch (System.IO.IOException exc)
            {
                throw new WizardException("ERROR_W13", exc.Message4BI(), exc.InnerException, "DimensionsViewModel.DeleteDimension");
            }
        }

        /// <summary>
        /// Completion callback for the revert task: the dimension goes back into the standard list
        /// before it is removed from DimensionsList.
        /// </summary>
        private void CustomOverridenReturnedToStd(object t)
        {
            if (!StdDimensionsList.Contains(SelectedDimension))
            {
                StdDimensionsList.Add(SelectedDimension);
                RefreshStdDimensionsCollectionSource();
            }

            // The name is read before removal so the message names the restored dimension.
            string dimName = SelectedDimension.BI4Name;
            RemoveSelectedDimensionFromDimensionsList();
            RefreshDimensionsCollectionSource();
            RefreshUpdateNowButton();
            OnTaskExecuted(false);
            OnShowInfo(true, "Dimension deleted", "Dimension " + dimName + " has been successfully restored with standard scripts!");
        }
        #endregion

        #region IDimensionWizardViewModel implementation

        /// <summary>
        /// The base reload runs first, then the standard list is rebuilt from the same data source.
        /// </summary>
        public override void ReloadDimensionsForGUI()
        {
            base.ReloadDimensionsForGUI();
            ReloadStdDimensionsFromDataSource();
        }

        /// <summary>
        /// Each time the step is selected the filter text is reset to empty; the view filter itself
        /// is only changed by FilterStdDimensions.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
            StdDimensionFilter = string.Empty;
        }
        #endregion
    }
}
