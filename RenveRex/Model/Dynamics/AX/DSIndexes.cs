/*
 * Describes one index column by table, index name and identifier, and column id and name.
 */
namespace RenveRex.Model.Dynamics.AX
{
    public class DSIndexes
    {
        public DSIndexes()
        { }


        public string TableName { get; set; }

        public string IndexName { get; set; }

        public int IndexID { get; set; }

        public int ColumnId { get; set; }

        public string ColumnName {get;set;}       
       
        

    }
}
