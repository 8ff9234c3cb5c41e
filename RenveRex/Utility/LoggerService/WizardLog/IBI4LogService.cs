/*
 * Logging contract covering setup, flushing and four severity levels. Every log call also accepts
 * an optional appArea.
 */
using RenveRex.Utility.Exceptions;
using System;

namespace RenveRex.Utility.LoggerService.WizardLog
{
    public interface IBI4LogService
    {
        void InitLogger(string instancePath, string appVersion);

        void InitMsSqlLogger(string connectionString, string appVersion);

        /// <summary>
        /// Flushes pending output and closes the logger; call it at shutdown.
        /// </summary>
        void CloseAndFlush();

        void LogInfo(string info, string appArea = null);

        void LogWarning(string info, string appArea = null);
        void LogWarning(Exception ex, string info, string appArea = null);

        void LogError(string info, string appArea = null);
        void LogError(System.Exception ex, string info, string appArea = null);

        void LogFatal(string info, string appArea = null);
        void LogFatal(System.Exception ex, string info, string appArea = null);
    }
}
