/*
 * Models a plain SELECT as lists of tables, columns, filters, sorting and grouping built from the
 * parsed statement, and rebuilds an MSSQL select from those lists. The constructor fills each list
 * in turn, then registers the columns used in join conditions on their owner tables.
 * CreateActualObject uses each table, column and sort item's ActualStatement. It regenerates WHERE
 * as text from the filter Names and GROUP BY from each grouping item's Text.
 */
using gudusoft.gsqlparser;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.SqlObjects
{
    public class SqlSelectStatement : SqlStatement
    {
        /// <summary>
        /// All five lists are created first, so they exist afterwards even when the parsed
        /// statement lacks the matching clause.
        /// </summary>
        public SqlSelectStatement(gudusoft.gsqlparser.TSelectSqlStatement selectStatement) : base(selectStatement)
        {
            Tables = new List<SqlTable>();
            Columns = new List<SqlColumn>();
            Filters = new List<SqlObject>();
            Grouping = new List<SqlObject>();
            Sorting = new List<SqlObject>();

            #region Adding tables
            foreach (gudusoft.gsqlparser.TLzTable item in selectStatement.Tables)
            {
                //Possibly a strange bug in file parsing means that JoinItems get added to Tables.
                //Condition below stops this happening.
                if (!string.IsNullOrWhiteSpace(item.AsText) && item.OwnerJoinItem == null)
                {
                    SqlTable sqlTable = new SqlTable(item, this);
                    Tables.Add(sqlTable);
                }
            }
            #endregion

            #region Add columns
            // Columns go into both Columns and ChildItems with this statement as parent; the other
            // lists are not mirrored into ChildItems.
            foreach (gudusoft.gsqlparser.TLzField item in selectStatement.Fields)
            {
                SqlColumn col = new SqlColumn(item);
                col.ParentObject = this;
                Columns.Add(col);
                ChildItems.Add(col);
            }
            #endregion

            #region Add filters
            if (selectStatement.WhereClause != null)
            {
                List<SqlObject> filters = new List<SqlObject>();
                // If every part of the WHERE clause is an AND-joined simple equality, each becomes
                // its own SqlFilter; for example "a.x = 1 AND b.y = c.y" gives two filters.
                if (IterateCustomExpression(selectStatement.WhereClause, filters))
                {
                    foreach (SqlObject item in filters)
                        Filters.Add(new SqlFilter(item));
                }
                else
                {
                    // Otherwise a single SqlFilter wraps a SqlObject named by the whole WHERE
                    // text, such as "a.x = 1 OR b.y = 2", so that clause stays one unit.
                    Filters.Add(new SqlFilter(new SqlObject(selectStatement.WhereClause.AsText)));
                }
            }
            #endregion

            #region Add sorting
            if (selectStatement.SortClause != null)
            {
                foreach (TLzOrderBy item in selectStatement.SortClause)
                {
                    SqlOrderByItem orderByItem = new SqlOrderByItem(item);
                    orderByItem.ParentObject = this;
                    Sorting.Add(orderByItem);
                }
            }
            #endregion

            #region Add grouping
            if (selectStatement.GroupbyClause != null)
            {
                // Each group item is wrapped and parented to this statement in source order.
                for (int i = 0; i < selectStatement.GroupbyClause.GroupItems.Count(); i++)
                {
                    SqlGroupByItem sqlGroupByItem = new SqlGroupByItem(selectStatement.GroupbyClause.GroupItems[i] as gudusoft.gsqlparser.TLzGroupByItem);
                    sqlGroupByItem.ParentObject = this;
                    Grouping.Add(sqlGroupByItem);
                }
            }
            #endregion

            #region Add columns to tables
            // Walks every join condition of every table. For each column operand it resolves the
            // owner table if unset, then adds the column there unless the table already has a
            // child with that Name. Unlike SqlJoin.AddJoinQual, the column is not reparented here.
            foreach (SqlTable item in Tables)
            {
                if (item.JoinItems != null)
                {
                    foreach (SqlJoin join in item.JoinItems)
                        foreach (var joinqual in join.JoinQual)
                            if (joinqual is General.SqlObjects.SqlCondition)
                            {
                                foreach (var operand in new List<SqlObject> { (joinqual as General.SqlObjects.SqlCondition).operatorLeft, (joinqual as General.SqlObjects.SqlCondition).operatorRight })
                                {
                                    if (operand is SqlColumn)
                                    {
                                        SqlColumn col = operand as SqlColumn;
                                        if (col.OwnerTable == null)
                                            col.SetOwnerTable();
                                        if (col.OwnerTable != null && !col.OwnerTable.ChildItems.Any(x => x.Name == col.Name))
                                            col.OwnerTable.AddColumn(col);                                                                                
                                    }
                                }
                            }
                }
            }
            #endregion
        }

        public SqlSelectStatement() 
        {
            Tables = new List<SqlTable>();
            Columns = new List<SqlColumn>();
            Filters = new List<SqlObject>();
            Grouping = new List<SqlObject>();
            Sorting = new List<SqlObject>();
        }

        /// <summary>
        /// Builds a new MSSQL select in this order: tables, columns, WHERE, ORDER BY, GROUP BY.
        /// </summary>
        protected override global::gudusoft.gsqlparser.TLzComponent CreateActualObject()
        {
            var actualStatement = new TSelectSqlStatement(TDbVendor.DbVMssql);
            string filters = string.Empty;
            foreach (var item in Tables)
            {
                actualStatement.Tables.Add(item.ActualStatement as gudusoft.gsqlparser.TLzTable);
            }
            foreach (var item in Columns)
            {
                actualStatement.Fields.Add(item.ActualStatement as gudusoft.gsqlparser.TLzField);
            }
            filters = string.Empty;
            if (Filters != null && Filters.Count > 0)
            {
                // Filter conditions are joined with AND, so each filter's Name (its condition
                // text; a filter's Text is not set) holds one condition without a connecting
                // operator.
                filters = Filters.Select(x => x.Name).Aggregate((current, next) => current + " AND " + next);
                // The WHERE clause is created from the combined text, not from the filters' own
                // parser objects.
                gudusoft.gsqlparser.TLzCustomExpression exp = new gudusoft.gsqlparser.TLzCustomExpression(actualStatement, TDbVendor.DbVMssql, filters);
                actualStatement.WhereClause = exp;
            }
            if (Sorting != null)
            {
                foreach (var item in Sorting)
                {
                    actualStatement.SortClause.Add(item.ActualStatement as gudusoft.gsqlparser.TLzOrderBy);
                }
            }
            if (Grouping != null)
            {
                foreach (var item in Grouping)
                {
                    gudusoft.gsqlparser.TLzGroupByItem groupByItem = new gudusoft.gsqlparser.TLzGroupByItem(actualStatement.GroupbyClause);
                    // Group items are rebuilt from each item's Text rather than from a cached
                    // parser object, so changing Text changes the rebuilt GROUP BY.
                    groupByItem.AsText = item.Text;
                    actualStatement.GroupbyClause.GroupItems.Add(groupByItem);
                }
            }
            return actualStatement;
        }

        #region Properties
        /// <summary>
        /// Both constructors set these to empty lists. A null Sorting or Grouping is skipped by
        /// CreateActualObject, but a null Tables or Columns makes its loop throw.
        /// </summary>
        public List<SqlTable> Tables { get; set; }
        public List<SqlColumn> Columns { get; set; }
        public List<SqlObject> Filters { get; set; }
        public List<SqlObject> Sorting { get; set; }
        public List<SqlObject> Grouping { get; set; }
        #endregion
    }
}
