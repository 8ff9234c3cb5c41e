/*
 * Holds one enum option with its translation, marked for both DataContractSerializer and
 * XmlSerializer, the latter using BI4MetaDataEnum as the root element name.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace RenveRex.Model.Dynamics.AX
{
    [Serializable]
    [DataContract]
    [XmlRoot(ElementName = "BI4MetaDataEnum")]
    public class BI4MetaDataEnum
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances while
        /// reading XML.
        /// </summary>
        public BI4MetaDataEnum()
        {
        }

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
