/*
 * Checks SQLParser.ParseSql. A single SELECT that uses three column alias forms, bracketed names,
 * a two-condition LEFT OUTER JOIN, WHERE and ORDER BY DESC must parse into one SqlSelectStatement.
 * The test then checks its tables, join, columns, filter and sort. Text that does not parse yields
 * null rather than an exception.
 */
using System.Linq;
using RenveRex.Model.General;
using RenveRex.Model.General.SqlObjects;
using RenveRex.Model.SqlObjects;
using Xunit;

namespace RenveRex.Tests.SqlParser
{
    public class SQLParserTests
    {
        [Fact]
        public void ParseSqlGivesTheTablesJoinsAndColumnsOfASelect()
        {
            var parser = new SQLParser();
            // The columns use three alias forms: AS, no alias on a bracketed name, and the Total =
            // assignment.
            var tree = parser.ParseSql(
                "SELECT c.No AS CustomerNo, [c].[Name], Total = ISNULL(s.Amount, 0) " +
                "FROM stage.Customer c LEFT OUTER JOIN stage.Sales s ON s.CustomerNo = c.No AND s.CompanyID = c.CompanyID " +
                "WHERE c.Blocked = 0 ORDER BY c.Name DESC").ToList();

            var select = Assert.IsType<SqlSelectStatement>(Assert.Single(tree));
            var customer = Assert.Single(select.Tables);
            // The schema goes to TablePrefix and the alias to TableAlias.
            Assert.Equal(new[] { "stage", "Customer", "c" }, new[] { customer.TablePrefix, customer.Name, customer.TableAlias });
            // the columns the select and the join conditions use
            Assert.Equal(new[] { "No", "Name", "CompanyID" }, customer.ChildItems.Select(x => x.Name));

            // Sales is nested under Customer's JoinItems, which is why select.Tables holds a
            // single table.
            var join = Assert.Single(customer.JoinItems);
            Assert.Equal(SqlJoinType.Left, join.JoinType);
            Assert.Equal("Sales", join.JoinItemTable.Name);
            // The AND splits the ON clause into two conditions, kept in source order.
            Assert.Equal(new[] { "s.CustomerNo = c.No", "s.CompanyID = c.CompanyID" },
                join.JoinQual.Cast<SqlCondition>().Select(x => x.Name));

            // Without an alias, [c].[Name] displays as Name, with its brackets dropped.
            Assert.Equal(new[] { "CustomerNo", "Name", "Total" }, select.Columns.Select(x => x.DisplayName));
            Assert.Equal("c", select.Columns[1].FieldPrefix);
            // The c prefix resolves the column to the same table object that the parser placed in
            // Tables.
            Assert.Same(customer, select.Columns[0].OwnerTable);
            Assert.Equal("c.Blocked = 0", select.Filters.Single().Name);
            Assert.Equal(SqlOrderType.desc, ((SqlOrderByItem)select.Sorting.Single()).OrdderType);
        }

        [Fact]
        public void ParseSqlReturnsNullForSqlThatDoesNotParse()
        {
            Assert.Null(new SQLParser().ParseSql("SELECT FROM WHERE"));
        }
    }
}
