using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RenveRex.Utility.LoggerService
{
    /// <summary>
    /// Logging contract that raises events for errors, warnings, info and progress, and exposes two
    /// message histories.
    /// </summary>
    public interface ILoggerService
    {
        bool AutoProcess { get; set; }
        void ClearHistory();
        void ClearUIHistory();
        void DeleteAgentLog();

        //
        // Summary:
        //     Occurs when an error message is logged.
        event LogMessagePostedHandler ErrorLoggedEvent;

        //
        // Summary:
        //     Occurs when an information message is logged.
        event LogMessagePostedHandler InfoLoggedEvent;

        bool IsUpdated { get; set; }

        LogErrorMessage LogError(string code, string message4BI = "", string stackTrace = "");
        LogErrorMessage LogErrorWithParams(string code, params string[] parameters);
        /// <summary>
        /// The optional parameters come before params, so passing parameters requires both strings
        /// first. For example, LogFullError("c", "a", "b") sets message4BI to "a" and stackTrace to
        /// "b", with no parameters.
        /// </summary>
        LogErrorMessage LogFullError(string code, string message4BI = "", string stackTrace = "", params string[] parameters);
        /// <summary>
        /// A string second argument binds to this params overload. A bool second argument binds to
        /// the useProgress overloads.
        /// </summary>
        void LogInfo(string code, params string[] parameters);
        void LogInfo(string code, bool useProgress = true);
        void LogInfo(string code, bool useProgress, params string[] parameters);

        void LogMessage(object param);

        //
        // Summary:
        //     Logs the progress on the first information message available. Ensure that information
        //     message is logged prior progress.
        //
        // Parameters:
        //   progressPercentage:
        //     The percentage of the progress. 0 to 100 or -1 means "looping".
        void LogProgress(double progressPercentage);
        void LogProgress(int val, int maxVal);

        //
        // Summary:
        //     Logs a warning.
        //
        // Parameters:
        //   code:
        //     The warning code.
        //
        // Returns:
        //     The logged message.
        string LogWarning(string code);

        //
        // Summary:
        //     Logs a warning.
        //
        // Parameters:
        //   code:
        //     The error code.
        string LogWarning(string code, params string[] parameters);

        //
        // Summary:
        //     Gets or sets the message history. This is the backup copy of logged messages.
        IList<LogMessage> MessageHistory { get; set; }

        /// <summary>
        /// A BI4ObservableCollection can be assigned here, since it derives from
        /// ObservableCollection.
        /// </summary>
        ObservableCollection<LogMessage> MessageHistoryUIWindow { get; set; }

        /// <summary>
        /// A string argument binds to the string overloads rather than ShowError(object). A lone
        /// code picks the overload without params, and the same holds for ShowWarning.
        /// </summary>
        string ShowError(object param);
        string ShowError(string code);
        string ShowError(string code, params string[] param);

        string ShowWarning(string code);
        string ShowWarning(string code, params string[] param);

        //Occures when an UI (set outside) is to be updated
        event CollectionChangedEventHandler UpdateLoggerMessageCollection;
        //
        // Summary:
        //     Occurs when a progress message is logged.
        event ProgressMessagePostedHandler UpdateProgressMessage;

        //
        // Summary:
        //     Occurs when a progress percentage is logged.
        event ProgressPercentagePostedHandler UpdateProgressPercentage;

        //
        // Summary:
        //     Occurs when a warning message is logged.
        event LogMessagePostedHandler WarningLoggedEvent;
    }

    //
    // Summary:
    //     Represents the method that handles an event that carries log message data.
    //
    // Parameters:
    //   message:
    //     The log message.
    public delegate void LogMessagePostedHandler(LogMessage message);
    //
    // Summary:
    //     Represents the method that handles an event that carries progress message data.
    //
    // Parameters:
    //   message:
    //     The progress message.
    public delegate void ProgressMessagePostedHandler(string message);
    //
    // Summary:
    //     Represents the method that handles an event that carries progress percentage
    //     data.
    //
    // Parameters:
    //   progressPercentage:
    //     The progress percentage.
    public delegate void ProgressPercentagePostedHandler(double progressPercentage);
    //
    /// <summary>
    /// This delegate is used on ILoggerService when something needs to be reported on UI when CollectionChange event occurs
    /// </summary>
    /// <param name="logMessage"></param>
    public delegate void CollectionChangedEventHandler(LogMessage logMessage);
}
