using System.Linq;
using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Model.Interface;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.Nav;
using Xunit;

namespace RenveRex.Tests.Updates
{
    /// <summary>
    /// Updating the stage registers the module tables and columns the sources lack (the instance's
    /// dummy tables) in the warehouse's setup tables, once per data source the warehouse knows.
    /// </summary>
    public class DatabaseExceptionTests
    {
        [Fact]
        public void MissingModuleTablesAndColumnsAreRegisteredForEachKnownDataSource()
        {
            var instance = new BI4NavInstance { Name = "Demo" };
            instance.WarehouseDataSource = new DatabaseDataSource("dwh", "DemoDW", new DatabaseCredentials());
            instance.DataSources.Add(new NavDatabaseDataSource { ServerInstanceName = "nav1", DatabaseName = "CRONUS" });
            var table = new TableStructure { TableID = 50001, TableNameStage = "Cust'Ext", TableNameSql = "Cust'Ext" };
            table.Columns.Add(new ColumnStructure { ColumnID = "1", ColumnNameStage = "Code", Type = "nvarchar(20)" });
            instance.UpdateDummyTablesColumns(table);
            var dwh = new Recorder<IDataWarehouseConnector>(true);
            dwh.Answers[nameof(IDataWarehouseConnector.GetDataSourceID)] = (int?)7;
            dwh.Answers[nameof(IDataWarehouseConnector.GetDataSourceTableID)] = (int?)12;

            Assert.True(new AXDatabaseException(instance, dwh.Instance).InsertMissingModuleData());

            var sql = dwh.Calls.Where(c => c.MethodName == nameof(IRelationalConnector.ExecuteSqlQueryAndReturnFirstColumn)).Select(c => (string)c.Args[0]).ToList();
            Assert.Equal(2, sql.Count);
            Assert.StartsWith("INSERT INTO [DemoDW].[setup].[DataSourceTable]", sql[0]);
            Assert.Contains("VALUES (N'50001', N'7', N'Cust''Ext', NULL, N'Cust''Ext', N'0'", sql[0]);
            Assert.StartsWith("INSERT INTO [DemoDW].[setup].[DataSourceColumn]", sql[1]);
            Assert.Contains("VALUES (N'12', N'1', N'Code', N'Code', N'nvarchar(20)'", sql[1]);
            Assert.Equal(new object[] { "7", "Cust'Ext" }, dwh.Calls.Single(c => c.MethodName == nameof(IDataWarehouseConnector.GetDataSourceTableID)).Args);
        }
    }
}
