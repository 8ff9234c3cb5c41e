/*
 * Backs a ribbon tab. Its commands open the tables-and-columns view, read or check source
 * metadata, update, deploy and process stage tables, rebuild the setup source tables, and open the
 * cube, dimension, virtual cube and partitions wizards. Long work runs on a TaskRunner that most
 * commands store in the shared tasking field, and the cancel and pause commands act on that field.
 * Several runs disable the ribbon before starting and enable it again in their finished, canceled
 * or exception callback. Refresh derives the wizard and partitions flags from the current instance
 * and the Analysis Services edition.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Common.View.CubeWizard;
using RenveRex.Common.View.CubeWizard.OtherWindows;
using RenveRex.Common.ViewModel;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Data;
using RenveRex.Data.Helper;
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.AnalysisServices;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.Interface;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.UI;
using RenveRex.RoboticTests;
using RenveRex.Resource.Dialogs;
using RenveRex.TaskNew;
using RenveRex.Tasking;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Serialization;
using RenveRex.Utility.SSIS;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Xml.Serialization;

namespace RenveRex.ViewModel
{
    [ViewExport(typeof(CustomiseTabViewModel))]
    public partial class CustomiseTabViewModel : WorkspaceViewModel, IRibbonViewModel
    {
        /// <summary>
        /// Holds the runner of the most recently started stage, metadata or wizard-opening work.
        /// The cancel and pause commands act on whatever runner is stored here, and it stays null
        /// until one of those commands first runs. The reset command uses a local runner and leaves
        /// this field untouched.
        /// </summary>
        TaskRunner tasking = null;

        #region [ PRIVATE IMPORT PROPERTIES ]

        /// <summary>
        /// Supplies the Analysis Services connector for the edition check and the warehouse
        /// connector used to rebuild the setup tables.
        /// </summary>
        [Import]
        IConnector Connector;

        /// <summary>
        /// Does the stage update, deploy, process and metadata work queued on the runners, and
        /// produces the merged table lists that are written to .tac files.
        /// </summary>
        [Import(typeof(ICustomizationService))]
        ICustomizationService customizationService { get; set; }

        /// <summary>
        /// Its load state gates the translation import and export, and its DataSource holds the
        /// tabular or analysis database object those translations go to.
        /// </summary>
        [Import(typeof(IWizardDataSources))]
        IWizardDataSources WizardDataSources { get; set; }

        /// <summary>
        /// Each wizard view model is imported lazily, so it is created on the first Value access,
        /// which happens when its wizard finishes opening or fails to open.
        /// </summary>
        [Import(typeof(CubeWizardMainWindowViewModel))]
        Lazy<CubeWizardMainWindowViewModel> cubeWizard { get; set; }

        [Import(typeof(DimensionWizardMainWindowViewModel))]
        Lazy<DimensionWizardMainWindowViewModel> DimensionWizard { get; set; }

        [Import(typeof(VirtualCubeWizardMainWindowViewModel))]
        Lazy<VirtualCubeWizardMainWindowViewModel> VirtualCubeWizard { get; set; }

        [Import(typeof(PartitionsWizardMainViewModel))]
        Lazy<PartitionsWizardMainViewModel> PartitionsWizard { get; set; }

        #endregion

        #region [ PUBLIC IMPORT PROPERTIES ] 



        [Import]
        public ILicenseProvider LicenseProvider { get; set; }

        /// <summary>
        /// Called with false as the second queued step of a reset, after the setup tables have been
        /// rebuilt.
        /// </summary>
        [Import]
        IRalreToService instanceService { get; set; }

        /// <summary>
        /// Backing field for Logger. The metadata finish and cancel handlers use it directly.
        /// </summary>
        LoggerService _logger;
        [Import("LoggerService")]
        public LoggerService Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        #endregion

        #region [ PRIVATE PROPERTIES ]
        /// <summary>
        /// The two flags start with the source chosen over the instance folder, and the setters
        /// below keep each one the negation of the other.
        /// </summary>
        bool _ReadMetaDataFromNav = true;
        bool _ReadMetaDataFromInstanceFolder = false;
        /// <summary>
        /// Set when this ribbon opens the tables-and-columns tab, so the extensions command does
        /// not open that tab a second time.
        /// </summary>
        bool _isTablesColumnsOpen = false;
        /// <summary>
        /// Recomputed by the edition check on every Refresh, which first sets it to false.
        /// </summary>
        bool _isPartitionsWizardEnabled = false;

        /// <summary>
        /// Shared application state: the current instance, the main window, view model lookup, and
        /// the IsInWizard flag that the wizard handlers set and clear.
        /// </summary>
        [Import("AppInstance")]
        RenveRex.Data.AppInstance App { get; set; }

        #endregion

        #region [ PROPERTIES ] 

        /// <summary>
        /// Passes straight through to the shared application object, so every member here sees the
        /// same current instance as the rest of the program.
        /// </summary>
        public RenveRex.Model.RalreTo Instance
        {
            get { return App.Instance; }
            set { App.Instance = value; }
        }

        #endregion

        #region [ EVENTS ]

        /// <summary>
        /// Both events are invoked directly, so the host must subscribe before any command that
        /// raises them runs.
        /// </summary>
        public event TabOpenHandler OpenTab;
        public event ShowLogHandler ShowLog;

        #endregion

        #region [ METHODS ] 

        /// <summary>
        /// Re-derives the ribbon state from the current instance: the wizard buttons, the
        /// translations flag and the two metadata options. It then checks the server edition. That
        /// check is called whether or not Instance is null.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {

            if (Instance != null)
            {
                // The wizards stay enabled only while WizardDate is on or after the date part of
                // ActualDate. For example, an ActualDate of the 9th at 15:00 is compared as the
                // 9th at midnight, so a WizardDate of the 9th or later enables all three.
                if (Instance.WizardDate >= Instance.ActualDate.Date)
                {
                    IsCubeWizardEnabled = true;
                    IsDimensionWizardEnabled = true;
                    IsVirtualCubeWizardEnabled = true;
                }
                else
                {
                    IsCubeWizardEnabled = false;
                    IsDimensionWizardEnabled = false;
                    IsVirtualCubeWizardEnabled = false;
                }
                // This property is computed from the wizard source load state and has no setter,
                // so bindings re-read it only through this notification.
                OnPropertyChanged("IsImportExportWizardTranslationsEnabled");

                // Assigning through the setters also copies the values back to the instance. For
                // the metadata source, that write-back happens only while the main window is on
                // ribbon tab 2. The setter also updates the instance-folder flag as its negation.
                IsAutoGetMetaData = Instance.GetAutoMetaData;
                ReadMetaDataFromNav = Instance.ReadMetaDataFromAX;
            }

            CheckAnylsisServicesServerEdition();
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Enables the partitions wizard only when the Analysis Services server can be reached and
        /// reports one of the editions listed below. The flag is cleared first, so a false from
        /// ConnectToServer, an unlisted edition, or an exception inside the try all leave it false.
        /// </summary>
        private void CheckAnylsisServicesServerEdition()
        {
            IsPartitionsWizardEnabled = false;
            // The connector is created outside the try, so an exception while creating it is not
            // swallowed here. The using block disposes the connector once the check ends.
            using (IAnalysisDatabaseConnectorCore connector = Connector.GetAnalysisDatabaseConnector(Instance))
            {
                try
                {
                    if (connector.ConnectToServer())
                    {
                        AnalysisServerEdition analysisServerEdition = connector.GetServerVersion();
                        switch (analysisServerEdition)
                        {
                            // Any other edition value falls through to default and keeps the
                            // partitions wizard disabled.
                            case AnalysisServerEdition.Developer:
                            case AnalysisServerEdition.Enterprise:
                            case AnalysisServerEdition.Evaluation:
                            case AnalysisServerEdition.EnterpriseCore:
                            case AnalysisServerEdition.Standard:
                            case AnalysisServerEdition.BusinessIntelligence:
                                {
                                    IsPartitionsWizardEnabled = true;
                                    break;
                                }

                            default:
                                break;
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        #region [ DELEGATE COMMANDS ]
        /// <summary>
        /// This property and the next are looked up through App on every read, not cached here.
        /// </summary>
        public TableColumnsViewViewModel TableColumnsViewViewModel
        {
            get
            {
                return App.GetViewModel<TableColumnsViewViewModel>();
            }
        }

        public ManageAnalysisPartitionsViewModel ManageAnalysisPartitionsViewModel
        {
            get
            {
                return App.GetViewModel<ManageAnalysisPartitionsViewModel>();
            }
        }
        #region SSAS Edition
        /// <summary>
        /// ReadMetaDataFromNav and ReadMetaDataFromInstanceFolder are two views of one choice, and
        /// each setter keeps the other as its negation. The source choice is written back to the
        /// instance as ReadMetaDataFromAX, the flag DSMetaData reads to take the source over the
        /// saved metadata file.
        /// </summary>
        public bool ReadMetaDataFromNav
        {
            get
            {
                return this._ReadMetaDataFromNav;
            }
            set
            {
                _ReadMetaDataFromNav = value;
                _ReadMetaDataFromInstanceFolder = !value;
                // The choice is copied to the instance only when the main window's data context is
                // present and its ribbon tab index is 2. A change made while another tab is
                // current updates only this view model's two flags.
                if (this.App.Instance != null && this.MainWindow?.DataContext != null && (this.MainWindow?.DataContext as MainWindowViewModel).CurrentRibbonTabIndex == 2)
                {
                    this.App.Instance.ReadMetaDataFromAX = _ReadMetaDataFromNav;
                }
                OnPropertyChanged("ReadMetaDataFromNav");
            }
        }

        public bool ReadMetaDataFromInstanceFolder
        {
            get
            {
                return this._ReadMetaDataFromInstanceFolder;
            }
            set
            {
                _ReadMetaDataFromInstanceFolder = value;
                _ReadMetaDataFromNav = !value;
                // This uses the same tab-index-2 guard as ReadMetaDataFromNav. It writes the source
                // flag, which this setter has just set to the negation of value.
                if (this.App.Instance != null && this.MainWindow?.DataContext != null && (this.MainWindow?.DataContext as MainWindowViewModel).CurrentRibbonTabIndex == 2)
                {
                    this.App.Instance.ReadMetaDataFromAX = _ReadMetaDataFromNav;
                }
                OnPropertyChanged("ReadMetaDataFromInstanceFolder");
            }
        }

        bool _IsAutoGetMetaData;
        /// <summary>
        /// Mirrors the instance's GetAutoMetaData flag. Unlike the metadata source, it is written
        /// back whenever an instance exists, whatever ribbon tab is current.
        /// </summary>
        public bool IsAutoGetMetaData
        {
            get { return _IsAutoGetMetaData; }
            set
            {
                _IsAutoGetMetaData = value;
                if (App.Instance != null)
                {
                    App.Instance.GetAutoMetaData = _IsAutoGetMetaData;
                }
                OnPropertyChanged("IsAutoGetMetaData");
            }
        }

        public bool IsTablesColumnsOpen
        {
            get { return _isTablesColumnsOpen; }
            set
            {
                _isTablesColumnsOpen = value;
                OnPropertyChanged("IsTablesColumnsOpen");
            }
        }

        bool _isCubeWizardEnabled;
        public bool IsCubeWizardEnabled
        {
            get { return _isCubeWizardEnabled; }
            set
            {
                _isCubeWizardEnabled = value;
                OnPropertyChanged("IsCubeWizardEnabled");
            }
        }

        bool _isDimensionWizardEnabled;
        public bool IsDimensionWizardEnabled
        {
            get { return _isDimensionWizardEnabled; }
            set
            {
                _isDimensionWizardEnabled = value;
                OnPropertyChanged("IsDimensionWizardEnabled");
            }
        }

        /// <summary>
        /// Set only by the edition check, so bindings see each assignment, including the false
        /// written at the start of every check.
        /// </summary>
        public bool IsPartitionsWizardEnabled
        {
            get { return _isPartitionsWizardEnabled; }
            set
            {
                _isPartitionsWizardEnabled = value;
                OnPropertyChanged("IsPartitionsWizardEnabled");
            }
        }

        bool _isVirtualCubeWizardEnabled;
        public bool IsVirtualCubeWizardEnabled
        {
            get { return _isVirtualCubeWizardEnabled; }
            set
            {
                _isVirtualCubeWizardEnabled = value;
                OnPropertyChanged("IsVirtualCubeWizardEnabled");
            }
        }

        /// <summary>
        /// Computed on each read. It is true only when the wizard sources are imported and all of
        /// them are loaded for the instance's target mode. Bindings re-read it only when this class
        /// raises a change for it: in Refresh and after a wizard source reload completes or fails.
        /// </summary>
        public bool IsImportExportWizardTranslationsEnabled
        {
            get
            {
                return WizardDataSources != null ? WizardDataSources.LoadInfo.AreAllWizardDataSourcesLoaded(Instance.InstanceTargetMode) : false;
            }
        }
        #endregion
        /// <summary>
        /// Used to give focus back to the main window after each background run ends, and as the
        /// data context holder checked by the metadata setters.
        /// </summary>
        private Window MainWindow
        {
            get
            {
                return this.App.MainWindow;
            }
        }


        /// <summary>
        /// Captures the table selected when a deploy starts, so its finish callback can choose
        /// between exporting that table alone or the whole list.
        /// </summary>
        public MergedTable CurrentMergeTable { get; set; }
        DelegateCommand _ShowFilteredTablesColumnsCommand = null;
        /// <summary>
        /// Every command property here creates its DelegateCommand on first read and returns the
        /// same one after that, so all bindings share a single instance.
        /// </summary>
        public DelegateCommand ShowFilteredTablesColumnsCommand
        {
            get
            {
                if (_ShowFilteredTablesColumnsCommand == null)
                    _ShowFilteredTablesColumnsCommand = new DelegateCommand(OnShowFilteredTablesColumnsCommand);
                return _ShowFilteredTablesColumnsCommand;
            }
        }
        /// <summary>
        /// This command and the next two only forward to the tables-and-columns view model, which
        /// holds the filter state.
        /// </summary>
        void OnShowFilteredTablesColumnsCommand()
        {
            TableColumnsViewViewModel.FilterTablesColumnValue();
        }

        DelegateCommand _ShowFilteredColumnsValuesCommand = null;
        public DelegateCommand ShowFilteredColumnsValuesCommand
        {
            get
            {
                if (_ShowFilteredColumnsValuesCommand == null)
                    _ShowFilteredColumnsValuesCommand = new DelegateCommand(OnShowFilteredColumnsValuesCommand);
                return _ShowFilteredColumnsValuesCommand;
            }
        }
        void OnShowFilteredColumnsValuesCommand()
        {
            TableColumnsViewViewModel.ShowColumnFilterData();
        }

        DelegateCommand _RemoveFilteredTablesColumnsCommand = null;
        public DelegateCommand RemoveFilteredTablesColumnsCommand
        {
            get
            {
                if (_RemoveFilteredTablesColumnsCommand == null)
                    _RemoveFilteredTablesColumnsCommand = new DelegateCommand(OnRemoveFilteredTablesColumnsCommand);
                return _RemoveFilteredTablesColumnsCommand;
            }
        }
        void OnRemoveFilteredTablesColumnsCommand()
        {
            TableColumnsViewViewModel.RemoveTableFilterData();
        }

        DelegateCommand _showAnalysisPartitionCommand = null;
        public DelegateCommand ShowAnalysisPartitionCommand
        {
            get
            {
                if (_showAnalysisPartitionCommand == null)
                {
                    _showAnalysisPartitionCommand = new DelegateCommand(OnShowAnalysisPartitionCommand);
                }

                return _showAnalysisPartitionCommand;
            }
        }

        /// <summary>
        /// The checks run in this order, and the first one that fails shows its warning and stops.
        /// IsSSISEditPFEnabled must be true, the process type must not be DTS, and
        /// Helper.CanUseAnalysisPartition must accept the warehouse server edition and version.
        /// Only then is the partitions management tab opened.
        /// </summary>
        private void OnShowAnalysisPartitionCommand()
        {
            if (!Instance.IsSSISEditPFEnabled)
            {
                Logger.ShowWarning("WARNING_1004");
            }
            else if (Instance.ProcessType == Model.General.Instance.ProcessType.DTS)
            {
                Logger.ShowWarning("WARNING_1003");
            }
            else if (!Helper.CanUseAnalysisPartition(Instance.IsSSISEditPFEnabled, Instance.ProcessType, Instance.WarehouseDataSource.ServerEdition, Instance.WarehouseDataSource.ServerVersion))
            {
                Logger.ShowWarning("WARNING_1005");
            }
            else
                OpenTab(ManageAnalysisPartitionsViewModel);
        }

        DelegateCommand _ShowDSExtensionsModuleNameCommand = null;
        public DelegateCommand ShowDSExtensionsModuleNameCommand
        {
            get
            {
                if (_ShowDSExtensionsModuleNameCommand == null)
                    _ShowDSExtensionsModuleNameCommand = new DelegateCommand(OnShowDSExtensionsModuleNameCommand);
                return _ShowDSExtensionsModuleNameCommand;
            }
        }
        /// <summary>
        /// Opens the tables-and-columns tab if this ribbon has not opened it yet. It then collects
        /// one entry per module name from tables that have extension details, across every data
        /// source at version 11 or higher, and shows the entries in a modal window.
        /// </summary>
        void OnShowDSExtensionsModuleNameCommand()
        {
            if (!IsTablesColumnsOpen && this.TableColumnsViewViewModel != null)
            {
                OpenTab(TableColumnsViewViewModel);
                IsTablesColumnsOpen = true;
            }
            List<ModuleNameExternal> lstModuleNameExternal = new List<ModuleNameExternal>();

            // Only sources whose DataSorceVersionDouble is at least 11 are scanned. A source at
            // 10.5 is skipped, and one at 11 or 12 is included.
            foreach (var itemDS in this.App.Instance.DataSources.Where(l => l.DataSorceVersionDouble >= 11d))
            {
                // Both the ID and the table list come from the first source equal to itemDS, found
                // again once by comparison and once by index.
                var dsID = this.App.Instance.DataSources.Where(l => l == itemDS).FirstOrDefault().ID;
                var currRow = this.App.Instance.DataSources.ToList().IndexOf(itemDS);
                // Each entry's details join the table's extension details and the source ID with a
                // comma; details "X" from source 3 give "X,3". How Distinct compares these new
                // objects depends on ModuleNameExternal's equality, and the loop below drops
                // repeated module names in any case.
                var lstTables = this.App.Instance.DataSources[currRow].TableList.Where(l => !string.IsNullOrEmpty(l.ExtensionDetails)).Select(o => new ModuleNameExternal() { ModuleName = o.TableModuleName, ModuleNameDetails = string.Format("{0},{1}", o.ExtensionDetails, dsID) }).Distinct().ToList();
                foreach (var itemDST in lstTables)
                {
                    // The first source to supply a module name wins. A later table with the same
                    // name, in this source or a later one, is dropped even if its details differ.
                    if (!lstModuleNameExternal.Exists(l => l.ModuleName == itemDST.ModuleName))
                    {
                        lstModuleNameExternal.Add(new ModuleNameExternal { ModuleName = itemDST.ModuleName, ModuleNameDetails = itemDST.ModuleNameDetails });
                    }
                }
            }


            DisplayDataSourceExtensionsViewModel displayDataSourceExtensionsViewModel = new DisplayDataSourceExtensionsViewModel(lstModuleNameExternal, App);
            // IsCWVM is always set to the negation of IsTablesColumnsVM, so the window opens in
            // its tables-and-columns mode.
            displayDataSourceExtensionsViewModel.IsTablesColumnsVM = true;
            displayDataSourceExtensionsViewModel.IsCWVM = !displayDataSourceExtensionsViewModel.IsTablesColumnsVM;
            var displayDataSourceExtensionsWindow = new DisplayDataSourceExtensionsWindow(displayDataSourceExtensionsViewModel);
            // ShowDialog blocks until the user closes the extensions window.
            displayDataSourceExtensionsWindow.ShowDialog();
        }

        DelegateCommand _ResetSelectedTablesCommand = null;
        public DelegateCommand ResetSelectedTablesCommand
        {
            get
            {
                if (_ResetSelectedTablesCommand == null)
                    _ResetSelectedTablesCommand = new DelegateCommand(OnResetSelectedTablesCommand);
                return _ResetSelectedTablesCommand;
            }
        }

        /// <summary>
        /// The checkbox state arrives as the bool parameter and is copied to the view's
        /// ShowOnlySelectedTables.
        /// </summary>
        DelegateCommand<bool> _ShowSelectedTablesCommand = null;
        public DelegateCommand<bool> ShowSelectedTablesCommand
        {
            get
            {
                if (_ShowSelectedTablesCommand == null)
                    _ShowSelectedTablesCommand = new DelegateCommand<bool>(OnShowSelectedTablesCommand);
                return _ShowSelectedTablesCommand;
            }
        }

        DelegateCommand<bool> _ShowSelectedColumnsCommand = null;
        public DelegateCommand<bool> ShowSelectedColumnsCommand
        {
            get
            {
                // The second argument is the can-execute check, so this toggle is enabled while
                // the view has either a selected table or merged columns.
                if (_ShowSelectedColumnsCommand == null)
                    _ShowSelectedColumnsCommand = new DelegateCommand<bool>(OnShowSelectedColumnsCommand, IsSelectColumnsEnabled);
                return _ShowSelectedColumnsCommand;
            }
        }
        DelegateCommand _showTablesAndColumnsCommand = null;
        public DelegateCommand ShowTablesAndColumnsCommand
        {
            get
            {
                if (_showTablesAndColumnsCommand == null)
                    _showTablesAndColumnsCommand = new DelegateCommand(OnShowTablesAndColumnsCommand);
                return _showTablesAndColumnsCommand;
            }
        }

        DelegateCommand _DeploySelectedStageTableCommand = null;
        public DelegateCommand DeploySelectedStageTableCommand
        {
            get
            {
                if (_DeploySelectedStageTableCommand == null)
                    _DeploySelectedStageTableCommand = new DelegateCommand(OnDeploySelectedStageTableCommand);
                return _DeploySelectedStageTableCommand;
            }
        }

        /// <summary>
        /// Deploys the stage for the table currently selected in the tables-and-columns view,
        /// calling UpdateStage with false. The progress window gets no cancel or pause command, so
        /// this run cannot be stopped from it.
        /// </summary>
        void OnDeploySelectedStageTableCommand()
        {
            IProgressView progress = ProgressHelper.GetMainProgress(null, null);
            tasking = new TaskRunner(progress, DeployStageTableFinished,
                                                DeployStageTableCanceled, DeployStageTableException);
            // Captured before the task starts. A null selection is passed on to UpdateStage as is,
            // and then makes the finish callback export the whole list.
            CurrentMergeTable = this.App.GetViewModel<TableColumnsViewViewModel>().CurrentSelectedTable;

            tasking.AddQueue(ct =>
            {
                customizationService.UpdateStage(ct, false, CurrentMergeTable);
            });
            // The ribbon is disabled before the run and enabled again in whichever of the
            // finished, canceled or exception callbacks runs.
            this.EnableDisableRibbon(false);
            tasking.Run();
        }

        /// <summary>
        /// Ignores the checkbox state. It returns false only when both the selected table and the
        /// merged columns are null.
        /// </summary>
        bool IsSelectColumnsEnabled(bool isChecked)
        {
            if (TableColumnsViewViewModel.CurrentSelectedTable == null && TableColumnsViewViewModel.CurrentTableMergedColumns == null)
                return false;
            else return true;
        }

        /// <summary>
        /// After a deploy, it exports the tables-and-columns list and then saves the instance. If a
        /// table was captured, only the selected table is written to a file named after its stage
        /// name; otherwise the whole list goes to TablesColumns.tac.
        /// </summary>
        void DeployStageTableFinished(object param)
        {
            // Raised so bindings re-read IsProcessFlowCreated once the stage work has ended.
            OnPropertyChanged("IsProcessFlowCreated");
            this.EnableDisableRibbon(true);
            if (CurrentMergeTable != null)
            {
                // The export reads the view's selection again at this point, not the captured
                // table.
                OnExportSelectedTableColumnsCommand();
            }
            else
            {
                OnExportTablesColumnsCommand();
            }
            this.SaveInstance();
            this.MainWindow.Focus();
        }

        void DeployStageTableCanceled(object param)
        {
            this.EnableDisableRibbon(true);
            this.MainWindow.Focus();
        }

        /// <summary>
        /// The runner's exception argument is passed straight to ShowError after the ribbon is
        /// enabled again.
        /// </summary>
        void DeployStageTableException(object param)
        {
            this.EnableDisableRibbon(true);
            this.MainWindow.Focus();
            this.Logger.ShowError(param);
        }

        DelegateCommand _UpdateCurrentStageTablesCommand = null;
        public DelegateCommand UpdateCurrentStageTablesCommand
        {
            get
            {
                if (_UpdateCurrentStageTablesCommand == null) _UpdateCurrentStageTablesCommand = new DelegateCommand(OnUpdateCurrentStageTableCommand);
                return _UpdateCurrentStageTablesCommand;
            }
        }

        public MergedTable SelectedMergeTable { get; set; }
        /// <summary>
        /// Updates the stage for the selected table, calling UpdateStage with true. Unlike the
        /// deploy, the progress window can cancel it through CancelStageTablesCommand.
        /// </summary>
        void OnUpdateCurrentStageTableCommand()
        {
            tasking = new TaskRunner(ProgressHelper.GetMainProgress(CancelStageTablesCommand, null), UpdateStageFinished, UpdateStageCanceled, UpdateStageException);

            // SelectedMergeTable also tells UpdateStageFinished what to export. Non-null here
            // makes it export only the selected table, and it clears the field afterwards.
            SelectedMergeTable = this.App.GetViewModel<TableColumnsViewViewModel>().CurrentSelectedTable;

            tasking.AddQueue(ct =>
            {
                customizationService.UpdateStage(ct, true, SelectedMergeTable);
            });
            this.EnableDisableRibbon(false);
            tasking.Run();
        }

        DelegateCommand _processCurrentStageTablesCommand = null;
        public DelegateCommand ProcessCurrentStageTablesCommand
        {
            get
            {
                if (_processCurrentStageTablesCommand == null) _processCurrentStageTablesCommand = new DelegateCommand(OnProcessCurrentStageTableCommand);
                return _processCurrentStageTablesCommand;
            }
        }
        /// <summary>
        /// Processes only the selected table, passing a one-item list to the service. The run ends
        /// in ProcessStageTableFinished when it succeeds, and shares the update command's cancel
        /// and exception callbacks otherwise.
        /// </summary>
        void OnProcessCurrentStageTableCommand()
        {
            tasking = new TaskRunner(ProgressHelper.GetMainProgress(CancelStageTablesCommand, null), ProcessStageTableFinished,
                                                                        UpdateStageCanceled, UpdateStageException);

            SelectedMergeTable = this.App.GetViewModel<TableColumnsViewViewModel>().CurrentSelectedTable;

            // With no table selected in the view, nothing is queued. An unselected table is only
            // logged as a warning and nothing is queued. Returning here leaves the ribbon enabled,
            // since it is not disabled until the table is queued.
            if (SelectedMergeTable == null)
                return;
            if (!SelectedMergeTable.IsSelected)
            {
                Logger.LogWarning("WARNING_57", "Table '" + SelectedMergeTable.TableNameStage + "' is not selected! \nPlease select the table in order to process it.");
                return;
            }
            tasking.AddQueue(ct =>
            {
                // The as-cast gives null if the runner's token is not a BI4CancellationToken.
                customizationService.ProcessStageTables(ct as BI4CancellationToken, new List<MergedTable> { SelectedMergeTable });
            });
            this.EnableDisableRibbon(false);
            tasking.Run();
        }

        /// <summary>
        /// Like the canceled and exception callbacks shared with the update command, it enables
        /// the ribbon again.
        /// </summary>
        void ProcessStageTableFinished(object param)
        {
            // The process run does no export, so the captured table is only cleared.
            SelectedMergeTable = null;
            this.EnableDisableRibbon(true);
            this.MainWindow.Focus();
        }

        DelegateCommand _updateStageTablesCommand = null;
        public DelegateCommand UpdateStageTablesCommand
        {
            get
            {
                if (_updateStageTablesCommand == null) _updateStageTablesCommand = new DelegateCommand(OnUpdateStageTablesCommand);
                return _updateStageTablesCommand;
            }
        }

        /// <summary>
        /// Given to the progress window of the update and process runs. It cancels the runner and
        /// also the service's current command.
        /// </summary>
        DelegateCommand _cancelStageTablesCommand = null;
        public DelegateCommand CancelStageTablesCommand
        {
            get
            {
                if (_cancelStageTablesCommand == null) _cancelStageTablesCommand = new DelegateCommand(OnCancelStageTablesCommand);
                return _cancelStageTablesCommand;
            }
        }

        DelegateCommand _exportTablesColumnsCommand = null;
        public DelegateCommand ExportTablesColumnsCommand
        {
            get
            {
                if (_exportTablesColumnsCommand == null)
                    _exportTablesColumnsCommand = new DelegateCommand(OnExportTablesColumnsCommand);
                return _exportTablesColumnsCommand;
            }
        }

        DelegateCommand _exportSelectedTableColumnsCommand = null;
        public DelegateCommand ExportSelectedTableColumnsCommand
        {
            get
            {
                if (_exportSelectedTableColumnsCommand == null)
                    _exportSelectedTableColumnsCommand = new DelegateCommand(OnExportSelectedTableColumnsCommand);
                return _exportSelectedTableColumnsCommand;
            }
        }

        DelegateCommand _manageCubesCommand = null;
        public DelegateCommand ManageCubesCommand
        {
            get
            {
                if (_manageCubesCommand == null) _manageCubesCommand = new DelegateCommand(OnManageCubesCommand);
                return _manageCubesCommand;
            }
        }

        DelegateCommand _manageDimensionsCommand = null;
        public DelegateCommand ManageDimensionsCommand
        {
            get
            {
                if (_manageDimensionsCommand == null) _manageDimensionsCommand = new DelegateCommand(OnManageDimensionsCommand);
                return _manageDimensionsCommand;
            }
        }

        DelegateCommand _manageVirtualCubesCommand = null;
        public DelegateCommand ManageVirtualCubesCommand
        {
            get
            {
                if (_manageVirtualCubesCommand == null) _manageVirtualCubesCommand = new DelegateCommand(OnManageVirtualCubesCommand);
                return _manageVirtualCubesCommand;
            }
        }

        DelegateCommand _managePartitionsCommand = null;
        public DelegateCommand ManagePartitionsCommand
        {
            get
            {
                if (_managePartitionsCommand == null) _managePartitionsCommand = new DelegateCommand(OnManagePartitionsCommand);
                return _managePartitionsCommand;
            }
        }

        public DelegateCommand _exportTranslationsCommand = null;
        public DelegateCommand ExportTranslationsCommand
        {
            get
            {
                if (_exportTranslationsCommand == null)
                    _exportTranslationsCommand = new DelegateCommand(OnExportWizardTranslations);
                return _exportTranslationsCommand;
            }
        }

        DelegateCommand _importTranslationsCommand = null;
        public DelegateCommand ImportTranslationsCommand
        {
            get
            {
                if (_importTranslationsCommand == null)
                    _importTranslationsCommand = new DelegateCommand(OnImportWizardTranslations);
                return _importTranslationsCommand;
            }
        }

        DelegateCommand _reloadWizardSourcesCommand = null;
        public DelegateCommand ReloadWizardSourcesCommand
        {
            get
            {
                if (_reloadWizardSourcesCommand == null) _reloadWizardSourcesCommand = new DelegateCommand(OnReloadWizardSources);
                return _reloadWizardSourcesCommand;
            }
        }

        DelegateCommand _getDSMetaData = null;
        public DelegateCommand GetDSMetaData
        {
            get
            {
                if (_getDSMetaData == null)
                    _getDSMetaData = new DelegateCommand(OnGetDSMetaDataCommand);
                return _getDSMetaData;
            }
        }

        DelegateCommand _checkMetadata = null;

        public DelegateCommand CheckMetadataCommand
        {
            get
            {
                if (_checkMetadata == null)
                    _checkMetadata = new DelegateCommand(OnCheckMetadata);
                return _checkMetadata;
            }
        }

        /// <summary>
        /// Reads the sources' metadata (or checks it) through the customization service on a
        /// TaskRunner that the progress window can cancel and pause.
        /// </summary>
        void OnGetDSMetaDataCommand()
        {
            tasking = new TaskRunner(ProgressHelper.GetMainProgress(CancelGetDSMetaDataCommand, PauseGetDSMetaDataCommand), GetDSMetaDataFinished, GetDSMetaDataCanceled, GetDSMetaDataException);
            // The service method is queued directly as the task body. Only the finished callback
            // saves the instance; a cancel only enables the ribbon again and restores focus.
            tasking.AddQueue(customizationService.DSMetaData);
            this.EnableDisableRibbon(false);
            tasking.Run();
        }

        /// <summary>
        /// Uses the same runner setup, cancel and pause commands as the metadata read. Its finish
        /// only reports full progress: it neither saves the instance nor writes a robotic test
        /// entry.
        /// </summary>
        void OnCheckMetadata()
        {
            tasking = new TaskRunner(ProgressHelper.GetMainProgress(CancelGetDSMetaDataCommand, PauseGetDSMetaDataCommand), CheckMetaDataFinished, GetDSMetaDataCanceled, CheckMetaDataException);
            tasking.AddQueue(customizationService.CheckMetadata);
            this.EnableDisableRibbon(false);
            tasking.Run();
        }

        /// <summary>
        /// Besides showing the error, it records a SyncronizeSource error entry for the instance in
        /// the robotic test log.
        /// </summary>
        void GetDSMetaDataException(object param)
        {
            this.EnableDisableRibbon(true);
            this.MainWindow.Focus();
            this.Logger.ShowError(param);
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.SyncronizeSource, LogTypeEnum.Error,
                "Get MetaData Exception");
        }

        /// <summary>
        /// Same as the metadata read failure, but it writes no robotic test entry.
        /// </summary>
        void CheckMetaDataException(object param)
        {
            this.EnableDisableRibbon(true);
            this.MainWindow.Focus();
            this.Logger.ShowError(param);
        }

        void GetDSMetaDataCanceled(object obj)
        {
            this.EnableDisableRibbon(true);
            this.MainWindow.Focus();
        }

        /// <summary>
        /// Reports 100 progress and INFO_122, enables the ribbon again, saves the instance, and
        /// records a SyncronizeSource information entry for robotic tests.
        /// </summary>
        void GetDSMetaDataFinished(object obj)
        {
            this._logger.LogProgress(100);
            this._logger.LogInfo("INFO_122", true);
            this.EnableDisableRibbon(true);
            this.SaveInstance();
            this.MainWindow.Focus();
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.SyncronizeSource, LogTypeEnum.Information,
                "Get MetaData Finished");
        }

        void CheckMetaDataFinished(object obj)
        {
            this._logger.LogProgress(100);
            this.EnableDisableRibbon(true);
            this.MainWindow.Focus();
        }

        /// <summary>
        /// Passes false, the form used before opening each wizard. The reload command passes true
        /// through ReloadAllWizardDataSources.
        /// </summary>
        private void ReloadWizardDataSources()
        {
            WizardDataSources.ReloadWizardDataSources(false);
        }

        private void ReloadAllWizardDataSources()
        {
            WizardDataSources.ReloadWizardDataSources(true);
        }

        /// <summary>
        /// When opening the cube wizard fails, the error is logged rather than shown, the wizard
        /// views are reset, and the application leaves wizard mode and refreshes. Accessing Value
        /// here creates the wizard view model if it does not exist yet.
        /// </summary>
        void OpeningCubeWizardException(object exception)
        {
            Logger.LogMessage(exception);
            cubeWizard.Value.ResetViews();
            this.App.IsInWizard = false;
            this.App.RefreshAll("");
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.OpenCubeWizard, LogTypeEnum.Error,
                "Cube Wizard Open Exception");
        }

        /// <summary>
        /// Follows the same steps as the cube wizard handler and logs an OpenDimensionWizard error
        /// entry.
        /// </summary>
        void OpeningDimensionWizardException(object exception)
        {
            Logger.LogMessage(exception);
            DimensionWizard.Value.ResetViews();
            this.App.IsInWizard = false;
            this.App.RefreshAll("");
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.OpenDimensionWizard, LogTypeEnum.Error,
                "Dimension Wizard Open Exception");
        }

        /// <summary>
        /// Follows the same reset steps as the other open-failure handlers but writes no robotic
        /// test entry.
        /// </summary>
        void OpeningVirtualCubesException(object exception)
        {
            Logger.LogMessage(exception);
            VirtualCubeWizard.Value.ResetViews();
            this.App.IsInWizard = false;
            this.App.RefreshAll("");
        }

        /// <summary>
        /// Follows the same reset steps and logs an OpenPartitionsWizard error entry.
        /// </summary>
        void OpeningPartitionsWizardException(object exception)
        {
            Logger.LogMessage(exception);
            PartitionsWizard.Value.ResetViews();
            this.App.IsInWizard = false;
            this.App.RefreshAll("");
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.OpenPartitionsWizard, LogTypeEnum.Error,
               "Partition wizard open exception");
        }

        /// <summary>
        /// Shows the log, then runs two queued steps in order: a start message and a reload of the
        /// wizard sources. The runner has no progress view and no cancel callback. The wizard tab
        /// opens only from the finished callback, after the reload has succeeded.
        /// </summary>
        void OnManageCubesCommand()
        {
            ShowLog();
            tasking = new TaskRunner(null, OnCubeWizardOpenCompleted, null, OpeningCubeWizardException);

            tasking.AddQueue(() =>
            {
                Logger.LogInfo("INFO_WIZ_1", true);
            });
            tasking.AddQueue(() =>
            {
                ReloadWizardDataSources();
            });

            tasking.Run();
        }

        /// <summary>
        /// Leaves wizard mode and refreshes, without resetting any wizard views.
        /// </summary>
        void CreateCubeException(object obj)
        {
            this.App.IsInWizard = false;
            this.App.RefreshAll("");
        }

        /// <summary>
        /// Subscribes to the wizard's closed event before opening its tab, so closing the wizard
        /// resets its views and leaves wizard mode. IsInWizard is set before the tab opens.
        /// </summary>
        void OnCubeWizardOpenCompleted(object obj)
        {
            Logger.LogInfo("INFO_WIZ_4", true);
            // Blocks the calling thread for 100 milliseconds after the completion message is
            // logged.
            Thread.Sleep(100);
            cubeWizard.Value.WizardClosedEvent += cubeWizard_WizardClosedEvent;
            this.App.IsInWizard = true;
            cubeWizard.Value.IsActive = true;
            // Only the cube wizard gets a caption set here; the other wizards keep whatever
            // caption they already have.
            cubeWizard.Value.TabCaption = "Manage Model";
            OpenTab(cubeWizard.Value);
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.OpenCubeWizard, LogTypeEnum.Information,
                "Cube Wizard Open Completed");
        }

        /// <summary>
        /// Called through the wizard's closed event. It resets the wizard's views, clears
        /// IsInWizard and refreshes the application with an empty property name.
        /// </summary>
        public void cubeWizard_WizardClosedEvent()
        {
            cubeWizard.Value.ResetViews();
            this.App.IsInWizard = false;
            this.App.RefreshAll("");
        }

        /// <summary>
        /// Same two-step flow as the cube command, with the dimension messages and callbacks.
        /// </summary>
        void OnManageDimensionsCommand()
        {
            ShowLog();
            tasking = new TaskRunner(null, OnDimensionWizardOpenCompleted, null, OpeningDimensionWizardException);

            tasking.AddQueue(() =>
            {
                Logger.LogInfo("INFO_WIZ_2", true);
            });
            tasking.AddQueue(() =>
            {
                ReloadWizardDataSources();
            });

            tasking.Run();
        }

        /// <summary>
        /// Sets wizard mode before subscribing and opening the tab, and records an
        /// OpenDimensionWizard information entry.
        /// </summary>
        void OnDimensionWizardOpenCompleted(object obj)
        {
            Logger.LogInfo("INFO_WIZ_5", true);
            Thread.Sleep(100);
            this.App.IsInWizard = true;
            DimensionWizard.Value.WizardClosedEvent += DimensionWizard_WizardClosedEvent;
            DimensionWizard.Value.IsActive = true;
            OpenTab(DimensionWizard.Value);
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.OpenDimensionWizard, LogTypeEnum.Information,
                "Dimension Wizard Open Completed");
        }

        /// <summary>
        /// Same reset steps as the cube wizard's closed handler.
        /// </summary>
        public void DimensionWizard_WizardClosedEvent()
        {
            DimensionWizard.Value.ResetViews();
            this.App.IsInWizard = false;
            this.App.RefreshAll("");
        }

        /// <summary>
        /// Same two-step flow as the cube command, with the virtual cube messages and callbacks.
        /// </summary>
        void OnManageVirtualCubesCommand()
        {
            ShowLog();
            tasking = new TaskRunner(null, OnVirtualCubesOpenCompleted, null, OpeningVirtualCubesException);

            tasking.AddQueue(() =>
            {
                Logger.LogInfo("INFO_WIZ_3", true);
            });
            tasking.AddQueue(() =>
            {
                ReloadWizardDataSources();
            });

            tasking.Run();
        }

        /// <summary>
        /// Unlike the other wizards, it records no robotic test entry on a successful open.
        /// </summary>
        void OnVirtualCubesOpenCompleted(object obj)
        {
            Logger.LogInfo("INFO_WIZ_6", true);
            Thread.Sleep(100);
            this.App.IsInWizard = true;
            VirtualCubeWizard.Value.WizardClosedEvent += VirtualCubesWizard_WizardClosedEvent;
            VirtualCubeWizard.Value.IsActive = true;
            OpenTab(VirtualCubeWizard.Value);
        }

        /// <summary>
        /// Same reset steps as the cube wizard's closed handler.
        /// </summary>
        public void VirtualCubesWizard_WizardClosedEvent()
        {
            VirtualCubeWizard.Value.ResetViews();
            this.App.IsInWizard = false;
            this.App.RefreshAll("");
        }

        /// <summary>
        /// Same flow as the other wizard commands, but it calls WizardDataSources directly instead
        /// of through ReloadWizardDataSources, with the same false argument.
        /// </summary>
        void OnManagePartitionsCommand()
        {
            ShowLog();
            tasking = new TaskRunner(null, OnPartitionsWizardOpenCompleted, null, OpeningPartitionsWizardException);

            tasking.AddQueue(() =>
            {
                Logger.LogInfo("INFO_WIZ_40", true);
            });
            tasking.AddQueue(() =>
            {
                WizardDataSources.ReloadWizardDataSources(false);
            });

            tasking.Run();
        }

        /// <summary>
        /// Sets wizard mode, subscribes to the closed event, opens the tab and records an
        /// OpenPartitionsWizard information entry.
        /// </summary>
        void OnPartitionsWizardOpenCompleted(object obj)
        {
            Logger.LogInfo("INFO_WIZ_41", true);
            Thread.Sleep(100);
            this.App.IsInWizard = true;
            PartitionsWizard.Value.WizardClosedEvent += PartitionsWizard_WizardClosedEvent;
            PartitionsWizard.Value.IsActive = true;
            OpenTab(PartitionsWizard.Value);
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.OpenPartitionsWizard, LogTypeEnum.Information,
                "Partition wizard open completed");
        }

        /// <summary>
        /// Same reset steps as the cube wizard's closed handler.
        /// </summary>
        public void PartitionsWizard_WizardClosedEvent()
        {
            PartitionsWizard.Value.ResetViews();
            this.App.IsInWizard = false;
            this.App.RefreshAll("");
        }

        /// <summary>
        /// Reads the chosen XML file into a WizardTranslations object. If the dialog is cancelled,
        /// nothing happens. A read or deserialization failure is not caught here.
        /// </summary>
        private void OnImportWizardTranslations()
        {
            var dlg = new OpenFileDialog();
            dlg.DefaultExt = ".xml";
            // The dialog starts in the process's current working directory.
            dlg.InitialDirectory = Environment.CurrentDirectory;
            dlg.Filter = "Xml files (*.xml)|*.xml|All files (*.*)|*.*";

            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                string fileLoad = File.ReadAllText(dlg.FileName);
                WizardTranslations wizardTranslations = StringXmlSerializer.DeserializeFromString<WizardTranslations>(fileLoad);

                // Analysis_Tabular and Analysis_PBI_XMLAendpoint instances send the translations
                // to the tabular database object. Every other target mode sends them to
                // AnalysisDatabaseObject.
                if (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular ||
                    Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                    WizardDataSources.DataSource.TabularDatabaseObject.ImportWizardTranslations(wizardTranslations);
                else WizardDataSources.DataSource.AnalysisDatabaseObject.ImportWizardTranslations(wizardTranslations);
            }
        }

        #region Cube Wizard flow
        /// <summary>
        /// Chooses the database object by target mode, exactly as the import does, then shows the
        /// export window modally, passing it the main window.
        /// </summary>
        private void OnExportWizardTranslations()
        {
            ExportWizardTranslationsWindow exportWizardTranslationsWindow = null;
            if (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular ||
                Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                exportWizardTranslationsWindow = new ExportWizardTranslationsWindow(
                    WizardDataSources.DataSource.TabularDatabaseObject,this.App.MainWindow);
            else
                exportWizardTranslationsWindow = new ExportWizardTranslationsWindow(
                    WizardDataSources.DataSource.AnalysisDatabaseObject, this.App.MainWindow);

            exportWizardTranslationsWindow.ShowDialog();
        }

        #endregion

        /// <summary>
        /// Reloads all wizard sources, passing true, after a start message. It is not stored as the
        /// cancellable work, since its runner is given no progress view or cancel callback.
        /// </summary>
        void OnReloadWizardSources()
        {
            ShowLog();
            tasking = new TaskRunner(null, OnReloadWizardCompleted, null, ReloadWizardSourcesException);

            tasking.AddQueue(() =>
            {
                Logger.LogInfo("INFO_WIZ_7", true);
            });
            tasking.AddQueue(ReloadAllWizardDataSources);

            tasking.Run();
        }

        /// <summary>
        /// Re-raises the translations flag so the import and export buttons follow the new load
        /// state.
        /// </summary>
        void OnReloadWizardCompleted(object t)
        {
            Logger.LogInfo("INFO_WIZ_8", true);
            Thread.Sleep(100);
            OnPropertyChanged("IsImportExportWizardTranslationsEnabled");
        }

        /// <summary>
        /// Shows the error, refreshes the application and re-raises the translations flag, since a
        /// failed reload can leave the sources partly loaded.
        /// </summary>
        void ReloadWizardSourcesException(object ex)
        {
            Logger.ShowError(ex);
            this.App.RefreshAll("");
            OnPropertyChanged("IsImportExportWizardTranslationsEnabled");
        }

        /// <summary>
        /// Asks for confirmation, with No as the default button. On Yes, it rebuilds the setup
        /// tables and then sets the data versions, on a local runner with no cancel callback.
        /// </summary>
        void OnResetSelectedTablesCommand()
        {
            if (MessageBox.Show("Are you sure you want to reset selected Datasource table?",
                            "Reset selected datasource tables", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                IProgressView progress = ProgressHelper.GetMainProgress(null, null);
                TaskRunner runner = new TaskRunner(progress, ResetSelectedTablesFinished, null, ResetSelectedTablesException);
                // Steps run in queue order, so the data versions are set only after the table
                // rebuild step has finished.
                runner.AddQueue(() => truncateSetupDataSourceTabes());
                runner.AddQueue(() => instanceService.SetDataVersions(false));

                runner.Run();
            }
        }

        /// <summary>
        /// Copies the checkbox state to the view, which decides what to show.
        /// </summary>
        void OnShowSelectedTablesCommand(bool isChecked)
        {
            TableColumnsViewViewModel.ShowOnlySelectedTables = isChecked;
        }

        void OnShowSelectedColumnsCommand(bool isChecked)
        {
            TableColumnsViewViewModel.ShowOnlySelectedColumns = isChecked;
        }

        /// <summary>
        /// Clears the instance's selected tables, then drops setup.DataSourceIndex,
        /// setup.DataSourceColumn and setup.DataSourceTable in that order. Four stored procedures
        /// then recreate the table, table extension, column and index tables. Each script has its
        /// own empty catch, so a failed step is skipped and the rest still run. Only a failure to
        /// clear the list, create the connector or open the connection reaches the runner's
        /// exception callback.
        /// </summary>
        private void truncateSetupDataSourceTabes()
        {
            try
            {
                Instance.SelectedTables.Clear();
                using (var connector = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource))
                {
                    connector.OpenConnection(true, false);
                    try
                    {
                        connector.ExecuteSqlScript("EXEC [dbo].[DropObject] @Name='setup.DataSourceIndex',@Type='T'", true);
                    }
                    catch (Exception) { }
                    try
                    {
                        connector.ExecuteSqlScript("EXEC [dbo].[DropObject] @Name='setup.DataSourceColumn',@Type='T'", true);
                    }
                    catch (Exception) { }
                    try
                    {
                        connector.ExecuteSqlScript("EXEC [dbo].[DropObject] @Name='setup.DataSourceTable',@Type='T'", true);
                    }
                    catch (Exception) { }
                    try
                    {
                        connector.ExecuteSqlScript("EXEC [setup].[CreateTableDataSourceTable]", true);
                    }
                    catch (Exception) { }
                    try
                    {
                        connector.ExecuteSqlScript("EXEC [setup].[CreateTableDataSourceTableExt]", true);
                    }
                    catch (Exception) { }
                    try
                    {
                        connector.ExecuteSqlScript("EXEC [setup].[CreateTableDataSourceColumn]", true);
                    }
                    catch (Exception) { }
                    try
                    {
                        connector.ExecuteSqlScript("EXEC [setup].[CreateTableDataSourceIndex]", true);
                    }
                    catch (Exception) { }

                }
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Enables the ribbon and restores focus before showing the error from a failed reset.
        /// </summary>
        private void ResetSelectedTablesException(object obj)
        {
            this.EnableDisableRibbon(true);
            this.MainWindow.Focus();
            Logger.ShowError(obj);
        }

        /// <summary>
        /// Saves the instance after a reset, so the cleared selected tables list is kept.
        /// </summary>
        private void ResetSelectedTablesFinished(object obj)
        {
            this.EnableDisableRibbon(true);
            this.SaveInstance();
            this.MainWindow.Focus();
        }

        /// <summary>
        /// Opens the tab, then marks it open so the extensions command will not open it again.
        /// </summary>
        public void OnShowTablesAndColumnsCommand()
        {
            OpenTab(TableColumnsViewViewModel);
            IsTablesColumnsOpen = true;
        }

        /// <summary>
        /// Updates the stage for all tables by passing null. It clears SelectedMergeTable first, so
        /// UpdateStageFinished exports the whole list.
        /// </summary>
        void OnUpdateStageTablesCommand()
        {
            SelectedMergeTable = null;
            tasking = new TaskRunner(ProgressHelper.GetMainProgress(CancelStageTablesCommand, null), UpdateStageFinished,
                                                                        UpdateStageCanceled, UpdateStageException);
            tasking.AddQueue(ct =>
            {
                customizationService.UpdateStage(ct, true, null);
            });
            tasking.Run();
        }

        /// <summary>
        /// Exports everything to TablesColumns.tac when SelectedMergeTable is null, and only the
        /// selected table otherwise. It then clears the field and saves the instance.
        /// </summary>
        private void UpdateStageFinished(object param)
        {
            OnPropertyChanged("IsProcessFlowCreated");
            this.EnableDisableRibbon(true);
            if (SelectedMergeTable == null)
            {
                OnExportTablesColumnsCommand();
            }
            else
            {
                OnExportSelectedTableColumnsCommand();

            }
            SelectedMergeTable = null;
            this.SaveInstance();
            this.MainWindow.Focus();

        }

        /// <summary>
        /// The canceled and exception callbacks both enable the ribbon again and restore focus;
        /// only the exception callback shows the error.
        /// </summary>
        private void UpdateStageException(object param)
        {
            this.EnableDisableRibbon(true);
            this.MainWindow.Focus();
            Logger.ShowError(param);
        }

        private void UpdateStageCanceled(object param)
        {
            this.EnableDisableRibbon(true);
            this.MainWindow.Focus();
        }

        /// <summary>
        /// Acts only while the runner is executing. It cancels the runner and also asks the service
        /// to stop its current command.
        /// </summary>
        void OnCancelStageTablesCommand()
        {
            if (this.tasking.IsExecuting)
            {
                this.tasking.Cancel();
                customizationService.CancelCurrentCommand();
            }
        }

        /// <summary>
        /// If the view has a selected table, it asks the service to export with the instance's
        /// merged collection, a one-item list holding that table, and true. The result is saved as
        /// the table's stage name plus .tac in the instance's Framework folder. A save error is
        /// logged as ERROR_259, and any other failure is rethrown to the caller.
        /// </summary>
        private void OnExportSelectedTableColumnsCommand()
        {
            MergedTable mergeTable = null;
            List<MergedTable> result = null;
            try
            {
                if (this.App.GetViewModel<TableColumnsViewViewModel>().CurrentSelectedTable != null)
                {
                    mergeTable = this.App.GetViewModel<TableColumnsViewViewModel>().CurrentSelectedTable;
                    if (mergeTable != null)
                    {
                        List<MergedTable> lstMergeTable = new List<MergedTable>();
                        lstMergeTable.Add(mergeTable);
                        result = customizationService.ExportTablesColumns(Instance.MergedTableCollection, lstMergeTable, true);
                        try
                        {
                            FileHelper fileHelper = new FileHelper(Logger);
                            string filePath = fileHelper.SaveTacFile(result, Path.Combine(FileHelper.GetFolderByModuleType(Model.Enums.InstanceFolderType.Framework, App.Instance.InstancePath), mergeTable.TableNameStage + ".tac"));
                        }
                        catch (FileHelperException ex)
                        {
                            Logger.LogError("ERROR_259", ex.Message4BI());
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Exports the whole merged collection. A service failure logs ERROR_261 and leaves result
        /// null, which then also logs ERROR_260 and returns. An empty result writes no file.
        /// Otherwise the result is saved as TablesColumns.tac in the Framework folder, and save
        /// errors are logged as ERROR_259.
        /// </summary>
        private void OnExportTablesColumnsCommand()
        {
            List<MergedTable> result = null;
            
            try
            {
                result = customizationService.ExportTablesColumns(Instance.MergedTableCollection, null);
            }
            catch (Exception ex)
            {
                Logger.LogError("ERROR_261", ex.Message4BI());
            }

            if (result == null)
            {
                Logger.LogError("ERROR_260");
                return;
            }
            
            if (result.Count > 0)
            {
                try
                {
                    FileHelper fileHelper = new FileHelper(Logger);
                    string filePath = fileHelper.SaveTacFile(result, Path.Combine(FileHelper.GetFolderByModuleType(Model.Enums.InstanceFolderType.Framework, App.Instance.InstancePath), "TablesColumns.tac"));
                }
                catch (FileHelperException ex)
                {
                    Logger.LogError("ERROR_259", ex.Message4BI());
                }
            }
        }

        DelegateCommand showHelpGenerationCommand = null;
        public DelegateCommand ShowHelpGenerationCommand
        {
            get
            {
                if (showHelpGenerationCommand == null)
                    showHelpGenerationCommand = new DelegateCommand(OnShowHelpGeneration);
                return showHelpGenerationCommand;
            }
        }

        /// <summary>
        /// Fills the help generation dialog with the warehouse connection string, the instance's "6
        /// Wizard" folder and the instance itself. Languages are filled only after those are set,
        /// and then the dialog is shown modally.
        /// </summary>
        private void OnShowHelpGeneration()
        {
            HelpGenerationDialog hgd = new HelpGenerationDialog();
            hgd.ConnectionString = this.Instance.WarehouseDataSource.GetConnectionString();
            hgd.WizardFiles = Path.Combine(this.Instance.InstancePath, "6 Wizard");
            hgd.Instance = this.Instance;
            hgd.FillLanguages();
            hgd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            hgd.WindowStyle = WindowStyle.ToolWindow;
            hgd.ShowDialog();
        }

        DelegateCommand _CancelGetDSMetaDataCommand = null;
        public DelegateCommand CancelGetDSMetaDataCommand
        {
            get
            {
                if (_CancelGetDSMetaDataCommand == null)
                {
                    _CancelGetDSMetaDataCommand = new DelegateCommand(OnCancelGetDSMetaDataCommand);
                }
                return this._CancelGetDSMetaDataCommand;
            }
        }
        /// <summary>
        /// Cancels the metadata runner if it is still executing, and logs INFO_271 in either case.
        /// </summary>
        void OnCancelGetDSMetaDataCommand()
        {
            if (this.tasking.IsExecuting)
            {
                this.tasking.Cancel();
            }
            _logger.LogInfo("INFO_271", true);
        }

        DelegateCommand _PauseGetDSMetaDataCommand = null;
        public DelegateCommand PauseGetDSMetaDataCommand
        {
            get
            {
                if (_PauseGetDSMetaDataCommand == null)
                {
                    _PauseGetDSMetaDataCommand = new DelegateCommand(OnPauseGetDSMetaDataCommand);
                }
                return this._PauseGetDSMetaDataCommand;
            }
        }
        /// <summary>
        /// Toggles the runner. IsInPause is checked first, so a paused runner fires its resumed
        /// event and then resumes. An executing runner enables the ribbon, pauses and then fires
        /// its paused event. A runner in neither state is left alone.
        /// </summary>
        void OnPauseGetDSMetaDataCommand()
        {
            if (this.tasking.IsInPause)
            {
                this.tasking.FireResumedEvent();
                this.tasking.Resume();
            }
            else
                if (this.tasking.IsExecuting)
            {
                EnableDisableRibbon(true);
                this.tasking.Pause();
                this.tasking.FirePausedEvent();
            }
        }
        #endregion
        #endregion
    }
}
