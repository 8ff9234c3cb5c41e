/*
 * Maps a Fields element that can hold five kinds of child element, each repeated without a wrapper
 * and bound by element name to its own list. Because XmlElement sits on each list, one Fields
 * element may mix kinds, and each kind is collected in document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Azure.DataEntity
{
    [XmlRoot(ElementName = "Fields")]
    public class Fields
    {
        [XmlElement(ElementName = "AxDataEntityViewField")]
        public List<AxDataEntityViewField> AxDataEntityViewField { get; set; }
        
        [XmlElement(ElementName = "AxDataEntityViewKeyField")]
        public List<AxDataEntityViewKeyField> AxDataEntityViewKeyField { get; set; }
       
        [XmlElement(ElementName = "AxTableFieldGroupField")]
        public List<AxTableFieldGroupField> AxTableFieldGroupField { get; set; }
       
        [XmlElement(ElementName = "AxTableField")]
        public List<AxTableField> AxTableField { get; set; }
        
        [XmlElement(ElementName = "AxTableIndexField")]
        public List<AxTableIndexField> AxTableIndexField { get; set; }
    }
}
