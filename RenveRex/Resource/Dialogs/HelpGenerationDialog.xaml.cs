/*
 * Runs an external documentation generator for an instance and reports its progress in a dialog.
 * Generate kills any running copies of the generator, then starts a new one with every setting
 * packed into a single Base64 JSON argument. Lines on the child's standard output that begin with
 * "LogType." are parsed: ERROR lines go to DocError.txt and set the shared error flag, and the
 * FINISH line supplies the PDF name. When the process exits without errors, the PDF is moved from
 * the working directory into the chosen folder and opened. Process events arrive off the UI
 * thread, so status text and buttons are updated through the Dispatcher.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

using RenveRex.Common.HelpClasses;
using RenveRex.Model;
using RenveRex.Utility;

using Newtonsoft.Json;
using Syroot.Windows.IO;

namespace RenveRex.Resource.Dialogs
{
    internal class LogData
    {
        public string Message { get; set; }
        public LogType Type { get; set; }
        public LogData(string Message, LogType Type)
        {
            this.Message = Message;
            this.Type = Type;
        }
    }

    /// <summary>
    /// Result of HandleMessage: the text after the first colon and the LogType parsed from the
    /// prefix.
    /// </summary>
    internal class MessageData
    {
        public string Message { get; set; }
        public LogType MessageType { get; set; }
        public MessageData(string Message, LogType MessageType)
        {
            this.Message = Message;
            this.MessageType = MessageType;
        }
    }

    /// <summary>
    /// Serialized to JSON and passed, Base64-encoded, as the generator's only argument; property
    /// names become the JSON keys, so renaming one changes what the generator receives.
    /// </summary>
    internal class ConfigData
    {
        public string RootDir { get; set; }
        public string TemplateName { get; set; }
        public string CssTheme { get; set; }
        public string TranslationId { get; set; }
        public int TopTablesCnt { get; set; }
        public string ConnectionString { get; set; }
        public string DimCubeFiles { get; set; }
        public string BI4Version { get; set; }
        public string DWServer { get; set; }
        public string DWDB { get; set; }
        public string ADServer { get; set; }
        public string ADDB { get; set; }
        public bool ShowTopProcs { get; set; }
        public int VirtualCubesCount { get; set; }
        public bool SaveTempHtmlFileToDisk { get; set; }
        public bool CleanTmpDir { get; set; }
        public bool ShowCalculations { get; set; }
        public ConfigData(string RootDir, string TemplateName, string CssTheme, string TranslationId, int TopTablesCnt, string ConnectionString, string DimCubeFiles, bool SaveTempHtmlFileToDisk, string BI4Version,
            string DWServer, string DWDB, string ADServer, string ADDB, bool ShowTopProcs, int VirtualCubesCount, bool CleanTmpDir, bool ShowCalculations)
        {
            this.RootDir = RootDir;
            this.TemplateName = TemplateName;
            this.CssTheme = CssTheme;
            this.TranslationId = TranslationId;
            this.TopTablesCnt = TopTablesCnt;
            this.ConnectionString = ConnectionString;
            this.DimCubeFiles = DimCubeFiles;
            this.SaveTempHtmlFileToDisk = SaveTempHtmlFileToDisk;
            this.BI4Version = BI4Version;
            this.DWServer = DWServer;
            this.DWDB = DWDB;
            this.ADServer = ADServer;
            this.ADDB = ADDB;
            this.ShowTopProcs = ShowTopProcs;
            this.VirtualCubesCount = VirtualCubesCount;
            this.CleanTmpDir = CleanTmpDir;
            this.ShowCalculations = ShowCalculations;
        }
    }

    /// <summary>
    /// Item type for the language combo box; FillLanguages refers to languageName and languageId by
    /// string, so those property names must match exactly.
    /// </summary>
    internal class ComboBoxPairs
    {
        public string languageName { get; set; }
        public string languageId { get; set; }
        public ComboBoxPairs(string LanguageName, string LanguageId)
        {
            this.languageName = LanguageName;
            this.languageId = LanguageId;
        }
    }

    public partial class HelpGenerationDialog : Window
    {
        /// <summary>
        /// Marks structured lines from the generator, for example "LogType.FINISH:Doc.pdf";
        /// HandleMessage ignores any line without this prefix.
        /// </summary>
        private const string LOG_TYPE_PREFIX = "LogType.";
        private const string ERR_TEXT = "Error occured. See DocError.txt file for details.";
        /// <summary>
        /// Relative path, resolved against the current working directory; the constructor deletes
        /// it so each dialog starts with an empty error log.
        /// </summary>
        const string ERR_FILE = "DocError.txt";
        const string DOC_ROOT = "BI4HelpGenerator";
        /// <summary>
        /// Used both as the process name when killing running copies and, with ".exe" appended, as
        /// the file to launch.
        /// </summary>
        const string BI4_DOC_FILE = "RenveRex.HelpGenerator";
        const int TOP_TABLES_COUNT = 30;
        const bool DUMP_HTML_TO_FILE = true;
        /// <summary>
        /// Shared between the UI thread and the process event threads; set by stderr output, ERROR
        /// messages or a failed move, and reset on each Generate click.
        /// </summary>
        private bool _errorOccured = false;
        /// <summary>
        /// Set from the FINISH message; taken as relative to the current directory when the PDF is
        /// moved.
        /// </summary>
        private string _pdfFileName;
        
        #region Properties
        /// <summary>
        /// Uses the path saved for this instance if it is non-empty and still exists, otherwise the
        /// user's Downloads folder; a saved folder that was later deleted therefore falls back to
        /// Downloads.
        /// </summary>
        private string DocPath
        {
            get
            {
                string savedpath = GeneralSettings.GetDocPath(Instance.Name);
                return (!string.IsNullOrEmpty(savedpath) && FileSystemProxy.DirectoryExists(savedpath)) ? savedpath : KnownFolders.Downloads.Path;
            }
        }
        private string TemplateFile
        {
            get { return "Pdf.html"; }
        }

        private string CssTheme
        {
            get { return "css_theme"; }
        }

        /// <summary>
        /// Directory that btnGenerate_Click checks for entries and that is passed to the generator
        /// as DimCubeFiles.
        /// </summary>
        public string WizardFiles { get; set; }
        public RalreTo Instance { get; set; }
        public string ConnectionString { get; set; }
        #endregion

        public HelpGenerationDialog()
        {
            InitializeComponent();
            if (File.Exists(ERR_FILE))
                File.Delete(ERR_FILE);
        }

        #region Event Handling
        /// <summary>
        /// A null Data marks the end of the redirected stream, so it is skipped.
        /// </summary>
        private void process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
                HandleMessage(e.Data);
        }

        /// <summary>
        /// Any line at all on standard error counts as a failed run.
        /// </summary>
        private void process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                LogError(e.Data);
                _errorOccured = true;
            }
        }

        private void process_Exited(object sender, EventArgs e)
        {
            // Waits until the redirected output handlers have drained their streams.
            ((System.Diagnostics.Process)sender).WaitForExit();
            // The PDF is moved only if no error was seen on either stream or in a message.
            if (!_errorOccured)
            {
                try
                {
                    // Only the file name of the reported path is kept, so "out\Doc.pdf" ends up as
                    // DocPath\Doc.pdf.
                    string pdfFileName = Path.Combine(DocPath, Path.GetFileName(this._pdfFileName));
                    // If DocPath already holds a file with that name, Move throws and the catch
                    // below logs it as an error.
                    File.Move(Path.Combine(Environment.CurrentDirectory, this._pdfFileName), pdfFileName);
                    System.Diagnostics.Process.Start(pdfFileName);
                }
                catch (Exception ex)
                {
                    // Prefers the inner exception's message when it exists and is non-empty.
                    LogError(ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message) ?
                        ex.InnerException.Message : ex.Message);
                    _errorOccured = true;
                }
            }

            ThreadSafeStatusWrite(_errorOccured ? ERR_TEXT : "Documentation generated.");
            ThreadSafeEnableDisableControls(true);
        }

        /// <summary>
        /// Cancelling the folder dialog leaves SelectedPath empty, so nothing is saved and the
        /// label stays unchanged.
        /// </summary>
        private void btnSetDownloadPath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.ShowDialog();
            if (!String.IsNullOrEmpty(dlg.SelectedPath))
            {
                GeneralSettings.SaveDocPath(this.Instance.Name, dlg.SelectedPath);
                this.lblPath.Content = this.DocPath;
            }
            
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.lblPath.Content = this.DocPath;
        }

        /// <summary>
        /// Returns as soon as the process has started; completion is reported later through
        /// process_Exited.
        /// </summary>
        private async void btnGenerate_Click(object sender, RoutedEventArgs e)
        {
            // WizardFiles must name an existing directory; an empty one stops generation before
            // any process is started.
            if (!Directory.EnumerateFileSystemEntries(this.WizardFiles).Any())
            {
                this.txtStatus.Text = "Wizard directory is empty....";
                return;
            }
            // Cleared before the new run so an earlier failure does not block moving the new PDF.
            this._errorOccured = false;
            this.txtStatus.Text = "Documentation generation started....";
            this.ThreadSafeEnableDisableControls(false);
            this.Generate();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Appends to the error file and may be called from the UI thread or from process event
        /// threads.
        /// </summary>
        private void LogError(string content)
        {
            File.AppendAllText(ERR_FILE, content + Environment.NewLine);
        }


        /// <summary>
        /// Dispatcher.Invoke blocks the calling thread until the UI thread has applied the change,
        /// and it also works when called on the UI thread itself.
        /// </summary>
        private void ThreadSafeEnableDisableControls(bool enabled)
        {
            this.Dispatcher.Invoke(() =>
            {
                this.btnSetDownloadPath.IsEnabled = enabled;
                this.btnGenerate.IsEnabled = enabled;
            });
        }
        private void ThreadSafeStatusWrite(string message)
        {
            this.Dispatcher.Invoke(() =>
            {
                this.txtStatus.Text = message;
            });
        }
        #endregion

        #region External Process
        /// <summary>
        /// Instance must be set first. The keys of AvailableLanguages become ids and the values
        /// display names; the item with id "1033" is selected when present, otherwise the first
        /// item, and nothing is selected if the list is empty.
        /// </summary>
        public void FillLanguages()
        {
            this.cmbLanguage.Items.Clear();
            System.Collections.Generic.List<ComboBoxPairs> comboSource = new System.Collections.Generic.List<ComboBoxPairs>();
            foreach (var avLanguage in Instance.AvailableLanguages)
                comboSource.Add(new ComboBoxPairs(avLanguage.Value, avLanguage.Key));
            cmbLanguage.DisplayMemberPath = "languageName";
            cmbLanguage.SelectedValuePath = "languageId";
            cmbLanguage.ItemsSource = comboSource;
            if (this.cmbLanguage.Items.Count > 0)
                this.cmbLanguage.SelectedItem = comboSource.Find(x => x.languageId == "1033") != null ? comboSource.Find(x => x.languageId == "1033") : this.cmbLanguage.Items[0];
        }

        /// <summary>
        /// Splits at the first colon: "LogType.ERROR:disk full" gives type "ERROR" and message
        /// "disk full", and any later colons stay in the message. Lines without the prefix return
        /// null.
        /// </summary>
        private MessageData HandleMessage(string rawMessage)
        {
            if (!string.IsNullOrEmpty(rawMessage) && rawMessage.StartsWith(LOG_TYPE_PREFIX))
            {
                LogType messageType;
                string msgType = rawMessage.Substring(LOG_TYPE_PREFIX.Length, rawMessage.IndexOf(':') - LOG_TYPE_PREFIX.Length);
                string msg = rawMessage.Substring(rawMessage.IndexOf(':') + 1);
                // A type that cannot be parsed is written to the error file but does not set the
                // error flag on its own.
                if (!Enum.TryParse<LogType>(msgType, out messageType))
                    LogError(string.Format("Cannot parse {0}", msgType));
                switch (messageType)
                {
                    case LogType.ERROR:
                        LogError(msg);
                        _errorOccured = true;
                        break;
                    case LogType.FINISH:
                        _pdfFileName = msg;
                        break;
                }
                return new MessageData(msg, messageType);
            }
            return null;
        }

        /// <summary>
        /// Kills every process with the generator's name, including ones this dialog did not start.
        /// </summary>
        private void KillProcessIfExists()
        {
            System.Diagnostics.Process[] pname = System.Diagnostics.Process.GetProcessesByName(BI4_DOC_FILE);
            foreach (System.Diagnostics.Process process in pname)
                process.Kill();
        }

        /// <summary>
        /// Redirecting output requires UseShellExecute to be false, and EnableRaisingEvents is
        /// needed for Exited to fire.
        /// </summary>
        private void CreateProcess()
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.CreateNoWindow = true;
            process.ErrorDataReceived += process_ErrorDataReceived;
            process.OutputDataReceived += process_OutputDataReceived;
            process.EnableRaisingEvents = true;
            process.StartInfo.FileName = string.Format("{0}.exe", BI4_DOC_FILE);
            // Settings travel as one argument: UTF-8 JSON, Base64-encoded, so spaces and quotes in
            // paths stay intact. Top tables are 30 when checked, else 0. CleanTmpDir is the
            // inverse of the "Keep temporary files" box. Virtual cubes are counted as files under
            // the instance's 0 Setup\Virtual Cubes, and that folder must exist.
            // AnalysisDataSource must be a DatabaseDataSource. A language must be selected.
            process.StartInfo.Arguments = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new ConfigData(
                Path.Combine(Environment.CurrentDirectory, DOC_ROOT), this.TemplateFile, this.CssTheme, (this.cmbLanguage.SelectedItem as ComboBoxPairs).languageId,
                this.chkTopTables.IsChecked.Value ? TOP_TABLES_COUNT : 0, this.ConnectionString, this.WizardFiles, DUMP_HTML_TO_FILE,
                this.Instance.BI4Version, this.Instance.WarehouseDataSource.ServerInstanceName, this.Instance.WarehouseDataSource.DatabaseName,
                this.Instance.AnalysisDataSource.ServerInstanceName, this.Instance.AnalysisDataSource.DatabaseName, this.chkLastExecutionTime.IsChecked.Value,
                Directory.GetFiles(Path.Combine(this.Instance.InstancePath, "0 Setup", "Virtual Cubes")).Count(),
                !this.chkCleanTmpDir.IsChecked.Value, this.chkIncludeCalculations.IsChecked.Value))));
            // Attached before Start so that a process that exits quickly still raises the handler.
            process.Exited += process_Exited;
            process.Start();
            // Asynchronous reading starts only after Start; until these calls are made, the Data
            // handlers receive nothing.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>
        /// Killing comes first so that only the newly started process remains under the generator's
        /// name.
        /// </summary>
        private void Generate()
        {
            KillProcessIfExists();
            CreateProcess();
        }
        #endregion
    }
}

namespace RenveRex.Helpers
{
    /// <summary>
    /// Holds a server name, database name, authentication type, user name and password, all set
    /// together by the constructor.
    /// </summary>
    internal class CommandLineDBData
    {
        internal string ServerName { get; set; }
        internal string DBName { get; set; }
        internal string AuthenticationType { get; set; }
        internal string UserName { get; set; }
        internal string Password { get; set; }
        internal CommandLineDBData(string ServerName, string DBName, string AuthenticationType, string UserName, string Password)
        {
            this.AuthenticationType = AuthenticationType;
            this.DBName = DBName;
            this.Password = Password;
            this.ServerName = ServerName;
            this.UserName = UserName;
        }
    }
}
