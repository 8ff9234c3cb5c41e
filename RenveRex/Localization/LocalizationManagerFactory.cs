using System;
using RenveRex.Interface.Localization;
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Localization.Interface;
using RenveRex.Localization.FilePerLanguageImpl;
using RenveRex.Localization.FilePerLanguageImpl.ResourceProviders;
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
        /// The file-per-language manager, with the translation file folder and the embedded
        /// translations as its resource providers (what MEF hands it in the program).
        /// </summary>
        public static IAnalyticalLocalizationManager GetFilePerLanguageLocaleManager(ILoggerService logger)
        {
            return new FilePerLanguageLocaleManager(logger)
            {
                FileResourceLocator = new LocalizationFileResourceProvider(),
                EmbededResourceLocator = new Lazy<ILocalizationResourceProvider>(() => new LocalizationEmbededResourceProvider())
            };
        }

        /// <summary>
        /// The legacy manager, reading each module's embedded Translation.xml.
        /// </summary>
        public static IAnalyticalLocalizationManager GetLegacyLanguagesPerModuleLocaleManager(ILoggerService logger)
        {
            return new LegacyLanguagesPerModuleLocaleManager(logger);
        }
    }
}
