/*
 * Logging contract built on Serilog types. InitLogger takes an instance path and an application
 * version, and CloseAndFlush is the closing call. Warning, error and fatal each have an overload
 * that also takes an exception.
 */
using Serilog;
using Serilog.Events;
using System;

namespace RenveRex.Utility.LoggerService.WizardLog
{
    public interface IWizardLogService
    {
        void InitLogger(string instancePath, string appVersion);

        void CloseAndFlush();

        void LogInfo(string info);

        void LogWarning(string info);
        void LogWarning(string info, Exception ex);

        void LogError(string info);
        void LogError(string info, Exception ex);

        void LogFatal(string info);
        void LogFatal(string info, Exception ex);
    }
}
