/*
 * Maps an XML document in the namespace URN below for XmlSerializer. A ContentWrites root holds
 * one ContentWrite, which carries target and parent attributes and a list of Field elements, each
 * describing a field through its attributes. Deserializing with typeof(ContentWrites) brings in
 * the nested types.
 */
using System.Collections.Generic;
using System.Xml.Serialization;


namespace RenveRex.Model.Dynamics.Nav
{
    /// <summary>
    /// This XmlRoot applies only when Field itself is the serializer's root type. When Field is
    /// nested inside ContentWrite, the XmlElement on ContentWrite.Field sets the element name and
    /// namespace instead.
    /// </summary>
    [XmlRoot(ElementName = "Field", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
    public class Field
    {
        /// <summary>
        /// Int-typed attributes must hold an integer: a value such as "Yes" makes XmlSerializer
        /// throw during deserialization, and an absent attribute leaves 0.
        /// </summary>
        [XmlAttribute(AttributeName = "ID")]
        public int ID { get; set; }
        [XmlAttribute(AttributeName = "Datatype")]
        public string Datatype { get; set; }
        [XmlAttribute(AttributeName = "Enabled")]
        public int Enabled { get; set; }
        [XmlAttribute(AttributeName = "FieldClass")]
        public string FieldClass { get; set; }
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }
        /// <summary>
        /// String-typed attributes keep their raw text, and an absent one stays null.
        /// </summary>
        [XmlAttribute(AttributeName = "BlankNumbers")]
        public string BlankNumbers { get; set; }
        [XmlAttribute(AttributeName = "BlankZero")]
        public int BlankZero { get; set; }
        [XmlAttribute(AttributeName = "SignDisplacement")]
        public string SignDisplacement { get; set; }
        [XmlAttribute(AttributeName = "Editable")]
        public int Editable { get; set; }
        [XmlAttribute(AttributeName = "NotBlank")]
        public int NotBlank { get; set; }
        [XmlAttribute(AttributeName = "Numeric")]
        public int Numeric { get; set; }
        [XmlAttribute(AttributeName = "DateFormula")]
        public int DateFormula { get; set; }
        [XmlAttribute(AttributeName = "ClosingDates")]
        public int ClosingDates { get; set; }
        [XmlAttribute(AttributeName = "Title")]
        public int Title { get; set; }
        [XmlAttribute(AttributeName = "AutoIncrement")]
        public int AutoIncrement { get; set; }
        [XmlAttribute(AttributeName = "SQL_Timestamp")]
        public string SQL_Timestamp { get; set; }
        [XmlAttribute(AttributeName = "ValidateTableRelation")]
        public int ValidateTableRelation { get; set; }
        [XmlAttribute(AttributeName = "TestTableRelation")]
        public string TestTableRelation { get; set; }
        [XmlAttribute(AttributeName = "ExtendedDatatype")]
        public string ExtendedDatatype { get; set; }
        [XmlAttribute(AttributeName = "ExternalAccess")]
        public string ExternalAccess { get; set; }
        [XmlAttribute(AttributeName = "ObsoleteState")]
        public string ObsoleteState { get; set; }
        [XmlAttribute(AttributeName = "DataClassification")]
        public string DataClassification { get; set; }
        [XmlAttribute(AttributeName = "SourceAppId")]
        public string SourceAppId { get; set; }
        [XmlAttribute(AttributeName = "SourceAppVersion")]
        public string SourceAppVersion { get; set; }
    }

    [XmlRoot(ElementName = "ContentWrite", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
    public class ContentWrite
    {
        /// <summary>
        /// XmlElement on a list makes each Field child a direct, repeated element of ContentWrite,
        /// with no wrapper element around them.
        /// </summary>
        [XmlElement(ElementName = "Field", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
        public List<Field> Field { get; set; }
        /// <summary>
        /// These attributes carry no namespace in the document, because XmlAttribute without a
        /// Namespace maps to an unqualified attribute.
        /// </summary>
        [XmlAttribute(AttributeName = "ParentName")]
        public string ParentName { get; set; }
        [XmlAttribute(AttributeName = "TargetName")]
        public string TargetName { get; set; }
        [XmlAttribute(AttributeName = "TargetKeyAttribute")]
        public string TargetKeyAttribute { get; set; }
        [XmlAttribute(AttributeName = "TargetKeyValue")]
        public string TargetKeyValue { get; set; }
        [XmlAttribute(AttributeName = "PreviousSiblingKey")]
        public string PreviousSiblingKey { get; set; }
    }

    [XmlRoot(ElementName = "ContentWrites", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
    public class ContentWrites
    {
        /// <summary>
        /// Only one ContentWrite element is modelled under the root, unlike the repeated Field list
        /// inside it.
        /// </summary>
        [XmlElement(ElementName = "ContentWrite", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
        public ContentWrite ContentWrite { get; set; }
    }
}
