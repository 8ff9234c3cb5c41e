using RenveRex.Model;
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
    }
}
