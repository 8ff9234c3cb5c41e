/*
 * Plain record for one table field row: table and field numbers with names, field type, length,
 * data type name, FieldisDescription as int, and enum id.
 */
namespace RenveRex.Azure.DataEntity
{ 
    public class DSMetaDataProfile1
    {
        public int Table { get; set; }

        public string TableName { get; set; }

        public int Field { get; set; }

        public string FieldName { get; set; }

        public string FieldType { get; set; }

        public int FieldLen { get; set; }

        public string DataTypeName { get; set; }

        public int FieldisDescription { get; set; }

        public int EnumID { get; set; }
    }
}
