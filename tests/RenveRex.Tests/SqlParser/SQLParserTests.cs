using System;
using System.Linq;
using gudusoft.gsqlparser;
using RenveRex.Model.General;
using RenveRex.Model.General.DevelopmentWizard;
using RenveRex.Model.General.SqlObjects;
using RenveRex.Model.SqlObjects;
using Xunit;

namespace RenveRex.Tests.SqlParser
{
    public class SQLParserTests
    {
        [Fact]
        public void ParseSql_gives_the_tables_joins_and_columns_of_a_select()
        {
            var parser = new SQLParser();
            var tree = parser.ParseSql(
                "SELECT c.No AS CustomerNo, [c].[Name], Total = ISNULL(s.Amount, 0) " +
                "FROM stage.Customer c LEFT OUTER JOIN stage.Sales s ON s.CustomerNo = c.No AND s.CompanyID = c.CompanyID " +
                "WHERE c.Blocked = 0 ORDER BY c.Name DESC").ToList();

            var select = Assert.IsType<SqlSelectStatement>(Assert.Single(tree));
            var customer = Assert.Single(select.Tables);
            Assert.Equal(new[] { "stage", "Customer", "c" }, new[] { customer.TablePrefix, customer.Name, customer.TableAlias });
            // the columns the select and the join conditions use
            Assert.Equal(new[] { "No", "Name", "CompanyID" }, customer.ChildItems.Select(x => x.Name));

            var join = Assert.Single(customer.JoinItems);
            Assert.Equal(SqlJoinType.Left, join.JoinType);
            Assert.Equal("Sales", join.JoinItemTable.Name);
            Assert.Equal(new[] { "s.CustomerNo = c.No", "s.CompanyID = c.CompanyID" },
                join.JoinQual.Cast<SqlCondition>().Select(x => x.Name));

            Assert.Equal(new[] { "CustomerNo", "Name", "Total" }, select.Columns.Select(x => x.DisplayName));
            Assert.Equal("c", select.Columns[1].FieldPrefix);
            Assert.Same(customer, select.Columns[0].OwnerTable);
            Assert.Equal("c.Blocked = 0", select.Filters.Single().Name);
            Assert.Equal(SqlOrderType.desc, ((SqlOrderByItem)select.Sorting.Single()).OrdderType);
        }

        [Fact]
        public void ParseSql_returns_null_for_sql_that_does_not_parse()
        {
            Assert.Null(new SQLParser().ParseSql("SELECT FROM WHERE"));
        }

        [Fact]
        public void RebuildSql_drops_a_removed_table_from_the_select()
        {
            var parser = new SQLParser();
            var select = (SqlSelectStatement)parser.ParseSql("SELECT a.X, b.Y FROM dbo.A a, dbo.B b").Single();

            string sql = parser.RebuildSql(new SqlObject[] { select.Tables[1] });

            Assert.Equal("SELECT a.X, b.Y FROM dbo.A a", sql);
        }
    
        [Fact]
        public void CustomDimStatement_rebuilds_the_view_script_with_a_column_added_to_its_select()
        {
            var view = new CustomDimStatement();
            Assert.True(view.Load("IF OBJECT_ID('dbo.vDim') IS NOT NULL DROP VIEW dbo.vDim\r\nGO\r\n" +
                "CREATE VIEW dbo.vDim AS SELECT c.No AS CustomerNo FROM stage.Customer c"));
            var select = (SqlSelectStatement)((SqlCreateView)view.SqlTree[2]).SubQuery;

            // as the development wizard adds a calculated column to the view
            var column = new SqlColumn { ParentObject = select, FieldAlias = "Region", FieldExpr = new SqlCustomExpression("ISNULL(c.Region, 'N/A')") };
            column.Text = column.FieldAlias + " = " + column.FieldExpr.Text;
            column.RegenerateStatement();
            ((TSelectSqlStatement)select.ActualStatement).Fields.Add((TLzField)column.ActualStatement);

            Assert.Equal("IF OBJECT_ID('dbo.vDim') IS NOT NULL DROP VIEW dbo.vDim" + Environment.NewLine + "GO" + Environment.NewLine +
                "CREATE VIEW dbo.vDim AS SELECT c.No AS CustomerNo, Region = ISNULL(c.Region, 'N/A') FROM stage.Customer c", view.GetRebuiltScript());
        }
    }
}
