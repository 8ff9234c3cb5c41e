/*
 * Translation tree for a dimension: its ID and captions, plus entries for its attributes and its
 * hierarchies, with each hierarchy carrying its levels. The ID is written as the ID element even
 * though the property is named DimensionId. All three lists start empty, so sections missing from
 * the XML yield empty lists.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Module.Classes.Translations
{
    public class DimensionTranslations
    {
        private string dimensionId;
        private List<BI4Translation> translations = new List<BI4Translation>();
        private List<ObjectTranslation> attributes = new List<ObjectTranslation>();
        private List<DimensionHierarchyTranslation> hierarchies = new List<DimensionHierarchyTranslation>();

        [XmlElement("ID")]
        public string DimensionId
        {
            get { return dimensionId; }
            set { dimensionId = value; }
        }

        [XmlArray("Translations")]
        [XmlArrayItem("Translation")]
        public List<BI4Translation> Translations
        {
            get { return translations; }
            set { translations = value; }
        }

        [XmlArray("Attributes")]
        [XmlArrayItem("Attribute")]
        public List<ObjectTranslation> Attributes
        {
            get { return attributes; }
            set { attributes = value; }
        }

        [XmlArray("Hierarchies")]
        [XmlArrayItem("Hierarchy")]
        public List<DimensionHierarchyTranslation> Hierarchies
        {
            get { return hierarchies; }
            set { hierarchies = value; }
        }
    }
}
