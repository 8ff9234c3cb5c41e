/*
 * Adds per-language captions to an Analysis Services cube and to its dimensions, measure groups,
 * measures and MDX calculation properties, and never changes any object's Name. Each override
 * builds a bracketed key from object IDs, such as "[CubeID].[DimensionID]", and finds the matching
 * element in the translation XML. It adds a Translation for the given language only when the
 * object has none for that language yet and the caption is not blank. Measures are reached only
 * through TranslateMeasureGroups, which calls TranslateMeasures for each group. Failures inside
 * the loops are caught for each item, and the loop moves on to the next item.
 */
using System;
using System.Xml.Linq;
using Microsoft.AnalysisServices;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Exceptions;
using System.Linq;

namespace RenveRex.Localization.FilePerLanguageImpl.ItemTranslators
{
    public class CubeTranslationAddStrategy : CubeTranslationStrategy
    {
        /// <summary>
        /// The logger is passed to the base class, and the catch block in TranslateMdxScripts
        /// reaches it there through the inherited logger field.
        /// </summary>
        public CubeTranslationAddStrategy(ILoggerService logger)
            : base(logger)
        {
        }

        /// <summary>
        /// Looks up the "Cube" element keyed "[CubeID]" and adds its Caption as the cube's
        /// translation for arg_language. Nothing is added if that language already has a
        /// translation or the caption is null, empty or whitespace, so on a second run for the same
        /// language the first caption stays.
        /// </summary>
        protected override void TranslateCubeName(Cube translatedCube, XElement arg_translationXml, int arg_language)
        {
            XElement translationXml = arg_translationXml.GetXmlElement("Cube", "[{0}]".FormatedWith(translatedCube.ID));

            string cubeCaption = XElemHelpers.TranslateXmlElement(translationXml, "Caption");
            if (translatedCube.Translations.Contains(arg_language) == false && string.IsNullOrWhiteSpace(cubeCaption) == false)
            {
                translatedCube.Translations.Add(arg_language, cubeCaption);
            }
        }

        /// <summary>
        /// For each cube dimension, looks up the "Cube.Dimension" element under
        /// "[CubeID].[DimensionID]", for example "[Sales].[Customer]", and adds its caption under
        /// the same rule as the cube name: no overwrite and no blank caption. A dimension with no
        /// element is skipped.
        /// </summary>
        protected override void TranslateCubeDimensions(Cube arg_translatedCube, XElement arg_transXElem, int arg_language)
        {
            foreach (CubeDimension translatedDimension in arg_translatedCube.Dimensions)
            {
                try
                {
                    XElement rootXmlElement = arg_transXElem.GetXmlElement("Cube.Dimension", "[{0}].[{1}]".FormatedWith(arg_translatedCube.ID, translatedDimension.ID));
                    if (rootXmlElement != null)
                    {
                        string rootDimensionCap = XElemHelpers.TranslateXmlElement(rootXmlElement, "Caption");
                        if (translatedDimension.Translations.Contains(arg_language) == false && string.IsNullOrWhiteSpace(rootDimensionCap) == false)
                        {
                            translatedDimension.Translations.Add(arg_language, rootDimensionCap);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one dimension does not stop the loop; the error is wrapped in
                    // a BI4Exception and processing continues with the next dimension.
                    string message = string.Format("Error loading translation [{2}] for Cube [{0}] dimension [{1}] ", arg_translatedCube.ID, translatedDimension.ID, arg_language.ToString());
                    BI4Exception biEx = new BI4Exception("WARNING_39", message, ex, this.GetType().FullName + ".TranslateCubeDimensions()");
                    continue;
                }
            }
        }

        /// <summary>
        /// Adds the measure group caption found under "[CubeID].[MeasureGroupID]" and then
        /// translates the group's measures. TranslateMeasures runs even when the group has no
        /// element of its own, because each measure is looked up by its own three-part key.
        /// </summary>
        protected override void TranslateMeasureGroups(Cube arg_translatedCube, XElement arg_translationXml, int arg_language)
        {
            foreach (MeasureGroup translatedCubeMeasures in arg_translatedCube.MeasureGroups)
            {
                try
                {
                    XElement rootXmlElement = arg_translationXml.GetXmlElement("Cube.MeasureGroup", "[{0}].[{1}]".FormatedWith(arg_translatedCube.ID, translatedCubeMeasures.ID));
                    if (rootXmlElement != null)
                    {
                        string rootMGCaption = XElemHelpers.TranslateXmlElement(rootXmlElement, "Caption");
                        if (translatedCubeMeasures.Translations.Contains(arg_language) == false && string.IsNullOrWhiteSpace(rootMGCaption) == false)
                        {
                            translatedCubeMeasures.Translations.Add(arg_language, rootMGCaption);
                        }
                    }

                    TranslateMeasures(arg_translatedCube, translatedCubeMeasures, arg_translationXml, arg_language);

                }
                catch (Exception ex)
                {
                    // A failure here moves on to the next measure group. If it happens before
                    // TranslateMeasures is reached, the measures of that group get no translation.
                    string message = string.Format("Error loading translation [{2}] for Cube [{0}] dimension [{1}] ", arg_translatedCube.ID, translatedCubeMeasures.ID, arg_language.ToString());
                    BI4Exception biEx = new BI4Exception("WARNING_39", message, ex, "RenveRex.Localization.FilePerLanguageImpl.ItemTranslators.CubeTranslationTranslateStrategy.TranslateCubeDimensions()");
                    continue;
                }
            }
        }

        /// <summary>
        /// Measures are keyed "[CubeID].[MeasureGroupID].[MeasureID]". A measure translation
        /// carries a DisplayFolder as well as a Caption, so a Translation object is built and
        /// filled in, instead of using the Add overload that takes only a language and a caption.
        /// </summary>
        protected override void TranslateMeasures(Cube arg_translatedCube, MeasureGroup arg_translatedCubeMeasures, XElement arg_translationXml, int arg_language)
        {
            foreach (Measure translatedMeasure in arg_translatedCubeMeasures.Measures)
            {
                try
                {
                    XElement rootXmlElement =
                        arg_translationXml
                        .GetXmlElement
                        (
                        "Cube.MeasureGroup.Measure",
                        "[{0}].[{1}].[{2}]".FormatedWith(arg_translatedCube.ID, arg_translatedCubeMeasures.ID, translatedMeasure.ID)
                        );

                    // No element exists for this measure, so there is nothing to add and the loop
                    // moves to the next one.
                    if (rootXmlElement == null)
                        continue;

                    string translatedMeasureCaption = XElemHelpers.TranslateXmlElement(rootXmlElement, "Caption");
                    // When the XML gives no DisplayFolder, the measure's own DisplayFolder is
                    // used, so the new translation keeps the folder the measure already has.
                    string translatedMeasureDisplayFolder = XElemHelpers.TranslateXmlElement(rootXmlElement, "DisplayFolder").OnEmptySetTo(translatedMeasure.DisplayFolder);

                    // An existing translation for arg_language is never replaced, and a blank
                    // caption adds nothing even when the XML supplies a DisplayFolder.
                    if (translatedMeasure.Translations.Contains(arg_language) == false && string.IsNullOrWhiteSpace(translatedMeasureCaption) == false)
                    {
                        Translation newTranslation = new Translation();
                        newTranslation.Language = arg_language;
                        newTranslation.Caption = translatedMeasureCaption;
                        newTranslation.DisplayFolder = translatedMeasureDisplayFolder;
                        translatedMeasure.Translations.Add(newTranslation);
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one measure is caught here, and the rest of the same group's
                    // measures are still processed.
                    string message = string.Format("Error loading translation [{2}] for MeasureGroup [{0}] measure [{1}] ", arg_translatedCubeMeasures.ID, translatedMeasure.ID, arg_language.ToString());
                    BI4Exception biEx = new BI4Exception("WARNING_39", message, ex, "RenveRex.Localization.FilePerLanguageImpl.ItemTranslators.CubeTranslationTranslateStrategy.TranslateCubeDimensions()");
                    continue;
                }
            }
        }

        /// <summary>
        /// Calculation properties are keyed "[CubeID].[CalculationReference]". A reference is
        /// itself bracketed, so a key looks like "[Sales].[Measures].[Margin]". Each property gets
        /// a Caption and a DisplayFolder translation under the same rule as measures.
        /// </summary>
        protected override void TranslateMdxScripts(Cube arg_translatedCube, XElement arg_cubeXmlElement, int arg_language)
        {
            foreach (MdxScript translatedMdxs in arg_translatedCube.MdxScripts)
            {
                try
                {
                    foreach (CalculationProperty scriptCalculation in translatedMdxs.CalculationProperties)
                    {
                        XElement rootXmlElement =
                        arg_cubeXmlElement
                        .GetXmlElement
                        (
                        "Cube.MdxScript.CalculationProperty",
                        "[{0}].[{1}]".FormatedWith(arg_translatedCube.ID, scriptCalculation.CalculationReference)
                        );

                        string translatedMeasureCaption = XElemHelpers.TranslateXmlElement(rootXmlElement, "Caption");
                        string translatedMeasureDisplayFolder = XElemHelpers.TranslateXmlElement(rootXmlElement, "DisplayFolder").OnEmptySetTo(scriptCalculation.DisplayFolder);

                        if (scriptCalculation.Translations.Contains(arg_language) == false && string.IsNullOrWhiteSpace(translatedMeasureCaption) == false)
                        {
                            Translation newTranslation = new Translation();
                            newTranslation.Language = arg_language;
                            newTranslation.Caption = translatedMeasureCaption;
                            newTranslation.DisplayFolder = translatedMeasureDisplayFolder;
                            scriptCalculation.Translations.Add(newTranslation);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The try wraps the whole property loop, so an exception on one calculation
                    // property skips the remaining properties of that script. The message is
                    // logged as WARNING_57, and the next script is processed.
                    string message = string.Format("Error loading translation [{2}] for Cube [{0}] dimension [{1}] ", arg_translatedCube.ID, translatedMdxs.ID, arg_language.ToString());
                    BI4Exception biEx = new BI4Exception("WARNING_39", message, ex, this.GetType().FullName + ".TranslateCubeDimensions()");
                    logger.LogWarning("WARNING_57", message);
                    continue;
                }
            }
        }
    }
}
