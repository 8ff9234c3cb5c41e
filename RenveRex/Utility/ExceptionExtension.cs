/*
 * Helpers for inspecting and formatting exceptions for logging. DetailMessage, Message4BI on
 * Exception, Code and StackTrace walk InnerException from the outermost exception to the
 * innermost. Wherever one of these methods meets a type that IsBI4Exception recognizes, it takes
 * that exception's IBI4Exception value, so the innermost such exception wins. The typed Message4BI
 * overloads format framework exceptions into labelled lines. Being extension methods, they are
 * picked by the static type at the call site, so an SqlException held in an Exception variable
 * goes to the chain-walking overload instead. IsCritical, IsAmoSqlException and
 * AnalysisExceptionCancelByUser classify one exception by its type or message text.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using RenveRex.Utility.Exceptions;
using Microsoft.CSharp.RuntimeBinder;
using System.Management;
using System.Runtime.Serialization;

namespace RenveRex.Utility
{
    public static class ExceptionExtension
    {
        /// <summary>
        /// Dohvaca message iz inner exception ako ga ima
        /// </summary>
        /// <param name="exc">Exception</param>
        public static string DetailMessage(this Exception exc)
        {
            string message = string.Empty;
            while (true)
            {
                // Keeps descending until an exception has no inner exception, so only the
                // innermost message is returned; for example, "Load failed" wrapping "File
                // missing" yields "File missing".
                if (exc.InnerException != null)
                {
                    exc = exc.InnerException;
                    continue;
                }
                else
                {
                    message = exc.Message;
                    break;
                }

            }
            return message;
        }
        /// <summary>
        /// Dohvacanje message-a iz BI4 exception-a od zadnjeg prema prvom
        /// </summary>
        /// <param name="exc">Exception</param>
        public static string Message4BI(this Exception exc)
        {
            string detailMessage = string.Empty;
            string message = string.Empty;
            for (; ; )
            {
                // This branch and the else branch classify the same way; this one also steps down
                // to the inner exception. Each BI4 exception overwrites message and each other
                // exception overwrites detailMessage, so after the walk each holds the value from
                // the innermost exception of its kind.
                if (exc != null && exc.InnerException != null)
                {
                    if (IsBI4Exception(exc))
                    {
                        // The null check leaves message unchanged for a recognized type that does
                        // not implement IBI4Exception.
                        var ex = exc as IBI4Exception;
                        if (ex != null) message = ex.Message4BI();
                    }
                    else detailMessage = exc.Message;
                    exc = exc.InnerException;
                    continue;
                }
                else
                {
                    if (IsBI4Exception(exc))
                    {
                        var ex = exc as IBI4Exception;
                        if (ex != null) message = ex.Message4BI();
                    }
                    else detailMessage = exc.Message;
                    break;
                }
            }

            // When both parts exist they are joined with a newline; otherwise whichever part is
            // non-empty is returned. For example, a BI4 exception wrapping an IOException "Disk
            // full" gives the BI4 text, then a newline, then "Disk full".
            if (message != string.Empty && detailMessage != string.Empty) return message + "\n" + detailMessage;
            else if (message != string.Empty && detailMessage == string.Empty) return message;
            else if (message == string.Empty && detailMessage != string.Empty) return detailMessage;
            else return string.Empty;
        }
        /// <summary>
        /// Dohvacanje Code-a iz BI4 exception-a od zadnjeg prema prvom
        /// </summary>
        /// <param name="exc">Exception</param>
        public static string Code(this Exception exc)
        {
            // Returned unchanged when no exception in the chain is a BI4 type.
            string message = "Unknown";
            for (; ; )
            {
                if (exc != null && exc.InnerException != null)
                {
                    if (IsBI4Exception(exc))
                    {
                        var ex = exc as IBI4Exception;
                        if (ex != null)
                        {
                            // Overwritten at every BI4 level on the way down, so the innermost BI4
                            // code is the one returned.
                            message = ex.Code;
                        }
                    }
                    exc = exc.InnerException;
                    continue;
                }
                else
                {
                    if (IsBI4Exception(exc))
                    {
                        var ex = exc as IBI4Exception;
                        if (ex != null) message = ex.Code;
                    }
                    break;
                }
            }
            return message;
        }
        /// <summary>
        /// Dohvacanje StackTrace-a iz BI4 exception-a od zadnjeg prema prvom
        /// </summary>
        /// <param name="exc">Exception</param>
        public static string StackTrace(this Exception exc)
        {
            string message = string.Empty;
            for (; ; )
            {
                if (exc != null && exc.InnerException != null)
                {
                    if (IsBI4Exception(exc))
                    {
                        var ex = exc as IBI4Exception;
                        if (ex != null) message = ex.StackTrace;
                    }
                    exc = exc.InnerException;
                    continue;
                }
                else
                {
                    if (IsBI4Exception(exc))
                    {
                        var ex = exc as IBI4Exception;
                        if (ex != null) message = ex.StackTrace;
                    }
                    break;
                }
            }
            // After the loop, exc is the innermost exception, so its own trace is used when no BI4
            // exception supplied a non-empty one. Here exc.StackTrace binds to the Exception
            // property and not to this extension, because instance members take precedence over
            // extension methods.
            if (message == string.Empty)
                message = exc.StackTrace;
            return message;
        }
        /// <summary>
        ///  Method check whether AMO data access statment was canceled by user
        /// </summary>
        public static bool AnalysisExceptionCancelByUser(this Exception exc)
        {
            // && binds tighter than ||, so this is true for the session-expired text on its own,
            // or for text containing both "The operation has been cancelled" and "by user".
            if (exc.Message.Contains("Either the session does not exist or it has already expired") ||
               exc.Message.Contains("The operation has been cancelled") && exc.Message.Contains("by user"))
                return true;
            else
                return false;
        }
        /// <summary>
        /// method use internal reflection to call System.Exception's private 
        /// InternalPreserveStackTrace method which will keep the stack trace 
        /// intact while we're re-throwing it
        /// </summary>
        /// <param name="exception"></param>
        public static void PreserveStackTrace(this Exception exception)
        {
            var preserveStackTrace = typeof(Exception).GetMethod(
                "InternalPreserveStackTrace",
                BindingFlags.Instance | BindingFlags.NonPublic);

            preserveStackTrace.Invoke(exception, null);
        }
        public static bool IsBI4Exception(this Exception ex)
        {
            // A null exception counts as not BI4, which lets the chain walkers call this at any
            // level. Because "is" also matches subclasses, any type derived from one listed here
            // counts as well.
            if (ex == null) return false;
            else if (ex is AgentJobException) return true;
            else if (ex is AnalysisConnectorException) return true;
            else if (ex is AssemblyLoadException) return true;
            else if (ex is LicenseException) return true;
            else if (ex is BI4Exception) return true;
            else if (ex is ConnectorException) return true;
            else if (ex is DynamicInvokeException) return true;
            else if (ex is FileHelperException) return true;
            else if (ex is InstanceServiceException) return true;
            else if (ex is LicenseProviderException) return true;
            else if (ex is MefException) return true;
            else if (ex is ProcessingServiceException) return true;
            else if (ex is ResourceLoaderException) return true;
            else if (ex is BI4SerializationException) return true;
            else if (ex is ModuleCoreException) return true;
            else if (ex is OldLicenseException) return true;
            else if (ex is InstanceException) return true;
            else if (ex is DataSourceException) return true;
            else if (ex is DatasourceLicenceKeyMismatchException) return true;
            else if (ex is LoggerServiceException) return true;
            else
                return false;
        }
        /// <summary>
        ///  Definisanje exception-a koji predstavljaju kriticne greske za app domain
        /// </summary>
        public static bool IsCritical(this Exception ex)
        {
            // A null exception matches none of these checks, so IsCritical(null) returns false.
            if (ex is OutOfMemoryException) return true;
            if (ex is AppDomainUnloadedException) return true;
            if (ex is BadImageFormatException) return true;
            if (ex is CannotUnloadAppDomainException) return true;
            if (ex is InvalidProgramException) return true;
            if (ex is ThreadAbortException) return true;
            return false;
        }
        public static bool IsAmoSqlException(this Exception exc)
        {
            // Matches an exception type from the Microsoft.AnalysisServices namespace, and also
            // any exception whose message merely mentions that namespace.
            if (exc.GetType().FullName.Contains("Microsoft.AnalysisServices") || exc.Message.Contains("Microsoft.AnalysisServices"))
            {
                return true;
            }
            return false;
        }
        #region for logging

        /// <summary>
        /// Each overload below builds a block of "Label:value" lines separated by newlines for one
        /// framework exception type, and most of them append Source so the exception's source
        /// appears in the log.
        /// </summary>
        public static string Message4BI(this InvalidOperationException exc)
        {
            string message = "Source:" + exc.Source;
            message += "\nMessage:" + exc.Message;
            return message;
        }
        /// <summary>
        /// Number and State appear under the labels "Error type" and "Error code", so readers of
        /// the log must map them back to SqlException.Number and SqlException.State.
        /// </summary>
        public static string Message4BI(this SqlException exc)
        {
            string message = "Message:" + exc.Message;
            message += "\nProcedure:" + exc.Procedure;
            message += "\nLine number :" + exc.LineNumber.ToString();
            message += "\nError type: " + exc.Number.ToString();
            message += "\nError code: " + exc.State.ToString();
            message += "\nServer:" + exc.Server;
            return message;
        }
        public static string Message4BI(this RuntimeBinderException exc)
        {
            string message = "Message:" + exc.Message;
            message += "\nSource:" + exc.Source;
            return message;
        }
        public static string Message4BI(this ArgumentException exc)
        {
            string message = "Parameter:" + exc.ParamName;
            message += "\nMessage:" + exc.Message;
            message += "\nSource:" + exc.Source;
            return message;
        }
        public static string Message4BI(this BadImageFormatException exc)
        {
            // Concatenating a null FileName or FusionLog adds nothing after its label, so such a
            // line ends at the colon.
            string message = "Name is not a valid assembly.";
            message += "\nMessage:" + exc.Message;
            message += "\nFile name:" + exc.FileName;
            message += "\nFusionLog:" + exc.FusionLog;
            message += "\nSource:" + exc.Source;
            return message;
        }
        public static string Message4BI(this FileLoadException exc)
        {
            string message = "File name:" + exc.FileName;
            message += "\nMessage:" + exc.Message;
            message += "\nFusionLog:" + exc.FusionLog;
            message += "\nSource:" + exc.Source;
            return message;
        }
        public static string Message4BI(this FileNotFoundException exc)
        {
            string message = "File cannot be found!";
            message += "\nMessage:" + exc.Message;
            message += "\nFile name:" + exc.FileName;
            message += "\nFusionLog:" + exc.FusionLog;
            message += "\nSource:" + exc.Source;
            return message;
        }
        public static string Messasge4BI(this TypeLoadException exc)
        {
            string message = "Message:" + exc.Message;
            message += "\nSource:" + exc.Source;
            return message;
        }
        public static string Message4BI(this MissingMethodException exc)
        {
            string message = "Message:" + exc.Message;
            message += "\nSource:" + exc.Source;
            return message;
        }
        public static string Message4BI(this MemberAccessException exc)
        {
            string message = "Message:" + exc.Message;
            message += "\nSource:" + exc.Source;
            return message;
        }
        public static string Message4BI(this SocketException exc)
        {

            string message = "\nMessage:" + exc.Message;
            message += "\nError code:" + exc.ErrorCode.ToString();
            message += "\nSocket error code:" + exc.SocketErrorCode.ToString();
            message += "\nSource:" + exc.Source;
            return message;
        }
        public static string Message4BI(this PathTooLongException exc)
        {
            // The 260 in this text is fixed wording; it is not read from the exception or the
            // system.
            string message = "Path or file name is longer than the system-defined maximum length (260)!";
            message += "\nMessage:" + exc.Message;
            message += "\nSource:" + exc.Source;
            return message;
        }
        public static string Message4BI(this DirectoryNotFoundException exc)
        {
            string message = "Directory cannot be found!";
            message += "\nMessage:" + exc.Message;
            message += "\nSource:" + exc.Source;
            return message;
        }
        public static string Message4BI(this XmlException exc)
        {
            string message = "Can not read/load xml file: " + exc.SourceUri;
            message += "\nMessage:" + exc.Message;
            message += "\nLine number:" + exc.LineNumber.ToString();
            message += "\nLine position:" + exc.LinePosition.ToString();
            message += "\nSource:" + exc.Source;
            return message;
        }
        public static string Message4BI(this SerializationException exc)
        {
            string message = "File can not be deserialize!";
            message += "\nMessage:" + exc.Message;
            message += "\nSource:" + exc.Source;
            return message;
        }
        #endregion
    }
}
