using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenveRex.Model;
using RenveRex.Model.General.Database;
using RenveRex.Model.Nav;
using RenveRex.ADF.Model.Helpers.DB;
using Xunit;

namespace RenveRex.Tests.Services
{
    /// <summary>
    /// The warehouse's external tables over a Business Central source's data lake records, as the
    /// cloud tab's redeploy creates them (DbScripts).
    /// </summary>
    public class DataLakeScriptsTests
    {
        [Fact]
        public void TheExternalTableOfABcTableStandsInTheSourcesSchemaOverItsRecordsFolder()
        {
            var fields = new List<DbScripts.FieldData>
            {
                new DbScripts.FieldData(1, "No_", "Code", 20, true, "", ""),
                new DbScripts.FieldData(2, "Amount", "Decimal", 0, true, "", "")
            };

            string sql = DbScripts.CreateExternalTable(fields, "Customer", "CRONUS", "CRONUS", "G/L Entry", "32,16", 3, "15.0");

            Assert.Contains("[extbc_3].[CRONUS$Customer]", sql);
            Assert.Contains("/G_LEntry/", sql);
            Assert.Contains("[No_] [nvarchar](20)", sql);
            Assert.Contains("[Amount][Decimal](32,16)", sql);
        }

        /// <summary>
        /// The cloud tab's "Init data lake" (InitializeDataLake): an install the source cannot start
        /// is thrown with the install's error, not returned unseen; here the lake key is no key, so
        /// no upload token is made.
        /// </summary>
        [Fact]
        public async Task AnInitialInstallThatFailsIsThrownToTheCloudTab()
        {
            var ds = new DatabaseDataSource { IsCloudSource = true, CloudDataSourceID = 2 };
            ds.ADF = new DatabaseADF { TokenType = GetTokenType.ClientSecret, ADFAccountName = "lake", ADFBlobKey = "no key", ADFContainerName = "bc" };
            var instance = new BI4NavInstance();
            instance.DataSources.Add(ds);

            var cause = Assert.ThrowsAny<Exception>(() => DbScripts.GetBlobUrlToken(ds.ADF));

            var error = await Assert.ThrowsAsync<Exception>(() => DbScripts.InitializeDataLake(ds, instance));

            Assert.Equal(cause.Message, error.Message);
        }
    }
}
