// Stand-in for gudusoft.gsqlparser: the parse-tree nodes below a statement (fields, tables, joins,
// expressions), with the members the program reads and sets. A parsed node keeps the text it was
// read from; the parts callers can change (field lists, joins, subqueries) are written back into that
// text each time AsText is read, so a changed tree gives the changed SQL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace gudusoft.gsqlparser
{
    public class TLzComponent
    {
        private string text;
        internal string Source;
        internal int SourceStart;
        private List<Tuple<int, int, Func<string>>> regions;

        public TLzComponent(TLzComponent owner)
        {
            Owner = owner;
        }

        public TLzComponent Owner { get; set; }

        public virtual string AsText
        {
            get
            {
                if (text != null) return text;
                if (Source != null) return Splice();
                return Build();
            }
            set { text = value; }
        }

        /// <summary>Text of a node made in code rather than parsed.</summary>
        protected virtual string Build() { return string.Empty; }

        /// <summary>After a part was set in code, a parsed node's text is built from its parts.</summary>
        protected void Reset()
        {
            Source = null;
            regions = null;
        }

        internal void SetSource(string script, int start, int length)
        {
            Source = script.Substring(start, length);
            SourceStart = start;
        }

        /// <summary>Marks the part [start, end) of the source as rebuilt from the node's children.</summary>
        internal void AddRegion(int start, int end, Func<string> build)
        {
            if (regions == null) regions = new List<Tuple<int, int, Func<string>>>();
            regions.Add(Tuple.Create(start, end, build));
        }

        private string Splice()
        {
            if (regions == null) return Source;
            var sb = new StringBuilder();
            int pos = SourceStart;
            foreach (var r in regions.OrderBy(r => r.Item1))
            {
                sb.Append(Source, pos - SourceStart, r.Item1 - pos);
                sb.Append(r.Item3());
                pos = r.Item2;
            }
            sb.Append(Source, pos - SourceStart, Source.Length - (pos - SourceStart));
            return sb.ToString();
        }

        internal static string Join<T>(IEnumerable<T> items, string separator) where T : TLzComponent
        {
            return string.Join(separator, items.Where(i => i != null).Select(i => i.AsText));
        }
    }

    public class TLz_Node : TLzComponent
    {
        public TLz_Node(TLzComponent owner) : base(owner) { }
    }

    public class TSourceToken : TLzComponent
    {
        public TSourceToken(string text) : base(null) { AsText = text; }
    }

    /// <summary>
    /// An expression: a leaf holds a column (TLz_Attr), a constant (TLz_Const) or another node in
    /// lexpr; an operator node holds its operands in lexpr/rexpr and its keyword in opname.
    /// </summary>
    public class TLzCustomExpression : TLz_Node
    {
        public TLzCustomExpression(TLzComponent owner) : base(owner) { }

        /// <summary>Parses the expression text (a condition or a scalar expression).</summary>
        public TLzCustomExpression(TLzComponent owner, TDbVendor vendor, string text) : base(owner)
        {
            ScriptDomReader.ReadExpression(this, text);
            AsText = text;
        }

        public TLzOpType oper { get; set; }
        public TSourceToken opname { get; set; }
        public TSourceToken opname2 { get; set; }
        public TLz_Node lexpr { get; set; }
        public TLz_Node rexpr { get; set; }

        protected override string Build()
        {
            var parts = new List<string>();
            if (lexpr != null) parts.Add(lexpr.AsText);
            if (opname != null) parts.Add(opname.AsText);
            if (rexpr != null) parts.Add(rexpr.AsText);
            return string.Join(" ", parts);
        }
    }

    /// <summary>A column reference: firstname is the table or alias before the dot, lastname the column.</summary>
    public class TLz_Attr : TLz_Node
    {
        public TLz_Attr(TLzComponent owner) : base(owner) { }
        public string firstname { get; set; } = string.Empty;
        public string lastname { get; set; } = string.Empty;
        protected override string Build() { return string.IsNullOrEmpty(firstname) ? lastname : firstname + "." + lastname; }
    }

    public class TLz_Const : TLz_Node
    {
        public TLz_Const(TLzComponent owner) : base(owner) { }
        public TNodeTag valtype { get; set; }
    }

    public class TLz_FuncCall : TLz_Node
    {
        public TLz_FuncCall(TLzComponent owner) : base(owner) { }
        public string FunctionName { get; set; }
        public TLzList<TLz_Node> args { get; } = new TLzList<TLz_Node>();
    }

    public class TLzCaseExpression : TLzCustomExpression
    {
        public TLzCaseExpression(TLzComponent owner) : base(owner) { oper = TLzOpType.msCase; }
        public TLzCustomExpression DefaultExpr { get; set; }
        public TLzList<TLzCaseWhen> WhenThenList { get; } = new TLzList<TLzCaseWhen>();
    }

    public class TLzCaseWhen : TLz_Node
    {
        public TLzCaseWhen(TLzComponent owner) : base(owner) { }
        public TLzCustomExpression ThenExpr { get; set; }
    }

    /// <summary>
    /// A select-list item, an INSERT column or value, an UPDATE SET item or a CREATE TABLE column.
    /// Setting its name, prefix or alias rebuilds its text from them.
    /// </summary>
    public class TLzField : TLz_Node
    {
        private string fieldName = string.Empty, fieldPrefix = string.Empty, fieldAlias = string.Empty;

        public TLzField(TLzComponent owner) : base(owner) { }

        public string FieldName { get { return fieldName; } set { fieldName = value; Reset(); } }
        public string FieldPrefix { get { return fieldPrefix; } set { fieldPrefix = value; Reset(); } }
        public string FieldAlias { get { return fieldAlias; } set { fieldAlias = value; Reset(); } }
        public TLzCustomExpression FieldExpr { get; set; }

        public string FieldFullname
        {
            get { return string.IsNullOrEmpty(fieldPrefix) ? fieldName : fieldPrefix + "." + fieldName; }
        }

        internal void Read(string name, string prefix, string alias)
        {
            fieldName = name ?? string.Empty;
            fieldPrefix = prefix ?? string.Empty;
            fieldAlias = alias ?? string.Empty;
        }

        protected override string Build()
        {
            string expr = FieldExpr != null ? FieldExpr.AsText : FieldFullname;
            if (string.IsNullOrEmpty(expr)) return fieldAlias;
            return string.IsNullOrEmpty(fieldAlias) || fieldAlias == expr ? expr : expr + " AS " + fieldAlias;
        }
    }

    /// <summary>
    /// A table of a FROM clause (or the table of CREATE/ALTER TABLE). A table that other tables are
    /// joined to holds them in OwnerJoin; a joined table points back at its join item.
    /// </summary>
    public class TLzTable : TLz_Node
    {
        private string tableName = string.Empty, tablePrefix = string.Empty, tableAlias = string.Empty;

        public TLzTable(TLzComponent owner) : base(owner) { }

        public string TableName { get { return tableName; } set { tableName = value; Reset(); } }
        public string TablePrefix { get { return tablePrefix; } set { tablePrefix = value; Reset(); } }
        public string TableAlias { get { return tableAlias; } set { tableAlias = value; Reset(); } }

        public string TableFullname
        {
            get { return string.IsNullOrEmpty(tablePrefix) ? tableName : tablePrefix + "." + tableName; }
        }

        public TLzJoin OwnerJoin { get; set; }
        public TLzJoinItem OwnerJoinItem { get; internal set; }
        public TCustomSqlStatement SubQuery { get; set; }
        public TLzFieldList Fields { get; } = new TLzFieldList();

        internal void Read(string name, string prefix, string alias)
        {
            tableName = name ?? string.Empty;
            tablePrefix = prefix ?? string.Empty;
            tableAlias = alias ?? string.Empty;
        }

        protected override string Build()
        {
            string table = SubQuery != null ? "(" + SubQuery.AsText + ")" : TableFullname;
            return string.IsNullOrEmpty(tableAlias) ? table : table + " " + tableAlias;
        }
    }

    /// <summary>A FROM item: its first table and the tables joined to it.</summary>
    public class TLzJoin : TLz_Node
    {
        public TLzJoin(TLzComponent owner) : base(owner) { }

        public TLzTable JoinTable { get; set; }
        public TLzList<TLzJoinItem> JoinItems { get; } = new TLzList<TLzJoinItem>();
        public TJoinTableType JoinTableType { get; set; }

        protected override string Build()
        {
            string items = Join(JoinItems, " ");
            string table = JoinTable != null ? JoinTable.AsText : string.Empty;
            return items.Length == 0 ? table : table + " " + items;
        }
    }

    /// <summary>One joined table: "LEFT JOIN table alias ON condition". Its text is always built from its parts.</summary>
    public class TLzJoinItem : TLz_Node
    {
        private TSelectJoinType joinType;
        internal string Keyword;

        public TLzJoinItem(TLzComponent owner) : base(owner) { }

        public TSelectJoinType JoinType { get { return joinType; } set { joinType = value; Keyword = null; } }
        public TLzTable JoinItemTable { get; set; }
        public TLzCustomExpression JoinQual { get; set; }
        public TSelectJoinQual JoinQualType { get; set; }
        public TJoinTableType JoinItemTableType { get; set; }

        protected override string Build()
        {
            string keyword = Keyword ?? JoinKeyword(joinType);
            string sql = keyword + " " + (JoinItemTable != null ? JoinItemTable.AsText : string.Empty);
            string qual = JoinQual != null ? JoinQual.AsText : null;
            return string.IsNullOrWhiteSpace(qual) ? sql : sql + " ON " + qual;
        }

        private static string JoinKeyword(TSelectJoinType type)
        {
            switch (type)
            {
                case TSelectJoinType.sjtLeft: return "LEFT JOIN";
                case TSelectJoinType.sjtRight: return "RIGHT JOIN";
                case TSelectJoinType.sjtRightOuter: return "RIGHT OUTER JOIN";
                case TSelectJoinType.sjtFullOuter:
                case TSelectJoinType.sjtOuter: return "FULL OUTER JOIN";
                case TSelectJoinType.sjtCross: return "CROSS JOIN";
                case TSelectJoinType.sjtSelf: return "JOIN";
                default: return "INNER JOIN";
            }
        }
    }

    public class TLzOrderBy : TLz_Node
    {
        public TLzOrderBy(TLzComponent owner) : base(owner) { }
        public TLzSortType SortType { get; set; }
        public TLzCustomExpression SortExpr { get; set; }
        /// <summary>The sort expression's text.</summary>
        public string Name { get { return SortExpr != null ? SortExpr.AsText : AsText; } }

        protected override string Build()
        {
            string expr = SortExpr != null ? SortExpr.AsText : string.Empty;
            return SortType == TLzSortType.slsDesc ? expr + " DESC" : SortType == TLzSortType.slsAsc ? expr + " ASC" : expr;
        }
    }

    public class TLzGroupBy : TLz_Node
    {
        public TLzGroupBy(TLzComponent owner) : base(owner) { }
        public TLzList<TLzGroupByItem> GroupItems { get; } = new TLzList<TLzGroupByItem>();
    }

    public class TLzGroupByItem : TLz_Node
    {
        public TLzGroupByItem(TLzComponent owner) : base(owner) { }
    }

    public class TLzAlterTableOption : TLz_Node
    {
        public TLzAlterTableOption(TAlterTableStatement owner) : base(owner) { }
        public TLzAlterTableOptionType atOption { get; set; }
        public TLzFieldList fields { get; } = new TLzFieldList();

        protected override string Build()
        {
            return atOption == TLzAlterTableOptionType.AddColumn ? "ADD " + Join(fields, ", ") : string.Empty;
        }
    }
}
