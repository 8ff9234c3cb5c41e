/*
 * Translation tree for a cube: the cube's own captions plus entries for dimensions, measure groups
 * and MDX scripts. Each list is wrapped in a plural element holding singular items. All lists
 * start empty, so a section missing from the file leaves the BI4Cube loops with nothing to do
 * instead of throwing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Module.Classes.Translations
{
    public class CubeTranslations
    {
        private string id;
        private List<BI4Translation> translations = new List<BI4Translation>();
        /// <summary>
        /// Dimension entries are matched against the cube's dimensions by ObjectTranslation.ID, and
        /// their captions rename or translate those cube dimensions.
        /// </summary>
        private List<ObjectTranslation> dimensions = new List<ObjectTranslation>();
        private List<MeasureGroupObjectTranslation> measureGroups = new List<MeasureGroupObjectTranslation>();
        private List<MdxScriptObjectTranslation> mdxScripts = new List<MdxScriptObjectTranslation>();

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

        [XmlArray("Dimensions")]
        [XmlArrayItem("Dimension")]
        public List<ObjectTranslation> Dimensions
        {
            get { return dimensions; }
            set { dimensions = value; }
        }

        [XmlArray("MeasureGroups")]
        [XmlArrayItem("MeasureGroup")]
        public List<MeasureGroupObjectTranslation> MeasureGroups
        {
            get { return measureGroups; }
            set { measureGroups = value; }
        }

        [XmlArray("MdxScripts")]
        [XmlArrayItem("MdxScript")]
        public List<MdxScriptObjectTranslation> MdxScripts
        {
            get { return mdxScripts; }
            set { mdxScripts = value; }
        }
    }
}
