/*
 * Wraps one ORDER BY entry. It maps the parser sort type to SqlOrderType and keeps the sort
 * expression as a SqlColumn when it is a plain attribute, or as a SqlCustomExpression otherwise.
 * DisplayName renders the entry as ORDER BY text.
 */
namespace RenveRex.Model.SqlObjects
{
    public class SqlOrderByItem : SqlObject
    {
        public SqlOrderByItem(gudusoft.gsqlparser.TLzOrderBy orderbyitem) : base(orderbyitem)
        { 
            // The three checks are independent, and a sort type matching none of them leaves
            // OrdderType at its default.
            if (orderbyitem.SortType == gudusoft.gsqlparser.TLzSortType.slsAsc)
                OrdderType = SqlOrderType.asc;
            if (orderbyitem.SortType == gudusoft.gsqlparser.TLzSortType.slsDesc)
                OrdderType = SqlOrderType.desc;
            if (orderbyitem.SortType == gudusoft.gsqlparser.TLzSortType.slsNone)
                OrdderType = SqlOrderType.none;
            if (orderbyitem.SortExpr.lexpr is gudusoft.gsqlparser.TLz_Attr)
            {
                Column = new SqlColumn((orderbyitem.SortExpr.lexpr as gudusoft.gsqlparser.TLz_Attr).lastname);
                Column.FieldPrefix = (orderbyitem.SortExpr.lexpr as gudusoft.gsqlparser.TLz_Attr).firstname;
                // The column takes ParentObject as it stands during construction. Setting this
                // item's ParentObject later, as SqlSelectStatement does, does not update the
                // column.
                Column.ParentObject = ParentObject;                
                this.Name = orderbyitem.Name;
            }
            else
            {
                SortExpr = new SqlCustomExpression(orderbyitem.SortExpr);
                Name = SortExpr.Name;
            }
        }
        public SqlObject SortExpr { get; set; }
        public SqlColumn Column { get; set; }
        public SqlOrderType OrdderType { get; set; }
        /// <summary>
        /// Uses the column's display name when there is a column, else Name; for a sort expression
        /// named "x + 1" the result is "ORDER BY x + 1".
        /// </summary>
        public string DisplayName 
        { 
            get
            {
                string column = string.Empty;
                if (Column != null)
                    column = Column.DisplayName;
                else
                    column = Name;
                return "ORDER BY " + column;
            }
        }
    }
}
