/*
 * Applies one language to a cube by overwriting display texts in place rather than adding
 * translation entries. For the cube, its dimensions, its measure groups and their measures, the
 * Name is replaced with the caption the file gives for arg_language. For MDX script calculation
 * properties, the Caption is replaced instead. Objects are matched by the ID or calculation
 * reference from the file, and any object or language without a match is left as it was. Languages
 * are compared as exact strings, and the first matching entry wins.
 */
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Localization.Interface;
using RenveRex.Module.Classes.Translations;
using RenveRex.Utility;
using Microsoft.AnalysisServices;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Localization.LegacyModuleImpl.ItemTranslators
{
    /// <summary>
    /// This class is responsbile for implementing the logic for the cube translation.
    /// <para>
    ///     if a language doesn't exist in source language - keep it
    ///     if a language doesn't exist in target language - add it
    ///     if a language exists in both - replace it
    /// </para>
    /// </summary>
    /// <seealso cref="RenveRex.Localization.Interface.ITranslatable" />
    public class CubeTranslationTranslateStrategy : ITranslatable
    {
        #region Interface Implementation

        /// <summary>
        /// Gets the translated analytical object defined in the <paramref name="arg_sourceTranslationFile"/>.
        /// </summary>
        /// <param name="arg_sourceTranslationFile">The source translation file.</param>
        /// <param name="arg_language">The language.</param>
        public ProcessableMajorObject GetTranslatedObject(IAnalyticalObjectHolder objHolder, object arg_sourceTranslationFile, string arg_language, out List<ScriptTranslation> translatedObjects, ProcessableMajorObject po = null)
        {
            // This is assigned because it is an out parameter; nothing is added to it in this
            // strategy.
            translatedObjects = new List<ScriptTranslation>();
            // Reuses the caller's object, which must be a Cube for the cast to succeed, or builds
            // an editable cube from the holder.
            Cube translatedCube = (po != null) ? (Cube)po : EditableAnalyticalObjectBuilder.CreateEditableCube(objHolder);

            // if not parse the translation properties
            var translationFile = arg_sourceTranslationFile as BI4CubeTranslation;

            // The as-cast above yields null for any other file type, so the file must be a
            // BI4CubeTranslation. Example: arg_language "1031" with entries "1033" and "1031"
            // picks the "1031" caption, but it would not match an entry "01031".
            BI4Translation cubeNameTranslation = translationFile.Cube.Translations.FirstOrDefault((x) => x.Language == arg_language);
            if (cubeNameTranslation != null)
                translatedCube.Name = cubeNameTranslation.Caption;

            // The helpers look objects up by ID, not by Name, so renames made earlier do not
            // affect later lookups.
            TranslateMeasureGroups(translationFile, arg_language, translatedCube);
            TranslateCubeDimensions(translationFile, arg_language, translatedCube);

            TranslateMdxScripts(translationFile, arg_language, translatedCube);

            // The same instance is returned, with its names changed in place.
            return translatedCube;
        }
        #endregion Interface Implementation

        #region Helpers

        /// <summary>
        /// Each calculation property that has a caption in the language gets that caption; the
        /// properties are found by their calculation reference.
        /// </summary>
        private void TranslateMdxScripts(BI4CubeTranslation translationFile, string language, Cube translatedCube)
        {
            foreach (MdxScriptObjectTranslation mdxScriptTranslation in translationFile.Cube.MdxScripts)
            {
                MdxScript translatedMdxScript = translatedCube.MdxScripts.Find(mdxScriptTranslation.Id);
                if (translatedMdxScript != null)
                {

                    foreach (RenveRex.Module.Classes.Translations.CalculationProperty calculatedMemberPropT in mdxScriptTranslation.CalculationProperties)
                    {
                        // The caption is searched before the target property is found, and both
                        // must exist for anything to change.
                        BI4Translation cTranslation = calculatedMemberPropT.Translations.FirstOrDefault((x) => x.Language == language);
                        Microsoft.AnalysisServices.CalculationProperty translatedCalcProperty = translatedMdxScript.CalculationProperties.Find(calculatedMemberPropT.CalculationReference);
                        if (cTranslation != null && translatedCalcProperty != null)
                            translatedCalcProperty.Caption = cTranslation.Caption;
                    }
                }
            }
        }

        private void TranslateCubeDimensions(BI4CubeTranslation translationFile, string language, Cube translatedCube)
        {
            foreach (ObjectTranslation dimTranslation in translationFile.Cube.Dimensions)
            {
                CubeDimension translatedDims = translatedCube.Dimensions.Find(dimTranslation.ID);
                if (translatedDims != null)
                {
                    // A dimension with no caption in this language keeps its current Name.
                    BI4Translation translation = dimTranslation.Translations.FirstOrDefault((x) => x.Language == language);
                    if (translation != null)
                        translatedDims.Name = translation.Caption;
                }
            }
        }

        private void TranslateMeasureGroups(BI4CubeTranslation translationFile, string language, Cube translatedCube)
        {
            foreach (MeasureGroupObjectTranslation measureGroupTranslation in translationFile.Cube.MeasureGroups)
            {
                MeasureGroup translatedMeasureGroup = translatedCube.MeasureGroups.Find(measureGroupTranslation.Id);
                if (translatedMeasureGroup != null)
                {
                    // A group with no caption in this language keeps its Name, but its measures
                    // are still processed below.
                    BI4Translation mgTranslation = measureGroupTranslation.Translations.FirstOrDefault((x) => x.Language == language);
                    if (mgTranslation != null)
                    {
                        translatedMeasureGroup.Name = mgTranslation.Caption;
                    }

                    foreach (MeasureObjectTranslation measureTranslation in measureGroupTranslation.Measures)
                    {
                        // Measures are looked up only within this group, so a measure listed under
                        // another group in the file is not found and stays untranslated.
                        BI4Translation transalation = measureTranslation.Translations.FirstOrDefault((x) => x.Language == language);
                        Measure measureToTranslate = translatedMeasureGroup.Measures.Find(measureTranslation.ID);
                        if (measureToTranslate != null && transalation != null)
                            measureToTranslate.Name = transalation.Caption;
                    }
                }
            }
        }
        #endregion Helpers
    }
}
