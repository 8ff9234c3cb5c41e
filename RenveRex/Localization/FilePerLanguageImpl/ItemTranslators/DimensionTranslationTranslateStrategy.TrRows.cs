/*
 * Translate mode for dimensions, reading TR rows with APP_COMPONENT "DIM". Dimension name,
 * hierarchies and levels use the same two sources as the cube strategy. Nested entries of the 1033
 * translation come first, then the first matching row. That row's NAME is added only when no
 * nested entry matched, but names the record whenever it is not empty. Levels are processed only
 * when their hierarchy's own row is found, so a hierarchy without a row leaves its levels
 * untranslated and unrecorded. Attributes only copy nested entries and never read the XML.
 */
using Microsoft.AnalysisServices;
using System;
using System.Linq;
using System.Xml.Linq;
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Utility;
using RenveRex.Module.Classes.XmlSerializers;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Localization.FilePerLanguageImpl.ItemTranslators
{
    public class DimensionTranslationTranslateStrategy : DimensionTranslationStrategy
    {
        public DimensionTranslationTranslateStrategy(ILoggerService logger) : base(logger) { }

        protected override void TranslateDimensionName(Dimension translatedDimension, XElement rootXmlElement, int arg_language)
        {
            string translateName = translatedDimension.Name;
            //translate name from englissh
            bool found = false;
            Translation translatedDimLang = translatedDimension.Translations.FindByLanguage(1033);
            if (translatedDimLang != null)
                foreach (Translation transValue in translatedDimLang.Translations)
                {
                    if (transValue.Language == arg_language)
                    {
                        translatedDimension.Translations.Add(new Translation() { Language = arg_language, Caption = transValue.Caption });
                        found = true;
                    }
                }
            //tranate from ID
            int i = translatedDimension.ID.IndexOf("IdDim_");
            XElement xElement;
            // ID prefix "IdDim_": for source "DS1" and ID "IdDim_4" the SUBKEY must contain
            // "DS1.[IdDim_4]"; an ID such as "D1" needs SUBKEY exactly "[D1]".
            if (i == 0)
            {
                xElement =
                    (from el in rootXmlElement.Descendants("TR")
                     where (string)el.Element("APP_COMPONENT") == "DIM" &&
                     (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                     (string)el.Element("SUBPATH") == "Dimension" &&
                     ((string)el.Element("SUBKEY")).Contains(translatedDimension.Source.ID + ".[" + translatedDimension.ID + "]")
                     select el).FirstOrDefault();

                // Without a row, the dimension gets no file translation and the record keeps its
                // name.
                if (xElement != null)
                {
                    string lineCaption = (string)xElement.Element("NAME");
                    if (!string.IsNullOrEmpty(lineCaption) && found == false)
                        translatedDimension.Translations.Add(new Translation() { Language = arg_language, Caption = lineCaption });

                    translateName = !string.IsNullOrEmpty(lineCaption) ? lineCaption : translatedDimension.Name;
                }
                else
                {
                    translateName = translatedDimension.Name;
                }
            }
            else
            {
                xElement =
                    (from el in rootXmlElement.Descendants("TR")
                     where (string)el.Element("APP_COMPONENT") == "DIM" &&
                     (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                     (string)el.Element("SUBPATH") == "Dimension" &&
                     (string)el.Element("SUBKEY") == "[" + translatedDimension.ID + "]"
                     select el).FirstOrDefault();

                if (xElement != null)
                {
                    string lineCaption = (string)xElement.Element("NAME");
                    if (!string.IsNullOrEmpty(lineCaption) && found == false)
                        translatedDimension.Translations.Add(new Translation() { Language = arg_language, Caption = lineCaption });

                    translateName = !string.IsNullOrEmpty(lineCaption) ? lineCaption : translatedDimension.Name;
                }
                else
                {
                    translateName = translatedDimension.Name;
                }
            }

            // Dimension records have a null parent and keep the original name as last value.
            translatedObjects.Add(new ScriptTranslation(translateName, "Dimension", null, translatedDimension.ID, "Name", arg_language, translatedDimension.Name));
        }

        /// <summary>
        /// Each hierarchy is matched on SUBPATH "Dimension.Hierarchy". Its record names the
        /// dimension as parent and is appended after any level records it triggered.
        /// </summary>
        protected override void TranslateDimensionHierarchies(Dimension arg_translatedDimension, XElement rootXmlElement, int arg_language)
        {

            //Translation of Hierarchy
            foreach (Hierarchy dimHierarchy in arg_translatedDimension.Hierarchies)
            {
                try
                {
                    /// Hierarchy Name translation
                    string hierarchyName = dimHierarchy.Name;

                    bool found = false;
                    Translation hierarchyNameLang = dimHierarchy.Translations.FindByLanguage(1033);

                    if (null != hierarchyNameLang)
                    {
                        foreach (Translation translationValue in hierarchyNameLang.Translations)
                        {
                            if (translationValue.Language == arg_language)
                            {
                                dimHierarchy.Translations.Add(new Translation() { Language = arg_language, Caption = translationValue.Caption });
                                found = true;
                            }
                        }
                    }

                    int iHier = dimHierarchy.ID.IndexOf("IdHie_");
                    // Hierarchy IDs starting with "IdHie_" need a SUBKEY containing both
                    // "DS1.[D1]" (source and dimension) and ".[IdHie_2]". Other IDs need SUBKEY
                    // exactly "[D1].[H1]".
                    if (iHier == 0)
                    {
                        var XEHier =
                      (from el in rootXmlElement.Descendants("TR")
                       where (string)el.Element("APP_COMPONENT") == "DIM" &&
                       (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                       (string)el.Element("SUBPATH") == "Dimension.Hierarchy" &&
                       ((string)el.Element("SUBKEY")).Contains(arg_translatedDimension.Source.ID + ".[" + arg_translatedDimension.ID + "]") &&
                       ((string)el.Element("SUBKEY")).Contains(".[" + dimHierarchy.ID + "]")
                       select el).FirstOrDefault();
                        if (XEHier != null)
                        {
                            string hierarchyCaption = (string)XEHier.Element("NAME");
                            if (!string.IsNullOrEmpty(hierarchyCaption))
                                hierarchyName = hierarchyCaption;

                            // After this, the hierarchy's levels are translated. That only happens
                            // inside a matched row, since the no-row branch below does not reach
                            // them.
                            if (!string.IsNullOrEmpty(hierarchyCaption) && found == false)
                                dimHierarchy.Translations.Add(new Translation() { Language = arg_language, Caption = hierarchyCaption });

                            ////Translation of Hierarchy Levels
                            TranslateHierarchyLevels(arg_translatedDimension, dimHierarchy, rootXmlElement, arg_language);
                        }
                        else
                        {
                            // No row: the record keeps the hierarchy name, and the levels are
                            // neither translated nor recorded.
                            hierarchyName = dimHierarchy.Name;
                        }
                    }
                    else
                    {
                        var XEHier =
                       (from el in rootXmlElement.Descendants("TR")
                        where (string)el.Element("APP_COMPONENT") == "DIM" &&
                        (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                        (string)el.Element("SUBPATH") == "Dimension.Hierarchy" &&
                        (string)el.Element("SUBKEY") == "[" + arg_translatedDimension.ID + "].[" + dimHierarchy.ID + "]"
                        select el).FirstOrDefault();
                        if (XEHier != null)
                        {
                            string hierarchyCaption = (string)XEHier.Element("NAME");
                            if (!string.IsNullOrEmpty(hierarchyCaption))
                                hierarchyName = hierarchyCaption;

                            if (!string.IsNullOrEmpty(hierarchyCaption) && found == false)
                                dimHierarchy.Translations.Add(new Translation() { Language = arg_language, Caption = hierarchyCaption });

                            ////Translation of Hierarchy Levels
                            TranslateHierarchyLevels(arg_translatedDimension, dimHierarchy, rootXmlElement, arg_language);
                        }
                        else
                        {
                            hierarchyName = dimHierarchy.Name;
                        }

                    }

                    // Appended after the hierarchy's level records, so in the list levels come
                    // before the hierarchy that owns them.
                    translatedObjects.Add(new ScriptTranslation(hierarchyName, "Dimension", arg_translatedDimension.ID, dimHierarchy.ID, "Name", arg_language, dimHierarchy.Name));
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Levels are matched on SUBPATH "Dimension.Hierarchy.Level", with the same nested-first
        /// order as the other elements.
        /// </summary>
        protected override void TranslateHierarchyLevels(Dimension arg_translatedDimension, Hierarchy arg_dimHierarchy, XElement rootXmlElement, int arg_language)
        {
            foreach (Level dimLevel in arg_dimHierarchy.Levels)
            {
                try
                {
                    /// Translation of Hierarchy Level

                    /// Hierarchy Level Name translation
                    string levelName = dimLevel.Name;

                    bool found = false;
                    Translation levelNameLang = dimLevel.Translations.FindByLanguage(1033);

                    if (null != levelNameLang)
                    {
                        foreach (Translation transValue in levelNameLang.Translations)
                        {
                            if (transValue.Language == arg_language)
                            {
                                dimLevel.Translations.Add(new Translation() { Language = arg_language, Caption = transValue.Caption });
                                found = true;
                            }
                        }
                    }

                    int iLev = dimLevel.ID.IndexOf("IdLev_");
                    // Level IDs starting with "IdLev_" need SUBKEY to contain "DS1.[D1]", ".[H1]"
                    // and ".[IdLev_1]" in any order. Others need exactly "[D1].[H1].[L1]".
                    if (iLev == 0)
                    {
                        var XELev =
                         (from el in rootXmlElement.Descendants("TR")
                          where (string)el.Element("APP_COMPONENT") == "DIM" &&
                          (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                          (string)el.Element("SUBPATH") == "Dimension.Hierarchy.Level" &&
                          ((string)el.Element("SUBKEY")).Contains(arg_translatedDimension.Source.ID + ".[" + arg_translatedDimension.ID + "]") &&
                          ((string)el.Element("SUBKEY")).Contains(".[" + arg_dimHierarchy.ID + "]") &&
                          ((string)el.Element("SUBKEY")).Contains(".[" + dimLevel.ID + "]")
                          select el).FirstOrDefault();

                        if (XELev != null)
                        {
                            string lineCaptionLev = (string)XELev.Element("NAME");
                            if (!string.IsNullOrEmpty(lineCaptionLev) && found == false)
                                dimLevel.Translations.Add(new Translation() { Language = arg_language, Caption = lineCaptionLev });

                            // The file caption replaces the level name for the record even when a
                            // nested entry was copied.
                            if (!string.IsNullOrEmpty(lineCaptionLev))
                                levelName = lineCaptionLev;
                        }
                        else
                        {
                            levelName = dimLevel.Name;
                        }
                    }
                    else
                    {
                        var XELev =
                                 (from el in rootXmlElement.Descendants("TR")
                                  where (string)el.Element("APP_COMPONENT") == "DIM" &&
                                  (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                                  (string)el.Element("SUBPATH") == "Dimension.Hierarchy.Level" &&
                                  (string)el.Element("SUBKEY") == "[" + arg_translatedDimension.ID + "].[" + arg_dimHierarchy.ID + "].[" + dimLevel.ID + "]"
                                  select el).FirstOrDefault();

                        if (XELev != null)
                        {
                            string lineCaptionLev = (string)XELev.Element("NAME");
                            if (!string.IsNullOrEmpty(lineCaptionLev) && found == false)
                                dimLevel.Translations.Add(new Translation() { Language = arg_language, Caption = lineCaptionLev });

                            if (!string.IsNullOrEmpty(lineCaptionLev))
                                levelName = lineCaptionLev;
                        }
                        else
                        {
                            levelName = dimLevel.Name;
                        }

                    }

                    // Level records carry dimension, hierarchy and level IDs and the original
                    // level name.
                    translatedObjects.Add(new ScriptTranslation(levelName, "Dimension", arg_translatedDimension.ID, arg_dimHierarchy.ID, dimLevel.ID, arg_language, dimLevel.Name));
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Attributes get no file lookup and no found flag. Every nested entry of the target
        /// language is copied, and the record always carries the attribute's own name.
        /// </summary>
        protected override void TranslateDimensionAttributes(Dimension arg_translatedDimension, XElement rootXmlElement, int arg_language)
        {
            foreach (DimensionAttribute dimLevel in arg_translatedDimension.Attributes)
            {
                try
                {
                    /// Translation of Attribute

                    /// Attribute Name translation
                    string attributeDesc = dimLevel.Name;

                    Translation attrNameLang = dimLevel.Translations.FindByLanguage(1033);

                    if (null != attrNameLang)
                    {
                        foreach (Translation translationValues in attrNameLang.Translations)
                        {
                            if (translationValues.Language == arg_language)
                            {
                                dimLevel.Translations.Add(new Translation() { Language = arg_language, Caption = translationValues.Caption });
                            }
                        }
                    }

                    // Recorded with a null parent and property "Description", matching the add
                    // strategy's attribute records.
                    translatedObjects.Add(new ScriptTranslation(attributeDesc, "Dimension", null, dimLevel.ID, "Description", arg_language, dimLevel.Name));
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
    }
}
