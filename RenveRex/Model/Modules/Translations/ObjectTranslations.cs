/*
 * Describes the XML for translation options as nested lists. Tables hold columns, columns hold
 * languages, and each language holds translations with an option ID, a default description and a
 * description. Identifiers and names are written as attributes, and the lists as wrapped elements.
 */
using RenveRex.Model.Modules.Base;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Model.Modules.Translations
{
    public class ColumnTranslation
    {
        public ColumnTranslation()
        {
        }

        [XmlAttribute("ColumnID")]
        public string ColumnID { get; set; }

        [XmlAttribute("ColumnName")]
        public string ColumnName { get; set; }

        [XmlArray("languages")]
        [XmlArrayItem("language")]
        public List<LanguageTranslations> Languages { get; set; }
    }

    public class LanguageTranslations
    {
        [XmlAttribute("ID")]
        public string ID { get; set; }

        [XmlArray("translations")]
        [XmlArrayItem("translation")]
        public List<LanguageTranslation> Translations { get; set; }
    }

    public class LanguageTranslation
    {
        /// <summary>
        /// Named ID in code but written as the OptionID attribute.
        /// </summary>
        [XmlAttribute("OptionID")]
        public string ID { get; set; }

        [XmlAttribute("DescriptionDefault")]
        public string DescriptionDefault { get; set; }

        [XmlAttribute("Description")]
        public string Description { get; set; }
    }

    public class TranslationOptions : ObjectXml
    {
        public TranslationOptions()
        {
            // Only this top-level list is created; the nested lists stay null until assigned.
            Tables = new List<TranslationOptionTable>();
        }

        [XmlArray("tables")]
        [XmlArrayItem("table")]
        public List<TranslationOptionTable> Tables { get; set; }
    }

    public class TranslationOptionTable
    {
        [XmlAttribute("TableID")]
        public string TableID { get; set; }

        [XmlAttribute("TableName")]
        public string TableName { get; set; }

        [XmlArray("columns")]
        [XmlArrayItem("column")]
        public List<ColumnTranslation> Column { get; set; }
    }
}
