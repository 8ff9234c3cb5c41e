// Stand-in for gudusoft.gsqlparser: reads T-SQL with Microsoft's ScriptDom parser and turns its syntax
// tree into the parse-tree nodes the program uses.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace gudusoft.gsqlparser
{
    internal class ScriptDomReader
    {
        private const TDbVendor Vendor = TDbVendor.DbVMssql;
        private readonly string script;

        private ScriptDomReader(string script)
        {
            this.script = script;
        }

        /// <summary>Fills the list with the script's statements, a TMssqlGo between two batches; returns the number of errors.</summary>
        public static int ReadScript(string sql, TLzStatementList statements)
        {
            IList<ParseError> errors;
            // Parsing always uses ScriptDom's T-SQL grammar, so every script is read as SQL Server
            // SQL whatever vendor a caller has in mind. The real library parses with its own
            // grammar for each vendor it supports.
            var parsed = new TSql160Parser(true).Parse(new StringReader(sql), out errors) as TSqlScript;
            if (errors.Count > 0 || parsed == null) return errors.Count > 0 ? errors.Count : 1;
            var reader = new ScriptDomReader(sql);
            for (int i = 0; i < parsed.Batches.Count; i++)
            {
                if (i > 0) statements.Add(new TMssqlGo(Vendor));
                foreach (var statement in parsed.Batches[i].Statements)
                    statements.Add(reader.Statement(statement, null));
            }
            return 0;
        }

        /// <summary>Reads a condition, or else a scalar expression, into the given node.</summary>
        public static void ReadExpression(TLzCustomExpression target, string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return;
            IList<ParseError> errors;
            var parser = new TSql160Parser(true);
            TSqlFragment fragment = parser.ParseBooleanExpression(new StringReader(text), out errors);
            if (errors.Count > 0) fragment = parser.ParseExpression(new StringReader(text), out errors);
            if (errors.Count > 0 || fragment == null) return;
            var read = new ScriptDomReader(text).Expression(fragment, target.Owner);
            target.oper = read.oper;
            target.opname = read.opname;
            target.lexpr = read.lexpr;
            target.rexpr = read.rexpr;
        }

        private static int End(TSqlFragment f) { return f.StartOffset + f.FragmentLength; }

        private T Init<T>(T node, TSqlFragment f) where T : TLzComponent
        {
            node.SetSource(script, f.StartOffset, f.FragmentLength);
            return node;
        }

        private string Text(TSqlFragment f) { return script.Substring(f.StartOffset, f.FragmentLength); }

        /// <summary>The text between two fragments, e.g. the operator or the join keywords.</summary>
        private string Gap(TSqlFragment first, TSqlFragment second)
        {
            return script.Substring(End(first), second.StartOffset - End(first)).Trim();
        }

        private static string Name(SchemaObjectName name)
        {
            return name.SchemaIdentifier != null ? name.SchemaIdentifier.Value + "." + name.BaseIdentifier.Value : name.BaseIdentifier.Value;
        }

        private TCustomSqlStatement Statement(TSqlStatement statement, TLzComponent owner)
        {
            TCustomSqlStatement read;
            // Only the statement kinds matched below get typed nodes with their parts read. An
            // EXECUTE becomes an empty TMssqlExecute, and DELETE or any other kind becomes a bare
            // TCustomSqlStatement that only keeps its source text. The real library gives many
            // more statement kinds their own classes with their parts filled in.
            if (statement is SelectStatement) read = Select((SelectStatement)statement, owner);
            else if (statement is InsertStatement) read = Insert((InsertStatement)statement);
            else if (statement is UpdateStatement) read = Update((UpdateStatement)statement);
            else if (statement is CreateTableStatement) read = CreateTable((CreateTableStatement)statement);
            else if (statement is ViewStatementBody && !(statement is AlterViewStatement)) read = CreateView((ViewStatementBody)statement);
            else if (statement is ProcedureStatementBody && !(statement is AlterProcedureStatement)) read = Procedure((ProcedureStatementBody)statement);
            else if (statement is AlterTableAddTableElementStatement) read = AlterTable((AlterTableAddTableElementStatement)statement);
            else if (statement is IfStatement) read = IfElse((IfStatement)statement);
            else if (statement is BeginEndBlockStatement) read = Block(((BeginEndBlockStatement)statement).StatementList, new TMssqlBlock(Vendor));
            else if (statement is ExecuteStatement) read = new TMssqlExecute(Vendor);
            else read = new TCustomSqlStatement(Vendor);
            read.Owner = owner;
            return Init(read, statement);
        }

        private TSelectSqlStatement Select(SelectStatement statement, TLzComponent owner)
        {
            return Init(Select(statement.QueryExpression, owner), statement);
        }

        private TSelectSqlStatement Select(QueryExpression query, TLzComponent owner)
        {
            var select = Init(new TSelectSqlStatement(Vendor) { Owner = owner }, query);
            while (query is QueryParenthesisExpression) query = ((QueryParenthesisExpression)query).QueryExpression;

            var binary = query as BinaryQueryExpression;
            if (binary != null)
            {
                select.SelectSetType = binary.BinaryQueryExpressionType == BinaryQueryExpressionType.Except ? TSelectSetType.sstExcept
                    : binary.BinaryQueryExpressionType == BinaryQueryExpressionType.Intersect ? TSelectSetType.sstIntersect
                    : binary.All ? TSelectSetType.sstUnionAll : TSelectSetType.sstUnion;
                select.LeftStmt = Select(binary.FirstQueryExpression, select);
                select.RightStmt = Select(binary.SecondQueryExpression, select);
                select.AddRegion(binary.FirstQueryExpression.StartOffset, End(binary.FirstQueryExpression), () => select.LeftStmt.AsText);
                select.AddRegion(binary.SecondQueryExpression.StartOffset, End(binary.SecondQueryExpression), () => select.RightStmt.AsText);
                return select;
            }
            var spec = query as QuerySpecification;
            if (spec == null || spec.SelectElements.Count == 0) return select;

            foreach (var element in spec.SelectElements)
                select.Fields.Add(Field(element, select));
            var last = spec.SelectElements.Last();
            select.AddRegion(spec.SelectElements[0].StartOffset, End(last), () => TLzComponent.Join(select.Fields, ", "));

            if (spec.FromClause != null)
            {
                ReadFrom(spec.FromClause.TableReferences, select);
                select.AddRegion(spec.FromClause.StartOffset, End(spec.FromClause), () => select.Tables.Count() > 0 ? "FROM " + select.FromText() : string.Empty);
            }
            else
                select.AddRegion(End(last), End(last), () => select.Tables.Count() > 0 ? " FROM " + select.FromText() : string.Empty);

            if (spec.WhereClause != null && spec.WhereClause.SearchCondition != null)
                select.WhereClause = Expression(spec.WhereClause.SearchCondition, select);
            if (spec.GroupByClause != null)
                foreach (var grouping in spec.GroupByClause.GroupingSpecifications)
                    select.GroupbyClause.GroupItems.Add(Init(new TLzGroupByItem(select.GroupbyClause), grouping));
            if (spec.OrderByClause != null)
                foreach (var element in spec.OrderByClause.OrderByElements)
                {
                    var order = Init(new TLzOrderBy(select), element);
                    order.SortType = element.SortOrder == SortOrder.Ascending ? TLzSortType.slsAsc
                        : element.SortOrder == SortOrder.Descending ? TLzSortType.slsDesc : TLzSortType.slsNone;
                    order.SortExpr = Expression(element.Expression, order);
                    select.SortClause.Add(order);
                }
            return select;
        }

        private TLzField Field(SelectElement element, TLzComponent owner)
        {
            var field = Init(new TLzField(owner), element);
            var scalar = element as SelectScalarExpression;
            if (scalar != null)
            {
                string alias = scalar.ColumnName != null ? scalar.ColumnName.Value : null;
                var column = scalar.Expression as ColumnReferenceExpression;
                if (column != null && column.MultiPartIdentifier != null)
                    ReadColumn(field, column.MultiPartIdentifier, alias);
                else
                {
                    field.Read(null, null, alias);
                    field.FieldExpr = Expression(scalar.Expression, field);
                }
            }
            else if (element is SelectStarExpression)
            {
                var qualifier = ((SelectStarExpression)element).Qualifier;
                field.Read("*", qualifier != null ? qualifier.Identifiers.Last().Value : null, null);
            }
            return field;
        }

        private static void ReadColumn(TLzField field, MultiPartIdentifier name, string alias)
        {
            var ids = name.Identifiers;
            field.Read(ids[ids.Count - 1].Value, ids.Count > 1 ? ids[ids.Count - 2].Value : null, alias);
        }

        private void ReadFrom(IList<TableReference> references, TCustomSqlStatement statement)
        {
            foreach (var reference in references)
            {
                var join = new TLzJoin(statement);
                ReadJoin(reference, join, statement);
                statement.JoinTables.Add(join);
                if (join.JoinTable != null && join.JoinItems.Count() > 0) join.JoinTable.OwnerJoin = join;
            }
        }

        private void ReadJoin(TableReference reference, TLzJoin join, TCustomSqlStatement statement)
        {
            if (reference is JoinParenthesisTableReference)
                ReadJoin(((JoinParenthesisTableReference)reference).Join, join, statement);
            else if (reference is QualifiedJoin)
            {
                var q = (QualifiedJoin)reference;
                ReadJoin(q.FirstTableReference, join, statement);
                var type = q.QualifiedJoinType == QualifiedJoinType.LeftOuter ? TSelectJoinType.sjtLeft
                    : q.QualifiedJoinType == QualifiedJoinType.RightOuter ? TSelectJoinType.sjtRight
                    : q.QualifiedJoinType == QualifiedJoinType.FullOuter ? TSelectJoinType.sjtFullOuter : TSelectJoinType.sjtInner;
                AddJoinItem(q.FirstTableReference, q.SecondTableReference, type, q.SearchCondition, join, statement);
            }
            else if (reference is UnqualifiedJoin)
            {
                var u = (UnqualifiedJoin)reference;
                ReadJoin(u.FirstTableReference, join, statement);
                var type = u.UnqualifiedJoinType == UnqualifiedJoinType.OuterApply ? TSelectJoinType.sjtLeft : TSelectJoinType.sjtCross;
                AddJoinItem(u.FirstTableReference, u.SecondTableReference, type, null, join, statement);
            }
            else
            {
                var table = Table(reference, statement);
                statement.Tables.Add(table);
                if (join.JoinTable == null) join.JoinTable = table;
            }
        }

        private void AddJoinItem(TableReference first, TableReference second, TSelectJoinType type, BooleanExpression condition, TLzJoin join, TCustomSqlStatement statement)
        {
            var item = new TLzJoinItem(statement) { JoinType = type, JoinItemTableType = TJoinTableType.jttTable };
            item.Keyword = Gap(first, second);
            var inner = new TLzJoin(statement);
            ReadJoin(second, inner, statement);
            item.JoinItemTable = inner.JoinTable;
            inner.JoinTable.OwnerJoinItem = item;
            if (condition != null)
            {
                item.JoinQual = Expression(condition, item);
                item.JoinQualType = TSelectJoinQual.sjqOn;
            }
            join.JoinItems.Add(item);
            foreach (var nested in inner.JoinItems) join.JoinItems.Add(nested);
        }

        private TLzTable Table(TableReference reference, TLzComponent owner)
        {
            var table = Init(new TLzTable(owner), reference);
            var named = reference as NamedTableReference;
            var derived = reference as QueryDerivedTable;
            var aliased = reference as TableReferenceWithAlias;
            string alias = aliased != null && aliased.Alias != null ? aliased.Alias.Value : null;
            if (named != null)
                table.Read(named.SchemaObject.BaseIdentifier.Value, named.SchemaObject.SchemaIdentifier != null ? named.SchemaObject.SchemaIdentifier.Value : null, alias);
            else
                table.Read(null, null, alias);
            if (derived != null)
            {
                table.SubQuery = Select(derived.QueryExpression, table);
                table.AddRegion(derived.QueryExpression.StartOffset, End(derived.QueryExpression), () => table.SubQuery.AsText);
            }
            return table;
        }

        private TInsertSqlStatement Insert(InsertStatement statement)
        {
            var insert = new TInsertSqlStatement(Vendor);
            var spec = statement.InsertSpecification;
            foreach (var column in spec.Columns)
            {
                var field = Init(new TLzField(insert), column);
                ReadColumn(field, column.MultiPartIdentifier, null);
                insert.Fields.Add(field);
            }
            if (spec.Columns.Count > 0)
                insert.AddRegion(spec.Columns[0].StartOffset, End(spec.Columns.Last()), () => TLzComponent.Join(insert.Fields, ", "));
            var select = spec.InsertSource as SelectInsertSource;
            var values = spec.InsertSource as ValuesInsertSource;
            if (select != null)
            {
                insert.subquery = Select(select.Select, insert);
                insert.AddRegion(select.Select.StartOffset, End(select.Select), () => insert.subquery.AsText);
            }
            else if (values != null)
                foreach (var value in values.RowValues.SelectMany(r => r.ColumnValues))
                {
                    var field = Init(new TLzField(insert), value);
                    field.FieldExpr = Expression(value, field);
                    insert.Values.Add(field);
                }
            return insert;
        }

        private TUpdateSqlStatement Update(UpdateStatement statement)
        {
            var update = new TUpdateSqlStatement(Vendor);
            var spec = statement.UpdateSpecification;
            update.UpdateTables.Add(new TLzJoin(update) { JoinTable = Table(spec.Target, update) });
            foreach (var clause in spec.SetClauses.OfType<AssignmentSetClause>())
            {
                var field = Init(new TLzField(update), clause);
                if (clause.Column != null) ReadColumn(field, clause.Column.MultiPartIdentifier, null);
                if (clause.NewValue != null) field.FieldExpr = Expression(clause.NewValue, field);
                update.Fields.Add(field);
            }
            if (spec.SetClauses.Count > 0)
                update.AddRegion(spec.SetClauses[0].StartOffset, End(spec.SetClauses.Last()), () => TLzComponent.Join(update.Fields, ", "));
            if (spec.FromClause != null) ReadFrom(spec.FromClause.TableReferences, update);
            return update;
        }

        private TCreateTableSqlStatement CreateTable(CreateTableStatement statement)
        {
            var create = new TCreateTableSqlStatement(Vendor);
            create.Table = TableNamed(statement.SchemaObjectName, create);
            var columns = statement.Definition != null ? statement.Definition.ColumnDefinitions : new List<ColumnDefinition>();
            foreach (var column in columns)
            {
                var field = Init(new TLzField(create), column);
                field.Read(column.ColumnIdentifier.Value, null, null);
                create.Table.Fields.Add(field);
            }
            if (columns.Count > 0)
                create.AddRegion(columns[0].StartOffset, End(columns.Last()), () => TLzComponent.Join(create.Table.Fields, ", "));
            return create;
        }

        private TAlterTableStatement AlterTable(AlterTableAddTableElementStatement statement)
        {
            var alter = new TAlterTableStatement(Vendor);
            alter.Table = TableNamed(statement.SchemaObjectName, alter);
            var option = new TLzAlterTableOption(alter) { atOption = TLzAlterTableOptionType.AddColumn };
            foreach (var column in statement.Definition.ColumnDefinitions)
            {
                var field = Init(new TLzField(alter), column);
                field.Read(column.ColumnIdentifier.Value, null, null);
                option.fields.Add(field);
            }
            alter.AlterTableOptionList.Add(option);
            return alter;
        }

        private TLzTable TableNamed(SchemaObjectName name, TLzComponent owner)
        {
            var table = Init(new TLzTable(owner), name);
            table.Read(name.BaseIdentifier.Value, name.SchemaIdentifier != null ? name.SchemaIdentifier.Value : null, null);
            return table;
        }

        private TCreateViewSqlStatement CreateView(ViewStatementBody statement)
        {
            var view = new TCreateViewSqlStatement(Vendor) { ViewName = Name(statement.SchemaObjectName) };
            view.SubQuery = Select(statement.SelectStatement, view);
            view.AddRegion(statement.SelectStatement.StartOffset, End(statement.SelectStatement), () => view.SubQuery.AsText);
            return view;
        }

        /// <summary>The procedure's statements; a body in one BEGIN ... END gives the statements inside it.</summary>
        private TMssqlCreateProcedure Procedure(ProcedureStatementBody statement)
        {
            var list = statement.StatementList;
            if (list != null && list.Statements.Count == 1 && list.Statements[0] is BeginEndBlockStatement)
                list = ((BeginEndBlockStatement)list.Statements[0]).StatementList;
            var procedure = new TMssqlCreateProcedure(Vendor);
            if (list != null) ReadStatements(list, procedure, procedure.SqlStatements);
            return procedure;
        }

        private TMssqlBlock Block(StatementList list, TMssqlBlock block)
        {
            ReadStatements(list, block, block.SqlStatements);
            return block;
        }

        private void ReadStatements(StatementList list, TCustomSqlStatement owner, TLzStatementList statements)
        {
            foreach (var statement in list.Statements)
            {
                var read = Statement(statement, owner);
                statements.Add(read);
                owner.AddRegion(statement.StartOffset, End(statement), () => read.AsText);
            }
        }

        private TMssqlIfElse IfElse(IfStatement statement)
        {
            var ifElse = new TMssqlIfElse(Vendor);
            ifElse.condition = Expression(statement.Predicate, ifElse);
            ifElse.ifstmt = Branch(statement.ThenStatement, ifElse);
            if (statement.ElseStatement != null) ifElse.elsestmt = Branch(statement.ElseStatement, ifElse);
            return ifElse;
        }

        private TMssqlStmtItem Branch(TSqlStatement statement, TMssqlIfElse owner)
        {
            var branch = new TMssqlStmtItem { _sqlstmt = Statement(statement, owner) };
            owner.AddRegion(statement.StartOffset, End(statement), () => branch._sqlstmt.AsText);
            return branch;
        }

        private TLzCustomExpression Node(TSqlFragment f, TLzComponent owner, TLzOpType oper)
        {
            return Init(new TLzCustomExpression(owner) { oper = oper }, f);
        }

        private TLzCustomExpression Leaf(TSqlFragment f, TLzComponent owner, TLz_Node inner)
        {
            var leaf = Node(f, owner, TLzOpType.Other);
            inner.Owner = leaf;
            leaf.lexpr = Init(inner, f);
            return leaf;
        }

        private TLzCustomExpression Binary(TSqlFragment f, TSqlFragment first, TSqlFragment second, TLzOpType oper, TLzComponent owner)
        {
            var node = Node(f, owner, oper);
            node.opname = new TSourceToken(Gap(first, second));
            node.lexpr = Expression(first, node);
            node.rexpr = Expression(second, node);
            return node;
        }

        private TLzCustomExpression Function(TSqlFragment f, TLzComponent owner, string name, IEnumerable<TSqlFragment> args)
        {
            var node = Node(f, owner, TLzOpType.msExpr);
            var call = Init(new TLz_FuncCall(node) { FunctionName = name }, f);
            foreach (var arg in args.Where(a => a != null)) call.args.Add(Expression(arg, call));
            node.lexpr = call;
            return node;
        }

        private TLzCustomExpression Expression(TSqlFragment e, TLzComponent owner)
        {
            if (e is BooleanParenthesisExpression) return Expression(((BooleanParenthesisExpression)e).Expression, owner);
            if (e is ParenthesisExpression) return Expression(((ParenthesisExpression)e).Expression, owner);
            if (e is BooleanBinaryExpression)
            {
                var b = (BooleanBinaryExpression)e;
                return Binary(e, b.FirstExpression, b.SecondExpression, b.BinaryExpressionType == BooleanBinaryExpressionType.And ? TLzOpType.sotAnd : TLzOpType.Other, owner);
            }
            if (e is BooleanComparisonExpression)
            {
                var c = (BooleanComparisonExpression)e;
                return Binary(e, c.FirstExpression, c.SecondExpression, c.ComparisonType == BooleanComparisonType.Equals ? TLzOpType.sotEqual : TLzOpType.Other, owner);
            }
            if (e is BinaryExpression)
            {
                var a = (BinaryExpression)e;
                return Binary(e, a.FirstExpression, a.SecondExpression, a.BinaryExpressionType == BinaryExpressionType.Add ? TLzOpType.msAdd : TLzOpType.Other, owner);
            }
            if (e is LikePredicate)
            {
                var l = (LikePredicate)e;
                return Binary(e, l.FirstExpression, l.SecondExpression, TLzOpType.Other, owner);
            }
            if (e is BooleanNotExpression)
            {
                var node = Node(e, owner, TLzOpType.Other);
                node.opname = new TSourceToken("NOT");
                node.rexpr = Expression(((BooleanNotExpression)e).Expression, node);
                return node;
            }
            if (e is ExistsPredicate || e is ScalarSubquery)
            {
                var node = Node(e, owner, TLzOpType.msExist);
                var subquery = e is ExistsPredicate ? ((ExistsPredicate)e).Subquery : (ScalarSubquery)e;
                if (e is ExistsPredicate) node.opname = new TSourceToken("EXISTS");
                node.lexpr = Select(subquery.QueryExpression, node);
                return node;
            }
            if (e is BooleanIsNullExpression)
            {
                var n = (BooleanIsNullExpression)e;
                var node = Node(e, owner, TLzOpType.Other);
                node.opname = new TSourceToken(n.IsNot ? "IS NOT" : "IS");
                node.lexpr = Expression(n.Expression, node);
                node.rexpr = new TLzCustomExpression(node) { lexpr = new TLz_Const(null) { AsText = "NULL" } };
                return node;
            }
            if (e is InPredicate || e is BooleanTernaryExpression)
            {
                // "x IN (...)" and "x BETWEEN a AND b": the operand, the keyword and the rest as one node.
                TSqlFragment first = e is InPredicate ? (TSqlFragment)((InPredicate)e).Expression : ((BooleanTernaryExpression)e).FirstExpression;
                string rest = script.Substring(End(first), End(e) - End(first)).Trim();
                string keyword = e is InPredicate ? (((InPredicate)e).NotDefined ? "NOT IN" : "IN") : (((BooleanTernaryExpression)e).TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? "NOT BETWEEN" : "BETWEEN");
                var node = Node(e, owner, TLzOpType.Other);
                node.opname = new TSourceToken(keyword);
                node.lexpr = Expression(first, node);
                // Everything after the IN or BETWEEN keyword is kept as a single raw-text node.
                // The listed values or the range bounds therefore cannot be walked or changed as
                // nodes here, whereas the real parser splits them into expression nodes.
                node.rexpr = new TLzCustomExpression(node) { lexpr = new TLz_Node(null) { AsText = rest.Substring(keyword.Length).Trim() } };
                return node;
            }
            if (e is ColumnReferenceExpression && ((ColumnReferenceExpression)e).MultiPartIdentifier != null)
            {
                var ids = ((ColumnReferenceExpression)e).MultiPartIdentifier.Identifiers;
                return Leaf(e, owner, new TLz_Attr(null) { lastname = ids[ids.Count - 1].Value, firstname = ids.Count > 1 ? ids[ids.Count - 2].Value : string.Empty });
            }
            if (e is Literal)
                return Leaf(e, owner, new TLz_Const(null) { valtype = e is IntegerLiteral ? TNodeTag.ntInteger : TNodeTag.ntOther });
            if (e is FunctionCall)
                return Function(e, owner, ((FunctionCall)e).FunctionName.Value.ToUpperInvariant(), ((FunctionCall)e).Parameters);
            if (e is CastCall) return Function(e, owner, "CAST", new[] { ((CastCall)e).Parameter });
            if (e is ConvertCall) return Function(e, owner, "CONVERT", new[] { ((ConvertCall)e).Parameter });
            if (e is NullIfExpression) return Function(e, owner, "NULLIF", new[] { ((NullIfExpression)e).FirstExpression, ((NullIfExpression)e).SecondExpression });
            if (e is CoalesceExpression) return Function(e, owner, "COALESCE", ((CoalesceExpression)e).Expressions);
            if (e is IIfCall) return Function(e, owner, "IIF", new[] { ((IIfCall)e).ThenExpression, ((IIfCall)e).ElseExpression });
            if (e is CaseExpression)
            {
                var caseExpression = Init(new TLzCaseExpression(owner), e);
                var whens = e is SearchedCaseExpression
                    ? ((SearchedCaseExpression)e).WhenClauses.Cast<WhenClause>()
                    : ((SimpleCaseExpression)e).WhenClauses.Cast<WhenClause>();
                foreach (var when in whens)
                {
                    var caseWhen = Init(new TLzCaseWhen(caseExpression), when);
                    caseWhen.ThenExpr = Expression(when.ThenExpression, caseWhen);
                    caseExpression.WhenThenList.Add(caseWhen);
                }
                var elseExpression = ((CaseExpression)e).ElseExpression;
                if (elseExpression != null) caseExpression.DefaultExpr = Expression(elseExpression, caseExpression);
                return caseExpression;
            }
            // Any expression kind not matched above becomes a bare node under a leaf. This
            // includes a variable, a unary minus or a subquery comparison. The node keeps only its
            // source text and has nothing below it to walk, whereas the real parser gives such
            // expressions their own node kinds and operands.
            return Leaf(e, owner, new TLz_Node(null));
        }
    }
}
