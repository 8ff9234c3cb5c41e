using CommandLine;
using RenveRex.Helpers;
using RenveRex.RoboticTests;
using Xunit;

namespace RenveRex.Tests.App
{
    public class CommandLineTests
    {
        // App starts robotic tests with four or more arguments, reads -t and -i through CommandLineOptions
        // and hands them to RoboticTestsHandler.Initialize; the GUI then starts in robotic mode.
        [Fact]
        public void RoboticTestStartParsesTheTestServerAndInstanceAloneAndSwitchesRoboticModeOn()
        {
            var parsed = Parser.Default.ParseArguments<CommandLineOptions>(new[] { "-t", "Data Source=127.0.0.1;Initial Catalog=RoboticTests", "-i", "BI4__AX" });
            var options = Assert.IsType<Parsed<CommandLineOptions>>(parsed).Value;

            RoboticTestsHandler.Initialize(options.RoboticTestServer, options.Instance);
            try
            {
                Assert.True(RoboticTestsHandler.IsRoboticMode);
                Assert.Equal("BI4 AX", RoboticTestsHandler.RoboticInstanceName);
            }
            finally
            {
                RoboticTestsHandler.Initialize(string.Empty, string.Empty);
            }
            Assert.False(RoboticTestsHandler.IsRoboticMode);
        }
    }
}
