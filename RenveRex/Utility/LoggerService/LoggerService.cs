/*
 * Turns message codes into LogMessage objects through MessageService and inserts each one at the
 * front of MessageHistory. It then either appends the message to an agent log file or raises
 * events for subscribers, depending on AutoProcess. When AutoProcess is false, messages are also
 * queued onto the WPF dispatcher into a capped UI collection. MessageHistory serializes to XML
 * with one element name per message type. The class is exported to MEF under a contract name and
 * under the ILoggerService type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using RenveRex.Utility.Exceptions;
using System.Xml.Serialization;

namespace RenveRex.Utility.LoggerService
{
    [Export("LoggerService")]
    [Export(typeof(ILoggerService))]
    [Export("LoggerService", typeof(ILoggerService))]
    [XmlRoot("Logger")]
    public class LoggerService : ViewModelBase<LoggerService>, ILoggerService
    {
        #region Events
        public event LogMessagePostedHandler ErrorLoggedEvent;
        public event LogMessagePostedHandler InfoLoggedEvent;
        public event LogMessagePostedHandler WarningLoggedEvent;
        public event CollectionChangedEventHandler UpdateLoggerMessageCollection;
        public event ProgressMessagePostedHandler UpdateProgressMessage;
        public event ProgressPercentagePostedHandler UpdateProgressPercentage;
        #endregion

        #region Properties
        /// <summary>
        /// Each concrete message type gets its own element name, so XmlSerializer can rebuild the
        /// right subtype when reading the list back.
        /// </summary>
        [XmlArray("messages")]
        [XmlArrayItem(Type = typeof(LogErrorMessage), ElementName = "errorMessage")]
        [XmlArrayItem(Type = typeof(LogInfoMessage), ElementName = "infoMessage")]
        [XmlArrayItem(Type = typeof(LogWarningMessage), ElementName = "warningMessage")]
        public IList<LogMessage> MessageHistory { get; set; }

        /// <summary>
        /// Excluded from XML. It mirrors recent messages for display, is changed only through the
        /// dispatcher, and holds at most 2001 entries.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<LogMessage> MessageHistoryUIWindow { get; set; }

        protected MessageService messageService;
        /// <summary>
        /// Built once in Initialize and reused for every dispatcher insert into
        /// MessageHistoryUIWindow.
        /// </summary>
        protected Action<LogMessage> addMessageToCollectionAction = null;
        private bool isUpdated = false;

        public bool IsUpdated
        {
            get { return isUpdated; }
            set
            {
                isUpdated = value;
                OnPropertyChanged("IsUpdated");
            }
        }

        /// <summary>
        /// Supplied by MEF. When true, log calls write to the agent file and skip the events and
        /// the UI list.
        /// </summary>
        [Import("AutoProcess")]
        public bool AutoProcess { get; set; }

        /// <summary>
        /// Supplied by MEF. It is the folder for RenveRexAgentLog.txt, which AgentLog and
        /// DeleteAgentLog both combine with the file name.
        /// </summary>
        [Import("InstanceLocation")]
        protected string InstanceLocation { get; set; }

        #endregion
        protected void Initialize(MessageService ms = null)
        {
            // The constructor that takes a MessageService assigns the field before calling here,
            // so a new service is created only when none was given.
            if (ms == null)
            {
                messageService = new MessageService();
            }
            MessageHistory = new SafeObservable<LogMessage>();
            MessageHistoryUIWindow = new ObservableCollection<LogMessage>();
            addMessageToCollectionAction = lmessage =>
            {
                if ((MessageHistoryUIWindow != null) && (lmessage != null))
                {
                    // New entries go in at index 0, so the oldest sits at the end. With 2001
                    // entries one is removed before inserting, so the count never goes above 2001.
                    if (MessageHistoryUIWindow.Count > 2000)
                    {
                        MessageHistoryUIWindow.RemoveAt(MessageHistoryUIWindow.Count - 1);
                    }
                    MessageHistoryUIWindow.Insert(0, lmessage);
                }
            };
        }
        private object locker = new object();
        public LoggerService()
        {
            Initialize();
        }
        public LoggerService(MessageService ms)
        {
            this.messageService = ms;
            Initialize(ms);
        }

        #region Methods
        #region Log Info
        /// <summary>
        /// Events fire only when AutoProcess is false, in this order: collection update, then
        /// progress text if useProgress is set, then InfoLoggedEvent.
        /// </summary>
        public void LogInfo(string code, bool useProgress, params string[] parameters)
        {
            LogMessage logMessage = messageService.GetInfo(code, parameters);
            MessageHistory.Insert(0, logMessage);
            InsertMessageToUIWindow(logMessage);

            if (AutoProcess)
            {
                AgentLog(logMessage);
            }
            else
            {
                if (UpdateLoggerMessageCollection != null) UpdateLoggerMessageCollection(logMessage);
                if (useProgress) if (UpdateProgressMessage != null) UpdateProgressMessage(logMessage.MainMessage);
                if (InfoLoggedEvent != null) InfoLoggedEvent(logMessage);
            }
        }

        public void LogInfo(string code, bool useProgress = true)
        {
            // Passing null as the params argument hands MessageService a null array, not an empty
            // one.
            LogInfo(code, useProgress, null);
        }
        public void LogInfo(string code, params string[] parameters)
        {
            LogInfo(code, true, parameters);
        }
        #endregion

        #region Log Warnings
        /// <summary>
        /// Returns the warning's MainMessage for display, or an empty string under AutoProcess.
        /// </summary>
        public string LogWarning(string code, params string[] parameters)
        {
            LogMessage logMessage = messageService.GetWarning(code, parameters);
            MessageHistory.Insert(0, logMessage);
            InsertMessageToUIWindow(logMessage);

            if (AutoProcess)
            {
                AgentLog(logMessage);
                return "";
            }
            else
            {
                if (UpdateLoggerMessageCollection != null) UpdateLoggerMessageCollection(logMessage);
                if (WarningLoggedEvent != null) WarningLoggedEvent(logMessage);
                return logMessage.MainMessage;
            }
        }
        public string LogWarning(string code)
        {
            return LogWarning(code, null);
        }
        #endregion

        #region Log Errors
        /// <summary>
        /// Returns the message as LogErrorMessage. It returns null under AutoProcess, or when
        /// MessageService produced another LogMessage type.
        /// </summary>
        public LogErrorMessage LogFullError(string code, string message4BI = "", string stackTrace = "", params string[] parameters)
        {
            LogMessage logMessage = messageService.GetError(code, message4BI, stackTrace, parameters);
            MessageHistory.Insert(0, logMessage);
            InsertMessageToUIWindow(logMessage);

            if (AutoProcess)
            {
                AgentLog(logMessage);
                return null;
            }
            else
            {
                if (UpdateLoggerMessageCollection != null) UpdateLoggerMessageCollection(logMessage);
                if (ErrorLoggedEvent != null) ErrorLoggedEvent(logMessage);
                return (logMessage as LogErrorMessage);
            }
        }

        public LogErrorMessage LogError(string code, string message4BI = "", string stackTrace = "")
        {
            return LogFullError(code, message4BI, stackTrace, null);
        }
        /// <summary>
        /// Follows the same flow as LogFullError with empty detail and stack trace, so the
        /// parameters can follow the code directly.
        /// </summary>
        public LogErrorMessage LogErrorWithParams(string code, params string[] parameters)
        {
            LogMessage logMessage = messageService.GetError(code, "", "", parameters);
            MessageHistory.Insert(0, logMessage);
            InsertMessageToUIWindow(logMessage);

            if (AutoProcess)
            {
                AgentLog(logMessage);
                return null;
            }
            else
            {
                if (UpdateLoggerMessageCollection != null) UpdateLoggerMessageCollection(logMessage);
                if (ErrorLoggedEvent != null) ErrorLoggedEvent(logMessage);
                return (logMessage as LogErrorMessage);
            }
        }
        #endregion

        #region Log Progress
        protected int CalculatePercentage(int val, int maxVal)
        {
            try
            {
                // A zero or negative maximum returns 0 instead of dividing.
                if (maxVal <= 0) return 0;
                // Math.Round uses banker's rounding. 3 of 8 is 37.5 and rounds to 38, while 1 of 8
                // is 12.5 and rounds to 12.
                return (int)Math.Round((double)val / maxVal * 100d);
            }
            catch
            {
                return 0;
            }
        }
        public void LogProgress(int val, int maxVal)
        {
            if (UpdateProgressPercentage != null) UpdateProgressPercentage(this.CalculatePercentage(val, maxVal));
        }
        /// <summary>
        /// The value is passed on as is, with no scaling or clamping.
        /// </summary>
        public void LogProgress(double progressPercentage)
        {
            if (UpdateProgressPercentage != null) UpdateProgressPercentage(progressPercentage);
        }
        #endregion

        #region Log Object
        /// <summary>
        /// Only exceptions are logged. A code containing "ERROR_" goes to LogError and one
        /// containing "WARNING_" goes to LogWarning. A code with neither is dropped, and one
        /// containing both is logged twice.
        /// </summary>
        public void LogMessage(Object param)
        {
            if (param.IsException())
            {
                string code = (param as Exception).Code();
                if (code.Contains("ERROR_")) LogError(code, (param as Exception).Message4BI(), ExceptionExtension.StackTrace(param as Exception));
                if (code.Contains("WARNING_")) LogWarning(code);
            }
        }
        #endregion

        #region Show Object
        /// <summary>
        /// Logs an error in every branch and returns the text it logged. Null uses code ERROR_6a, a
        /// non-exception uses ERROR_6b, and an exception uses its own code and Message4BI.
        /// </summary>
        public string ShowError(Object param)
        {
            string error = string.Empty;
            if (param.IsNull())
            {
                error = "ERROR_6a Exception parameter is null!";
                LogError("ERROR_6a", error);
                return error;
            }
            else if (param.IsException())
            {
                error = (param as Exception).Message4BI();
                LogError((param as Exception).Code(), (param as Exception).Message4BI(), ExceptionExtension.StackTrace(param as Exception));
                return error;
            }
            else
            {
                error = "ERROR_6b Unknown exception parameter!";
                LogError("ERROR_6b", error);
                return error;
            }
        }
        #endregion

        #region Show Warning
        public string ShowWarning(string code)
        {
            return this.ShowWarning(code, null);
        }
        public string ShowWarning(string code, params string[] param)
        {
            string warning = string.Empty;
            // A blank code still records a warning with an empty code, but the caller gets a fixed
            // text instead of a warning message.
            if (string.IsNullOrWhiteSpace(code))
            {
                warning = "Code parameter is null!";
                LogWarning(string.Empty);
                return warning;
            }
            else
            {
                warning = LogWarning(code, param);
                return warning;
            }
        }
        #endregion

        #region ShowError
        public string ShowError(string code)
        {
            return ShowError(code, null);
        }
        public string ShowError(string code, params string[] param)
        {
            string error = string.Empty;
            // A blank code records an error with an empty code and a fixed detail text, and the
            // same text is returned.
            if (string.IsNullOrWhiteSpace(code))
            {
                error = "Code parameter is null!";
                LogError(string.Empty, "Code parameter is null!");
                return error;
            }
            else
            {
                LogErrorMessage message = LogErrorWithParams(code, param);
                return error;
            }
        }
        #endregion

        #region MessageHistory
        public virtual void InsertMessageToUIWindow(LogMessage lmessage)
        {
            try
            {
                // BeginInvoke queues the insert on the UI thread, so the logging thread does not
                // wait and the collection is only changed there.
                if (!AutoProcess)
                {
                    Application.Current.Dispatcher.BeginInvoke(addMessageToCollectionAction, lmessage);
                }
            }
            catch (Exception e)
            {
                // Without a WPF Application, Application.Current is null and the resulting
                // exception ends up here, so the log call itself still completes.
                Console.Out.WriteLine(e.Message);
                Console.Out.WriteLine(e.StackTrace);
            }
        }
        #endregion

        #region Agent Logs
        /// <summary>
        /// Appends a timestamped block with type, main message and optional detail to
        /// RenveRexAgentLog.txt, creating the file if it does not exist.
        /// </summary>
        protected void AgentLog(LogMessage message)
        {
            String fileName = string.Empty;
            try
            {
                // The path is computed first so the catch blocks can report it even when opening
                // the writer fails.
                fileName = System.IO.Path.Combine(InstanceLocation, "RenveRexAgentLog.txt");
                TextWriter tw = new StreamWriter(System.IO.Path.Combine(InstanceLocation, "RenveRexAgentLog.txt"), true);

                tw.WriteLine("-----------------" + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss") + "-------------------");
                tw.WriteLine("Type: " + message.TypeString);
                tw.WriteLine("Message: " + message.MainMessage);

                // The detail line is written only when a detail exists and its description is not
                // empty.
                if ((message.DetailMessage != null) && (message.DetailMessage.Description != string.Empty))
                    tw.WriteLine("Detail message: " + message.DetailMessage.Description);

                tw.WriteLine("--------------------------");
                tw.Close();
            }
            catch (ArgumentException ex)
            {
                // A null or invalid InstanceLocation makes Path.Combine throw an
                // ArgumentException, reported as ERROR_189. Access denial becomes ERROR_191, and
                // any other failure is also ERROR_189.
                throw new LoggerServiceException("ERROR_189", ex.Message4BI(),
                    fileName, ex, "LoggerService.AgentLog");
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new LoggerServiceException("ERROR_191", ex.Message4BI(),
                    fileName, ex, "LoggerService.AgentLog");
            }
            catch (Exception ex)
            {
                throw new LoggerServiceException("ERROR_189", ex.Message4BI(),
                    fileName, ex, "LoggerService.AgentLog");
            }
        }
        public void DeleteAgentLog()
        {
            try
            {
                // File.Delete does not throw when the file is simply absent, but a missing
                // directory does.
                File.Delete(System.IO.Path.Combine(InstanceLocation, "RenveRexAgentLog.txt"));
            }
            //Note!!! SecurityException not included because it is not thrown explicitly
            catch (System.IO.DirectoryNotFoundException)
            {
                // DirectoryNotFoundException derives from IOException, so this catch must come
                // first to get its own code. Under AutoProcess, LogError writes to the agent log
                // in the same folder.
                LogError("ERROR_192");
            }
            catch (System.IO.IOException)
            {
                LogError("ERROR_193");
            }
            catch (UnauthorizedAccessException)
            {
                LogError("ERROR_194");
            }
        }
        #endregion

        public void ClearHistory()
        {
            lock (locker)
            {
                // The list is replaced rather than cleared, so any code holding the old collection
                // keeps its entries. The change notification lets bindings switch to the new list.
                this.MessageHistory = new SafeObservable<LogMessage>();
                OnPropertyChanged("MessageHistory");
            }
        }

        public void ClearUIHistory()
        {
            try
            {
                // Clearing goes through the dispatcher like inserts do, so it runs after any
                // inserts already queued at the same priority.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    MessageHistoryUIWindow.Clear();
                }));
            }
            catch (Exception ex)
            {
                Console.Out.WriteLine(ex.Message);
                Console.Out.WriteLine(ex.StackTrace);
            }
        }
        #endregion
    }
}
