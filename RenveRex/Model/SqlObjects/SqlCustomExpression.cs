/*
 * Represents an arbitrary SQL expression. Every constructor sets Name to "(Custom Expression)",
 * and SqlColumn.DisplayName falls back to that name.
 */
namespace RenveRex.Model.SqlObjects
{
    public class SqlCustomExpression : SqlStatement
    {
        public SqlCustomExpression()
        {
            Name = "(Custom Expression)";
        }

        public SqlCustomExpression(gudusoft.gsqlparser.TLzComponent exp) : base(exp)
        {
            Name = "(Custom Expression)";
        }

        /// <summary>
        /// Keeps the expression only as raw text, with no parser object.
        /// </summary>
        public SqlCustomExpression(string exp)
        {
            Name = "(Custom Expression)";
            text = exp;
        }
    }
}
