using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Localization.Interface;
using RenveRex.Localization.LegacyModuleImpl.ItemTranslators;
using RenveRex.Model;
using RenveRex.Model.General.Interface;
using RenveRex.Module.Classes.Base;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Resource;
using RenveRex.Utility.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;

namespace RenveRex.Localization.LegacyModuleImpl
{
    /// <summary>
    /// Exported under the contract name "Legacy", so a MEF import must ask for that name with
    /// IAnalyticalLocalizationManager to receive this implementation.
    /// </summary>
    [Export("Legacy", typeof(IAnalyticalLocalizationManager))]
    public class LegacyLanguagesPerModuleLocaleManager : IAnalyticalLocalizationManager
    {
        #region Private Members

        private ILoggerService _logger;

        #endregion Private Members


        #region .Ctor

        /// <summary>
        /// MEF builds the instance through this constructor and supplies the logger; the logger is
        /// used on every error path below.
        /// </summary>
        [ImportingConstructor]
        public LegacyLanguagesPerModuleLocaleManager(ILoggerService logger)
        {
            Logger = logger;
        }

        #endregion .Ctor


        /// <summary>
        /// Any failure inside the chosen strategy is logged as a warning and the caller gets the
        /// untranslated object back. Failures while loading the translation data are not caught
        /// here and still propagate.
        /// </summary>
        public Microsoft.AnalysisServices.ProcessableMajorObject GetTranslatedAnalyticalObject(IAnalyticalObjectHolder xmlObject, String arg_ModuleNamespace, IDataVersion arg_DataVersion, String arg_langCode, Boolean isTranslateNeeded, out List<ScriptTranslation> translatedObjects)
        {
            // The version-selected translation element is looked up before anything else. It is
            // null when no data version is supplied or no element fits the versions.
            object ModuleTranslationsDoc = GetXmlObjectContentFromFileInResources(arg_ModuleNamespace, arg_DataVersion);
            // Assigned before the null check so the out parameter has a value even though the next
            // line can throw.
            translatedObjects = new List<ScriptTranslation>();
            
            // A null document would reach GetTranslatableObject, get a null strategy back and fail
            // with a NullReferenceException, so it is rejected here with a clearer message.
            if (ModuleTranslationsDoc == null)
                throw new InvalidOperationException(@"Cube " + arg_ModuleNamespace + @" was not loaded correctly!");

            // Returns null when the selected element is neither a cube nor a dimension
            // translation. The call below then throws, and that exception falls into the catch.
            var iTranslatableObj = this.GetTranslatableObject(ModuleTranslationsDoc, isTranslateNeeded, arg_langCode);
            Microsoft.AnalysisServices.ProcessableMajorObject translatedObject;
            try
            {
                translatedObject = iTranslatableObj.GetTranslatedObject(xmlObject, ModuleTranslationsDoc, arg_langCode, out translatedObjects);
            }
            catch (Exception ex)
            {
                String msg = String.Format("Error loading translation [{0}] ! ", arg_langCode);
                // This exception is created but never thrown; only the warning on the next line
                // reaches the log.
                BI4Exception module_ex = new BI4Exception("WARNING_39", msg, ex, "RenveRex.Localization.FilePerLanguageImpl");
                Logger.LogWarning("WARNING_57", msg);
                // Falls back to the object held by the holder, so a failed translation gives back
                // the source object and not an edited copy.
                translatedObject = xmlObject.AnalyticalObject;
            }
            return translatedObject;
        }

        /// <summary>
        /// The held object's captions are exported as the file-per-language manager exports them.
        /// </summary>
        public IEnumerable<BI4LocaleString> ExportAnalyticalObjectTranslations(IAnalyticalObjectHolder xmlObject, int lcid)
        {
            return new FilePerLanguageImpl.FilePerLanguageLocaleManager(Logger).ExportAnalyticalObjectTranslations(xmlObject, lcid);
        }

        #region helpers

        /// <summary>
        /// Gets the Xml Object that is compiled from the properties defined in the "Translation.xml" file in resources.
        /// </summary>
        protected Object GetXmlObjectContentFromFileInResources(String arg_ModuleNamespace, IDataVersion DataVersion)
        {
            // The resource name is the module namespace followed directly by this file name, with
            // no separator. For example, namespace "Sales" gives "SalesTranslation.xml".
            String rootTranslationFileName = @"Translation.xml";
            String ModuleTranslationFileName = String.Empty;
            Object oResult = null;
            try
            {
                System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(ObjectsXml));
                ModuleTranslationFileName = arg_ModuleNamespace + rootTranslationFileName;

                // The resource is read from RenveRex.Module.dll. Assembly.LoadFrom resolves that
                // relative path against the current directory.
                String ModuleTranslations_strDoc = ResourceLoader.GetStringResource(ModuleTranslationFileName, Assembly.LoadFrom("RenveRex.Module.dll"));
                ObjectsXml ModuleTranslations_Doc = StringXmlSerializer.DeserializeFromString<ObjectsXml>(ModuleTranslations_strDoc, ser);
                // When deserialization gives null, the method returns null and does not throw; the
                // caller turns that null into InvalidOperationException.
                if (ModuleTranslations_Doc != null)
                {
                    ModuleVersioning mv = new ModuleVersioning(ModuleTranslations_Doc,DataVersion);
                    oResult = mv.GetModuleDataByVersion();
                }
            }
            catch (ResourceLoaderException re)
            {
                // This assignment has no effect because the throw below always follows it. Both
                // catch blocks log ERROR_38 and rethrow as ModuleCoreException, so the caller
                // never sees the raw exception.
                oResult = null;
                var errMsg = this.Logger.LogErrorWithParams("ERROR_38", ModuleTranslationFileName);
                throw new ModuleCoreException("ERROR_156", errMsg.MainMessage + "\n" + re.Message4BI(), re, rootTranslationFileName, @"LegacyLanguagesPerModuleImpl.GetElement");
            }
            catch (Exception ex)
            {
                oResult = null;
                var errMsg = this.Logger.LogErrorWithParams("ERROR_38", ModuleTranslationFileName);
                throw new ModuleCoreException("ERROR_156", errMsg.MainMessage + "\n", ex, rootTranslationFileName, @"LegacyLanguagesPerModuleImpl.GetElement");
            }
            return oResult;
        }


        /// <summary>
        ///     With regard of the <paramref name="arg_translationFile"/> and the <paramref name="arg_translateNeeded"/>
        ///     returns an instance of an implementation of the ITranslatable interface.
        /// </summary>
        /// <param name="arg_translationFile">The arg_translation file.</param>
        /// <param name="arg_translateNeeded">if set to <c>true</c> [arg_translate needed].</param>
        /// <returns>ITranslatable implementation.</returns>
        protected ITranslatable GetTranslatableObject
            (Object arg_translationFile, Boolean arg_translateNeeded, String arg_langCode)
        {
            ITranslatable result = null;
            // These are two independent checks and not an else-if. An object matching neither type
            // leaves the result null.
            if (arg_translationFile is RenveRex.Module.Classes.Translations.BI4CubeTranslation)
            {
                // if cube is to be translated and the language for translation already exists in source language
                // we will only transalte existing
                if (arg_translateNeeded)
                {
                    // The translate strategy renames items into the requested language.
                    result = new CubeTranslationTranslateStrategy();
                }
                // otherwise if there is no translated language, the translations will be deleted and the source language
                // used in the object definition will be used
                else
                {
                    // The add strategy only adds language captions that are missing and never
                    // renames anything.
                    result = new CubeTranslationAddStrategy();
                }
            }
            if (arg_translationFile is RenveRex.Model.Modules.Translations.BI4DimensionTranslation)
            {
                // if cube is to be translated and the language for translation already exists in source language
                // we will only transalte existing
                if (arg_translateNeeded)
                {
                    result = new DimensionTranslationTranslateStrategy();
                }
                // otherwise if there is no translated language, the translations will be deleted and the source language
                // used in the object definition will be used
                else
                {
                    result = new DimensionTranslationAddStrategy();
                }
            }
            return result;
        }



        #endregion helpers

        #region Properties

        public ILoggerService Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        #endregion Properties			
    }
}
