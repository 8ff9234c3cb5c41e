/*
 * Starts the WPF application and chooses a run mode from the command-line arguments: the
 * interactive GUI, robotic tests, or one of the unattended modes (auto-processing, deploy, quick
 * update of facts, and write-back). Startup first reads an optional -d/-p switch and classifies
 * the remaining arguments. It then turns the first argument into an instance file path, loads the
 * configuration settings, and composes this object with MEF so that its imported services exist.
 * GUI and robotic starts show a splash screen while SQL Server instances in the network are
 * scanned in the background, and the main window opens once the scan ends. Each unattended mode
 * calls the matching service and then ends the process with Environment.Exit(0). Unhandled
 * dispatcher exceptions are written to an exceptions folder under the instance or program folder,
 * reported, and followed by a shutdown; on a normal exit the settings are saved and the log is
 * flushed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Windows;
using System.Reflection;
using System.Threading.Tasks;
using RenveRex.Utility.LoggerService.WizardLog;
using RenveRex.Utility.ActionResultReporting;
using RenveRex.Data;
using RenveRex.Model.Interface.Services;
using System.Text;
using System.Windows.Threading;
using RenveRex.RoboticTests;
using RenveRex.ViewModel;
using System.Security;
using RenveRex.Utility.Common;
using RenveRex.Common.HelpClasses;
using RenveRex.Common;
using System.Runtime.InteropServices;
using System.Diagnostics;
using CommandLine;
using RenveRex.Helpers;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Microsoft.SqlServer.Management.Smo;
using RenveRex.TaskNew;
using RenveRex.Model.General;
using RenveRex.Model;
using RenveRex.Utility;
using RenveRex.Utility.Enums;
using RenveRex.Utility.Info;
using RenveRex.Utility.LoggerService;

namespace RenveRex
{
    using DataTable = System.Data.DataTable;
    using TimeSpan = System.TimeSpan;
    using DateTime = System.DateTime;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Path of the configuration XML read by InitConfigurationSettings and written by OnExit.
        /// Only AutoProcessSetup assigns it, to ConfigurationSettings.xml in the parent of the
        /// instance folder, so it stays empty in GUI and robotic starts.
        /// </summary>
        private string configurationFileLocation = string.Empty;
        /// <summary>
        /// Full path of the instance file built by ParseInstanceLocationFromParam;
        /// SetAutoProcessProperties copies it into the first argument.
        /// </summary>
        private string instanceFileLocation = string.Empty;

        /// <summary>
        /// Splash screen shown by GUIStartup and closed by OnReadSystemInfoFinished once the main
        /// window exists.
        /// </summary>
        private RenveRexScreen startScreen = null;
        /// <summary>
        /// Members marked Import are filled by type or contract name during composition. Members
        /// marked Export publish this object's mode flag, instance folder, settings and server list
        /// to the other parts.
        /// </summary>
        [Import("SqlInstanceHelper")]
        public SqlInstanceHelper SqlInstanceHelper { get; set; }
        [Import(typeof(IBI4LogService))]
        private IBI4LogService WizardLogService { get; set; }
        [Import("AppInstance")]
        private AppInstance AppRalreTo { get; set; }
        [Import]
        private IAutoProcessService AutoProcessService { get; set; }
        [Import(typeof(IQuickUpdateService))]
        private IQuickUpdateService QuickUpdateService { get; set; }
        [Import(typeof(IWriteBackService))]
        private IWriteBackService WriteBackService { get; set; }
        [Import(typeof(ILoggerService))]
        private ILoggerService Logger { get; set; }
        [Export("AutoProcess")]
        public bool AutoProcess { get; set; }
        [Export("InstanceLocation")]
        public string InstanceLocation { get; set; }
        [Export("ApplicationSettings")]
        public ApplicationSettings ApplicationSettings { get; set; }
        /// <summary>
        /// Set only in OnReadSystemInfoFinished after the network scan, so it is null before then
        /// and in every unattended mode.
        /// </summary>
        [Export("ServersInNetwork")]
        public List<string> ServersInNetwork { get; private set; }

        /// <summary>
        /// Imediate reference to main window view.
        /// </summary>
        public MainWindow MainWindowView { get; set; }

        #region Console init

        [DllImport("kernel32.dll",
            EntryPoint = "AllocConsole",
            SetLastError = true,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        private static extern bool AllocConsole();

        /// <summary>
        /// Detaches from a console attached through AttachConsole; it is called when auto-process
        /// setup fails and while handling an unhandled exception.
        /// </summary>
        [DllImport("kernel32.dll",
            EntryPoint = "FreeConsole",
            SetLastError = true,
            CharSet = CharSet.Auto,
            CallingConvention = CallingConvention.StdCall)]
        private static extern bool FreeConsole();

        /// <summary>
        /// Attaches to the console of another process so that Console output appears in the command
        /// window the program was started from; see AutoProcessSetup.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        static extern bool AttachConsole(int dwProcessId);

        /// <summary>
        /// GetForegroundWindow and GetWindowThreadProcessId are used together in AutoProcessSetup
        /// to find the process that owns the foreground window.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", SetLastError = true)]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        #endregion

        /// <summary>
        /// Loads ApplicationSettings from configurationFileLocation. It runs after
        /// SetAutoProcessProperties, so the AutoProcess flag passed to the warning is already
        /// known. If loading throws one of the two caught exception types, a warning is shown and
        /// the settings fall back to project defaults.
        /// </summary>
        private void InitConfigurationSettings()
        {
            // The project settings supply the default values used when the file cannot be loaded.
            RenveRex.Properties.Settings projectSettings = new RenveRex.Properties.Settings();

            try
            {
                ApplicationSettings = ApplicationSettings.Load(configurationFileLocation);
            }
            catch (RenveRex.Utility.Exceptions.BI4SerializationException exception)
            {
                string error = exception.Message4BI();

                // Clearing the settings makes a failed load end in the same defaults as a Load
                // that returns null.
                ApplicationSettings = null;
                WindowMessage.ShowWarning(error + "\n\n" + ResourceMessages.Message("WARNING_16", "WARNING"), "", AutoProcess, MessageBoxButton.OK);
            }
            catch (RenveRex.Utility.Exceptions.BI4Exception exception)
            {
                string error = exception.Message4BI();

                ApplicationSettings = null;
                WindowMessage.ShowWarning(error + "\n\n" + ResourceMessages.Message("WARNING_16", "WARNING"), "", AutoProcess, MessageBoxButton.OK);
            }
            // Covers both a failed load and a null result. A fresh object takes the listed values
            // from the project settings, and every other property keeps its ApplicationSettings
            // constructor default.
            if (ApplicationSettings == null)
            {
                ApplicationSettings = new ApplicationSettings();
                ApplicationSettings.DBExecutionTime = projectSettings.DBExecutionTime;
                ApplicationSettings.UseInstanceWizard = projectSettings.UseInstanceWizard;
                ApplicationSettings.UseWizardOnStartup = projectSettings.UseWizardOnStartup;
                ApplicationSettings.LoadTranslatedTables(projectSettings.TableObjectNav);
                ApplicationSettings.BI4ErrorMessageService = projectSettings.BI4ErrorMessageService;
                ApplicationSettings.BI4LicenseService = projectSettings.BI4LicenseService;
                ApplicationSettings.MetaDataServiceBatchSize = projectSettings.MetaDataServiceBatchSize;
            }
        }

        private static Assembly assemblyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            try
            {
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Saves the settings and flushes the wizard log on a normal exit. A BI4Exception from
        /// either call is shown only outside AutoProcess and is otherwise ignored, so base.OnExit
        /// still runs; other exception types are not caught here.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            try
            {
                ApplicationSettings.Save(configurationFileLocation);
                WizardLogService.CloseAndFlush();
            }
            catch (RenveRex.Utility.Exceptions.BI4Exception)
            {
                if (!AutoProcess)
                    WindowMessage.ShowError("Cannot save RenveRex configuration file. Please check that you have write permissions in RenveRex directory.", false, MessageBoxButton.OK);
            }
            base.OnExit(e);
        }
        /// <summary>
        /// The order of steps matters. The switch and the mode must be known before
        /// SetAutoProcessProperties sets AutoProcess, which both the settings loading and
        /// MefLibrary read. Composition must finish before AppRalreTo or any service is touched.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(assemblyResolveEventHandler);
            // Startup app modes
            string[] args = e.Args;
            // A -d/-p switch of PrintConsoleHelp is read first and dropped, so args[0] is the
            // instance for the mode parsing below as in a start without switch.
            EAutoProcessStartType autoProcessStartType = GetAutoProcessStartTypeFromParams(args);
            // Example: "-p BI4AX Flow" gives ProcessAll and leaves "BI4AX Flow" in args.
            if (autoProcessStartType != EAutoProcessStartType.Legacy)
                args = args.Skip(1).ToArray();
            // Example: after the switch is dropped, "BI4AX Flow" has two arguments and gives
            // AutoProcess, while a plain "BI4AX Flow AutoProcessWithDeploy" gives
            // AutoProcessWithDeploy.
            AutoExecutionType appStartParam = GetAppStartModeFromParams(args);

            // In unattended modes this replaces args[0] with the full instance file path, and
            // every later use of args[0] relies on that.
            SetAutoProcessProperties(args, appStartParam);
            try
            {
                // FromCurrentSynchronizationContext throws InvalidOperationException when the
                // calling thread has no synchronization context; the scheduler is then set to
                // null.
                RenveRex.TaskNew.TaskRunner.TaskScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
            }
            catch (InvalidOperationException)
            {
                //Probably Robotic mode was used. If nothing we need to initialize/reinitialize TaskRunner as we are not in UI thread.
                RenveRex.TaskNew.TaskRunner.TaskScheduler = null;
            }

            // Runs after SetAutoProcessProperties, so any warning it shows already knows whether
            // the run is unattended.
            InitConfigurationSettings();

            //scan for new components:
            RenveRex.Mef.MefLibrary.AutoProcessing = AutoProcess;
            // MefLibrary.AutoProcessing has to be set first. All [Import] members, including
            // AppRalreTo used just below, stay null until InitializeParts has composed this
            // object.
            RenveRex.Mef.MefLibrary.InitializeParts(this, ".");

            // Two forms of the assembly version are stored: three parts, and four parts with the
            // revision.
            AppRalreTo.RenveRexVersion = GetVersion(false);
            AppRalreTo.RenveRexVersionRevision = GetVersion(true);
            AppRalreTo.MetaDataServiceBatchSize = new RenveRex.Properties.Settings().MetaDataServiceBatchSize;

            // Robotic starts read the test server and the instance from the options with
            // CommandLineParser. Every other mode except AutoProcessWithDeploy initializes the
            // handler with empty values, and deploy mode leaves it untouched.
            if (appStartParam == AutoExecutionType.RoboticTest)
            {
                RoboticTestsHandler.Initialize(ParseRoboticTestServer(args), ParseInstance(args));
            }
            else if (appStartParam != AutoExecutionType.AutoProcessWithDeploy)
            {
                RoboticTestsHandler.Initialize(string.Empty, string.Empty);
            }

            // Only the unattended modes log their arguments; GUI and robotic starts write nothing
            // here.
            LogReadParameters(args, appStartParam);

            switch (appStartParam)
            {
                // The GUI start returns at once; the process keeps running until the main window
                // or an error shuts it down.
                case AutoExecutionType.GUI:
                    GUIStartup();
                    break;
                case AutoExecutionType.AutoProcess:
                    if (AutoProcessService == null)
                        throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1", "MEF error! IAutoProcessService has not been initalized!", null, "App.Application_Startup");
                    // Must run before the service calls below, which rely on the working
                    // directory and configuration path it sets.
                    AutoProcessSetup(args, appStartParam);
                    // A switch runs its one deploy or process step, with the process flow name when
                    // one follows the instance.
                    string processFlowName = args.Count() > 1 ? args[1] : string.Empty;
                    // Both the switched steps and Legacy receive args[0], which is by now the
                    // instance file path. Example: "-dW BI4AX Flow" calls DeployDWH with that path
                    // and "Flow".
                    switch (autoProcessStartType)
                    {
                        case EAutoProcessStartType.DeployAll:
                            AutoProcessService.DeployAll(args[0], processFlowName);
                            break;
                        case EAutoProcessStartType.DeployStage:
                            AutoProcessService.DeployStage(args[0], processFlowName);
                            break;
                        case EAutoProcessStartType.DeployDWH:
                            AutoProcessService.DeployDWH(args[0], processFlowName);
                            break;
                        case EAutoProcessStartType.DeploySSAS:
                            AutoProcessService.DeploySSAS(args[0], processFlowName);
                            break;
                        case EAutoProcessStartType.ProcessAll:
                            AutoProcessService.ProcessAll(args[0], processFlowName);
                            break;
                        case EAutoProcessStartType.ProcessStage:
                            AutoProcessService.ProcessStage(args[0], processFlowName);
                            break;
                        case EAutoProcessStartType.ProcessDWH:
                            AutoProcessService.ProcessDWH(args[0], processFlowName);
                            break;
                        case EAutoProcessStartType.ProcessSSAS:
                            AutoProcessService.ProcessSSAS(args[0], processFlowName);
                            break;
                        case EAutoProcessStartType.Legacy:
                            // Without a switch AutoProcess is reached with one, two or three
                            // arguments, since four or more always mean robotic tests. With three,
                            // the third is passed through as given.
                            switch (args.Count())
                            {
                                case 3:
                                    AutoProcessService.StartAutoProcessInstance(args[0], args[1], args[2]);
                                    break;
                                case 2:
                                    AutoProcessService.StartAutoProcessInstance(args[0], args[1]);
                                    break;
                                case 1:
                                    AutoProcessService.StartAutoProcessInstance(args[0]);
                                    break;
                            }
                            break;
                    }
                    // Ends the process with code 0 as soon as the service call returns, instead of
                    // waiting for the WPF shutdown.
                    Environment.Exit(0);
                    break;
                case AutoExecutionType.QuickUpdate:
                    if (QuickUpdateService == null)
                        throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1", "MEF error! IQuickUpdateService has not been initalized!", null, "App.Application_Startup");
                    // The update is bracketed by INFO_52 log entries for its start and its end.
                    Logger.LogInfo("INFO_52", $"Starting {nameof(AutoExecutionType)} '{appStartParam}'");
                    // Example: "BI4AX QuickUpdate FactA;FactB" updates FactA and FactB for the
                    // instance file in args[0].
                    QuickUpdateService?.UpdateFacts(args[0], ParseQuickUpdateFactNames(args));
                    Logger.LogInfo("INFO_52", $"Finished {nameof(AutoExecutionType)} '{appStartParam}'");
                    Environment.Exit(0);
                    break;
                case AutoExecutionType.AutoWriteBack:
                    if (WriteBackService == null)
                        throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1", "MEF error! IWriteBackService has not been initialized!", null, "App.Application_Startup");
                    Logger.LogInfo("INFO_52", $"Starting {nameof(AutoExecutionType)} '{appStartParam}'");
                    WriteBackData writeBackData = new WriteBackData();
                    // The third argument is the path of a JSON file that holds the measure groups
                    // and calculation groups to write back.
                    writeBackData = ParseWriteBackJsontoObject(args);
                    if (writeBackData != null)
                    {
                        // Measure groups are sent before calculation groups, and each list only
                        // when it has entries; a file holding JSON null skips both.
                        if (writeBackData.MeasureGroups != null && writeBackData.MeasureGroups.Count > 0)
                            WriteBackService?.UpdateMeasures(args[0], writeBackData.MeasureGroups);
                        if (writeBackData.CalculationGroups != null && writeBackData.CalculationGroups.Count > 0)
                            WriteBackService?.UpdateCalculationGroups(args[0], writeBackData.CalculationGroups);
                    }
                    Environment.Exit(0);
                    break;
                case AutoExecutionType.RoboticTest:
                    // Robotic tests start the same way as the GUI, with RoboticTestsHandler
                    // already initialized from the parsed server and instance.
                    GUIStartup();
                    break;
                // Deploy mode always has exactly three arguments. The third is only the mode
                // keyword, so just the first two are passed on: the instance is deployed, then processed.
                case AutoExecutionType.AutoProcessWithDeploy:
                    if (AutoProcessService == null)
                        throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1", "MEF error! IAutoProcessService has not been initalized!", null, "App.Application_Startup");
                    AutoProcessSetup(args, appStartParam);
                    AutoProcessService.DeployAll(args[0], args[1]);
                    AutoProcessService.StartAutoProcessInstance(args[0], args[1]);
                    Environment.Exit(0);
                    break;
            }
        }

        /// <summary>
        /// Every unattended mode takes the instance from the first argument, which from here on is
        /// the instance file ParseInstanceLocationFromParam makes of it. GUI and robotic starts
        /// leave InstanceLocation null, which later code treats as "no instance folder".
        /// </summary>
        private void SetAutoProcessProperties(string[] argParams, AutoExecutionType automaticStartType)
        {
            switch (automaticStartType)
            {
                case AutoExecutionType.AutoProcess:
                case AutoExecutionType.AutoProcessWithDeploy:
                case AutoExecutionType.QuickUpdate:
                case AutoExecutionType.AutoWriteBack:
                    AutoProcess = true;
                    // Example: "BI4AX Flow" in AutoProcess mode with current directory C:\App\bin
                    // turns args[0] into C:\App\BI4AX\BI4AX.bi4ax.
                    ParseInstanceLocationFromParam(argParams[0], automaticStartType);
                    argParams[0] = instanceFileLocation;
                    break;
                case AutoExecutionType.GUI:
                case AutoExecutionType.RoboticTest:
                    AutoProcess = false;
                    break;
            }
        }

        /// <summary>
        /// Example: the arguments C:\App\BI4AX\BI4AX.bi4ax and Flow are logged as
        /// 'C:\App\BI4AX\BI4AX.bi4ax' 'Flow' followed by a trailing space.
        /// </summary>
        private void LogReadParameters(string[] argParams, AutoExecutionType automaticStartType)
        {
            switch (automaticStartType)
            {
                case AutoExecutionType.AutoProcessWithDeploy:
                case AutoExecutionType.AutoProcess:
                case AutoExecutionType.QuickUpdate:
                case AutoExecutionType.AutoWriteBack:
                    string arguments = string.Empty;
                    foreach (string param in argParams)
                        arguments += $"'{param}' ";
                    Logger.LogInfo("INFO_52", "AutoExecution parameters: " + arguments);
                    break;
            }
        }

        /// <summary>
        /// Prepares an unattended run: it moves the working directory, attaches output to a calling
        /// cmd window, and sets the configuration file path. Any failure prints the message and the
        /// switch help to the console, detaches from the console, and ends the process with exit
        /// code 1.
        /// </summary>
        private void AutoProcessSetup(string[] argParams, AutoExecutionType automaticStartType)
        {
            // Example: args[0] C:\App\BI4AX\BI4AX.bi4ax makes C:\App\BI4AX\..\ the working
            // directory, which is C:\App. With InstanceLocation C:\App\BI4AX, the configuration
            // file becomes C:\App\ConfigurationSettings.xml.
            try
            {
                // Path configuration FIX for automatic process
                Environment.CurrentDirectory = Path.Combine(Path.GetDirectoryName(argParams[0]), "..\\");

                //Write in new instance in cmd console
                IntPtr ptr = GetForegroundWindow();
                // The foreground window is taken as the window the program was launched from, and
                // output is attached to it only when its process is named cmd.
                int pid;
                GetWindowThreadProcessId(ptr, out pid);
                Process p = Process.GetProcessById(pid);

                if (p.ProcessName == "cmd")
                {
                    AttachConsole(p.Id);
                }

                // configuration path FIX for automatic process
                configurationFileLocation = Path.Combine(Path.GetDirectoryName(InstanceLocation), @"ConfigurationSettings.xml");
            }
            catch (System.Exception exception)
            {
                // The message and help go to the attached console, if there is one, before it is
                // released; Environment.Exit then ends the process.
                Console.Out.WriteLine("\n" + exception.Message + "\n");
                PrintConsoleHelp();
                FreeConsole();

                Environment.Exit(1);
                Current.Shutdown(1);
            }
        }

        /// <summary>
        /// Shows the splash screen and starts the scan for SQL Server instances through TaskRunner.
        /// OnReadSystemInfoFinished or OnReadSystemInfoException carries on once the scan ends, so
        /// the main window is not created here.
        /// </summary>
        private void GUIStartup()
        {
            startScreen = new RenveRexScreen(AppRalreTo.RenveRexVersion);
            if (startScreen == null) CloseApplication();

            startScreen.Show();

            // Get SQL instances in separate thread in parallel while program is staring. 
            TaskRunner.Factory.Run(SystemInfo.GetSqlServersInNetwork, OnReadSystemInfoFinished, OnReadSystemInfoException);
        }
        /// <summary>
        /// Requires a third argument; it splits that argument on semicolons, trims each part and
        /// drops empty ones. Example: " FactA ;;FactB; " gives FactA and FactB. A list that splits
        /// into nothing, such as ";;", returns an empty list rather than throwing.
        /// </summary>
        private List<string> ParseQuickUpdateFactNames(string[] argParams)
        {
            if (argParams.Count() < 3)
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1", "Missing third parameter: 'fact names list'", null, "App.Application_Startup");
            string factList = argParams[2];
            if (string.IsNullOrEmpty(factList))
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1", "Empty third parameter: 'fact names list'", null, "App.Application_Startup");
            return factList.Split(new char[] { ';' }).Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)).ToList();
        }
        /// <summary>
        /// Requires a third argument naming a JSON file, reads the whole file and deserializes it
        /// with Json.NET into WriteBackData. A missing file or invalid JSON throws out of this
        /// method, and JSON null returns null, which Application_Startup checks.
        /// </summary>
        private WriteBackData ParseWriteBackJsontoObject(string[] argParams)
        {
            if (argParams.Count() < 3)
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1", "Missing third parameter: 'writeback json file path'", null, "App.Application_Startup");
            string measuresJsonFile = argParams[2];
            if (string.IsNullOrEmpty(measuresJsonFile))
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1", "Empty third parameter: 'writeback json file path'", null, "App.Application_Startup");
            var writeBack = new WriteBackData();

            using (StreamReader r = new StreamReader(measuresJsonFile))
            {
                var json = r.ReadToEnd();
                writeBack = JsonConvert.DeserializeObject<WriteBackData>(json);
            }
            return writeBack;
        }
        private List<MeasureGroup> ParseWriteBackUpdateMeasureGroupsList(string[] argParams)
        {
            if (argParams.Count() < 3)
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1", "Missing third parameter: 'measures json file path'", null, "App.Application_Startup");
            string measuresJsonFile = argParams[2];
            if (string.IsNullOrEmpty(measuresJsonFile))
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1", "Empty third parameter: 'measures json file path'", null, "App.Application_Startup");
            List<MeasureGroup> measureGroups = new List<MeasureGroup>();

            using (StreamReader r = new StreamReader(measuresJsonFile))
            {
                var json = r.ReadToEnd();
                measureGroups = JsonConvert.DeserializeObject<List<MeasureGroup>>(json);
            }
            return measureGroups;
        }
        private List<CalculationGroup> ParseWriteBackUpdateCalculationGroupsList(string[] argParams)
        {
            if (argParams.Count() < 3)
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1", "Missing third parameter: 'measures json file path'", null, "App.Application_Startup");
            string measuresJsonFile = argParams[2];
            if (string.IsNullOrEmpty(measuresJsonFile))
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1", "Empty third parameter: 'measures json file path'", null, "App.Application_Startup");
            List<CalculationGroup> calculationGroups = new List<CalculationGroup>();

            using (StreamReader r = new StreamReader(measuresJsonFile))
            {
                var json = r.ReadToEnd();
                calculationGroups = JsonConvert.DeserializeObject<List<CalculationGroup>>(json);
            }
            return calculationGroups;
        }
        /// <summary>
        /// Reads the switch PrintConsoleHelp documents from the first of two or three arguments:
        /// "-dS BI4AX" gives DeployStage. Matching is case-sensitive. Anything else is Legacy, also
        /// with four or more arguments, which are robotic tests whose options include -d and -p.
        /// </summary>
        private EAutoProcessStartType GetAutoProcessStartTypeFromParams(string[] argParams)
        {
            if (argParams.Count() < 2 || argParams.Count() > 3)
                return EAutoProcessStartType.Legacy;
            switch (argParams[0])
            {
                case "-d": return EAutoProcessStartType.DeployAll;
                case "-dS": return EAutoProcessStartType.DeployStage;
                case "-dW": return EAutoProcessStartType.DeployDWH;
                case "-dA": return EAutoProcessStartType.DeploySSAS;
                case "-p": return EAutoProcessStartType.ProcessAll;
                case "-pS": return EAutoProcessStartType.ProcessStage;
                case "-pW": return EAutoProcessStartType.ProcessDWH;
                case "-pA": return EAutoProcessStartType.ProcessSSAS;
                default: return EAutoProcessStartType.Legacy;
            }
        }

        /// <summary>
        /// Gets the arguments without a -d/-p switch, which Application_Startup has already read
        /// and dropped, so a switched start always has one or two and is AutoProcess. The order of
        /// these checks decides the mode. Exactly three arguments with "QuickUpdate"
        /// or "AutoWriteBack" as the second select those modes. Four or more always select robotic
        /// tests, whatever they contain. Three with "AutoProcessWithDeploy" as the third select
        /// deploy, any other non-empty list is plain auto-processing, and no arguments start the
        /// GUI. Matching is case-sensitive, so "quickupdate" falls through to AutoProcess. Example:
        /// "BI4AX QuickUpdate FactA;FactB" gives QuickUpdate.
        /// </summary>
        private AutoExecutionType GetAppStartModeFromParams(string[] argParams)
        {
            if (argParams.Count() == 3 && argParams[1].Equals(AutoExecutionType.QuickUpdate.ToString()))
            {
                return AutoExecutionType.QuickUpdate;
            }
            else if (argParams.Count() == 3 && argParams[1].Equals(AutoExecutionType.AutoWriteBack.ToString()))
            {
                return AutoExecutionType.AutoWriteBack;
            }
            else if (argParams.Count() > 3)
            {
                return AutoExecutionType.RoboticTest;
            }
            else if (argParams.Count() == 3 && argParams[2].Equals(AutoExecutionType.AutoProcessWithDeploy.ToString()))
            {
                return AutoExecutionType.AutoProcessWithDeploy;
            }
            else if (argParams.Count() > 0)
            {
                return AutoExecutionType.AutoProcess;
            }
            else
            {
                return AutoExecutionType.GUI;
            }
        }

        /// <summary>
        /// A bare name is resolved against the parent of the current directory, and a path keeps
        /// its own folder. Example: "BI4AX" with current directory C:\App\bin gives folder
        /// C:\App\BI4AX and file C:\App\BI4AX\BI4AX.bi4ax. "C:\Data\X\X.bi4ax" gives folder
        /// C:\Data\X and keeps the file path, because Path.Combine returns its second part when
        /// that part is rooted.
        /// </summary>
        private void ParseInstanceLocationFromParam(string instanceLocationParam, AutoExecutionType automaticStartType)
        {
            InstanceLocation = Path.GetDirectoryName(instanceLocationParam);
            if (string.IsNullOrEmpty(InstanceLocation))
                InstanceLocation = Path.Combine(Path.GetDirectoryName(Directory.GetCurrentDirectory()), instanceLocationParam);
            instanceFileLocation = Path.Combine(InstanceLocation, instanceLocationParam);
            if (!instanceFileLocation.EndsWith(".bi4ax"))
                instanceFileLocation += ".bi4ax";

            if (string.IsNullOrEmpty(InstanceLocation))
                throw new ArgumentException(String.Format("\n\nERROR: Instance location does not exist!\nProvided instance name parameter: '{0}'\nAutomatic start type: '{1}'", instanceLocationParam, automaticStartType));
        }

        /// <summary>
        /// Called only from the failure path of AutoProcessSetup; the text lists the legacy form
        /// and the eight -d/-p switches that GetAutoProcessStartTypeFromParams reads.
        /// </summary>
        private void PrintConsoleHelp()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("\n\n\nRenveRex startup parameters scheme is following:");
            sb.AppendLine("");
            sb.AppendLine("");
            sb.AppendLine("1 - starting without switch initiates a legacy mode of process instance with or without specified processflow");
            sb.AppendLine("");
            sb.AppendLine("\t\t\tExample: RenveRex.exe BI4AX");
            sb.AppendLine("\t\t\tExample: RenveRex.exe BI4AX myDefaultProcessFlowName");
            sb.AppendLine("");
            sb.AppendLine("2 - starting with -d switch to initiate deploy");
            sb.AppendLine("");
            sb.AppendLine("\t\t\t -d  for deploying all levels at once (stage, warehouse, analytical)");
            sb.AppendLine("\t\t\t -dS for deploying only stage level");
            sb.AppendLine("\t\t\t -dW for deploying only DWH level ");
            sb.AppendLine("\t\t\t -dA for deploying only SSAS level ");
            sb.AppendLine("");
            sb.AppendLine("\t\t\tExample: RenveRex.exe -d BI4AX ");
            sb.AppendLine("\t\t\tExample: RenveRex.exe -dS BI4AX ");
            sb.AppendLine("");
            sb.AppendLine("3 - starting with -p switch to initiate process");
            sb.AppendLine("");
            sb.AppendLine("\t\t\t -p  for processing all levels at once (stage, warehouse, analytical)");
            sb.AppendLine("\t\t\t -pS for processing only stage level");
            sb.AppendLine("\t\t\t -pW for processing only DWH level ");
            sb.AppendLine("\t\t\t -pA for processing only SSAS level ");
            sb.AppendLine("");
            sb.AppendLine("\t\t\tExample: RenveRex.exe -p BI4AX ");
            sb.AppendLine("\t\t\tExample: RenveRex.exe -pS BI4AX ");
            sb.AppendLine("");

            Console.Out.WriteLine(sb.ToString());
        }
        /// <summary>
        /// MEF calls this after every import of this object is set, so AppRalreTo is available. The
        /// view model locator is registered as the application resource "Locator" before any window
        /// is created.
        /// </summary>
        public void OnImportsSatisfied()
        {
            this.Resources.Add("Locator", this.AppRalreTo.GetViewModelLocator());
        }

        /// <summary>
        /// Handles a failed network scan: the exception message is shown and the application shuts
        /// down.
        /// </summary>
        private void OnReadSystemInfoException(object res)
        {
            WindowMessage.ShowError((res as Exception).Message4BI(),AutoProcess, MessageBoxButton.OK);
            CloseApplication();
        }
        /// <summary>
        /// Sets the first local SQL instance using the SQL DWH timeout and publishes the server
        /// list. It then builds the main window and registers the window and the UI dispatcher with
        /// AppRalreTo before the view model is resolved, and closes the splash only after the main
        /// window exists. On any failure the error is logged for robotic tests when an instance is
        /// open, shown in a message box outside robotic mode, and the application closes.
        /// </summary>
        private void OnReadSystemInfoFinished(List<string> serversInNetwork)
        {
            try
            {
                this.SqlInstanceHelper.SetFirstSqlLocalInstance(serversInNetwork, ApplicationSettings.SQLDWHTimeOut);
                this.ServersInNetwork = serversInNetwork;
                MainWindowView = new MainWindow();
                AppRalreTo.MainWindow = MainWindowView;
                AppRalreTo.UiDispatcher = this.Dispatcher;
                MainWindowView.DataContext = AppRalreTo.GetViewModel<MainWindowViewModel>();
                startScreen.Close();
                MainWindowView.Show();
            }
            catch (Exception ex)
            {
                if (AppRalreTo.IsInstanceOpen)
                    RoboticTestsHandler.InsertLog(AppRalreTo.Instance.Name, LogStepEnum.Undefined, RoboticTests.LogTypeEnum.Error, ex.Message);

                if (!RoboticTestsHandler.IsRoboticMode)
                    System.Windows.MessageBox.Show(ex.Message + System.Environment.NewLine + ex.StackTrace, "App.OnReadSystemInfoFinished", MessageBoxButton.OK, MessageBoxImage.Hand);
                CloseApplication();
            }
        }
        private string GetVersion(bool getRev)
        {
            try
            {
                Version ver = Assembly.GetExecutingAssembly().GetName().Version;
                if (getRev)
                {
                    return ver.Major.ToString() + "." + ver.Minor.ToString() + "." + ver.Build.ToString() + "." + ver.Revision.ToString();
                }
                return ver.Major.ToString() + "." + ver.Minor.ToString() + "." + ver.Build.ToString();
            }
            catch (Exception exception)
            {
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_2", "Can not read RenveRex version!\n" + exception.Message, exception, "App.GetVersion");
            }
        }
        /// <summary>
        /// Nothing is saved when saveInstanceLog is false; otherwise the flag is passed by
        /// reference to SaveInstance, which can change only the local copy.
        /// </summary>
        public void SaveLog(RalreTo instance, bool saveInstanceLog)
        {
            if (saveInstanceLog)
            {
                FileHelper instanceFileHelper = new RenveRex.Data.FileHelper(null, "");
                instanceFileHelper.SaveInstance(instance, ref saveInstanceLog);
            }
        }
        /// <summary>
        /// Maps parse errors in the robotic test options to an empty string instead of failing the
        /// start.
        /// </summary>
        private string HandleParseError(IEnumerable<Error> errs)
        {
            return string.Empty;
        }
        /// <summary>
        /// ParseRoboticTestServer and ParseInstance each parse the full argument list separately
        /// with CommandLineParser's default parser and return one option.
        /// </summary>
        private string ParseRoboticTestServer(string[] args)
        {
            string result = Parser.Default.ParseArguments<CommandLineOptions>(args)
                .MapResult(
                    (CommandLineOptions opts) => opts.RoboticTestServer,
                    errs => HandleParseError(errs));
            return result;
        }
        private string ParseInstance(string[] args)
        {
            string result = Parser.Default.ParseArguments<CommandLineOptions>(args)
                .MapResult(
                    (CommandLineOptions opts) => opts.Instance,
                    errs => HandleParseError(errs));
            return result;
        }
        /// <summary>
        /// Requests a normal WPF shutdown through the current Application; unlike the unattended
        /// modes, it does not end the process immediately.
        /// </summary>
        public void CloseApplication()
        {
            Current.Shutdown();
        }

        /// <summary>
        /// Handles exceptions thrown on the UI dispatcher. In AutoProcess, any exception that is
        /// not a BI4Exception is rethrown first, wrapped as ERROR_184. Otherwise the exception is
        /// marked handled, written to disk, reported, and the application shuts down with exit code
        /// -1.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {

            if (AutoProcess)
            {
                if (!e.Exception.IsBI4Exception())
                    throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_184", e.Exception.Message, e.Exception, "Application_DispatcherUnhandledException");
            }
            // Name of the folder for exception files, taken for the instance location and combined
            // with instancePath below.
            string exceptionFolderName = new HelperInstanceFolderFile(InstanceLocation).FolderUnhandledExceptions;

            string message = $"Code: {e.Exception.Code()}";
            message += $"\nMessage: {e.Exception.Message4BI()}";
            string stackTrace = e.Exception.StackTrace;

            // Just redirect unhandled exceptions to log and stop shutdown. Let user continue his work..           
            e.Handled = true;

            // Picks the folder. GUI mode uses the open instance's path or the current directory.
            // Unattended mode uses the instance folder, or the program folder when there is none.
            String instancePath = string.Empty;
            if (!AutoProcess)
            {
                instancePath = System.IO.Path.Combine(new string[] { AppRalreTo != null && AppRalreTo.Instance != null && AppRalreTo.Instance.InstancePath != null ? AppRalreTo.Instance.InstancePath : Directory.GetCurrentDirectory() });
            }
            else
            {
                if (!string.IsNullOrEmpty(InstanceLocation))
                    instancePath = InstanceLocation;
                else
                {
                    // Example: "C:\App\RenveRex.exe" gives "C:\App".
                    instancePath = Assembly.GetAssembly(typeof(App)).Location;
                    instancePath = instancePath.Substring(0, instancePath.LastIndexOf("\\"));
                }
            }

            if (string.IsNullOrEmpty(instancePath))
            {
                // Fallback used only when the folder above came out empty: a name under C:\ built
                // from the current time with colons, dots and spaces removed.
                instancePath = "C:\\" + System.DateTime.Now.ToString().Replace(":", "").Replace(".", "").Replace(" ", "") + "_DorleTiaException.log";
            }
            if (MainWindowView != null)
            {
                var model = MainWindowView.DataContext as MainWindowViewModel;
                if (model != null)
                {
                    // An instance open in the main window's view model takes precedence over the
                    // paths chosen above, in every mode.
                    if (model.App != null && model.App.Instance != null)
                        instancePath = model.App.Instance.InstancePath;
                }
            }

            // Unattended runs write a separate error file and also append to the shared exceptions
            // file, and show no window.
            if (AutoProcess)
            {
                if (!Directory.Exists(System.IO.Path.Combine(instancePath, exceptionFolderName)))
                    Directory.CreateDirectory(System.IO.Path.Combine(instancePath, exceptionFolderName));

                // Ticks in the file name give each error its own file, which holds the message,
                // the stack trace, and the folder it was written to.
                using (StreamWriter fs = System.IO.File.CreateText(System.IO.Path.Combine(instancePath, exceptionFolderName, $"AutoExecutionError_{DateTime.Now.Ticks}.txt")))
                {
                    fs.WriteLine(message);
                    fs.WriteLine(stackTrace);
                    fs.WriteLine(System.IO.Path.Combine(instancePath, exceptionFolderName));
                }
                //Save Unhandled exceptions
                SaveUnhandledExceptions(message, stackTrace, System.IO.Path.Combine(instancePath, exceptionFolderName));
            }
            else
            {
                // Create crash report and save Unhandled exceptions, if can't save crashreport
                if (!ReportUnhandledException(e.Exception, instancePath))
                {
                    // Fallback when no crash report could be created: the exception is appended to
                    // the exceptions file, and the user is told where the details were saved
                    // before the shutdown.
                    SaveUnhandledExceptions(message, stackTrace, System.IO.Path.Combine(instancePath, exceptionFolderName));
                    string outputMessage = "\r\nAn Unhandled exeception occured!\r\n\r\nError details are saved in program or instance folder '" + new HelperInstanceFolderFile(null).FolderUnhandledExceptions + "'.\r\n\r\nPlease send the error details to support@vendor.example.\r\nThe application will now shut down.";
                    WindowMessage.ShowError(outputMessage, false, MessageBoxButton.OK);
                }
            }

            try
            {
                // Failures to release the console are ignored so that the shutdown still happens.
                FreeConsole();
            }
            catch
            { }
            Current.Shutdown(-1);

            throw new Exception($"{message}\\n{stackTrace}\\n{instancePath}");
        }
        /// <summary>
        /// Creates and reports the application crash report.
        /// </summary>
        private bool ReportUnhandledException(Exception ex, string instancePath)
        {
            try
            {
                // Builds an error ActionResult, writes its error log under instancePath, and
                // reports it without the dispatcher. Returns false when no log path was produced
                // or anything throws, which makes the caller fall back to SaveUnhandledExceptions.
                ActionResultReporter reporter = new ActionResultReporter(null);
                reporter.ShowWithDispatcher = false;

                ActionResult result = new ActionResult(ex, true);
                result.SetShortMessage("E", $"An Unhandled exeception occured!");
                result.Error = "\r\nException message:\r\n\r\n'" + ex.Message + "'\r\n\r\nPlease send the error log to support@vendor.example\r\n\r\n(The application will shut down when you close this window)";
                result.CreateErrorLog(instancePath);

                // If error file creation failed -> save unhandled exceptions to local app folder (maybe wrong file permissions)
                if (string.IsNullOrEmpty(result.ErrorLogPath))
                {
                    return false;
                }
                reporter.Report(result, "Unhandled exception");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Save unhandled application exceptions to file for debugging purpose.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="stackTrace"></param>
        /// <param name="path"></param>
        private void SaveUnhandledExceptions(string message, string stackTrace, string path)
        {
            // Appends a timestamped block with the message and stack trace to
            // UnhandledExceptions.exc in path, creating the folder first if needed. Each caught
            // failure type adds its own reason to the message. In AutoProcess the failure is
            // rethrown as BI4Exception ERROR_35; otherwise it is shown in a message box.
            string outputMessage = $"Can not save unhandled exception(s) to file system!\n {path}\n";
            try
            {
                if (!FileSystemProxy.DirectoryExists(path))
                    FileSystemProxy.CreateDirectory(path);
                // The writer opens the file in append mode, so earlier entries are kept.
                TextWriter writer = new StreamWriter($"{path}\\UnhandledExceptions.exc", true);
                writer.WriteLine($"-------------------{DateTime.Now.ToString()}-----------------------");
                writer.WriteLine("Message: " + message);
                writer.WriteLine("StackTrace: " + stackTrace);
                writer.WriteLine("------------------------------------------");
                writer.Close();
            }
            catch (System.Security.SecurityException ex)
            {
                outputMessage += $"The caller does not have the required permission!";
                if (AutoProcess)
                    throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_35", outputMessage, ex, "App.SaveUnhandledExceptions");
                outputMessage = outputMessage + "\n" + ResourceMessages.Message("ERROR_35", "ERROR");
                System.Windows.MessageBox.Show(outputMessage, "ERROR", System.Windows.MessageBoxButton.OK);
            }
            catch (PathTooLongException ex)
            {
                // PathTooLongException derives from IOException, so its catch must come before the
                // IOException one.
                outputMessage += "The specified path, file name, or both exceed the system-defined maximum length(path: 248, file name:260)!";
                if (AutoProcess)
                    throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_35", outputMessage, ex, "App.SaveUnhandledExceptions");
                outputMessage = outputMessage + "\n" + ResourceMessages.Message("ERROR_35", "ERROR");
                System.Windows.MessageBox.Show(outputMessage, "ERROR", System.Windows.MessageBoxButton.OK);
            }
            catch (System.IO.IOException ex)
            {
                outputMessage += "Path includes an incorrect or invalid syntax for file name, directory name, or volume label syntax!";
                if (AutoProcess)
                    throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_35", outputMessage, ex, "App.SaveUnhandledExceptions");
                outputMessage = outputMessage + "\n" + ResourceMessages.Message("ERROR_35", "ERROR");
                System.Windows.MessageBox.Show(outputMessage, "ERROR", System.Windows.MessageBoxButton.OK);
            }
            catch (UnauthorizedAccessException ex)
            {
                outputMessage += "Access is denied";
                if (AutoProcess)
                    throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_35", outputMessage, ex, "App.SaveUnhandledExceptions");
                outputMessage = outputMessage + "\n" + ResourceMessages.Message("ERROR_35", "ERROR");
                System.Windows.MessageBox.Show(outputMessage, "ERROR", System.Windows.MessageBoxButton.OK);
            }
            catch (Exception ex)
            {
                // Any other failure reports only the path part of the message, with no specific
                // reason.
                if (AutoProcess)
                    throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_35", outputMessage, ex, "App.SaveUnhandledExceptions");
                outputMessage = outputMessage + "\n" + ResourceMessages.Message("ERROR_35", "ERROR");
                System.Windows.MessageBox.Show(outputMessage, "ERROR", System.Windows.MessageBoxButton.OK);
            }
        }
    }
}
