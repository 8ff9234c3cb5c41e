/*
 * Root of a cube translation file: the ObjectXml header attributes plus the Cube element that
 * BI4Cube.GetTranslatedCube reads.
 */
using System.Xml.Serialization;
using RenveRex.Model.Modules.Base;

namespace RenveRex.Module.Classes.Translations
{
    public class BI4CubeTranslation : ObjectXml
    {
        public BI4CubeTranslation()
        {
        }

        [XmlElement("Cube")]
        public CubeTranslations Cube { get; set; }
    }
}
