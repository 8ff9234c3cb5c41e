/*
 * Carries a count of non-null values found for one column, identified by company, schema, table
 * and column name.
 */
namespace RenveRex.Model.Dynamics.AX
{
    public class DSMetaDataHasValueResult
    {
        public string CompanyID { get; set; }
        public string TableSchema { get; set; }
        public string TableName { get; set; }
        public string ColumnName { get; set; }
        public long NotNullCnt { get; set; }
        public string DataType { get; set; }

    }


}
