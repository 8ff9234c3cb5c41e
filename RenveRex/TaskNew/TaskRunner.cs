/*
 * Runs a sequence of actions as a chain of TPL tasks, with a progress view, completion, fault and
 * cancel callbacks, and cooperative cancel and pause. AddQueue builds the chain: the first call
 * creates the unstarted root task, and every later call hangs a continuation on the last task, so
 * each step runs only after the one before it ran to completion. Run attaches a final continuation
 * to the last step and then starts the root, so nothing executes before Run. Add and RunParallel
 * form a separate path that starts independent tasks at once and waits on all of them. Cancel and
 * Pause act on one BI4CancellationToken that the queued steps can receive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using System.Threading;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Tasking;



namespace RenveRex.TaskNew
{
    public class TaskRunner
    {
        private Action<object> onCompletedAction=null;
        private Action<object> onExceptionAction = null;
        private RenveRex.Model.Interface.IProgressView  progress = null;
        private Action<object> onCanceledAction=null;
        /// <summary>
        /// 0 until the cancel callback has run once, then 1; OnCanceled sets it atomically and
        /// nothing resets it.
        /// </summary>
        private int canceledReported = 0;
        private Task mainTask=null;
        /// <summary>
        /// Marks a scheduler that came from the fallback, so the getter tries the synchronization
        /// context again on the next read. Both fields are static and shared by every runner
        /// instance.
        /// </summary>
        private static bool isFromCurrent;
        private static TaskScheduler scheduler = null;
        private static TaskFactory factory;
        private BI4CancellationToken cancelationSource;

        public static TaskScheduler TaskScheduler
        {
            // FromCurrentSynchronizationContext throws InvalidOperationException when the calling
            // thread has no synchronization context, such as a thread pool thread, and
            // TaskScheduler.Current is used instead. The callbacks run on this scheduler, so
            // reading it on a UI thread puts them on that thread.
            get
            {
                if (scheduler != null && !isFromCurrent)
                    return scheduler;
                else
                {
                    try
                    {
                        scheduler = TaskScheduler.FromCurrentSynchronizationContext();
                        isFromCurrent = false;
                    }
                    catch (InvalidOperationException)
                    {
                        scheduler = TaskScheduler.Current;
                        isFromCurrent = true;
                    }
                    return scheduler;
                }
            }
            set { scheduler = value; }
        }

        public static TaskFactory Factory
        {
            get
            {
                if (factory == null)
                    factory = new TaskFactory();
                return factory;
            }
        }
        /// <summary>
        /// These events are static, so a subscriber hears every runner; only
        /// TaskCancelDatabaseExecution is per instance. The handlers take no arguments.
        /// </summary>
        public static event TaskExecutionHandler TasksCompletedEvent = null;
        public static event TaskExecutionHandler TasksStartedEvent = null;
        public static event TaskExecutionHandler TasksPauseRequestedEvent = null;
        public static event TaskExecutionHandler TasksResumedEvent = null;
        public static event TaskExecutionHandler TasksPausedEvent = null;
        public event TaskExecutionHandler TaskCancelDatabaseExecution = null;

        public bool IsExecuting {
            get { return isExec; }
            set { isExec = value; }
        }
               
        private bool isExec = false;
        List<Task> tasks;
        public TaskRunner(RenveRex.Model.Interface.IProgressView progress, Action<object> onCompletedAction, Action<object> onCanceledAction, Action<object> onExceptionAction)
        {
            cancelationSource = new BI4CancellationToken(new CancellationTokenSource());
            SetActionDelegates(onCompletedAction,onCanceledAction,onExceptionAction);
            this.progress = progress;
            tasks = new List<Task>();
        }

        /// <summary>
        /// A null argument leaves its field null, so the null checks in AddQueue and
        /// GetLastContinuation skip that callback.
        /// </summary>
        private void SetActionDelegates(Action<object> onCompletedAction, Action<object> onCanceledAction, Action<object> onExceptionAction)
        {
            if (onCompletedAction == null)
                onCompletedAction = c=> { };
                else
            this.onCompletedAction = onCompletedAction;
            if (onExceptionAction == null)
                onExceptionAction = c=> { };
                else
            this.onExceptionAction = onExceptionAction;
            if (onCanceledAction == null)
                onCanceledAction = c => { };
            else
            this.onCanceledAction = onCanceledAction;

        }

        /// <summary>
        /// Sets no callbacks, so around a run only the progress view and the events take part.
        /// </summary>
        public TaskRunner(RenveRex.Model.Interface.IProgressView progress) {
            cancelationSource = new BI4CancellationToken(new CancellationTokenSource());
            this.progress = progress;
            tasks = new List<Task>();
            
        }

        public TaskRunner()
        {
            cancelationSource = new BI4CancellationToken(new CancellationTokenSource());
            tasks = new List<Task>();
        }
        /// <summary>
        /// The root task is created but not started, since Run starts it. Each later step runs on
        /// the thread pool and only if the step before it ran to completion.
        /// </summary>
        public void AddQueue(Action task)
        {
            if(mainTask == null)
            {
                mainTask = new Task(task, cancelationSource.Token, TaskCreationOptions.None);
                tasks.Add(mainTask);
            }
            else
            {   
                // The continuation receives the previous task and ignores it.
                Action<Task> action = x => task(); 
                Task contin = tasks.Last().ContinueWith(action, cancelationSource.Token,
                    TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
                // The fault and cancel handlers hang on the previous step, so they see every
                // failure except in the last step, which GetLastContinuation handles. The steps
                // after a failure end cancelled too, so OnCanceled reports a cancel only once.
                if (onExceptionAction != null)
                    tasks.Last().ContinueWith(x => onExceptionAction(x.Exception.Flatten()), CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler);
                if (onCanceledAction != null)
                    tasks.Last().ContinueWith(OnCanceled, CancellationToken.None, TaskContinuationOptions.OnlyOnCanceled, TaskScheduler);
                tasks.Add(contin);
            }
        }
        /// <summary>
        /// param is bound when the step is queued, not when it runs.
        /// </summary>
        public void AddQueue<T>(Action<T> task, T param)
        {
            if (tasks !=null)
            {
                if (mainTask == null)
                {
                    Action action = () => task(param);
                    mainTask = new Task(action, cancelationSource.Token);
                    tasks.Add(mainTask);
                }
                else
                {
                    Action<Task> action = x => task(param);
                    Task contin = tasks.Last().ContinueWith(action, cancelationSource.Token,
                        TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
                    if (onExceptionAction != null)
                        tasks.Last().ContinueWith(x => onExceptionAction(x.Exception.Flatten()), CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler);
                    if (onCanceledAction != null)
                        tasks.Last().ContinueWith(OnCanceled, CancellationToken.None, TaskContinuationOptions.OnlyOnCanceled, TaskScheduler);
                    tasks.Add(contin);
                }
            }
        }
        public void AddQueue(Action<Object, Object> task, Object param2)
        {
            if (mainTask == null)
            {
                // Every step, first or chained, gets the BI4CancellationToken wrapper.
                Action action = () => task(cancelationSource, param2);
                mainTask = new Task(action, cancelationSource.Token);
                tasks.Add(mainTask);
            }
            else
            {
                Action<Task> action = (Task x) => { task(cancelationSource, param2); };
                Task contin = tasks.Last().ContinueWith(action, cancelationSource.Token,
                    TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
                if (onExceptionAction != null)
                    tasks.Last().ContinueWith(x => onExceptionAction(x.Exception.Flatten()), CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler);
                if (onCanceledAction != null)
                    tasks.Last().ContinueWith(OnCanceled, CancellationToken.None, TaskContinuationOptions.OnlyOnCanceled, TaskScheduler);
                tasks.Add(contin);
            }
        }
        /// <summary>
        /// The step gets the BI4CancellationToken wrapper. If it throws through that wrapper's
        /// checks, the exception carries the runner's own token, so the TPL marks the step Canceled
        /// rather than Faulted.
        /// </summary>
        public void AddQueue(Action<Object> task)
        {
            if(mainTask == null)
            {
                Action action = () => task(cancelationSource);
                mainTask = new Task(action, cancelationSource.Token);
                tasks.Add(mainTask);
            }
            else
            {
                Action<Task> action = (Task x) => { task(cancelationSource); };
                Task contin = tasks.Last().ContinueWith(action, cancelationSource.Token, 
                    TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
                if(onExceptionAction!=null)
                    tasks.Last().ContinueWith(x =>onExceptionAction(x.Exception.Flatten()), CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler);
                if (onCanceledAction != null)
                    tasks.Last().ContinueWith(OnCanceled, CancellationToken.None, TaskContinuationOptions.OnlyOnCanceled, TaskScheduler);
                tasks.Add(contin);
            }
        }

        /// <summary>
        /// Creates independent tasks with no token and no chaining, for RunParallel. They do not
        /// set mainTask.
        /// </summary>
        public void Add(Action task)
        {
            tasks.Add(new Task(task));
        }
        public void Add(Action<object> task, object param = null)
        {
            tasks.Add(new Task(() => task(param)));
        }

        /// <summary>
        /// At least one AddQueue call must come first: on an empty list Last throws, and with only
        /// Add tasks mainTask is null. The returned task is the root step only, so waiting on it
        /// waits neither for later steps nor for the callbacks. A second Run throws because the
        /// root is already started.
        /// </summary>
        public Task Run(bool fireEvents = true)
        {
            if (fireEvents) FireStartedEvent();
            IsExecuting = true;
            ShowProgress();
            GetLastContinuation(tasks.Last(), fireEvents);
            mainTask.Start(TaskScheduler.Default);
            return mainTask;
        }
        /// <summary>
        /// The parameter hides the tasks field. WaitAll throws AggregateException if any given task
        /// faulted or was cancelled, and returns at once when called with no arguments.
        /// </summary>
        public void Wait(params Task[] tasks)
        {
            Task.WaitAll(tasks);
        }

        private void ShowProgress()
        {
            if (progress != null)
                progress.ShowProgress();
        }
        private void CloseProgress()
        {
            if(progress!=null)
                progress.CloseProgress();
        }
               
        /// <summary>
        /// A step skipped after a fault or a cancel ends cancelled as well, so the cancel callback
        /// runs only when the run itself was cancelled, and only for the first such step.
        /// </summary>
        private void OnCanceled(Task x)
        {
            // The exchange lets only the first caller through, even when two cancel continuations
            // run on different threads.
            if (cancelationSource.IsCancellationRequested && Interlocked.Exchange(ref canceledReported, 1) == 0)
                onCanceledAction(x);
        }

        /// <summary>
        /// Runs whatever state the last task ends in. Example with steps A, B, C: if A faults, B
        /// and C end Canceled, so this sees Canceled, but OnCanceled reports nothing because no
        /// cancel was requested, and A's fault handler has already reported. If C itself faults,
        /// only this continuation reports it. IsExecuting is cleared and the progress view closed
        /// in every case.
        /// </summary>
        private Task GetLastContinuation(Task task, bool fireEvents = true)
        {
           return task.ContinueWith(x =>
            {
                if (x.Status == TaskStatus.Faulted)
                {
                    if (onExceptionAction != null)
                    {
                        onExceptionAction(x.Exception.Flatten());
                    }
                }
                if (x.Status == TaskStatus.Canceled)
                {
                    if (onCanceledAction != null)
                    {
                        OnCanceled(x);
                    }
                }
                if (x.Status == TaskStatus.RanToCompletion)
                {
                    if (onCompletedAction != null)
                    {
                        onCompletedAction(x);
                    }

                }
                if(fireEvents)
                FireCompletedEvent();

                IsExecuting = false;
                CloseProgress();
            }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler);
        }

        /// <summary>
        /// Every task in the list must be an unstarted one from Add, because a continuation from
        /// AddQueue throws on Start. With an empty list WhenAll completes at once and the completed
        /// callback runs. WhenAll ends Faulted if any task faulted, otherwise Canceled if any was
        /// cancelled.
        /// </summary>
        public void RunParallel()
        {
            FireStartedEvent();
            IsExecuting = true;
            ShowProgress();
            // The tasks start in no fixed order and end in any order, so the completion handling
            // waits on all collected tasks.
            Parallel.ForEach(tasks, current => {
                current.Start();
            });

            GetLastContinuation(Task.WhenAll(tasks));

        }

        /// <summary>
        /// Resume does not raise this event; callers do.
        /// </summary>
        public void FireResumedEvent()
        {
            if (TasksResumedEvent != null)
                TasksResumedEvent();
        }

        public void FireStartedEvent()
        {
            if (TasksStartedEvent != null)
                TasksStartedEvent();
        }

        /// <summary>
        /// Raises the pause-requested event. TasksPausedEvent is raised only once a step actually
        /// blocks.
        /// </summary>
        public void FirePausedEvent()
        {
            if (TasksPauseRequestedEvent != null)
                TasksPauseRequestedEvent();
        }

        public void FireCompletedEvent()
        {
            if (TasksCompletedEvent != null)
                TasksCompletedEvent();
        }
        private void FireCancelSQLCommandEvent()
        {
            if (TaskCancelDatabaseExecution != null)
                TaskCancelDatabaseExecution();
        }
        public bool IsInPause
        {
            get { return cancelationSource.IsInPause; }
        }
        /// <summary>
        /// The database event is raised before the token is cancelled, and the guard turns repeated
        /// calls into no-ops.
        /// </summary>
        public void Cancel()
        {
            if (!cancelationSource.IsCancellationRequested)
            {
                FireCancelSQLCommandEvent();
                cancelationSource.Cancel();
            }
        }
        public void Pause()
        {
            // The guard keeps the handler subscribed once per pause, and Resume unsubscribes it.
            if (!cancelationSource.IsCancellationRequested && !cancelationSource.IsInPause)
            {
                cancelationSource.TasksPausedEvent += cancelationSource_TasksPausedEvent;
                FireCancelSQLCommandEvent();
                cancelationSource.Pause();
            }
        }

        /// <summary>
        /// Called from BI4CancellationToken.Wait on the worker thread that is about to block, not
        /// on the callback scheduler.
        /// </summary>
        private void cancelationSource_TasksPausedEvent()
        {
            if (TasksPausedEvent != null)
                TasksPausedEvent();
        }
        public void Resume()
        {
            if (cancelationSource.IsInPause)
            {
                cancelationSource.TasksPausedEvent -= cancelationSource_TasksPausedEvent;
                cancelationSource.Resume();
            }
        }

        
    }
   

}
