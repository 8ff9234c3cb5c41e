/*
 * Holds an Analysis Services Dimension and converts it to and from XML by hand. ReadXml reads the
 * base object attributes, then parses the element's inner XML into a new Dimension. WriteXml
 * writes those attributes before the dimension's own XML. GetTranslatedDimension first copies the
 * held dimension through an XML text round trip, then applies captions from a
 * BI4DimensionTranslation to that copy. With translateNames false, captions for every language are
 * added to the Translations collections of the dimension, its attributes, hierarchies and levels.
 * With it true, the names themselves are replaced by the captions of one language.
 */
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Model.Modules.Translations;
using RenveRex.Module.Classes.Translations;
using Microsoft.AnalysisServices;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace RenveRex.Model.Modules.Dimension
{
    using Dimension = Microsoft.AnalysisServices.Dimension;

    public class BI4Dimension : RenveRex.Model.Modules.Base.ObjectXml, IXmlSerializable, IAnalyticalObjectHolder
    {
        /// <summary>
        /// Null until ReadXml or the setter assigns it; WriteXml and GetTranslatedDimension read
        /// it.
        /// </summary>
        private ProcessableMajorObject analyticalObject;

        public BI4Dimension()
        {
        }

        [XmlIgnore]
        public ProcessableMajorObject AnalyticalObject
        {
            get { return analyticalObject; }
            set { analyticalObject = value; }
        }

        public XmlSchema GetSchema() { return new XmlSchema(); }

        public void ReadXml(XmlReader reader)
        {
            // Moves onto the element itself so its attributes can be read before its content is
            // consumed.
            reader.MoveToContent();
            ReadXmlObjectAttributes(reader);

            // ReadInnerXml returns the element's child markup as text and also moves the reader
            // past the end tag, which is where the serializer expects the reader to be when
            // ReadXml returns.
            string outerXml = reader.ReadInnerXml();
            using (var r = XmlReader.Create(new StringReader(outerXml)))
            {
                // A fresh Dimension is passed to Deserialize and the result replaces it, so any
                // earlier value of the field is dropped.
                this.analyticalObject = new Dimension();
                this.analyticalObject = Utils.Deserialize(r, this.analyticalObject) as Dimension;
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // An XmlWriter takes attributes only before child content, so this call must come
            // before the dimension XML is written.
            WriteXmlObjectAttributes(writer);
            Utils.Serialize(writer, this.analyticalObject, true);
        }

        public Dimension GetTranslatedDimension(BI4DimensionTranslation translationFile,bool translateNames, string language)
        {
            Dimension translatedDimension = new Dimension();
            // The held dimension is written to text and read back into a new object, so the
            // captions set below change only the returned copy and never AnalyticalObject.
            StringWriter sw = new StringWriter();
            using (XmlWriter writer = new XmlTextWriter(sw))
            {
                Utils.Serialize(writer, this.AnalyticalObject, true);
                using (var xmlReader = XmlReader.Create(new StringReader(sw.ToString())))
                    translatedDimension = Utils.Deserialize(xmlReader, translatedDimension) as Dimension;
            }
            // In this branch each Language string in the file must parse as an integer; otherwise
            // Int32.Parse throws FormatException out of this method and nothing is returned.
            // Example: an entry with Language "5" and Caption "Customer" is added under key 5
            // unless key 5 already exists.
            if (!translateNames)
            {
                AddDimensionNameTranslations(translationFile, translatedDimension);
                AddDimensionAttributesTranslations(translationFile, translatedDimension);
                AddDimensionHierarchiesTranslations(translationFile, translatedDimension);
            }
            else
            {
                // Here language is compared as text and must match the file's Language exactly;
                // with no match the dimension name stays unchanged.
                var dimensionNameTranslation = translationFile.Dimension.Translations.FirstOrDefault(x => x.Language == language);
                if (dimensionNameTranslation != null) translatedDimension.Name = dimensionNameTranslation.Caption;
                TranslateDimensionAttributes(translationFile, language, translatedDimension);
                TranslateDimensionHierarchies(translationFile, language, translatedDimension);
            }
            return translatedDimension;
        }

        /// <summary>
        /// Renames hierarchies and their levels to the caption for one language. File entries whose
        /// ID is not found on the copy are skipped, and a level is looked up only inside its own
        /// hierarchy.
        /// </summary>
        private void TranslateDimensionHierarchies(BI4DimensionTranslation translationFile, string language, Dimension translatedDimension)
        {
            foreach (var hierarchyInFile in translationFile.Dimension.Hierarchies)
            {
                Hierarchy hierarchy = translatedDimension.Hierarchies.Find(hierarchyInFile.ID);
                if (hierarchy != null)
                {
                    var hierarchyNameTranslation = hierarchyInFile.Translations.FirstOrDefault(x => x.Language == language);
                    if (hierarchyNameTranslation != null) hierarchy.Name = hierarchyNameTranslation.Caption;
                    foreach (var levelInFile in hierarchyInFile.Levels)
                    {
                        var level = hierarchy.Levels.Find(levelInFile.ID);
                        if (level != null)
                        {
                            var levelNameTranslation = levelInFile.Translations.FirstOrDefault(x => x.Language == language);
                            if (levelNameTranslation != null) level.Name = levelNameTranslation.Caption;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern for attributes: find by ID, then the first caption whose Language equals
        /// the given text replaces the name; no match leaves the name as it was.
        /// </summary>
        private void TranslateDimensionAttributes(BI4DimensionTranslation translationFile, string language, Dimension translatedDimension)
        {
            foreach (var attributeInFile in translationFile.Dimension.Attributes)
            {
                var attribute = translatedDimension.Attributes.Find(attributeInFile.ID);
                if (attribute != null)
                {
                    var attributeNameTranslation = attributeInFile.Translations.FirstOrDefault(x => x.Language == language);
                    if (attributeNameTranslation != null) attribute.Name = attributeNameTranslation.Caption;
                }
            }
        }

        /// <summary>
        /// Adds one caption per language to each matched hierarchy and level. A language that
        /// already has a translation is skipped, so an existing caption, or the first one seen for
        /// a repeated language, is kept.
        /// </summary>
        private void AddDimensionHierarchiesTranslations(BI4DimensionTranslation translationFile, Dimension translatedDimension)
        {
            foreach (var hierarchyInFile in translationFile.Dimension.Hierarchies)
            {
                Hierarchy hierarchy = translatedDimension.Hierarchies.Find(hierarchyInFile.ID);
                if (hierarchy != null)
                {
                    foreach (var hierarchyNamesTranslation in hierarchyInFile.Translations)
                    {
                        if (!hierarchy.Translations.Contains(Int32.Parse(hierarchyNamesTranslation.Language)))
                            hierarchy.Translations.Add(Int32.Parse(hierarchyNamesTranslation.Language), hierarchyNamesTranslation.Caption);
                    }
                    foreach (var levelInFile in hierarchyInFile.Levels)
                    {
                        var level = hierarchy.Levels.Find(levelInFile.ID);
                        if (level != null)
                        {
                            foreach (var levelNameTranslation in levelInFile.Translations)
                            {
                                if (!level.Translations.Contains(Int32.Parse(levelNameTranslation.Language)))
                                    level.Translations.Add(Int32.Parse(levelNameTranslation.Language), levelNameTranslation.Caption);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Attribute translations take AttributeTranslation objects rather than a language and
        /// caption pair, so one is built first; its Language, parsed from the file text, is the key
        /// checked for duplicates.
        /// </summary>
        private void AddDimensionAttributesTranslations(BI4DimensionTranslation translationFile, Dimension translatedDimension)
        {
            foreach (var attributeInFile in translationFile.Dimension.Attributes)
            {
                var attribute = translatedDimension.Attributes.Find(attributeInFile.ID);
                if (attribute != null)
                {
                    foreach (var attributeNameTranslation in attributeInFile.Translations)
                    {
                        AttributeTranslation attrTransl = new AttributeTranslation(Int32.Parse(attributeNameTranslation.Language), attributeNameTranslation.Caption);
                        if (!attribute.Translations.Contains(attrTransl.Language))
                            attribute.Translations.Add(attrTransl);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the captions of the dimension itself; a language already present on the copy keeps
        /// its caption.
        /// </summary>
        private void AddDimensionNameTranslations(BI4DimensionTranslation translationFile, Dimension translatedDimension)
        {
            foreach (var dimensionNameTranslation in translationFile.Dimension.Translations)
            {
                if (!translatedDimension.Translations.Contains(Int32.Parse(dimensionNameTranslation.Language))) translatedDimension.Translations.Add(Int32.Parse(dimensionNameTranslation.Language), dimensionNameTranslation.Caption);
            }
        }
    }
}
