/*
 * Serializable record of one translated enum option. It holds the enum's ID and name, one option's
 * integer and text, and its translation for a language and profile, and it works with binary,
 * data-contract and XML serializers.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace RenveRex.Model.Dynamics.Nav
{
    [Serializable]
    [DataContract]
    [XmlRoot("BI4MetaDataEnum")]
    public class BI4MetaDataEnum
    {
        [DataMember]
        public int RecID { get; set; }

        [DataMember]
        public int Profile { get; set; }
        [DataMember]
        public int EnumId { get; set; }
        [DataMember]
        public string EnumName { get; set; }
        [DataMember]
        public int OptionInteger { get; set; }
        [DataMember]
        public string OptionText { get; set; }
        [DataMember]
        public int Language { get; set; }
        [DataMember]
        public string Translation { get; set; }
    }
}
