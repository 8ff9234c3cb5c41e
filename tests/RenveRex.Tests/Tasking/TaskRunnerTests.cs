/*
 * Runs TaskRunner steps in the background and checks two things. A chained step must get the same
 * cancellation token object as the first step. A throw in the first of three steps must reach the
 * fault callback exactly once and never the cancel callback.
 */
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
            runner.AddQueue(ct => { first = ct; });
            runner.AddQueue(ct => { second = ct; done.Set(); });

            runner.Run(false);

            // The timeout makes the test fail instead of hanging if the second step never runs.
            Assert.True(done.Wait(5000));
            Assert.IsType<BI4CancellationToken>(second);
            Assert.Same(first, second);
        }

        [Fact]
        public void AFaultInTheFirstOfThreeStepsIsReportedOnceAndNotAsCancellation()
        {
            int faults = 0, cancels = 0;
            // Counters use Interlocked because the callbacks may run on worker threads.
            var runner = new TaskRunner(null, x => { }, x => Interlocked.Increment(ref cancels), x => Interlocked.Increment(ref faults));
            runner.AddQueue(ct => { throw new System.InvalidOperationException("step 1"); });
            runner.AddQueue(ct => { });
            runner.AddQueue(ct => { });

            runner.Run(false);

            Assert.True(SpinWait.SpinUntil(() => !runner.IsExecuting && faults == 1, 5000));
            // The extra wait gives any late duplicate report time to arrive before the counts are
            // checked.
            Thread.Sleep(500);
            Assert.Equal(1, faults);
            Assert.Equal(0, cancels);
        }
    }
}
