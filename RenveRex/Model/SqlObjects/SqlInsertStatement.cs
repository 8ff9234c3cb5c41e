/*
 * Mirrors a parsed INSERT as a tree of named groups and rebuilds a parser INSERT from that tree.
 * The constructor adds up to three children, "Fields", "SubQuery" and "Values". Each holds one
 * node per field, or the subquery's model statement. CreateActualObject reads those groups back
 * and copies their children's ActualStatement values into a new MSSQL INSERT, building each
 * child's parser object on demand.
 */
using System.Linq;

namespace RenveRex.Model.SqlObjects
{
    public class SqlInsertStatement : SqlStatement
    {
        public SqlInsertStatement(gudusoft.gsqlparser.TInsertSqlStatement insertStatement) : base(insertStatement)
        {
            if (insertStatement.Fields != null)
            {
                // Fields is added whenever the parsed list exists, even when it is empty, while
                // Values below needs at least one entry.
                SqlObject fields = new SqlObject("Fields");
                AddChild(fields);
                foreach (gudusoft.gsqlparser.TLzField item in insertStatement.Fields)
                {
                    fields.AddChild(new SqlObject(item));
                }
            }
            if (insertStatement.subquery != null)
            {
                SqlObject fields = new SqlObject("SubQuery");
                AddChild(fields);
                // CreateStatement chooses the model type, so a UNION subquery becomes a SqlUnion
                // node rather than a plain select.
                fields.AddChild(SqlStatement.CreateStatement(insertStatement.subquery));
            }
            if (insertStatement.Values != null && insertStatement.Values.Count() > 0)
            {
                SqlObject fields = new SqlObject("Values");
                AddChild(fields);
                foreach (gudusoft.gsqlparser.TLzField item in insertStatement.Values)
                {
                    fields.AddChild(new SqlObject(item));
                }
            }
        }
        public SqlInsertStatement()
        {
        }

        protected override gudusoft.gsqlparser.TLzComponent CreateActualObject()
        {
            // The rebuilt statement is created for the MSSQL vendor.
            var actualStatement = new gudusoft.gsqlparser.TInsertSqlStatement(gudusoft.gsqlparser.TDbVendor.DbVMssql);

            // Groups are found by exact Name, so renaming a group drops that part from the rebuilt
            // statement.
            var fields = ChildItems.FirstOrDefault(x => x.Name.Equals("Fields"));
            if (fields != null)
            {
                foreach (var item in fields.ChildItems)
                {
                    actualStatement.Fields.Add(item.ActualStatement as gudusoft.gsqlparser.TLzField);
                }
            }
            SqlObject subQuery = ChildItems.FirstOrDefault(x => x.Name.Equals("SubQuery"));
            if (subQuery != null)
            {
                // Only the group's first child is used, and the subquery is set only when that
                // child's ActualStatement is a select.
                var item = subQuery.ChildItems.FirstOrDefault();
                if (item != null)
                    actualStatement.subquery = item.ActualStatement as gudusoft.gsqlparser.TSelectSqlStatement;
            }

            SqlObject values = ChildItems.FirstOrDefault(x => x.Name.Equals("Values"));
            if (values != null)
            {
                foreach (var item in values.ChildItems)
                {
                    actualStatement.Values.Add(item.ActualStatement as gudusoft.gsqlparser.TLzField);
                }
            }

            return actualStatement;
        }
    }
}
