/*
 * Applies per-language translation XML to an Analysis Services cube or dimension through one of
 * four strategy objects, and exports the translations such an object already holds as flat
 * BI4LocaleString records. GetTranslatedAnalyticalObject picks a strategy with SelectTranslatable.
 * It then either applies one requested language, or runs every language the file provider lists,
 * feeding the object built by the first language into each later call so all languages gather on
 * one object. GetTranslatedObject opens the file stream for a language and falls back to the
 * embedded resource when applying it raises an XmlException. The export side walks the object tree
 * and keys each record both by bracketed IDs and by bracketed names.
 */
using RenveRex.Localization.Interface;
using Microsoft.AnalysisServices;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Xml.Linq;
using RenveRex.Interface.Localization;
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Model.General.Interface;
using RenveRex.Module.Classes;
using System.Xml;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using RenveRex.Localization.FilePerLanguageImpl.ItemTranslators;


namespace RenveRex.Localization.FilePerLanguageImpl
{
    /// <summary>
    /// Exported to MEF under the contract name "FileSystem", so an importer asking for
    /// IAnalyticalLocalizationManager with that name receives this class; the container builds it
    /// through the constructor marked ImportingConstructor.
    /// </summary>
    [Export("FileSystem", typeof(IAnalyticalLocalizationManager))]
    public class FilePerLanguageLocaleManager : IAnalyticalLocalizationManager
    {
        private ILoggerService _logger;

        /// <summary>
        /// One instance of each strategy is created in the constructor and reused for every call.
        /// Each strategy allocates a fresh result list at the start of its GetTranslatedObject, so
        /// a list handed out by an earlier call is not changed by later ones.
        /// </summary>
        protected CubeTranslationTranslateStrategy _cubeTranslationTranslateStrategy;
        protected CubeTranslationAddStrategy _cubeTranslationAddStrategy;
        protected DimensionTranslationTranslateStrategy _dimensionTranslationTranslateStrategy;
        protected DimensionTranslationAddStrategy _dimensionTranslationAddStrategy;

        [ImportingConstructor]
        public FilePerLanguageLocaleManager(ILoggerService logger)
        {
            // The logger has to be set first, because each strategy below receives it through the
            // Logger property.
            Logger = logger;
            _cubeTranslationTranslateStrategy = new CubeTranslationTranslateStrategy(Logger);
            _cubeTranslationAddStrategy = new CubeTranslationAddStrategy(Logger);

            _dimensionTranslationTranslateStrategy = new DimensionTranslationTranslateStrategy(Logger);
            _dimensionTranslationAddStrategy = new DimensionTranslationAddStrategy(Logger);
        }

        /// <summary>
        /// Filled by MEF after construction. It supplies both the language list for the add path
        /// and the primary stream for each language, so neither path works before composition has
        /// set it.
        /// </summary>
        [Import("LocalizationFileResourceProvider", typeof(ILocalizationResourceProvider))]
        public ILocalizationResourceProvider FileResourceLocator { get; set; }

        /// <summary>
        /// Lazy, so the embedded provider is only created when the fallback in GetTranslatedObject
        /// reads Value.
        /// </summary>
        [Import("LocalizationEmbededResourceProvider", typeof(ILocalizationResourceProvider))]
        public Lazy<ILocalizationResourceProvider> EmbededResourceLocator { get; set; }

        public ILoggerService Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        /// <summary>
        /// With isTranslateNeeded true, applies the single language arg_langCode with a Translate
        /// strategy. With false, arg_langCode is not read; an Add strategy runs for every language
        /// the file provider lists. arg_ModuleNamespace and arg_DataVersion are not read in either
        /// path. The add path returns null when no language is listed or every language fails.
        /// </summary>
        public ProcessableMajorObject GetTranslatedAnalyticalObject(IAnalyticalObjectHolder arg_sourceXmlObj, string arg_ModuleNamespace, IDataVersion arg_DataVersion, string arg_langCode, bool isTranslateNeeded, out List<ScriptTranslation> translatedObjects)
        {
            ProcessableMajorObject resultObj = null;
            // Assigned before any work, so the out parameter is an empty list rather than
            // unassigned when the language list is empty.
            translatedObjects = new List<ScriptTranslation>();

            ITranslatable translatable = SelectTranslatable(isTranslateNeeded, arg_sourceXmlObj);

            if (!isTranslateNeeded)
            {
                // Each entry is an LCID. An empty list leaves resultObj null and translatedObjects
                // empty.
                List<int> languages = FileResourceLocator.ListLocalizationLanguages();
                foreach (int lcid in languages)
                {
                    try
                    {
                        // The LCID becomes its decimal text, e.g. 1031 becomes "1031". This is the
                        // language code the providers look up and that the strategies turn back
                        // into an int with Convert.ToInt32.
                        string language = lcid.ToString();
                        // resultObj is passed back in: the first language that succeeds builds the
                        // editable object, and each later language adds its entries to that same
                        // object. translatedObjects is replaced on every completed call, so after
                        // the loop it holds only the records of the last language that finished.
                        resultObj = GetTranslatedObject(arg_sourceXmlObj, language, resultObj, translatable, out translatedObjects);
                    }
                    catch (Exception e)
                    {
                        // A failure in one language ends only that language. The loop carries on
                        // with the next LCID, and resultObj keeps whatever earlier languages
                        // added.
                        string msg = String.Format("Error loading translation [{0}] ! ", lcid);
                        BI4Exception bi4e = new BI4Exception("WARNING_39", msg, e, "RenveRex.Localization.FilePerLanguageImpl");
                    }
                }
            }
            else
            {
                // Single language with resultObj still null, so the strategy builds a fresh
                // editable copy from the holder.
                resultObj = GetTranslatedObject(arg_sourceXmlObj, arg_langCode, resultObj, translatable, out translatedObjects);
            }
            return resultObj;
        }

        /// <summary>
        /// Opens the file-provider stream for one language and applies it; the using block disposes
        /// that stream on every path, including the fallback. If applying it raises an
        /// XmlException, the same language code is read from the embedded resources instead. Any
        /// other exception propagates to the caller.
        /// </summary>
        private ProcessableMajorObject GetTranslatedObject(IAnalyticalObjectHolder arg_sourceXmlObj, string arg_langCode, ProcessableMajorObject resultObj, ITranslatable translatable, out List<ScriptTranslation> translatedObjects)
        {
            using (System.IO.Stream languageTranslationStream = FileResourceLocator.LocateLocalizationResource(arg_langCode))
            {
                try
                {
                    resultObj = GetTranslatedObjectFromStream(arg_sourceXmlObj, resultObj, translatable, arg_langCode, languageTranslationStream, out translatedObjects);
                }
                catch (XmlException)
                { //nothing found -> fallback to internal translations
                    // The embedded stream is disposed as soon as its content has been applied. If
                    // this second attempt throws, the exception leaves the method and no warning
                    // is logged.
                    using (System.IO.Stream embededTranslationStream = EmbededResourceLocator.Value.LocateLocalizationResource(arg_langCode))
                    {
                        resultObj = GetTranslatedObjectFromStream(arg_sourceXmlObj, resultObj, translatable, arg_langCode, embededTranslationStream, out translatedObjects);
                    }
                    // Logged only after the embedded fallback has succeeded, with the language
                    // code as its single argument.
                    Logger.LogWarning("WARNING_58", new string[] { arg_langCode });
                }
            }
            return resultObj;
        }

        /// <summary>
        /// Parses the whole stream into one XElement before the strategy runs. With no existing
        /// object, the strategy's return value becomes the result. With an existing one, it is
        /// passed as po and the strategy adds to it in place; the return value is ignored because
        /// the strategy returns that same object.
        /// </summary>
        private static ProcessableMajorObject GetTranslatedObjectFromStream(IAnalyticalObjectHolder arg_sourceXmlObj, ProcessableMajorObject resultObj, ITranslatable translatable, string langCode, Stream languageTranslationStream, out List<ScriptTranslation> translatedObjects)
        {
            XElement xElement = XElement.Load(languageTranslationStream);
            if(resultObj == null)
                resultObj = translatable.GetTranslatedObject(arg_sourceXmlObj, xElement, langCode, out translatedObjects);
            else
            {
                translatable.GetTranslatedObject(arg_sourceXmlObj, xElement, langCode, out translatedObjects, po: resultObj);
            }
            return resultObj;
        }

        /// <summary>
        /// Chooses by the runtime type of the held object and by the mode. Translate strategies
        /// look values up in the XML rows, while Add strategies only seed 1033 entries and build
        /// records. The four checks are independent and at most one can match; any other object
        /// type leaves the result null.
        /// </summary>
        protected ITranslatable SelectTranslatable(bool isTranslateNeeded, IAnalyticalObjectHolder arg_sourceXmlObj)
        {
            ITranslatable translatable = null;
            if (arg_sourceXmlObj.AnalyticalObject is Cube && isTranslateNeeded)
            {
                translatable = _cubeTranslationTranslateStrategy;
            }
            if (arg_sourceXmlObj.AnalyticalObject is Cube && !isTranslateNeeded)
            {
                translatable = _cubeTranslationAddStrategy;
            }
            if (arg_sourceXmlObj.AnalyticalObject is Dimension && isTranslateNeeded)
            {
                translatable = _dimensionTranslationTranslateStrategy;
            }
            if (arg_sourceXmlObj.AnalyticalObject is Dimension && !isTranslateNeeded)
            {
                translatable = _dimensionTranslationAddStrategy;
            }
            return translatable;
        }

        /// <summary>
        /// Builds one record per translatable element for the given LCID, which defaults to 1033.
        /// Objects that are neither a Cube nor a Dimension give an empty list.
        /// </summary>
        public IEnumerable<BI4LocaleString> ExportAnalyticalObjectTranslations(IAnalyticalObjectHolder xmlObject, int lcid = 1033)
        {
            List<BI4LocaleString> extractedTranslations = new List<BI4LocaleString>();

            if (xmlObject.AnalyticalObject is Cube)
            {
                ExtractCube(xmlObject, lcid, extractedTranslations);
            }

            if (xmlObject.AnalyticalObject is Dimension)
            {
                ExtractDimension(xmlObject, lcid, extractedTranslations);
            }

            return extractedTranslations;
        }

        /// <summary>
        /// Emits records in tree order: the cube, then each measure group followed by its measures,
        /// then every calculation property of every MDX script, then the cube dimensions. For cube
        /// ID "C1" named "Sales", group "MG1" named "Orders" and measure "M1" named "Qty", the
        /// measure gets path "Cube.MeasureGroup.Measure", key "[C1].[MG1].[M1]" and key by name
        /// "[Sales].[Orders].[Qty]".
        /// </summary>
        private static void ExtractCube(IAnalyticalObjectHolder xmlObject, int lcid, List<BI4LocaleString> extractedTranslations)
        {
            Cube tempCube = xmlObject.AnalyticalObject as Cube;

            string subpath = "Cube";
            string subkey = string.Format("[{0}]", tempCube.ID);
            string keybyname = string.Format("[{0}]", tempCube.Name);
            // Null when the cube has no translation for lcid; the record's Caption is then empty.
            Translation t = tempCube.Translations.FindByLanguage(lcid);

            BI4LocaleString el = ExtractBI4LocaleString(subpath, subkey, keybyname, tempCube, t);
            
            // CaptionEnglish starts as the element name. It is replaced by the 1033 caption only
            // when such a translation exists, and the same pattern repeats for every element
            // below.
            Translation t1033 = tempCube.Translations.FindByLanguage(1033);

            if (t1033 != null)
            {
                el.CaptionEnglish = t1033.Caption;
            }

            extractedTranslations.Add(el);

            /////extract Measure groups
            foreach (MeasureGroup tempMG in tempCube.MeasureGroups)
            {
                string subpathMG = subpath + ".MeasureGroup";
                string subkeyMG = subkey + string.Format(".[{0}]", tempMG.ID);
                string keybynameMG = keybyname + string.Format(".[{0}]", tempMG.Name);
                Translation tMG = tempMG.Translations.FindByLanguage(lcid);

                BI4LocaleString el2 = ExtractBI4LocaleString(subpathMG, subkeyMG, keybynameMG, tempMG, tMG);
                Translation t1033MG = tempMG.Translations.FindByLanguage(1033);

                if (t1033MG != null)
                {
                    el2.CaptionEnglish = t1033MG.Caption;
                }

                extractedTranslations.Add(el2);

                //measures
                foreach (Measure tempMeasure in tempMG.Measures)
                {
                    string subpathM = subpathMG + ".Measure";
                    string subkeyM = subkeyMG + string.Format(".[{0}]", tempMeasure.ID);
                    string keybynameM = keybynameMG + string.Format(".[{0}]", tempMeasure.Name);
                    Translation tM = tempMeasure.Translations.FindByLanguage(lcid);

                    BI4LocaleString el3 = ExtractBI4LocaleString(subpathM, subkeyM, keybynameM, tempMeasure, tM);
                    // Only measures and calculation properties get a translated display folder;
                    // other records keep the empty value set by ExtractBI4LocaleString.
                    if (tM != null)
                    {
                        el3.DisplayFolder = tM.DisplayFolder;
                    }
                    Translation t1033M = tempMeasure.Translations.FindByLanguage(1033);

                    if (t1033M != null)
                    {
                        el3.CaptionEnglish = t1033M.Caption;
                        el3.DisplayFolderEnglish = t1033M.DisplayFolder;
                    }
                    else
                    {
                        // Without a 1033 translation, the English display folder falls back to the
                        // measure's own DisplayFolder, while CaptionEnglish keeps the measure
                        // name.
                        el3.DisplayFolderEnglish = tempMeasure.DisplayFolder;
                    }

                    extractedTranslations.Add(el3);
                }
            }

            // mdxScripts
            foreach (MdxScript tempScript in tempCube.MdxScripts)
            {
                foreach (CalculationProperty tempProperty in tempScript.CalculationProperties)
                {
                    Translation tCP = tempProperty.Translations.FindByLanguage(lcid);
                    string subpathCP = subpath + ".MdxScript.CalculationProperty";
                    // The reference is appended to both keys. For reference "Margin" in cube "C1"
                    // named "Sales", the keys are "[C1].[Margin]" and "[Sales].[Margin]".
                    string subkeyCP = subkey + string.Format(".[{0}]", tempProperty.CalculationReference);
                    string keybynameCP = keybyname + string.Format(".[{0}]", tempProperty.CalculationReference);
                    // Resolves to the CalculationProperty overload, which seeds the English
                    // display folder from the property and derives the English caption from the
                    // reference.
                    BI4LocaleString el2 = ExtractBI4LocaleString(subpathCP, subkeyCP, keybynameCP, tempProperty, tCP);
                    if (tCP != null)
                    {
                        el2.DisplayFolder = tCP.DisplayFolder;
                    }
                    Translation t1033CP = tempProperty.Translations.FindByLanguage(1033);

                    // When no 1033 translation exists, the English values seeded by the overload
                    // stay in place.
                    if (t1033CP != null)
                    {
                        el2.CaptionEnglish = t1033CP.Caption;
                        el2.DisplayFolderEnglish = t1033CP.DisplayFolder;
                    }

                    extractedTranslations.Add(el2);
                }
            }

            ////Dimensions
            foreach (CubeDimension tempCubeDim in tempCube.Dimensions)
            {
                // t is reused from the cube record and now holds the cube dimension's translation
                // for lcid.
                t = tempCubeDim.Translations.FindByLanguage(lcid);
                string subpathCubeDim = subpath + ".Dimension";
                string subkeyCubeDim = subkey + string.Format(".[{0}]", tempCubeDim.ID);
                string keybynameCubeDim = keybyname + string.Format(".[{0}]", tempCubeDim.Name);
                BI4LocaleString el1 = ExtractBI4LocaleString(subpathCubeDim, subkeyCubeDim, keybynameCubeDim, tempCubeDim, t);
                Translation t1033CD = tempCubeDim.Translations.FindByLanguage(1033);

                // For cube dimensions the record is added only inside this check, so a cube
                // dimension with no 1033 translation produces no record.
                if (t1033CD != null)
                {
                    el1.CaptionEnglish = t1033CD.Caption;
                    extractedTranslations.Add(el1);
                }
            }
        }

        /// <summary>
        /// Emits the dimension record, then every attribute, then each hierarchy followed by its
        /// levels. For dimension "D1", hierarchy "H1" and level "L1", the level's path is
        /// "Dimension.Hierarchy.Level" and its key is "[D1].[H1].[L1]", with the same chain of
        /// names in TransKeyByName.
        /// </summary>
        private static void ExtractDimension(IAnalyticalObjectHolder xmlObject, int lcid, List<BI4LocaleString> extractedTranslations)
        {
            Dimension tempDim = xmlObject.AnalyticalObject as Dimension;

            string subpath = "Dimension";
            string subkey = string.Format("[{0}]", tempDim.ID);
            string keybyname = string.Format("[{0}]", tempDim.Name);
            Translation t = tempDim.Translations.FindByLanguage(lcid);
            BI4LocaleString el = ExtractBI4LocaleString(subpath, subkey, keybyname, tempDim, t);
            Translation t1033 = tempDim.Translations.FindByLanguage(1033);

            if (t1033 != null)
            {
                el.CaptionEnglish = t1033.Caption;
            }

            extractedTranslations.Add(el);

            ////Attributes
            foreach (DimensionAttribute tempAttr in tempDim.Attributes)
            {
                t = tempAttr.Translations.FindByLanguage(lcid);
                string subpathA = subpath + ".Attribute";
                string subkeyA = subkey + string.Format(".[{0}]", tempAttr.ID);
                string keybynameA = keybyname + string.Format(".[{0}]", tempAttr.Name);

                BI4LocaleString el2 = ExtractBI4LocaleString(subpathA, subkeyA, keybynameA, tempAttr, t);
                
                Translation t1033A = tempAttr.Translations.FindByLanguage(1033);

                if (t1033A != null)
                {
                    el2.CaptionEnglish = t1033A.Caption;
                }

                extractedTranslations.Add(el2);
            }
            ////Hierarchies
            foreach (Hierarchy tempHie in tempDim.Hierarchies)
            {
                t = tempHie.Translations.FindByLanguage(lcid);
                string subpathH = subpath + ".Hierarchy";
                string subkeyH = subkey + string.Format(".[{0}]", tempHie.ID);
                string keybynameH = keybyname + string.Format(".[{0}]", tempHie.Name);

                BI4LocaleString el3 = ExtractBI4LocaleString(subpathH, subkeyH, keybynameH, tempHie, t);

                Translation t1033H = tempHie.Translations.FindByLanguage(1033);

                if (t1033H != null)
                {
                    el3.CaptionEnglish = t1033H.Caption;
                }

                extractedTranslations.Add(el3);

                ////Level
                foreach (Level tempLevel in tempHie.Levels)
                {
                    t = tempLevel.Translations.FindByLanguage(lcid);
                    string subpathL = subpathH + ".Level";
                    string subkeyL = subkeyH + string.Format(".[{0}]", tempLevel.ID);
                    string keybynameL = keybynameH + string.Format(".[{0}]", tempLevel.Name);

                    BI4LocaleString el4 = ExtractBI4LocaleString(subpathL, subkeyL, keybynameL, tempLevel, t);

                    Translation t1033L = tempLevel.Translations.FindByLanguage(1033);

                    if (t1033L != null)
                    {
                        el4.CaptionEnglish = t1033L.Caption;
                    }

                    extractedTranslations.Add(el4);
                }
            }
        }


        /// <summary>
        /// Fills the fields shared by all named elements. AnalyticalObject, ElementName and
        /// CaptionEnglish all take the element name, both display folders start empty, and Caption
        /// is the given translation's caption or empty when t is null. Callers overwrite the
        /// English fields and DisplayFolder afterwards where a 1033 translation exists.
        /// </summary>
        private static BI4LocaleString ExtractBI4LocaleString(string arg_path, string arg_key, string arg_keybyname, NamedComponent c, Translation t = null)
        {

            BI4LocaleString result = new BI4LocaleString();
            result.AnalyticalObject = c.Name;
            result.TransPath = arg_path;
            result.TransKey = arg_key;
            result.TransKeyByName = arg_keybyname;
            result.ElementName = c.Name;
            result.DisplayFolderEnglish = "";
            result.CaptionEnglish = c.Name;

            if (t != null)
                result.Caption = t.Caption;
            else
                result.Caption = "";

            result.DisplayFolder = "";
            return result;
        }

        /// <summary>
        /// Same record shape for calculation properties, keyed by CalculationReference instead of a
        /// name. Unlike the other overload, the English display folder comes from the property
        /// itself, and DisplayFolder is not assigned here, so the caller sets it when a translation
        /// exists.
        /// </summary>
        private static BI4LocaleString ExtractBI4LocaleString(string subpath, string subkey, string arg_keybyname, CalculationProperty calcProp, Translation t)
        {

            BI4LocaleString result = new BI4LocaleString();
            result.AnalyticalObject = calcProp.CalculationReference;
            result.TransPath = subpath;
            result.TransKey = subkey;
            result.TransKeyByName = arg_keybyname;
            result.ElementName = calcProp.CalculationReference;
            result.DisplayFolderEnglish = calcProp.DisplayFolder;
            // Keeps the last bracketed name of the reference: "[Measures].[Margin]" gives "Margin"
            // and a named set "[Top 10]" gives "Top 10".
            int nameStart = calcProp.CalculationReference.LastIndexOf(".[") + 2;
            result.CaptionEnglish = calcProp.CalculationReference.Substring(nameStart, calcProp.CalculationReference.Length - nameStart - 1);

            if (t != null)
                result.Caption = t.Caption;
            else
                result.Caption = "";

            return result;
        }
    }
}
