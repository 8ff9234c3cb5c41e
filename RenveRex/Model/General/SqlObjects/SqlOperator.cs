/*
 * Represents an operator as a SqlObject, built either from a parser source token or empty.
 */
using RenveRex.Model.SqlObjects;
using gudusoft.gsqlparser;

namespace RenveRex.Model.General.SqlObjects
{
    public class SqlOperator : SqlObject
    {
        public SqlOperator(TSourceToken component) : base(component) { }
        public SqlOperator() : base() { }
    }

}
