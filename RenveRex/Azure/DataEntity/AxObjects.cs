/*
 * XML serialization shapes for D365 metadata element files and for the MSBuild project that lists
 * them. Each class maps one element: table fields, entity view keys, table relations and their
 * constraints, data entity security permissions, view metadata, methods, and the project with its
 * folders and content items. EntityWorker reads templates into some of these types, sets their
 * members and writes them back with XmlSerializer. Reference members left null are omitted from
 * the written XML.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace RenveRex.Azure.DataEntity
{
    /// <summary>
    /// StringSize is a string so it can stay null and be omitted when no length is known.
    /// EntityWorker sets only Name, Type, ExtendedDataType and StringSize.
    /// </summary>
    [XmlRoot(ElementName = "AxTableField")]
    public class AxTableField
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "ExtendedDataType")]
        public string ExtendedDataType { get; set; }

        [XmlElement(ElementName = "EnumType")]
        public string EnumType { get; set; }

        [XmlElement(ElementName = "StringSize")]
        public string StringSize { get; set; }

        [XmlAttribute(AttributeName = "xmlns", Namespace = "")]
        public string xmlns { get; set; }

        /// <summary>
        /// The field kind, e.g. AxTableFieldString or AxTableFieldInt.
        /// </summary>
        [XmlAttribute(AttributeName = "type", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string Type { get; set; }
    }

    /// <summary>
    /// The key's field list sits under Fields. EntityWorker builds exactly one such key, named
    /// EntityKey.
    /// </summary>
    [XmlRoot(ElementName = "AxDataEntityViewKey")]
    public class AxDataEntityViewKey
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "Fields")]
        public Fields Fields { get; set; }
    }

    /// <summary>
    /// Field and RelatedField name the pair of fields that one constraint joins. Type is written as
    /// an xsi:type attribute, as on a table field.
    /// </summary>
    [XmlRoot(ElementName = "AxTableRelationConstraint")]
    public class AxTableRelationConstraint
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "Field")]
        public string Field { get; set; }

        [XmlElement(ElementName = "RelatedField")]
        public string RelatedField { get; set; }

        [XmlAttribute(AttributeName = "xmlns", Namespace = "")]
        public string xmlns { get; set; }

        [XmlAttribute(AttributeName = "type", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string Type { get; set; }
    }

    /// <summary>
    /// Cardinality and RelationshipType are plain strings, written back exactly as read.
    /// </summary>
    [XmlRoot(ElementName = "AxTableRelation")]
    public class AxTableRelation
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "Cardinality")]
        public string Cardinality { get; set; }

        [XmlElement(ElementName = "RelatedTable")]
        public string RelatedTable { get; set; }

        [XmlElement(ElementName = "RelatedTableCardinality")]
        public string RelatedTableCardinality { get; set; }

        [XmlElement(ElementName = "RelationshipType")]
        public string RelationshipType { get; set; }

        [XmlElement(ElementName = "Constraints")]
        public Constraints Constraints { get; set; }
    }

    [XmlRoot(ElementName = "AxSecurityDataEntityPermission")]
    public class AxSecurityDataEntityPermission
    {
        [XmlElement(ElementName = "Grant")]
        public Grant Grant { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// EntityWorker keeps SourceCode from the template and replaces Name and DataSources.
    /// </summary>
    [XmlRoot(ElementName = "ViewMetadata")]
    public class ViewMetadata
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "SourceCode")]
        public SourceCode SourceCode { get; set; }

        [XmlElement(ElementName = "DataSources")]
        public DataSources DataSources { get; set; }
    }

    [XmlRoot(ElementName = "Method")]
    public class Method
    {
        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// The X++ source text of the method.
        /// </summary>
        [XmlElement(ElementName = "Source")]
        public string Source { get; set; }
    }

    /// <summary>
    /// An MSBuild project file (.rnrproj): its property groups and imports are kept as read, its
    /// item groups list the project's folders and elements.
    /// </summary>
    [XmlRoot(ElementName = "Project", Namespace = "http://schemas.microsoft.com/developer/msbuild/2003")]
    public class Project
    {
        /// <summary>
        /// WriteProject fills in ToolsVersion "14.0" and DefaultTargets "Build" only when the
        /// template lacks them.
        /// </summary>
        [XmlAttribute(AttributeName = "ToolsVersion")]
        public string ToolsVersion { get; set; }

        [XmlAttribute(AttributeName = "DefaultTargets")]
        public string DefaultTargets { get; set; }

        /// <summary>
        /// PropertyGroup elements are kept as raw XmlElement, so their contents are written back
        /// unchanged without a class to model them.
        /// </summary>
        [XmlAnyElement(Name = "PropertyGroup", Namespace = "http://schemas.microsoft.com/developer/msbuild/2003")]
        public List<XmlElement> PropertyGroup { get; set; }

        [XmlElement(ElementName = "ItemGroup", Namespace = "http://schemas.microsoft.com/developer/msbuild/2003")]
        public List<ItemGroup> ItemGroup { get; set; }

        /// <summary>
        /// Takes every child element that no other member maps. On writing, members come out in
        /// declaration order: property groups, then item groups, then these.
        /// </summary>
        [XmlAnyElement]
        public List<XmlElement> Other { get; set; }
    }

    /// <summary>
    /// Include is the element type folder with its trailing backslash, for example "AxTable\".
    /// </summary>
    [XmlRoot(ElementName = "Folder", Namespace = "http://schemas.microsoft.com/developer/msbuild/2003")]
    public class Folder
    {
        [XmlAttribute(AttributeName = "Include")]
        public string Include { get; set; }
    }

    /// <summary>
    /// One element file of the project, e.g. Include "AxTable\MyTable" with Name "MyTable".
    /// </summary>
    [XmlRoot(ElementName = "Content", Namespace = "http://schemas.microsoft.com/developer/msbuild/2003")]
    public class Content
    {
        /// <summary>
        /// WriteProject sets Include and Link to the same type\name path, SubType to "Content", and
        /// Name to the part after the first backslash.
        /// </summary>
        [XmlAttribute(AttributeName = "Include")]
        public string Include { get; set; }

        [XmlElement(ElementName = "SubType", Namespace = "http://schemas.microsoft.com/developer/msbuild/2003")]
        public string SubType { get; set; }

        [XmlElement(ElementName = "Name", Namespace = "http://schemas.microsoft.com/developer/msbuild/2003")]
        public string Name { get; set; }

        [XmlElement(ElementName = "Link", Namespace = "http://schemas.microsoft.com/developer/msbuild/2003")]
        public string Link { get; set; }
    }
}
