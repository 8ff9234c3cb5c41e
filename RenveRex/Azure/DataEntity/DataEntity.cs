/*
 * Maps XML metadata documents for entity views, tables, indexes, field groups and query data
 * sources onto classes that XmlSerializer fills by element and attribute name. No member has
 * logic: each property is bound through an [XmlElement], [XmlAttribute] or [XmlArray] name, and
 * nested classes form the tree, such as AxDataEntityView holding Keys, which holds
 * AxDataEntityViewKey entries. Most leaf values stay strings, so text passes through unparsed. Any
 * element missing from the input leaves its property null, because no property has an initializer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Azure.DataEntity
{
    /// <summary>
    /// [XmlRoot] names the element only when this class is the document root; when the class is
    /// nested, the element name comes from the owning property's attribute.
    /// </summary>
    [XmlRoot(ElementName = "AxDataEntityViewField")]
    public class AxDataEntityViewField
    {

        [XmlElement(ElementName = "AccessModifier")]
        public string AccessModifier { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "DataField")]
        public string DataField { get; set; }

        [XmlElement(ElementName = "DataSource")]
        public string DataSource { get; set; }

        /// <summary>
        /// Binds an attribute named xmlns with an empty namespace as a plain string.
        /// </summary>
        [XmlAttribute(AttributeName = "xmlns", Namespace = "")]
        public string xmlns { get; set; }

        /// <summary>
        /// Binds the attribute named type from the XML Schema instance namespace, usually written
        /// with an xsi prefix, as a string.
        /// </summary>
        [XmlAttribute(AttributeName = "type", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string Type { get; set; }

        /// <summary>
        /// Flags such as AllowEdit and Mandatory are strings, so any text, for example Yes or No,
        /// is read as it is; a bool property would accept only XML Schema boolean text such as
        /// true, false, 1 or 0.
        /// </summary>
        [XmlElement(ElementName = "AllowEdit")]
        public string AllowEdit { get; set; }

        [XmlElement(ElementName = "AllowEditOnCreate")]
        public string AllowEditOnCreate { get; set; }

        [XmlElement(ElementName = "Mandatory")]
        public string Mandatory { get; set; }
    }

    [XmlRoot(ElementName = "AxDataEntityViewKeyField")]
    public class AxDataEntityViewKeyField
    {

        [XmlElement(ElementName = "DataField")]
        public string DataField { get; set; }
    }


    [XmlRoot(ElementName = "Keys")]
    public class Keys
    {

        /// <summary>
        /// [XmlElement] on a list flattens it: each AxDataEntityViewKey element directly inside
        /// Keys becomes one list entry, with no extra wrapper element.
        /// </summary>
        [XmlElement(ElementName = "AxDataEntityViewKey")]
        public List<AxDataEntityViewKey> AxDataEntityViewKey { get; set; }
    }

    [XmlRoot(ElementName = "Methods")]
    public class Methods
    {

        /// <summary>
        /// This is a single property, so one Method child element is bound per Methods element.
        /// </summary>
        [XmlElement(ElementName = "Method")]
        public Method Method { get; set; }
    }


    /// <summary>
    /// Each instance is one item of an embedded data source's Relations list, with every value kept
    /// as text.
    /// </summary>
    [XmlRoot(ElementName = "AxQuerySimpleDataSourceRelation")]
    public class AxQuerySimpleDataSourceRelation
    {

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "Field")]
        public string Field { get; set; }

        [XmlElement(ElementName = "JoinDataSource")]
        public string JoinDataSource { get; set; }

        [XmlElement(ElementName = "JoinRelationName")]
        public string JoinRelationName { get; set; }

        [XmlElement(ElementName = "RelatedField")]
        public string RelatedField { get; set; }
    }



    [XmlRoot(ElementName = "AxQuerySimpleEmbeddedDataSource")]
    public class AxQuerySimpleEmbeddedDataSource
    {

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "DynamicFields")]
        public string DynamicFields { get; set; }

        [XmlElement(ElementName = "Table")]
        public string Table { get; set; }

        /// <summary>
        /// Elements typed string here are read as text only, so they are expected to be empty or to
        /// hold plain text rather than child elements.
        /// </summary>
        [XmlElement(ElementName = "DataSources")]
        public string DataSources { get; set; }

        [XmlElement(ElementName = "DerivedDataSources")]
        public string DerivedDataSources { get; set; }

        [XmlElement(ElementName = "Fields")]
        public string Fields { get; set; }

        [XmlElement(ElementName = "Ranges")]
        public string Ranges { get; set; }

        /// <summary>
        /// [XmlArray] with [XmlArrayItem] expects a wrapper: a Relations element contains
        /// AxQuerySimpleDataSourceRelation elements, and each becomes one list entry. If Relations
        /// is absent, the list stays null.
        /// </summary>
        [XmlArray("Relations")]
        [XmlArrayItem("AxQuerySimpleDataSourceRelation")]
        public List<AxQuerySimpleDataSourceRelation> Relations { get; set; }
    }

    [XmlRoot(ElementName = "AxQuerySimpleRootDataSource")]
    public class AxQuerySimpleRootDataSource
    {

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "DynamicFields")]
        public string DynamicFields { get; set; }

        [XmlElement(ElementName = "Table")]
        public string Table { get; set; }

        /// <summary>
        /// This uses the same wrapper layout as the embedded relations: a DataSources element holds
        /// AxQuerySimpleEmbeddedDataSource children, which gives a root-then-embedded tree of data
        /// sources.
        /// </summary>
        [XmlArray("DataSources")]
        [XmlArrayItem("AxQuerySimpleEmbeddedDataSource")]
        public List<AxQuerySimpleEmbeddedDataSource> DataSources { get; set; }

        [XmlElement(ElementName = "DerivedDataSources")]
        public string DerivedDataSources { get; set; }

        [XmlElement(ElementName = "Fields")]
        public string Fields { get; set; }

        [XmlElement(ElementName = "Ranges")]
        public string Ranges { get; set; }

        [XmlElement(ElementName = "GroupBy")]
        public string GroupBy { get; set; }

        [XmlElement(ElementName = "Having")]
        public string Having { get; set; }

        [XmlElement(ElementName = "OrderBy")]
        public string OrderBy { get; set; }
    }

    [XmlRoot(ElementName = "DataSources")]
    public class DataSources
    {

        /// <summary>
        /// Holds only the single root data source; its embedded sources hang off that root's own
        /// DataSources list.
        /// </summary>
        [XmlElement(ElementName = "AxQuerySimpleRootDataSource")]
        public AxQuerySimpleRootDataSource AxQuerySimpleRootDataSource { get; set; }
    }

    [XmlRoot(ElementName = "AxDataEntityView")]
    public class AxDataEntityView
    {

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "SourceCode")]
        public SourceCode SourceCode { get; set; }

        [XmlElement(ElementName = "DataManagementEnabled")]
        public string DataManagementEnabled { get; set; }

        [XmlElement(ElementName = "DataManagementStagingTable")]
        public string DataManagementStagingTable { get; set; }

        [XmlElement(ElementName = "EntityCategory")]
        public string EntityCategory { get; set; }

        [XmlElement(ElementName = "IsPublic")]
        public string IsPublic { get; set; }

        [XmlElement(ElementName = "PrimaryCompanyContext")]
        public string PrimaryCompanyContext { get; set; }

        /// <summary>
        /// PrimaryKey is plain text, and nothing here ties it to an entry in Keys.
        /// </summary>
        [XmlElement(ElementName = "PrimaryKey")]
        public string PrimaryKey { get; set; }

        [XmlElement(ElementName = "PublicCollectionName")]
        public string PublicCollectionName { get; set; }

        [XmlElement(ElementName = "PublicEntityName")]
        public string PublicEntityName { get; set; }

        [XmlElement(ElementName = "SupportsSetBasedSqlOperations")]
        public string SupportsSetBasedSqlOperations { get; set; }

        [XmlElement(ElementName = "DeleteActions")]
        public string DeleteActions { get; set; }

        [XmlElement(ElementName = "FieldGroups")]
        public FieldGroups FieldGroups { get; set; }

        [XmlElement(ElementName = "Fields")]
        public Fields Fields { get; set; }

        [XmlElement(ElementName = "Keys")]
        public Keys Keys { get; set; }

        /// <summary>
        /// Mappings, Ranges, Relations and StateMachines are bound as text, unlike the typed
        /// Relations class that AxTable uses.
        /// </summary>
        [XmlElement(ElementName = "Mappings")]
        public string Mappings { get; set; }

        [XmlElement(ElementName = "Ranges")]
        public string Ranges { get; set; }

        [XmlElement(ElementName = "Relations")]
        public string Relations { get; set; }

        [XmlElement(ElementName = "StateMachines")]
        public string StateMachines { get; set; }

        [XmlElement(ElementName = "ViewMetadata")]
        public ViewMetadata ViewMetadata { get; set; }

        /// <summary>
        /// Binds an attribute named i in the namespace reserved for namespace declarations, which
        /// is how an xmlns:i declaration on the element is addressed.
        /// </summary>
        [XmlAttribute(AttributeName = "i", Namespace = "http://www.w3.org/2000/xmlns/")]
        public string I { get; set; }
    }

    [XmlRoot(ElementName = "Grant")]
    public class Grant
    {

        /// <summary>
        /// Each permission flag is kept as the element's raw text, and no fixed set of allowed
        /// values is enforced here.
        /// </summary>
        [XmlElement(ElementName = "Correct")]
        public string Correct { get; set; }

        [XmlElement(ElementName = "Create")]
        public string Create { get; set; }

        [XmlElement(ElementName = "Delete")]
        public string Delete { get; set; }

        [XmlElement(ElementName = "Read")]
        public string Read { get; set; }

        [XmlElement(ElementName = "Update")]
        public string Update { get; set; }
    }

    [XmlRoot(ElementName = "DataEntityPermissions")]
    public class DataEntityPermissions
    {

        /// <summary>
        /// One AxSecurityDataEntityPermission child is bound per DataEntityPermissions element.
        /// </summary>
        [XmlElement(ElementName = "AxSecurityDataEntityPermission")]
        public AxSecurityDataEntityPermission AxSecurityDataEntityPermission { get; set; }
    }


    /// <summary>
    /// AxTableFieldGroupField and AxTableIndexField have the same single DataField shape but stay
    /// separate classes, each with its own root element name.
    /// </summary>
    [XmlRoot(ElementName = "AxTableFieldGroupField")]
    public class AxTableFieldGroupField
    {

        [XmlElement(ElementName = "DataField")]
        public string DataField { get; set; }
    }

    [XmlRoot(ElementName = "AxTableIndexField")]
    public class AxTableIndexField
    {

        [XmlElement(ElementName = "DataField")]
        public string DataField { get; set; }
    }

    [XmlRoot(ElementName = "AxTableIndex")]
    public class AxTableIndex
    {

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "AlternateKey")]
        public string AlternateKey { get; set; }

        [XmlElement(ElementName = "IsSystemGenerated")]
        public string IsSystemGenerated { get; set; }

        /// <summary>
        /// Index fields reuse the same Fields type as tables and field groups, so the element
        /// layout under Fields must suit all three.
        /// </summary>
        [XmlElement(ElementName = "Fields")]
        public Fields Fields { get; set; }
    }

    [XmlRoot(ElementName = "Indexes")]
    public class Indexes
    {

        /// <summary>
        /// This is single-valued, like Constraints and Relations below: each of these wrappers
        /// binds one child element of its named type.
        /// </summary>
        [XmlElement(ElementName = "AxTableIndex")]
        public AxTableIndex AxTableIndex { get; set; }
    }

    [XmlRoot(ElementName = "Constraints")]
    public class Constraints
    {

        [XmlElement(ElementName = "AxTableRelationConstraint")]
        public AxTableRelationConstraint AxTableRelationConstraint { get; set; }
    }

    /// <summary>
    /// This class shares its element name with the string Relations properties elsewhere; which one
    /// applies depends on the owning property's type, not on the XML.
    /// </summary>
    [XmlRoot(ElementName = "Relations")]
    public class Relations
    {

        [XmlElement(ElementName = "AxTableRelation")]
        public AxTableRelation AxTableRelation { get; set; }
    }

    [XmlRoot(ElementName = "AxTable")]
    public class AxTable
    {

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "SourceCode")]
        public SourceCode SourceCode { get; set; }

        [XmlElement(ElementName = "DeveloperDocumentation")]
        public string DeveloperDocumentation { get; set; }

        [XmlElement(ElementName = "TableGroup")]
        public string TableGroup { get; set; }

        [XmlElement(ElementName = "TitleField1")]
        public string TitleField1 { get; set; }

        /// <summary>
        /// PrimaryIndex and ReplacementKey are plain text, and nothing here resolves them against
        /// the Indexes tree.
        /// </summary>
        [XmlElement(ElementName = "PrimaryIndex")]
        public string PrimaryIndex { get; set; }

        [XmlElement(ElementName = "ReplacementKey")]
        public string ReplacementKey { get; set; }

        [XmlElement(ElementName = "SaveDataPerCompany")]
        public string SaveDataPerCompany { get; set; }

        [XmlElement(ElementName = "DeleteActions")]
        public string DeleteActions { get; set; }

        [XmlElement(ElementName = "FieldGroups")]
        public FieldGroups FieldGroups { get; set; }

        [XmlElement(ElementName = "Fields")]
        public Fields Fields { get; set; }

        [XmlElement(ElementName = "FullTextIndexes")]
        public string FullTextIndexes { get; set; }

        [XmlElement(ElementName = "Indexes")]
        public Indexes Indexes { get; set; }

        [XmlElement(ElementName = "Mappings")]
        public string Mappings { get; set; }

        [XmlElement(ElementName = "Relations")]
        public Relations Relations { get; set; }

        [XmlElement(ElementName = "StateMachines")]
        public string StateMachines { get; set; }

        /// <summary>
        /// This binds the same xmlns:i declaration as on AxDataEntityView.
        /// </summary>
        [XmlAttribute(AttributeName = "i", Namespace = "http://www.w3.org/2000/xmlns/")]
        public string I { get; set; }
    }

    [XmlRoot(ElementName = "AxTableFieldGroup")]
    public class AxTableFieldGroup
    {

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// AutoPopulate and IsSystemGenerated stay strings, so their text is not checked as
        /// boolean.
        /// </summary>
        [XmlElement(ElementName = "AutoPopulate")]
        public string AutoPopulate { get; set; }

        [XmlElement(ElementName = "IsSystemGenerated")]
        public string IsSystemGenerated { get; set; }

        [XmlElement(ElementName = "Fields")]
        public Fields Fields { get; set; }

        [XmlElement(ElementName = "Label")]
        public string Label { get; set; }
    }


}
