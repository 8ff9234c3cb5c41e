/*
 * Converts a parsed UPDATE statement into a tree of up to three grouping nodes: the updated
 * tables, the assigned fields and the FROM tables. A group is created only when the parser reports
 * entries for it. Each field with an expression becomes a column carrying that expression, and
 * FROM tables that belong to a join item are left out.
 */
using RenveRex.Model.SqlObjects;
using gudusoft.gsqlparser;
using System.Collections.Generic;
using System.Linq;


namespace RenveRex.Model.SqlObjects
{
    public class SqlUpdateStatement : SqlStatement
    {
        #region Methods

        public SqlUpdateStatement(TUpdateSqlStatement updateStatement) : base(updateStatement)
        {
            // Declared outside the block so the FROM section can test against it later; it stays
            // null when there are no update tables.
            SqlObject sqlUpdateTables = null;
            if (updateStatement.UpdateTables != null && updateStatement.UpdateTables.Count() > 0)
            {
                sqlUpdateTables = new SqlObject("UPDATE tables");
                this.AddChild(sqlUpdateTables);

                foreach (TLzJoin item in updateStatement.UpdateTables)
                {
                    SqlObject sqlTable = new SqlObject(item);
                    sqlUpdateTables.AddChild(sqlTable);
                }
            }

            /* Update Fields */
            if (updateStatement.Fields != null && updateStatement.Fields.Count() > 0)
            {
                SqlObject sqlUpdateFields = new SqlObject("UPDATE fields");
                AddChild(sqlUpdateFields);

                foreach (TLzField item in updateStatement.Fields)
                {
                    if (!string.IsNullOrWhiteSpace(item.AsText) && item.FieldExpr == null)
                        sqlUpdateFields.AddChild(new SqlColumn(item));
                    else if (!string.IsNullOrWhiteSpace(item.AsText) && item.FieldExpr != null)
                    {
                        SqlColumn col = new SqlColumn(item);
                        
                        // The column name is the trimmed text before the first "=", so "Qty = Qty
                        // + 1" gives "Qty"; without an "=", it is the text before the first space.
                        if (item.AsText.Contains('='))
                            col.Name = item.AsText.Remove(item.AsText.IndexOf('=')).Trim();                            
                        else
                            col.Name = item.AsText.Remove(item.AsText.IndexOf(' ')).Trim();

                        // The expression is placed under an "Expression" node, which is then
                        // reached as the column's first child.
                        col.AddChild(new SqlObject("Expression"));
                        col.ChildItems.First().AddChild(new SqlObject(item.FieldExpr));
                        sqlUpdateFields.AddChild(col);
                    }
                }
            }

            if (updateStatement.Tables != null && updateStatement.Tables.Count() > 0)
            {
                SqlObject sqlFromTables = new SqlObject("FROM tables");
                AddChild(sqlFromTables);

                foreach (TLzTable item in updateStatement.Tables)
                {
                    // A table is skipped when it has an owning join item or when it matches an
                    // entry among the update tables.
                    if (!string.IsNullOrWhiteSpace(item.AsText) && item.OwnerJoinItem == null)
                    {
                        if (sqlUpdateTables != null)
                        {
                            //Check for duplicates
                            if (sqlUpdateTables.ChildItems.Any(x => (x.ActualStatement as TLzTable) == item))
                                continue;                              
                                                                
                        }

                        SqlObject sqlTable = new SqlTable(item);
                        // ChildItems.Last() is the FROM node added just above, so each table is
                        // parented to it and attached there.
                        sqlTable.ParentObject = ChildItems.Last();
                        ChildItems.Last().AddChild(sqlTable);
                    }
                }
            }
        }

        public SqlUpdateStatement()
        {
        }
        #endregion
    }
}
