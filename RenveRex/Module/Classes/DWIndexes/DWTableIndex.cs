/*
 * Plain XML-serializable index settings for one table: name, key and include columns, reorganize
 * and rebuild thresholds held as text, and clustered and enabled flags written as IsClusteredIndex
 * and IsIndexEnabled.
 */
using System.Xml.Serialization;

namespace RenveRex.Module.Classes.DWIndexes
{
    public class DWTableIndex
    {
        private bool _clusteredIndex;
        public string IndexName { get;  set;  }
        public string IndexColumn { get; set;  }
        public string IncludeColumn { get; set;  }
        public string ReorganizeThreshold { get; set; }
        public string RebuildThreshold { get; set; }
        [XmlElement("IsClusteredIndex")]
        public bool ClusteredIndex { get => _clusteredIndex; set => _clusteredIndex = value; }
        [XmlElement("IsIndexEnabled")]
        public bool IsEnabled { get; set; }
    }
}
