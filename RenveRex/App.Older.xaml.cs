/*
 * Starts the WPF application and picks a start mode from the command-line arguments: either the
 * GUI, which shows a start screen and opens the main window once a background scan for SQL servers
 * ends, or an automatic run that calls an imported service and then ends the process.
 * Application_Startup fixes the order: it reads the mode and sets AutoProcess and the instance
 * location, loads configuration settings, composes the MEF parts, and only then uses the imported
 * services. AutoProcess is shared by most members and switches error reporting between message
 * boxes and thrown BI4Exceptions. On exit the settings are saved. Exceptions the dispatcher does
 * not handle are appended to an exceptions.exc file under the instance or working folder.
 */
namespace RenveRex
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.Principal;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using RenveRex.Common;
    using RenveRex.Common.HelpClasses;
    using RenveRex.Data;
    using RenveRex.Helpers;
    using RenveRex.Model;
    using RenveRex.Model.General;
    using RenveRex.Model.Interface.Services;
    using RenveRex.Mef;
    using RenveRex.RoboticTests;
    using RenveRex.TaskNew;
    using RenveRex.Utility;
    using RenveRex.Utility.Enums;
    using RenveRex.Utility.Exceptions;
    using RenveRex.Utility.Info;
    using RenveRex.Utility.LoggerService;
    using RenveRex.Utility.LoggerService.WizardLog;
    using RenveRex.ViewModel;
    using CommandLine;
    using Newtonsoft.Json;
    using Syroot.KnownFolders;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    /// 
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class App : Application, IPartImportsSatisfiedNotification
    {
        /// <summary>
        ///  Flag that determines if current user is administrator on hosting computer
        /// </summary>
        public bool isUsrAdmin { get; set; }

        /// <summary>
        /// Business Intelligence by Dynamics 4 start screen
        /// </summary>
        private RenveRexScreen startScreen;

        /// <summary>
        /// Auto process information
        /// </summary>
        [Export("AutoProcess")]
        public bool AutoProcess { get; set; }

        /// <summary>
        /// Location of instance file property
        /// </summary>
        public string configurationFileLocation = string.Empty;

        /// <summary>
        /// Application instance file location
        /// </summary>
        private string instanceFileLocation = string.Empty;

        /// <summary>
        /// Instance location property
        /// </summary>
        [Export("InstanceLocation")]
        public string InstanceLocation { get; set; }

        /// <summary>
        /// Main window property
        /// </summary>
        public MainWindow MainWindowView { get; set; }

        /// <summary>
        /// Logger service
        /// </summary>
        [Import(typeof(IWizardLogService))]
        private IWizardLogService WizardLogService { get; set; }

        /// <summary>
        /// Application instance property
        /// </summary>
        [Import("AppInstance")]
        private AppInstance AppRalreTo { get; set; }

        /// <summary>
        /// Application settings property
        /// </summary>
        [Export("ApplicationSettings")]
        public ApplicationSettings ApplicationSettings { get; set; }

        /// <summary>
        /// Appliction server in network property
        /// </summary>
        [Export("ServersInNetwork")]
        public List<string> ServersInNetwork { get; private set; }

        /// <summary>
        /// Application sql instance helper (helps to get sql instance) 
        /// </summary>
        [Import("SqlInstanceHelper")]
        public SqlInstanceHelper SqlInstaceHelper { get; set; }

        /// <summary>
        /// Write back service (handles create, update, delete of cells)
        /// </summary>
        [Import(typeof(IWriteBackService))]
        private IWriteBackService WriteBackService { get; set; }

        /// <summary>
        /// Logger service
        /// </summary>
        [Import(typeof(ILoggerService))]
        private ILoggerService Logger { get; set; }

        /// <summary>
        /// auto process service
        /// </summary>
        [Import]

        private IAutoProcessService AutoProcessService { get; set; }

        /// <summary>
        /// Initialize configuration settings
        /// </summary>
        private void InitConfigurationSettings()
        {
            // Holds the built-in defaults; they are read only when loading the configuration file
            // fails or gives null.
            var settings = new Properties.Settings();

            // Both exception types are handled the same way: the message is shown as a warning,
            // with AutoProcess passed to ShowWarning, and ApplicationSettings is set to null so
            // the block below builds defaults.
            try
            {
                ApplicationSettings = ApplicationSettings.Load(configurationFileLocation);
            }
            catch (BI4SerializationException ex)
            {
                var message = ex.Message4BI();
                ApplicationSettings = null;
                WindowMessage.ShowWarning(message + "\n\n" + ResourceMessages.Message("WARNING_16", "WARNING"), "", AutoProcess, MessageBoxButton.OK);
            }
            catch (BI4Exception ex)
            {
                var message = ex.Message4BI();
                ApplicationSettings = null;
                WindowMessage.ShowWarning(message + "\n\n" + ResourceMessages.Message("WARNING_16", "WARNING"), "", AutoProcess, MessageBoxButton.OK);
            }

            // Also covers Load returning null without throwing, so ApplicationSettings is never
            // null after this method and later code such as OnReadSystemInfoFinished can read
            // SQLDWHTimeOut from it.
            if (ApplicationSettings == null)
            {
                ApplicationSettings = new ApplicationSettings();
                ApplicationSettings.DBExecutionTime = settings.DBExecutionTime;
                ApplicationSettings.UseInstanceWizard = settings.UseInstanceWizard;
                ApplicationSettings.UseWizardOnStartup = settings.UseWizardOnStartup;
                // The translated table list comes from the TableObjectNav setting, not from a
                // file.
                ApplicationSettings.LoadTranslatedTables(settings.TableObjectNav);
                ApplicationSettings.BI4ErrorMessageService = settings.BI4ErrorMessageService;
                ApplicationSettings.BI4LicenseService = settings.BI4LicenseService;
                ApplicationSettings.SQLDWHTimeOut = settings.SQLDWHTimeOut;
            }
        }

        /// <summary>
        /// Assembly resolve event handler
        ///</summary>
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
        /// On exit application this is automatically called
        /// </summary>
        /// <param name="e">Exit Event Arguments</param>
        protected override void OnExit(ExitEventArgs e)
        {
            // Save runs before CloseAndFlush. A BI4Exception from Save jumps straight to the catch
            // without reaching CloseAndFlush, and any other exception type is not caught here.
            try
            {
                //App close save configuration settings
                ApplicationSettings.Save(configurationFileLocation);

                WizardLogService.CloseAndFlush();
            }
            catch (BI4Exception)
            {
                //Can not save ApplicationSettings to specified file 
                // -> ignore and leave method to flush other data                 
                if (AutoProcess == false)
                    RenveRex.Utility.WindowMessage.ShowError("Cannot save RenveRex configuration file. Please check that you have write permissions in RenveRex directory.", false, MessageBoxButton.OK);
            }

            // Runs whenever Save succeeds or fails with a BI4Exception.
            base.OnExit(e);
        }

        [Import]
        private IAutoProcessService autoProcess { get; set; }

        /// <summary>
        /// Turns any parse failure into an empty string, so the Parse helpers never throw on bad
        /// arguments.
        /// </summary>
        private string HandleParseError(IEnumerable<Error> errs)
        {
            return string.Empty;
        }

        private string Parse(string[] args)
        {
            var result = Parser.Default.ParseArguments<CommandLineOptions>(args)
                               .MapResult(
                                           (CommandLineOptions opts) => opts.RoboticTestServer,
                                           errs => HandleParseError(errs));
            return result;
        }

        private string ParseInstance(string[] args)
        {
            // Parses the whole argument array into CommandLineOptions and returns only its
            // Instance value; on a parse error the result is an empty string.
            var result = Parser.Default.ParseArguments<CommandLineOptions>(args)
                              .MapResult(
                                          (CommandLineOptions opts) => opts.Instance,
                                          errs => HandleParseError(errs));
            return result;
        }

        private string ParseRoboticTestServer(string[] args)
        {
            // Same parse as ParseInstance but returns RoboticTestServer. Application_Startup calls
            // it only in robotictest mode, which means more than three arguments.
            var result = Parser.Default.ParseArguments<CommandLineOptions>(args)
                               .MapResult(
                                           (CommandLineOptions opts) => opts.RoboticTestServer,
                                           errs => HandleParseError(errs));
            return result;
        }

        /// <summary>
        /// on login to application
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Login Event Arguments</param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Registered before anything else in startup so the handler is in place for any
            // assembly load that follows.
            AppDomain.CurrentDomain.AssemblyResolve += assemblyResolveEventHandler;

            string[] argParams = e.Args;

            // The mode depends only on how many arguments there are and on the text at fixed
            // positions, before any settings or MEF parts exist.
            var automaticStartType = this.GetAppStartModeFromParams(argParams);
            // Must run before InitConfigurationSettings and InitializeParts: AutoProcess decides
            // how warnings are shown and is copied into MefLibrary.AutoProcessing, and
            // InstanceLocation is an exported value.
            this.SetAutoProcessProperties(argParams, automaticStartType);

            try
            {
                // FromCurrentSynchronizationContext throws InvalidOperationException when the
                // thread has no synchronization context. In that case TaskRunner gets null, and
                // what null means is left to TaskRunner.
                TaskRunner.TaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            }
            catch (InvalidOperationException)
            {
                TaskRunner.TaskScheduler = null;
            }

            // Runs before AutoProcessSetup, so it uses whatever configurationFileLocation holds at
            // this point; AutoProcessSetup assigns that field later for the automatic modes.
            InitConfigurationSettings();

            // MEF initializes application parts
            MefLibrary.AutoProcessing = AutoProcess;
            // Imports such as AppRalreTo, Logger and the services are null until this call
            // returns, so every use of them must come after it. OnImportsSatisfied runs during
            // this call.
            MefLibrary.InitializeParts(this, ".");

            AppRalreTo.RenveRexVersion = GetVersion(false);
            AppRalreTo.RenveRexVersionRevision = GetVersion(true);

            // Read from a new Settings instance because the local one in InitConfigurationSettings
            // is out of scope here.
            AppRalreTo.MetaDataServiceBatchSize = new Properties.Settings().MetaDataServiceBatchSize;

            //read and set robotic test server if in commandline previous
            if (automaticStartType == AutoExecutionType.robotictest)
            {
                // Only robotic mode passes a server and an instance. Every other mode except
                // deployprocess initializes with empty strings, and deployprocess leaves
                // RoboticTestsHandler uninitialized.
                RoboticTestsHandler.Initialize(ParseRoboticTestServer(argParams), ParseInstance(argParams));
            }
            else if (automaticStartType != AutoExecutionType.deployprocess)
            {
                RoboticTestsHandler.Initialize(string.Empty, string.Empty);
            }

            //log arguments and parameters with which program was executed        
            this.LogReadParameters(argParams, automaticStartType);

            // startgui and robotictest open the GUI and leave the message loop running. The other
            // named modes do their work and call Environment.Exit(0), so no main window is created
            // for them.
            switch (automaticStartType)
            {
                case AutoExecutionType.startgui:
                    {
                        this.GUIStartup();
                        break;
                    }

                case AutoExecutionType.runinstance:
                    {
                        // Thrown when MEF did not supply the service, before any argument is used.
                        if (this.AutoProcessService == null)
                        {
                            throw new BI4Exception("ERROR_1", "MEF error! IAutoProcessService has not been initalized!", null, "App.Application_Startup");
                        }

                        // Changes the working directory, attaches the calling console, and sets
                        // configurationFileLocation before the service runs; on failure it exits
                        // with code 1.
                        this.AutoProcessSetup(argParams, automaticStartType);

                        // runinstance is chosen only for one to three arguments, so these three
                        // cases cover every count that reaches this point. An empty second or
                        // third argument is passed on as "".
                        switch (argParams.Count())
                        {
                            case 3:
                                this.AutoProcessService.StartAutoProcessInstance(argParams[0], argParams[1], argParams[2]);
                                break;
                            case 2:
                                this.AutoProcessService.StartAutoProcessInstance(argParams[0], argParams[1]);
                                break;
                            case 1:
                                this.AutoProcessService.StartAutoProcessInstance(argParams[0], "");
                                break;
                        }

                        Environment.Exit(0);
                        break;
                    }

                case AutoExecutionType.getservers:
                    {
                        // getservers does nothing beyond the shared setup and the parameter log,
                        // then ends with code 0.
                        Environment.Exit(0);
                        break;
                    }

                case AutoExecutionType.writeback:
                    {
                        if (this.WriteBackService == null)
                        {
                            throw new BI4Exception("ERROR_1", "MEF error! IWriteBackService has not been initialized!", null, "App.Application_Startup");
                        }

                        // Logger is an MEF import, so it is only available after InitializeParts.
                        this.Logger.LogInfo("INFO_52", string.Format("Starting {0} '{1}'", "AutoExecutionType", automaticStartType));

                        WriteBackData wbData = new WriteBackData();
                        // The parser needs at least three arguments and treats the third as a JSON
                        // file path; it throws a BI4Exception when the argument is missing or
                        // empty.
                        wbData = this.ParseWriteBackJsontoObject(argParams);

                        if (wbData != null)
                        {
                            // Each group list is sent only when it is non-null and non-empty. The
                            // first argument, the instance parameter, is passed as given and not
                            // as the resolved InstanceLocation.
                            if (wbData.MeasureGroups != null && wbData.MeasureGroups.Count > 0)
                                this.WriteBackService?.UpdateMeasures(argParams[0], wbData.MeasureGroups);

                            // Calculation groups are sent after measure groups when both are
                            // present.
                            if (wbData.CalculationGroups != null && wbData.CalculationGroups.Count > 0)
                                this.WriteBackService?.UpdateCalculationGroups(argParams[0], wbData.CalculationGroups);
                        }

                        Environment.Exit(0);
                        break;
                    }
                case AutoExecutionType.robotictest:
                    {
                        this.GUIStartup();
                        break;
                    }

                case AutoExecutionType.deployprocess:
                    {
                        // deployprocess needs exactly three arguments with "deployprocess" as the
                        // third, but only the first two are passed to the service.
                        if (this.AutoProcessService == null)
                        {
                            throw new BI4Exception("ERROR_1", "MEF error! IAutoProcessService has not been initalized!", null, "App.Application_Startup");
                        }

                        this.AutoProcessSetup(argParams, automaticStartType);

                        this.AutoProcessService.StartAutoProcessInstance(argParams[0], argParams[1]);

                        Environment.Exit(0);
                        break;
                    }

                default: break;
            }
        }

        /// <summary>
        /// Log read parameters
        /// </summary>
        /// <param name="argParams">Argument parameters</param>
        /// <param name="automaticStartType">Automatic start type</param>
        private void LogReadParameters(string[] argParams, AutoExecutionType automaticStartType)
        {
            // Only the automatic modes are logged. startgui and robotictest write nothing here.
            switch (automaticStartType)
            {
                case AutoExecutionType.runinstance:
                case AutoExecutionType.deployprocess:
                case AutoExecutionType.getservers:
                case AutoExecutionType.writeback:
                    // log not empty params
                    string paramsString = string.Empty;
                    foreach (var param in argParams)
                    {
                        // Each argument is quoted and followed by a space: arguments BI4NAV and
                        // flow1 give "'BI4NAV' 'flow1' ".
                        paramsString += "'" + param + "' ";
                    }

                    this.Logger.LogInfo("INFO_52", "AutoExecution parameters: " + paramsString);

                    break;
            }
        }

        /// <summary>
        /// Start GUI mode from application
        /// </summary>
        private void GUIStartup()
        {
            // The start screen shows the version string set earlier in Application_Startup, so
            // GUIStartup must not run before that.
            startScreen = new RenveRex.Common.RenveRexScreen(AppRalreTo.RenveRexVersion);
            if (startScreen == null)
                CloseApplication();

            startScreen.Show();
            // The server scan runs in the background. On success OnReadSystemInfoFinished replaces
            // the start screen with the main window; on failure OnReadSystemInfoException shows
            // the error and shuts down.
            TaskRunner.Factory.Run(SystemInfo.GetSqlServersInNetwork, OnReadSystemInfoFinished, OnReadSystemInfoException);
        }

        /// <summary>
        /// Automatic process setup
        /// </summary>
        /// <param name="argParams">Automatic start parameters</param>
        /// <param name="automaticStartType">Automatic start type</param>
        private void AutoProcessSetup(string[] argParams, AutoExecutionType automaticStartType)
        {
            try
            {
                // The working directory becomes the parent of the first argument's folder. For a
                // bare name such as "BI4NAV" GetDirectoryName gives "", so the result is "..\",
                // the parent of the current directory.
                Environment.CurrentDirectory = Path.Combine(Path.GetDirectoryName(argParams[0]), @"..\");

                // Manage multiple screen or console outputs
                IntPtr hwnd = GetForegroundWindow();
                // Filled by GetWindowThreadProcessId with the owner process of the foreground
                // window.
                int processId;

                // Get the process ID from hwnd
                GetWindowThreadProcessId(hwnd, out processId);

                // Get the process with that process ID
                Process process = Process.GetProcessById(processId);

                // Check if the process is a console application
                if (process.ProcessName == "cmd")
                {
                    // When started from a command prompt, the process attaches to that console so
                    // later Console.Out writes, such as the help text, appear in it.
                    AttachConsole(process.Id);
                }

                // The configuration file sits in the parent of InstanceLocation: for
                // InstanceLocation "X\Y" it is "X\ConfigurationSettings.xml".
                this.configurationFileLocation = Path.Combine(Path.GetDirectoryName(this.InstanceLocation), "ConfigurationSettings.xml");
            }
            catch (Exception ex)
            {
                // Any failure in the setup prints the message and the help text to the console,
                // detaches from it, and ends the process with exit code 1.
                Console.Out.WriteLine("\n" + ex.Message + "\n");
                PrintConsoleHelp();
                FreeConsole();

                Environment.Exit(1);
                Current.Shutdown(1);
            }
        }

        /// <summary>
        /// DLL dom import to cover auto process with console output
        /// </summary>
        /// <returns>Foreground Window</returns>
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// DLL dom import to cover auto process with console output
        /// </summary>
        /// <param name="hWnd">Window handle pointer</param>
        /// <param name="lpdwProcessId">Out process id</param>
        /// <returns>Window</returns>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        /// <summary>
        /// DLL dom import to cover auto process with console output
        /// </summary>
        /// <param name="dwProcessId">Process id</param>
        /// <returns>Has console attached</returns>
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool AttachConsole(int dwProcessId);

        /// <summary>
        /// DLL dom import to cover auto process with console output
        /// </summary>
        /// <returns>Free all sonsole elements</returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeConsole();

        /// <summary>
        /// Tell if current user is administrator
        /// </summary>
        /// <returns>Is user admin</returns>
        private bool IsUserAdministrator()
        {
            bool isAdmin;
            try
            {
                WindowsIdentity user = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(user);
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            return isAdmin;
        }

        /// <summary>
        /// Get servers completed
        /// </summary>
        /// <param name="servers">List of servers</param>
        private void GetServersCompleted(List<string> servers)
        {
        }

        /// <summary>
        /// Print console help
        /// </summary>
        private void PrintConsoleHelp()
        {
            // Usage text written to the console; in the shown code it is printed only when
            // AutoProcessSetup fails.
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("\n\n\nRenveRex startup parameters scheme is following:");
            sb.AppendLine("");
            sb.AppendLine("");
            sb.AppendLine("1 - starting without switch initiates a legacy mode of process instance with or without specified processflow");
            sb.AppendLine("");
            sb.AppendLine("\t\t\tExample: RenveRex.exe BI4NAV");
            sb.AppendLine("\t\t\tExample: RenveRex.exe BI4NAV myDefaultProcessFlowName");
            sb.AppendLine("");
            sb.AppendLine("2 - starting with -d switch to initiate deploy");
            sb.AppendLine("");
            sb.AppendLine("\t\t\t -d  for deploying all levels at once (stage, warehouse, analytical)");
            sb.AppendLine("\t\t\t -dS for deploying only stage level");
            sb.AppendLine("\t\t\t -dW for deploying only DWH level ");
            sb.AppendLine("\t\t\t -dA for deploying only SSAS level ");
            sb.AppendLine("");
            sb.AppendLine("\t\t\tExample: RenveRex.exe -d BI4NAV ");
            sb.AppendLine("\t\t\tExample: RenveRex.exe -dS BI4NAV ");
            sb.AppendLine("");
            sb.AppendLine("3 - starting with -p switch to initiate process");
            sb.AppendLine("");
            sb.AppendLine("\t\t\t -p  for processing all levels at once (stage, warehouse, analytical)");
            sb.AppendLine("\t\t\t -pS for processing only stage level");
            sb.AppendLine("\t\t\t -pW for processing only DWH level ");
            sb.AppendLine("\t\t\t -pA for processing only SSAS level ");
            sb.AppendLine("");
            sb.AppendLine("\t\t\tExample: RenveRex.exe -p BI4NAV ");
            sb.AppendLine("\t\t\tExample: RenveRex.exe -pS BI4NAV ");
            sb.AppendLine("");

            Console.Out.WriteLine(sb.ToString());
        }

        /// <summary >
        /// On import satisfied
        /// </summary>
        public void OnImportsSatisfied()
        {
            // MEF calls this during InitializeParts once the imports are set. It registers the
            // view model locator under the resource key "Locator", so this happens before any
            // window is built.
            Resources.Add("Locator", AppRalreTo.GetViewModelLocator());
        }

        /// <summary>
        /// On read system exception
        /// </summary>
        /// <param name="res">Result exception</param>
        private void OnReadSystemInfoException(object res)
        {
            // A failed server scan is reported with the BI4 message of the exception and then ends
            // the GUI session.
            WindowMessage.ShowError((res as Exception).Message4BI(), AutoProcess, MessageBoxButton.OK);
            CloseApplication();
        }

        /// <summary>
        /// On read system info finished
        /// </summary>
        /// <param name="serversInNetwork">Servers in network</param>
        private void OnReadSystemInfoFinished(List<string> serversInNetwork)
        {
            try
            {
                // Chooses the first local SQL instance from the scanned list with the timeout from
                // the settings; ApplicationSettings is never null here because
                // InitConfigurationSettings always assigns it.
                SqlInstaceHelper.SetFirstSqlLocalInstance(serversInNetwork, ApplicationSettings.SQLDWHTimeOut);

                ServersInNetwork = serversInNetwork;

                // The window is created and handed to AppRalreTo together with the UI dispatcher
                // before its view model is requested and set as DataContext.
                MainWindowView = new MainWindow();
                AppRalreTo.MainWindow = MainWindowView;
                AppRalreTo.UiDispatcher = this.Dispatcher;

                (MainWindowView).DataContext = AppRalreTo.GetViewModel<MainWindowViewModel>();

                // close start screen
                startScreen.Close();
                MainWindowView.Show();
            }
            catch (System.Exception ex)
            {
                // A failure is logged to the robotic log only when an instance is open, and shown
                // in a message box only outside robotic mode; the application always shuts down
                // afterwards.
                if (AppRalreTo.IsInstanceOpen)
                    RoboticTestsHandler.InsertLog(AppRalreTo.Instance.Name, LogStepEnum.startruntime, LogTypeEnum.ERROR, ex.Message);

                if (RoboticTestsHandler.IsRoboticMode == false)
                    MessageBox.Show(ex.Message + Environment.NewLine + ex.StackTrace, "App.OnReadSystemInfoFinished", MessageBoxButton.OK, MessageBoxImage.Hand);
                CloseApplication();
            }
        }

        /// <summary>
        /// GetVersion
        /// </summary>
        /// <returns>Application version</returns>
        private string GetVersion(bool getRev)
        {
            try
            {
                // Reads the version of this executing assembly; any failure is rethrown as
                // BI4Exception ERROR_2 with the original as inner exception.
                Version appVersion = Assembly.GetExecutingAssembly().GetName().Version;

                if (getRev)
                {
                    return appVersion.Major.ToString() + "." + appVersion.Minor.ToString() + "." + appVersion.Build.ToString() + "." + appVersion.Revision.ToString();
                }
                else
                {
                    return appVersion.Major.ToString() + "." + appVersion.Minor.ToString() + "." + appVersion.Build.ToString();
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_2", "Can not read RenveRex version!\n" + ex.Message, ex, "App.GetVersion");
            }
        }

        /// <summary>
        /// Save log
        /// </summary>
        /// <param name="instance">RalreTo instance</param>
        /// <param name="saveInstanceLog">Save instance log</param>
        public void SaveLog(RalreTo instance, bool saveInstanceLog)
        {
            // Saving happens only when the flag is true. SaveInstance receives the flag by ref,
            // but because the parameter is passed by value here, any change it makes does not
            // reach the caller.
            if (saveInstanceLog)
            {
                FileHelper fileHelper = new FileHelper(null);
                fileHelper.SaveInstance(instance, ref saveInstanceLog);
            }
        }

        /// <summary>
        /// Unhanle post exception executed by ThreadRunner
        /// </summary>
        /// <param name="obj">Văriable object</param>
        private void OnUnhanledPostException(object obj)
        {
            // Shows the plain Message of the exception and then shuts the application down.
            MessageBox.Show((obj as Exception).Message, "Uncaught ThreadRunner Exception", MessageBoxButton.OK, MessageBoxImage.Hand);
            CloseApplication();
        }

        /// <summary>
        /// Close application from somewhere in the code
        /// </summary>
        public void CloseApplication()
        {
            // Goes through Application.Current, so it works from any code that holds the App
            // instance.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Unhandle exception in application
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">ExceptionEventArguments</param>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            string unhandledFolder = "Unhandled Exceptions";
            // Uses the open instance's folder when AppRalreTo, its Instance and InstancePath are
            // all set, otherwise the current directory, followed by "Unhandled Exceptions".
            string path = Path.Combine((AppRalreTo != null && AppRalreTo.Instance != null && AppRalreTo.Instance.InstancePath != null) ? AppRalreTo.Instance.InstancePath : Directory.GetCurrentDirectory(), unhandledFolder);
            string message = "Code: " + e.Exception.Code();
            message += "\nMessage: " + e.Exception.Message4BI();
            string stackTrace = e.Exception.StackTrace;

            // Marks the exception as handled so WPF does not end the application by default; each
            // branch below then decides what happens next.
            e.Handled = true;

            if (AutoProcess)
            {
                // The folder name changes here, but path is rebuilt only when an instance path
                // exists; otherwise path keeps the "Unhandled Exceptions" folder under the current
                // directory computed above.
                unhandledFolder = "Agent Job Unhandled Exceptions";

                if (AppRalreTo != null && AppRalreTo.Instance != null && AppRalreTo.Instance.InstancePath != null)
                    path = Path.Combine(AppRalreTo.Instance.InstancePath, unhandledFolder);

                // A BI4Exception is written to file unless its MethodName is this handler, which
                // is the name this handler gives the exceptions it throws below.
                if (e.Exception.IsBI4Exception() && (e.Exception as BI4Exception).MethodName != nameof(Application_DispatcherUnhandledException))
                    SaveUnhandledExceptions(message, stackTrace, path);
                if (e.Exception.IsBI4Exception())
                {
                    // In automatic mode the exception is always thrown again as ERROR_184,
                    // wrapping the original; BI4Exceptions keep their BI4 message, others their
                    // plain Message.
                    throw new BI4Exception("ERROR_184", e.Exception.Message4BI(), e.Exception, nameof(Application_DispatcherUnhandledException));
                }

                throw new BI4Exception("ERROR_184", e.Exception.Message, e.Exception, nameof(Application_DispatcherUnhandledException));
            }

            // In GUI mode the main window's instance folder is used when one is open, otherwise
            // the path from above.
            MainWindowViewModel mainWinVM = MainWindowView?.DataContext as MainWindowViewModel;
            if (mainWinVM != null)
            {
                if (mainWinVM.App != null && mainWinVM.App.Instance != null)
                    path = Path.Combine(mainWinVM.App.Instance.InstancePath, unhandledFolder);
            }

            // The file is written before the message box, so the details are saved even if the
            // dialog is never closed.
            SaveUnhandledExceptions(message, stackTrace, path);

            WindowMessage.ShowError("Unhandled exeception occured! Error detail description is saved in program or instance folder 'Unhandled exception'.\nRestart the program and please send the error detail to support@product-support.example", false, MessageBoxButton.OK);
        }

        /// <summary>
        /// Save unhandled exception
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="stackTrace">StackTrace</param>
        /// <param name="path">Path</param>
        private void SaveUnhandledExceptions(string message, string stackTrace, string path)
        {
            // Every catch below adds a reason to this text. In automatic mode it is thrown as
            // BI4Exception ERROR_35; in the GUI it is shown in a message box together with the
            // resource text for ERROR_35.
            string exceptionMessage = "Can not save unhandled exception(s) to file system!\n " + path + "\n";

            try
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                // Opens the file in append mode, so each exception adds a block headed by a
                // timestamp line to the same exceptions.exc file.
                TextWriter txtWriter = new StreamWriter(path + @"\exceptions.exc", true);
                txtWriter.WriteLine("-------------------" + DateTime.Now.ToString() + "-----------------------");
                txtWriter.WriteLine("Message: " + message);
                txtWriter.WriteLine("StackTrace: " + stackTrace);
                txtWriter.WriteLine("------------------------------------------");

                txtWriter.Close();
            }
            catch (System.Security.SecurityException ex)
            {
                exceptionMessage += "The caller does not have the required permission!";
                if (AutoProcess)
                    throw new BI4Exception("ERROR_35", exceptionMessage, ex, "App.SaveUnhandledExceptions");

                exceptionMessage += "\n" + ResourceMessages.Message("ERROR_35", "ERROR");
                System.Windows.MessageBox.Show(exceptionMessage, "ERROR", System.Windows.MessageBoxButton.OK);
            }
            catch (System.IO.PathTooLongException ex)
            {
                exceptionMessage += "The specified path, file name, or both exceed the system-defined maximum length(path: 248, file name:260)!";
                if (AutoProcess)
                    throw new BI4Exception("ERROR_35", exceptionMessage, ex, "App.SaveUnhandledExceptions");

                exceptionMessage += "\n" + ResourceMessages.Message("ERROR_35", "ERROR");
                System.Windows.MessageBox.Show(exceptionMessage, "ERROR", System.Windows.MessageBoxButton.OK);
            }
            catch (System.IO.IOException ex)
            {
                exceptionMessage += "Path includes an incorrect or invalid syntax for file name, directory name, or volume label syntax!";
                if (AutoProcess)
                    throw new BI4Exception("ERROR_35", exceptionMessage, ex, "App.SaveUnhandledExceptions");

                exceptionMessage += "\n" + ResourceMessages.Message("ERROR_35", "ERROR");
                System.Windows.MessageBox.Show(exceptionMessage, "ERROR", System.Windows.MessageBoxButton.OK);
            }
            catch (System.UnauthorizedAccessException ex)
            {
                exceptionMessage += "Access is denied";
                if (AutoProcess)
                    throw new BI4Exception("ERROR_35", exceptionMessage, ex, "App.SaveUnhandledExceptions");

                exceptionMessage += "\n" + ResourceMessages.Message("ERROR_35", "ERROR");
                System.Windows.MessageBox.Show(exceptionMessage, "ERROR", System.Windows.MessageBoxButton.OK);
            }
            catch (Exception ex)
            {
                if (AutoProcess)
                    throw new BI4Exception("ERROR_35", exceptionMessage, ex, "App.SaveUnhandledExceptions");

                exceptionMessage += "\n" + ResourceMessages.Message("ERROR_35", "ERROR");
                System.Windows.MessageBox.Show(exceptionMessage, "ERROR", System.Windows.MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Get automatic startup type from parameters
        /// </summary>
        /// <param name="argParams">Argument params</param>
        /// <returns>Automatic start type</returns>
        private AutoExecutionType GetAppStartModeFromParams(string[] argParams)
        {
            // Checks run in order: 3 arguments with "getservers" second give getservers, and with
            // "writeback" second give writeback; 4 or more always give robotictest; 3 with
            // "deployprocess" third give deployprocess; any other 1 to 3 give runinstance; none
            // gives startgui. Comparisons are case-sensitive against the enum names.
            if (argParams.Count() == 3 && argParams[1].Equals(AutoExecutionType.getservers.ToString()))
            {
                return AutoExecutionType.getservers;
            }
            else if (argParams.Count() == 3 && argParams[1].Equals(AutoExecutionType.writeback.ToString()))
            {
                return AutoExecutionType.writeback;
            }
            else if (argParams.Count() > 3) //must be before ssas set
            {
                // This check comes before deployprocess so that any call with four or more
                // arguments is robotic, whatever the third argument is.
                return AutoExecutionType.robotictest;
            }
            else if (argParams.Count() == 3 && argParams[2].Equals(AutoExecutionType.deployprocess.ToString()))
            {
                return AutoExecutionType.deployprocess;
            }
            else if (argParams.Count() > 0)
            {
                return AutoExecutionType.runinstance;
            }

            return AutoExecutionType.startgui;
        }

        /// <summary>
        /// Set auto process properties
        /// </summary>
        /// <param name="argParams">Argument params</param>
        /// <param name="automaticStartType">Automatic start type</param>
        private void SetAutoProcessProperties(string[] argParams, AutoExecutionType automaticStartType)
        {
            // The automatic modes set AutoProcess and resolve the instance from the first
            // argument. This runs outside any try block, so an ArgumentException from the parse
            // leaves Application_Startup.
            switch (automaticStartType)
            {
                case AutoExecutionType.runinstance:
                case AutoExecutionType.deployprocess:
                case AutoExecutionType.getservers:
                case AutoExecutionType.writeback:
                    AutoProcess = true;
                    this.ParseInstanceLocationFromParam(argParams[0], automaticStartType);
                    break;
                case AutoExecutionType.startgui:
                case AutoExecutionType.robotictest:
                    AutoProcess = false;
                    break;
            }
        }

        /// <summary>
        /// Parse instance location from param
        /// </summary>
        /// <param name="instanceLocationParam">Instance location parameter</param>
        /// <param name="automaticStartType">Automatic start type</param>
        private void ParseInstanceLocationFromParam(string instanceLocationParam, AutoExecutionType automaticStartType)
        {
            // For a bare name such as "BI4NAV", GetDirectoryName gives "", so the location falls
            // back to the parent of the current directory joined with the name, P\BI4NAV, and the
            // file becomes P\BI4NAV\BI4NAV.bi4ax.
            this.InstanceLocation = Path.GetDirectoryName(instanceLocationParam);

            if (string.IsNullOrEmpty(InstanceLocation))
                this.InstanceLocation = Path.Combine(Path.GetDirectoryName(Directory.GetCurrentDirectory()), instanceLocationParam);

            instanceFileLocation = Path.Combine(InstanceLocation, instanceLocationParam);

            // The extension is added only when the name does not already end with ".bi4ax".
            if (!instanceFileLocation.EndsWith(".bi4ax"))
                instanceFileLocation += ".bi4ax";

            // Checked after the fallback, so it fails only when the fallback also gives an empty
            // location.
            if (string.IsNullOrEmpty(InstanceLocation))
                throw new ArgumentException(string.Format("\n\nERROR: Instance location does not exist!\nProvided instance name parameter: '{0}'\nAutomatic start type: '{1}'", instanceLocationParam, automaticStartType));
        }

        /// <summary>
        /// Parse write back json to object
        /// </summary>
        /// <param name="argParams">Arguments</param>
        /// <returns>Class object</returns>
        private WriteBackData ParseWriteBackJsontoObject(string[] argParams)
        {
            // Needs at least three arguments; the third is the path of the JSON file.
            if (argParams.Count() < 3)
                throw new BI4Exception("ERROR_1", "Missing third parameter: 'writeback json file path'", null, "App.Application_Startup");

            string pathOfDataUpdateJson = argParams[2];

            if (string.IsNullOrEmpty(pathOfDataUpdateJson))
                throw new BI4Exception("ERROR_1", "Empty third parameter: 'writeback json file path'", null, "App.Application_Startup");

            WriteBackData writeBackData = new WriteBackData();

            // The whole file is read and deserialized at once. A JSON value of null gives a null
            // result, which the caller checks before using it.
            using (StreamReader streamReader = new StreamReader(pathOfDataUpdateJson))
            {
                string dataNode = streamReader.ReadToEnd();
                writeBackData = JsonConvert.DeserializeObject<WriteBackData>(dataNode);
            }

            return writeBackData;
        }
    }
}
