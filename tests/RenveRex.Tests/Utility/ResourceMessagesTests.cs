using RenveRex.Utility;
using Xunit;

namespace RenveRex.Tests.Utility
{
    // MessageService's offline texts, read as it reads them (its LogMessage types need WPF's Color, absent under Mono).
    public class ResourceMessagesTests
    {
        [Fact]
        public void ErrorAndWarningTextsComeFromTheResourcesAndMissingTextsAreEmpty()
        {
            Assert.Equal("Monitoring Task/s failure on {0} [{1}]", ResourceMessages.Message("ERROR_100", "ERROR"));
            Assert.Equal("Active connection does not exist!", ResourceMessages.Message("WARNING_1", "WARNING"));
            Assert.Equal("", ResourceMessages.MessageExplanation("ERROR_100", "REASON"));
            Assert.Equal("", ResourceMessages.MessageExplanation("ERROR_100", "RESOLUTION"));
            Assert.Equal("", ResourceMessages.Message("INFO_1", "INFO"));
        }
    }
}
