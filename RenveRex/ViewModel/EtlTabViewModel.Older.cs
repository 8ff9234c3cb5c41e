/*
 * Backs a ribbon tab that installs, updates, launches and removes a desktop tool kept in a folder
 * under the working directory, and opens two wizard view models, one for datamart sources and one
 * for process flows. The install, update and delete commands disable the ribbon and queue their
 * work on a new TaskRunner stored in the shared tasking field, passing handlers that re-enable the
 * ribbon and show a message box. The two open commands raise ShowLog and queue an empty action, so
 * the runner's handlers either open the wizard tab or log and reset it. Whether the tool is
 * present is read from disk each time, so the finish handlers raise change notifications to
 * refresh bindings.
 */
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Data;
using RenveRex.Licensing;
using RenveRex.Model;
using RenveRex.Model.UI;
using RenveRex.TaskNew;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows;

namespace RenveRex.ViewModel
{
    [ViewExport(typeof(EtlTabViewModel))]
    public class EtlTabViewModel : WorkspaceViewModel, IRibbonViewModel
    {
        /// <summary>
        /// Holds the most recent runner; each command replaces it, so only the last started job
        /// stays referenced here.
        /// </summary>
        private TaskRunner tasking = null;

        public event TabOpenHandler OpenTab;

        #region Property
        private LoggerService _logger;

        [Import("LoggerService")]
        public LoggerService Logger { get { return _logger; } set { _logger = value; } }
        #endregion

        #region Properties

        [Import("AppInstance")] 
        private AppInstance App { get; set; }

        [Import]
        private Lazy<PbiDatamartMainWindowViewModel> PbiDatamartViewViewModel { get; set; }

        [Import]
        private RenveRex.Model.IRalreToService instanceService;

        [Import]
        private Lazy<PbiProcessFlowMainWindowViewModel> PbiProcessFlowViewViewModel { get; set; }

        [Import("ApplicationSettings")]
        private RenveRex.Utility.ApplicationSettings ApplicationSettings { get; set; }

        #endregion

        #region POWERBI


        public event ShowLogHandler ShowLog;

        /// <summary>
        /// Resolved against Environment.CurrentDirectory on every read, so changing the process
        /// working directory moves where install, launch and delete look.
        /// </summary>
        private string PBIDir { get => Path.Combine(Environment.CurrentDirectory, "PowerBI4Desktop"); }
        public bool PowerBI4NotExists { get => !PowerBI4Exists; }
        /// <summary>
        /// Computed from disk each time rather than cached; bindings see a change only when
        /// PowerBI4Exists and PowerBI4NotExists are raised by name, which DownloadPBIFinished and
        /// DeletePBI do.
        /// </summary>
        public bool PowerBI4Exists { get => Directory.Exists(PBIDir) && File.Exists(Path.Combine(PBIDir, "PowerBI4Desktop.exe")); }


        /// <summary>
        /// Depends only on whether an instance is loaded: Visible with one, Hidden without, which
        /// still keeps its layout space.
        /// </summary>
        public Visibility IsBI4Licence
        {
            get
            {
                if (Instance != null)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
        }

        public bool IsDatamartETL
        {
            get
            {
                // The license path must be non-empty and contain a backslash, and the instance
                // folder must exist, before the license file is read; otherwise the result is
                // false.
                if (!string.IsNullOrEmpty(Instance.LicensePath) && Instance.LicensePath.Contains(@"\"))
                {
                    if (Directory.Exists(Instance.InstancePath))
                    {
                        LicenseHelper licenseHelper = new LicenseHelper();
                        var l = licenseHelper.ReadLicense(Instance.LicensePath);
                        // True only while today is strictly before the enhancement date: if
                        // EnhancementDate parses to day D, this is true on day D-1 and false from
                        // day D on. DateTime.Parse uses the current culture, so the stored text
                        // must be readable in it.
                        return l.IsDatamartETL && DateTime.Now.Date < DateTime.Parse(l.EnhancementDate).Date;
                    }
                }
                return false;
            }
        }

        #endregion

        #region BindingProperties

       
        /// <summary>
        /// Read through App on every access, so it always reflects App's current instance; it is
        /// null when none is open, which IsBI4Licence, the wizard-closed methods and Refresh check.
        /// </summary>
        public RenveRex.Model.RalreTo Instance { get => App.Instance; }
        private Window MainWindow { get => App.MainWindow; }

        #endregion

        #region Commands

        private DelegateCommand _showSetupDatamartCommand = null;
        public DelegateCommand ShowSetupDatamartCommand
        {
            // Each command is built on first get and reused afterwards, so bindings always receive
            // the same object.
            get { return _showSetupDatamartCommand ?? (_showSetupDatamartCommand = new DelegateCommand(OnShowSetupDatamartCommand)); }
        }

        private DelegateCommand _showInstallEtlCommand = null;
        public DelegateCommand ShowInstallEtlCommand
        {
            get { return _showInstallEtlCommand ?? (_showInstallEtlCommand = new DelegateCommand(OnShowInstallEtlCommand)); }
        }

        private DelegateCommand _showExecuteEtlCommand = null;
        public DelegateCommand ShowExecuteEtlCommand
        {
            get { return _showExecuteEtlCommand ?? (_showExecuteEtlCommand = new DelegateCommand(OnShowExecuteEtlCommand)); }
        }

        private DelegateCommand _showDeleteEtlCommand = null;
        public DelegateCommand ShowDeleteEtlCommand
        {
            get { return _showDeleteEtlCommand ?? (_showDeleteEtlCommand = new DelegateCommand(OnShowDeleteEtlCommand)); }
        }

        private DelegateCommand _showUpdateEtlCommand = null;
        public DelegateCommand ShowUpdateEtlCommand
        {
            get { return _showUpdateEtlCommand ?? (_showUpdateEtlCommand = new DelegateCommand(OnShowUpdateEtlCommand)); }
        }

        private DelegateCommand _showPbiDatamartSources = null;
        public DelegateCommand ShowPbiDatamartSources { get {
                if (_showPbiDatamartSources == null) _showPbiDatamartSources = new DelegateCommand(OnShowPbiDatamartSourcesCommand);
                return _showPbiDatamartSources;
            } }

        private DelegateCommand _showPbiDatamartProcessFlows = null;
        public DelegateCommand ShowPbiProcessFlowSources { get {
                if (_showPbiDatamartProcessFlows == null) _showPbiDatamartProcessFlows = new DelegateCommand(OnShowPbiProcessFlowSourcesCommand);
                return _showPbiDatamartProcessFlows;
            } }



        private void OnShowSetupDatamartCommand()
        {

        }


        private void OnShowDeleteEtlCommand()
        {
            // The ribbon is disabled before queuing; both handlers passed to the runner turn it
            // back on.
            base.EnableDisableRibbon(false);
            tasking = new TaskRunner(null, DeletePBIFinished, null, OnDeletePBIException);
            tasking.AddQueue(()=>DeletePBI());
            tasking.Run(true);
        }

        private void OnShowUpdateEtlCommand()
        {
            base.EnableDisableRibbon(false);
            // Update queues the same download as install, and the extraction overwrites files
            // already present.
            tasking = new TaskRunner(null, DownloadPBIFinished, null, OnDownloadPBIException);
            tasking.AddQueue(() => DownloadPBI());
            tasking.Run(true);
        }

        private void OnShowExecuteEtlCommand()
        {
            try
            {
                Process proc = new Process();
                proc.StartInfo = new ProcessStartInfo();
                proc.StartInfo.WorkingDirectory = PBIDir;
                proc.StartInfo.FileName = "PowerBI4Desktop.exe";
                // Wraps the instance path in double quotes so a path containing spaces reaches the
                // executable as one argument.
                proc.StartInfo.Arguments = '"' + Instance.InstancePath + '"';
                proc.Start();
            }
            catch (Exception ex)
            {
                // Launch failures, such as a missing executable, are shown as a plain message box
                // and not logged.
                MessageBox.Show(ex.Message);
            }
        }

        private void OnShowInstallEtlCommand()
        {
            base.EnableDisableRibbon(false);
            tasking = new TaskRunner(null, DownloadPBIFinished, null, OnDownloadPBIException);
            tasking.AddQueue(() => DownloadPBI());
            tasking.Run(true);
        }

        private void OnShowPbiDatamartSourcesCommand()
        {
            // Raises ShowLog first; the queued action does nothing, so the runner only leads to
            // the completion handler or, on failure, the exception handler.
            ShowLog();
            tasking = new TaskRunner(null, OnOpenPbiDatamartSourcesCompleted, null, OpeningPbiDatamartSourcesException);
            tasking.AddQueue(() => { });
            tasking.Run(true);
        }

        private void OnShowPbiProcessFlowSourcesCommand()
        {
            ShowLog();
            tasking = new TaskRunner(null, OnOpenPbiProcessFlowSourcesCompleted, null, OpeningPbiProcessFlowSourcesException);
            tasking.AddQueue(() => { });
            tasking.Run(true);
        }

        private void OnOpenPbiDatamartSourcesCompleted(object obj)
        {
            // Marks the lazily created view model active and passes it to OpenTab subscribers;
            // App.IsInWizard is set to true, and the closed and exception handlers set it back to
            // false.
            PbiDatamartViewViewModel.Value.IsActive = true;
            OpenTab(PbiDatamartViewViewModel.Value);
            App.IsInWizard = true;
            PbiDatamartViewViewModel.Value.IsActive = true;
            OpenTab(PbiDatamartViewViewModel.Value);
        }

        private void OpeningPbiDatamartSourcesException(object ex)
        {    
            Logger.LogMessage(ex);
            // Views are reset only if the lazy view model already exists, since reading Value
            // would otherwise construct it just to reset it.
            if (PbiDatamartViewViewModel.IsValueCreated)
              PbiDatamartViewViewModel.Value.ResetViews();
            App.IsInWizard = false;
            App.RefreshAll("");
            
            
        }

        private void OnOpenPbiProcessFlowSourcesCompleted(object obj)
        {
            // Same sequence as the datamart handler, using the process flow view model.
            PbiProcessFlowViewViewModel.Value.IsActive = true;
            OpenTab(PbiProcessFlowViewViewModel.Value);
            App.IsInWizard = true;
            PbiProcessFlowViewViewModel.Value.IsActive = true;
            OpenTab(PbiProcessFlowViewViewModel.Value);
        }

        private void OpeningPbiProcessFlowSourcesException(object ex)
        {         
            Logger.LogMessage(ex);
            // As with the datamart wizard, a view model that was never created is left uncreated.
            if (PbiProcessFlowViewViewModel.IsValueCreated)
                PbiProcessFlowViewViewModel.Value.ResetViews();
            App.IsInWizard = false;
            App.RefreshAll("");

        }


        /// <summary>
        /// Resets the view, leaves wizard mode and refreshes; the instance and application settings
        /// are saved only when an instance is loaded.
        /// </summary>
        public void PbiDatamartSources_WizardClosedEvent()
        {
            PbiDatamartViewViewModel.Value.ResetViews();
            App.IsInWizard = false;
            App.RefreshAll("");

            if (Instance != null)
            {
                instanceService.SaveInstance();
                ApplicationSettings.Save("");
            }

        }

        /// <summary>
        /// Same steps as the datamart closed handler, applied to the process flow view model.
        /// </summary>
        public void PbiProcessFlowSources_WizardClosedEvent()
        {
            PbiProcessFlowViewViewModel.Value.ResetViews();
            App.IsInWizard = false;
            App.RefreshAll("");

            if (Instance != null)
            {
                instanceService.SaveInstance();
                ApplicationSettings.Save("");
            }

        }


        private void DownloadPBI()
        {
            // The target folder is created first so extraction has somewhere to write.
            if (!Directory.Exists(PBIDir)) Directory.CreateDirectory(PBIDir);
            WebClient client = new WebClient();
            client.Headers.Add("Accept: text/html, application/xhtml+xml, */*");
            client.Headers.Add("User-Agent: Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)");
            
            // The archive is saved to the process working directory, not into PBIDir, and removed
            // after extraction.
            client.DownloadFile(new Uri(@"https://downloads.example/ApplicationScripts/PowerBI4Desktop.zip"), "PowerBI4Desktop.zip");
            // The true argument overwrites existing files in PBIDir, which lets the update command
            // reuse this method over an existing install.
            using (ZipArchive archive = ZipFile.Open("PowerBI4Desktop.zip", ZipArchiveMode.Read)) archive.ExtractToDirectory(PBIDir,true);
            // If the download or extraction throws, this step is not reached and the archive stays
            // in the working directory.
            if (File.Exists("PowerBI4Desktop.zip")) File.Delete("PowerBI4Desktop.zip");
           
        }

        private void OnDownloadPBIException(object obj)
        {
            base.EnableDisableRibbon(true);
            MainWindow.Focus();
            // Shows the inner exception's message when there is one; a null argument, or an
            // exception without an inner one, is reported as Unknown error.
            string error = ((Exception)obj != null) && ((Exception)obj).InnerException != null ? ((Exception)obj).InnerException.Message : "Unknown error";
            MessageBox.Show(error, "PowerBI4Desktop", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void DownloadPBIFinished(object obj)
        {
            base.EnableDisableRibbon(true);
            MainWindow.Focus();
            MessageBox.Show("PowerBI4Desktop successfully installed", "PowerBI4Desktop", MessageBoxButton.OK, MessageBoxImage.Information);
            // Both names are raised so bindings to either flag re-read the file system.
            OnPropertyChanged("PowerBI4Exists");
            OnPropertyChanged("PowerBI4NotExists");
        }

        private void DeletePBI()
        {
            // Deletes recursively; a folder that is already missing is skipped.
            if (Directory.Exists(PBIDir)) Directory.Delete(PBIDir, true);
            OnPropertyChanged("PowerBI4Exists");
            OnPropertyChanged("PowerBI4NotExists");
        }

        private void OnDeletePBIException(object obj)
        {
            // Same message rule as the download handler, but here the message box is shown before
            // the ribbon is re-enabled.
            string error = ((Exception)obj != null) && ((Exception)obj).InnerException != null ? ((Exception)obj).InnerException.Message : "Unknown error";
            MessageBox.Show(error, "PowerBI4Desktop", MessageBoxButton.OK, MessageBoxImage.Error);
            base.EnableDisableRibbon(true);
            MainWindow.Focus();
        }

        private void DeletePBIFinished(object obj)
        {
            base.EnableDisableRibbon(true);
            MainWindow.Focus();
            MessageBox.Show("PowerBI4Desktop successfully deleted", "PowerBI4Desktop", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        #endregion

        /// <summary>
        /// Raises the named change only while an instance is loaded; with none, refresh requests
        /// are ignored.
        /// </summary>
        public override void Refresh(string propertyName = "")
        {
            if (Instance != null)
            {
                OnPropertyChanged(propertyName);
            }
        }
    }
}
