/*
 * Represents a select's WHERE clause as a node named "WHERE condition", whose children come from
 * walking the clause's expressions.
 */
using gudusoft.gsqlparser;


namespace RenveRex.Model.SqlObjects
{
    public class SqlWhere : SqlStatement
    {
        #region Methods

        public SqlWhere(TSelectSqlStatement statement) : base(statement)
        {
            name = "WHERE condition";
            this.IterateCustomExpressions(statement.WhereClause, this);
        }        

        public SqlWhere()
        {
        }
        #endregion
    }
}
