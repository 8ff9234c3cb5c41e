/*
 * Translations for one MDX script, matched by Id against the cube's MdxScripts, with one entry per
 * calculation property. The list starts empty, so a script without entries changes nothing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Module.Classes.Translations
{
    public class MdxScriptObjectTranslation 
    {
        private string id;
        private List<CalculationProperty> calculationProperties = new List<CalculationProperty>();

        [XmlElement("ID")]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        [XmlArray("CalculationProperties")]
        [XmlArrayItem("CalculationProperty")]
        public List<CalculationProperty> CalculationProperties
        {
            get { return calculationProperties; }
            set { calculationProperties = value; }
        }
    }
}
