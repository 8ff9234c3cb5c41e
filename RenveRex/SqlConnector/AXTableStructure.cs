/*
 * Maps a list of table structures to XML, under an axStructure root whose tables element holds one
 * table element per entry.
 */
using RenveRex.Model.Modules.TablesColumns;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.SqlConnector
{
    [XmlRoot("axStructure")]
    public class AXTableStructure
    {
        List<TableStructure> _tableList = null;

        public AXTableStructure() { }

        [XmlArray("tables")]
        [XmlArrayItem("table")]
        public List<TableStructure> TableList
        {
            get {
                // The getter builds an empty list whenever the field is null, even after null was
                // assigned, so it never returns null.
                if (_tableList == null)
                    _tableList = new List<TableStructure>();

                return _tableList;
            }
            set => _tableList = value;
        }

    }
}
