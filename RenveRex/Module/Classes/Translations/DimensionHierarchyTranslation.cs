/*
 * A hierarchy's own translation entry, inherited from ObjectTranslation, extended with entries for
 * its levels, which are serialized as Levels/Level. The list starts empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Module.Classes.Translations
{
    public class DimensionHierarchyTranslation : ObjectTranslation
    {
        private List<ObjectTranslation> levels = new List<ObjectTranslation>();

        [XmlArray("Levels")]
        [XmlArrayItem("Level")]
        public List<ObjectTranslation> Levels
        {
            get { return levels; }
            set { levels = value; }
        }
    }
}
