/*
 * Holds settings read from a D365FOConfig XML document, with each property bound to a same-named
 * child element or a wrapped list. Attributes prepare it for three serializers: XmlSerializer
 * handles the XML shape, DataContract marks every property, and Newtonsoft.Json skips all but DWHs
 * because every other property carries JsonIgnore. So a JSON copy keeps only the DWH list, while
 * the XML form keeps every setting.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace RenveRex.Azure.DataEntity
{
    [Serializable, DataContract]
    [XmlRoot(ElementName = "D365FOConfig")]
    public class D365FOConfig
    {
        /// <summary>
        /// Written as a DWHs wrapper element with one DWH child per entry; the only member that
        /// survives JSON output.
        /// </summary>
        [DataMember]
        [XmlArray("DWHs")]
        [XmlArrayItem("DWH")]
        public List<DWH> DWHs { get; set; }

        /// <summary>
        /// Each string setting below maps to a single child element of the same name and is kept as
        /// raw text, with no checks in this class.
        /// </summary>
        [DataMember]
        [XmlElement(ElementName = "ModelName")]
        [JsonIgnore]
        public string ModelName { get; set; }

        [DataMember]
        [XmlElement(ElementName = "DataSourceMetaDataAXTable")]
        [JsonIgnore]
        public string DataSourceMetaDataAXTable { get; set; }

        [DataMember]
        [XmlElement(ElementName = "DataSourceMetaDataAXEnums")]
        [JsonIgnore]
        public string DataSourceMetaDataAXEnums { get; set; }

        [DataMember]
        [XmlElement(ElementName = "AOSDir")]
        [JsonIgnore]
        public string AOSDir { get; set; }

        [DataMember]
        [XmlElement(ElementName = "ProjectTemplateInFileName")]
        [JsonIgnore]
        public string ProjectTemplateInFileName { get; set; }

        [DataMember]
        [XmlElement(ElementName = "SolutionName")]
        [JsonIgnore]
        public string SolutionName { get; set; }

        [DataMember]
        [XmlElement(ElementName = "SolutionTemplateInFileName")]
        [JsonIgnore]
        public string SolutionTemplateInFileName { get; set; }

        [DataMember]
        [XmlElement(ElementName = "AxDataEntityView")]
        [JsonIgnore]
        public string AxDataEntityView { get; set; }

        [DataMember]
        [XmlElement(ElementName = "AxSecurityPrivilege")]
        [JsonIgnore]
        public string AxSecurityPrivilege { get; set; }

        [DataMember]
        [XmlElement(ElementName = "AxTable")]
        [JsonIgnore]
        public string AxTable { get; set; }

        [DataMember]
        [XmlElement(ElementName = "RootDir")]
        [JsonIgnore]
        public string RootDir { get; set; }

        /// <summary>
        /// A bool element: XmlSerializer expects xsd boolean text such as true or false, and an
        /// absent element leaves the default false.
        /// </summary>
        [DataMember]
        [XmlElement(ElementName = "DeleteEntityOnCopy")]
        [JsonIgnore]
        public bool DeleteEntityOnCopy { get; set; }

        [DataMember]
        [XmlElement(ElementName = "OutPutDir")]
        [JsonIgnore]
        public string OutPutDir { get; set; }

        /// <summary>
        /// Each list is written as a wrapper element with one child per string, e.g. SysColumns
        /// holding SysColumn items; with no initializer here, callers should allow for null.
        /// </summary>
        [DataMember]
        [XmlArray("SysColumns")]
        [XmlArrayItem("SysColumn")]
        [JsonIgnore]
        public List<string> SysColumns { get; set; }

        [DataMember]
        [XmlArray("PrivateFields")]
        [XmlArrayItem("PrivateField")]
        [JsonIgnore]
        public List<string> PrivateFields { get; set; }

        [DataMember]
        [XmlArray("IgnoreColumns")]
        [XmlArrayItem("IgnoreColumn")]
        [JsonIgnore]
        public List<string> IgnoreColumns { get; set; }

        /// <summary>
        /// The LoadMDProfile flags are independent switches; numbering goes from 5 straight to 7,
        /// so no profile 6 flag exists.
        /// </summary>
        [DataMember]
        [XmlElement(ElementName = "LoadMDProfile1")]
        [JsonIgnore]
        public bool LoadMDProfile1 { get; set; }

        [DataMember]
        [XmlElement(ElementName = "LoadMDProfile2")]
        [JsonIgnore]
        public bool LoadMDProfile2 { get; set; }

        [DataMember]
        [XmlElement(ElementName = "LoadMDProfile3")]
        [JsonIgnore]
        public bool LoadMDProfile3 { get; set; }

        [DataMember]
        [XmlElement(ElementName = "LoadMDProfile4")]
        [JsonIgnore]
        public bool LoadMDProfile4 { get; set; }

        [DataMember]
        [XmlElement(ElementName = "LoadMDProfile5")]
        [JsonIgnore]
        public bool LoadMDProfile5 { get; set; }

        [DataMember]
        [XmlElement(ElementName = "LoadMDProfile7")]
        [JsonIgnore]
        public bool LoadMDProfile7 { get; set; }
    }  
}
