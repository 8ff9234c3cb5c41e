/*
 * XML-serializable record of one table's schema and name with its list of DWTableIndex
 * definitions, written as DWIndexEntries containing DWIndex elements; the constructor starts the
 * list empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using RenveRex.Model.Modules.Base;

namespace RenveRex.Module.Classes.DWIndexes
{
    public class DWIndexObject : ObjectXml
    {
        public DWIndexObject()
        {
            DWIndexesList = new List<DWTableIndex>();
        }
        public string TableName { get; set; }
        public string TableSchema { get; set; }

        [XmlArray("DWIndexEntries")]
        [XmlArrayItem("DWIndex")]
        public List<DWTableIndex> DWIndexesList { get; set; }
    }
}
