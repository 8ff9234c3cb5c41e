/*
 * Translations for a measure group, matched by Id against the cube's measure groups. It holds
 * captions for the group itself and per-measure entries that may carry display folders. Id is
 * serialized as the ID element, the same name MeasureObjectTranslation uses, and both lists start
 * empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Module.Classes.Translations
{
    public class MeasureGroupObjectTranslation 
    {
        private string id;
        private List<BI4Translation> translations = new List<BI4Translation>();
        private List<MeasureObjectTranslation> measures = new List<MeasureObjectTranslation>();

        [XmlElement("ID")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        [XmlArray("Translations")]
        [XmlArrayItem("Translation")]
        public List<BI4Translation> Translations
        {
            get { return translations; }
            set { translations = value; }
        }

        [XmlArray("Measures")]
        [XmlArrayItem("Measure")]
        public List<MeasureObjectTranslation> Measures
        {
            get { return measures; }
            set { measures = value; }
        }
    }
}
