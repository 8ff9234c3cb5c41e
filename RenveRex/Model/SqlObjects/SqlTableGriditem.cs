/*
 * Pairs a SqlTable with its SqlTableGridPosition; the table is fixed by the constructor, while the
 * position can be reassigned.
 */
namespace RenveRex.Model.SqlObjects
{
    public class SqlTableGriditem
    {
        public SqlTableGriditem(SqlTable table, SqlTableGridPosition gridPosition)
        {
            Table = table;
            GridPosition = gridPosition;
        }

        public SqlTableGridPosition GridPosition { get; set; }
        public SqlTable Table { get; private set; }
    }
}
