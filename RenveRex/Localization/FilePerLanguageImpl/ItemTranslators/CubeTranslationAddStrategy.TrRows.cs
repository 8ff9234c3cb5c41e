/*
 * Add mode for cubes: the translation XML passed in is never read. For the cube, each cube
 * dimension, each measure group with its measures and each calculation property of every MDX
 * script, it adds a 1033 translation with the element's current name or caption when none exists
 * yet. It then appends a ScriptTranslation for the requested language that carries that
 * untranslated value. Since the manager calls it once per listed language on the same cube, the
 * existence checks keep one 1033 entry per element while the record list is rebuilt each time.
 */
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Module.Classes.XmlSerializers;
using RenveRex.Utility;
using Microsoft.AnalysisServices;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Localization.FilePerLanguageImpl.ItemTranslators
{
    public class CubeTranslationAddStrategy : CubeTranslationStrategy
    {
        public CubeTranslationAddStrategy(ILoggerService logger) : base(logger) { }

        protected override void TranslateCubeName(Cube translatedCube, XElement translationXml, int arg_language)
        {
            //local variable definition
            string cubeName = translatedCube.Name;

            //ADD EN NAME FIRST
            Microsoft.AnalysisServices.Translation translatedCubeEN = new Microsoft.AnalysisServices.Translation();
            translatedCubeEN.Language = 1033;
            translatedCubeEN.Caption = translatedCube.Name;
            // Runs once per language in the add path; the 1033 entry is added only once.
            if (translatedCube.Translations.FindByLanguage(1033) == null)
                translatedCube.Translations.Add(translatedCubeEN);

            // The cube record has a null parent and names the "Name" property. Across languages
            // only arg_language differs, since the caption is the cube's own name.
            translatedObjects.Add(new ScriptTranslation(cubeName, "Cube", null, translatedCube.ID, "Name", arg_language, translatedCube.Name));
        }
        protected override void TranslateCubeDimensions(Cube translatedCube, XElement translationXml, int arg_language)
        {
            ///Dimensions - only logical!
            foreach (CubeDimension cubeDimension in translatedCube.Dimensions)
            {
                try
                {
                    // The record built below passes null as its last argument, where the measure
                    // group and measure records pass the element name.
                    string cubeDimensionName = cubeDimension.Name;

                    //Generate GUID entries in other languages
                    Microsoft.AnalysisServices.Translation translateNameEN = new Microsoft.AnalysisServices.Translation();
                    translateNameEN.Language = 1033;
                    translateNameEN.Caption = cubeDimensionName; //ENG NAME
                    // Checked per dimension, so a dimension that already has a 1033 translation
                    // keeps it and the new one is not added.
                    if (cubeDimension.Translations.FindByLanguage(1033) == null)
                        cubeDimension.Translations.Add(translateNameEN);

                    ////ADD Translation with value in specific language
                    translatedObjects.Add(new ScriptTranslation(cubeDimensionName, "Cube", null, cubeDimension.ID, "Name", arg_language, null));
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        protected override void TranslateMeasureGroups(Cube translatedCube, XElement translationXml, int arg_language)
        {
            //Measure groups loop
            foreach (MeasureGroup cubeMeasures in translatedCube.MeasureGroups)
            {
                // The group's record is appended first and its measures follow, all inside this
                // try, so in the list each group is followed directly by its measures. An
                // exception from any measure is rethrown here and stops the remaining groups.
                try
                {
                    string cubeMeasureName = cubeMeasures.Name;

                    //LOCALIZATION ////////
                    /////Create name in English and name in specific language!
                    //LOCALIZE IN SQL SERVER EN

                    //Generate GUID entries in other languages
                    Microsoft.AnalysisServices.Translation cubeMeasuresNamesEN = new Microsoft.AnalysisServices.Translation();
                    cubeMeasuresNamesEN.Language = 1033;
                    cubeMeasuresNamesEN.Caption = string.IsNullOrWhiteSpace(cubeMeasures.Name) ? cubeMeasureName : cubeMeasures.Name;
                    // Checked per group, so repeated runs for further languages add no second 1033
                    // entry.
                    if (cubeMeasures.Translations.FindByLanguage(1033) == null)
                        cubeMeasures.Translations.Add(cubeMeasuresNamesEN);

                    ////ADD LOCALIZATION WITH APPROPRIATE CAPTION IN APPROPRIATE LANGUAGE //////
                    translatedObjects.Add(new ScriptTranslation(cubeMeasureName, "Cube", translatedCube.ID, cubeMeasures.ID, "Name", arg_language, cubeMeasures.Name));

                    ////////// ###  END Localization ### ////////////////
                    TranslateMeasures(translatedCube, cubeMeasures, translationXml, arg_language);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        protected override void TranslateMeasures(Cube translatedCube, MeasureGroup arg_translatedCubeMeasures, XElement translationXml, int arg_language)
        {
            //Measures Loop
            foreach (Measure translatedCubeMeasure in arg_translatedCubeMeasures.Measures)
            {
                try
                {
                    string translateName = translatedCubeMeasure.Name;

                    //ADD EN NAME FIRST
                    Microsoft.AnalysisServices.Translation cubeMeasMeasureNamesENG = new Microsoft.AnalysisServices.Translation();
                    cubeMeasMeasureNamesENG.Language = 1033;
                    cubeMeasMeasureNamesENG.Caption = translatedCubeMeasure.Name; //ENG NAME
                    // The English entry also copies the measure's display folder, which the export
                    // later reads back as DisplayFolderEnglish.
                    cubeMeasMeasureNamesENG.DisplayFolder = translatedCubeMeasure.DisplayFolder;
                    if (translatedCubeMeasure.Translations.FindByLanguage(1033) == null)
                        translatedCubeMeasure.Translations.Add(cubeMeasMeasureNamesENG);


                    // Names found in DefaultCalculateMeasures.List still get the 1033 entry above
                    // but no ScriptTranslation record.
                    bool isMeasureCalculateMeasure = DefaultCalculateMeasures.List.Contains(translatedCubeMeasure.Name);

                    // Records for the other measures join group and measure IDs with a slash, e.g.
                    // group "MG1" and measure "M1" give "MG1/M1".
                    if (isMeasureCalculateMeasure)
                        translateName = translatedCubeMeasure.Name;
                    else
                    {
                        //ADD TRANSLATION
                        translatedObjects.Add(new ScriptTranslation(translateName, "Cube", translatedCube.ID, arg_translatedCubeMeasures.ID + '/' + translatedCubeMeasure.ID, "Name", arg_language, translatedCubeMeasure.Name));
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        protected override void TranslateMdxScripts(Cube translatedCube, XElement translationXml, int arg_language)
        {
            ///Mdx ScriptTranslation
            foreach (MdxScript mdxScript in translatedCube.MdxScripts)
            {
                // For each calculation property of the script, seeds the 1033 entry with caption
                // and display folder. It then records the property against the script ID, with the
                // reference as property name and its current Caption, possibly null, as the last
                // value.
                try
                {
                    // Get Calculations
                    foreach (CalculationProperty calcProperty in mdxScript.CalculationProperties)
                    {
                        //define local variable
                        string captionMDX = calcProperty.Caption != null ? calcProperty.Caption : calcProperty.CalculationReference;
                        string displayFolder = calcProperty.DisplayFolder;

                        //Add caption in English
                        Microsoft.AnalysisServices.Translation mdxEng = new Microsoft.AnalysisServices.Translation();
                        mdxEng.Language = 1033;
                        // Falls back to the calculation reference when Caption is null, e.g.
                        // reference "[Measures].[Margin]" becomes the caption itself.
                        mdxEng.Caption = captionMDX;
                        mdxEng.DisplayFolder = displayFolder;
                        if (calcProperty.Translations.FindByLanguage(1033) == null)
                            calcProperty.Translations.Add(mdxEng);

                        //ADD PROPERTY FOR APPROPRIATE LANGUAGE //////
                        string scrRef = calcProperty.CalculationReference;

                        ///scriptTranslations
                        translatedObjects.Add(new ScriptTranslation(captionMDX, "Cube", translatedCube.ID, mdxScript.ID, scrRef, arg_language, calcProperty.Caption));
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
    }
}
