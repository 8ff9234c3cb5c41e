/*
 * Wraps one GROUP BY item. Its raw text is kept, and its Name is that text with "GROUP BY " in
 * front.
 */
using gudusoft.gsqlparser;

namespace RenveRex.Model.SqlObjects
{
    public class SqlGroupByItem : SqlObject
    {
        public SqlGroupByItem()
        {

        }
        /// <summary>
        /// Text "t.Region" gives the name "GROUP BY t.Region". GroupByItemName and Column are not
        /// set here.
        /// </summary>
        public SqlGroupByItem(TLzGroupByItem item) : base(item)
        {
            this.text = item.AsText;
            Name = item.AsText;
            Name = "GROUP BY " + Name;
        }
        public string GroupByItemName { get; set; }

        public SqlColumn Column { get; set; }
        public string DisplayName { get
            {
                return Name;
            } }
    }
}
