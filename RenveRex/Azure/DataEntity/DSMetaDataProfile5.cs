/*
 * Plain record placing a table field within a key: table and field numbers with names, key number,
 * position in that key, and IsIndIncCol.
 */
namespace RenveRex.Azure.DataEntity
{ 
    public class DSMetaDataProfile5
    {
        public int Table { get; set; }

        public string TableName { get; set; }

        public int Field { get; set; }

        public string FieldName { get; set; }

        public int KeyNo { get; set; }

        public int KeyFieldSequenceNo { get; set; }

        public bool IsIndIncCol { get; set; }
    }
}
