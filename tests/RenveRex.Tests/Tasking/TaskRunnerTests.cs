using System.Threading;
using RenveRex.TaskNew;
using RenveRex.Tasking;
using Xunit;

namespace RenveRex.Tests.Tasking
{
    public class TaskRunnerTests
    {
        [Fact]
        public void AChainedStepReceivesTheCancellationTokenAsTheFirstStepDoes()
        {
            object first = null, second = null;
            var done = new ManualResetEventSlim();
            var runner = new TaskRunner();
            // Each step records the token it receives.
            runner.AddQueue(ct => { first = ct; });
            runner.AddQueue(ct => { second = ct; done.Set(); });

            runner.Run(false);

            Assert.True(done.Wait(5000));
            Assert.IsType<BI4CancellationToken>(second);
            // The chained step gets the very token object of the first step, not a new one.
            Assert.Same(first, second);
        }
    }
}
