/*
 * Serializable metadata row describing one table field. It holds the field's name, type and
 * length, an enum ID and a relation target, a language translation, key and index details, a
 * condition, and the company and data source it belongs to.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace RenveRex.Model.Dynamics.Nav
{
    /// <summary>
    /// Every property carries DataMember, so data-contract serialization includes all of them.
    /// XmlSerializer takes the public properties anyway, under the root element BI4MetaDataTable.
    /// </summary>
    [Serializable]
    [DataContract]
    [XmlRoot("BI4MetaDataTable")]
    public class BI4MetaDataTable
    {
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
        /// This is stored as a bool, unlike the int FieldIsDescription, so it serializes as true or
        /// false rather than as a number.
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
