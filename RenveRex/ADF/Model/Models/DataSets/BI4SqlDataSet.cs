/*
 * SQL dataset model that adds a table name to the dataset name and linked service name.
 */
namespace RenveRex.ADF.Model.Models.DataSets
{
    public class BI4SqlDataSet : DataSetBase
    {
        public string SqlTableName { get; set; }
        
     
        public BI4SqlDataSet(string Name, string SqlTableName, string LinkedServiceName) : base(Name, LinkedServiceName)
        {
            this.SqlTableName = SqlTableName;

        }
    }
}
