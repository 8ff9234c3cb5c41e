/*
 * Drives a wizard step where the user edits, saves, generates, deploys and processes partition
 * settings for tabular cubes. Init builds CubePartitions from the model's cubes and the data
 * source's saved settings, and fills the date column list. The cube being edited lives on
 * Parent.CubePartitionsManaging, so the selection, the enabled flags and MeasureGroupPartitions
 * all read through Parent. Each long-running command follows one sequence: mark the task started,
 * show a progress message, open the info panel, close the logger's info, then queue work on a
 * TaskRunner. That runner calls a matching Finished method on success or TaskException on failure.
 */
using RenveRex.Common.ViewModel.BaseClasses;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.CustomizationModuleRepository.Tabular.Partitions;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using RenveRex.RoboticTests;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace RenveRex.Common.ViewModel.PartitionsWizard
{
    /// <summary>
    /// Both enabled flags and the MeasureGroupPartitions list read through Parent, so Parent must
    /// be set before the view binds to them.
    /// </summary>
    [ViewExport(typeof(ManagePartitionsViewModel))]
    public class ManagePartitionsViewModel : PartitionsWizardStepViewModelBase, IPartitionsWizardViewModel, IWizardViewModel, IViewModel
    {
        /// <summary>
        /// The getter returns null while Parent is null, and the setter then discards the value but
        /// still raises all three notifications. Both enabled flags are derived from this value, so
        /// they must be re-announced whenever it changes.
        /// </summary>
        public TabularCubePartition SelectedCubePartitions
        {
            get { return Parent?.CubePartitionsManaging; }
            set
            {
                if (Parent != null)
                    Parent.CubePartitionsManaging = value;
                OnPropertyChanged(nameof(SelectedCubePartitions));
                OnPropertyChanged(nameof(IsDeploySelectedEnabled));
                OnPropertyChanged(nameof(IsProcessSelectedEnabled));
            }
        }
        /// <summary>
        /// True only when the selected cube has at least one fact partition with Deploy set. The
        /// deploy command itself gathers flagged partitions from every cube in CubePartitions, not
        /// only the selected one.
        /// </summary>
        public bool IsDeploySelectedEnabled { get { return SelectedCubePartitions != null && SelectedCubePartitions.FactPartitions.Any(x => x.Deploy == true); } }
        /// <summary>
        /// Same test as IsDeploySelectedEnabled, applied to the Process flag of the selected cube's
        /// fact partitions.
        /// </summary>
        public bool IsProcessSelectedEnabled { get { return SelectedCubePartitions != null && SelectedCubePartitions.FactPartitions.Any(x => x.Process == true); } }
        public ObservableCollection<TabularCubePartition> CubePartitions { get; set; } = new ObservableCollection<TabularCubePartition>();
        public ObservableCollection<TabularFactTablePartition> MeasureGroupPartitions { get; set; } = new ObservableCollection<TabularFactTablePartition>();
        /// <summary>
        /// Init fills this list with the source column names of the data columns in the "Date"
        /// dimension's table.
        /// </summary>
        public ObservableCollection<string> AvailableDateSourceColumns { get; } = new ObservableCollection<string>();

        /// <summary>
        /// The three services are set by MEF composition and stay null until this instance is
        /// composed.
        /// </summary>
        [Import(typeof(IUpdateFactsService))]
        private IUpdateFactsService UpdateFactsService { get; set; }

        [Import(typeof(IDeploymentService))]
        private IDeploymentService DeploymentService { get; set; }

        [Import(typeof(IProcessService))]
        private IProcessService ProcessService { get; set; }

        /// <summary>
        /// Hides the wizard's navigation buttons for this step.
        /// </summary>
        public ManagePartitionsViewModel()
        {
            TabCaption = "Manage Partitions";
            WizardButtonsVisible = System.Windows.Visibility.Hidden;
        }

        #region Commands

        #region Properties

        /// <summary>
        /// Every command below is created on the first read of its property and then cached, so
        /// each binding receives the same instance.
        /// </summary>
        DelegateCommand _cubesSourceUpdatedCommand = null;
        /// <summary>
        /// Rebuilds MeasureGroupPartitions from whichever cube Parent currently marks as being
        /// managed.
        /// </summary>
        public DelegateCommand CubesSourceUpdatedCommand
        {
            get
            {
                if (_cubesSourceUpdatedCommand == null)
                    _cubesSourceUpdatedCommand = new DelegateCommand(() => ReloadCubeMgPartitions());
                return _cubesSourceUpdatedCommand;
            }
        }

        DelegateCommand<TabularCubePartition> _saveCubePartitionsCommand = null;
        public DelegateCommand<TabularCubePartition> SaveCubePartitionsCommand
        {
            get
            {
                if (_saveCubePartitionsCommand == null)
                    _saveCubePartitionsCommand = new DelegateCommand<TabularCubePartition>(OnSaveCubePartitions);
                return _saveCubePartitionsCommand;
            }
        }

        DelegateCommand<TabularCubePartition> _resetCubePartitionsCommand = null;
        public DelegateCommand<TabularCubePartition> ResetCubePartitionsCommand
        {
            get
            {
                if (_resetCubePartitionsCommand == null)
                    _resetCubePartitionsCommand = new DelegateCommand<TabularCubePartition>(OnResetCubePartitions);
                return _resetCubePartitionsCommand;
            }
        }

        DelegateCommand<TabularFactTablePartition> _resetFactPartitionsCommand = null;
        public DelegateCommand<TabularFactTablePartition> ResetFactPartitionsCommand
        {
            get
            {
                if (_resetFactPartitionsCommand == null)
                    _resetFactPartitionsCommand = new DelegateCommand<TabularFactTablePartition>(OnResetFactPartitions);
                return _resetFactPartitionsCommand;
            }
        }

        DelegateCommand _generateCommand = null;
        public DelegateCommand GenerateCommand
        {
            get
            {
                if (_generateCommand == null)
                    _generateCommand = new DelegateCommand(OnGenerate);
                return _generateCommand;
            }
        }

        DelegateCommand _deployAllPartitionsCommand = null;
        public DelegateCommand DeployAllPartitionsCommand
        {
            get
            {
                if (_deployAllPartitionsCommand == null)
                    _deployAllPartitionsCommand = new DelegateCommand(OnDeployAll);
                return _deployAllPartitionsCommand;
            }
        }

        DelegateCommand _processAllPartitionsCommand = null;
        public DelegateCommand ProcessAllPartitionsCommand
        {
            get
            {
                if (_processAllPartitionsCommand == null)
                    _processAllPartitionsCommand = new DelegateCommand(OnProcessAll);
                return _processAllPartitionsCommand;
            }
        }

        DelegateCommand _deploySelectedPartitionsCommand = null;
        public DelegateCommand DeploySelectedPartitionsCommand
        {
            get
            {
                if (_deploySelectedPartitionsCommand == null)
                    _deploySelectedPartitionsCommand = new DelegateCommand(OnDeploySelectedPartitions);
                return _deploySelectedPartitionsCommand;
            }
        }

        DelegateCommand _processSelectedPartitionsCommand = null;
        public DelegateCommand ProcessSelectedPartitionsCommand
        {
            get
            {
                if (_processSelectedPartitionsCommand == null)
                    _processSelectedPartitionsCommand = new DelegateCommand(OnProcessSelectedPartitions);
                return _processSelectedPartitionsCommand;
            }
        }

        /// <summary>
        /// Nothing else in this class re-evaluates IsDeploySelectedEnabled when a partition's
        /// Deploy flag changes, so the view raises it through this command.
        /// </summary>
        DelegateCommand _deploySelectedChangedCommand = null;
        public DelegateCommand DeploySelectedChangedCommand
        {
            get
            {
                if (_deploySelectedChangedCommand == null)
                    _deploySelectedChangedCommand = new DelegateCommand(() => OnPropertyChanged(nameof(IsDeploySelectedEnabled)));
                return _deploySelectedChangedCommand;
            }
        }

        /// <summary>
        /// Counterpart of DeploySelectedChangedCommand for the Process flag and
        /// IsProcessSelectedEnabled.
        /// </summary>
        DelegateCommand _processSelectedChangedCommand = null;
        public DelegateCommand ProcessSelectedChangedCommand
        {
            get
            {
                if (_processSelectedChangedCommand == null)
                    _processSelectedChangedCommand = new DelegateCommand(() => OnPropertyChanged(nameof(IsProcessSelectedEnabled)));
                return _processSelectedChangedCommand;
            }
        }
        #endregion

        #region Delegated methods
        /// <summary>
        /// Every TaskRunner in this class uses this as its failure callback. It logs the error,
        /// ends the task state, clears the progress message, and only then shows the error to the
        /// user.
        /// </summary>
        private void TaskException(object ex)
        {
            LoggerService.LogMessage(ex);
            OnTaskExecuted(false);
            OnShowInfo(false, string.Empty, string.Empty);
            LoggerService.ShowError(ex);
        }

        /// <summary>
        /// Saves a single cube in the background: the cube is queued as the argument to
        /// SaveCubePartitions, and SaveCubePartitionsFinished reports success.
        /// </summary>
        private void OnSaveCubePartitions(TabularCubePartition cubePartitions)
        {
            OnTaskStarted(false);
            OnShowInfo(true, "Saving ...", $"Saving {cubePartitions.Name} cube partitions configuration.");
            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = System.Windows.Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();
            TaskRunner tr = new TaskRunner(null, SaveCubePartitionsFinished, null, TaskException);
            tr.AddQueue(SaveCubePartitions, cubePartitions);
            tr.Run(true);
        }

        /// <summary>
        /// Each failure is mapped to its own wizard error code: access denied gives ERROR_W60,
        /// other IO errors give ERROR_W61, and anything else gives ERROR_W62. A warning log entry
        /// is written first in every case. SaveAll and DeploySelectedPartitions call this directly,
        /// so for them the error rises through their own runner to TaskException.
        /// </summary>
        private void SaveCubePartitions(TabularCubePartition cubePartitions)
        {
            try
            {
                FileHelper.SerializeWizardCubePartitionsConfiguration(Parent.Instance.InstancePath, cubePartitions);
            }
            catch (UnauthorizedAccessException ex)
            {
                RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.TABULAR_CUBE_PARTITIONS_SAVE, LogTypeEnum.WARN, "Cube partition error while saving");
                // The new exception is given ex.InnerException, not ex itself.
                throw new WizardException("ERROR_W60", ex.Message4BI(), ex.InnerException, "ManagePartitionsViewModel.SaveCubePartitions");
            }
            catch (System.IO.IOException ex)
            {
                RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.TABULAR_CUBE_PARTITIONS_SAVE, LogTypeEnum.WARN, "Cube partition error while saving");
                throw new WizardException("ERROR_W61", ex.Message4BI(), ex.InnerException, "ManagePartitionsViewModel.SaveCubePartitions");
            }
            catch (Exception ex)
            {
                RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.TABULAR_CUBE_PARTITIONS_SAVE, LogTypeEnum.WARN, "Cube partition error while saving");
                throw new WizardException("ERROR_W62", ex.Message4BI(), ex.InnerException, "ManagePartitionsViewModel.SaveCubePartitions");
            }
        }
        
        /// <summary>
        /// The success message names the cube in Parent.CubePartitionsManaging, not the argument
        /// that was saved.
        /// </summary>
        private void SaveCubePartitionsFinished(object t)
        {
            OnTaskExecuted(false);
            OnShowInfo(true, "Saved", $"Partitions configuration for cube '{Parent.CubePartitionsManaging.Name}' has been successfully saved to Wizard folder!");
            RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.TABULAR_CUBE_PARTITIONS_SAVE, LogTypeEnum.INFO, "Cube partition successfully saved");
        }

        /// <summary>
        /// Cubes are saved one after another. The first failure throws, which stops the remaining
        /// saves and any step that would follow.
        /// </summary>
        private void SaveAll()
        {
            foreach (var item in CubePartitions)
                SaveCubePartitions(item);
        }

        /// <summary>
        /// Clears the settings of the whole cube through ResetAll. This runs at once on the UI
        /// thread, and nothing is saved until a save, generate or deploy.
        /// </summary>
        private void OnResetCubePartitions(TabularCubePartition cubePartitions)
        {
            cubePartitions.ResetAll();
        }

        /// <summary>
        /// Runs GenerateModel in the background and reports through GenerateFinished.
        /// </summary>
        private void OnGenerate()
        {
            OnTaskStarted(false);
            OnShowInfo(true, "Generating ...", $"Generating model.");
            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = System.Windows.Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();
            TaskRunner tr = new TaskRunner(null, GenerateFinished, null, TaskException);
            tr.AddQueue(GenerateModel);
            tr.Run(true);
        }

        /// <summary>
        /// Writes every cube's settings to disk before the analysis scripts are generated, so a
        /// save failure prevents generation. DeployAll also calls this.
        /// </summary>
        private void GenerateModel()
        {
            SaveAll();
            Parent.WizardDataSources.GenerateAnalysisScripts();
        }

        private void GenerateFinished(object t)
        {
            OnTaskExecuted(false);
            var successMessage = "Model has been successfully generated!";
            OnShowInfo(true, "Generation finished", successMessage);
            RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.TABULAR_CUBE_PARTITIONS_GENERATE_FINISHED, LogTypeEnum.INFO, "Cube partition generate finished");
        }

        /// <summary>
        /// Runs DeployAll in the background and reports through DeployAllFinished.
        /// </summary>
        private void OnDeployAll()
        {
            OnTaskStarted(false);
            OnShowInfo(true, "Deploying ...", $"Deploying model.");
            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = System.Windows.Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();
            TaskRunner tr = new TaskRunner(null, DeployAllFinished, null, TaskException);
            tr.AddQueue(DeployAll);
            tr.Run(true);
        }

        /// <summary>
        /// Performs the full sequence: save every cube, generate the scripts, then deploy the whole
        /// analysis database.
        /// </summary>
        private void DeployAll()
        {
            GenerateModel();
            DeploymentService.DeployAnalysisDatabase(null);
        }

        /// <summary>
        /// Uses the same title and message text as DeploySelectedPartitionsFinished.
        /// </summary>
        private void DeployAllFinished(object t)
        {
            OnTaskExecuted(false);
            var successMessage = "Partitions for selected facts have been successfully deployed!";
            OnShowInfo(true, "Fact update finished", successMessage);
            RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.TABULAR_CUBE_PARTITIONS_DEPLOY_FINISHED, LogTypeEnum.INFO, "Cube partititon deploy all finished");
        }

        /// <summary>
        /// Runs ProcessAll in the background and reports through ProcessAllFinished.
        /// </summary>
        private void OnProcessAll()
        {
            OnTaskStarted(false);
            OnShowInfo(true, "Processing ...", $"Processing model.");
            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = System.Windows.Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();
            TaskRunner tr = new TaskRunner(null, ProcessAllFinished, null, TaskException);
            tr.AddQueue(ProcessAll);
            tr.Run(true);
        }

        /// <summary>
        /// Processes the analysis database as it stands, without saving or generating first.
        /// </summary>
        private void ProcessAll() => ProcessService.ProcessAnalysisDatabase(null);

        private void ProcessAllFinished(object t)
        {
            OnTaskExecuted(false);
            var successMessage = "Model has been successfully processed!";
            OnShowInfo(true, "Process finished", successMessage);
            RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.TABULAR_CUBE_PARTITIONS_PROCESS_FINISHED, LogTypeEnum.INFO, "Cube partition process all finished");
        }

        /// <summary>
        /// Resets only the given fact partition, at once, with no background task.
        /// </summary>
        private void OnResetFactPartitions(TabularFactTablePartition factPartition)
        {
            factPartition.Reset();
        }

        /// <summary>
        /// Runs DeploySelectedPartitions in the background and reports through
        /// DeploySelectedPartitionsFinished.
        /// </summary>
        private void OnDeploySelectedPartitions()
        {
            OnTaskStarted(false);
            OnShowInfo(true, "Deploying ...", $"Deploying partitions for selected facts.");
            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = System.Windows.Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();
            TaskRunner tr = new TaskRunner(null, DeploySelectedPartitionsFinished, null, TaskException);
            tr.AddQueue(DeploySelectedPartitions);
            tr.Run(true);
        }

        /// <summary>
        /// Flagged partitions are matched to model measure groups by BI4Name, unlike Init, which
        /// matches by generated id. A partition whose cube or measure group cannot be found is
        /// skipped without error. Example: cube A holds f1 (Deploy set) and f2, and cube B has
        /// nothing flagged. Then factsToDeploy is [f1's measure group], only A is saved, and then
        /// the deploy runs.
        /// </summary>
        private void DeploySelectedPartitions()
        {
            var factsToDeploy = new List<TabularMeasureGroupObject>();
            foreach (var partCube in CubePartitions)
            {
                foreach (var partFact in partCube.FactPartitions.Where(x => x.Deploy))
                {
                    // This cube lookup is repeated for every flagged fact, but its result depends
                    // only on partCube.
                    var tabCube = Parent.DataSource.TabularDatabaseObject.CubeObjects.FirstOrDefault(x => x.BI4Name == partCube.Name);
                    if (tabCube != null)
                    {
                        var tabFact = tabCube.MeasureGroupObjects.FirstOrDefault(x => x.BI4Name == partFact.Name);
                        if (tabFact != null)
                            factsToDeploy.Add(tabFact);
                    }
                }
            }
            // Only cubes with at least one flagged fact are saved. Any save failure throws before
            // DeployPartitions is reached.
            var selectedCubes = CubePartitions.Where(x => x.FactPartitions.Any(y => y.Deploy));
            foreach (var cube in selectedCubes)
                SaveCubePartitions(cube);
            UpdateFactsService.DeployPartitions(factsToDeploy);
        }

        private void DeploySelectedPartitionsFinished(object t)
        {
            OnTaskExecuted(false);
            var successMessage = "Partitions for selected facts have been successfully deployed!";
            OnShowInfo(true, "Fact update finished", successMessage);
            RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.TABULAR_CUBE_PARTITIONS_DEPLOY_FINISHED, LogTypeEnum.INFO, "Cube partition deploy finished");
        }

        /// <summary>
        /// Runs ProcessSelectedPartitions in the background and reports through
        /// ProcessSelectedPartitionsFinished.
        /// </summary>
        private void OnProcessSelectedPartitions()
        {
            OnTaskStarted(false);
            OnShowInfo(true, "Processing ...", $"Processing partitions for selected facts.");
            Parent.CurrentStep.ViewModel.ShowInfoColumn = true;
            Parent.InfoPanel.Visibility = System.Windows.Visibility.Visible;
            Parent.App.GetViewModel<LoggerViewModel>().CloseInfoCommand.Execute();
            TaskRunner tr = new TaskRunner(null, ProcessSelectedPartitionsFinished, null, TaskException);
            tr.AddQueue(ProcessSelectedPartitions);
            tr.Run(true);
        }

        private void ProcessSelectedPartitions()
        {
            // Unlike deploy, the partition objects are passed straight to the service, with no
            // model lookup and no save. The sequence is lazy, so it reflects the Process flags at
            // the moment the service enumerates it.
            var selectedPartitions = CubePartitions.SelectMany(x => x.FactPartitions.Where(y => y.Process == true));
            UpdateFactsService.ProcessPartitions(selectedPartitions);
        }

        private void ProcessSelectedPartitionsFinished(object t)
        {
            OnTaskExecuted(false);
            var successMessage = "Partitions for selected facts have been successfully processed!";
            OnShowInfo(true, "Fact update finished", successMessage);
            RoboticTestsHandler.InsertLog(RoboticTestsHandler.RoboticInstanceName, LogStepEnum.TABULAR_CUBE_PARTITIONS_PROCESS_FINISHED, LogTypeEnum.INFO, "Cube partition process finished");
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Rebuilds CubePartitions from scratch, so Parent.DataSource.TabularDatabaseObject must
        /// already be loaded. The data source's own TabularCubePartitions list is updated in place.
        /// Saved cubes that have no model cube stay in that list but are not shown.
        /// </summary>
        internal void Init()
        {
            CubePartitions.Clear();
            foreach (var tabCube in Parent.DataSource.TabularDatabaseObject.CubeObjects)
            {
                // Saved partition settings are matched to the model cube by generated id, not by
                // name. A cube with no saved settings starts with an empty configuration, which
                // joins the data source's list that the model generation reads.
                var cube = Parent.DataSource.TabularCubePartitions.FirstOrDefault(x => x.Id == tabCube.GenerateNamedObjectId());
                if (cube == null)
                {
                    cube = new TabularCubePartition() { Id = tabCube.GenerateNamedObjectId(), Name = tabCube.BI4Name };
                    Parent.DataSource.TabularCubePartitions.Add(cube);
                }
                else
                {
                    // Fact partitions whose ids no longer match a measure group of type BI4 in
                    // this cube are stale and get dropped. The ids are listed before any entry is
                    // removed from FactPartitions.
                    var partsIdToRemove = cube.FactPartitions.Select(x => x.Id).Except(tabCube.MeasureGroupObjects.Where(x => x.CustomizationType == CustObjType.BI4Fact).Select(x => x.GenerateNamedObjectId())).ToList();
                    if (partsIdToRemove != null && partsIdToRemove.Any())
                    {
                        foreach (var partToRemoveId in partsIdToRemove)
                        {
                            var partToRemove = cube.FactPartitions.FirstOrDefault(x => x.Id == partToRemoveId);
                            cube.FactPartitions.Remove(partToRemove);
                        }
                    }
                }
                // The same object that sits in the data source's list is shown here, so edits made
                // in the view change the data source's settings directly.
                CubePartitions.Add(cube);
                // Only measure groups of type BI4Fact get a partition, and existing partitions
                // keep their settings. Example: measure groups X and Y are BI4Fact and Z is not,
                // and the saved partitions are X and W. The stale-id step removes W, this loop
                // adds Y, and Z is ignored, which leaves X and Y.
                foreach (var measGroup in tabCube.MeasureGroupObjects.Where(x => x.CustomizationType == CustObjType.BI4Fact))
                {
                    var part = cube.FactPartitions.FirstOrDefault(x => x.Id == measGroup.GenerateNamedObjectId());
                    if(part == null)
                    {
                        part = new TabularFactTablePartition() { Id = measGroup.GenerateNamedObjectId(), Name = measGroup.BI4Name, Parent = cube };
                        cube.FactPartitions.Add(part);
                    }
                    // The available date columns are refreshed for every partition, whether new or
                    // loaded from saved settings.
                    part.InitAvailableDateSourceColumns(measGroup);
                }
            }
            // The date dimension is found by the BI4Name "Date". If there is none, the list stays
            // empty. Only DataColumn entries are kept, so other column kinds add nothing.
            AvailableDateSourceColumns.Clear();
            var tabCalenDim = Parent.DataSource.TabularDatabaseObject.DimensionObjects.FirstOrDefault(x => x.BI4Name == "Date");
            if (tabCalenDim != null)
            {
                foreach (Column col in tabCalenDim.Table.Columns)
                {
                    DataColumn dataCol = col as DataColumn;
                    if (dataCol != null)
                        AvailableDateSourceColumns.Add(dataCol.SourceColumn);
                }
            }
        }

        /// <summary>
        /// Copies references to the managed cube's fact partitions, so edits in the list change
        /// that cube. The list stays empty when Parent or its managed cube is null.
        /// </summary>
        private void ReloadCubeMgPartitions()
        {
            MeasureGroupPartitions.Clear();
            if (Parent?.CubePartitionsManaging != null)
            {
                foreach (var factPart in Parent?.CubePartitionsManaging.FactPartitions)
                    MeasureGroupPartitions.Add(factPart);
            }
        }
        #endregion

        #region IWizardViewModel
        public string ViewName => "Manage Partitions";

        /// <summary>
        /// Gives this step position 1 in the wizard sequence.
        /// </summary>
        public int ViewSquenceNumber => 1;

        /// <summary>
        /// Always returns null and does no work; this step acts only through its commands.
        /// </summary>
        public bool? Execute()
        {
            return null;
        }

        /// <summary>
        /// OnSelected and Reset do nothing for this step, so nothing is rebuilt when it is shown or
        /// reset; Init does that.
        /// </summary>
        public void OnSelected()
        {
        }

        public void Reset()
        {
        }
        #endregion
    }
}
