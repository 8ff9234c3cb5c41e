/*
 * Checks how ProcessSingleStep.ProcesStep sends each step of a ProcessExecutionPlan to the
 * connector of its database, and how ProcessStage waits for its financial dimension fetch.
 * Recorder instances stand for the warehouse and snapshot connectors and the logger and keep each
 * call with its arguments. The Procedures helper reads the recorded ExecuteStoredProcedure calls,
 * so the tests can compare which procedures each connector got and in what order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Module.Classes.ProcessFlow;
using RenveRex.Service.Process;
using RenveRex.Tests.Updates;
using RenveRex.Utility.LoggerService;
using Xunit;

namespace RenveRex.Tests.Services
{
    public class ProcessStepTests
    {
        [Fact]
        public void StandardAndCustomProceduresRunOnTheConnectorOfTheirDatabase()
        {
            // The steps as the process flow writes them: module procedures, then the custom ones of the folders.
            var plan = new ProcessExecutionPlan();
            // DBType.Dwh_Snapshot is the value the test expects to route this procedure to the
            // snapshot connector.
            plan.AddNewSnapshotStep("Customer", new ScriptType { ScriptName = "[snapshot].[Customer]" }, "Customer", EModuleType.Snapshot.ToString(), SqlType.Standard, DBType.Dwh_Snapshot, false);
            // DBType.Dwh routes this procedure to the data warehouse connector.
            plan.AddNewStep("DropFactIndexes", new ScriptType { ScriptName = "[setup].[DropFactIndexes]", ModuleType = "FactDropConstraintIndex" }, "FactDropConstraintIndex", SqlType.Standard, DBType.Dwh, EModuleType.Fact.ToString(), false);
            // Each custom folder step is keyed by its script file and lists the procedures that
            // file holds; snapshot and fact steps end up on different connectors.
            plan.AddSnapshotSteps(new Dictionary<string, List<string>> { { "snap.sql", new List<string> { "[custom].[Snap]" } } });
            plan.AddFactSteps(new Dictionary<string, List<string>> { { "fact.sql", new List<string> { "[custom].[Sales]" } } });
            var dwh = new Recorder<IDataWarehouseConnector>(true);
            var snapshot = new Recorder<ISnapshotDatabaseConnector>(true);

            // Steps run in the plan's order, each through a new ProcessSingleStep, so the recorded
            // call order follows plan.Steps.
            foreach (var step in plan.Steps)
                Assert.True(Processing().ProcesStep(step, dwh.Instance, snapshot.Instance));

            // Each connector sees its module procedure before the custom one, and neither sees the
            // other database's procedures.
            Assert.Equal(new[] { "[setup].[DropFactIndexes]", "[custom].[Sales]" }, Procedures(dwh));
            Assert.Equal(new[] { "[snapshot].[Customer]", "[custom].[Snap]" }, Procedures(snapshot));
            Assert.All(plan.Steps, s => Assert.True(s.IsExecuted));
        }

        [Fact]
        public void AProcedureTheConnectorRefusesLeavesTheStepNotExecuted()
        {
            var step = new ProcessExecutionPlan().AddNewStep("Sales", new ScriptType { ScriptName = "[dwh].[Sales]" }, "Sales", SqlType.Standard, DBType.Dwh, EModuleType.Fact.ToString(), false);
            // Setting IsExecuted first shows that a refused step clears the flag rather than just
            // leaving it unset.
            step.IsExecuted = true;

            // The warehouse Recorder is built with false, and the test expects this refusal to
            // come back as a false result.
            Assert.False(Processing().ProcesStep(step, new Recorder<IDataWarehouseConnector>(false).Instance, new Recorder<ISnapshotDatabaseConnector>(true).Instance));
            Assert.False(step.IsExecuted);
        }

        [Fact]
        public void TheStageLoadWaitsForTheFinancialDimensionFetchBeforeItGoesOn()
        {
            // The fetch ends after the stage load has come to wait for it; its (empty) answer is
            // handled before the call returns, while the stage's connector is still open.
            var logger = new Recorder<ILoggerService>(true);
            // The nested fetch result type is non-public, so the list and TaskCompletionSource
            // types are built by reflection.
            var listType = typeof(List<>).MakeGenericType(typeof(ProcessStage).GetNestedType("DatasourceFinancialDimensionData", BindingFlags.NonPublic));
            var fetch = Activator.CreateInstance(typeof(TaskCompletionSource<>).MakeGenericType(listType));
            // Completing after 300 ms means the private method is already waiting when the null
            // result arrives.
            Task.Delay(300).ContinueWith(t => fetch.GetType().GetMethod("SetResult").Invoke(fetch, new object[] { null }));

            typeof(ProcessStage).GetMethod("InitDBFinancialDimensionsFromTaskResult", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new ProcessStage(null, null, logger.Instance, null), new[] { fetch.GetType().GetProperty("Task").GetValue(fetch) });

            // WARNING_100 is already logged once Invoke returns, which shows the null answer was
            // handled before the method returned.
            Assert.Contains(logger.Calls.ToList(), c => c.MethodName == nameof(ILoggerService.LogWarning) && (string)c.Args[0] == "WARNING_100");
        }

        private static ProcessSingleStep Processing()
        {
            return new ProcessSingleStep(null, null, new Recorder<ILoggerService>(true).Instance, null);
        }

        /// <summary>
        /// Keeps only ExecuteStoredProcedure calls and takes their first argument, the procedure
        /// name.
        /// </summary>
        private static string[] Procedures<T>(Recorder<T> connector) =>
            connector.Calls.Where(c => c.MethodName == nameof(IRelationalConnector.ExecuteStoredProcedure)).Select(c => (string)c.Args[0]).ToArray();
    }
}
