/*
 * Maps table metadata in the NAV MetaObjects XML namespace onto classes that XmlSerializer can
 * read. A MetaTable holds its Field and Key lists. Each field holds table relations, and each
 * relation holds filter and condition entries. Members marked XmlIgnore are never read from the
 * XML; other code sets them after loading. The second namespace holds the root classes for an
 * extension's runtime and design deltas, which also use the MetaObjects namespace.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Model.Nav
{
    /// <summary>
    /// Table metadata of a NAV / Business Central object as stored (XML) in the source database,
    /// or mapped from an extension's deltas.
    /// </summary>
    [XmlRoot(ElementName = "MetaTable", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
    public class MetaTable
    {
        /// <summary>
        /// ID and Name come from attributes of the root element. All the XmlIgnore members below
        /// keep their defaults until code sets them.
        /// </summary>
        [XmlAttribute("ID")]
        public int ID { get; set; }
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// The Fields and Keys lists start empty, so a document with no such wrapper still gives an
        /// empty list rather than null.
        /// </summary>
        [XmlArray("Fields"), XmlArrayItem("Field")]
        public List<MetaTableField> Fields { get; set; } = new List<MetaTableField>();
        [XmlArray("Keys"), XmlArrayItem("Key")]
        public List<MetaTableKey> Keys { get; set; } = new List<MetaTableKey>();
        [XmlIgnore]
        public object FieldGroups { get; set; }

        // Set for tables of extensions (apps).
        [XmlIgnore]
        public bool IsExtensionTable { get; set; }
        [XmlIgnore]
        public string TableName { get; set; }
        [XmlIgnore]
        public string TableNameExt { get; set; }
        [XmlIgnore]
        public int ParentTableID { get; set; }
        [XmlIgnore]
        public Guid NavAppID { get; set; }
        [XmlIgnore]
        public string NavAppObjMDObjectName { get; set; }

        /// <summary>
        /// This backing field starts empty. The first read of NameStage copies Name into it.
        /// Example: Name "Customer" is read once, then Name is set to "Cust"; NameStage stays
        /// "Customer". If Name is still empty at that first read, the copy is tried again on the
        /// next read.
        /// </summary>
        private string nameStage;
        /// <summary>
        /// The stage name of the table. Unset, it takes the Name of that moment and keeps it, so a
        /// later rename of Name no longer affects it.
        /// </summary>
        [XmlIgnore]
        public string NameStage { get { if (string.IsNullOrEmpty(nameStage)) nameStage = Name; return nameStage; } }
        /// <summary>
        /// Passing null or an empty string here brings back the lazy copy from Name.
        /// </summary>
        public void SetNameStage(string nameStage) { this.nameStage = nameStage; }
    }

    /// <summary>
    /// Every field setting comes from an attribute of its Field element. A missing attribute leaves
    /// 0 for the int members and null for the string members.
    /// </summary>
    public class MetaTableField
    {
        [XmlAttribute] public int ID { get; set; }
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Datatype { get; set; }
        [XmlAttribute] public int DataLength { get; set; }
        [XmlAttribute] public string FieldClass { get; set; }
        [XmlAttribute] public string CaptionML { get; set; }
        [XmlAttribute] public string OptionString { get; set; }
        [XmlAttribute] public string OptionCaptionML { get; set; }
        [XmlAttribute] public int EnumTypeId { get; set; }
        [XmlAttribute] public string EnumTypeName { get; set; }
        [XmlAttribute] public string ExtendedDatatype { get; set; }
        [XmlAttribute] public string SourceAppId { get; set; }
        [XmlAttribute] public int Enabled { get; set; }
        [XmlAttribute] public int Editable { get; set; }
        [XmlAttribute] public int Numeric { get; set; }
        [XmlAttribute] public int DateFormula { get; set; }
        [XmlAttribute] public int SignDisplacement { get; set; }
        [XmlAttribute] public string BlankNumbers { get; set; }
        [XmlAttribute] public int BlankZero { get; set; }
        [XmlAttribute] public int NotBlank { get; set; }
        [XmlAttribute] public int ClosingDates { get; set; }
        [XmlAttribute] public int Title { get; set; }
        [XmlAttribute] public int AutoIncrement { get; set; }
        [XmlAttribute] public int ValidateTableRelation { get; set; }
        [XmlAttribute] public int TestTableRelation { get; set; }

        /// <summary>
        /// TableRelations entries sit directly under Field, with no wrapper element.
        /// </summary>
        [XmlElement("TableRelations")]
        public List<MetaTableFieldTableRelations> TableRelations { get; set; }
    }

    public class MetaTableFieldTableRelations
    {
        [XmlAttribute] public int TableID { get; set; }
        [XmlAttribute] public string TableName { get; set; }
        [XmlAttribute] public string FieldID { get; set; }
        /// <summary>
        /// Filters and Conditions use the same entry type and differ only in their element name.
        /// </summary>
        [XmlElement("Filters")]
        public List<MetaTableFieldTableRelationsFilters> Filters { get; set; }
        [XmlElement("Conditions")]
        public List<MetaTableFieldTableRelationsFilters> Conditions { get; set; }
    }

    public class MetaTableFieldTableRelationsFilters
    {
        [XmlAttribute] public string FilterGroup { get; set; }
        [XmlAttribute] public string FieldID { get; set; }
        [XmlAttribute] public string FilterType { get; set; }
        [XmlAttribute] public string FilterValue { get; set; }
    }

    public class MetaTableKey
    {
        /// <summary>
        /// The key fields, e.g. "Field1,Field2".
        /// </summary>
        [XmlAttribute] public string Key { get; set; }
        [XmlAttribute] public int Clustered { get; set; }
        [XmlAttribute] public int Enabled { get; set; }
        /// <summary>
        /// This flag is never read from the XML; code sets it.
        /// </summary>
        [XmlIgnore] public bool isExtTable { get; set; }
    }
}

namespace RenveRex.Model.Dynamics.Nav
{
    /// <summary>
    /// Metadata of a table extension at run time: the fields it adds.
    /// </summary>
    [XmlRoot(ElementName = "MetadataRuntimeDeltas", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
    public class MetadataRuntimeDeltas
    {
        /// <summary>
        /// FieldAdd entries repeat directly under the root. ContentWrites carries no attribute, so
        /// it maps to a child element named ContentWrites.
        /// </summary>
        [XmlAttribute] public int ID { get; set; }
        [XmlAttribute] public string Name { get; set; }
        [XmlElement("FieldAdd")]
        public List<FieldAdd> FieldAdd { get; set; }
        public ContentWrites ContentWrites { get; set; }
    }

    /// <summary>
    /// Metadata deltas of a table extension: the fields it writes.
    /// </summary>
    [XmlRoot(ElementName = "MetadataDeltas", Namespace = "urn:schemas-microsoft-com:dynamics:NAV:MetaObjects")]
    public class MetadataDeltas
    {
        /// <summary>
        /// This is the same ContentWrites element as in MetadataRuntimeDeltas.
        /// </summary>
        public ContentWrites ContentWrites { get; set; }
    }
}
