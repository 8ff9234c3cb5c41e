/*
 * Maps a SourceCode element holding a single Methods child element.
 */
using System.Xml.Serialization;

namespace RenveRex.Azure.DataEntity
{
    [XmlRoot(ElementName = "SourceCode")]
    public class SourceCode
    {
        [XmlElement(ElementName = "Methods")]
        public Methods Methods { get; set; }
    }
}
