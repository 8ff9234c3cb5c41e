/*
 * Wraps an Analysis Services cube together with the shared ObjectXml header and serializes both by
 * hand. ReadXml takes the header from the element's attributes and passes the inner XML to
 * Utils.Deserialize to rebuild the cube. WriteXml emits the header and then Utils.Serialize's
 * output. GetTranslatedCube works on a copy that Clone makes by serializing and deserializing, so
 * the held cube stays unchanged. It applies a BI4CubeTranslation in one of two modes: adding
 * per-language Translation entries, or overwriting names and display folders with a single
 * language's captions, matching cube objects by ID and skipping IDs the cube lacks.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Model.Modules.Base;
using RenveRex.Module.Classes.Translations;
using Microsoft.AnalysisServices;

namespace RenveRex.Model.Modules.Cube
{
    using CalculationProperty = RenveRex.Module.Classes.Translations.CalculationProperty;
    using Cube = Microsoft.AnalysisServices.Cube;

    public class BI4Cube : ObjectXml, IXmlSerializable, IAnalyticalObjectHolder
    {
        #region [ "Members" ]

        /// <summary>
        /// Typed as ProcessableMajorObject, but ReadXml stores only the result of an 'as Cube'
        /// cast, so after reading it holds a Cube or null.
        /// </summary>
        private ProcessableMajorObject analyticalObject;

        #endregion

        #region [ "Constructors" ]

        public BI4Cube()
        {

        }

        #endregion

        #region [ "Accessors" ]       

        /// <summary>
        /// Kept out of attribute-based mapping; the cube travels only through WriteXml and ReadXml.
        /// </summary>
        [XmlIgnore]
        public ProcessableMajorObject AnalyticalObject
        {
            get { return analyticalObject; }
            set { analyticalObject = value; }
        }

        #endregion

        #region [ "Public Methods" ]

        /// <summary>
        /// Returns an empty schema rather than null, so no schema is described for this type.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return new XmlSchema();
        }
        /// <summary>                                    
        /// IXmlSerializable.ReadXml implementation.     
        /// </summary>                                   
        public void ReadXml(XmlReader reader) {
            // Moves onto the element so that GetAttribute sees its attributes. The header has to
            // be read here, before ReadInnerXml moves past the element.
            reader.MoveToContent();
            ReadXmlObjectAttributes(reader);

            // ReadInnerXml returns the element's children as text and leaves the reader after the
            // end tag, which is where XmlSerializer expects it when ReadXml returns.
            string xmlRead = reader.ReadInnerXml();
          
            using (XmlReader xmlReader = XmlReader.Create(new StringReader(xmlRead)))
            {
                // The new Cube is the target handed to Utils.Deserialize. The 'as Cube' cast
                // leaves analyticalObject null if the result is not a Cube.
                analyticalObject = new Microsoft.AnalysisServices.Cube();
                analyticalObject = Utils.Deserialize(xmlReader, analyticalObject) as Cube;
            }
        }

        /// <summary>                                    
        /// IXmlSerializable.WriteXml implementation.    
        /// </summary>                                   
        public void WriteXml(XmlWriter writer) {
            // Attributes go first because the element is already open and attributes cannot follow
            // child content.
            WriteXmlObjectAttributes(writer);
            Utils.Serialize(writer, analyticalObject, true);
        }

        /// <summary>
        /// With translateNames false, names are kept and a Translation is added for each language
        /// code in the file to every matched object. With true, only the language whose Language
        /// string equals the argument is used, and its captions overwrite Name properties; measure
        /// and calculation display folders are also replaced when given. Either way, the result is
        /// a separate Cube.
        /// </summary>
        public Cube GetTranslatedCube(BI4CubeTranslation translationFile, bool translateNames, string language)
        {
            // Copying first keeps both modes from touching the cube held in AnalyticalObject.
            Cube translatedCube = Clone();

            if (!translateNames)
            {
                AddCubeNameTranslations(translationFile, translatedCube);
                AddCubeDimensionsTranslations(translationFile, translatedCube);
                AddMeasureGroupsTranslations(translationFile, translatedCube);
                AddMdxScriptsTranslations(translationFile, translatedCube);
            }
            else
            {
                // Matched by exact string comparison, so "1031" matches only "1031". With no
                // match, the cube keeps its name.
                BI4Translation t = translationFile.Cube.Translations.FirstOrDefault(x => x.Language == language);
                if (t != null)
                    translatedCube.Name = t.Caption;
               
                TranslateMeasureGroups(translationFile, language, translatedCube);
                TranslateCubeDimensions(translationFile, language, translatedCube);
                TranslateMdxScripts(translationFile, language, translatedCube);
            }
            return translatedCube;
        }

        /// <summary>
        /// Makes a deep copy by writing AnalyticalObject to an in-memory string and reading it back
        /// into a new Cube. The first new Cube is only the target passed to Utils.Deserialize, and
        /// the return value is null if deserialization does not yield a Cube.
        /// </summary>
        private Cube Clone()
        {
            Cube returnCube = new Cube();
            StringWriter sw = new StringWriter();

            using (XmlWriter writer = new XmlTextWriter(sw))
            {
                Utils.Serialize(writer, AnalyticalObject, true);

                using (XmlReader reader = XmlReader.Create(new StringReader(sw.ToString())))
                {
                    returnCube = Utils.Deserialize(reader, returnCube) as Cube;
                }
            }

            return returnCube;
        }

        /// <summary>
        /// Changes only the display folders of matched calculation properties; captions are not
        /// applied here. A null, empty or whitespace DisplayFolder leaves the existing folder in
        /// place. A missing script, calculation or language is skipped without error.
        /// </summary>
        private void TranslateMdxScripts(BI4CubeTranslation translationFile, string language, Cube translatedCube)
        {
            foreach (MdxScriptObjectTranslation tm in translationFile.Cube.MdxScripts)
            {
                MdxScript cm = translatedCube.MdxScripts.Find(tm.Id);

                if (cm != null)
                {
                    foreach (CalculationProperty cp in tm.CalculationProperties)
                    {
                        var ct = cp.Translations.FirstOrDefault(x => x.Language == language);

                        if (ct != null)
                        {
                            var cc = cm.CalculationProperties.Find(cp.CalculationReference);
                            if (cc != null)
                            {
                                 if(!string.IsNullOrWhiteSpace(ct.DisplayFolder))
                                      cc.DisplayFolder = ct.DisplayFolder;
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Renames each cube dimension found by ID to its caption for the language. Dimensions with
        /// no entry, or no caption in that language, keep their names.
        /// </summary>
        private void TranslateCubeDimensions(BI4CubeTranslation translationFile, string language, Cube translatedCube)
        {
            foreach (ObjectTranslation dt in translationFile.Cube.Dimensions)
            {
                CubeDimension cd = translatedCube.Dimensions.Find(dt.ID);

                if (cd != null)
                {
                    BI4Translation t = dt.Translations.FirstOrDefault(x => x.Language == language);
                    if (t != null)
                        cd.Name = t.Caption;
                }
            }
        }

        /// <summary>
        /// Renames a matched measure group when it has a caption for the language. Separately, it
        /// renames each matched measure that has one, replacing the measure's display folder only
        /// when the folder is non-blank. A group with no group-level caption still has its measures
        /// processed.
        /// </summary>
        private void TranslateMeasureGroups(BI4CubeTranslation translationFile, string language, Cube translatedCube)
        {
            foreach (MeasureGroupObjectTranslation tmg in translationFile.Cube.MeasureGroups)
            {
                MeasureGroup cmg = translatedCube.MeasureGroups.Find(tmg.Id);
                
                if (cmg != null)
                {
                    BI4Translation t = tmg.Translations.FirstOrDefault(x => x.Language == language);
                    if (t != null)
                    {        
                        cmg.Name = t.Caption;
                    }
                   
                    foreach (MeasureObjectTranslation tm in tmg.Measures)
                    {
                        var ct = tm.Translations.FirstOrDefault(x => x.Language == language);
                        Measure cm = cmg.Measures.Find(tm.ID);          
                        if (cm != null && ct != null)
                        {
                            cm.Name = ct.Caption;
                            if (!string.IsNullOrWhiteSpace(ct.DisplayFolder))
                                cm.DisplayFolder = ct.DisplayFolder;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each matched calculation property, adds one Translation per entry, parsing Language
        /// as an integer code; int.Parse throws FormatException on text such as "de". A translation
        /// already present for that code is kept and the new one dropped, so with two "1031"
        /// entries only the first is added.
        /// </summary>
        private void AddMdxScriptsTranslations(BI4CubeTranslation translationFile, Cube translatedCube)
        {
            foreach (MdxScriptObjectTranslation tm in translationFile.Cube.MdxScripts)
            {
                MdxScript cm = translatedCube.MdxScripts.Find(tm.Id);
                if (cm != null)
                {
                    foreach (CalculationProperty cp in tm.CalculationProperties)
                    {
                        Microsoft.AnalysisServices.CalculationProperty cc = cm.CalculationProperties.Find(cp.CalculationReference);
                        if (cc != null)
                        {
                            foreach (BI4TranslationWithDisplayFolder t in cp.Translations)
                            {
                                Translation translation = new Translation(int.Parse(t.Language), t.Caption);
                                if (!string.IsNullOrWhiteSpace(t.DisplayFolder))
                                    translation.DisplayFolder = t.DisplayFolder;
                                if (!cc.Translations.Contains(int.Parse(t.Language)))
                                    cc.Translations.Add(translation);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds caption-only translations to each matched measure group, and translations with
        /// display folders to its matched measures. Any language code already present on that
        /// object is skipped.
        /// </summary>
        private void AddMeasureGroupsTranslations(BI4CubeTranslation translationFile, Cube translatedCube)
        {
            foreach (MeasureGroupObjectTranslation tm in translationFile.Cube.MeasureGroups)
            {
                MeasureGroup cm = translatedCube.MeasureGroups.Find(tm.Id);
                if (cm != null)
                {
                    foreach (BI4Translation t in tm.Translations)
                    {
                        if (!cm.Translations.Contains(int.Parse(t.Language)))
                            cm.Translations.Add(int.Parse(t.Language), t.Caption);
                    }

                    foreach (MeasureObjectTranslation m in tm.Measures)
                    {
                        Measure cms = cm.Measures.Find(m.ID);
                        if (cms != null)
                        {
                            foreach (BI4TranslationWithDisplayFolder t in m.Translations)
                            {
                                Translation translation = new Translation(int.Parse(t.Language), t.Caption);
                                if (!string.IsNullOrWhiteSpace(t.DisplayFolder))
                                    translation.DisplayFolder = t.DisplayFolder;
                                if (!cms.Translations.Contains(int.Parse(t.Language)))
                                    cms.Translations.Add(translation);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dimension entries carry only captions. The Translation is built before the Contains
        /// check because that check reads its parsed Language.
        /// </summary>
        private void AddCubeDimensionsTranslations(BI4CubeTranslation translationFile, Cube translatedCube)
        {
            foreach (ObjectTranslation od in translationFile.Cube.Dimensions)
            {
                CubeDimension td = translatedCube.Dimensions.Find(od.ID);

                if (td != null)
                {
                    foreach (BI4Translation t in od.Translations)
                    {
                        Translation translation = new Translation(int.Parse(t.Language), t.Caption);
                        if (!td.Translations.Contains(translation.Language))
                            td.Translations.Add(translation);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a cube-level caption for each language code not already present; the cube's own
        /// name is not changed in this mode.
        /// </summary>
        private void AddCubeNameTranslations(BI4CubeTranslation translationFile, Cube translatedCube)
        {
            foreach (BI4Translation t in translationFile.Cube.Translations)
            {
                if (!translatedCube.Translations.Contains(int.Parse(t.Language)))
                    translatedCube.Translations.Add(int.Parse(t.Language), t.Caption);
            }
        }

        #endregion
    }
}
