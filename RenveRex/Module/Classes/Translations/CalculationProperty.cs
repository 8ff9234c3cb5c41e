/*
 * Translations for one MDX calculation. BI4Cube looks up CalculationReference among a script's
 * calculation properties. The list starts empty, so a calculation without Translation items
 * changes nothing. The name clashes with the Analysis Services CalculationProperty, which is why
 * BI4Cube aliases it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Module.Classes.Translations
{
    public class CalculationProperty
    {
        private string calculationReference;
        private List<BI4TranslationWithDisplayFolder> translations = new List<BI4TranslationWithDisplayFolder>();

        [XmlElement("CalculationReference")]
        public string CalculationReference
        {
            get { return calculationReference; }
            set { calculationReference = value; }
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
