/*
 * Holds the outcome of one action: a success flag, an optional target name, info or warning text,
 * error text and an exception. GetMessage, GetShortMessage and GetResultType all rank these in the
 * same order: exception first, then warning, then info, then the success flag. They return a long
 * message, a short label from the ShortMessages table, or a MessageType. Setting a non-null
 * Exception forces Success to false, and subclasses change the labels by overriding ShortMessages
 * and the report titles. CreateErrorLog passes the result to FileHelper and stores the path it
 * returns in ErrorLogPath.
 */
using RenveRex.Utility.Enums;
using RenveRex.Utility.FileManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RenveRex.Utility.ActionResultReporting
{
    public class ActionResult : IActionResult
    {
        private Exception _exception;
        public virtual string REPORT_TITLE => "Results";
        public virtual string ERROR_REPORT_TITLE => "Error";
        public bool Success { get; set; }

        public Exception Exception
        {
            get => _exception;
            // Setting an exception always marks the result failed, but setting null leaves Success
            // as it was, so clearing an exception does not restore success.
            set
            {
                _exception = value;

                if (value != null)
                {
                    Success = false;
                }
            }
        }

        public string Target { get; set; }
        public string Info { get; set; }
        public string Warning { get; set; }

        public string Error
        {
            // A text set explicitly wins over the exception message, and either source is capped
            // at 500 characters.
            get
            {
                string error;

                if (!string.IsNullOrEmpty(_error))
                {
                    error = _error;
                }
                else
                {
                    if (this.Exception == null || string.IsNullOrEmpty(this.Exception.Message))
                        return "";

                    error = this.Exception.Message;
                }

                // Example: a 600-character message keeps its first 500 characters plus a newline
                // and "...", so callers get 504 characters.
                if (error.Length > 500)
                {
                    error = error.Substring(0, 500);
                    error += "\n...";
                }
                return error;
            }
            set
            {
                _error = value;
            }
        }

        /// <summary>
        /// Only CreateErrorLog assigns this, so it stays null until a log has been written for this
        /// result.
        /// </summary>
        public string ErrorLogPath { get; private set; }
        /// <summary>
        /// Only the exception constructor sets this flag; CreateErrorLog passes it on to
        /// FileHelper.
        /// </summary>
        bool _isExceptionUnhandled = false; // this is when exception is not handled with using try and catch block
        string _error = null;

        /// <summary>
        /// Each instance builds its own table, so SetShortMessage on one result does not change the
        /// labels of other results.
        /// </summary>
        protected virtual Dictionary<string, string> ShortMessages { get; set; } = new Dictionary<string, string>
        {
            { "SUCCESS_MESSAGE", "Success" },
            { "INFO_MESSAGE", "Please note" },
            { "WARNING_MESSAGE", "Warning!" },
            { "ERROR_MESSAGE", "Error!" },
            { "FAILURE_MESSAGE", "Failure" },
            { "UNKNOWN_MESSAGE", "Unknown" }
        };

        public ActionResult(bool success = true)
        {
            this.Success = success;
        }

        public ActionResult(Exception exception, bool isUnhandled = false)
        {
            this.Success = false;
            this.Exception = exception;
            _isExceptionUnhandled = isUnhandled;
        }

        /// <summary>
        /// Exception is assigned after Success, so a non-null exception overrides the flag: new
        /// ActionResult(true, "db", ex) ends with Success false.
        /// </summary>
        public ActionResult(bool success, string target, Exception exception = null)
        {
            this.Success = success;
            this.Target = target;
            this.Exception = exception;
        }

        /// <summary>
        /// Used for type == w (warning) and type == i (info)
        /// </summary>
        /// <param name="type"></param>
        /// <param name="message"></param>
        /// <param name="success"></param>
        /// <param name="target"></param>

        public ActionResult(string type, string message, bool success = true, string target = "")
        {
            // An empty or unrecognised type returns early, which leaves Success at its default
            // false and Target unset.
            if (string.IsNullOrEmpty(type)) { return; }

            switch (type.ToLower())
            {
                case "w":
                    this.Warning = message;
                    break;

                case "i":
                    this.Info = message;
                    break;

                default:
                    return;
            }

            this.Success = success;
            this.Target = target;
        }

        /// <summary>
        /// Used for creating ActionResult from list of ActionResults
        /// </summary>
        /// <param name="resultGroup"></param>
        /// <param name="groupTarget"></param>
        public ActionResult(List<IActionResult> resultGroup, string groupTarget)
        {
            // The first exception found in the group becomes this result's exception, which makes
            // Success false until it is recomputed below.
            this.Exception = resultGroup.FirstOrDefault(x => x?.Exception != null)?.Exception;

            // An explicit Error is copied only when no member has an exception; otherwise the
            // Error getter falls back to the copied exception's message.
            if (resultGroup.All(x => x?.Exception == null) &&
                resultGroup.Any(x => !string.IsNullOrEmpty(x?.Error)))
                this.Error = resultGroup.FirstOrDefault(x => !string.IsNullOrEmpty(x?.Error)).Error;

            this.Warning = resultGroup.FirstOrDefault(x => x?.Exception != null)?.Warning;
            this.Info = resultGroup.FirstOrDefault(x => x?.Exception != null)?.Info;
            this.Info = resultGroup.FirstOrDefault(x => x?.Exception != null)?.Info;

            // Success is recomputed last, overriding what the Exception setter did. A null member
            // counts as a failure, and an empty group gives true.
            this.Success = resultGroup.All(x => x != null && x.Success);
            this.Target = groupTarget;
        }

        /// <summary>
        /// This method returns programmed message based on what action was taken
        /// and what is behind action.
        /// </summary>
        /// <returns></returns>
        public string GetMessage()
        {
            // An exception outranks any warning or info text, and the final branch shows the error
            // text for a failed result; this is "" when nothing was set.
            if (this.Exception != null)
            {
                return this.Error;
            }
            else if (!string.IsNullOrEmpty(this.Warning))
            {
                return this.Warning;
            }
            else if (!string.IsNullOrEmpty(this.Info))
            {
                return this.Info;
            }
            else
            {
                return this.Success ? ShortMessages["SUCCESS_MESSAGE"] : this.Error;
            }
        }

        public string GetShortMessage()
        {
            if (this.Exception != null)
            {
                return ShortMessages["ERROR_MESSAGE"];
            }
            else if (!string.IsNullOrEmpty(this.Warning))
            {
                return ShortMessages["WARNING_MESSAGE"];
            }
            else if (!string.IsNullOrEmpty(this.Info))
            {
                return ShortMessages["INFO_MESSAGE"];
            }
            else
            {
                return this.Success ? ShortMessages["SUCCESS_MESSAGE"] : ShortMessages["FAILURE_MESSAGE"];
            }
        }

        /// <summary>
        /// Keys are matched case-insensitively, either as the full name or as a one-letter alias;
        /// any other key is ignored. Through the virtual property, the write goes into a subclass's
        /// table when one overrides it.
        /// </summary>
        public void SetShortMessage(string key, string value)
        {
            switch (key.ToUpper())
            {
                case "SUCCESS_MESSAGE":
                case "S":
                    this.ShortMessages["SUCCESS_MESSAGE"] = value;
                    break;
                case "INFO_MESSAGE":
                case "I":
                    this.ShortMessages["INFO_MESSAGE"] = value;
                    break;
                case "WARNING_MESSAGE":
                case "W":
                    this.ShortMessages["WARNING_MESSAGE"] = value;
                    break;
                case "ERROR_MESSAGE":
                case "E":
                    this.ShortMessages["ERROR_MESSAGE"] = value;
                    break;
                case "FAILURE_MESSAGE":
                case "F":
                    this.ShortMessages["FAILURE_MESSAGE"] = value;
                    break;
                case "UNKNOWN_MESSAGE":
                case "U":
                    this.ShortMessages["UNKNOWN_MESSAGE"] = value;
                    break;
            }
        }

        public MessageType GetResultType()
        {
            if (this.Exception != null)
            {
                return MessageType.ERROR;
            }
            else if (!string.IsNullOrEmpty(this.Warning))
            {
                return MessageType.WARNING;
            }
            else if (!string.IsNullOrEmpty(this.Info))
            {
                return MessageType.INFO;
            }

            // A failure with no exception, warning or info still maps to ERROR, and CRITICAL_ERROR
            // is never produced here.
            return this.Success ? MessageType.SUCCESS : MessageType.ERROR;
        }

        public string GetDetailedExceptionMessage()
        {
            string hashes = "#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#-#";

            // Without an exception the result is an empty string, not a framed block.
            if (Exception == null || Exception.Message == null)
                return "";

            StringBuilder sbMessage = new StringBuilder();

            sbMessage.Append(hashes + "\r\n\r\nException:\r\n\r\n" + Exception.Message + "\r\n\r\n" + hashes + "\r\n\r\nStack trace:\r\n\r\n" + Exception.StackTrace + "\r\n\r\n");

            Exception innerException = Exception;
            // Walks the inner-exception chain and appends a framed message and stack trace for
            // each level. The self-reference check stops the loop if an exception is its own inner
            // exception.
            while (innerException.InnerException != null)
            {
                if (innerException == innerException.InnerException) break;
                innerException = innerException.InnerException;
                sbMessage.Append(hashes + "\r\n\r\nInner exception:\r\n\r\n" + innerException.Message + "\r\n\r\n" + hashes + "\r\n\r\nInner exception stack trace:\r\n\r\n" + innerException.StackTrace + "\r\n\r\n");
            }

            sbMessage.Append(hashes);

            return sbMessage.ToString();
        }

        public void CreateErrorLog(string instancePath)
        {
            FileHelper fileHelper = new FileHelper(instancePath);
            // The returned path also decides whether ReportDialog enables the expander of a result
            // that has no message text.
            ErrorLogPath = fileHelper.CreateErrorLogForActionResult(this, _isExceptionUnhandled);
        }
    }
}
