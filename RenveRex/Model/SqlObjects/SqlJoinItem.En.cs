/*
 * Declares SqlJoinItem, a SqlObject subclass that adds nothing beyond a parameterless constructor.
 */
namespace RenveRex.Model.SqlObjects
{
    public class SqlJoinItem : SqlObject
    {
        public SqlJoinItem()
        {
        }
    }
}
