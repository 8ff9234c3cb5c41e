/*
 * Fills a cube's translation collections from a BI4CubeTranslation file without overwriting
 * anything. A language is added only when the target object has no entry for it yet.
 * GetTranslatedObject takes the caller's cube or builds an editable one. It then runs four
 * helpers, over the cube name, the dimensions, the measure groups with their measures, and the MDX
 * script calculation properties. Each helper finds the target object by the ID from the file,
 * skips it when it is missing, and parses each language string as an integer code.
 */
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Localization.Interface;
using RenveRex.Module.Classes.Translations;
using RenveRex.Utility;
using Microsoft.AnalysisServices;
using System.Collections.Generic;

namespace RenveRex.Localization.LegacyModuleImpl.ItemTranslators
{
    /// <summary>
    ///  This class is responsbile for implementing the logic for the cube add of translation.
    /// <para>
    ///     If a language doesn't exist in source language, add it. Otherwise keep the source language:
    /// </para>
    /// </summary>
    /// <seealso cref="ITranslatable" />
    public class CubeTranslationAddStrategy : ITranslatable
    {
        #region Publlic Methods

        /// <summary>
        ///     Gets the translated analytical object defined in the <paramref name="arg_sourceTranslationFile" />.
        /// </summary>
        /// <param name="arg_sourceTranslationFile">The source translation file.</param>
        /// <param name="arg_language">The language code.</param>
        public ProcessableMajorObject GetTranslatedObject(IAnalyticalObjectHolder objHolder, object arg_sourceTranslationFile, string arg_language, out List<ScriptTranslation> translatedObjects, ProcessableMajorObject po = null)
        {
            // The out list has to be assigned before returning, and this strategy leaves it empty.
            translatedObjects = new List<ScriptTranslation>();
            // A supplied object is reused and must be a Cube, or the cast throws; without one, a
            // new editable cube is built from the holder.
            Cube translatedCube = (po != null) ? (Cube)po : EditableAnalyticalObjectBuilder.CreateEditableCube(objHolder);

            // if not parse the translation properties
            BI4CubeTranslation translationFile = arg_sourceTranslationFile as BI4CubeTranslation;

            // Adds a given language translation for the Cube.Name property
            AddCubeNameTranslations(translationFile, translatedCube);

            // Each helper writes a different collection, so the order of these calls does not
            // change the result.
            AddCubeDimensionsTranslations(translationFile, translatedCube);

            AddMeasureGroupsTranslations(translationFile, translatedCube);

            AddMdxScriptsTranslations(translationFile, translatedCube);

            // The same cube instance is returned, whether it was passed in or built here.
            return translatedCube;
        }

        #endregion Publlic Methods

        #region Helpers

        /// <summary>
        /// For each script in the file that exists on the cube, adds missing languages to the
        /// calculation properties matched by their calculation reference.
        /// </summary>
        private void AddMdxScriptsTranslations(BI4CubeTranslation translationFile, Cube translatedCube)
        {
            foreach (MdxScriptObjectTranslation mdxScriptTranslation in translationFile.Cube.MdxScripts)
            {
                MdxScript translatedMdxScript = translatedCube.MdxScripts.Find(mdxScriptTranslation.Id);
                // A script absent from the cube is skipped together with all its calculation
                // properties.
                if (translatedMdxScript != null)
                {
                    // Add CalculationProperties category translations
                    foreach (RenveRex.Module.Classes.Translations.CalculationProperty calculatedMemberProperiesTranslation in mdxScriptTranslation.CalculationProperties)
                    {
                        Microsoft.AnalysisServices.CalculationProperty translatedCalcProperty = translatedMdxScript.CalculationProperties.Find(calculatedMemberProperiesTranslation.CalculationReference);
                        if (translatedCalcProperty != null)
                        {
                            // Adding/Replacing CalculatedMemberProperty Translation
                            foreach (var translation in calculatedMemberProperiesTranslation.Translations)
                            {
                                // The language is parsed before the check, so a non-numeric
                                // language throws FormatException and ends the whole call.
                                // Example: "1031" not yet present is added with its caption; a
                                // second "1031" entry later in the file is then skipped, so the
                                // first caption in the file wins.
                                if (!translatedCalcProperty.Translations.Contains(int.Parse(translation.Language)))
                                    translatedCalcProperty.Translations.Add(int.Parse(translation.Language), translation.Caption);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works on two levels: first the measure group's own translations, then those of each of
        /// its measures found by ID. The measures of a group missing from the cube are never
        /// visited.
        /// </summary>
        private void AddMeasureGroupsTranslations(BI4CubeTranslation translationFile, Cube translatedCube)
        {
            foreach (var measureGroupTranslation in translationFile.Cube.MeasureGroups)
            {
                MeasureGroup translatedMeasureGroup = translatedCube.MeasureGroups.Find(measureGroupTranslation.Id);
                if (translatedMeasureGroup != null)
                {
                    // Add MeasureGroup transaltion
                    foreach (BI4Translation translation in measureGroupTranslation.Translations)
                    {
                        // The same add-if-absent rule as for the cube name applies, so an existing
                        // caption for the language stays as it is.
                        if (!translatedMeasureGroup.Translations.Contains(int.Parse(translation.Language)))
                            translatedMeasureGroup.Translations.Add(int.Parse(translation.Language), translation.Caption);
                    }
                    // Add Measures translations
                    foreach (var measureTranslation in measureGroupTranslation.Measures)
                    {
                        Measure translatedMeasure = translatedMeasureGroup.Measures.Find(measureTranslation.ID);
                        if (translatedMeasure != null)
                        {
                            // Adding/Replacing Measure Translation
                            foreach (var translation in measureTranslation.Translations)
                            {
                                // The Translation object is built before the check and is simply
                                // dropped when the language already exists.
                                Microsoft.AnalysisServices.Translation newTranslation = new Microsoft.AnalysisServices.Translation(int.Parse(translation.Language), translation.Caption);
                                if (!translatedMeasure.Translations.Contains(int.Parse(translation.Language)))
                                    translatedMeasure.Translations.Add(newTranslation);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dimensions are matched by ID, and those not on the cube are skipped.
        /// </summary>
        private void AddCubeDimensionsTranslations(BI4CubeTranslation translationFile, Cube translatedCube)
        {
            //  iterate for each cube dimension and add the language and its translation, if not already defined
            foreach (ObjectTranslation dimTranslation in translationFile.Cube.Dimensions)
            {
                CubeDimension translatedDims = translatedCube.Dimensions.Find(dimTranslation.ID);
                if (translatedDims != null)
                {
                    foreach (BI4Translation translation in dimTranslation.Translations)
                    {
                        Microsoft.AnalysisServices.Translation src = new Microsoft.AnalysisServices.Translation(int.Parse(translation.Language), translation.Caption);
                        // The check uses the parsed code held by src, so "1031" and "01031" both
                        // parse to 1031 and count as the same language.
                        if (!translatedDims.Translations.Contains(src.Language))
                            translatedDims.Translations.Add(src);
                    }
                }
            }
        }

        private void AddCubeNameTranslations(BI4CubeTranslation translationFile, Cube translatedCube)
        {
            // These are cube-level captions; an empty list in the file leaves the cube's
            // translations untouched.
            foreach (BI4Translation cubeNameTranslation in translationFile.Cube.Translations)
            {
                if (!translatedCube.Translations.Contains(int.Parse(cubeNameTranslation.Language)))
                    translatedCube.Translations.Add(int.Parse(cubeNameTranslation.Language), cubeNameTranslation.Caption);
            }
        }
        #endregion Helpers
    }
}
