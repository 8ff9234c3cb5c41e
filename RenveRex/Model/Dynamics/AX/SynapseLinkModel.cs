/*
 * Plain classes that Newtonsoft.Json fills from the model JSON read by
 * CRMDataSource.GetTablesFromJson. A SynapseLinkClass holds entities, and each entity holds its
 * attributes and partitions. Property names are lowercase to match the JSON keys. JsonProperty
 * maps keys such as "cdm:traits" and "$type", which are not valid C# names.
 */
using System;
using System.Collections.Generic;

namespace RenveRex.Model.Dynamics.AX
{
    public class Annotation
    {
        public string name { get; set; }
        public string value { get; set; }
    }

    public class Argument
    {
        public string name { get; set; }
        /// <summary>
        /// Typed as object so an argument value of any JSON kind can be stored.
        /// </summary>
        public object value { get; set; }
    }

    /// <summary>
    /// Inside this namespace, the name Attribute refers to this class rather than System.Attribute,
    /// because types of the enclosing namespace win over using directives. The foreach in
    /// GetTablesFromJson relies on this.
    /// </summary>
    public class Attribute
    {
        public string name { get; set; }
        public string dataType { get; set; }
        public int maxLength { get; set; }
        [Newtonsoft.Json.JsonProperty("cdm:traits")]
        public List<CdmTrait> cdmtraits { get; set; }
    }

    public class CdmTrait
    {
        public string traitReference { get; set; }
        public List<Argument> arguments { get; set; }
    }

    public class Entity
    {
        [Newtonsoft.Json.JsonProperty("$type")]
        public string type { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public List<Annotation> annotations { get; set; }
        public List<Attribute> attributes { get; set; }
        public List<Partition> partitions { get; set; }
    }

    public class FileFormatSettings
    {
        [Newtonsoft.Json.JsonProperty("$type")]
        public string type { get; set; }
        public bool columnHeaders { get; set; }
        public string delimiter { get; set; }
        public string quoteStyle { get; set; }
        public string csvStyle { get; set; }
        public string encoding { get; set; }
    }

    public class Partition
    {
        public string name { get; set; }
        public string location { get; set; }
        [Newtonsoft.Json.JsonProperty("cdm:traits")]
        public List<CdmTrait> cdmtraits { get; set; }
        public FileFormatSettings fileFormatSettings { get; set; }
        public List<Annotation> annotations { get; set; }
    }

    public class SynapseLinkClass
    {
        public string name { get; set; }
        public string description { get; set; }
        public string version { get; set; }
        public List<Entity> entities { get; set; }
    }
}
