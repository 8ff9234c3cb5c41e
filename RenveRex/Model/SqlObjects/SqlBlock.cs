/*
 * Wraps an MSSQL statement block as a list of converted child statements, and can rebuild the
 * block from them.
 */
using RenveRex.Model.General.SqlObjects;
using gudusoft.gsqlparser;
using System.Collections.Generic;

namespace RenveRex.Model.SqlObjects
{
    public class SqlBlock : SqlStatement
    {

        /// <summary>
        /// Converts each inner statement with SqlStatement.CreateStatement, keeping source order.
        /// </summary>
        public SqlBlock(gudusoft.gsqlparser.TMssqlBlock block) :base(block)
        {
            Statments = new List<SqlStatement>();
            foreach (gudusoft.gsqlparser.TCustomSqlStatement statement in block.SqlStatements)
            {
                 SqlStatement createTable = SqlStatement.CreateStatement(statement);
                Statments.Add(createTable);

            }
            
        }

        /// <summary>
        /// Leaves Statments null, so it must be assigned before CreateActualObject runs.
        /// </summary>
        public SqlBlock()
        {

        }

        /// <summary>
        /// Rebuilds a new MSSQL block from each child's ActualStatement, in list order.
        /// </summary>
        protected override gudusoft.gsqlparser.TLzComponent CreateActualObject()
        {
            gudusoft.gsqlparser.TMssqlBlock block = new gudusoft.gsqlparser.TMssqlBlock(gudusoft.gsqlparser.TDbVendor.DbVMssql);

            foreach (SqlStatement statment in Statments)
            {
                block.SqlStatements.Add(statment.ActualStatement as gudusoft.gsqlparser.TCustomSqlStatement);
            }

            return block;
        }

        public List<SqlStatement> Statments { get; set; }
    }
}
