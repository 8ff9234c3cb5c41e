/*
 * Drives a step-by-step installation of a warehouse instance from a view model, with nine step
 * flags and progress events. Each flag setter raises its own change notification and then
 * refreshes CanSelectAll and CanDeselectAll. Run queues Install on a TaskRunner, and Install runs
 * the enabled steps in a fixed order: in robotic mode it resets the script folders, then checks
 * the framework, checks metadata, downloads and prunes scripts, deploys manual scripts, reloads
 * wizard sources, generates dimension and then cube scripts, deploys and processes. Progress goes
 * out through StepCompleted using the shared _data object: Add is true on a start message and
 * false on a completion message, and EventCnt rises after most completed steps.
 * Instance.IsInstallationMode stays true for the whole run, and any exception ends the run and is
 * logged and reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenveRex.Utility;
using System.IO;
using System.Windows.Forms;
using System.Net;
using System.Text;

using RenveRex.Model;
using RenveRex.Tasking;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Data;
using RenveRex.ZipArchiveExt;
using RenveRex.Interface;
using RenveRex.Data.Wizard;
using RenveRex.Data.Module;
using RenveRex.RoboticTests;
using Microsoft.Data.SqlClient;

#pragma warning disable SYSLIB0014 // Type or member is obsolete

namespace RenveRex.BI4Installation
{
    public class InstanceInstallation : ViewModelBase<InstanceInstallation>
    {
        #region Private Members

        /// <summary>
        /// Step flags all start true, so a fresh object runs every step unless the user clears
        /// some; each one is read and written through the matching property below.
        /// </summary>
        private bool _checkFrameworkModuleDeployed = true;
        private bool _checkMetadataLoaded = true;
        private bool _getDWAScripts = true;
        private bool _deployManualScripts = true;
        private bool _loadDWAScripts = true;
        private bool _generateSQLScriptsCubes = true;
        private bool _generateSQLScriptsDimensions = true;
        private bool _deployInstance = true;
        private bool _processInstance = true;

        /// <summary>
        /// Progress payload that every step mutates and raises again. Because it is the same object
        /// each time, a handler that keeps a reference will see later messages overwrite earlier
        /// ones. Install replaces it at the start of each run, so EventCnt restarts from zero.
        /// </summary>
        private ProcessEventArgs _data = new ProcessEventArgs();

        #endregion

        #region Public Properties

        /// <summary>
        /// Install and its helpers read this throughout, including in their catch and finally
        /// blocks, so it must be set before Run.
        /// </summary>
        public RalreTo Instance { get; set; }
        public IDeploymentService DeploymentService { get; set; }
        public IRalreToService InstanceService { get; set; }
        public IProcessService ProcessService { get; set; }
        public ICustomizationService CustomizationService { get; set; }
        public ILicenseProvider LicenseProvider { get; set; }
        public ILicenseService LicenseService { get; set; }
        public IWizardDataSources WizardDataSources { get; set; }
        public IConnector Connector { get; set; }
        public IModuleRepository ModuleRepository { get; set; }

        /// <summary>
        /// Every flag setter follows the same pattern: store the value, notify under its own name,
        /// then notify both derived Can* properties so select/deselect controls re-evaluate.
        /// </summary>
        public bool CheckFrameworkModuleDeployed
        {
            get { return _checkFrameworkModuleDeployed; }
            set
            {
                _checkFrameworkModuleDeployed = value;
                OnPropertyChanged("CheckFrameworkModuleDeployed");
                RefreshAllTrueFalse();
            }
        }

        public bool CheckMetadataLoaded
        {
            get { return _checkMetadataLoaded; }
            set
            {
                _checkMetadataLoaded = value;
                OnPropertyChanged("CheckMetadataLoaded");
                RefreshAllTrueFalse();
            }
        }

        public bool GetDWAScripts
        {
            get { return _getDWAScripts; }
            set
            {
                _getDWAScripts = value;
                OnPropertyChanged("GetDWAScripts");
                RefreshAllTrueFalse();
            }
        }

        public bool DeployManualScripts
        {
            get { return _deployManualScripts; }
            set
            {
                _deployManualScripts = value;
                OnPropertyChanged("DeployManualScripts");
                RefreshAllTrueFalse();
            }
        }

        public bool LoadDWAScripts
        {
            get { return _loadDWAScripts; }
            set
            {
                _loadDWAScripts = value;
                OnPropertyChanged("LoadDWAScripts");
                RefreshAllTrueFalse();
            }
        }

        public bool GenerateSQLScriptsCubes
        {
            get { return _generateSQLScriptsCubes; }
            set
            {
                _generateSQLScriptsCubes = value;
                OnPropertyChanged("GenerateSQLScriptsCubes");
                RefreshAllTrueFalse();
            }
        }

        public bool GenerateSQLScriptsDimensions
        {
            get { return _generateSQLScriptsDimensions; }
            set
            {
                _generateSQLScriptsDimensions = value;
                OnPropertyChanged("GenerateSQLScriptsDimensions");
                RefreshAllTrueFalse();
            }
        }

        public bool DeployInstance
        {
            get { return _deployInstance; }
            set
            {
                _deployInstance = value;
                OnPropertyChanged("DeployInstance");
                RefreshAllTrueFalse();
            }
        }

        public bool ProcessInstance
        {
            get { return _processInstance; }
            set
            {
                _processInstance = value;
                OnPropertyChanged("ProcessInstance");
                RefreshAllTrueFalse();
            }
        }

        /// <summary>
        /// Assigns through the properties rather than the fields so every flag raises its
        /// notifications; nine assignments produce nine own notifications plus eighteen refresh
        /// notifications.
        /// </summary>
        public void SelectAll()
        {
            CheckFrameworkModuleDeployed = true;
            CheckMetadataLoaded = true;
            GetDWAScripts = true;
            DeployManualScripts = true;
            LoadDWAScripts = true;
            GenerateSQLScriptsCubes = true;
            GenerateSQLScriptsDimensions = true;
            DeployInstance = true;
            ProcessInstance = true;
        }

        /// <summary>
        /// Mirror of SelectAll with the same notification count.
        /// </summary>
        public void DeselectAll()
        {
            CheckFrameworkModuleDeployed = false;
            CheckMetadataLoaded = false;
            GetDWAScripts = false;
            DeployManualScripts = false;
            LoadDWAScripts = false;
            GenerateSQLScriptsCubes = false;
            GenerateSQLScriptsDimensions = false;
            DeployInstance = false;
            ProcessInstance = false;
        }

        /// <summary>
        /// Opens a fresh connection on every read and counts rows in master.dbo.sysdatabases whose
        /// name matches the warehouse database, so each access is a server round trip. A null
        /// DatabaseName is sent as an empty string, which gives a count of zero. Connection and
        /// query errors propagate to the caller.
        /// </summary>
        private bool DBExists
        {
            get
            {
                bool DBExists = false;
                using (SqlConnection Connection = new SqlConnection(Instance.WarehouseDataSource.GetConnectionString(false, false, 0)))
                {
                    StringBuilder SQL = new StringBuilder();

                    SQL.AppendLine($"     SELECT COUNT(*) AS DBExists");
                    SQL.AppendLine($"     FROM master.dbo.sysdatabases ");
                    SQL.AppendLine($"     WHERE [name] = @databaseName ");

                    Connection.Open();
                    using (SqlCommand cmd = new SqlCommand(SQL.ToString(), Connection))
                    {
                        cmd.Parameters.AddWithValue("@databaseName", Instance.WarehouseDataSource.DatabaseName ?? string.Empty);
                        // COUNT(*) comes back as an int, which is why the direct cast works; any
                        // count above zero means the database exists.
                        DBExists = (int)cmd.ExecuteScalar() > 0;
                    }
                }
                return DBExists;
            }
        }

        /// <summary>
        /// True while at least one flag is off. For example, with everything on except
        /// ProcessInstance the conjunction is false, so this returns true and Select All stays
        /// enabled.
        /// </summary>
        public bool CanSelectAll
        {
            get
            {
                return !(CheckFrameworkModuleDeployed && CheckMetadataLoaded && GetDWAScripts && DeployManualScripts &&
                    LoadDWAScripts && GenerateSQLScriptsCubes && GenerateSQLScriptsDimensions && DeployInstance && DeployInstance && ProcessInstance);
            }
        }

        /// <summary>
        /// True while at least one flag is on, so Deselect All is disabled only when every step is
        /// already cleared.
        /// </summary>
        public bool CanDeselectAll
        {
            get
            {
                return !(!CheckFrameworkModuleDeployed && !CheckMetadataLoaded && !GetDWAScripts && !DeployManualScripts &&
                    !LoadDWAScripts && !GenerateSQLScriptsCubes && !GenerateSQLScriptsDimensions && !DeployInstance && !DeployInstance && !ProcessInstance);
            }
        }

        /// <summary>
        /// Builds a new dictionary on each access. Keys are wizard cube file names without
        /// extension, and values are compared in IsModuleInLicence against RenveRexModuleID on the
        /// licensed modules. Add throws on a duplicate key, so each key may appear only once.
        /// </summary>
        private static Dictionary<string, string> ModuleMappings
         {
            get
            {
                Dictionary<string, string> moduleMappings = new Dictionary<string, string>();
                moduleMappings.Add("GLAnalysis", "38");
                moduleMappings.Add("SalesAnalysis", "39");
                moduleMappings.Add("PurchaseAnalysis", "40");
                moduleMappings.Add("ReceivablesAnalysis", "41");
                moduleMappings.Add("PayablesAnalysis", "42");
                moduleMappings.Add("InventoryAnalysis", "43");
                moduleMappings.Add("Job-ResourcesAnalysis", "57");
                moduleMappings.Add("ManufacturingAnalysis", "108");
                moduleMappings.Add("ServiceAnalysis", "129");
                moduleMappings.Add("BankAccountAnalysis", "287");
                moduleMappings.Add("WarehouseAnalysis", "288");
                moduleMappings.Add("CommonMeasures", "301");
                moduleMappings.Add("EmployeeAnalysis", "302");
                moduleMappings.Add("ItemInformationAnalysis", "303");
                moduleMappings.Add("FixedAssetsAnalysis", "212");
                moduleMappings.Add("RetailAnalysis", "530");

                return moduleMappings;
            }
        }

        /// <summary>
        /// Same keys as ModuleMappings, but the values are compared against cube names in
        /// IsModuleSelected; the value "301" is matched specially there.
        /// </summary>
        private static Dictionary<string, string> CubeMappings
        {
            get
            {
                Dictionary<string, string> cubeMappings = new Dictionary<string, string>();
                cubeMappings.Add("GLAnalysis", "General Ledger");
                cubeMappings.Add("SalesAnalysis", "Sales");
                cubeMappings.Add("PurchaseAnalysis", "Purchase");
                cubeMappings.Add("ReceivablesAnalysis", "Receivables");
                cubeMappings.Add("PayablesAnalysis", "Payables");
                cubeMappings.Add("InventoryAnalysis", "Inventory");
                cubeMappings.Add("Job-ResourcesAnalysis", "Jobs and Resources");
                cubeMappings.Add("ManufacturingAnalysis", "Manufacturing");
                cubeMappings.Add("ServiceAnalysis", "Service Management");
                cubeMappings.Add("BankAccountAnalysis", "Bank Account");
                cubeMappings.Add("WarehouseAnalysis", "Warehouse");
                cubeMappings.Add("FixedAssetsAnalysis", "Fixed Assets");
                cubeMappings.Add("CommonMeasures","301");
                cubeMappings.Add("EmployeeAnalysis", "302");
                cubeMappings.Add("ItemInformationAnalysis", "303");
                cubeMappings.Add("RetailAnalysis", "530");

                return cubeMappings;
            }
        }

        /// <summary>
        /// CommonMeasures counts as licensed without a lookup, and a name missing from
        /// ModuleMappings counts as unlicensed. Otherwise the module is licensed when the license
        /// lists a module with the mapped ID; for example, "SalesAnalysis" maps to "39", and the
        /// result is true only if some licensed module has RenveRexModuleID "39".
        /// </summary>
        private static bool IsModuleInLicence(string moduleName, ILicenseProvider LicenseProvider)
        {
           if (moduleName == "CommonMeasures") return true;
            string moduleID;
            if (!ModuleMappings.TryGetValue(moduleName, out moduleID)) return false;
            return (LicenseProvider.License.Modules.Find(m => m.RenveRexModuleID == moduleID) != null);
        }

        /// <summary>
        /// A name missing from CubeMappings returns false. Otherwise the method scans the selected
        /// cubes and returns true on the first one whose Name equals the mapped cube name. A mapped
        /// value of "301" matches any selected cube. With no cubes selected, the result is false
        /// for every key.
        /// </summary>
        private static bool IsModuleSelected(string moduleName, IModuleRepository ModuleRepository)
        {
            string cubeName;
            if (!CubeMappings.TryGetValue(moduleName, out cubeName)) return false;
            foreach (var module in ModuleRepository.AllCubes.FindAll(x => x.IsSelected))
            {
                if (module.Name == cubeName || cubeName == "301")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Lets a caller confirm that someone is listening before starting, since without a
        /// subscriber all progress reporting is silently dropped.
        /// </summary>
        public bool HasEventHandlerRegisteredOnStepCompleted()
        {
            return this.StepCompleted != null;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised once at the start of Install with ClearControls set, then with the shared _data
        /// object for step starts and completions.
        /// </summary>
        public event EventHandler<ProcessEventArgs> StepCompleted;

        #endregion

        #region Private Methods

        /// <summary>
        /// Looks for a table named Date in the dim schema of the warehouse; CheckFrameworkModule
        /// treats its presence as the framework being deployed. The connection string is requested
        /// with its first argument true, whereas DBExists passes false.
        /// </summary>
        private bool FrameworkExists
        {
            get
            {
                bool FrameworkExists = false;
                using (SqlConnection Connection = new SqlConnection(Instance.WarehouseDataSource.GetConnectionString(true, false, 0)))
                {
                    StringBuilder SQL = new StringBuilder();

                    SQL.AppendLine($"     SELECT COUNT(*) AS FrameworkExists");
                    SQL.AppendLine($"     FROM INFORMATION_SCHEMA.TABLES");
                    SQL.AppendLine($"     WHERE TABLE_NAME = 'Date' and TABLE_SCHEMA = 'dim'");

                    Connection.Open();
                    using (SqlCommand cmd = new SqlCommand(SQL.ToString(), Connection))
                    {
                        FrameworkExists = (int)cmd.ExecuteScalar() > 0;
                    }
                }
                return FrameworkExists;
            }
        }


        /// <summary>
        /// Start and completion events are raised even when CheckFrameworkModuleDeployed is off.
        /// Because || short-circuits, FrameworkExists is not queried when the database is absent,
        /// and DeployAll runs in that case.
        /// </summary>
        private void CheckFrameworkModule()
        {
            System.DateTime started = System.DateTime.Now;
            _data.Message = $"Checking framework module started at {System.DateTime.Now.ToString("T")} ";
            _data.Add = true;
            this.OnStepCompleted(_data);

            // check if needs to be deployed
            if (CheckFrameworkModuleDeployed && (!DBExists || !FrameworkExists))
                DeploymentService.DeployAll(null);

            _data.Add = false;
            _data.Message = $"Checking framework module completed in {GetFormatedTimeStringFromSeconds(Math.Round((System.DateTime.Now - started).TotalSeconds, 0, MidpointRounding.AwayFromZero))}";
            this.OnStepCompleted(_data);
            // EventCnt is incremented after the completion event, so the start and completion
            // events of one step carry the same count.
            _data.EventCnt++;

        }

        /// <summary>
        /// Copying the delegate to a local first means an unsubscribe between the null check and
        /// the call cannot leave a null handler to invoke.
        /// </summary>
        protected virtual void OnStepCompleted(ProcessEventArgs e)
        {
            EventHandler<ProcessEventArgs> handler = StepCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Downloads the archive to filename, which is relative to the current directory unless a
        /// full path is given. It sends browser-style Accept and User-Agent headers, extracts into
        /// destDir overwriting existing files, and then deletes the archive. An exception during
        /// download or extraction propagates before the delete runs.
        /// </summary>
        public static void GetAndSetFileFromWeb(Uri uri, string filename, string destDir)
        {
            using (WebClient client = new WebClient())
            {
                client.Headers.Add("Accept: text/html, application/xhtml+xml, */*");
                client.Headers.Add("User-Agent: Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)");
                client.DownloadFile(uri, filename);
            }

            using (var archive = System.IO.Compression.ZipFile.Open(filename, System.IO.Compression.ZipArchiveMode.Read))
            { archive.ExtractToDirectory(destDir, true); }
            File.Delete(filename);
        }

        /// <summary>
        /// Downloads the script archive into the instance folder, removes the tabular model file
        /// where relevant, and reloads the wizard sources. It then deletes each wizard cube whose
        /// module is unselected or unlicensed, so generation later sees only the cubes that should
        /// remain.
        /// </summary>
        public static void GetAndSetDWAScripts(IWizardDataSources WizardDataSources, RalreTo Instance, IModuleRepository ModuleRepository, ILicenseProvider LicenceProvider)
        {
            GetAndSetFileFromWeb(new Uri("https://downloads.example/ApplicationScripts/BI4NAV_TAB.zip"), "scripts.zip", Instance.InstancePath);

            // because bim model script is created on cube scripts generation
            if (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular)
            {
                var bimFilePath = Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)", "BI4Model.bim");
                if (File.Exists(bimFilePath))
                {
                    File.Delete(bimFilePath);
                }
            }

            // reload wizard sources
            WizardDataSources.ReloadWizardDataSources(true);

            // Tabular and XMLA-endpoint targets use *.bi4tabCube files; all other target modes use
            // *.bi4Cube.
            string pattern = (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint || Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular) ? "*.bi4tabCube" : "*.bi4Cube";
            foreach (var path in Directory.GetFiles(Path.Combine(Instance.InstancePath, "6 Wizard"), pattern))
            {
                // delete the cube if its module is not selected or not licensed
                try
                {
                    var cubes = ModuleRepository.AllCubes.FindAll(x => x.IsSelected);
                    // The file name without extension is the key for both mappings, and failing
                    // either check deletes the cube. For example, ServiceAnalysis with no selected
                    // cube named "Service Management" is deleted even if it is licensed. Unused
                    // dimensions are then cleaned up after every file.
                    if (!IsModuleSelected(Path.GetFileNameWithoutExtension(path), ModuleRepository) || !IsModuleInLicence(Path.GetFileNameWithoutExtension(path), LicenceProvider))
                        WizardDataSources.DeleteCubeAndDimensionsOnCube(Path.GetFileNameWithoutExtension(path));
                    WizardDataSources.DeleteAllNonUsedDimensions();
                }
                catch
                {
                    // A failure for one file does not stop the loop. The message box appears only
                    // outside robotic mode; in robotic mode the failure passes without notice.
                    if (!RoboticTestsHandler.IsRoboticMode) MessageBox.Show($"Cube {Path.GetFileNameWithoutExtension(path)} cannot be deleted");
                }
            }
        }

        /// <summary>
        /// Skips everything, events included, when GetDWAScripts is off; otherwise it brackets the
        /// download-and-prune step with start and completion events.
        /// </summary>
        private void GetDWAScriptsWrapper()
        {
            if (GetDWAScripts)
            {
                System.DateTime started = System.DateTime.Now;
                _data.Add = true;
                _data.Message = $"Getting DWA scripts started at {System.DateTime.Now.ToString("T")} ";
                this.OnStepCompleted(_data);

                GetAndSetDWAScripts(WizardDataSources, Instance, ModuleRepository, this.LicenseProvider);
     
                _data.Message = $"Getting DWA scripts completed in {GetFormatedTimeStringFromSeconds(Math.Round((System.DateTime.Now - started).TotalSeconds, 0, MidpointRounding.AwayFromZero))}";
                _data.Add = false;
                this.OnStepCompleted(_data);
                _data.EventCnt++;
            }
        }

        /// <summary>
        /// DeployOnlyManualScripts and IsCustomDeployment are set only for the stage deploy, the
        /// warehouse deploy and the metadata recheck. The finally block resets both even when a
        /// deploy throws, so the flags cannot leak into the later deploy step.
        /// </summary>
        private void DeployManualScriptsWrapper()
        {
            if (DeployManualScripts)
            {
                System.DateTime started = System.DateTime.Now;
                _data.Add = true;
                _data.Message = $"Deploying manual scripts started at {System.DateTime.Now.ToString("T")} ";
                this.OnStepCompleted(_data);

                Instance.DeployOnlyManualScripts = true;
                DeploymentService.IsCustomDeployment = true;
                try
                {
                    DeploymentService.DeployStage(null);
                    DeploymentService.DeployDataWarehouse(null);
                    // Passing false rechecks metadata without raising events or bumping EventCnt,
                    // so this step still reports as a single entry.
                    CheckMetadata(false);
                }
                finally
                {
                    Instance.DeployOnlyManualScripts = false;
                    DeploymentService.IsCustomDeployment = false;
                }

                _data.Add = false;
                _data.Message = $"Deploying manual scripts completed in {GetFormatedTimeStringFromSeconds(Math.Round((System.DateTime.Now - started).TotalSeconds, 0, MidpointRounding.AwayFromZero))}";
                this.OnStepCompleted(_data);
                _data.EventCnt++;
            }
        }

        /// <summary>
        /// Raises no events of its own; Install surrounds the call with the Deploy All events, so
        /// those appear even when DeployInstance is off. IsCustomDeployment is reset in finally for
        /// the same reason as in DeployManualScriptsWrapper.
        /// </summary>
        private void DeployWrapper()
        {
            if (DeployInstance)
            {
                DeploymentService.IsCustomDeployment = true;
                try
                {
                    DeploymentService.DeployAll(null);
                    CheckMetadata(false);
                }
                finally
                {
                    DeploymentService.IsCustomDeployment = false;
                }
            }
        }

        /// <summary>
        /// The TaskRunner callbacks do nothing, because Install catches its own exceptions and
        /// reports completion itself.
        /// </summary>
        private void InstallFinished(object param)
        {

        }

        private void InstallException(object param)
        {

        }

        private void InstallCanceled(object param)
        {

        }

        /// <summary>
        /// Only in robotic mode with an Instance set, the five script folders are deleted
        /// recursively and recreated empty, each with a #Manual Scripts subfolder, so the download
        /// starts from a clean tree. Interactive runs keep the existing files.
        /// </summary>
        private void DeleteScripts()
        {
            if(Instance != null && RoboticTestsHandler.IsRoboticMode)
            {
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "1 Stage (DW)")))
                    Directory.Delete(Path.Combine(Instance.InstancePath, "1 Stage (DW)"), true);
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "3 Dimensions (DW)")))
                    Directory.Delete(Path.Combine(Instance.InstancePath, "3 Dimensions (DW)"), true);
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "4 Facts (DW)")))
                    Directory.Delete(Path.Combine(Instance.InstancePath, "4 Facts (DW)"), true);
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)")))
                    Directory.Delete(Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)"), true);
                if (Directory.Exists(Path.Combine(Instance.InstancePath, "6 Wizard")))
                    Directory.Delete(Path.Combine(Instance.InstancePath, "6 Wizard"), true);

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
        }

        /// <summary>
        /// Enabled steps run in a fixed order, and disabled steps are skipped without stopping the
        /// ones after them. The first exception from any step ends the run and goes to the catch
        /// block below.
        /// </summary>
        private void Install()
        {
            try
            {
                // The fresh _data resets EventCnt. A separate object carrying ClearControls is
                // raised first so a handler can clear earlier output before the first step message
                // arrives.
                _data = new ProcessEventArgs();
                ProcessEventArgs data = new ProcessEventArgs();
                data.ClearControls = true;
                this.OnStepCompleted(data);

                System.DateTime started = System.DateTime.Now;

                // Stays true until the finally block, whether the run succeeds or fails.
                Instance.IsInstallationMode = true;

                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Checking framework module...");
                DeleteScripts();
                CheckFrameworkModule();
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Framework module checked...");
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Checking metadata...");
               
                // When the metadata file (the tables file DSMetaData writes) is not on disk, the
                // metadata is read from the source instead (DSMetaData's ReadMetaDataFromAX).
                if (!File.Exists(new RenveRex.Utility.Common.HelperInstanceFolderFile(Instance.InstancePath).mdTablesFileName))
                    Instance.ReadMetaDataFromAX = true;
                // Passing true makes the metadata check raise its own start and completion events.
                CheckMetadata(true);
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Metadata checked...");
                
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Loading DWA scripts...");
                GetDWAScriptsWrapper();
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "DWA scripts loaded...");
                
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Deploying manual scripts...");
                DeployManualScriptsWrapper();
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Manual scripts deployed...");

                // Runs independently of GetDWAScripts, so the wizard sources can be reloaded from
                // existing files without downloading again.
                if (LoadDWAScripts)
                {
                    System.DateTime started2 = System.DateTime.Now;
                    _data.Add = true;
                    _data.Message = $"Reloading Wizard sources started at {System.DateTime.Now.ToString("T")} ";
                    this.OnStepCompleted(_data);
                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Reloading wizard sources...");
                    WizardDataSources.ReloadWizardDataSources(true);
                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Wizard sources reloaded...");
                    _data.Add = false;
                    _data.Message = $"Reloading Wizard sources completed in {GetFormatedTimeStringFromSeconds(Math.Round((System.DateTime.Now - started2).TotalSeconds, 0, MidpointRounding.AwayFromZero))}";
                    this.OnStepCompleted(_data);
                    _data.EventCnt++;
                }

                // Dimension scripts are generated before cube scripts.
                if (GenerateSQLScriptsDimensions)
                {
                    System.DateTime started3 = System.DateTime.Now;
                    _data.Add = true;
                    _data.Message = $"Generating dimension scripts started at {System.DateTime.Now.ToString("T")} ";
                    this.OnStepCompleted(_data);

                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, $"Generating dimension scripts...");
                    WizardDataSources.GenerateAllDimensionsScripts();
                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Dimension scripts generated...");
                    _data.Add = false;
                    _data.Message = $"Generating dimension scripts completed in {GetFormatedTimeStringFromSeconds(Math.Round((System.DateTime.Now - started3).TotalSeconds, 0, MidpointRounding.AwayFromZero))}";
                    this.OnStepCompleted(_data);
                    _data.EventCnt++;
                }

                if (GenerateSQLScriptsCubes)
                {
                    System.DateTime started4 = System.DateTime.Now;
                    _data.Add = true;
                    _data.Message = $"Generating all cubes scripts started at {System.DateTime.Now.ToString("T")} ";
                    this.OnStepCompleted(_data);
                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, $"Generating cubes..");
                    WizardDataSources.GenerateAllCubesScripts();
                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Cubes generated...");
                    _data.Add = false;
                    _data.Message = $"Generating all cubes scripts completed in {GetFormatedTimeStringFromSeconds(Math.Round((System.DateTime.Now - started4).TotalSeconds, 0, MidpointRounding.AwayFromZero))}";
                    this.OnStepCompleted(_data);
                    _data.EventCnt++;
                }

                // These events are raised whatever DeployInstance is set to; when it is off, the
                // completion message reports about 0 seconds.
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Deploy all started...");
                System.DateTime started5 = System.DateTime.Now;
                _data.Add = true;
                _data.Message = $"Deploy All started at {System.DateTime.Now.ToString("T")} ";
                this.OnStepCompleted(_data);
                DeployWrapper();
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Deploy all finished...");
                _data.Add = false;
                _data.Message = $"Deploy All completed in {GetFormatedTimeStringFromSeconds(Math.Round((System.DateTime.Now - started5).TotalSeconds, 0, MidpointRounding.AwayFromZero))}";
                this.OnStepCompleted(_data);
                _data.EventCnt++;

                if (ProcessInstance)
                {
                    System.DateTime started6 = System.DateTime.Now;
                    _data.Add = true;
                    _data.Message = $"Process All started at {System.DateTime.Now.ToString("T")} ";
                    this.OnStepCompleted(_data);

                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Process all started...");
                    ProcessService.ProcessAll(null);
                    RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Process all finished...");

                    _data.Add = false;
                    _data.Message = $"Process All completed in {GetFormatedTimeStringFromSeconds(Math.Round((System.DateTime.Now - started6).TotalSeconds, 0, MidpointRounding.AwayFromZero))}";
                    this.OnStepCompleted(_data);
                    _data.EventCnt++; RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelProcess, LogTypeEnum.Information, "Instance processed...");
                }
                // The closing message uses Add true and does not bump EventCnt; its duration is
                // measured from the start of Install, so it covers every step.
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelInstall, LogTypeEnum.Information, "Execute install");
                _data.Add = true;
                _data.Message = $"Installation completed in {GetFormatedTimeStringFromSeconds(Math.Round((System.DateTime.Now - started).TotalSeconds, 0, MidpointRounding.AwayFromZero))}";
                this.OnStepCompleted(_data);

                if(!RoboticTestsHandler.IsRoboticMode) MessageBox.Show("Installation completed", "Installation", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Every failure is logged, including in robotic mode. Interactively, a text under
                // 500 characters is shown directly, and a longer one goes to a file with a
                // shortened message box.
                string exceptionMsg = GetDetailedMessageForException(ex);
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.ModelInstall, LogTypeEnum.Error, exceptionMsg);
                if (!RoboticTestsHandler.IsRoboticMode)
                {
                    if (exceptionMsg.Length < 500)
                    {
                        MessageBox.Show($"An unexpected error occured:\n{exceptionMsg}", "Installation error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        CreateErrorLogAndShowMessage(ex, exceptionMsg);
                    }
                }
            }
            finally
            {
                Instance.IsInstallationMode = false;
            }
        }

        /// <summary>
        /// Concatenates the message, the stack trace, and the message and stack trace of each inner
        /// exception in turn. A null exception or an empty message returns an empty string, which
        /// the short-message branch in Install then shows.
        /// </summary>
        private string GetDetailedMessageForException(Exception ex)
        {
            if (ex == null || string.IsNullOrEmpty(ex.Message)) return "";

            var fullExceptionMessage = ex.Message + Environment.NewLine + Environment.NewLine;
            fullExceptionMessage += $"Stack trace:{ Environment.NewLine}";
            fullExceptionMessage += ex.StackTrace + Environment.NewLine + Environment.NewLine;

            var innerException = ex;
            while (innerException.InnerException != null)
            {
                fullExceptionMessage += $"Inner exception:{Environment.NewLine}";

                if (innerException == innerException.InnerException)
                {
                    break; // inner exception set to same instance, must break to prevent infinite loop
                }

                innerException = innerException.InnerException;

                fullExceptionMessage += innerException.Message + Environment.NewLine + Environment.NewLine;
                fullExceptionMessage += $"Inner exception stack trace:{Environment.NewLine}";
                fullExceptionMessage += innerException.StackTrace + Environment.NewLine + Environment.NewLine;
            }

            return fullExceptionMessage;
        }

        /// <summary>
        /// The message box is shown before the file is written, trimming ex.Message to 500
        /// characters plus an ellipsis. The file name comes from the short date with slashes
        /// replaced, so a later failure on the same day overwrites the file. Any error while
        /// creating the folder or writing the file is reported in a second box instead of
        /// propagating.
        /// </summary>
        private void CreateErrorLogAndShowMessage(Exception ex, string fullExceptionMsg)
        {
            string errorDetailsFile = "";
            string dirErrors = "";
            try
            {
                dirErrors = Path.Combine(Instance.InstancePath, "Unhandled Exceptions");
                errorDetailsFile = Path.Combine(dirErrors, $@"ErrorDetails_{DateTime.Now.ToString("d").Replace("/", "_")}.txt");

                MessageBox.Show($"An unexpected error occured.\r\nFor a detailed error message report see file:\r\n\r\n{errorDetailsFile}\r\n\r\nError message:\r\n\r\n{(ex.Message.Length <= 500 ? ex.Message : ex.Message.Substring(0, 500) + "\n...")}"
                    , "Installation error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                if (!Directory.Exists(dirErrors))
                    Directory.CreateDirectory(dirErrors);
                File.WriteAllText(errorDetailsFile, fullExceptionMsg);
            }
            catch (Exception ex1)
            {
                MessageBox.Show($"Creation of error log file at filepath:\n{errorDetailsFile}\nfailed with error:\n\n{ex1.Message}", "Error log creation error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Expects whole seconds, since callers round first. Worked cases: 125 gives floor(2.08)=2
        /// minutes with "s" because 125 ≥ 120, then 5 seconds because 125 % 60 = 5, so "2 minutes 5
        /// seconds". 61 gives "1 minute 1 second", and 45 gives "45 seconds".
        /// </summary>
        private string GetFormatedTimeStringFromSeconds(double seconds)
        {
            TimeSpan span = TimeSpan.FromSeconds(seconds);
            if (seconds >= 60)
                return String.Format("{0} minute{1} {2} second{3}",
                    Math.Floor(span.TotalMinutes),
                    seconds >= 120 ? "s" : "",
                    span.Seconds,
                    (seconds % 60) != 1 ? "s" : "");
            else
                return String.Format("{0} second{1}",
                    span.Seconds,
                    (seconds % 60) != 1 ? "s" : "");
        }

        #endregion

        /// <summary>
        /// Runs only the download-and-prune work, outside Install, with no events or logging.
        /// </summary>
        public void GetScripts()
        {
            GetAndSetDWAScripts(WizardDataSources, Instance, ModuleRepository, LicenseProvider);
        }

        /// <summary>
        /// Install is the only queued work; the callbacks passed here are the empty handlers above.
        /// </summary>
        public void Run()
        {
            RenveRex.TaskNew.TaskRunner tr = new RenveRex.TaskNew.TaskRunner(null, InstallFinished, InstallCanceled, InstallException);

            tr.AddQueue(Install);

            tr.Run(true);
        }

        /// <summary>
        /// Does nothing unless CheckMetadataLoaded is set; doLog decides whether events are raised
        /// and EventCnt advances. The query returns 0 when the metadata table is missing and its
        /// row count otherwise, and fewer than 100 rows triggers DSMetaData. For example, 40 rows
        /// or a missing table reloads the metadata, while 150 rows does not.
        /// </summary>
        private void CheckMetadata(bool doLog)
        {
            if (CheckMetadataLoaded)
            {
                System.DateTime started = System.DateTime.Now;
                _data.Add = true;
                _data.Message = $"Checking metadata started at {System.DateTime.Now.ToString("T")} ";
                if(doLog) this.OnStepCompleted(_data);

                // check if metadata exists
                using (IDataWarehouseConnector dwc = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource))
                {
                    StringBuilder SQL = new StringBuilder();

                    SQL.AppendLine("IF");
                    SQL.AppendLine("(");
                    SQL.AppendLine(" (");
                    SQL.AppendLine($"     SELECT COUNT(*) AS MetadataExists");
                    SQL.AppendLine($"     FROM INFORMATION_SCHEMA.TABLES");
                    SQL.AppendLine($"     WHERE TABLE_NAME = 'NAV' and TABLE_SCHEMA = 'metadata'");
                    SQL.AppendLine(" ) = 0");
                    SQL.AppendLine(")");
                    SQL.AppendLine("BEGIN");
                    SQL.AppendLine(" SELECT 0 AS MetadataCnt");
                    SQL.AppendLine("END");
                    SQL.AppendLine("ELSE");
                    SQL.AppendLine("BEGIN");
                    SQL.AppendLine(" SELECT COUNT(*) AS MetadataCnt FROM[metadata].[NAV]");
                    SQL.AppendLine("END");

                    // The connection is closed before DSMetaData runs, so it is held only for the
                    // scalar query.
                    dwc.OpenConnection(true, false);
                    Int32 metadataCnt = (Int32)dwc.ExecuteScalar(SQL.ToString());
                    dwc.CloseConnection();

                    // read metadata from nav if there is too little metadata
                    if (metadataCnt < 100)
                    {
                        CustomizationService.DSMetaData(null);
                    }
                }

                _data.Message = $"Checking metadata completed in {GetFormatedTimeStringFromSeconds(Math.Round((System.DateTime.Now - started).TotalSeconds, 0, MidpointRounding.AwayFromZero))}";
                _data.Add = false;
                if (doLog)
                {
                    this.OnStepCompleted(_data);
                    _data.EventCnt++;
                }

            }
        }

        /// <summary>
        /// Any flag change can flip either derived property, so both are always notified.
        /// </summary>
        private void RefreshAllTrueFalse()
        {
            OnPropertyChanged("CanSelectAll");
            OnPropertyChanged("CanDeselectAll");
        }
    }
}
