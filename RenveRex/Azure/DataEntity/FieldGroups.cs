/*
 * Maps a FieldGroups element whose repeated AxTableFieldGroup children, with no wrapper element,
 * bind to one list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Azure.DataEntity
{
    [XmlRoot(ElementName = "FieldGroups")]
    public class FieldGroups
    {
        [XmlElement(ElementName = "AxTableFieldGroup")]
        public List<AxTableFieldGroup> AxTableFieldGroup { get; set; }
    }
}
