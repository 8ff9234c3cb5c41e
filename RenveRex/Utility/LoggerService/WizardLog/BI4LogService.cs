/*
 * Serilog-backed implementation of IBI4LogService, exported through MEF. Every method goes through
 * the static Log.Logger, so all instances share one logger. InitLogger must run before messages
 * reach a file; until then, Serilog's default logger discards them.
 */
using RenveRex.Utility.LoggerService.WizardLog;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Security.Principal;
using Serilog;
using Serilog.Core;
using Serilog.Core.Enrichers;
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Formatting.Display;
using Serilog.Formatting.Json;
using RenveRex.Utility.Extensions;

namespace RenveRex.Utility.LoggerService.WizardLog
{
    [Export(typeof(IBI4LogService))]
    public class BI4LogService : IBI4LogService
    {
        /// <summary>
        /// Reads the current static logger on every get. A reference stored before InitLogger keeps
        /// pointing at the old logger.
        /// </summary>
        public ILogger WizardLog { get => Log.Logger; }
      
        public BI4LogService()
        { }

        public void InitLogger(string instancePath, string appVersion)
        {
            // Closing first flushes and releases any earlier logger, so calling InitLogger again
            // can switch to another instance folder.
            Log.CloseAndFlush();

            // Writes WizardLog.log in the instance folder, with each file capped at 1 GiB and at
            // most 31 files retained. The user id is the current Windows account name, or null if
            // GetCurrent returns null.
            Log.Logger = new LoggerConfiguration()
                .Enrich.With(new AppVersionEnricher { AppVersion = appVersion })
                .Enrich.With(new UserIdLogEnricher { UserId = WindowsIdentity.GetCurrent()?.Name })
                .WriteTo.File(System.IO.Path.Combine(instancePath, "WizardLog.log"),
                    outputTemplate: "[{Timestamp:yyyy-MM-dd HH:mm:ss} AppVer: {AppVer: AppVer} {Level:u3}] [UserId: {UserId: UserId}] {Message}{NewLine}{Exception}",
                    fileSizeLimitBytes: 1024 * 1024 * 1024, retainedFileCountLimit: 31)
                .CreateLogger();
        }

        public void InitMsSqlLogger(string connectionString, string appVersion)
        {
        }

        public void CloseAndFlush()
        {
            // Call before shutdown so that buffered events reach the file.
            Log.CloseAndFlush();
        }

        #region Info

        public void LogInfo(string info, string appArea = null)
        {
            // The text is treated as a Serilog message template, so braces inside it are read as
            // property placeholders.
            Log.Information(info);
        }

        #endregion

        #region Warning

        public void LogWarning(string info, string appArea = null)
        {
            Log.Warning(info);
        }

        public void LogWarning(Exception ex, string info, string appArea = null)
        {
            // The exception is attached to the event and written where the template has
            // {Exception}.
            Log.Warning(ex, info);
        }

        #endregion

        #region Error

        public void LogError(string info, string appArea = null)
        {
            Log.Error(info);
        }

        public void LogError(System.Exception ex, string info, string appArea = null)
        {
            Log.Error(ex, info);
        }
        
        public void LogFatal(string info, string appArea = null)
        {
            Log.Fatal(info);
        }

        public void LogFatal(System.Exception ex, string info, string appArea = null)
        {
            Log.Fatal(ex, info);
        }

        #endregion
    }
}
