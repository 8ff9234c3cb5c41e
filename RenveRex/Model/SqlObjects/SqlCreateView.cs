/*
 * Models a view by name, schema prefix and defining subquery, and can rebuild an MSSQL CREATE VIEW
 * from them. The parsing constructor takes the name and converts the subquery. The other
 * constructor starts from prefix and name only.
 */
using gudusoft.gsqlparser;



namespace RenveRex.Model.SqlObjects
{
    public class SqlCreateView : SqlStatement
    {
        string prefix;
        /// <summary>
        /// Does not set prefix, so FullName for a parsed view starts with ".".
        /// </summary>
        public SqlCreateView(TCreateViewSqlStatement createViewSqlStatement) : base(createViewSqlStatement)
        {
            name = createViewSqlStatement.ViewName;
            SqlStatement subQuery = SqlStatement.CreateStatement(createViewSqlStatement.SubQuery);
            SubQuery = subQuery;
        }
        /// <summary>
        /// SubQuery is left null and must be set before CreateActualObject runs.
        /// </summary>
        public SqlCreateView(string prefix, string name)
        {
            this.name = name;
            this.prefix = prefix;
        }
        /// <summary>
        /// The view name written back is Name alone, without the prefix. A subquery whose parser
        /// object is not a TSelectSqlStatement becomes null through the as cast.
        /// </summary>
        protected override TLzComponent CreateActualObject()
        {
            TCreateViewSqlStatement createViewSqlStatement = new TCreateViewSqlStatement(TDbVendor.DbVMssql);
            createViewSqlStatement.SubQuery = SubQuery.ActualStatement as TSelectSqlStatement;
            createViewSqlStatement.ViewName = Name;
            return createViewSqlStatement;
        }
        public SqlStatement SubQuery { get; set; }
        public string Prefix
        {
            get
            {
                return prefix;
            }
            set
            {
                prefix = value;
            }
        }
        /// <summary>
        /// Prefix "dbo" and name "vSales" give "dbo.vSales". A null prefix concatenates as empty
        /// and gives ".vSales".
        /// </summary>
        public string FullName { get
            {
                return prefix + "." + name;
            } }

    }
}
