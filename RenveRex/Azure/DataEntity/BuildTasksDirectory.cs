/*
 * Maps an MSBuild-namespace element whose Condition attribute and inner text bind to the two
 * properties.
 */
using System.Xml.Serialization;

namespace RenveRex.Azure.DataEntity
{
    [XmlRoot(ElementName = "BuildTasksDirectory", Namespace = "http://schemas.microsoft.com/developer/msbuild/2003")]
    public class BuildTasksDirectory
    {
        [XmlAttribute(AttributeName = "Condition")]
        public string Condition { get; set; }

        [XmlText]
        public string Text { get; set; }
    }
}
