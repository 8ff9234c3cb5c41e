/*
 * Wraps the MSSQL GO batch separator with no extra data.
 */
using gudusoft.gsqlparser;

namespace RenveRex.Model.SqlObjects
{
    public class SqlGo : SqlStatement
    {
        public SqlGo(TMssqlGo go) : base(go)
        {

        }
        public SqlGo()
        {

        }
    }
}
