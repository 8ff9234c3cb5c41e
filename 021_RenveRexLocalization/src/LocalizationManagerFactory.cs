using RenveRex.Interface.Model.Database;
using RenveRex.Interface.Model.Module;
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Localization.Interface;
using RenveRex.Localization.LegacyModuleImpl;
using RenveRex.Localization.Verification;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Localization
{
    public class LocalizationManagerFactory
    {
        /// <summary>
        /// Always returns null, so callers must check before use.
        /// </summary>
        public static IAnalyticalLocalizationManager GetFilePerLanguageLocaleManager(ILoggerService logger)
        {
            return null;
        }

        /// <summary>
        /// The only factory method here that builds a working manager.
        /// </summary>
        public static IAnalyticalLocalizationManager GetLegacyLanguagesPerModuleLocaleManager(ILoggerService logger)
        {
            return new LegacyLanguagesPerModuleLocaleManager(logger);
        }
    }
}
