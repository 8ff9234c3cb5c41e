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
        [Fact]
        public void TheCrmWindowsSynapseTestReportsTheServerAndTheLakeEachInItsOwnResult()
        {
            var credentials = new DbScripts.SynapseCredentials { DataLakeAccount = "", DataLakeBlobKey = "", DataLakeContainer = "lake" };

            var results = DbScripts.TestSynapseConnection("Data Source=localhost,1;Connect Timeout=1;User ID=admin;Password=x", "https://.dfs.core.windows.net/lake", credentials);

            Assert.Equal(new[] { "Synapse server", "Data lake" }, results.Select(r => r.Target));
            Assert.All(results, r => Assert.False(r.Success));
        }
    }
}
