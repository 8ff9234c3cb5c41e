/*
 * Serves translation XML embedded as manifest resources whose names contain
 * ".Localization.internalTranslations." followed by four digits and ".xml". Languages are listed
 * by pulling those digits out of each matching name. A single language is found by matching the
 * name's ending, and all matching resources can be opened at once.
 */
using RenveRex.Interface.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace RenveRex.Localization.FilePerLanguageImpl.ResourceProviders
{
    [Export("LocalizationEmbededResourceProvider", typeof(ILocalizationResourceProvider))]
    public class LocalizationEmbededResourceProvider : ILocalizationResourceProvider
    {
        private Assembly assembly;
        private string translationFilesPathPart = "";
        public LocalizationEmbededResourceProvider()
        {
            // Resources are read from the process's entry assembly, not from the assembly holding
            // this class.
            assembly = Assembly.GetEntryAssembly();
            translationFilesPathPart = ".Localization.internalTranslations.";
        }

        public Stream[] LocateLocalizationResources()
        {
            List<Stream> streams = new List<Stream>();
            // Every matching resource is opened here, and the streams are left for the caller to
            // dispose.
            foreach (string res in assembly.GetManifestResourceNames().Where(x => IsTranslationLanguage(x)).ToList())
            {
                streams.Add(assembly.GetManifestResourceStream(res));
            }
            return streams.ToArray();
        }

        public Stream LocateLocalizationResource(string arg_language)
        {
            string fullResourceName = GetFullResourceName(arg_language);
            // Returns null when no resource name matches the language, because
            // GetFullResourceName then yields a null name.
            if (fullResourceName == null)
            {
                return null;
            }
            return assembly.GetManifestResourceStream(fullResourceName);
        }

        public List<int> ListLocalizationLanguages()
        {
            List<int> result = new List<int>();

            foreach (string res in assembly.GetManifestResourceNames().Where(x => IsTranslationLanguage(x)))
            {
                // Pulls the four digits between the path part and ".xml", e.g.
                // "App.Localization.internalTranslations.1031.xml" gives 1031.
                Match m = Regex.Match(res, @"(?<=\b" + translationFilesPathPart + @"\b)\d{4}(?=\b.xml\b)");
                if (m.Success)
                {
                    result.Add(int.Parse(m.Value));
                }
            }
            return result;
        }

        /// <summary>
        /// Matches by suffix, so "1031" finds a name ending in
        /// ".Localization.internalTranslations.1031.xml". The first such name wins, and null is
        /// returned when none ends that way.
        /// </summary>
        private string GetFullResourceName(string languageCode)
        {
            return assembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith(String.Format("{0}{1}.xml", translationFilesPathPart, languageCode)));
        }

        private bool IsTranslationLanguage(string resource)
        {
            // A name counts as a translation when it contains the path part followed by four
            // digits and ".xml"; the pattern is not anchored, so other text may surround it.
            return Regex.IsMatch(resource, translationFilesPathPart + @"\d{4}.xml");
        }
    }
}
