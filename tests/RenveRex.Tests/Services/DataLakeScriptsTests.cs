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

        // The incremental table over the modified records types a decimal as the full table does.
        [Fact]
        public void TheIncrementalTableTypesDecimalsWithTheStagePrecisionAsTheFullTable()
        {
            var fields = new List<DbScripts.FieldData> { new DbScripts.FieldData(2, "Amount", "Decimal", 12, true, "", "") };

            string sql = DbScripts.CreateExternalIncrementalTable(fields, "Customer", "CRONUS", "CRONUS", "Customer", "32,16", 3, "15.0");

            Assert.Contains("[Amount][Decimal](32,16)", sql);
        }

        /// <summary>
        /// The cloud tab's "Init data lake" (InitializeDataLake) fetches a fresh Business Central token
        /// before the install, as "Get permissions" does, instead of sending the token saved in the
        /// instance; a token that cannot be had (here the source holds no app registration secret) is thrown
        /// to the cloud tab, not returned unseen.
        /// </summary>
        [Fact]
        public async Task AnInitialInstallFetchesAFreshTokenFirstAndThrowsItsFailureToTheCloudTab()
        {
            var ds = new DatabaseDataSource { IsCloudSource = true, CloudDataSourceID = 2 };
            ds.ADF = new DatabaseADF { TokenType = GetTokenType.ClientSecret, BCAccessToken = "saved token", ADFAccountName = "lake", ADFBlobKey = "no key", ADFContainerName = "bc" };
            var instance = new BI4NavInstance();
            instance.DataSources.Add(ds);

            var error = await Assert.ThrowsAsync<Exception>(() => DbScripts.InitializeDataLake(ds, instance));

            Assert.Contains("clientSecret", error.Message);
        }
    }
}
