/*
 * Wraps the dimension captions read from XML under a Dimension element;
 * BI4Dimension.GetTranslatedDimension reads its dimension, attribute, hierarchy and level
 * translations.
 */
using RenveRex.Model.Modules.Base;
using Microsoft.AnalysisServices;
using System.Xml.Serialization;

namespace RenveRex.Model.Modules.Translations
{
    public class BI4DimensionTranslation : ObjectXml
    {
        private RenveRex.Module.Classes.Translations.DimensionTranslations dimension;

        public BI4DimensionTranslation()
        {
        }

        [XmlElement("Dimension")]
        public RenveRex.Module.Classes.Translations.DimensionTranslations Dimension
        {
            get { return dimension; }
            set { dimension = value; }
        }
    }
}
