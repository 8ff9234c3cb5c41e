/*
 * Defines flat records and a connection holder that both DataContractSerializer and XmlSerializer
 * can handle, which is why every class carries [DataContract] plus [XmlRoot] and exposes only
 * public get/set properties. BI4MetaDataEnum and BI4MetaDataTable are plain rows with no logic.
 * DWH pairs serialized SQL connection settings with lists that are kept out of both XML and
 * data-contract output.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace RenveRex.Azure.DataEntity
{
    [Serializable]
    [DataContract]
    [XmlRoot("BI4MetaDataEnum")]
    public class BI4MetaDataEnum
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, and declaring it explicitly
        /// keeps one available even if other constructors are added.
        /// </summary>
        public BI4MetaDataEnum()
        {
        }


        /// <summary>
        /// No DataMember Order is set, so DataContractSerializer writes these members
        /// alphabetically rather than in declared order; for example EnumId, EnumName and Language
        /// come before OptionInteger.
        /// </summary>
        [DataMember]
        public int RecID { get; set; }
        [DataMember]
        public int Profile { get; set; }
        [DataMember]
        public int EnumId { get; set; }
        [DataMember]
        public String EnumName { get; set; }
        [DataMember]
        public int OptionInteger { get; set; }
        [DataMember]
        public String OptionText { get; set; }
        [DataMember]
        public int Language { get; set; }
        [DataMember]
        public String Translation { get; set; }
    }


    [Serializable]
    [DataContract]
    [XmlRoot("BI4MetaDataTable")]
    public class BI4MetaDataTable
    {
        public BI4MetaDataTable()
        {
        }

        /// <summary>
        /// Without a DataMember Order, data-contract output sorts these alphabetically, so
        /// CompanyID, ConditionType and ConditionValue come first, while XmlSerializer keeps
        /// declared order. A missing int or bool element leaves 0 or false, which looks the same as
        /// a stored zero or false.
        /// </summary>
        [DataMember]
        public int RecID { get; set; }
        [DataMember]
        public int Profile { get; set; }
        [DataMember]
        public int Table { get; set; }
        [DataMember]
        public String TableName { get; set; }
        [DataMember]
        public int Field { get; set; }
        [DataMember]
        public String FieldName { get; set; }
        [DataMember]
        public String FieldType { get; set; }
        [DataMember]
        public int FieldLen { get; set; }
        [DataMember]
        public String DataTypeName { get; set; }
        [DataMember]
        public int FieldIsDescription { get; set; }
        [DataMember]
        public int EnumId { get; set; }
        [DataMember]
        public int RelationTable { get; set; }
        [DataMember]
        public int RelationField { get; set; }
        [DataMember]
        public int Language { get; set; }
        [DataMember]
        public String Translation { get; set; }
        [DataMember]
        public int KeyNo { get; set; }
        [DataMember]
        public int KeyFieldSequenceNo { get; set; }
        [DataMember]
        public bool IsIndIncCol { get; set; }
        [DataMember]
        public bool IsClusteredIndex { get; set; }
        [DataMember]
        public String ConditionType { get; set; }
        [DataMember]
        public String ConditionValue { get; set; }
        [DataMember]
        public int CompanyID { get; set; }
        [DataMember]
        public int DataSourceID { get; set; }
    }


    /// <summary>
    /// The XML root element is named Dwhs, not DWH, so a document must use that tag to deserialize
    /// into this class.
    /// </summary>
    [Serializable]
    [DataContract]
    [XmlRoot(ElementName = "Dwhs")]
    public class DWH
    {
        [DataMember]
        [XmlElement(ElementName = "SQLServerInstance")]
        public string SQLServerInstance { get; set; }

        [DataMember]
        [XmlElement(ElementName = "DatabaseName")]
        public string DatabaseName { get; set; }

        [DataMember]
        [XmlElement(ElementName = "SQLUser")]
        public string SQLUser { get; set; }

        [DataMember]
        [XmlElement(ElementName = "SQLPass")]
        public string SQLPass { get; set; }

        /// <summary>
        /// These lists have no [DataMember] and are marked [XmlIgnore], so neither serializer reads
        /// or writes them, and after deserialization they are null.
        /// </summary>
        [XmlIgnore]
        public List<DSMetaDataProfile1> DSMetaDataProfiles1 { get; set; }

        [XmlIgnore]
        public List<DSMetaDataProfile2> DSMetaDataProfiles2 { get; set; }

        [XmlIgnore]
        public List<DSMetaDataProfile3> DSMetaDataProfiles3 { get; set; }

        [XmlIgnore]
        public List<DSMetaDataProfile4> DSMetaDataProfiles4 { get; set; }

        [XmlIgnore]
        public List<DSMetaDataProfile5> DSMetaDataProfiles5 { get; set; }

        [XmlIgnore]
        public List<DSMetaDataProfile7> DSMetaDataProfiles7 { get; set; }
    }


}
