/*
 * Contract for the wizard's file logger. InitLogger sets the target folder and application
 * version, the Log methods write at four severities, and CloseAndFlush writes out pending output.
 */
using System;

namespace RenveRex.Utility.LoggerService.WizardLog
{
    public interface IWizardLogService
    {
        void CloseAndFlush();
        void InitLogger(String instancePath, string appVersion);
        void LogError(string info);
        void LogError(string info, Exception ex);
        void LogFatal(string info);
        void LogFatal(string info, Exception ex);
        void LogInfo(string info);
        void LogWarning(string info);
        void LogWarning(string info, Exception ex);
    }
}
