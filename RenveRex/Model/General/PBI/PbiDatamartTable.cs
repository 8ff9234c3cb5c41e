/*
 * Names one datamart table by table and schema name, with XML root element PbiDatamartTable.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace RenveRex.Model.General.PBI
{
    [XmlRoot("PbiDatamartTable")]
    public class PbiDatamartTable
    {
        [DataMember]
        public string TableName { get; set; }
        [DataMember]
        public string Schema { get; set; }
    }
   
}
