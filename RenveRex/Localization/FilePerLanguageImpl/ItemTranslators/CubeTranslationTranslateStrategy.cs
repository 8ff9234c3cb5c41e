/*
 * Renames an Analysis Services cube and its dimensions, measure groups, visible measures and MDX
 * calculation properties to the captions in the translation XML for one language. Each old/new
 * pair is recorded as a ScriptTranslation in the inherited translatedObjects list. Lookups use
 * object IDs, which renaming does not change, so renaming a parent before its children does not
 * affect the children's lookups. Captions go through OnEmptySetTo with the current name and then
 * DBAnalysisValidName, so an element with no caption still produces a record whose new name comes
 * from the old one. Calculation properties are renamed in two passes, and failures in the loops
 * are logged as WARNING_57 before the next item is processed.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.AnalysisServices;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using System.Collections.Generic;

namespace RenveRex.Localization.FilePerLanguageImpl.ItemTranslators
{
    /// <summary>
    /// Cube translation strategy designed to translate the cube itself and its dimensions, measure groups, measures and calculations
    /// </summary>
    public class CubeTranslationTranslateStrategy : CubeTranslationStrategy
    {
        /// <summary>
        /// Passes the logger to the base class; the catch blocks reach it there as logger.
        /// </summary>
        public CubeTranslationTranslateStrategy(ILoggerService logger)
            : base(logger)
        {
        }

        /// <summary>
        /// If a "Cube" element exists under "[CubeID]", the cube takes its caption as the new Name,
        /// or its current Name when the caption is empty. A CubeName record maps the old name to
        /// the new one, both as returned by DBAnalysisValidName. Without an element the cube keeps
        /// its name and nothing is recorded.
        /// </summary>
        protected override void TranslateCubeName(Cube arg_translatedCube, XElement arg_translationXml, int arg_language)
        {
            XElement translationXml = arg_translationXml.GetXmlElement("Cube", "[{0}]".FormatedWith(arg_translatedCube.ID));
            if (translationXml != null)
            {
                string cubeSetName = XElemHelpers.TranslateXmlElement(translationXml, "Caption").OnEmptySetTo(arg_translatedCube.Name).DBAnalysisValidName();
                // The record is added before Name is assigned, because the old name is read from
                // the cube itself.
                translatedObjects.Add(new ScriptTranslation(arg_translatedCube.Name.DBAnalysisValidName(), cubeSetName, ScriptTranslationType.CubeName));
                arg_translatedCube.Name = cubeSetName.DBAnalysisValidName();
            }
        }

        /// <summary>
        /// Looks first for a cube-specific "Cube.Dimension" element under "[CubeID].[DimensionID]"
        /// and falls back to the plain "Dimension" element under "[DimensionID]". For example, a
        /// dimension with ID "Customer" and no "[Sales].[Customer]" entry takes the caption under
        /// "[Customer]". If neither exists, the dimension keeps its name.
        /// </summary>
        protected override void TranslateCubeDimensions(Cube arg_translatedCube, XElement arg_translationXml, int arg_language)
        {
            foreach (CubeDimension translatedDimension in arg_translatedCube.Dimensions)
            {
                try
                {
                    XElement rootXmlElement = arg_translationXml.GetXmlElement("Cube.Dimension", "[{0}].[{1}]".FormatedWith(arg_translatedCube.ID, translatedDimension.ID));
                    if (rootXmlElement == null)
                    {
                        rootXmlElement = arg_translationXml.GetXmlElement("Dimension", "[{0}]".FormatedWith(translatedDimension.ID));
                    }

                    if (rootXmlElement != null)
                    {
                        string rootDimensionCap = XElemHelpers.TranslateXmlElement(rootXmlElement, "Caption").OnEmptySetTo(translatedDimension.Name).DBAnalysisValidName();
                        translatedObjects.Add(new ScriptTranslation(translatedDimension.Name.DBAnalysisValidName(), rootDimensionCap, ScriptTranslationType.Dimension));
                        translatedDimension.Name = rootDimensionCap.DBAnalysisValidName();
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one dimension is logged as WARNING_57, and the loop continues
                    // with the next dimension.
                    string message = string.Format("Error loading translation [{2}] for Cube [{0}] dimension [{1}] ", arg_translatedCube.Name, translatedDimension.Name, arg_language.ToString());
                    BI4Exception biEx = new BI4Exception("WARNING_39", message, ex, this.GetType().FullName + ".TranslateCubeDimensions()");
                    logger.LogWarning("WARNING_57", message);
                    continue;
                }
            }
        }

        /// <summary>
        /// Renames each measure group that has an element under "[CubeID].[MeasureGroupID]". The
        /// record stores the old Name unprocessed and the new caption processed. The group's
        /// measures are translated whether or not the group had an element.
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
                        string rootMGCaption = XElemHelpers.TranslateXmlElement(rootXmlElement, "Caption").OnEmptySetTo(translatedCubeMeasures.Name).DBAnalysisValidName();
                        translatedObjects.Add(new ScriptTranslation(translatedCubeMeasures.Name, rootMGCaption, ScriptTranslationType.MeasureGroup));
                        translatedCubeMeasures.Name = rootMGCaption;
                    }

                    // This runs after the group has been renamed; measure keys use the group's ID,
                    // not its Name, so the rename does not change them.
                    TranslateMeasures(arg_translatedCube, translatedCubeMeasures, arg_translationXml, arg_language);

                }
                catch (Exception ex)
                {
                    // A failure here skips the group's measures only if it happens before
                    // TranslateMeasures is called; the loop then moves on to the next group.
                    string message = string.Format("Error loading translation [{2}] for Cube [{0}] dimension [{1}] ", arg_translatedCube.Name, translatedCubeMeasures.Name, arg_language.ToString());
                    BI4Exception biEx = new BI4Exception("WARNING_39", message, ex, this.GetType().FullName + ".TranslateCubeDimensions()");
                    logger.LogWarning("WARNING_57", message);
                    continue;
                }
            }
        }

        /// <summary>
        /// Measures are looked up under "[CubeID].[MeasureGroupID].[MeasureID]". Both caption and
        /// DisplayFolder fall back to the measure's current values, and both go through
        /// DBAnalysisValidName.
        /// </summary>
        protected override void TranslateMeasures(Cube arg_translatedCube, MeasureGroup arg_translatedCubeMeasures, XElement arg_translationXml, int arg_language)
        {
            foreach (Measure translatedMeasure in arg_translatedCubeMeasures.Measures)
            {
                // Hidden measures are skipped before the try, so they keep their names and produce
                // no ScriptTranslation.
                if (translatedMeasure.Visible == false) continue;

                try
                {
                    XElement rootXmlElement =
                            arg_translationXml
                            .GetXmlElement
                            (
                            "Cube.MeasureGroup.Measure",
                            "[{0}].[{1}].[{2}]".FormatedWith(arg_translatedCube.ID, arg_translatedCubeMeasures.ID, translatedMeasure.ID)
                            );

                    if (rootXmlElement != null)
                    {
                        string translatedMeasureCaption = XElemHelpers.TranslateXmlElement(rootXmlElement, "Caption").OnEmptySetTo(translatedMeasure.Name).DBAnalysisValidName();
                        string translatedMeasureDisplayFolder = XElemHelpers.TranslateXmlElement(rootXmlElement, "DisplayFolder").OnEmptySetTo(translatedMeasure.DisplayFolder).DBAnalysisValidName();


                        translatedObjects.Add(new ScriptTranslation(translatedMeasure.Name, translatedMeasureCaption, ScriptTranslationType.Measure));

                        // Keeps the current name if the processed caption comes out null or empty.
                        translatedMeasure.Name = string.IsNullOrEmpty(translatedMeasureCaption) ? translatedMeasure.Name : translatedMeasureCaption;
                        translatedMeasure.DisplayFolder = translatedMeasureDisplayFolder;
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one measure is logged, and the loop continues with the next
                    // measure of the same group.
                    string message = string.Format("Error loading translation [{2}] for MeasureGroup [{0}] measure [{1}] ", arg_translatedCubeMeasures.Name, translatedMeasure.Name, arg_language.ToString());
                    BI4Exception biEx = new BI4Exception("WARNING_39", message, ex, this.GetType().FullName + ".TranslateCubeDimensions()");
                    logger.LogWarning("WARNING_57", message);
                    continue;
                }
            }
        }

        /// <summary>
        /// A structure to hold MdxScript data
        /// </summary>
        private struct SCaptAndDisplayFolder
        {
            /// <summary>
            /// Translated caption, which becomes the measure name in the property's new
            /// CalculationReference.
            /// </summary>
            public string Caption
            {
                get; set;
            }

            /// <summary>
            /// DisplayFolder that is assigned to the property in the second pass.
            /// </summary>
            public string DisplayFolder
            {
                get; set;
            }
        }

        /// <summary>
        /// Translates the names inside the MDX calculations code
        /// </summary>
        /// <param name="translatedCube">The cube that contains the MdxScripts</param>
        /// <param name="translationXml">The xml that contains the translations by language</param>
        /// <param name="arg_language">The current language key</param>
        protected override void TranslateMdxScripts(Cube translatedCube, XElement translationXml, int arg_language)
        {
            // The first pass only reads. For each calculation property that has an XML element, it
            // stores the new caption and folder in calcPropTranslations and builds an
            // MdxCalculation mapping in pendingTranslations.
            foreach (MdxScript scriptItem in translatedCube.MdxScripts)
            {
                try
                {
                    // Get new measure names
                    Dictionary<CalculationProperty, SCaptAndDisplayFolder> calcPropTranslations = new Dictionary<CalculationProperty, SCaptAndDisplayFolder>();
                    // These mappings are added to translatedObjects only after both passes finish,
                    // so a script that throws contributes no mapping.
                    List<ScriptTranslation> pendingTranslations = new List<ScriptTranslation>();
                    foreach (CalculationProperty scriptCalculation in scriptItem.CalculationProperties)
                    {
                        XElement rootXmlElement =
                            translationXml
                            .GetXmlElement
                            (
                            "Cube.MdxScript.CalculationProperty",
                            "[{0}].[{1}]".FormatedWith(translatedCube.ID, scriptCalculation.CalculationReference)
                            );

                        if (rootXmlElement == null)
                            continue;

                        // Takes the part after the first dot and strips its outer characters.
                        // "[Measures].[Gross Margin]" splits into "[Measures]" and "[Gross
                        // Margin]", and Substring(1, Length - 2) leaves "Gross Margin". A
                        // reference with no dot throws here, and the catch skips the rest of this
                        // script.
                        string calcPropName = scriptCalculation.CalculationReference.Split('.')[1];
                        calcPropName = calcPropName.Substring(1, calcPropName.Length - 2);

                        // The bare name is the fallback caption, so a property with an element but
                        // an empty caption keeps its measure name.
                        string translatedMeasureCaption = XElemHelpers.TranslateXmlElement(rootXmlElement, "Caption").OnEmptySetTo(calcPropName).DBAnalysisValidName();
                        string translatedMeasureDisplayFolder = XElemHelpers.TranslateXmlElement(rootXmlElement, "DisplayFolder").OnEmptySetTo(scriptCalculation.DisplayFolder);


                        // New reference in measure form, for example "[Measures].[Net Margin]" for
                        // the caption "Net Margin".
                        string destCalculationRef = "[Measures].[{0}]".FormatedWith(translatedMeasureCaption);
                        string sourceCalculationRef = scriptCalculation.CalculationReference;


                        // An MdxCalculation record leaves both name arguments empty and carries
                        // the whole mapping in Translation, in the form "source=dest".
                        ScriptTranslation newTranslation = new ScriptTranslation("", "", ScriptTranslationType.MdxCalculation);
                        // A source already in bracketed form is used as it is, giving
                        // "[Measures].[Gross Margin]=[Measures].[Net Margin]". A source with no
                        // '[' is first wrapped as "[Measures].[source]".
                        newTranslation.Translation =
                            sourceCalculationRef.Contains('[')
                            ? "{0}={1}".FormatedWith(sourceCalculationRef, destCalculationRef)
                            : "[Measures].[{0}]={1}".FormatedWith(sourceCalculationRef, destCalculationRef);

                        pendingTranslations.Add(newTranslation);

                        SCaptAndDisplayFolder captAndDisplayFolder = new SCaptAndDisplayFolder();
                        captAndDisplayFolder.Caption = translatedMeasureCaption;
                        captAndDisplayFolder.DisplayFolder = translatedMeasureDisplayFolder;
                        calcPropTranslations.Add(scriptCalculation, captAndDisplayFolder);
                    }

                    // The loop runs over the dictionary keys, not over CalculationProperties,
                    // because it removes and re-adds items, and changing a collection while a
                    // foreach enumerates it throws. Each property is taken out, given its new
                    // reference and folder, and added back to the collection.
                    foreach (CalculationProperty item in calcPropTranslations.Keys)
                    {
                        scriptItem.CalculationProperties.Remove(item);
                        item.CalculationReference = "[Measures].[{0}]".FormatedWith(calcPropTranslations[item].Caption);
                        item.DisplayFolder = calcPropTranslations[item].DisplayFolder;
                        scriptItem.CalculationProperties.Add(item);
                    }

                    foreach (ScriptTranslation pendingTranslation in pendingTranslations)
                    {
                        translatedObjects.Add(pendingTranslation);
                    }
                }
                catch (Exception ex)
                {
                    // The try covers the whole script. A failure drops every later change for that
                    // script, and none of its mappings reach translatedObjects; properties already
                    // changed in the second pass keep their changes.
                    string message = string.Format("Error loading translation [{0}] for MDX Script [{1}]", arg_language.ToString(), scriptItem.Name);
                    BI4Exception biEx = new BI4Exception("WARNING_39", message, ex, this.GetType().FullName + ".TranslateCubeDimensions()");
                    logger.LogWarning("WARNING_57", message);
                }
            }
        }
    }
}
