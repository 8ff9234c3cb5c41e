/*
 * Wraps a parsed MSSQL CREATE PROCEDURE by converting each body statement, in order, with
 * SqlStatement.CreateStatement.
 */
using gudusoft.gsqlparser;
using System.Collections.Generic;

namespace RenveRex.Model.SqlObjects
{
    public class SqlCreateProcedure : SqlStatement
    {

        public SqlCreateProcedure(TMssqlCreateProcedure proc) : base(proc)
        {
            SqlStatements = new List<SqlStatement>();
            foreach (TCustomSqlStatement statement in proc.SqlStatements)
            {
                SqlStatements.Add(SqlStatement.CreateStatement(statement));
            }

        }
        public List<SqlStatement> SqlStatements { get; set; }
        /// <summary>
        /// Leaves SqlStatements null.
        /// </summary>
        public SqlCreateProcedure()
        {
        }
    }
}
