/*
 * Reads translation text files for two uses. ImportTranslations copies a file's whole text to
 * another path as UTF-8, refusing blank content, and wraps read and write IOExceptions in
 * BI4Exception codes. GetCustomNavTranslations parses a file line by line into NavCaption objects:
 * each line with code 1033 starts a caption, and the lines with other codes that follow become its
 * translations. The class is exported to MEF, which supplies the logger through the importing
 * constructor.
 */
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;

namespace RenveRex.Localization.NavisionTranslations
{
    [Export(typeof(RenveRex.Interface.Localization.INavisionTranslationManager))]
    public class NavisionTranslationManager : RenveRex.Interface.Localization.INavisionTranslationManager
    {
        private ILoggerService Logger;

        [ImportingConstructor]
        public NavisionTranslationManager(ILoggerService Logger)
        {
            this.Logger = Logger;
        }

        /// <summary>
        /// Reading finishes before anything is written, so a blank or whitespace-only source raises
        /// ERROR_270 and leaves pathTo untouched.
        /// </summary>
        public void ImportTranslations(string pathFrom, string pathTo)
        {
            string fileContent = GetTranslationFileContent(pathFrom);

            if (!string.IsNullOrWhiteSpace(fileContent))
                WriteTranslationFileContent(pathTo, fileContent);
            else
                throw new BI4Exception("ERROR_270");
        }

        /// <summary>
        /// Gets translation file from given path
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>Nav translations with language code and Original Language translations</returns>
        public IEnumerable<NavCaption> GetCustomNavTranslations(string filePath)
        {
            // A read IOException reaches the caller, whose IOException catch reports ERROR_242.
            return GetNavTranslationsFromFile(filePath);
        }

        /// <summary>
        /// Only lines containing A followed by four digits are used: the first four digits after an
        /// A become the language code, and the text after the first colon becomes the caption. For
        /// example, "A1033:Amount" then "A1031:Betrag" yield one NavCaption "Amount" with one
        /// translation of code 1031. A line whose text after the colon is blank is skipped.
        /// </summary>
        private IEnumerable<NavCaption> GetNavTranslationsFromFile(string filePath)
        {
            string allLines = string.Empty;
            try
            {
                // A read IOException is passed on, so the caller's IOException catch reports
                // an unreadable file.
                using (var fileReader = new StreamReader(filePath))
                    allLines = fileReader.ReadToEnd();
            }
            catch (IOException)
            {
                throw;
            }

            var fileLines = allLines.GetSplitStrings("\r\n");
            List<NavCaption> navCaptions = new List<NavCaption>();
            // Holds the caption that later non-1033 lines attach to; each 1033 line replaces it
            // with a new instance that is also added to the result.
            NavCaption actualCaption = new NavCaption();

            foreach (var fileLine in fileLines.ToList())
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(fileLine, "A{1}[0-9]{4}"))
                {
                    string languageCodeRegexTemplate = "(?<=A{1})[0-9]{4}"; //matches only numbers after the letter 'A'
                    string translationRegexTemplate = "(?<=:).*"; // matches anything after a colon


                    int languageCode = -1;
                    string translation = string.Empty;

                    if (System.Text.RegularExpressions.Regex.IsMatch(fileLine, languageCodeRegexTemplate))
                    {
                        int parseLanguageCode = -1;
                        if (int.TryParse(System.Text.RegularExpressions.Regex.Match(fileLine, languageCodeRegexTemplate).Value, out parseLanguageCode))
                        {
                            languageCode = parseLanguageCode;
                        }
                    }
                    if (System.Text.RegularExpressions.Regex.IsMatch(fileLine, translationRegexTemplate))
                        translation = System.Text.RegularExpressions.Regex.Match(fileLine, translationRegexTemplate).Value;
                    if (!string.IsNullOrWhiteSpace(translation) && languageCode != -1)
                    {
                        switch (languageCode)
                        {
                            // A 1033 line always starts a new caption, even if the previous one
                            // received no translations.
                            case 1033:
                                actualCaption = new NavCaption();
                                actualCaption.Caption = translation;
                                navCaptions.Add(actualCaption);
                                break;
                            default:
                                // Only add "Translation" if it was preceded by add "Caption"
                                if (actualCaption != null && !string.IsNullOrWhiteSpace(actualCaption.Caption))
                                {
                                    NavTranslation newTranslation = new NavTranslation();
                                    newTranslation.Caption = translation;
                                    newTranslation.LanguageCode = languageCode;
                                    actualCaption.Translations.Add(newTranslation);
                                }
                                break;
                        }
                    }
                }
            }
            return navCaptions.AsEnumerable();
        }

        /// <summary>
        /// Overwrites any existing file, and with Encoding.UTF8 the writer emits a UTF-8 byte order
        /// mark first. An IOException becomes ERROR_241 carrying the caught exception.
        /// </summary>
        private void WriteTranslationFileContent(string path, string fileContent)
        {
            try
            {
                using (TextWriter writer = new StreamWriter(path, false, Encoding.UTF8))
                {
                    writer.Write(fileContent);
                }
            }
            catch (IOException ex)
            {
                throw new BI4Exception("ERROR_241", "", ex, "");
            }
        }

        /// <summary>
        /// The reader picks the encoding from a byte order mark when the file has one. Only
        /// IOException, including FileNotFoundException, is wrapped as ERROR_240; other exceptions
        /// pass through unchanged.
        /// </summary>
        private string GetTranslationFileContent(string filePath)
        {
            string fileContent = "";

            try
            {
                using (TextReader reader = new StreamReader(filePath, true))
                {
                    fileContent = reader.ReadToEnd();                    
                }
            }
            catch (IOException ex)
            {
                throw new BI4Exception("ERROR_240", "", ex, "");
            }

            return fileContent;
        }
    }
}
