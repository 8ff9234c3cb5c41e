/*
 * Turns parser components into model nodes. CreateStatement picks a model type from the
 * component's runtime type. IterateCustomExpressions walks a boolean expression into a flat
 * sequence of conditions, operators and nested statements under a given node. A component that
 * matches no specific type becomes a plain SqlStatement.
 */
using RenveRex.Model.General.SqlObjects;
using gudusoft.gsqlparser;
using System;
using System.Collections.Generic;

namespace RenveRex.Model.SqlObjects
{
    /// <summary>
    /// Stores a model of a text based SQL script.
    /// For Select statements the type, column, joins, filters... members are filled
    /// for other statements only the script text is populated in the Child collection.
    /// </summary>
    public partial class SqlStatement : SqlObject
    {
        public SqlStatement()
        {
        }

        /// <summary>
        /// Checks run in order and the first match wins. A select whose set type is union or union
        /// all becomes a SqlUnion, and one with no set type becomes a SqlSelectStatement; a select
        /// with any other set type continues to the checks below.
        /// </summary>
        public static SqlStatement CreateStatement(TLzComponent component)
        {
            //Handle select statement types
            if (component is TSelectSqlStatement)
            {
                if ((component as TSelectSqlStatement).SelectSetType == TSelectSetType.sstUnion)
                    return new SqlUnion(component as TSelectSqlStatement);
                if ((component as TSelectSqlStatement).SelectSetType == TSelectSetType.sstUnionAll)
                    return new SqlUnion(component as TSelectSqlStatement);
                if ((component as TSelectSqlStatement).SelectSetType == TSelectSetType.sstNone)
                    return new SqlSelectStatement(component as TSelectSqlStatement);
            }
            if (component is TCreateTableSqlStatement)
            {
                return new SqlCreateTableStatement(component as TCreateTableSqlStatement);
            }
            else if (component is gudusoft.gsqlparser.TMssqlExecute)
            {
                return new SqlExec(component as gudusoft.gsqlparser.TMssqlExecute);
            }
            else if (component is gudusoft.gsqlparser.TMssqlGo)
            {
                return new SqlGo(component as gudusoft.gsqlparser.TMssqlGo);
            }
            else if (component is gudusoft.gsqlparser.TCreateViewSqlStatement)
            {
                return new SqlCreateView(component as gudusoft.gsqlparser.TCreateViewSqlStatement);
            }
            else if (component is gudusoft.gsqlparser.TUpdateSqlStatement)
            {
                return new SqlUpdateStatement(component as gudusoft.gsqlparser.TUpdateSqlStatement);
            }
            else if (component is gudusoft.gsqlparser.TMssqlCreateProcedure)
            {
                return new SqlCreateProcedure(component as gudusoft.gsqlparser.TMssqlCreateProcedure);
            }
            else if (component is gudusoft.gsqlparser.TAlterTableStatement)
            {
                return new SqlAlterTableStatement(component as gudusoft.gsqlparser.TAlterTableStatement);
            }
            else if (component is gudusoft.gsqlparser.TMssqlIfElse)
            {
                return new SqlIfElseStatement(component as gudusoft.gsqlparser.TMssqlIfElse);
            }
            else if (component is gudusoft.gsqlparser.TMssqlBlock)
            {
                return new SqlBlock(component as gudusoft.gsqlparser.TMssqlBlock);
            }
            else if (component is gudusoft.gsqlparser.TInsertSqlStatement)
            {
                return new SqlInsertStatement(component as gudusoft.gsqlparser.TInsertSqlStatement);
            }
            else if (component is TCustomSqlStatement)
            {
                return new SqlStatement(component);
            }
            // Components matching no branch, including ones that are not statements, are wrapped
            // as a plain SqlStatement, like the branch above.
            return new SqlStatement(component);
        }

        /// <summary>
        /// Returns false when the node is not a child; a removed node keeps its ParentObject.
        /// </summary>
        public bool RemoveChild(SqlObject statement)
        {
            return ChildItems.Remove(statement);
        }

        /// <summary>
        /// Appends to obj from left to right. An AND, OR, NOT or EXISTS node contributes its left
        /// side, then a SqlOperator, then its right side. Any other node with an operator becomes
        /// one SqlCondition. For example "a = 1 OR b = 2" gives a condition, an OR operator and a
        /// condition.
        /// </summary>
        protected void IterateCustomExpressions(TLzCustomExpression exp, SqlObject obj)
        {
            if (exp == null)
                return;

            // Leaves with no operator become plain nodes, as does a node with only opname2 set
            // (a condition is built from opname).
            if (exp.opname == null)
            {
                SqlObject newObj = new SqlObject(exp);
                obj.AddChild(newObj);
            }
            else
                if (exp.opname.AsText.ToUpper().Equals("AND") || exp.opname.AsText.ToUpper().Equals("OR") || exp.opname.AsText.ToUpper().Equals("NOT") || exp.opname.AsText.ToUpper().Equals("EXISTS"))
            {
                // The operator match ignores case through ToUpper. A side that is a sub-statement,
                // such as the query under EXISTS, is added as a statement node through
                // CreateStatement, and a side of any other type is dropped.
                if (exp.lexpr != null)
                {
                    if (exp.lexpr is TLzCustomExpression)
                        IterateCustomExpressions(exp.lexpr as TLzCustomExpression, obj);
                    else if (exp.lexpr is TCustomSqlStatement)
                        obj.AddChild(SqlStatement.CreateStatement(exp.lexpr));
                }
                if (exp.opname != null)
                {
                    SqlOperator op = new SqlOperator(exp.opname);
                    obj.AddChild(op);
                }

                if (exp.rexpr != null)
                {
                    if (exp.rexpr is TLzCustomExpression)
                        IterateCustomExpressions(exp.rexpr as TLzCustomExpression, obj);
                    else if (exp.rexpr is TCustomSqlStatement)
                        obj.AddChild(SqlStatement.CreateStatement(exp.rexpr));
                }
            }
            else
            {
                SqlCondition newObj = new General.SqlObjects.SqlCondition(exp);
                obj.AddChild(newObj);
                // obj.Text is overwritten for each condition, so after a walk it holds the text of
                // the last condition reached, "b = 2" in the example above.
                obj.Text = exp.AsText;
            }
        }
    }
}
