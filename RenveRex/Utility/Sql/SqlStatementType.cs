/*
 * Enumerates four SQL statement kinds, including None.
 */
namespace RenveRex.Utility.Sql
{
    public enum SqlStatementType
    {
        Create,
        Alter,
        None,
        TruncateTable
    }
}
