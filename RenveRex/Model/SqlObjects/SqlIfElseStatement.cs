/*
 * Converts a parsed MSSQL IF...ELSE into separate if and else statements, using
 * SqlStatement.CreateStatement for each branch.
 */
using gudusoft.gsqlparser;

namespace RenveRex.Model.SqlObjects
{
    public class SqlIfElseStatement : SqlStatement
    {
        /// <summary>
        /// Fills only IfStmt and ElseStmt. Condtiton stays unset. The if branch is converted only
        /// when both the branch and its inner statement exist. The else branch only requires the
        /// branch itself.
        /// </summary>
        public SqlIfElseStatement(TMssqlIfElse actualStatement) : base(actualStatement)
        {
            if (actualStatement.condition != null)
            {
            }
            if (actualStatement.ifstmt != null && actualStatement.ifstmt._sqlstmt != null)
            {
                IfStmt = SqlStatement.CreateStatement(actualStatement.ifstmt._sqlstmt);
            }
            if (actualStatement.elsestmt != null)
            {
                ElseStmt = SqlStatement.CreateStatement(actualStatement.elsestmt._sqlstmt);
            }
        }

        public SqlIfElseStatement()
        {

        }

        public SqlStatement IfStmt { get; set; }
        public SqlStatement ElseStmt { get; set; }
        public SqlObject Condtiton { get; set; }
    }
}
