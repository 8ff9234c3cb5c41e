using System.Reflection;
using RenveRex.SqlConnector.Database.AgentJob;
using Xunit;

namespace RenveRex.Tests.Connectors
{
    public class SqlAgentJobTests
    {
        // SqlAgentJobManager builds the job on the server as it goes (server.JobServer reads the server's
        // edition; Job.Create runs before the step and schedule exist), so without a server only the quoting
        // of the step's command-line arguments can be driven: instance path and flow stay one argument each.
        [Fact]
        public void JobStepArgumentsKeepQuotesAndTrailingBackslashesInsideTheirOwnArgument()
        {
            var escape = typeof(SqlAgentJobManager).GetMethod("EscapeCommandArgument", BindingFlags.NonPublic | BindingFlags.Static);
            string Escape(string value) => (string)escape.Invoke(null, new object[] { value });

            Assert.Equal(@"C:\Instances\Sales\\", Escape(@"C:\Instances\Sales\"));
            Assert.Equal(@"Nightly \""full\"" a\\\""b", Escape(@"Nightly ""full"" a\""b"));
        }
    }
}
