/*
 * Adds captions from a per-language XML tree to a deployed Analysis Services dimension, its
 * attributes, its hierarchies and their levels, but never replaces a translation that already
 * exists for that language. Each override finds its XML element by a kind name and a bracketed ID
 * path, reads the Caption child with XElemHelpers, and adds a translation only if the caption is
 * not blank and the language is not yet present. The hierarchy override calls the level override
 * itself for each hierarchy. Each hierarchy, level and attribute is wrapped in its own try block,
 * so one failing item does not stop the loop.
 */
using RenveRex.Localization.FilePerLanguageImpl.ItemTranslators;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using Microsoft.AnalysisServices;
using System;
using System.Xml.Linq;

namespace RenveRex.Localization.FilePerLanguageImpl
{
    /// <summary>
    /// Add-only variant of DimensionTranslationStrategy: it fills gaps in the translations and
    /// leaves existing ones as they are.
    /// </summary>
    public class DimensionTranslationAddStrategy : DimensionTranslationStrategy
    {
        public DimensionTranslationAddStrategy(ILoggerService logger) : base(logger) { }

        /// <summary>
        /// The dimension element is looked up by the path "[ID]", so a dimension with ID D1 matches
        /// the key "[D1]".
        /// </summary>
        protected override void TranslateDimensionName(Dimension translatedDimension, XElement rootXmlElement, int arg_language)
        {
            XElement dimTranslationXmlElement = XElemHelpers.GetXmlElement(rootXmlElement, "Dimension", @"[{0}]".FormatedWith(translatedDimension.ID));
            string caption = XElemHelpers.TranslateXmlElement(dimTranslationXmlElement, "Caption");

            //if translations exists on deployed item they will not be overitten
            if (!translatedDimension.Translations.Contains(arg_language) && !string.IsNullOrWhiteSpace(caption) )
            {
                // The language is the integer language ID passed in, so each language gets at most
                // one caption on the dimension.
                translatedDimension.Translations.Add(arg_language, caption);
            }
        }

        protected override void TranslateDimensionHierarchies(Dimension arg_translatedDimension, XElement rootXmlElement, int arg_language)
        {
            foreach (Hierarchy dimHierarchy in arg_translatedDimension.Hierarchies)
            {
                // The try covers both the hierarchy caption and its levels, so an error in one
                // hierarchy skips only that hierarchy's remaining work.
                try
                {
                    // Hierarchy keys have two segments: hierarchy H1 of dimension D1 is looked up
                    // as "[D1].[H1]".
                    XElement dimHierarchyTranslationXmlElement = XElemHelpers.GetXmlElement(rootXmlElement, "Dimension.Hierarchy", @"[{0}].[{1}]".FormatedWith(arg_translatedDimension.ID, dimHierarchy.ID));
                    if (dimHierarchyTranslationXmlElement != null)
                    {
                        string caption = XElemHelpers.TranslateXmlElement(dimHierarchyTranslationXmlElement, "Caption");
                        //if translations exists on deployed item they will not be overitten
                        if (!dimHierarchy.Translations.Contains(arg_language) && !string.IsNullOrWhiteSpace(caption))
                        {
                            dimHierarchy.Translations.Add(arg_language, caption);
                        }
                    }

                    // This runs even when the hierarchy has no XML element, so levels can still be
                    // translated without a hierarchy caption.
                    TranslateHierarchyLevels(arg_translatedDimension, dimHierarchy, rootXmlElement, arg_language);
                }
                catch (Exception ex)
                {
                    var ErrorMsg = $"Error loading translation [{arg_language.ToString()}] for Dimesnion [{arg_translatedDimension.ID}] hierarchy [{dimHierarchy.ID}] ";
                    BI4Exception bi4Ex = new BI4Exception("WARNING_39", ErrorMsg, ex, @"RenveRex.Localization.FilePerLanguageImpl.ItemTranslators.DimensionTranslationAddStrategy.TranslateDimensionHierarchies()");

                }
            }
        }

        protected override void TranslateHierarchyLevels(Dimension arg_translatedDimension, Hierarchy arg_dimHierarchy, XElement rootXmlElement, int arg_language)
        {
            foreach (Level level in arg_dimHierarchy.Levels)
            {
                // The per-level try lets the other levels of the hierarchy carry on when one level
                // fails.
                try
                {
                    // Level keys have three segments: level L1 of hierarchy H1 in dimension D1
                    // becomes "[D1].[H1].[L1]".
                    XElement dimHierarchyTranslationXmlElement = XElemHelpers.GetXmlElement(rootXmlElement, "Dimension.Hierarchy.Level", @"[{0}].[{1}].[{2}]".FormatedWith(arg_translatedDimension.ID, arg_dimHierarchy.ID, level.ID));
                    if (dimHierarchyTranslationXmlElement != null)
                    {
                        string caption = XElemHelpers.TranslateXmlElement(dimHierarchyTranslationXmlElement, "Caption");
                        //if translations exists on deployed item they will not be overitten
                        if (!level.Translations.Contains(arg_language) && !string.IsNullOrWhiteSpace(caption))
                        {
                            level.Translations.Add(arg_language, caption);
                        }
                    }
                }
                catch (Exception ex)
                {
                    var ErrorMsg = $"Error loading translation [{arg_language.ToString()}] for dimesnion hierarchy [{arg_dimHierarchy.ID}] level [{level.ID}] ";
                    BI4Exception bi4Ex = new BI4Exception("WARNING_39", ErrorMsg, ex, @"RenveRex.Localization.FilePerLanguageImpl.ItemTranslators.DimensionTranslationAddStrategy.TranslateHierarchyLevels()");
                }
            }
        }

        protected override void TranslateDimensionAttributes(Dimension arg_translatedDimension,  XElement rootXmlElement, int arg_language)
        {
            foreach (DimensionAttribute dimAttribute in arg_translatedDimension.Attributes)
            {
                try
                {
                    XElement dimAttrTranslationXmlElement = XElemHelpers.GetXmlElement(rootXmlElement, "Dimension.Attribute", @"[{0}].[{1}]".FormatedWith(arg_translatedDimension.ID, dimAttribute.ID));
                    if (dimAttrTranslationXmlElement != null)
                    {
                        // Attribute translations also carry a DisplayFolder, so this method keeps
                        // a reference to the translation object instead of only calling Add.
                        AttributeTranslation dimAttTrans = null;
                        string caption = XElemHelpers.TranslateXmlElement(dimAttrTranslationXmlElement, "Caption");
                        // An existing translation for the language is reused, and its caption is
                        // left unchanged.
                        dimAttTrans = dimAttribute.Translations.FindByLanguage(arg_language) as AttributeTranslation;
                        // A new translation is created only if none exists and the caption is not
                        // blank.
                        if (dimAttTrans == null)
                        {
                            if (!string.IsNullOrWhiteSpace(caption))
                                dimAttTrans = dimAttribute.Translations.Add(arg_language, caption);

                        }

                        // DisplayFolder is applied to the existing translation or to the new one.
                        // An existing translation's caption is kept, but its folder is replaced
                        // when the XML gives a non-blank one.
                        string displayFolder = XElemHelpers.TranslateXmlElement(dimAttrTranslationXmlElement, "DisplayFolder");
                        // If there is no translation, because none existed and the caption was
                        // blank, the display folder is dropped.
                        if (!string.IsNullOrWhiteSpace(displayFolder) && dimAttTrans != null)
                            dimAttTrans.DisplayFolder = displayFolder;
                    }
                }
                catch (Exception ex)
                {
                    var ErrorMsg = $"Error loading translation [{arg_language.ToString()}] for Dimensnion [{arg_translatedDimension.ID}] attribute [{dimAttribute.ID}] ";
                    BI4Exception bi4Ex = new BI4Exception("WARNING_39", ErrorMsg, ex, @"RenveRex.Localization.FilePerLanguageImpl.ItemTranslators.TranslateDimensionHierarchies.TranslateDimensionAttributes()");
                }
            }

        }
    }
}
