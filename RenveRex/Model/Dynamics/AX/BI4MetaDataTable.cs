/*
 * Holds one flattened metadata row that combines a table field with its type, relation target, key
 * numbers and translation, shaped for DataContract and XML serialization.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace RenveRex.Model.Dynamics.AX
{
    /// <summary>
    /// No DataMember sets an Order, so DataContractSerializer writes these members alphabetically,
    /// while XmlSerializer follows declaration order.
    /// </summary>
    [Serializable]
    [DataContract]
    [XmlRoot(ElementName = "BI4MetaDataTable")]
    public class BI4MetaDataTable
    {
        /// <summary>
        /// Kept public and parameterless because XmlSerializer cannot build the type without it.
        /// </summary>
        public BI4MetaDataTable()
        {
        }

        [DataMember]
        public int RecID { get; set; }
        [DataMember]
        public int Profile { get; set; }
        [DataMember]
        public int Table { get; set; }
        [DataMember]
        public string TableName { get; set; }
        [DataMember]
        public int Field { get; set; }
        [DataMember]
        public string FieldName { get; set; }
        [DataMember]
        public string FieldType { get; set; }
        [DataMember]
        public int FieldLen { get; set; }
        [DataMember]
        public string DataTypeName { get; set; }
        [DataMember]
        public int FieldIsDescription { get; set; }
        [DataMember]
        public int EnumId { get; set; }
        [DataMember]
        public int RelationTable { get; set; }
        [DataMember]
        public string RelationTableName { get; set; }
        [DataMember]
        public int RelationField { get; set; }
        [DataMember]
        public string RelationFieldName { get; set; }
        [DataMember]
        public int Language { get; set; }
        [DataMember]
        public string Translation { get; set; }
        [DataMember]
        public int KeyNo { get; set; }
        [DataMember]
        public int KeyFieldSequenceNo { get; set; }
        /// <summary>
        /// When a member is absent from the input, value-type members such as these bools and the
        /// ints keep false or zero, so a missing value cannot be told apart from an explicit
        /// default.
        /// </summary>
        [DataMember]
        public bool IsIndIncCol { get; set; }
        [DataMember]
        public bool IsClusteredIndex { get; set; }
        [DataMember]
        public string ConditionType { get; set; }
        [DataMember]
        public string ConditionValue { get; set; }
        [DataMember]
        public int CompanyID { get; set; }
        [DataMember]
        public int DataSourceID { get; set; }

    }
}
