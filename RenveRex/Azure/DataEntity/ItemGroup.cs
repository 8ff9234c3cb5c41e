/*
 * Maps an MSBuild ItemGroup element whose Content and Folder children sit directly inside it, each
 * kind in its own list; every name uses the MSBuild project namespace to match project files.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Azure.DataEntity
{
    [XmlRoot(ElementName = "ItemGroup", Namespace = "http://schemas.microsoft.com/developer/msbuild/2003")]
    public class ItemGroup
    {
        [XmlElement(ElementName = "Content", Namespace = "http://schemas.microsoft.com/developer/msbuild/2003")]
        public List<Content> Content { get; set; }

        [XmlElement(ElementName = "Folder", Namespace = "http://schemas.microsoft.com/developer/msbuild/2003")]
        public List<Folder> Folder { get; set; }
    }
}
