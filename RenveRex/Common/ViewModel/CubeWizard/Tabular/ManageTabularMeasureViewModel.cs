/*
 * Runs the cube wizard step that manages the measures of a tabular measure group, adding DAX
 * measures to the shared measure handling of the base class. The cube and measure group are read
 * from the wizard parent each time, so the item properties return null until the parent is
 * managing a tabular cube and measure group. DAX measures are shown through a filterable
 * CollectionViewSource. Its source and filter are reset together, and the list of measures ticked
 * for immediate update is emptied, whenever that list is refreshed. Ticked measures are handed to
 * the imported update service and run on a TaskRunner. Its finish, cancel and error callbacks each
 * restore the UI and clear the service's queue.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Common.View.CubeWizard;
using RenveRex.Common.ViewModel.CubeWizard.Core;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.CubeWizard.Tabular
{
    [ViewExport(typeof(ManageTabularMeasureViewModel))]
    public partial class ManageTabularMeasureViewModel : ManageMeasureViewModelCore, ITabularCubeWizardViewModel
    {                        
        // Dax measures       
        private CollectionViewSource _daxMeasureItemsCollection = null;
        /// <summary>
        /// Created on first read and then kept. Only its Source is replaced, in
        /// RefreshDaxMeasuresSource, so bindings to it stay attached to the same object.
        /// </summary>
        public CollectionViewSource DaxMeasureItemsCollection
        {
            get
            {
                if (_daxMeasureItemsCollection == null)
                    _daxMeasureItemsCollection = new CollectionViewSource();

                return _daxMeasureItemsCollection;
            }
        }

        private DaxMeasureObject _selectedDaxMeasureObject = null;
        public DaxMeasureObject SelectedDaxMeasureObject
        {
            get { return _selectedDaxMeasureObject; }
            set
            {
                _selectedDaxMeasureObject = value;
                // IsDaxMeasureObjectSelected is derived from this property, so its change is
                // raised here too; without that, bindings to the flag would go stale.
                OnPropertyChanged("SelectedDaxMeasureObject");
                OnPropertyChanged("IsDaxMeasureObjectSelected");
            }
        }
        /// <summary>
        /// Null rather than empty when no tabular measure group is managed or it has no DAX
        /// collection, so every caller tests for null before enumerating.
        /// </summary>
        private IEnumerable<DaxMeasureObject> DaxMeasureItems => SelectedMeasureGroup != null && SelectedMeasureGroup.DaxMeasureObjects != null ? SelectedMeasureGroup.DaxMeasureObjects : null;

        /// <summary>
        /// Matched case-insensitively as a substring of each DAX measure's BI4Name; the initial
        /// empty string matches every measure.
        /// </summary>
        private string _daxMeasureFilter = string.Empty;
        public bool IsDaxMeasureObjectSelected => SelectedDaxMeasureObject != null;

        /// <summary>
        /// DAX measures ticked for update now. OnDaxUpdateNowClicked keeps it free of duplicates,
        /// and RefreshDaxMeasuresSource empties it on every refresh.
        /// </summary>
        private List<DaxMeasureObject> MeasuresToUpdate { get; set; } = new List<DaxMeasureObject>();

        public bool IsDaxMeasuresUpdateNowEnabled => MeasuresToUpdate.Any();

        /// <summary>
        /// Unlike the custom and extended lists, an empty measure list is also reported as null, so
        /// a group with zero measures counts as having none in CanGoToNextStep.
        /// </summary>
        protected override IEnumerable<IMeasureObject> MeasureItems => SelectedMeasureGroup != null && SelectedMeasureGroup.MeasureObjects != null && SelectedMeasureGroup.MeasureObjects.Count > 0 ? SelectedMeasureGroup.MeasureObjects : null;
        protected override IEnumerable<IMeasureObject> CustomMeasureItems => SelectedMeasureGroup != null && SelectedMeasureGroup.CustomMeasureObjects != null ? SelectedMeasureGroup.CustomMeasureObjects : null;
        protected override IEnumerable<IExtendedMeasureObject> ExtendedMeasureItems => SelectedMeasureGroup != null && SelectedMeasureGroup.ExtendedMeasures != null ? SelectedMeasureGroup.ExtendedMeasures : null;

        private IEnumerable<TabularMeasureAgregateFunction> _measureOperationsCollection = null;
        public IEnumerable<TabularMeasureAgregateFunction> MeasureOperationsCollection
        {
            get
            {
                // Built once, keeping only the seven listed aggregations out of all
                // TabularMeasureAgregateFunction values, in the order Enum.GetValues returns them.
                if (_measureOperationsCollection == null)
                    _measureOperationsCollection = Enum.GetValues(typeof(TabularMeasureAgregateFunction)).Cast<TabularMeasureAgregateFunction>().Where(op =>
                    op == TabularMeasureAgregateFunction.Sum ||
                    op == TabularMeasureAgregateFunction.Count ||
                    op == TabularMeasureAgregateFunction.Average ||
                    op == TabularMeasureAgregateFunction.Max ||
                    op == TabularMeasureAgregateFunction.Min ||
                    op == TabularMeasureAgregateFunction.DistinctCount ||
                    op == TabularMeasureAgregateFunction.DistinctCountNoBlank);

                return _measureOperationsCollection;
            }
        }

        private DelegateCommand<IMeasureObjectBase> _showTabularMeasureDisplayFolders = null;
        public DelegateCommand<IMeasureObjectBase> ShowTabularMeasureDisplayFolders
        {
            get
            {
                if (_showTabularMeasureDisplayFolders == null)
                    _showTabularMeasureDisplayFolders = new DelegateCommand<IMeasureObjectBase>(this.OnShowTabularMeasureDisplayFolders);

                return _showTabularMeasureDisplayFolders;
            }
        }

        private DelegateCommand _updateDaxMeasuresCommand = null;
        public DelegateCommand UpdateDaxMeasuresCommand
        {
            get
            {
                if (_updateDaxMeasuresCommand == null)
                    _updateDaxMeasuresCommand = new DelegateCommand(this.OnUpdateDaxMeasuresCommand);

                return _updateDaxMeasuresCommand;
            }
        }

        private DelegateCommand _cancelUpdateNowCommand = null;
        /// <summary>
        /// Private because its only use is as the cancel action of the progress view built in
        /// OnUpdateDaxMeasuresCommand.
        /// </summary>
        private DelegateCommand CancelUpdateNowCommand
        {
            get
            {
                if (_cancelUpdateNowCommand == null)
                    _cancelUpdateNowCommand = new DelegateCommand(this.OnCancelUpdateNow);

                return _cancelUpdateNowCommand;
            }
        }

        public override IEnumerable<IDisplayFolder> AvailableDisplayFolders => SelectedCube != null && SelectedCube.DisplayFolderObjects != null ? SelectedCube.DisplayFolderObjects : null;

        /// <summary>
        /// The as cast yields null when the parent is managing a cube that is not a
        /// TabularCubeObject, so this is null in that case too.
        /// </summary>
        private TabularCubeObject SelectedCube => Parent != null && Parent.CubeObjectManaging != null ? Parent.CubeObjectManaging as TabularCubeObject : null;

        private TabularMeasureGroupObject SelectedMeasureGroup => Parent != null && Parent.MeasureGroupObjectManaging != null ? Parent.MeasureGroupObjectManaging as TabularMeasureGroupObject : null;

        /// <summary>
        /// The measure group's BI4Name is what the base class receives as the group id.
        /// </summary>
        public override string SelectedMeasureGroupId => SelectedMeasureGroup != null ? SelectedMeasureGroup.BI4Name : null;

        /// <summary>
        /// Holds the runner of the latest update so that OnCancelUpdateNow can check and cancel it;
        /// each update replaces it.
        /// </summary>
        protected RenveRex.TaskNew.TaskRunner Tasking { get; set; }

        /// <summary>
        /// Filled in by MEF composition through the Import attribute.
        /// </summary>
        [Import(typeof(IUpdateMeasuresService))]
        protected IUpdateMeasuresService UpdateMeasuresService { get; set; }

        protected override void RefreshMeasuresCollection(string collection = "")
        {
            // Only the "dax" key is handled here; any other key, including the empty default, goes
            // to the base class.
            switch (collection)
            {
                case "dax":
                    RefreshDaxMeasuresSource(DaxMeasureItems);
                    break;
                default:
                    base.RefreshMeasuresCollection(collection);
                    break;

            }
        }

        protected override void RefreshAllMeasuresSources()
        {
            base.RefreshAllMeasuresSources();
            // The base sources are rebuilt first, then the DAX list, which also drops any pending
            // update-now ticks.
            RefreshDaxMeasuresSource(this.DaxMeasureItems);
        }

        protected override void RefreshMeasures()
        {
            // The BI4Name of each DAX measure is recomputed before the base class refreshes the
            // other measures.
            if (DaxMeasureItems != null)
            {
                foreach (var measure in DaxMeasureItems)
                    measure.RefreshBI4Name();
            }

            base.RefreshMeasures();
        }

        public ManageTabularMeasureViewModel()
        {
        }

        private void OnShowTabularMeasureDisplayFolders(IMeasureObjectBase measureObject)
          {
              // Opens the display folder dialog modally, owned by the main window, with the
              // measure group, the cube's display folders and the current target mode.
              MeasureDisplayFoldersWindow win = new MeasureDisplayFoldersWindow(measureObject, SelectedMeasureGroup, this.AvailableDisplayFolders, this.CurrentInstanceTargetMode, Parent.App.MainWindow);
              win.ShowDialog();
          }

        protected override void UseOnAnalysisClicked(IMeasureObject measureObject)
        {
            DataColumnMeasureObjectBase dcmo = measureObject as DataColumnMeasureObjectBase;
            // A measure unticked for analysis is removed from the group's analytical measures. The
            // extended-measure list is rebuilt only when RemoveMeasureObjectExtendedMeasures
            // returns true. Otherwise the measure is added as analytical.
            if (dcmo != null && !dcmo.UseOnAnalysis)
            {
                SelectedMeasureGroup.RemoveAnalyticalMeasure(dcmo);
                if (SelectedMeasureGroup.RemoveMeasureObjectExtendedMeasures(dcmo))
                    RefreshMeasuresCollection("ext");
            }
            else
                SelectedMeasureGroup.AddAnalyticalMeasure(dcmo);
        }

        #region DAX measure commands

        private void RefreshDaxMeasuresSource(IEnumerable<DaxMeasureObject> source)
        {
            // Replacing Source makes WPF build a new View, which is why the filter is applied
            // again at the end.
            this.DaxMeasureItemsCollection.Source = source;

            // Pending update-now ticks are dropped on every refresh, and the button's enabled
            // state is raised so it turns off.
            MeasuresToUpdate.Clear();
            OnPropertyChanged("IsDaxMeasuresUpdateNowEnabled");

            this.FilterDaxMeasures();
        }

        internal void RemoveDisplayFolderOnDaxMeasure()
        {
            if (SelectedDaxMeasureObject != null)
                SelectedDaxMeasureObject.MeasureDisplayFolderObjects = null;
        }

        internal void OnDaxMeasureFilterTextChanged(string text)
        {
            _daxMeasureFilter = text;
            FilterDaxMeasures();
        }

        private void FilterDaxMeasures()
        {
            // View is null while Source is null, in which case no filter is set.
            if (this.DaxMeasureItemsCollection.View != null)
            {
                // Both sides are lower-cased before Contains. For example, the filter "sal" keeps
                // a measure named "Total Sales", and an empty filter keeps everything.
                this.DaxMeasureItemsCollection.View.Filter = (x) => ((DaxMeasureObject)x).BI4Name.ToLowerInvariant().Contains(_daxMeasureFilter.ToLowerInvariant());
                this.DaxMeasureItemsCollection.View.Refresh();
            }
        }

        internal void OnDaxMeasureNameChanged()
        {
            if (SelectedDaxMeasureObject != null)
            {
                // An invalid name sets CanGoNext to false. A valid one runs RefreshMeasures, which
                // recomputes every DAX BI4Name and then the base measures.
                if (SelectedDaxMeasureObject.NameState != CustomizationObjectState.OK)
                    CanGoNext = false;
                else
                    RefreshMeasures();
            }
        }

        internal void ShowDaxMeasureExpression()
        {
            if (SelectedDaxMeasureObject != null)
            {
                // The dialog receives all tables of the tabular model. The expression is written
                // back only when ShowDialog returns true, so cancelling leaves it unchanged.
                MeasureSqlExpressionWindow win = new MeasureSqlExpressionWindow(SelectedDaxMeasureObject.Expression, Parent.DataSource.TabularDatabaseObject.ModelObject.AllTables, Parent.App.MainWindow);
                if (win.ShowDialog() == true)
                {
                    SelectedDaxMeasureObject.Expression = win.ViewModel.Expression;
                }
            }
        }

        internal void OnAddDaxMeasure()
        {
            if (SelectedMeasureGroup != null)
            {
                // The dialog gets the same "dax" key the refresh switch uses. After OK the new
                // object becomes the selection, although the as cast leaves it null if it is not a
                // DaxMeasureObject. The list and the names are then rebuilt.
                AddCustomMeasureWindow win = new AddCustomMeasureWindow(SelectedMeasureGroup, "dax", Parent.App.MainWindow);
                if (win.ShowDialog() == true)
                {
                    SelectedDaxMeasureObject = win.ViewModel.CustomMeasureObject as DaxMeasureObject;
                    RefreshMeasuresCollection("dax");
                    RefreshMeasures();
                }
            }
        }

        internal void OnRemoveDaxMeasure()
        {
            if (SelectedMeasureGroup != null && SelectedDaxMeasureObject != null)
            {
                // When RemoveDaxMeasureObject returns true, the extended-measure list is rebuilt
                // as well.
                if (SelectedMeasureGroup.RemoveDaxMeasureObject(SelectedDaxMeasureObject))
                    RefreshMeasuresCollection("ext");

                // The selection is cleared before the DAX list is rebuilt, so it never refers to
                // the removed measure.
                SelectedDaxMeasureObject = null;
                RefreshMeasuresCollection("dax");
                RefreshMeasures();
            }
        }

        internal void OnDaxUpdateNowClicked(object daxMeasure, bool? isChecked)
        {
            DaxMeasureObject dmo = daxMeasure as DaxMeasureObject;
            // An indeterminate (null) checkbox state, or an object that is not a DaxMeasureObject,
            // is ignored. Ticking adds the measure only if absent and unticking removes it only if
            // present, so repeated events leave the list unchanged.
            if (dmo != null && isChecked != null)
            {
                if (isChecked.Value && !MeasuresToUpdate.Contains(dmo))
                    MeasuresToUpdate.Add(dmo);
                else if (!isChecked.Value && MeasuresToUpdate.Contains(dmo))
                    MeasuresToUpdate.Remove(dmo);

                OnPropertyChanged("IsDaxMeasuresUpdateNowEnabled");
            }
        }

        /// <summary>
        /// Sends the DAX measures checked for update now, of the selected measure group, to
        /// Analysis Services; the progress view's cancel button stops it.
        /// </summary>
        private void OnUpdateDaxMeasuresCommand()
        {
            // Nothing runs without a managed measure group and at least one ticked measure.
            if (SelectedMeasureGroup == null || !MeasuresToUpdate.Any())
                return;

            // The view is put into its busy state and the info column and info panel are shown
            // before any work is queued.
            OnTaskStarted(false);
            OnShowInfo(true, "Updating ...", $"Updating DAX measures of '{SelectedMeasureGroup.BI4Name}'.");
            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();

            // The service queue is cleared first so that only this group's ticked measures are
            // sent. ToList hands the service a new list, so later ticks do not change the running
            // job.
            UpdateMeasuresService.ClearObjectsToUpdate();
            UpdateMeasuresService.AddObjectsToUpdate(SelectedMeasureGroup, MeasuresToUpdate.ToList());
            // The progress view gets CancelUpdateNowCommand as its cancel action; the three
            // callbacks handle success, cancellation and an exception.
            Tasking = new TaskNew.TaskRunner(ProgressHelper.GetMainProgress(CancelUpdateNowCommand), UpdateNowFinished, UpdateNowCanceled, UpdateNowException);
            Tasking.AddQueue(UpdateMeasuresService.ExecuteUpdateNow);
            Tasking.Run(true);
        }

        // Update Analysis Services DAX Measures
        private void OnCancelUpdateNow()
        {
            // Cancel acts only while the runner is executing, so a click after the run has ended
            // does nothing.
            if (Tasking.IsExecuting)
            {
                Tasking.Cancel();
                LoggerService.LogInfo("INFO_0", true);
            }
        }

        /// <summary>
        /// The finished, canceled and exception handlers each leave the busy state and clear the
        /// service queue. They differ only in what is logged and which info message is shown.
        /// </summary>
        private void UpdateNowFinished(object t)
        {
            LoggerService.LogInfo("INFO_WIZ_33", true);

            OnTaskExecuted(false);
            string message = "Measures have been successfully updated.";
            OnShowInfo(true, $"Update finished", $"{message}");

            UpdateMeasuresService.ClearObjectsToUpdate();
        }

        private void UpdateNowCanceled(object t)
        {
            LoggerService.LogInfo("INFO_WIZ_37", true);
            // Unlike the other two handlers, the canceled path also resets IsExecuting directly.
            this.IsExecuting = false;
            OnTaskExecuted(false);
            OnShowInfo(true, "Update Now canceled", $"");
            UpdateMeasuresService.ClearObjectsToUpdate();
        }

        private void UpdateNowException(object exception)
        {
            OnTaskExecuted(false);
            // The info message is hidden, and the exception is reported through the logger's error
            // display instead.
            OnShowInfo(false, "", "");
            LoggerService.ShowError(exception);

            UpdateMeasuresService.ClearObjectsToUpdate();
        }

        #endregion

        #region other command events

        protected override bool CanGoToNextStep()
        {
            // Moving on requires at least one regular, custom or DAX measure, and every measure in
            // each non-empty list must have a name in the OK state; extended measures are not
            // checked. For example, two valid regular measures plus one DAX measure with a bad
            // name gives false.
            bool existMeasures = MeasureItems != null && MeasureItems.Any();
            bool existCustomMeasures = CustomMeasureItems != null && CustomMeasureItems.Any();
            bool existDaxMeasures = DaxMeasureItems != null && DaxMeasureItems.Any();

            if (existMeasures || existCustomMeasures || existDaxMeasures)
            {
                if (existMeasures && MeasureItems.Any(x => ((IWizValidator)x).NameState != CustomizationObjectState.OK))
                    return false;
                else if (existCustomMeasures && CustomMeasureItems.Any(x => ((IWizValidator)x).NameState != CustomizationObjectState.OK))
                    return false;
                else if (existDaxMeasures && DaxMeasureItems.Any(x => x.NameState != CustomizationObjectState.OK))
                    return false;
                else
                    return true;
            }
            else
                return false;
        }

        public override void OnSelected()
        {
            // The filter text is cleared before the base step selection runs, so any DAX filtering
            // during that call matches every measure.
            _daxMeasureFilter = string.Empty;

            base.OnSelected();
        }

        public override void Reset()
        {
            base.Reset();
            // The DAX selection is cleared after the base reset, and its setter raises both change
            // notifications for the bindings.
            SelectedDaxMeasureObject = null;
        }

        #endregion
    }
}
