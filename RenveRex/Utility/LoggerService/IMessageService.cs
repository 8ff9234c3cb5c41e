/*
 * Contract for looking up error, info and warning messages by code, with optional formatting
 * parameters.
 */
using System.Collections.Generic;

namespace RenveRex.Utility.LoggerService
{
    public interface IMessageService
    {
        List<DetailErrorMessage> GetAllErrors();

        /// <summary>
        /// Error lookups also accept extra message and stack-trace text, both empty by default.
        /// </summary>
        LogErrorMessage GetError(string code, string message4BI = "", string stackTrace = "", params string[] parameters);

        LogInfoMessage GetInfo(string code, params string[] parameters);

        LogWarningMessage GetWarning(string code, params string[] parameters);
    }
}
