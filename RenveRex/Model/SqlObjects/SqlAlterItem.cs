/*
 * Wraps the column that one ALTER TABLE item adds. It is set through the constructor or the Column
 * property.
 */
namespace RenveRex.Model.SqlObjects
{
    public class SqlAlterItem : SqlObject
    {
     
        SqlColumn column;

        public SqlAlterItem (SqlColumn column)
        {
            this.column = column;
        }
        public SqlAlterItem()
        {

        }
        public SqlColumn Column
        {
            get
            {
             
                return column;
            }
            set
            {
                column = value;
            }
        }

    }
}
