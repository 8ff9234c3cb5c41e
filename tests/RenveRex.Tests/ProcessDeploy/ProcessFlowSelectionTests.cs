using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using RenveRex.Model;
using RenveRex.Service.Instance;
using RenveRex.Tests.Updates;
using RenveRex.Utility.Exceptions;
using Xunit;

namespace RenveRex.Tests.ProcessDeploy
{
    /// <summary>
    /// The unattended run opens the instance (LoadProcessFlows picks the stored plan), then
    /// ProcessService.SetProcessflow moves the IsSelected flag to the plan named on the command
    /// line, and the processing reads Instance.SelectedProcessExecutionPlan. ProcessService works on
    /// IGlobal, which names WPF's Window and cannot be stood in under Mono, so the flag is moved as
    /// SetProcessflow moves it and the plan is read where the processing reads it.
    /// </summary>
    public class ProcessFlowSelectionTests
    {
        [Fact]
        public void TheRunProcessesThePlanTheFlowNameFlagged()
        {
            var instance = new RalreTo();
            var stored = new ProcessExecutionPlan { PlanId = "RenveRex", IsDefault = true, IsSelected = true };
            var nightly = new ProcessExecutionPlan { PlanId = "Nightly" };
            instance.ProcessExecutionPlans.Add(stored);
            instance.ProcessExecutionPlans.Add(nightly);
            instance.LoadProcessFlows(false);

            stored.IsSelected = false;
            nightly.IsSelected = true;

            Assert.Same(nightly, instance.SelectedProcessExecutionPlan);
        }

        /// <summary>
        /// The deploy switches (-d, -dS, -dW, -dA) and AutoProcessWithDeploy run the flow given on the
        /// command line, as the process switches do: the run selects that plan before it deploys.
        /// The run reaches the instance through App (IGlobal), so it is built without its constructor
        /// and its open is refused once the entry has taken the flow.
        /// </summary>
        [Fact]
        public void TheDeployEntriesSelectTheFlowGivenOnTheCommandLine()
        {
            var entries = new Action<AutoProcessInstance>[] { r => r.DeployAll("Demo.bi4ax", "Nightly"), r => r.DeployStage("Demo.bi4ax", "Nightly"), r => r.DeployDWH("Demo.bi4ax", "Nightly"), r => r.DeploySSAS("Demo.bi4ax", "Nightly") };
            foreach (var entry in entries)
            {
                var run = (AutoProcessInstance)FormatterServices.GetUninitializedObject(typeof(AutoProcessInstance));
                var process = new Recorder<IProcessService>(true);
                Set(run, "instanceService", new Recorder<IRalreToService>(false).Instance);
                Set(run, "processService", new Lazy<IProcessService>(() => process.Instance));

                Assert.Equal("ERROR_186", Assert.Throws<BI4Exception>(() => entry(run)).Code);
                typeof(AutoProcessInstance).GetMethod("SetUpProcessFlowProperties", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(run, null);
                Assert.Equal("Nightly", process.Calls.Single(c => c.MethodName == nameof(IProcessService.SetProcessflow)).Args[0]);
            }
        }

        private static void Set(AutoProcessInstance run, string property, object value) =>
            typeof(AutoProcessInstance).GetProperty(property, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(run, value);
    }
}
