/*
 * Flattens a chain of UNION selects into a list of select statements in source order. It exposes
 * the result columns as its own children, each named by the source column's alias where one is
 * set.
 */
using gudusoft.gsqlparser;
using System.Collections.Generic;


namespace RenveRex.Model.SqlObjects
{
    public class SqlUnion : SqlStatement
    {
        #region Properties

        public List<SqlStatement> Statments { get; set; }

        #endregion

        #region Methods

        public SqlUnion(TSelectSqlStatement select) : base(select)
        {
            if (select.SelectSetType == TSelectSetType.setUnion)
            {
                Statments = ParseUnion(select);
                // Output columns are taken from the last statement collected, which before the
                // reversal is the leftmost select; each is named by the source alias if set,
                // otherwise by the source name.
                if (Statments.Count>0) {
                    foreach (SqlColumn col in Statments[Statments.Count - 1].ChildItems)
                    {
                        var sqlColumn = new SqlColumn();
                        if(string.IsNullOrEmpty(col.FieldAlias))
                            sqlColumn.Name = col.Name;
                        else
                            sqlColumn.Name = col.FieldAlias;
                        sqlColumn.ParentObject = this;
                        ChildItems.Add(sqlColumn);
                        
                    }
                }
                // Reversing restores source order: for (A UNION B) UNION C the list is built as C,
                // B, A and becomes A, B, C.
                Statments.Reverse();
            }
        }

        public List<SqlStatement> ParseUnion(TSelectSqlStatement select)
        {
            List<SqlStatement> statements = new List<SqlStatement>();

            // Recurses into nested unions on either side, right before left, and wraps each plain
            // select as a SqlSelectStatement parented to this union.
            if (select.RightStmt.SelectSetType == TSelectSetType.setUnion) statements.AddRange(ParseUnion(select.RightStmt));
            else statements.Add(new SqlSelectStatement(select.RightStmt) { ParentObject = this});

            if (select.LeftStmt.SelectSetType == TSelectSetType.setUnion) statements.AddRange(ParseUnion(select.LeftStmt));
            else statements.Add(new SqlSelectStatement(select.LeftStmt) { ParentObject = this});

            return statements;
        }
        #endregion
     }
}
