/*
 * Holds metadata for one field: its ESFieldType, label id, enabled flag, field, table and target
 * table ids, name and a flag; it has no behavior.
 */
using AXServerConnector.Model.Metadata;
using RenveRex.Model.Enums;

namespace RenveRex.Model.Metadata
{
    public class DataField
    {
        public ESFieldType DataTypeName { get; set; }
        public string LabelId { get; set; }
        public bool Enabled { get; set; }
        public int FieldId { get; set; }
        public int TableId { get; set; }
        public int TargetTable { get; set; }
        public string FiledName { get; set; }
        public bool IsIndxColIncl { get; set; }
    }
}
