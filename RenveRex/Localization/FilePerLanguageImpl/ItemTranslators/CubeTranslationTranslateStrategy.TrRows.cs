/*
 * Translate mode for cubes, reading rows named TR from the translation XML, with every element
 * consulted in two sources in turn. First, nested Translations of its existing 1033 translation
 * that match the target language are copied onto the element as direct translations, which sets
 * found. Then the first TR row matching APP_COMPONENT, LANG_CODE, SUBPATH and SUBKEY is looked up.
 * Its NAME is added as a translation only when found is still false, yet a non-empty NAME always
 * becomes the record's caption, which otherwise falls back to the element's name. IDs starting
 * with a known prefix match SUBKEY by containment together with the source ID; others need an
 * exact bracketed SUBKEY.
 */
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Module.Classes.XmlSerializers;
using RenveRex.Utility;
using Microsoft.AnalysisServices;
using System;
using System.Linq;
using System.Xml.Linq;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Localization.FilePerLanguageImpl.ItemTranslators
{
    public class CubeTranslationTranslateStrategy : CubeTranslationStrategy
    {
        public CubeTranslationTranslateStrategy(ILoggerService logger) : base(logger) { }

        #region protectedDefs
        protected override void TranslateCubeName(Cube arg_translatedCube, XElement arg_translationXml, int arg_language)
        {
            string translateName = arg_translatedCube.Name;
            //translate name from englissh
            bool found = false;
            // The nested entries of the 1033 translation are the first source. Every one whose
            // Language equals the target is copied, so two matching nested entries give two direct
            // translations.
            Translation translatedCubeEN = arg_translatedCube.Translations.FindByLanguage(1033);
            if (translatedCubeEN != null)
                foreach (Translation transValue in translatedCubeEN.Translations)
                {
                    if (transValue.Language == arg_language)
                    {
                        // The copy carries only the caption; no display folder is taken for the
                        // cube.
                        arg_translatedCube.Translations.Add(new Microsoft.AnalysisServices.Translation() { Language = arg_language, Caption = transValue.Caption });
                        found = true;
                    }
                }

            // Tranlation from ID!
            int iCube = arg_translatedCube.ID.IndexOf("Cube_");
            XElement XECube;
            // iCube is 0 only when the ID starts with "Cube_". For source "DS1" and ID "Cube_7",
            // the SUBKEY must contain "DS1.[Cube_7]"; any other ID, e.g. "C1", needs SUBKEY
            // exactly "[C1]".
            if (iCube == 0)
            {
                // FirstOrDefault takes the first matching row in document order, so later rows for
                // the same cube and language are ignored.
                XECube =
                 (from el in arg_translationXml.Descendants("TR")
                  where (string)el.Element("APP_COMPONENT") == "CUBE" &&
                  (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                  (string)el.Element("SUBPATH") == "Cube" &&
                  ((string)el.Element("SUBKEY")).Contains(arg_translatedCube.Source.ID + ".[" + arg_translatedCube.ID + "]")
                  select el).FirstOrDefault();

                // With no matching row, the cube gets no file translation and the record keeps its
                // name.
                if (XECube != null)
                {
                    string cubeDesc = (string)XECube.Element("NAME");
                    // Skipped when a nested entry was already copied, so the file row does not add
                    // another translation for this language on top of it.
                    if (!string.IsNullOrEmpty(cubeDesc) && found == false)
                        arg_translatedCube.Translations.Add(new Microsoft.AnalysisServices.Translation() { Language = arg_language, Caption = cubeDesc });

                    // An empty NAME falls back to the untranslated name for the record.
                    translateName = !string.IsNullOrEmpty(cubeDesc) ? cubeDesc : arg_translatedCube.Name;
                }
                else
                {
                    translateName = arg_translatedCube.Name;
                }
            }
            else
            {
                // Exact form: ID "C1" only matches a row whose SUBKEY is "[C1]".
                XECube =
                 (from el in arg_translationXml.Descendants("TR")
                  where (string)el.Element("APP_COMPONENT") == "CUBE" &&
                  (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                  (string)el.Element("SUBPATH") == "Cube" &&
                  (string)el.Element("SUBKEY") == "[" + arg_translatedCube.ID + "]"
                  select el).FirstOrDefault();

                if (XECube != null)
                {
                    string cubeDesc = (string)XECube.Element("NAME");
                    if (!string.IsNullOrEmpty(cubeDesc) && found == false)
                        arg_translatedCube.Translations.Add(new Microsoft.AnalysisServices.Translation() { Language = arg_language, Caption = cubeDesc });

                    translateName = !string.IsNullOrEmpty(cubeDesc) ? cubeDesc : arg_translatedCube.Name;
                }
                else
                {
                    translateName = arg_translatedCube.Name;
                }
            }


            // The record has a null parent and keeps the original name as its last value next to
            // the chosen caption.
            translatedObjects.Add(new ScriptTranslation(translateName, "Cube", null, arg_translatedCube.ID, "Name", arg_language, arg_translatedCube.Name));
        }

        /// <summary>
        /// Cube dimensions use APP_COMPONENT "CUBE", SUBPATH "Cube.Dimension" and the "CubeDim_"
        /// prefix. Their records carry a null parent and a null last value.
        /// </summary>
        protected override void TranslateCubeDimensions(Cube translatedCube, XElement translationXml, int arg_language)
        {
            ///Dimensions - only logical!
            foreach (CubeDimension cubeDimension in translatedCube.Dimensions)
            {
                try
                {
                    string translateName = cubeDimension.Name;

                    bool found = false;
                    Translation cubeDimLang = cubeDimension.Translations.FindByLanguage(1033);


                    // No 1033 translation means no nested source, so only the file row can supply
                    // a translation.
                    if (null != cubeDimLang)
                    {
                        foreach (Translation transValue in cubeDimLang.Translations)
                        {
                            if (transValue.Language == arg_language)
                            {
                                cubeDimension.Translations.Add(new Microsoft.AnalysisServices.Translation() { Language = arg_language, Caption = transValue.Caption });
                                found = true;
                            }
                        }
                    }
                    // ID "CubeDim_2" in source "DS1" needs a SUBKEY containing "DS1.[CubeDim_2]";
                    // ID "Dim1" needs SUBKEY exactly "[Dim1]".
                    int iCubeD = cubeDimension.ID.IndexOf("CubeDim_");
                    XElement XECubeD;
                    if (iCubeD == 0)
                    {
                        XECubeD =
                         (from el in translationXml.Descendants("TR")
                          where (string)el.Element("APP_COMPONENT") == "CUBE" &&
                          (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                          (string)el.Element("SUBPATH") == "Cube.Dimension"
                          && ((string)el.Element("SUBKEY")).Contains(translatedCube.Source.ID + ".[" + cubeDimension.ID + "]")
                          select el).FirstOrDefault();

                        // The null-conditional makes the caption null when no row matched, and the
                        // checks below treat that like an empty NAME.
                        string DimensionCaption = (string)XECubeD?.Element("NAME");

                        if (!string.IsNullOrEmpty(DimensionCaption) && found == false)
                            cubeDimension.Translations.Add(new Microsoft.AnalysisServices.Translation() { Language = arg_language, Caption = DimensionCaption });

                        translateName = !string.IsNullOrEmpty(DimensionCaption) ? DimensionCaption : cubeDimension.Name;

                    }
                    else
                    {
                        XECubeD =
                            (from el in translationXml.Descendants("TR")
                             where (string)el.Element("APP_COMPONENT") == "CUBE" &&
                             (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                             (string)el.Element("SUBPATH") == "Cube.Dimension" &&
                             (string)el.Element("SUBKEY") == "[" + cubeDimension.ID + "]"
                             select el).FirstOrDefault();

                        string DimensionCaption = (string)XECubeD?.Element("NAME");

                        if (!string.IsNullOrEmpty(DimensionCaption) && found == false)
                            cubeDimension.Translations.Add(new Microsoft.AnalysisServices.Translation() { Language = arg_language, Caption = DimensionCaption });

                        translateName = !string.IsNullOrEmpty(DimensionCaption) ? DimensionCaption : cubeDimension.Name;

                    }

                    // The record uses the file caption when present, otherwise the dimension name.
                    translatedObjects.Add(new ScriptTranslation(translateName, "Cube", null, cubeDimension.ID, "Name", arg_language, null));
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Measure groups are looked up with APP_COMPONENT "MEAS" and SUBPATH "MeasureGroup", and
        /// their IDs test the "IdMesGrp_" prefix.
        /// </summary>
        protected override void TranslateMeasureGroups(Cube translatedCube, XElement translationXml, int arg_language)
        {
            //Measure groups loop
            foreach (MeasureGroup cubeMeasures in translatedCube.MeasureGroups)
            {
                try
                {
                    string translateName = cubeMeasures.Name;

                    bool found = false;
                    // Same nested-entry pass as for the cube: every matching entry is copied and
                    // sets found.
                    Translation cubeMeasLang = cubeMeasures.Translations.FindByLanguage(1033);

                    if (null != cubeMeasLang)
                    {
                        foreach (Translation transValue in cubeMeasLang.Translations)
                        {
                            if (transValue.Language == arg_language)
                            {
                                cubeMeasures.Translations.Add(new Microsoft.AnalysisServices.Translation() { Language = arg_language, Caption = transValue.Caption });
                                found = true;
                            }
                        }
                    }

                    int iMesGrp = cubeMeasures.ID.IndexOf("IdMesGrp_");
                    XElement XECubMeas;
                    // For group "IdMesGrp_3" in cube "C1" from source "DS1", SUBKEY must contain
                    // both "DS1.[C1]" and ".[IdMesGrp_3]". Any other group, e.g. "MG1", needs
                    // SUBKEY exactly "[C1].[MG1]".
                    if (iMesGrp == 0)
                    {
                        XECubMeas =
                         (from el in translationXml.Descendants("TR")
                          where (string)el.Element("APP_COMPONENT") == "MEAS" &&
                          (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                          (string)el.Element("SUBPATH") == "MeasureGroup" &&
                          ((string)el.Element("SUBKEY")).Contains(translatedCube.Source.ID + ".[" + translatedCube.ID + "]") &&
                          ((string)el.Element("SUBKEY")).Contains(".[" + cubeMeasures.ID + "]")
                          select el).FirstOrDefault();

                        // Null when no row matched, which leaves the group name as caption.
                        string captionCubeMeas = (string)XECubMeas?.Element("NAME");

                        if (!string.IsNullOrEmpty(captionCubeMeas) && found == false)
                            cubeMeasures.Translations.Add(new Microsoft.AnalysisServices.Translation() { Language = arg_language, Caption = captionCubeMeas });

                        translateName = !string.IsNullOrEmpty(captionCubeMeas) ? captionCubeMeas : cubeMeasures.Name;

                    }
                    else
                    {
                        XECubMeas =
                            (from el in translationXml.Descendants("TR")
                             where (string)el.Element("APP_COMPONENT") == "MEAS" &&
                             (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                             (string)el.Element("SUBPATH") == "MeasureGroup" &&
                             (string)el.Element("SUBKEY") == "[" + translatedCube.ID + "].[" + cubeMeasures.ID + "]"
                             select el).FirstOrDefault();

                        string captionCubeMeas = (string)XECubMeas?.Element("NAME");

                        if (!string.IsNullOrEmpty(captionCubeMeas) && found == false)
                            cubeMeasures.Translations.Add(new Microsoft.AnalysisServices.Translation() { Language = arg_language, Caption = captionCubeMeas });

                        translateName = !string.IsNullOrEmpty(captionCubeMeas) ? captionCubeMeas : cubeMeasures.Name;
                    }

                    // The group's record is appended before its measures are processed. An
                    // exception from any measure is rethrown through this group's catch and stops
                    // the remaining groups.
                    translatedObjects.Add(new ScriptTranslation(translateName, "Cube", translatedCube.ID, cubeMeasures.ID, "Name", arg_language, cubeMeasures.Name));

                    ////////// ###  END Localization ### ////////////////
                    ////////// ###   START  Measures ### /////////////////
                    TranslateMeasures(translatedCube, cubeMeasures, translationXml, arg_language);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Measures have no prefix case. The row needs SUBPATH "MeasureGroup.Measure" and, for cube
        /// "C1", group "MG1" and measure "M1", SUBKEY exactly "[C1].[MG1].[M1]".
        /// </summary>
        protected override void TranslateMeasures(Cube translatedCube, MeasureGroup arg_translatedCubeMeasures, XElement translationXml, int arg_language)
        {
            //Measures Loop
            foreach (Measure translatedCubeMeasure in arg_translatedCubeMeasures.Measures)
            {
                try
                {
                    string translateName = translatedCubeMeasure.Name;
                    bool found = false;
                    Translation cubeMeasLang = translatedCubeMeasure.Translations.FindByLanguage(1033);
                    if (null != cubeMeasLang)
                    {
                        foreach (Translation transValue in cubeMeasLang.Translations)
                        {
                            if (transValue.Language == arg_language)
                            {
                                translatedCubeMeasure.Translations.Add(new Microsoft.AnalysisServices.Translation() { Language = arg_language, Caption = transValue.Caption });
                                found = true;
                            }
                        }
                    }

                    // Stays empty unless the row's NAME parses as XML with a DISPLAY_FOLDER child.
                    string displayFolder = string.Empty;
                    XElement xstrings = null;

                    var XECubMeasMeasure =
                        (from el in translationXml.Descendants("TR")
                         where (string)el.Element("APP_COMPONENT") == "MEAS" &&
                         (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                         (string)el.Element("SUBPATH") == "MeasureGroup.Measure" &&
                         (string)el.Element("SUBKEY") == "[" + translatedCube.ID + "].[" + arg_translatedCubeMeasures.ID + "].[" + translatedCubeMeasure.ID + "]"
                         select el).FirstOrDefault();


                    // Without a row, the measure gets no file translation and the record keeps its
                    // name.
                    if (XECubMeasMeasure != null)
                    {
                        string captionCubeMeasMeasure = (string)XECubMeasMeasure.Element("NAME");

                        // Added from the SUBKEY row only when no translation was found above
                        if (!string.IsNullOrEmpty(captionCubeMeasMeasure) && found == false)
                        {
                            // The NAME text is parsed as an XML fragment to read DISPLAY_FOLDER. A
                            // plain-text caption is not XML and leaves the display folder empty.
                            try
                            {
                                xstrings = XElement.Parse(captionCubeMeasMeasure);
                                displayFolder = (string)xstrings.Element("DISPLAY_FOLDER");
                            }
                            catch (System.Xml.XmlException)
                            {
                                xstrings = null;
                            }
                            // The whole NAME text becomes the caption, and the display folder is
                            // set on that same Translation.
                            Microsoft.AnalysisServices.Translation measureTranslation = new Microsoft.AnalysisServices.Translation() { Language = arg_language, Caption = captionCubeMeasMeasure };
                            translatedCubeMeasure.Translations.Add(measureTranslation);
                            if (!string.IsNullOrEmpty(displayFolder))
                            {
                                measureTranslation.DisplayFolder = displayFolder;
                            }
                        }


                        // Applied even when found was true, so the record shows the file's NAME
                        // while the measure keeps its copied nested translation.
                        if (!string.IsNullOrEmpty(captionCubeMeasMeasure))
                            translateName = captionCubeMeasMeasure;
                    }

                    // Keyed like the add strategy, with group and measure IDs joined by a slash,
                    // e.g. "MG1/M1".
                    translatedObjects.Add(new ScriptTranslation(translateName, "Cube", translatedCube.ID, arg_translatedCubeMeasures.ID + '/' + translatedCubeMeasure.ID, "Name", arg_language, translatedCubeMeasure.Name));
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        /// <summary>
        /// Nested entries copy both Caption and DisplayFolder, while a matched row only supplies
        /// NAME and takes the property's own DisplayFolder. Each property is then recorded against
        /// its script's ID, with the reference as property name and its Caption, possibly null, as
        /// last value.
        /// </summary>
        protected override void TranslateMdxScripts(Cube translatedCube, XElement translationXml, int arg_language)
        {
            ///Mdx ScriptTranslation
            foreach (MdxScript mdxScript in translatedCube.MdxScripts)
            {
                try
                {
                    // Get Calculations
                    foreach (CalculationProperty calcProperty in mdxScript.CalculationProperties)
                    {
                        bool found = false;
                        // The 1033 lookup runs per property, so properties without one rely only
                        // on the file row.
                        Translation calcPropLang = calcProperty.Translations.FindByLanguage(1033);
                        if (null != calcPropLang)
                        {
                            foreach (Translation transValue in calcPropLang.Translations)
                            {
                                if (transValue.Language == arg_language)
                                {
                                    calcProperty.Translations.Add(new Microsoft.AnalysisServices.Translation() { Language = arg_language, Caption = transValue.Caption, DisplayFolder = transValue.DisplayFolder });
                                    found = true;
                                }
                            }
                        }
                        // Default caption before any row is considered: Caption, or the reference
                        // when Caption is null.
                        string caption = calcProperty.Caption != null ? calcProperty.Caption : calcProperty.CalculationReference;
                        string displayFolder = calcProperty.DisplayFolder;

                        int iMDX = calcProperty.CalculationReference.IndexOf("IDMDX_");
                        XElement XECCMDX;
                        // The prefix is tested on CalculationReference. For "IDMDX_5" in cube "C1"
                        // from source "DS1", SUBKEY must contain "DS1.[C1]" and "[IDMDX_5]"; any
                        // other reference, e.g. "Margin", needs SUBKEY to contain "C1.[Margin]".
                        if (iMDX == 0)
                        {
                            XECCMDX =
                                (from el in translationXml.Descendants("TR")
                                 where (string)el.Element("APP_COMPONENT") == "CUBE" &&
                                 (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                                 (string)el.Element("SUBPATH") == "Cube.MdxScript.CalculationProperty" &&
                                 ((string)el.Element("SUBKEY")).Contains(translatedCube.Source.ID + ".[" + translatedCube.ID + "]") &&
                                 ((string)el.Element("SUBKEY")).Contains("[" + calcProperty.CalculationReference + "]")
                                 select el).FirstOrDefault();
                            if (XECCMDX != null)
                            {
                                string captionMDX = (string)XECCMDX.Element("NAME");

                                // Added from the SUBKEY row only when no translation was found above
                                if (!string.IsNullOrEmpty(captionMDX) && found == false)
                                {
                                    calcProperty.Translations.Add(new Microsoft.AnalysisServices.Translation() { Language = arg_language, Caption = captionMDX, DisplayFolder = displayFolder });
                                }
                                // An empty NAME restores the default caption, so an empty file
                                // value does not blank the record's caption.
                                caption = !string.IsNullOrEmpty(captionMDX) ? captionMDX : (calcProperty.Caption != null ? calcProperty.Caption : calcProperty.CalculationReference);
                            }
                            else
                            {
                                caption = calcProperty.Caption != null ? calcProperty.Caption : calcProperty.CalculationReference;
                            }
                        }
                        else
                        {
                            XECCMDX =
                             (from el in translationXml.Descendants("TR")
                              where (string)el.Element("APP_COMPONENT") == "CUBE" &&
                              (string)el.Element("LANG_CODE") == arg_language.ToString() &&
                              (string)el.Element("SUBPATH") == "Cube.MdxScript.CalculationProperty" &&
                              ((string)el.Element("SUBKEY")).Contains(translatedCube.ID + ".[" + calcProperty.CalculationReference + "]")
                              select el).FirstOrDefault();


                            if (XECCMDX != null)
                            {
                                string captionMDX = (string)XECCMDX.Element("NAME");

                                // Added from the SUBKEY row only when no translation was found above
                                if (!string.IsNullOrEmpty(captionMDX) && found == false)
                                {
                                    calcProperty.Translations.Add(new Microsoft.AnalysisServices.Translation() { Language = arg_language, Caption = captionMDX, DisplayFolder = displayFolder });
                                }
                                caption = !string.IsNullOrEmpty(captionMDX) ? captionMDX : (calcProperty.Caption != null ? calcProperty.Caption : calcProperty.CalculationReference);
                            }
                            else
                            {
                                caption = calcProperty.Caption != null ? calcProperty.Caption : calcProperty.CalculationReference;
                            }
                        }


                        //////// #  END Localization - MDX Scriptsa #
                        string scrRef = calcProperty.CalculationReference;

                        //scriptTranslations
                        translatedObjects.Add(new ScriptTranslation(caption, "Cube", translatedCube.ID, mdxScript.ID, scrRef, arg_language, calcProperty.Caption));
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        #endregion
    }
}
