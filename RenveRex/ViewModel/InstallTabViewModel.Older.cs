/*
 * Ribbon-side view model for the install tab: its commands reset the instance's script folders,
 * download the solution scripts or a reports archive, open the help generator, and pause, resume
 * or cancel background work. Long work is queued on a TaskRunner kept in the tasking field, so the
 * cancel and pause commands act on whichever runner was started last. Each runner's finish and
 * error handlers re-enable the ribbon, give focus back to the main window and report through the
 * imported logger. Metadata settings live in backing fields and are copied into the shared
 * App.Instance, which the Instance property also reads and writes.
 */
using System;
using System.ComponentModel.Composition;
using RenveRex.BI4Installation;
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Data.Wizard;
using RenveRex.Interface;
using RenveRex.Model;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;
using System.Windows;
using System.IO;
using System.IO.Compression;
using System.Net;
using RenveRex.Common.ViewModel;
using RenveRex.Resource.Dialogs;
using System.Threading;
using System.Windows.Forms;

namespace RenveRex.ViewModel
{
    [ViewExport(typeof(InstallTabViewModel))]
    public partial class InstallTabViewModel : WorkspaceViewModel, IRibbonViewModel, IViewModel
    {
        /// <summary>
        /// Replaced by every download command, so it always points to the most recently started
        /// runner; null until one of them runs.
        /// </summary>
        TaskRunner tasking = null;
        #region Delegate Command

        private DelegateCommand _showInstallationCommand = null;
        private DelegateCommand _getDSMetaData = null;
        #endregion


        #region Import Service
        TaskNew.TaskRunner TaskRunner;

        [Import]
        IConnector Connector;

        #endregion

        #region Import Property

        [Import(typeof(ILicenseProvider))]
        public ILicenseProvider m_licenseProvider { get; set; }

        [Import(typeof(IWizardDataSources))]
        private IWizardDataSources WizardDataSources { get; set; }


        public InstanceInstallation InstanceInstall { get; set; }


        [Import(typeof(IModuleRepository))]
        private IModuleRepository m_ModuleRepository { get; set; }
        #endregion

        #region Event-Delegate
        public event TabOpenHandler OpenTab;

        public event ShowLogHandler ShowLog;
        #endregion

        #region Import Services

        [Import]
        ILicenseService licenseService { get; set; }

        [Import]
        public ILicenseProvider LicenseProvider { get; set; }

        [Import]
        IRalreToService instanceService { get; set; }

        [Import(typeof(ICustomizationService))]
        ICustomizationService customizationService { get; set; }

        /// <summary>
        /// Logger and _logger share this backing field, and the handlers below use either one.
        /// </summary>
        private Utility.LoggerService.LoggerService _logger;
        [Import("LoggerService")]
        public Utility.LoggerService.LoggerService Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        /// <summary>
        /// The application-wide holder of the current instance and the main window; Instance and
        /// MainWindow only forward to it.
        /// </summary>
        [Import("AppInstance")]
        private AppInstance App { get; set; }
        #endregion

        [Import]
        private Lazy<InstallViewViewModel> InstallViewViewModel { get; set; }
        ///get or set instance
        public RalreTo Instance
        {
            get { return this.App.Instance; }
            set { this.App.Instance = value; }
        }

        /// <summary>
        /// Together with _ReadMetaDataFromInstanceFolder this forms an either-or pair: each setter
        /// writes the opposite value into the other backing field.
        /// </summary>
        private bool _ReadMetaDataFromNav = true;
        public bool ReadMetaDataFromNav
        {
            get
            {
                return _ReadMetaDataFromNav;
            }
            set
            {
                _ReadMetaDataFromNav = value;
                _ReadMetaDataFromInstanceFolder = !value;
                // The choice is copied into the instance only while the main window's ribbon tab
                // index is 4; on other tabs only the view model's fields change.
                if (App.Instance != null && MainWindow?.DataContext != null && (MainWindow?.DataContext as MainWindowViewModel).CurrentRibbonTabIndex == 4)
                {
                    App.Instance.ReadMetaDataFromNav = _ReadMetaDataFromNav;
                }
                OnPropertyChanged("ReadMetaDataFromNav");
            }
        }

        /// <summary>
        /// Starts as the opposite of _ReadMetaDataFromNav, so the pair begins consistent.
        /// </summary>
        private bool _ReadMetaDataFromInstanceFolder = false;
        public bool ReadMetaDataFromInstanceFolder
        {
            get
            {
                return _ReadMetaDataFromInstanceFolder;
            }
            set
            {
                _ReadMetaDataFromInstanceFolder = value;
                _ReadMetaDataFromNav = !value;
                if (App.Instance != null && MainWindow?.DataContext != null && (MainWindow?.DataContext as MainWindowViewModel).CurrentRibbonTabIndex == 4)
                {
                    App.Instance.ReadMetaDataFromNav = _ReadMetaDataFromNav;
                }
                OnPropertyChanged("ReadMetaDataFromInstanceFolder");
            }
        }

        private bool _IsAutoGetMetaData = false;
        public bool IsAutoGetMetaData
        {
            get
            {
                return _IsAutoGetMetaData;
            }
            set
            {
                _IsAutoGetMetaData = value;
                // With no loaded instance the value is kept only in this view model and is not
                // copied later by this setter.
                if (App.Instance != null)
                {
                    App.Instance.GetAutoMetaData = _IsAutoGetMetaData;
                }
                OnPropertyChanged("IsAutoGetMetaData");
            }
        }

        private Window MainWindow
        {
            get { return App.MainWindow; }
        }

        public MergedTable CurrentMergeTable
        {
            get;
            set;
        }

        #region Commands

        public DelegateCommand ShowInstallationCommand
        {
            get
            {
                // Commands here are created on first access and then cached, so bindings always
                // get the same instance.
                if (_showInstallationCommand == null)
                {
                    _showInstallationCommand = new DelegateCommand(this.OnShowInstallationCommand);
                }
                return _showInstallationCommand;
            }
        }

        public DelegateCommand GetDSMetaData
        {
            get
            {
                if (_getDSMetaData == null) _getDSMetaData = new DelegateCommand(this.OnGetDSMetaDataCommand);
                return _getDSMetaData;
            }
        }

        DelegateCommand showHelpGenerationCommand = null;
        public DelegateCommand ShowHelpGenerationCommand
        {
            get
            {
                if (showHelpGenerationCommand == null) showHelpGenerationCommand = new DelegateCommand(OnShowHelpGeneration);
                return showHelpGenerationCommand;
            }
        }

        /// <summary>
        /// Requires a loaded instance, since Instance is dereferenced for the warehouse connection
        /// string and the instance path. The dialog reads wizard files from the instance's "6
        /// Wizard" folder and fills its language list before it is shown modally.
        /// </summary>
        void OnShowHelpGeneration()
        {
            HelpGenerationDialog helpGeneratorDialog = new HelpGenerationDialog();
            helpGeneratorDialog.ConnectionString = Instance.WarehouseDataSource.GetConnectionString(true, false, 0);
            helpGeneratorDialog.WizardFiles = System.IO.Path.Combine(Instance.InstancePath, "6 Wizard");
            helpGeneratorDialog.Instance = Instance;
            helpGeneratorDialog.FillLanguages();
            helpGeneratorDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            helpGeneratorDialog.WindowStyle = WindowStyle.ToolWindow;
            helpGeneratorDialog.ShowDialog();
        }
        #endregion

        #region Cancel Event
        private DelegateCommand _CanceEventCommand = null;
        public DelegateCommand CanceEventCommand
        {
            get
            {
                if (_CanceEventCommand == null)
                {
                    _CanceEventCommand = new DelegateCommand(this.OnCanceEventCommand);
                }
                return _CanceEventCommand;
            }
        }

        /// <summary>
        /// Cancel is only requested on a runner that is still executing; the INFO_271 message is
        /// logged in every case, even when nothing was running.
        /// </summary>
        void OnCanceEventCommand()
        {
            if (tasking != null && tasking.IsExecuting)
            {
                tasking.Cancel();
            }
            _logger.LogInfo("INFO_271", true);
        }

        #endregion

        #region Pause Event
        private DelegateCommand _PauseEventCommand = null;
        public DelegateCommand PauseEventCommand
        {
            get
            {
                if (_PauseEventCommand == null)
                {
                    _PauseEventCommand = new DelegateCommand(this.OnPauseEventCommand);
                }
                return _PauseEventCommand;
            }
        }

        /// <summary>
        /// Works as a toggle: a paused runner is resumed, a running one is paused, and with no
        /// runner the command does nothing.
        /// </summary>
        void OnPauseEventCommand()
        {
            if (tasking == null) return;

            if (tasking.IsInPause)
            {
                // On resume the resumed event fires before Resume, while on pause the paused event
                // fires after Pause.
                tasking.FireResumedEvent();
                tasking.Resume();
            }
            else if (tasking.IsExecuting)
            {
                // Pausing hands the ribbon back with the same EnableDisableRibbon(true) call that
                // the finish and error handlers make.
                EnableDisableRibbon(true);
                tasking.Pause();
                tasking.FirePausedEvent();
            }
        }
        #endregion

        /// <summary>
        /// Show installation command
        /// </summary>
        private void OnShowInstallationCommand()
        {
            (InstallViewViewModel.Value as WorkspaceViewModel).IsActive = true;
            OpenTab((InstallViewViewModel.Value as WorkspaceViewModel));
        }

        #region Delete All Scripts
        private DelegateCommand _DeleteAllScriptsCommand = null;
        public DelegateCommand DeleteAllScriptsCommand
        {
            get
            {
                if (_DeleteAllScriptsCommand == null) _DeleteAllScriptsCommand = new DelegateCommand(this.OnDeleteAllScriptsCommand);
                return _DeleteAllScriptsCommand;
            }
        }
        /// <summary>
        /// Deletes all scripts
        /// </summary>
        private void OnDeleteAllScriptsCommand()
        {

            if (Instance != null)
            {
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "1 Stage (DW)"))) Directory.Delete(Path.Combine(Instance.InstancePath, "1 Stage (DW)"), true);
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "3 Dimensions (DW)"))) Directory.Delete(Path.Combine(Instance.InstancePath, "3 Dimensions (DW)"), true);
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "4 Facts (DW)"))) Directory.Delete(Path.Combine(Instance.InstancePath, "4 Facts (DW)"), true);
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)"))) Directory.Delete(Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)"), true);
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "6 Wizard"))) Directory.Delete(Path.Combine(Instance.InstancePath, "6 Wizard"), true);

                // Each folder is recreated empty with its "#Manual Scripts" subfolder, giving the
                // same layout as before minus every file.
                Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "1 Stage (DW)"));
                Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "1 Stage (DW)", "#Manual Scripts"));

                Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "3 Dimensions (DW)"));
                Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "3 Dimensions (DW)", "#Manual Scripts"));

                Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "4 Facts (DW)"));
                Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "4 Facts (DW)", "#Manual Scripts"));

                Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)"));
                Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)", "#Manual Scripts"));

                Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "6 Wizard"));
                Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "6 Wizard", "#Manual Scripts"));
            }
            // This message is shown even when no instance is loaded and nothing was deleted.
            System.Windows.MessageBox.Show("Scripts are deleted");
        }
        #endregion
        #region Download Solution
        private DelegateCommand _DownloadSolutionCommand = null;
        public DelegateCommand DownloadSolutionCommand
        {
            get
            {
                if (_DownloadSolutionCommand == null) _DownloadSolutionCommand = new DelegateCommand(this.OnDownloadSolutionCommand);
                return _DownloadSolutionCommand;
            }
        }
        #endregion
        #region Download Reports

        private DelegateCommand _DownloadReportsCommand = null;
        public DelegateCommand DownloadReportsCommand
        {
            get
            {
                if (_DownloadReportsCommand == null) _DownloadReportsCommand = new DelegateCommand(this.OnDownloadReportsCommand);
                return _DownloadReportsCommand;
            }
        }

        /// <summary>
        /// Downloads Reports Solution
        /// </summary>
        private void OnDownloadReportsCommand()
        {
            // With no loaded instance nothing is queued and no message is shown.
            if (Instance != null)
            {
                // The two handlers passed here run after DownloadReports either completes or
                // throws; each re-enables the ribbon.
                tasking = new TaskRunner(null, DownloadReportsFinished, null, OnDownloadReportsException);
                tasking.AddQueue(() => DownloadReports());
                tasking.Run(true);
            }
        }

        private void DownloadReports()
        {
            // Written by the dialog thread and read after Join, so it holds the chosen folder or
            // stays empty when the user cancels.
            string selectedPath = "";
            // Windows Forms dialogs need a single-threaded apartment, so the folder browser gets
            // its own STA thread, and Join blocks this worker until the dialog is closed.
            Thread t = new Thread(() =>
            {
                var dialog = new FolderBrowserDialog();
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    return;
                selectedPath = dialog.SelectedPath;
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();

            // A cancelled dialog returns here quietly, so the finished handler still runs and
            // reports the reports as downloaded.
            if (string.IsNullOrEmpty(selectedPath))
                return;

            WebClient myWebClient = new WebClient();

            myWebClient.Headers.Add("Accept: text/html, application/xhtml+xml, */*");
            myWebClient.Headers.Add("User-Agent: Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)");
            // The relative name "reports.zip" is resolved against the process's current directory,
            // so the archive is written there first and not in the chosen folder.
            myWebClient.DownloadFile(new Uri(@"https://downloads.example/ApplicationScripts/BC_Reports.zip"), "reports.zip");

            using (ZipArchive zipArchive = ZipFile.Open("reports.zip", ZipArchiveMode.Read))
            {
                // Extracts into a "RenveRex_BC_Reports" subfolder of the chosen folder; the
                // overwrite flag lets a repeated download replace earlier files.
                zipArchive.ExtractToDirectory(Path.Combine(selectedPath, "RenveRex_BC_Reports"), true);
            }

            // Removes the temporary archive after extraction; if extraction throws, this line is
            // skipped and the file stays.
            if (File.Exists("reports.zip")) File.Delete("reports.zip");
        }
        #endregion

        /// <summary>
        /// Downloads solution and metadata
        /// </summary>
        private void OnDownloadSolutionCommand()
        {
            // INFO_129 is logged before the instance check, so it appears even when no instance is
            // loaded and nothing is downloaded.
            Logger.LogInfo("INFO_129", true);
            // A new InstanceInstallation is made on every call and handed the current instance,
            // license provider, data sources and module repository before GetScripts is queued.
            InstanceInstall = new InstanceInstallation();

            if (Instance != null)
            {
                InstanceInstall.Instance = this.App.Instance;
                InstanceInstall.LicenseProvider = m_licenseProvider;
                InstanceInstall.WizardDataSources = WizardDataSources;
                InstanceInstall.ModuleRepository = m_ModuleRepository;

                tasking = new TaskRunner(null, DownloadSolutionFinished, null, OnDownloadSolutionException);
                tasking.AddQueue(() => InstanceInstall.GetScripts());
                tasking.Run(true);
            }
        }

        /// <summary>
        /// Unlike the solution error handler, this one also shows a message box after passing the
        /// error to the logger.
        /// </summary>
        private void OnDownloadReportsException(object obj)
        {
            EnableDisableRibbon(true);
            MainWindow.Focus();
            Logger.ShowError(obj);
            System.Windows.MessageBox.Show("Reports download error", "Reports", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void DownloadReportsFinished(object obj)
        {
            EnableDisableRibbon(true);
            MainWindow.Focus();
            System.Windows.MessageBox.Show("Reports downloaded", "Reports", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void OnDownloadSolutionException(object obj)
        {
            EnableDisableRibbon(true);
            MainWindow.Focus();
            Logger.ShowError(obj);
        }

        /// <summary>
        /// Re-enables the ribbon before logging INFO_140, so the ribbon is usable again by the time
        /// the completion message appears.
        /// </summary>
        private void DownloadSolutionFinished(object obj)
        {
            EnableDisableRibbon(true);
            MainWindow.Focus();
            Logger.LogInfo("INFO_140", true);
        }

        /// <summary>
        /// GetDSMetaData Exception
        /// </summary>
        /// <param name="param"></param>
        private void GetDSMetaDataException(object param)
        {
            EnableDisableRibbon(true);
            MainWindow.Focus();
            Logger.ShowError(param);
        }


        /// <summary>
        /// GetDSMetaData cancelled
        /// </summary>
        /// <param name="obj"></param>
        private void GetDSMetaDataCanceled(object obj)
        {
            EnableDisableRibbon(true);
            MainWindow.Focus();
        }


        /// <summary>
        /// GetDSMetaData finishes
        /// </summary>
        /// <param name="obj"></param>
        private void GetDSMetaDataFinished(object obj)
        {
            _logger.LogProgress(100);

            _logger.LogInfo("INFO_122", true);

            EnableDisableRibbon(true);
            SaveInstance();
            MainWindow.Focus();
        }

        /// <summary>
        /// Refresh properties
        /// </summary>
        /// <param name="propertyName"></param>
        public override void Refresh(string propertyName = "")
        {
            // Going through the setter keeps the either-or pair consistent and may write the same
            // value back to the instance when ribbon tab 4 is active.
            ReadMetaDataFromNav = App.Instance.ReadMetaDataFromNav;
            // With the default empty name, the notification announces a change of every property
            // to WPF bindings.
            OnPropertyChanged(propertyName);
        }
        #region IRibbonViewModel Members

        /// <summary>
        /// The explicit interface events forward subscriptions to the class's own events, so
        /// handlers attached through IRibbonViewModel or IViewModel are raised together with those
        /// attached directly.
        /// </summary>
        event SaveInstanceHandler IRibbonViewModel.SaveInstanceEvent
        {
            add { this.SaveInstanceEvent += value; }
            remove { this.SaveInstanceEvent -= value; }
        }

        event EnableDisableRibbonHandler IRibbonViewModel.EnableDisableRibbonEvent
        {
            add { this.EnableDisableRibbonEvent += value; }
            remove { this.EnableDisableRibbonEvent -= value; }
        }

        #endregion

        #region IViewModel Members

        event ChangeSaveStateEventHandler IViewModel.ChangeSaveStateEvent
        {
            // Subscriptions go to the base class's event, which is raised there and not in this
            // view model.
            add { base.ChangeSaveStateEvent += value; }
            remove { base.ChangeSaveStateEvent -= value; }
        }
        #endregion
    }
}
