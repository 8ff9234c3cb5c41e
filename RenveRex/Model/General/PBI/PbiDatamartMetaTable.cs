/*
 * Holds one metadata row: a field's name, type and length, plus the table, schema, datamart id and
 * name, and profile number it belongs to. The XML root element is named PbiDatamartMetaTable.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace RenveRex.Model.General.PBI
{
    [XmlRoot("PbiDatamartMetaTable")]
    public class PbiDatamartMetaTable
    {
        [DataMember]
        public int Profile { get; set; }
        [DataMember]
        public int DatamartID { get; set; }
        [DataMember]
        public string DatamartName { get; set; }
        [DataMember]
        public string Schema { get; set; }
        [DataMember]
        public string TableName { get; set; }
        [DataMember]
        public string FieldName { get; set; }
        [DataMember]
        public string FieldType { get; set; }
        [DataMember]
        public int FieldLen { get; set; }

    }
   
}
