/*
 * Translations for one measure, matched by ID against its measure group's measures. Each entry may
 * carry a display folder. The list starts empty, so XML without Translations yields none.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Module.Classes.Translations
{
    public class MeasureObjectTranslation
    {
        private string id;
        private List<BI4TranslationWithDisplayFolder> translations = new List<BI4TranslationWithDisplayFolder>();

        [XmlElement("ID")]
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        [XmlArray("Translations")]
        [XmlArrayItem("Translation")]
        public List<BI4TranslationWithDisplayFolder> Translations
        {
            get { return translations; }
            set { translations = value; }
        }
    }
}
