using Microsoft.SqlServer.Dts.Runtime;
using RenveRex.SSIS2022;
using Xunit;

namespace RenveRex.Tests.Connectors
{
    public class SsisResultMappingTests
    {
        [Fact]
        public void OnlyASucceededTaskCountsAsExecutedAndErrorsCarryThePackageName()
        {
            var package = new Package { Name = "RenveRex_SSIS_Analysis" };
            var task = (TaskHost)package.Executables.Add("STOCK:SQLTask");
            task.Name = "dbo_LoadSales";
            var mapper = new ObjectMapper2022();

            task.ExecutionResult = DTSExecResult.Completion;
            Assert.False(mapper.GetBI4TaskHost(task).ExecutionResult);
            task.ExecutionResult = DTSExecResult.Success;
            var mapped = mapper.GetBI4TaskHost(task);
            Assert.True(mapped.ExecutionResult);
            Assert.Equal("dbo_LoadSales", mapped.Name);

            var error = mapper.GetBI4DtsError(new DtsError("dbo_LoadSales", "timeout"), package.Name);
            Assert.Equal("RenveRex_SSIS_Analysis", error.PackageName);
            Assert.Equal("dbo_LoadSales", error.Source);
        }
    }
}
