/*
 * Checks that a token built without a cancellation source blocks
 * ThrowIfCancellationRequestedOrPause while paused, and lets the worker finish once Resume is
 * called.
 */
using System.Threading;
using System.Threading.Tasks;
using RenveRex.Tasking;
using Xunit;

namespace RenveRex.Tests.Tasking
{
    public class BI4CancellationTokenTests
    {
        [Fact]
        public void ATokenWithoutSourceWaitsWhilePausedAndGoesOnAfterResume()
        {
            var token = new BI4CancellationToken();
            var paused = new ManualResetEventSlim();
            token.TasksPausedEvent += () => paused.Set();
            token.Pause();

            Task worker = Task.Run(() => token.ThrowIfCancellationRequestedOrPause());
            Assert.True(paused.Wait(5000));
            // Only checked after the pause signal, so the 200 ms timeout shows a worker still
            // blocked.
            Assert.False(worker.Wait(200));
            token.Resume();

            Assert.True(worker.Wait(5000));
        }
    }
}
