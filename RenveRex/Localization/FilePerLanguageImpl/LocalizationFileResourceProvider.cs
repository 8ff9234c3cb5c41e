/*
 * Finds the XML translation files in a "Localization/translations" folder next to the assembly and
 * opens them as read-only FileStreams. It is exported through MEF as an
 * ILocalizationResourceProvider. The constructor fixes the root folder once, and each method scans
 * or opens files on every call. Streams it returns are not disposed here, so the caller must
 * dispose them.
 */
using RenveRex.Interface.Localization;
using RenveRex.Utility.Exceptions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

namespace RenveRex.Localization.FilePerLanguageImpl
{
    /// <summary>
    /// MEF exports this class under the contract name "LocalizationFileResourceProvider", so
    /// importers can pick it by that name.
    /// </summary>
    [Export("LocalizationFileResourceProvider", typeof(ILocalizationResourceProvider))]
    public class LocalizationFileResourceProvider: ILocalizationResourceProvider
    {
        private FileInfo _assemblyLocation = null;
        private string _resourceLocationRoot = "";

        public LocalizationFileResourceProvider()
        {
            // defining default root directory for translation res. file
            Uri codeBaseUri = new Uri(this.GetType().Assembly.CodeBase);
            FileInfo f = new FileInfo(codeBaseUri.LocalPath);
            string root = f.Directory.FullName;
            // If the assembly is in directory D, the root becomes D, then Localization, then
            // translations, joined with the platform's separator.
            _resourceLocationRoot = @"{0}{1}Localization{1}translations".FormatedWith(root, Path.DirectorySeparatorChar.ToString());
        }

        /// <summary>
        /// Method returns list of Stream objects each representing one localization file resource
        /// </summary>
        /// <returns>Array of Stream objects or empty array if non is found</returns>
        public Stream[] LocateLocalizationResources()
        {
            List<Stream> localizationFiles = new List<Stream>();
            DirectoryInfo dirInfo = new DirectoryInfo(_resourceLocationRoot);
            // Every file in the folder is opened, whatever its extension. EnumerateFiles throws if
            // the folder does not exist.
            foreach (FileInfo fileInf in dirInfo.EnumerateFiles())
            {
                FileStream fs = new FileStream(fileInf.FullName, FileMode.Open, FileAccess.Read);
                localizationFiles.Add(fs);
            }
            return localizationFiles.ToArray();
        }

        /// <summary>
        /// Method will return single resource for desired language. If multiple files for single language exists they will not be resolved.
        /// </summary>
        /// <returns>Stream object </returns>
        public Stream LocateLocalizationResource(string arg_language)
        {
            // The file name is the language string plus ".xml", so language "1033" maps to
            // "1033.xml".
            string fileLocation = $@"{_resourceLocationRoot}{ Path.DirectorySeparatorChar}{arg_language}.xml";
            FileInfo file = new FileInfo(fileLocation);
            if (!file.Exists)
            {
                string error = "ERROR_300 Localization error, localization resource file [{0}] does'n exist!".FormatedWith(file.FullName);
                throw new BI4Exception("ERROR_300",error, null, "RenveRex.Localization.FilePerLanguageImpl.LocalizationResourceLocator.LocateLocalizationResource(string language)");
            }

            // The stream is opened read-only, and the caller must close it.
            return new FileStream(file.FullName, FileMode.Open, FileAccess.Read);
        }

        public List<int> ListLocalizationLanguages()
        {
            List<int> languageList = new List<int>();
            DirectoryInfo dirInfo = new DirectoryInfo(_resourceLocationRoot);
            foreach (FileInfo fileInf in dirInfo.EnumerateFiles())
            {
                // The extension check ignores case, so ".XML" and ".xml" both count.
                if(fileInf.Extension.ToUpper() == ".xml".ToUpper())
                {
                    // The text before the first dot is used: "1033.xml" and "1033.old.xml" both
                    // give 1033, so the same language can be listed twice.
                    string lang = fileInf.Name.Split('.')[0];
                    int language = 0;
                    int.TryParse(lang, out language);
                    // A result of 0 means the name was not numeric, as in "fr.xml", or was
                    // literally 0. Either way it is skipped.
                    if (language != 0)
                    {
                        languageList.Add(language);
                    }

                }
            }

            return languageList;
        }
    }
}
