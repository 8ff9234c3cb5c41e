using System;
using System.Data.Common;
using System.Linq;
using RenveRex.ADF.Model.Helpers.DB;
using Xunit;

namespace RenveRex.Tests.Dialogs
{
    /// <summary>
    /// The logic beneath the data source windows. The window view models themselves hold WPF
    /// types, which Mono cannot load.
    /// </summary>
    public class DialogsTests
    {
        // The CRM window's Synapse test reports the server and the lake each with its own failure:
        // the refused SQL connection, and the storage account that is no account.
        [Fact]
        public void TheCrmWindowsSynapseTestReportsTheServerAndTheLakeEachWithItsOwnFailure()
        {
            var credentials = new DbScripts.SynapseCredentials { DataLakeAccount = "", DataLakeBlobKey = "", DataLakeContainer = "lake" };

            var results = DbScripts.TestSynapseConnection("Data Source=localhost,1;Connect Timeout=1;User ID=admin;Password=x", "https://.dfs.core.windows.net/lake", credentials);

            Assert.Equal(new[] { "Synapse server", "Data lake" }, results.Select(r => r.Target));
            Assert.IsAssignableFrom<DbException>(results[0].Exception);
            Assert.IsType<ArgumentException>(results[1].Exception);
            Assert.All(results, r => Assert.Equal("Can't connect!", r.GetShortMessage()));
        }
    }
}
