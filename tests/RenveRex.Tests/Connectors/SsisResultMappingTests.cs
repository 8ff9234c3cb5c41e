/*
 * Covers two SSIS result paths. In the first, the 2022 mapper turns a TaskHost's result and a
 * DtsError into the program's types. In the second, the 2017 connector loads a step's package from
 * its .dtsx file and executes it.
 */
using System.IO;
using Microsoft.SqlServer.Dts.Runtime;
using RenveRex.Model;
using RenveRex.Module.Classes.ProcessFlow;
using RenveRex.SSIS2022;
using RenveRex.Tests.Updates;
using RenveRex.Utility.LoggerService;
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

            // Completion maps to false and Success to true, so a task counts as executed only when
            // its result is Success.
            task.ExecutionResult = DTSExecResult.Completion;
            Assert.False(mapper.GetBI4TaskHost(task).ExecutionResult);
            task.ExecutionResult = DTSExecResult.Success;
            var mapped = mapper.GetBI4TaskHost(task);
            Assert.True(mapped.ExecutionResult);
            Assert.Equal("dbo_LoadSales", mapped.Name);

            // PackageName is taken from the second argument, and Source from the error's own
            // source.
            var error = mapper.GetBI4DtsError(new DtsError("dbo_LoadSales", "timeout"), package.Name);
            Assert.Equal("RenveRex_SSIS_Analysis", error.PackageName);
            Assert.Equal("dbo_LoadSales", error.Source);
        }

        [Fact]
        public void AStepPackageWithoutConnectionManagersIsRunFromItsFile()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            try
            {
                var child = new Package { Name = "LoadNotes" };
                // The child package has no connection managers and is saved as LoadNotes.dtsx, the
                // file that the step's Name refers to.
                new Application().SaveToXml(Path.Combine(folder, "LoadNotes.dtsx"), child, null);
                var step = new ProcessExecutionStep { Name = "LoadNotes.dtsx", SqlText = new ScriptType { ScriptName = "[dbo].[LoadNotes]" } };
                var ssis = new RenveRex.SSIS2017.SSIS2017(new RalreTo { InstancePath = folder }, new Recorder<ILoggerService>().Instance);

                var result = ssis.LoadPackageFromFileAndExecute(step, "localhost", "RenveRexDWH", folder);

                // The one task host reported is named after the package, LoadNotes, not after its
                // file.
                Assert.Equal("LoadNotes", Assert.Single(result.SSISTaskHosts).Name);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
