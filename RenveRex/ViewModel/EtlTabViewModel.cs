/*
 * Backs the ETL ribbon tab, which manages a local PowerBI4Desktop tool and opens two Power BI
 * wizards. Install and update both download a zip archive into the current directory, extract it
 * into the PowerBI4Desktop folder and delete the archive; delete removes that folder, and execute
 * starts the tool's exe with the instance path. These jobs run on a TaskRunner with the ribbon
 * disabled, and their finished or exception handlers re-enable it and show a message box. The
 * wizard commands queue an empty job whose completion opens a lazily imported wizard view model as
 * a tab and sets App.IsInWizard, which the wizard's close event clears before saving the instance
 * and settings.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using RenveRex.Common.View.ModalView;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Data;
using RenveRex.Licensing;
using RenveRex.Model;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using System.IO.Compression;
using RenveRex.ZipArchiveExt;

namespace RenveRex.ViewModel
{
    [ViewExport(typeof(EtlTabViewModel))]
    public class EtlTabViewModel : WorkspaceViewModel, IRibbonViewModel
    {
        /// <summary>
        /// Runner of the latest job; every command that starts a job overwrites it.
        /// </summary>
        TaskRunner tasking = null;
        private LoggerService _logger;
        [Import] IRalreToService instanceService;

        public event TabOpenHandler OpenTab;

        [Import("LoggerService")]
        public LoggerService Logger { get => _logger; set => _logger = value; }

        [Import("AppInstance")]
        AppInstance App { get; set; }

        /// <summary>
        /// Lazy imports, so each wizard view model is created only when first used; the exception
        /// handlers check IsValueCreated so they never build one just to reset it.
        /// </summary>
        [Import]
        Lazy<PbiDatamartMainWindowViewModel> PbiDatamartViewViewModel
        {
            get;
            set;
        }


        [Import]
        Lazy<PbiProcessFlowMainWindowViewModel> PbiProcessFlowViewViewModel
        {
            get;
            set;
        }

        [Import("ApplicationSettings")]
        ApplicationSettings ApplicationSettings { get; set; }

        public event ShowLogHandler ShowLog;

        /// <summary>
        /// Resolved against Environment.CurrentDirectory, the process working directory, so
        /// install, launch and delete all act on a folder under whatever directory is current at
        /// that moment.
        /// </summary>
        string PBIDir => Path.Combine(Environment.CurrentDirectory, "PowerBI4Desktop");
        public bool PowerBI4NotExists => !PowerBI4Exists;
        /// <summary>
        /// The tool counts as installed only when both the folder and PowerBI4Desktop.exe inside it
        /// exist; PowerBI4NotExists is the negation for bindings that need the opposite.
        /// </summary>
        public bool PowerBI4Exists => Directory.Exists(PBIDir) && File.Exists(Path.Combine(PBIDir, "PowerBI4Desktop.exe"));

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the element's layout space while no instance is loaded.
        /// </summary>
        public Visibility IsBI4Licence => Instance != null ? Visibility.Visible : Visibility.Hidden;
        /// <summary>
        /// Reads Instance without a null check, so it needs a loaded instance. The license path
        /// must be non-empty and contain a backslash and the instance folder must exist, otherwise
        /// the result is false; then the license is read and the flag holds only while today is
        /// strictly before EnhancementDate, so on that date itself it is already false.
        /// DateTime.Parse uses the current culture and throws on an unparsable date.
        /// </summary>
        public bool IsDatamartETL
        {
            get
            {
                if (!string.IsNullOrEmpty(Instance.LicensePath) && Instance.LicensePath.Contains(@"\"))
                {
                    if (Directory.Exists(Instance.InstancePath))
                    {
                        var lic = new LicenseHelper().ReadLicense(Instance.LicensePath);

                        return lic.IsDatamartETL && DateTime.Now.Date < DateTime.Parse(lic.EnhancementDate).Date;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        public RalreTo Instance => this.App.Instance;
        Window MainWindow => this.App.MainWindow;

        DelegateCommand _showSetupDatamartCommand = null;
        public DelegateCommand ShowSetupDatamartCommand
        {
            get
            {
                if (_showSetupDatamartCommand == null)
                {
                    _showSetupDatamartCommand = new DelegateCommand(OnShowSetupDatamartCommand);
                }

                return _showSetupDatamartCommand;
            }
        }

        DelegateCommand _showInstallEtlCommand = null;
        public DelegateCommand ShowInstallEtlCommand
        {
            get
            {
                if (_showInstallEtlCommand == null)
                {
                    _showInstallEtlCommand = new DelegateCommand(OnShowInstallEtlCommand);
                }

                return _showInstallEtlCommand;
            }
        }

        DelegateCommand _showExecuteEtlCommand = null;
        public DelegateCommand ShowExecuteEtlCommand
        {
            get
            {
                if (_showExecuteEtlCommand == null)
                {
                    _showExecuteEtlCommand = new DelegateCommand(OnShowExecuteEtlCommand);
                }

                return _showExecuteEtlCommand;
            }
        }

        DelegateCommand _showDeleteEtlCommand = null;
        public DelegateCommand ShowDeleteEtlCommand
        {
            get
            {
                if (_showDeleteEtlCommand == null)
                {
                    _showDeleteEtlCommand = new DelegateCommand(OnShowDeleteEtlCommand);
                }

                return _showDeleteEtlCommand;
            }
        }

        DelegateCommand _showUpdateEtlCommand = null;
        public DelegateCommand ShowUpdateEtlCommand
        {
            get
            {
                if (_showUpdateEtlCommand == null)
                {
                    _showUpdateEtlCommand = new DelegateCommand(OnShowUpdateEtlCommand);
                }
                return _showUpdateEtlCommand;
            }
        }

        #region ETL Wizard
        DelegateCommand _showPbiDatamartSources = null;
        public DelegateCommand ShowPbiDatamartSources
        {
            get
            {
                if (_showPbiDatamartSources == null)
                    _showPbiDatamartSources = new DelegateCommand(OnShowPbiDatamartSourcesCommand);

                return _showPbiDatamartSources;
            }
        }

        DelegateCommand _showPbiDatamartProcessFlows = null;
        public DelegateCommand ShowPbiProcessFlowSources
        {
            get
            {
                if (_showPbiDatamartProcessFlows == null)
                    _showPbiDatamartProcessFlows = new DelegateCommand(OnShowPbiProcessFlowSourcesCommand);

                return _showPbiDatamartProcessFlows;
            }
        }

        #endregion

        void OnShowSetupDatamartCommand()
        {
        }

        void OnShowDeleteEtlCommand()
        {
            // These jobs run with a null progress view; DeletePBIFinished or OnDeletePBIException
            // re-enables the ribbon afterwards.
            EnableDisableRibbon(false);
            tasking = new TaskRunner(null, DeletePBIFinished, null, OnDeletePBIException);
            tasking.AddQueue(() => DeletePBI());
            tasking.Run(true);
        }

        /// <summary>
        /// Update runs the same download-and-extract job as install.
        /// </summary>
        void OnShowUpdateEtlCommand()
        {
            EnableDisableRibbon(false);
            tasking = new TaskRunner(null, DownloadPBIFinished, null, OnDownloadPBIException);
            tasking.AddQueue(() => DownloadPBI());
            tasking.Run(true);
        }

        /// <summary>
        /// Starts PowerBI4Desktop.exe from PBIDir, quoting the instance path so a path with spaces
        /// arrives as one argument. Any failure, including a missing exe or no loaded instance,
        /// ends in a message box with the exception message.
        /// </summary>
        void OnShowExecuteEtlCommand()
        {
            try
            {
                new Process()
                {
                    StartInfo = new ProcessStartInfo()
                    {
                        WorkingDirectory = PBIDir,
                        FileName = "PowerBI4Desktop.exe",
                        Arguments = "\"" + Instance.InstancePath + "\""
                    }
                }.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        void OnShowInstallEtlCommand()
        {
            EnableDisableRibbon(false);
            tasking = new TaskRunner(null, DownloadPBIFinished, null, OnDownloadPBIException);
            tasking.AddQueue(() => DownloadPBI());
            tasking.Run(true);
        }

        #region ETL Wizard
        /// <summary>
        /// The log is shown first; the empty job is queued so the runner's completion callback
        /// opens the wizard.
        /// </summary>
        void OnShowPbiDatamartSourcesCommand()
        {
            ShowLog();
            tasking = new TaskRunner(null,
                OnOpenPbiDatamartSourcesCompleted, null,
                                              OpeningPbiDatamartSourcesException);
            tasking.AddQueue(() =>
            {
            });
            tasking.Run(true);
        }

        void OnShowPbiProcessFlowSourcesCommand()
        {
            ShowLog();
            tasking = new TaskRunner(null,
                OnOpenPbiProcessFlowSourcesCompleted, null,
                                              OpeningPbiProcessFlowSourcesException);
            tasking.AddQueue(() =>
            {
            });

            tasking.Run(true);
        }

        /// <summary>
        /// Subscribes to the wizard's close event before opening its tab, then sets App.IsInWizard;
        /// the close handler clears that flag again.
        /// </summary>
        void OnOpenPbiDatamartSourcesCompleted(object obj)
        {
            PbiDatamartViewViewModel.Value.WizardClosedEvent += PbiDatamartSources_WizardClosedEvent;
            PbiDatamartViewViewModel.Value.IsActive = true;
            OpenTab(PbiDatamartViewViewModel.Value);
            this.App.IsInWizard = true;

            PbiDatamartViewViewModel.Value.IsActive = true;
            OpenTab(PbiDatamartViewViewModel.Value);
        }

        /// <summary>
        /// On failure logs the error, resets the wizard only if it was already created, leaves
        /// wizard mode and refreshes all views.
        /// </summary>
        void OpeningPbiDatamartSourcesException(object ex)
        {
            Logger.LogMessage(ex);

            if (PbiDatamartViewViewModel.IsValueCreated)
                PbiDatamartViewViewModel.Value.ResetViews();

            this.App.IsInWizard = false;
            this.App.RefreshAll("");
        }

        void OnOpenPbiProcessFlowSourcesCompleted(object obj)
        {
            PbiProcessFlowViewViewModel.Value.WizardClosedEvent += PbiProcessFlowSources_WizardClosedEvent;
            PbiProcessFlowViewViewModel.Value.IsActive = true;
            OpenTab(PbiProcessFlowViewViewModel.Value);
            this.App.IsInWizard = true;

            PbiProcessFlowViewViewModel.Value.IsActive = true;
            OpenTab(PbiProcessFlowViewViewModel.Value);
        }

        void OpeningPbiProcessFlowSourcesException(object ex)
        {
            Logger.LogMessage(ex);

            if (PbiProcessFlowViewViewModel.IsValueCreated)
                PbiProcessFlowViewViewModel.Value.ResetViews();

            this.App.IsInWizard = false;
            this.App.RefreshAll("");
        }

        /// <summary>
        /// Resets the wizard, leaves wizard mode and refreshes views; the instance and application
        /// settings are saved only when an instance is loaded.
        /// </summary>
        public void PbiDatamartSources_WizardClosedEvent()
        {
            PbiDatamartViewViewModel.Value.ResetViews();
            this.App.IsInWizard = false;
            this.App.RefreshAll("");

            if (Instance != null)
            {
                instanceService.SaveInstance();
                this.ApplicationSettings.Save("");
            }
        }

        /// <summary>
        /// Same steps as the datamart close handler, for the process-flow wizard.
        /// </summary>
        public void PbiProcessFlowSources_WizardClosedEvent()
        {
            PbiProcessFlowViewViewModel.Value.ResetViews();
            this.App.IsInWizard = false;
            this.App.RefreshAll("");

            if (Instance != null)
            {
                instanceService.SaveInstance();
                this.ApplicationSettings.Save("");
            }
        }

        #endregion

        /// <summary>
        /// Creates the folder if needed, downloads the archive with browser-like Accept and
        /// User-Agent headers to PowerBI4Desktop.zip relative to the current directory, extracts it
        /// into PBIDir through the ZipArchiveExt extension called with true, and deletes the
        /// archive afterwards. If the download or extraction throws, the delete step is skipped and
        /// the exception is left to the runner's exception handler.
        /// </summary>
        private void DownloadPBI()
        {
            if (!Directory.Exists(PBIDir))
                Directory.CreateDirectory(PBIDir);
            WebClient client = new WebClient();
            client.Headers.Add("Accept: text/html, application/xhtml+xml, */*");
            client.Headers.Add("User-Agent: Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)");

            client.DownloadFile("https://downloads.example/ApplicationScripts/PowerBI4Desktop.zip", "PowerBI4Desktop.zip");
            // The using block disposes the archive and releases its file handle before the delete
            // below.
            using (ZipArchive archive = ZipFile.Open("PowerBI4Desktop.zip", ZipArchiveMode.Read))
            {
                archive.ExtractToDirectory(PBIDir, true);
            }
            if (File.Exists("PowerBI4Desktop.zip"))
                File.Delete("PowerBI4Desktop.zip");
        }

        private void OnDownloadPBIException(object obj)
        {
            this.EnableDisableRibbon(true);
            MainWindow.Focus();
            // Shows only the inner exception's message; an exception with no inner exception, or
            // an argument that is not an exception, shows Unknown error.
            string error = (obj as Exception) != null && (obj as Exception).InnerException != null ? (obj as Exception).InnerException.Message : "Unknown error";
            MessageBox.Show(error, "PowerBI4Desktop", MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        private void DownloadPBIFinished(object obj)
        {
            this.EnableDisableRibbon(true);
            MainWindow.Focus();
            MessageBox.Show("PowerBI4Desktop successfully installed", "PowerBI4Desktop", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            // Notifies both install-state properties so bindings re-read them now that the files
            // exist.
            OnPropertyChanged("PowerBI4Exists");
            OnPropertyChanged("PowerBI4NotExists");
        }

        /// <summary>
        /// Removes the whole folder recursively and skips a missing one; the notifications let
        /// bindings see the tool as gone.
        /// </summary>
        private void DeletePBI()
        {
            if (Directory.Exists(PBIDir))
                Directory.Delete(PBIDir, true);
            OnPropertyChanged("PowerBI4Exists");
            OnPropertyChanged("PowerBI4NotExists");
        }

        private void OnDeletePBIException(object obj)
        {
            // Same message rule as OnDownloadPBIException, except the message box appears before
            // the ribbon is re-enabled.
            string error = (obj as Exception) != null && (obj as Exception).InnerException != null ? (obj as Exception).InnerException.Message : "Unknown error";
            MessageBox.Show(error, "PowerBI4Desktop", MessageBoxButton.OK, MessageBoxImage.Hand);
            this.EnableDisableRibbon(true);
            MainWindow.Focus();
        }

        /// <summary>
        /// Raises no install-state notifications because DeletePBI already raised them.
        /// </summary>
        private void DeletePBIFinished(object obj)
        {
            this.EnableDisableRibbon(true);
            MainWindow.Focus();
            MessageBox.Show("PowerBI4Desktop successfully deleted", "PowerBI4Desktop", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// Forwards the notification only while an instance is loaded.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            if (Instance != null)
            {
                this.OnPropertyChanged(propertyName);
            }
        }
    }
}
