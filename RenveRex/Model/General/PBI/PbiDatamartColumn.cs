/*
 * Describes one datamart column by name, type text and a checked flag, with the XML root element
 * named PbiDatamartColumn.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace RenveRex.Model.General.PBI
{
    [XmlRoot("PbiDatamartColumn")]
    public class PbiDatamartColumn
    {
        [DataMember]
        public string ColumnName { get; set; }
        [DataMember]
        public string ColumnType { get; set; }

        [DataMember]
        public bool IsChecked { get; set; }
    }
   
}
