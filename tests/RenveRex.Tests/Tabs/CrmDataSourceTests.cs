using System;
using System.IO;
using System.Linq;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Model.Nav;
using Xunit;

namespace RenveRex.Tests.Tabs
{
    /// <summary>
    /// The tables a CRM (Dataverse) data source gets from the model.json that Synapse Link writes to the
    /// lake (CRMDataSource.GetTablesFromJson, which the CRM tab's add calls on the file read from the lake):
    /// only entities with data files, numbered after the instance's CRM tables, each read over all the
    /// CSV files of its folder. The add itself reads the lake and gives the source a WPF colour, which
    /// cannot run here.
    /// </summary>
    public class CrmDataSourceTests
    {
        [Fact]
        public void TablesWithDataFilesAreReadFromTheModelFileAfterTheInstancesCrmTables()
        {
            var instance = new BI4NavInstance();
            var existing = new CRMDataSource { CRM_ID = 1 };
            existing.Tables.Add(new CRMTables { TableName = "contact", DataSourceTableID = 4 });
            instance.CRMDataSources.Add(existing);

            var tables = CRMDataSource.GetTablesFromJson(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tabs", "model.json")), instance);

            CRMTables account = Assert.Single(tables);
            Assert.Equal("account", account.TableName);
            Assert.Equal(5, account.DataSourceTableID);
            Assert.Equal("https://lake.dfs.core.windows.net/dataverse-org/account/*.csv", account.Location);
            Assert.Equal(new[] { "Id", "name", "revenue" }, account.Fields.Select(f => f.FieldName));
            Assert.Equal("SELECT * FROM OPENROWSET(BULK 'https://lake.dfs.core.windows.net/dataverse-org/account/*.csv',FORMAT = 'CSV',FIELDTERMINATOR = ',',ESCAPECHAR = '\"') " +
                "WITH ([Id] nvarchar(1000),[name] nvarchar(MAX),[revenue] decimal (32,6)) AS QUERYTABLE", account.TableQuery);
        }
    }
}
