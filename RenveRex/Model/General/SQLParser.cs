/*
 * Parses T-SQL script text with the General SQL Parser in SQL Server mode and wraps each parsed
 * statement in a SqlStatement tree. It can also remove columns or tables from select statements
 * and render the changed statement back to text. It infers a column's SQL type string in two ways:
 * by resolving the column to a known SqlTable, following subqueries and unions, or by walking
 * expressions such as function calls, CASE, concatenation and literals. SqlScriptText, and
 * RebuildSql called with null, use the parser instance and tree that ParseSql builds, so ParseSql
 * must run first. The static type helpers share no state with the instance and can be called on
 * their own.
 */
using RenveRex.Model.SqlObjects;
using gudusoft.gsqlparser;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.General
{
    public class SQLParser
    {
        /// <summary>
        /// Replaced by each ParseSql call with non-blank input, even when parsing then fails;
        /// SqlScriptText reads its text.
        /// </summary>
        private TGSqlParser sqlparser;
        /// <summary>
        /// Counts the statements added to SqlTree during the last ParseSql call; reset to zero at
        /// the start of each call.
        /// </summary>
        private int st = 0;
        public SQLParser()
        {

        }
        /// <summary>
        /// Parses at once; the resulting statements are then available through SqlTree.
        /// </summary>
        public SQLParser(string sqlText)
        {
            ParseSql(sqlText);
        }
        /// <summary>
        /// One SqlStatement per top-level statement of the last successful parse; set to null when
        /// parsing fails and left unchanged when the input is blank.
        /// </summary>
        public List<SqlStatement> SqlTree { get; set; }

        /// <summary>
        /// Returns null both for blank input and for a parse error, so the return value alone does
        /// not tell the two apart. For example, "SELECT 1; SELECT 2" yields a list of two
        /// statements and leaves st at 2.
        /// </summary>
        public IEnumerable<SqlStatement> ParseSql(string SqlStatementText)
        {
            if (String.IsNullOrWhiteSpace(SqlStatementText)) return null;
            st = 0;
            SqlTree = new List<SqlStatement>();
            sqlparser = new TGSqlParser(TDbVendor.DbVMssql);
            sqlparser.SqlText.Text = SqlStatementText;
            // A result of 0 means success; any other value is handled as failure.
            int ret = sqlparser.Parse();

            if (ret == 0)
            {
                foreach (TCustomSqlStatement statement in sqlparser.SqlStatements)
                {
                    SqlStatement root = SqlStatement.CreateStatement(statement);
                    SqlTree.Add(root);
                    st++;
                }
                return SqlTree;
            }
            else
            {
                SqlTree = null;
                return null;
            }
        }
        /// <summary>
        /// Depth-first search that returns true if any descendant of obj wraps exactly this parser
        /// component, compared by reference. Each child is checked before the search descends into
        /// it.
        /// </summary>
        private bool IterateTree(SqlObject obj, TLzComponent component)
        {
            foreach (var item in obj.ChildItems)
            {
                if (item.ActualStatement == component || IterateTree(item, component))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// sqlparser is still null if ParseSql has never run or has only been given blank text.
        /// </summary>
        public string SqlScriptText { get { return sqlparser.SqlText.Text; } }

        /// <summary>
        /// For each changed object, climbs to the enclosing SqlStatement and removes the matching
        /// field or table from that statement's parser object, then rebuilds its text. Passing null
        /// uses every statement of SqlTree; statements are neither columns nor tables, so the
        /// result is then an empty string. Objects that are neither SqlColumn nor SqlTable leave
        /// sql unchanged. The owning statement is expected to wrap a TSelectSqlStatement.
        /// </summary>
        public string RebuildSql(IEnumerable<SqlObject> changedObjects)
        {
            string sql = String.Empty;
            if (changedObjects == null) changedObjects = SqlTree;
            foreach (SqlObject changedObject in changedObjects)
            {
                SqlObject owner = changedObject;
                // Climbs parent links until a statement is reached; a SqlStatement passed in is
                // its own owner.
                while (!(owner is SqlStatement)) { owner = owner.ParentObject; }//find statement that contains change
                if (changedObject is SqlColumn)
                {
                    var statement = owner as SqlStatement;

                    int index = (statement.ActualStatement as TSelectSqlStatement).Fields.GetFieldIndexByName((changedObject.ActualStatement as TLzField).FieldName);
                    (statement.ActualStatement as TSelectSqlStatement).Fields.Remove(index);
                    (statement.ActualStatement as TSelectSqlStatement).ReBuildSql(TRebuildFlags.RebuildParentFlags);
                    sql = (statement.ActualStatement as TSelectSqlStatement).AsText;
                }
                // The returned sql is the text of the last statement changed by a column or table
                // removal.
                if (changedObject is SqlTable)
                {
                    var statement = owner as SqlStatement;
                    int index = (statement.ActualStatement as TSelectSqlStatement).Tables.GetTableIndexByName((changedObject.ActualStatement as TLzTable).TableName);

                    (statement.ActualStatement as TSelectSqlStatement).Tables.Remove(index);
                    (statement.ActualStatement as TSelectSqlStatement).ReBuildSql(TRebuildFlags.RebuildParentFlags);
                    sql = (statement.ActualStatement as TSelectSqlStatement).AsText;
                }
            }
            return sql;
        }


        /// <summary>
        /// Returns the type string of a select-list field, such as "nvarchar(50)", or an empty
        /// string when it can't be resolved. Calculated fields go through IterateType. A plain
        /// field is matched to a table of its parent select. It is then resolved either against a
        /// subquery's select list, recursively, or against a SqlTable in tables, whose matching
        /// column supplies the type. When UsedColumns is given, each matched physical column is
        /// cloned and appended to it, and repeats are not filtered. A plain field whose parent is
        /// not a select statement gets an empty type.
        /// </summary>
        public static string GetColumnType(TLzField col, TLzComponent parent, IEnumerable<SqlTable> tables, List<SqlColumn> UsedColumns)
        {

            string type = String.Empty;
            if (col.FieldExpr != null)
            {
                //calculated column
                type = IterateType(col.FieldExpr, parent, tables, UsedColumns);
            }
            else if (parent is TSelectSqlStatement)
            {

                var statement = (TSelectSqlStatement)parent;
                if (statement.Tables.Count() == 0)
                {
                    return string.Empty;
                }
                List<TLzTable> templist = new List<TLzTable>();
                foreach (TLzTable htable in statement.Tables)
                {
                    templist.Add(htable);
                }
                TLzTable actualTable = null;
                // When there are several tables, the column's prefix has to match a table alias or
                // table name, or an unprefixed column is looked up in the known tables. No match
                // gives an empty type.
                if (templist.Count == 1) actualTable = templist.FirstOrDefault();
                else actualTable = templist.Where(x => x.TableAlias == col.FieldPrefix).FirstOrDefault();
                if (actualTable == null && !String.IsNullOrEmpty(col.FieldPrefix))
                    actualTable = templist.FirstOrDefault(x => x.TableName == col.FieldPrefix);
                if (actualTable == null && String.IsNullOrEmpty(col.FieldPrefix))
                    actualTable = templist.FirstOrDefault(x => tables.Any(t => t.TableFullname == x.TableFullname && t.ChildItems.Any(c => c.Name == col.FieldName)));
                if (actualTable == null) return string.Empty;
                // A derived table takes its type from the subquery's output field that matches by
                // alias or name.
                if (actualTable.SubQuery != null)
                {

                    if (actualTable.SubQuery is TSelectSqlStatement)
                    {
                        var sq = (actualTable.SubQuery as TSelectSqlStatement);
                        // For a UNION chain, each pass checks the right-hand select and then steps
                        // left until a plain select remains; the loop below checks that last one.
                        // A later match overwrites an earlier one, so the leftmost branch that has
                        // the column decides the type. For example, in "SELECT a FROM T1 UNION
                        // SELECT a FROM T2", T2's type is found first and then replaced by T1's.
                        if (sq.SelectSetType == TSelectSetType.sstUnion)
                        {
                            do
                            {
                                foreach (TLzField field in sq.RightStmt.Fields)
                                {
                                    if (field.FieldAlias == col.FieldName || field.FieldName == col.FieldName)
                                    {
                                        type = GetColumnType(field, sq.RightStmt, tables, UsedColumns);
                                        break;
                                    }
                                }
                                sq = sq.LeftStmt;
                            } while (sq.SelectSetType != TSelectSetType.sstNone);
                        }

                        foreach (TLzField field in sq.Fields)
                        {
                            if (field.FieldAlias == col.FieldName || field.FieldName == col.FieldName)
                            {
                                type = GetColumnType(field, sq, tables, UsedColumns);
                                break;
                            }
                        }
                    }
                }
                else
                {

                    // A physical table is matched to a SqlTable by full name; no match gives an
                    // empty type.
                    SqlTable table = tables.FirstOrDefault(x => x.TableFullname == actualTable.TableFullname);
                    string newType = string.Empty;

                    if (table != null)
                    {
                        SqlColumn column = null;
                        if (table != null) column = table.ChildItems.FirstOrDefault(x => x.Name == col.FieldName) as SqlColumn;
                        // The first child item of the column is read as its type name; a column
                        // with no children gives an empty type.
                        if (column != null && column.ChildItems.Count > 0) newType = column.ChildItems[0].Name;

                        if (UsedColumns != null && column != null)
                        {
                            // OwnerTable is set on the clone, not on the column that table holds.
                            var c = column.Clone();
                            c.OwnerTable = table;
                            UsedColumns.Add(c);
                        }
                    }
                    type = newType;
                }
            }
            return type;
        }


        /// <summary>
        /// Infers an expression's type string recursively. ISNULL, NULLIF and CASE merge their
        /// branch types through GetTypeLength, and CAST uses its last argument. Any other function
        /// takes the type of its last expression argument. A + between two character types adds
        /// their lengths. A column reference is resolved through GetColumnType. An integer literal
        /// gives "int" and any other literal gives nvarchar sized by its text length. Everything
        /// else gives an empty string.
        /// </summary>
        private static string IterateType(TLzCustomExpression exp, TLzComponent parent, IEnumerable<SqlTable> tables, List<SqlColumn> UsedColumns)
        {
            if (exp.oper == TLzOpType.msExpr)
            {

                var fcall = (exp.lexpr as TLz_FuncCall);
                // The function name is compared exactly as the parser reports it.
                if (fcall.FunctionName == "ISNULL" || fcall.FunctionName == "NULLIF")
                {
                    List<string> types = new List<string>();
                    for (int i = 0; i < fcall.args.Count(); i++)
                        if (fcall.args.get_Items(i) is TLzCustomExpression)
                        {
                            TLzCustomExpression d = (TLzCustomExpression)fcall.args.get_Items(i);
                            types.Add(IterateType(d, parent, tables, UsedColumns));
                        }
                    return GetTypeLength(types);

                }
                else if (fcall.FunctionName == "CAST")
                {
                    // Only the last argument of CAST is inspected.
                    TLzCustomExpression d = (TLzCustomExpression)fcall.args.get_Items(fcall.args.Count() - 1);
                    return IterateType(d, parent, tables, UsedColumns);
                }
                else
                {
                    // Each expression argument overwrites type, so the last one wins; a call whose
                    // last argument is an integer literal reports "int".
                    string type = String.Empty;
                    for (int i = 0; i < fcall.args.Count(); i++)
                        if (fcall.args.get_Items(i) is TLzCustomExpression)
                        {
                            TLzCustomExpression d = (TLzCustomExpression)fcall.args.get_Items(i);
                            type = IterateType(d, parent, tables, UsedColumns);
                        }
                    return type;
                }
            }
            else
            {
                // For EXISTS with a subquery, the type of the subquery's last field is returned,
                // resolved with the subquery itself as parent.
                if (exp.oper == TLzOpType.msExist)
                {
                    if (exp.lexpr is TSelectSqlStatement)
                    {
                        string type = String.Empty;
                        TSelectSqlStatement b = (TSelectSqlStatement)exp.lexpr;
                        foreach (TLzField field in b.Fields)
                        {
                            type = GetColumnType(field, exp.lexpr, tables, UsedColumns);
                        }
                        return type;
                    }
                }
                if (exp.oper == TLzOpType.msCase)
                {

                    TLzCaseExpression ce = (TLzCaseExpression)exp;
                    var types = new List<string>();
                    // The ELSE expression is collected first, then every THEN expression; WHEN
                    // conditions play no part in the type.
                    TLzCustomExpression d = ce.DefaultExpr;
                    if (d != null) types.Add(IterateType(d, parent, tables, UsedColumns));
                    var list = ce.WhenThenList;
                    for (int i = 0; i < list.Count(); i++)
                        if (list.get_Items(i) is TLzCaseWhen)
                        {
                            TLzCaseWhen caseWhen = list.get_Items(i) as TLzCaseWhen;
                            types.Add(IterateType(caseWhen.ThenExpr, parent, tables, UsedColumns));
                        }
                    return GetTypeLength(types);
                }
                else if (exp.oper == TLzOpType.msAdd)
                {
                    string typelexpr = IterateType(exp.lexpr as TLzCustomExpression, parent, tables, UsedColumns);
                    string typerexpr = IterateType(exp.rexpr as TLzCustomExpression, parent, tables, UsedColumns);
                    // Contains("char") alone already covers the nvarchar and varchar checks. With
                    // character types on both sides the lengths add, and the left side's base name
                    // is kept: nvarchar(10) + varchar(5) gives nvarchar(15). If either side is max
                    // the result is max. If either side is not a character type, the left type is
                    // returned unchanged.
                    if ((typelexpr.Contains("nvarchar") || typelexpr.Contains("varchar") || typelexpr.Contains("char")) && (typerexpr.Contains("nvarchar") || typerexpr.Contains("varchar") || typerexpr.Contains("char")))
                    {
                        // The length is the text between the first "(" and the following ")";
                        // "max" in any letter case maps to int.MaxValue as a marker.
                        var length = typelexpr.Substring(typelexpr.IndexOf("(") + 1);
                        var n = length.Remove(length.IndexOf(")"));
                        int intTypeLeft = n.Trim().ToLower() == "max" ? int.MaxValue : int.Parse(n);
                        length = typerexpr.Substring(typerexpr.IndexOf("(") + 1);
                        n = length.Remove(length.IndexOf(")"));
                        int intTypeRight = n.Trim().ToLower() == "max" ? int.MaxValue : int.Parse(n);

                        string newtype = (intTypeLeft == int.MaxValue || intTypeRight == int.MaxValue) ? "max" : (intTypeLeft + intTypeRight).ToString();

                        return typelexpr.Remove(typelexpr.IndexOf("(")) + "(" + newtype + ")";
                    }
                    return typelexpr;

                }

                // Builds a temporary field with the attribute's first name as prefix and last name
                // as field name, so that GetColumnType resolves it against parent's tables.
                if (exp.lexpr is TLz_Attr)
                {
                    // table field case
                    string lastname = (exp.lexpr as TLz_Attr).lastname;
                    string firstname = (exp.lexpr as TLz_Attr).firstname;
                    TLzField attrfield = new TLzField(null);
                    attrfield.FieldName = lastname;
                    attrfield.FieldPrefix = firstname;
                    return GetColumnType(attrfield, parent, tables, UsedColumns);
                }
                else if (exp.lexpr is TLz_Const)
                {
                    // A non-integer literal whose source text is 5 characters long gives
                    // nvarchar(5).
                    if ((exp.lexpr as TLz_Const).valtype == TNodeTag.ntInteger) return "int";
                    else return "nvarchar(" + (exp.lexpr as TLz_Const).AsText.Length + ")";
                }
                return string.Empty;
            }





        }
        /// <summary>
        /// Merges candidate types, starting from nvarchar(0) and keeping the character type with
        /// the greatest length. The first non-character type, including an empty unresolved one, is
        /// returned at once. For example, ["varchar(10)", "nvarchar(max)", "nchar(3)"] gives
        /// nvarchar(max), ["nvarchar(5)", "int"] gives "int", and an empty list gives "".
        /// </summary>
        private static string GetTypeLength(IEnumerable<string> list)
        {
            if (list.Count() == 0) return "";
            string actualType = "nvarchar(0)";
            foreach (string t in list)
            {
                if (t.Contains("nvarchar") || t.Contains("varchar") || t.Contains("char"))
                {
                    var length = t.Substring(t.IndexOf("(") + 1);
                    var n = length.Remove(length.IndexOf(")"));
                    int intTypeNew = n.Trim().ToLower() == "max" ? int.MaxValue : int.Parse(n);
                    length = actualType.Substring(actualType.IndexOf("(") + 1);
                    n = length.Remove(length.IndexOf(")"));
                    int intTypeActual = n.Trim().ToLower() == "max" ? int.MaxValue : int.Parse(n);
                    if (intTypeNew > intTypeActual) actualType = t;
                }
                else
                {
                    actualType = t; break;
                }
            }
            return actualType;
        }

    }
}
