/*
 * Wraps a CancellationTokenSource and adds a pause that blocks a step until Resume. A step calls
 * ThrowIfCancellationRequestedOrPause at points where it can stop: a cancel throws, and a pause
 * raises TasksPausedEvent and waits on a static ManualResetEventSlim. That event is shared by
 * every instance, so Resume on any instance releases the waiters of all of them.
 */
using System.Threading;


namespace RenveRex.Tasking
{
    public class BI4CancellationToken
    {
        private CancellationTokenSource cancellationTokenSource;
        public CancellationTokenSource CancellationTokenSource {
            get { return cancellationTokenSource; }
            set { cancellationTokenSource = value; }
        }

        public BI4CancellationToken(CancellationTokenSource cancellationTokenSource)
        {
            this.cancellationTokenSource = cancellationTokenSource;
        }

        /// <summary>
        /// Without a source the cancel checks do nothing and IsCancellationRequested is false, but
        /// Cancel and Token need a source set.
        /// </summary>
        public BI4CancellationToken()
        {
          
        }

        public void ThrowIfCancellationRequested()
        {
            if (cancellationTokenSource != null)
                cancellationTokenSource.Token.ThrowIfCancellationRequested();
        }
        public void ThrowIfCancellationRequestedOrPause()
        {
            if (cancellationTokenSource!=null)
               cancellationTokenSource.Token.ThrowIfCancellationRequested();

            // Cancel is checked only before the pause; a cancel that comes during the pause ends
            // the wait with OperationCanceledException.
            if (IsInPause)
            { 
                Wait();
            }
        }
        public  event TaskNew.TaskExecutionHandler TasksPausedEvent = null;
        public void Wait()
        {
            if (IsInPause)
            {
                if (TasksPausedEvent != null)
                    TasksPausedEvent();
                
                // Blocks until Resume sets the shared event; a cancelled token ends the wait by
                // throwing OperationCanceledException. Without a source the wait is not cancellable.
                mres.Wait(cancellationTokenSource != null ? cancellationTokenSource.Token : CancellationToken.None);
            }
        }
        public void Pause()
        {
            // The event is reset before the flag is set, so a step that sees IsInPause finds the
            // event unsignalled and blocks.
            mres.Reset();
            IsInPause = true;
        }
        public void Resume()
        {
            // The event is set first, so a step that still sees the flag in the meantime returns
            // from Wait at once.
            mres.Set();
            IsInPause = false;
        }
        public void Cancel()
        {
            if (!cancellationTokenSource.IsCancellationRequested)
                cancellationTokenSource.Cancel();
        }

        public bool IsCancellationRequested
        {
            get { 
                if(cancellationTokenSource!=null)
                return cancellationTokenSource.IsCancellationRequested;
                else return false;
            }
        }

        public bool IsInPause { get; set; }
        public CancellationToken Token { get { return cancellationTokenSource.Token; } }

        static ManualResetEventSlim mres = new ManualResetEventSlim(false);
    }
}
