/*
 * Runs a job that throws through TaskNew.TaskFactory with every callback null and a recording
 * progress view, then requires that CloseProgress is still called.
 */
using System;
using System.Linq;
using System.Threading;
using RenveRex.Model.Interface;
using RenveRex.Tests.Updates;
using Xunit;

namespace RenveRex.Tests.Tasking
{
    public class TaskFactoryTests
    {
        [Fact]
        public void AFailedJobWithoutErrorCallbacksStillClosesTheProgress()
        {
            var progress = new Recorder<IProgressView>();

            new TaskNew.TaskFactory().Run<string>(s => { throw new InvalidOperationException(s); }, null, null, "failed", null, progress.Instance);

            // Polls for up to five seconds; ToList copies the calls first because the recorder may
            // be adding to its list from the job's thread.
            Assert.True(SpinWait.SpinUntil(() => progress.Calls.ToList().Any(c => c.MethodName == nameof(IProgressView.CloseProgress)), 5000));
        }
    }
}
