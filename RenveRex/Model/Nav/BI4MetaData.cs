/*
 * Plain data record describing one field: its table and stage table names, source name, type,
 * length and class, relation target, option value and text, translation, key position, condition,
 * dimension, and company and data source IDs. It carries attributes for binary, data contract and
 * XML serialization; only members marked DataMember take part in data contract serialization.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using RenveRex.Interface;


namespace RenveRex.Model.Nav
{
    [Serializable()]
    [DataContract]
    [XmlRoot("BI4MetaData")]
    public class BI4MetaData
    {
        #region Construct

        /// <summary>
        /// XmlSerializer requires a public parameterless constructor; it leaves the numbers at 0
        /// and the strings null.
        /// </summary>
        public BI4MetaData()
        {

        }

        #endregion


        #region Public properties

        /// <summary>
        /// Each property has a public getter and setter, which XmlSerializer needs in order to read
        /// and write it.
        /// </summary>
        [DataMember]
        public Int32 RecID { get; set; }

        [DataMember]
        public Int32 Profile { get; set; }

        [DataMember]
        public Int32 Table { get; set; }

        [DataMember]
        public String TableNameStage { get; set; }

        [DataMember]
        public String TableName { get; set; }

        [DataMember]
        public Int32 Field { get; set; }

        [DataMember]
        public String FieldName { get; set; }

        [DataMember]
        public String FieldNameSource { get; set; }

        [DataMember]
        public String FieldType { get; set; }

        [DataMember]
        public Int32 FieldLen { get; set; }

        [DataMember]
        public String FieldClass { get; set; }

        [DataMember]
        public String FieldTypeName { get; set; }

        /// <summary>
        /// FieldIsDescription and HasValue are integers rather than bools, so any number passes
        /// through serialization unchanged.
        /// </summary>
        [DataMember]
        public Int32 FieldIsDescription { get; set; }


        [DataMember]
        public Int32 RelationTable { get; set; }

        [DataMember]
        public String RelationTableName { get; set; }

        [DataMember]
        public Int32 RelationField { get; set; }

        [DataMember]
        public Int32 OptionInteger { get; set; }

        [DataMember]
        public String OptionText { get; set; }

        [DataMember]
        public Int32 Language { get; set; }

        [DataMember]
        public String Translation { get; set; }

        [DataMember]
        public Int32 KeyNo { get; set; }

        [DataMember]
        public Int32 KeyFieldSequenceNo { get; set; }

        [DataMember]
        public String ConditionType { get; set; }

        [DataMember]
        public String ConditionValue { get; set; }

        [DataMember]
        public String ConditionField { get; set; }

        [DataMember]
        public String Dimension { get; set; }

        [DataMember]
        public String ConditionText { get; set; }

        [DataMember]
        public Int32 HasValue { get; set; }

        /// <summary>
        /// Under data contract deserialization, a member missing from the input keeps the default
        /// of 0.
        /// </summary>
        [DataMember]
        public Int32 CompanyID { get; set; }

        [DataMember]
        public Int32 DataSourceID { get; set; }

    
        #endregion
    }
}
