/*
 * Implements the wizard log on Serilog's static Log.Logger, so every instance shares one logger
 * with any other Serilog use in the process. InitLogger should run first; until then writes go to
 * Serilog's default silent logger.
 */
using RenveRex.Utility.LoggerService.WizardLog;
using Serilog;
using Serilog.Core;
using Serilog.Formatting.Json;
using System;
using System.ComponentModel.Composition;
using System.IO;

namespace RenveRex.Utility.LoggerService.WizardLog
{
    [Export(typeof(IWizardLogService))]
    public class WizardLogService : IWizardLogService
    {
        /// <summary>
        /// Reads Log.Logger on each access, so it reflects the most recent InitLogger call.
        /// </summary>
        public ILogger WizardLog => Log.Logger;

        #region Constructor
        public WizardLogService() { }
        #endregion

        #region Public methods
        public void InitLogger(String instancePath, string appVersion)
        {
            // Closing first flushes and releases the file from an earlier call, so initializing
            // again with another folder does not leave the old logger open.
            Log.CloseAndFlush();
            // Each line carries a timestamp, the AppVer value from AppVersionEnricher and a
            // three-letter level, followed by the message and any exception.
            Log.Logger = new LoggerConfiguration()
                .Enrich.With(new AppVersionEnricher() { AppVersion = appVersion})
                .WriteTo.File(System.IO.Path.Combine(instancePath, "WizardLog.log"), outputTemplate: "[{Timestamp:yyyy-MM-dd HH:mm:ss} {AppVer} {Level:u3}] {Message}{NewLine}{Exception}")
                .CreateLogger();
        }
        public void CloseAndFlush()
        {
            Log.CloseAndFlush();
        }

        public void LogInfo(string info)
        {
            Log.Information(info);
        }

        public void LogWarning(string info)
        {
            Log.Warning(info);
        }
        public void LogWarning(String info, Exception ex)
        {
            Log.Warning(ex, info);
        }

        public void LogError(string info)
        {
            Log.Error(info);
        }
        public void LogError(string info, Exception ex)
        {
            Log.Error(ex, info);
        }

        public void LogFatal(string info)
        {
            Log.Fatal(info);
        }
        public void LogFatal(string info, Exception ex)
        {
            Log.Fatal(ex, info);
        }
        #endregion
    }
}
