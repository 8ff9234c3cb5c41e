/*
 * Drives the install ribbon tab for the current instance, which is held by the shared application
 * object. It chooses where metadata is read from, fetches data source metadata, downloads solution
 * scripts or report packages, empties generated script folders, and opens the help generation and
 * installation views. Long jobs are queued on a TaskRunner stored in the tasking field, and their
 * finished, canceled or exception callbacks re-enable the ribbon and refocus the main window. The
 * pause and cancel commands act on whichever runner was started last. A zip extension extracts
 * archives with overwrite and rejects entries that would land outside the target folder.
 */
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.UI;
using RenveRex.Resource.Dialogs;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using RenveRex.Licensing;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;
using System.Windows;
using RenveRex.BI4Installation;
using RenveRex.Common.ViewModel;
using RenveRex.Common.HelpClasses;


namespace RenveRex.ViewModel
{
    [ViewExport(typeof(InstallTabViewModel))]
    public partial class InstallTabViewModel : WorkspaceViewModel, IRibbonViewModel
    {
        private TaskRunner TaskRunner;

        [Import]
        private IConnector Connector;

        /// <summary>
        /// Runner of the most recently started job. Each new command replaces it, so pause and
        /// cancel always act on the latest job and lose their hold on any earlier one.
        /// </summary>
        TaskRunner tasking = null;
        private LoggerService _logger;
        /// <summary>
        /// AX is the default metadata source. The setters keep this flag and the instance-folder
        /// flag opposite to each other.
        /// </summary>
        private bool _ReadMetaDataFromAX = true;
        private bool _ReadMetaDataFromInstanceFolder = false;
        private bool _IsAutoGetMetaData = false;

        #region prop
        /// <summary>
        /// This provider is handed to the InstanceInstallation that is built for each solution
        /// download.
        /// </summary>
        [Import(typeof(ILicenseProvider))]
        public ILicenseProvider m_licenseProvider { get; set; }
        
        [Import(typeof(IWizardDataSources))]
        private IWizardDataSources WizardDataSources { get; set; }
        /// <summary>
        /// Rebuilt on every solution download and filled with the instance and services that
        /// GetScripts runs against.
        /// </summary>
        public InstanceInstallation InstanceInstall { get; set; }

        [Import(typeof(IModuleRepository))]
        private IModuleRepository m_ModuleRepository { get; set; }
        public event TabOpenHandler OpenTab;
        
        [Import]
        private ILicenseService licenseService { get; set; }

        [Import]
        public ILicenseProvider LicenseProvider { get; set; }

        [Import]
        private IRalreToService instanceService { get; set; }

        [Import(typeof(ICustomizationService))]
        private ICustomizationService customizationService { get; set; }

        [Import("LoggerService")]
        public LoggerService Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        /// <summary>
        /// Shared application object. Instance, MainWindow and the metadata flags all read through
        /// it, so changes made here are seen across the app.
        /// </summary>
        [Import("AppInstance")]
        private AppInstance App { get; set; }
        /// <summary>
        /// Resolved on first access, when the installation tab is opened.
        /// </summary>
        [Import]
        private Lazy<InstallViewViewModel> InstallViewViewModel { get; set; }

        /// <summary>
        /// Visible only when the current instance's license key, lowercased, matches an entry in
        /// the local list. Hidden when there is no instance.
        /// </summary>
        public Visibility IsBI4Licence
        {
            get
            {
                List<string> licenses = new List<string>();
                licenses.Add("asdf-lkjh-asdf-aaaa");

                return Instance != null && licenses.Contains(Instance.LicenseKey.ToLower()) ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// True only when the license path is set and contains a backslash, the instance folder
        /// exists, and today is on or before the license's enhancement date. Otherwise false. The
        /// license file is read again on every get.
        /// </summary>
        public bool IsEnhancementDate
        {
            get
            {
                if (!string.IsNullOrEmpty(Instance.LicensePath))
                {
                    if (Instance.LicensePath.Contains("\\"))
                    {
                        if (Directory.Exists(Instance.InstancePath))
                        {


                            LicenseHelper licenseHelper = new LicenseHelper();
                            LicenseXml license = licenseHelper.ReadLicense(Instance.LicensePath);

                            // Both sides are reduced to dates, so the enhancement day itself still
                            // returns true whatever the time of day.
                            if (DateTime.Now.Date <= DateTime.Parse(license.EnhancementDate).Date)
                                return true;
                            else
                                return false;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                {
                    return false;
                }

            }
           
        }
        #endregion prop

        #region events
        public event ShowLogHandler ShowLog;
        #endregion events

        #region prop
        /// <summary>
        /// Proxies App.Instance, so assigning here switches the current instance for the whole
        /// application.
        /// </summary>
        public RalreTo Instance
        {
            get { return this.App.Instance; }
            set
            {
                this.App.Instance = value;
            }
        }

     
        /// <summary>
        /// Setting this also sets the instance-folder flag to the opposite value, but raises a
        /// change notification only for this property.
        /// </summary>
        public bool ReadMetaDataFromAX
        {
            get { return _ReadMetaDataFromAX; }
            set
            {
                _ReadMetaDataFromAX = value;
                _ReadMetaDataFromInstanceFolder = !value;
                // The value is written to the instance only when an instance exists and the main
                // window's ribbon tab index is 4. Toggling from any other tab changes only this
                // view model.
                if (this.App.Instance != null && MainWindow?.DataContext != null && (MainWindow?.DataContext as MainWindowViewModel).CurrentRibbonTabIndex == 4)
                {
                    this.App.Instance.ReadMetaDataFromAX = _ReadMetaDataFromAX;
                }
                OnPropertyChanged("ReadMetaDataFromAX");
            }

        }

      
        /// <summary>
        /// Mirror of ReadMetaDataFromAX. Whichever branch runs, the AX flag ends as the inverse of
        /// the new value, and it reaches the instance only under the same tab-4 condition.
        /// </summary>
        public bool ReadMetaDataFromInstanceFolder
        {
            get { return _ReadMetaDataFromInstanceFolder; }
            set
            {
                _ReadMetaDataFromInstanceFolder = value;
                if (!value)
                {
                    _ReadMetaDataFromAX = !value;
                }
                else
                {
                    _ReadMetaDataFromAX = !value;
                }

                if (this.App.Instance != null && MainWindow?.DataContext != null && (MainWindow.DataContext as MainWindowViewModel).CurrentRibbonTabIndex == 4)
                {
                    this.App.Instance.ReadMetaDataFromAX = _ReadMetaDataFromAX;
                }
                OnPropertyChanged("ReadMetaDataFromInstanceFolder");
            }

        }
        /// <summary>
        /// Unlike the source flags, this value is pushed to the instance whenever one exists, with
        /// no tab check.
        /// </summary>
        public bool IsAutoGetMetaData
        {
            get { return _IsAutoGetMetaData; }
            set
            {
                _IsAutoGetMetaData = value;
                if (this.App.Instance != null)
                {
                    this.App.Instance.GetAutoMetaData = _IsAutoGetMetaData;
                }
                OnPropertyChanged("IsAutoGetMetaData");
            }
        }
        private Window MainWindow
        {
            get { return this.App.MainWindow; }
        }
        public MergedTable CurrentMergeTable { get; set; }
        #endregion prop

        #region command
        /// <summary>
        /// Each command is created on first access and cached, so bindings always receive the same
        /// instance.
        /// </summary>
        DelegateCommand _showInstallationCommand = null;
        public DelegateCommand ShowInstallationCommand
        {
            get
            {
                if (_showInstallationCommand == null)
                {
                    _showInstallationCommand = new DelegateCommand(OnShowInstallationCommand);
                }
                return _showInstallationCommand;
            }
        }

        private DelegateCommand _getDSMetaData = null;
        public DelegateCommand GetDSMetaData
        {
            get
            {
                if (_getDSMetaData == null)
                    _getDSMetaData = new DelegateCommand(OnGetDSMetaDataCommand);
                return _getDSMetaData;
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
        /// Builds the dialog from the instance's warehouse connection string and its "6 Wizard"
        /// folder. Those values and the instance are assigned before FillLanguages runs. ShowDialog
        /// blocks until the dialog closes.
        /// </summary>
        private void OnShowHelpGeneration()
        {
            HelpGenerationDialog m = new HelpGenerationDialog();
            m.ConnectionString = Instance.WarehouseDataSource.GetConnectionString(true, false);
            m.WizardFiles = Path.Combine(Instance.InstancePath, "6 Wizard");
            m.Instance = Instance;
            m.FillLanguages();
            m.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m.WindowStyle = WindowStyle.ToolWindow;
            m.ShowDialog();
        }

        private DelegateCommand _CanceEventCommand = null;
        public DelegateCommand CanceEventCommand
        {
            get
            {
                if (_CanceEventCommand == null)
                {
                    _CanceEventCommand = new DelegateCommand(OnCanceEventCommand);
                }
                return _CanceEventCommand;
            }
        }
        /// <summary>
        /// Cancels only a runner that is still executing. The log entry is written even when
        /// nothing was running.
        /// </summary>
        private void OnCanceEventCommand()
        {
            if (tasking != null && tasking.IsExecuting)
            {
                tasking.Cancel();
            }


            _logger.LogInfo("INFO_271"
          ,
          true);
        }
        private DelegateCommand _PauseEventCommand = null;
        public DelegateCommand PauseEventCommand
        {
            get
            {
                if (_PauseEventCommand == null)
                {
                    _PauseEventCommand = new DelegateCommand(OnPauseEventCommand);
                }
                return _PauseEventCommand;
            }
        }

        /// <summary>
        /// Toggles the latest job. A paused job fires its resumed event and then resumes. A running
        /// job re-enables the ribbon, pauses, and then fires its paused event. Nothing happens when
        /// there is no runner or it is idle.
        /// </summary>
        private void OnPauseEventCommand()
        {

            if (tasking?.IsInPause == true)
            {
                tasking.FireResumedEvent();
                tasking.Resume();
            }
            else if (tasking?.IsExecuting == true)
            {
                // The ribbon is re-enabled while the job sits paused.
                EnableDisableRibbon(true);
                tasking.Pause();
                tasking.FirePausedEvent();
            }
        }

        /// <summary>
        /// Marks the lazily created installation view active before raising OpenTab with it.
        /// </summary>
        private void OnShowInstallationCommand()
        {
            InstallViewViewModel.Value.IsActive = true;
            OpenTab(InstallViewViewModel.Value);
        }

        DelegateCommand _DeleteAllScriptsCommand = null;
        public DelegateCommand DeleteAllScriptsCommand
        {
            get
            {
                if (_DeleteAllScriptsCommand == null)
                    _DeleteAllScriptsCommand = new DelegateCommand(OnDeleteAllScriptsCommand);
                return _DeleteAllScriptsCommand;
            }
        }

        /// <summary>
        /// For each of the five generated folders that exists under the instance path, deletes it
        /// recursively and recreates it empty with a "#Manual Scripts" subfolder. Folders that do
        /// not exist are left absent, and nothing happens without an instance.
        /// </summary>
        private void OnDeleteAllScriptsCommand()
        {
            if (Instance != null)
            {
                bool Exist = false;
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "1 Stage (DW)")))
                {
                    try
                    {
                        Directory.Delete(Path.Combine(Instance.InstancePath, "1 Stage (DW)"), true);
                        Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "1 Stage (DW)"));
                        Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "1 Stage (DW)", "#Manual Scripts"));
                    }
                    catch (Exception ex)
                    {

                        // A failure is reported for this folder only. The remaining folders are
                        // still processed.
                        System.Windows.MessageBox.Show(ex.Message + "\n\nFix this error and try to delete again.", "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                        Exist = true;
                    }
                }
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "3 Dimensions (DW)")))
                {
                    try
                    {
                        Directory.Delete(Path.Combine(Instance.InstancePath, "3 Dimensions (DW)"), true);
                        Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "3 Dimensions (DW)"));
                        Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "3 Dimensions (DW)", "#Manual Scripts"));
                    }
                    catch (Exception ex)
                    {

                        System.Windows.MessageBox.Show(ex.Message + "\n\nFix this error and try to delete again.", "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                        Exist = true;
                    }
                }
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "4 Facts (DW)")))
                {
                    try
                    {
                        Directory.Delete(Path.Combine(Instance.InstancePath, "4 Facts (DW)"), true);
                        Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "4 Facts (DW)"));
                        Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "4 Facts (DW)", "#Manual Scripts"));
                    }
                    catch (Exception ex)
                    {

                        System.Windows.MessageBox.Show(ex.Message + "\n\nFix this error and try to delete again.", "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                        Exist = true;
                    }
                }
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)")))
                {
                    try
                    {
                        Directory.Delete(Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)"), true);
                        Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)"));
                        Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)", "#Manual Scripts"));
                    }
                    catch (Exception ex)
                    {

                        System.Windows.MessageBox.Show(ex.Message + "\n\nFix this error and try to delete again.", "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                        Exist = true;
                    }
                }
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "6 Wizard")))
                {
                    try
                    {
                        Directory.Delete(Path.Combine(Instance.InstancePath, "6 Wizard"), true);
                        Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "6 Wizard"));
                        Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "6 Wizard", "#Manual Scripts"));
                    }
                    catch (Exception ex)
                    {

                        System.Windows.MessageBox.Show(ex.Message + "\n\nFix this error and try to delete again.", "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
                        Exist = true;
                    }
                }
               
                // Exist records that any folder failed. The success message appears only when
                // every existing folder was reset.
                if (!Exist) System.Windows.MessageBox.Show("Scripts are deleted");
            }
        }

        DelegateCommand _DownloadSolutionCommand = null;
        public DelegateCommand DownloadSolutionCommand
        {
            get
            {
                if (_DownloadSolutionCommand == null)
                    _DownloadSolutionCommand = new DelegateCommand(OnDownloadSolutionCommand);
                return _DownloadSolutionCommand;
            }
        }


        DelegateCommand _DownloadReportsCommand = null;
        public DelegateCommand DownloadReportsCommand
        {
            get
            {
                if (_DownloadReportsCommand == null)
                    _DownloadReportsCommand = new DelegateCommand(OnDownloadReportsCommand);
                return _DownloadReportsCommand;
            }
        }
        /// <summary>
        /// Queues the report download with no progress view and no cancel callback. The finished
        /// and exception callbacks restore the ribbon and focus.
        /// </summary>
        private void OnDownloadReportsCommand()
        {
            if (Instance != null)
            {
                tasking = new TaskRunner(null, DownloadReportsFinished,
          null, OnDownloadReportsException
          );

                tasking.AddQueue(() =>
                {
                    DownloadReports();
                });
                tasking.Run(true);
            }

        }
        /// <summary>
        /// Asks for a target folder, downloads the reports archive, extracts it into a
        /// "RenveRex_AX_Reports" subfolder of that folder with overwrite, and then deletes the
        /// temporary archive.
        /// </summary>
        private void DownloadReports()
        {
            String selectedPath = "";
            Thread t = new Thread(() => {
                System.Windows.Forms.FolderBrowserDialog d = new System.Windows.Forms.FolderBrowserDialog();

                if (d.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    return;

                
                selectedPath = d.SelectedPath;

            });
            // WinForms common dialogs need an STA thread, and the task runner's worker thread may
            // not be one, so the picker gets its own thread.
            t.SetApartmentState(ApartmentState.STA);

            t.Start();
            // Join blocks the worker until the dialog closes, so selectedPath can be read safely
            // afterwards.
            t.Join();

            // Cancelling the dialog leaves the path empty, which ends the method before any
            // download.
            if (string.IsNullOrEmpty(selectedPath))
                return;


            WebClient webClient = new WebClient();
            webClient.Headers.Add("Accept: text/html, application/xhtml+xml, */*");
            webClient.Headers.Add("User-Agent: Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)");
            // The relative file name resolves against the process's current directory, not the
            // chosen folder.
            webClient.DownloadFile(new Uri("https://downloads.example/ApplicationScripts/AX_Reports.zip"), "reports.zip");
            // Passing true selects the overwrite extension below, so files from an earlier
            // extraction are replaced.
            using (var archive = System.IO.Compression.ZipFile.Open("reports.zip", System.IO.Compression.ZipArchiveMode.Read))
            {
                (archive).ExtractToDirectory(Path.Combine(selectedPath, "RenveRex_AX_Reports"), true);
            }

            // Check the file exist or not 
            if (System.IO.File.Exists("reports.zip"))
                System.IO.File.Delete("reports.zip");

        }

    

    /// <summary>
    /// The start message is logged even without an instance. With an instance, a fresh
    /// InstanceInstallation is wired to the current instance and services, and GetScripts is queued
    /// on a new runner.
    /// </summary>
    private void OnDownloadSolutionCommand()
        {
            
            Logger.LogInfo("INFO_52", new string[] { "Downloading solution files..." });
            InstanceInstall = new InstanceInstallation();
            if (Instance != null)
            {
                InstanceInstall.Instance = this.App.Instance;
                InstanceInstall.LicenseProvider = m_licenseProvider;
                InstanceInstall.WizardDataSources = WizardDataSources;
                InstanceInstall.ModuleRepository = m_ModuleRepository;

                // The ribbon stays disabled until the finished or exception callback runs.
                EnableDisableRibbon(false);

                tasking = new TaskRunner(null, DownloadSolutionFinished,
         
         null, OnDownloadSolutionException
         );


                tasking.AddQueue(() =>
                {
                    InstanceInstall.GetScripts();
                });

                tasking.Run(true);

            }
            
        }

        /// <summary>
        /// Logs the error object and then shows a generic message box. The user does not see the
        /// exception text in that box.
        /// </summary>
        private void OnDownloadReportsException(object obj)
        {
            EnableDisableRibbon(true);
            MainWindow.Focus();
            Logger.ShowError(obj);
            System.Windows.MessageBox.Show($"Reports download error", "Reports", MessageBoxButton.OK, MessageBoxImage.Error);
           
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
        /// Re-enables the ribbon and logs success only after GetScripts has completed without
        /// throwing.
        /// </summary>
        private void DownloadSolutionFinished(object obj)
        {
           
            EnableDisableRibbon(true);
            MainWindow.Focus();
            Logger.LogInfo("INFO_52", new string[] { "Solution files downloaded successfully." });
        }

        /// <summary>
        /// The runner's progress view is wired to the cancel and pause commands, so those buttons
        /// control this job. The service method is queued as a method group, and the ribbon is
        /// disabled before Run.
        /// </summary>
        private void OnGetDSMetaDataCommand()
        {
            tasking = new TaskRunner(ProgressHelper.GetMainProgress(CanceEventCommand, PauseEventCommand), GetDSMetaDataFinished, GetDSMetaDataCanceled, GetDSMetaDataException);
            tasking.AddQueue(customizationService.DSMetaData);
            EnableDisableRibbon(false);
            tasking.Run();
        }

        private void GetDSMetaDataException(object param)
        {
            EnableDisableRibbon(true);
            MainWindow.Focus();
            Logger.ShowError(param);
        }

        /// <summary>
        /// A canceled run restores the ribbon and focus only. No error is shown and nothing is
        /// saved.
        /// </summary>
        private void GetDSMetaDataCanceled(object obj)
        {
            EnableDisableRibbon(true);
            MainWindow.Focus();
        }

        /// <summary>
        /// The finished path forces progress to 100 and is the only one that calls SaveInstance.
        /// Canceled and failed runs skip it.
        /// </summary>
        private void GetDSMetaDataFinished(object obj)
        {
            _logger.LogProgress(100);
            EnableDisableRibbon(true);
            SaveInstance();
            MainWindow.Focus();
        }

        #endregion

        #region help methods
        /// <summary>
        /// Copies the instance's flags back through the property setters. Those setters also keep
        /// the two source flags opposite and may write the same values back to the instance.
        /// Without an instance, no notification is raised at all.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            if (Instance != null)
            {
                IsAutoGetMetaData = this.App.Instance.GetAutoMetaData;
                ReadMetaDataFromAX = Instance.ReadMetaDataFromAX;
                OnPropertyChanged(propertyName);
            }

        }

      
        #endregion help methods
    }

    /// <summary>
    /// Extraction helper that ZipArchive overload resolution picks when an overwrite flag is
    /// passed.
    /// </summary>
    static class ZipArchiveExtension
    {
        /// <summary>
        /// Without overwrite, delegates to the framework extraction. With overwrite, resolves each
        /// entry against the destination and checks that it stays inside it. Directory entries are
        /// created, parent folders are made as needed, and files are replaced. An exception partway
        /// leaves the earlier entries already extracted.
        /// </summary>
        public static void ExtractToDirectory(this System.IO.Compression.ZipArchive archive, string destinationDirectoryName, bool overwrite)
        {
            if (!overwrite)
            {
                archive.ExtractToDirectory(destinationDirectoryName);
                return;
            }

            string destinationFullPath = Path.GetFullPath(destinationDirectoryName);
            // The trailing separator stops a sibling such as C:\out2 from passing the prefix check
            // for C:\out.
            if (!destinationFullPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                destinationFullPath += Path.DirectorySeparatorChar;

            foreach (var file in archive.Entries)
            {
                    string completeFileName = Path.GetFullPath(Path.Combine(destinationFullPath, file.FullName));

                    // For example, an entry "../x.txt" under C:\out\ resolves to C:\x.txt, which
                    // lacks the prefix, so extraction stops with an IOException.
                    if (!completeFileName.StartsWith(destinationFullPath, StringComparison.OrdinalIgnoreCase))
                        throw new IOException("Extracting Zip entry would have resulted in a file outside the specified destination directory.");

                    // An empty Name means the entry is a directory, such as "docs/", so only its
                    // folder is created.
                    if (file.Name == "")
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(completeFileName));
                        continue;
                    }
                    // Archives can list files without separate directory entries, so each file's
                    // parent folder is created first.
                    if (!Directory.Exists(Path.GetDirectoryName(completeFileName))) 
                        Directory.CreateDirectory(Path.GetDirectoryName(completeFileName));
                    // Passing true replaces any existing file with the same path.
                    file.ExtractToFile(completeFileName, true);
            }
        }
    }
}
