// Stand-in for gudusoft.gsqlparser: the SQL statements the program reads and builds, with the members it
// uses. A statement made in code builds its text from its parts; a parsed one keeps its text and writes
// its changeable parts back into it.
using System.Linq;

namespace gudusoft.gsqlparser
{
    public class TCustomSqlStatement : TLz_Node
    {
        /// <summary>
        /// In this stub the vendor argument is ignored; in the real library a statement keeps the
        /// vendor it was created for.
        /// </summary>
        public TCustomSqlStatement(TDbVendor vendor) : base(null) { }

        public TLzFieldList Fields { get; } = new TLzFieldList();
        public TLzTableList Tables { get; } = new TLzTableList();
        public TLzList<TLzJoin> JoinTables { get; } = new TLzList<TLzJoin>();

        /// <summary>The FROM items: each first table with the tables joined to it.</summary>
        internal string FromText()
        {
            return string.Join(", ", Tables.Where(t => t != null && t.OwnerJoinItem == null)
                .Select(t => t.OwnerJoin == null || t.OwnerJoin.JoinItems.Count() == 0
                    ? t.AsText : t.AsText + " " + Join(t.OwnerJoin.JoinItems, " ")));
        }
    }

    public class TSelectSqlStatement : TCustomSqlStatement
    {
        public TSelectSqlStatement(TDbVendor vendor) : base(vendor)
        {
            GroupbyClause = new TLzGroupBy(this);
        }

        public TSelectSetType SelectSetType { get; set; }
        public TSelectSqlStatement LeftStmt { get; set; }
        public TSelectSqlStatement RightStmt { get; set; }
        public TLzCustomExpression WhereClause { get; set; }
        public TLzList<TLzOrderBy> SortClause { get; } = new TLzList<TLzOrderBy>();
        public TLzGroupBy GroupbyClause { get; set; }

        /// <summary>The text is always made from the current parts, so there is nothing left to do here.</summary>
        public void ReBuildSql(TRebuildFlags flags) { }

        protected override string Build()
        {
            if (SelectSetType != TSelectSetType.sstNone)
            {
                string op = SelectSetType == TSelectSetType.sstUnionAll ? "UNION ALL"
                    : SelectSetType == TSelectSetType.sstExcept ? "EXCEPT"
                    : SelectSetType == TSelectSetType.sstIntersect ? "INTERSECT" : "UNION";
                return LeftStmt.AsText + " " + op + " " + RightStmt.AsText;
            }
            string sql = "SELECT " + Join(Fields, ", ");
            if (Tables.Count() > 0) sql += " FROM " + FromText();
            if (WhereClause != null && !string.IsNullOrWhiteSpace(WhereClause.AsText)) sql += " WHERE " + WhereClause.AsText;
            if (GroupbyClause != null && GroupbyClause.GroupItems.Count() > 0) sql += " GROUP BY " + Join(GroupbyClause.GroupItems, ", ");
            if (SortClause.Count() > 0) sql += " ORDER BY " + Join(SortClause, ", ");
            return sql;
        }
    }

    public class TInsertSqlStatement : TCustomSqlStatement
    {
        public TInsertSqlStatement(TDbVendor vendor) : base(vendor) { }

        public TLzFieldList Values { get; } = new TLzFieldList();
        public TSelectSqlStatement subquery { get; set; }

        protected override string Build()
        {
            string sql = "INSERT" + (Fields.Count() > 0 ? " (" + Join(Fields, ", ") + ")" : string.Empty);
            return subquery != null ? sql + " " + subquery.AsText : sql + " VALUES (" + Join(Values, ", ") + ")";
        }
    }

    public class TUpdateSqlStatement : TCustomSqlStatement
    {
        public TUpdateSqlStatement(TDbVendor vendor) : base(vendor) { }

        /// <summary>The table that is updated.</summary>
        public TLzList<TLzJoin> UpdateTables { get; } = new TLzList<TLzJoin>();
    }

    public class TCreateTableSqlStatement : TCustomSqlStatement
    {
        public TCreateTableSqlStatement(TDbVendor vendor) : base(vendor) { }
        public TLzTable Table { get; set; }
    }

    public class TCreateViewSqlStatement : TCustomSqlStatement
    {
        public TCreateViewSqlStatement(TDbVendor vendor) : base(vendor) { }

        /// <summary>The view's name with its schema, e.g. "dbo.vCustomer".</summary>
        public string ViewName { get; set; }
        public TSelectSqlStatement SubQuery { get; set; }

        protected override string Build()
        {
            return "CREATE VIEW " + ViewName + " AS " + (SubQuery != null ? SubQuery.AsText : string.Empty);
        }
    }

    public class TAlterTableStatement : TCustomSqlStatement
    {
        public TAlterTableStatement(TDbVendor vendor) : base(vendor) { }

        public TLzTable Table { get; set; }
        public TLzList<TLzAlterTableOption> AlterTableOptionList { get; } = new TLzList<TLzAlterTableOption>();

        protected override string Build()
        {
            return "ALTER TABLE " + (Table != null ? Table.TableFullname : string.Empty) + " " + Join(AlterTableOptionList, " ");
        }
    }

    public class TMssqlCreateProcedure : TCustomSqlStatement
    {
        public TMssqlCreateProcedure(TDbVendor vendor) : base(vendor) { }
        public TLzStatementList SqlStatements { get; } = new TLzStatementList();
    }

    public class TMssqlBlock : TCustomSqlStatement
    {
        public TMssqlBlock(TDbVendor vendor) : base(vendor) { }
        public TLzStatementList SqlStatements { get; } = new TLzStatementList();

        protected override string Build()
        {
            return "BEGIN\r\n" + Join(SqlStatements, "\r\n") + "\r\nEND";
        }
    }

    public class TMssqlExecute : TCustomSqlStatement
    {
        public TMssqlExecute(TDbVendor vendor) : base(vendor) { }
        protected override string Build() { return "EXECUTE"; }
    }

    /// <summary>The batch separator between two batches of a script.</summary>
    public class TMssqlGo : TCustomSqlStatement
    {
        public TMssqlGo(TDbVendor vendor) : base(vendor) { }
        protected override string Build() { return "GO"; }
    }

    public class TMssqlIfElse : TCustomSqlStatement
    {
        public TMssqlIfElse(TDbVendor vendor) : base(vendor) { }
        public TLzCustomExpression condition { get; set; }
        public TMssqlStmtItem ifstmt { get; set; }
        public TMssqlStmtItem elsestmt { get; set; }
    }

    /// <summary>The statement of an IF or ELSE branch.</summary>
    public class TMssqlStmtItem
    {
        public TCustomSqlStatement _sqlstmt { get; set; }
    }

    public class TGSqlText
    {
        public string Text { get; set; }
    }

    /// <summary>Parses SqlText.Text into SqlStatements; Parse returns 0 when the script parsed, else the number of errors.</summary>
    public class TGSqlParser
    {
        /// <summary>
        /// In this stub the vendor is ignored, so every script goes through the same reader in
        /// Parse; the real TGSqlParser uses the vendor to choose the SQL dialect it parses.
        /// </summary>
        public TGSqlParser(TDbVendor vendor) { }

        public TGSqlText SqlText { get; } = new TGSqlText();
        public TLzStatementList SqlStatements { get; private set; } = new TLzStatementList();

        public int Parse()
        {
            SqlStatements = new TLzStatementList();
            return ScriptDomReader.ReadScript(SqlText.Text ?? string.Empty, SqlStatements);
        }
    }
}
