using RenveRex.Model;
using Xunit;

namespace RenveRex.Tests.ProcessDeploy
{
    /// <summary>
    /// The scheduled run (RenveRex.exe instance flow): ProcessService.SetProcessflow moves the IsSelected
    /// flag from the selected plan to the plan named on the command line, then the run's ProcessAll
    /// reloads the flows (LoadProcessFlows) and processes Instance.SelectedProcessExecutionPlan.
    /// SetProcessflow reads the instance through IGlobal, which Mono cannot load (casting any object to
    /// it crashes the runtime), so the flag is moved as it moves it; the reload and the selection the
    /// processing reads run as the run calls them.
    /// </summary>
    public class ProcessFlowSelectionTests
    {
        [Fact]
        public void TheReloadBeforeProcessingKeepsThePlanTheFlowNameFlaggedOverTheDefault()
        {
            var instance = new RalreTo();
            var stored = new ProcessExecutionPlan { PlanId = "RenveRex", IsDefault = true };
            var nightly = new ProcessExecutionPlan { PlanId = "Nightly" };
            instance.ProcessExecutionPlans.Add(stored);
            instance.ProcessExecutionPlans.Add(nightly);
            instance.LoadProcessFlows(false);
            Assert.Same(stored, instance.SelectedProcessExecutionPlan);

            instance.SelectedProcessExecutionPlan.IsSelected = false;
            nightly.IsSelected = true;
            instance.LoadProcessFlows(false);

            Assert.Same(nightly, instance.SelectedProcessExecutionPlan);
            Assert.False(stored.IsSelected);
        }
    }
}
