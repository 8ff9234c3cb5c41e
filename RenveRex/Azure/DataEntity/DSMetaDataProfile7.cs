/*
 * Plain record for one key relation condition: table and key number, a field matched to a related
 * table's field, plus condition type and value.
 */
namespace RenveRex.Azure.DataEntity
{ 
    public class DSMetaDataProfile7
    {
        public int Table { get; set; }

        public int KeyNo { get; set; }

        public string ConditionType { get; set; }

        public int RelationTable { get; set; }

        public int Field { get; set; }

        public int RelationField { get; set; }

        public string ConditionValue { get; set; }
    }
}
