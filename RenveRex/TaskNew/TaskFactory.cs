/*
 * Runs a delegate on the thread pool and hands its outcome to caller callbacks on
 * TaskRunner.TaskScheduler. Started is raised on the calling thread before the job is queued, and
 * Completed is raised in the continuation. Each Run overload takes the same path: StartNew on
 * TaskScheduler.Default, then one continuation that checks the final status and calls either the
 * exception callback or the completion callback. Anything those callbacks throw is caught and
 * passed to onUnHandledActionException when that is given. The overloads differ only in whether
 * the job takes a parameter, returns a value or shows a progress view, while RunParallel starts
 * caller-built unstarted tasks and gathers their non-null results into one list.
 */
using RenveRex.Model.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RenveRex.TaskNew
{
    /// <summary>
    /// Starts work on the thread pool and reports the outcome through continuations on
    /// TaskRunner.TaskScheduler, normally the interface thread.
    /// </summary>
    public class TaskFactory
    {
        /// <summary>
        /// Started is raised synchronously on the thread that calls Run or RunParallel. Completed
        /// is raised inside the continuation, on whatever thread TaskRunner.TaskScheduler hands
        /// out.
        /// </summary>
        public  event TaskExecutionHandler TasksCompletedEvent = null;
        public  event TaskExecutionHandler TasksStartedEvent = null;

        private CancellationTokenSource cancelationSource;
      
        public TaskFactory()
        {
            cancelationSource  = new CancellationTokenSource();
          
        }
         /// <summary>
         /// Returns as soon as the job is queued. The caller never receives the Task, so the
         /// outcome is reported only through the callbacks and events.
         /// </summary>
         public  void Run( Action action, Action<object> completedAction, Action<object> onExceptionAction, Action<object> onUnHandledActionException = null) 
         {
             FireStartedEvent();
             // CancellationToken.None means a job started here can never end as Canceled, so only
             // Faulted and RanToCompletion are handled.
             Task.Factory.StartNew(action,
                  CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default)
                  .ContinueWith(x =>
                  {
                      // Completed is raised before the outcome callbacks, so listeners see it even
                      // when those callbacks throw.
                      FireCompletedEvent();
                      // The two status checks never both hold, so each run calls at most one of
                      // the fault path and the success path.
                      if (x.Status == TaskStatus.Faulted)
                      {
                          // Exceptions from the callbacks are routed to
                          // onUnHandledActionException; with that also null they are swallowed
                          // inside the continuation.
                          if (onExceptionAction != null)
                          {
                              try
                              {
                                  // Flatten lifts nested AggregateExceptions into one level. An
                                  // AggregateException wrapping another AggregateException that
                                  // holds an IOException becomes one AggregateException with the
                                  // IOException directly in InnerExceptions.
                                  onExceptionAction(x.Exception.Flatten());
                              }
                              catch (Exception ex)
                              {
                                  if (onUnHandledActionException != null)
                                      onUnHandledActionException(ex);
                              }
                          }
                          else if (onUnHandledActionException != null)
                              onUnHandledActionException(x.Exception.Flatten());
                      }
                      if (x.Status == TaskStatus.RanToCompletion)
                      {
                          // With completedAction null, a successful run is signalled only by the
                          // Completed event.
                          if (completedAction != null)
                          {
                              try
                              {
                                  // The parameterless action has no result, so null is passed.
                                  completedAction(null);
                              }
                              catch (Exception ex)
                              {
                                  if (onUnHandledActionException != null)
                                      onUnHandledActionException(ex);
                              }
                          }
                      }

                  }, CancellationToken.None, TaskContinuationOptions.None, TaskRunner.TaskScheduler);
         
         }
         /// <summary>
         /// Same flow as the parameterless Run, except that the job's return value is passed to
         /// completedAction.
         /// </summary>
         public  void Run<Tout>(Func<Tout> action, Action<Tout> completedAction, Action<object> onExceptionAction, Action<object> onUnHandledActionException = null)
         {
             FireStartedEvent();
             // StartNew with a Func yields a Task<Tout>, which is what gives the continuation a
             // typed Result to pass on.
             Task.Factory.StartNew(action,
                CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default)
                .ContinueWith(x =>
                {
                    FireCompletedEvent();
                    if (x.Status == TaskStatus.Faulted)
                    {
                        if (onExceptionAction != null)
                        {
                            try
                            {
                                onExceptionAction(x.Exception.Flatten());
                            }
                            catch (Exception ex)
                            {
                                if (onUnHandledActionException != null)
                                    onUnHandledActionException(ex);
                            }
                        }
                        else if (onUnHandledActionException != null)
                            onUnHandledActionException(x.Exception.Flatten());
                    }
                    if (x.Status == TaskStatus.RanToCompletion)
                    {
                        if (completedAction != null)
                        {
                            try
                            {
                                // Result is safe to read here because the status is
                                // RanToCompletion and it will not rethrow.
                                completedAction(x.Result);
                            }
                            catch (Exception ex)
                            {
                                if (onUnHandledActionException != null)
                                    onUnHandledActionException(ex);
                            }
                        }
                    }

                }, CancellationToken.None, TaskContinuationOptions.None, TaskRunner.TaskScheduler);
         }

         /// <summary>
         /// actionParam comes after the callbacks so that onUnHandledActionException can remain the
         /// optional last parameter.
         /// </summary>
         public void Run<Tin, Tout>(Func<Tin, Tout> action, Action<Tout> completedAction, Action<object> onExceptionAction, Tin actionParam, Action<object> onUnHandledActionException = null)
         {
             FireStartedEvent();
             // actionParam is captured by the closure and evaluated when the pool thread runs the
             // job.
             Task.Factory.StartNew<Tout>(() => action(actionParam),
                CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default)
                .ContinueWith(x =>
                {
                    FireCompletedEvent();
                    if (x.Status == TaskStatus.Faulted)
                    {
                        // When onExceptionAction is null, this overload passes x.Exception to
                        // onUnHandledActionException without flattening it, so nested
                        // AggregateExceptions keep their nesting there.
                        if (onExceptionAction != null)
                        {
                            try
                            {
                                onExceptionAction(x.Exception.Flatten());
                            }
                            catch (Exception ex)
                            {
                                if (onUnHandledActionException != null)
                                    onUnHandledActionException(ex);
                            }                       
                            
                        }
                        else if (onUnHandledActionException != null)
                            onUnHandledActionException(x.Exception);
                    }
                    if (x.Status == TaskStatus.RanToCompletion)
                    {
                        if (completedAction != null)
                        {
                            try
                            {
                                completedAction(x.Result);
                            }
                            catch (Exception ex)
                            {
                                if (onUnHandledActionException !=null)
                                onUnHandledActionException(ex);
                            }
                        }
                    }

                }, CancellationToken.None, TaskContinuationOptions.None, TaskRunner.TaskScheduler);
         }
         /// <summary>
         /// Action&lt;Tin&gt; returns nothing, so completedAction here takes no argument.
         /// </summary>
         public  void Run<Tin>(Action<Tin> action, Action completedAction, Action<object> onExceptionAction, Tin actionParam, Action<object> onUnHandledActionException = null, IProgressView progress = null) 
         {
             // If ShowProgress throws, the exception reaches the caller and the job is never
             // queued, so no Completed event follows the Started event already raised.
             FireStartedEvent();
             // Shown on the calling thread before the job starts, and closed in the continuation
             // after every outcome.
             if (progress != null)
                 progress.ShowProgress();
             // ShowProgress has already run on the calling thread at this point, and CloseProgress
             // runs on the scheduler thread, so the view is opened and closed on possibly
             // different threads.
             Task.Factory.StartNew(() => action(actionParam),
                  CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default)
                  .ContinueWith(x =>
                  {
                      FireCompletedEvent();
                      if (x.Status == TaskStatus.Faulted)
                      {
                          if (onExceptionAction != null)
                          {
                              try
                              {
                                  onExceptionAction(x.Exception.Flatten());
                              }
                              catch (Exception ex)
                              {
                                  if (onUnHandledActionException != null)
                                      onUnHandledActionException(ex);
                              }
                          }
                          else if (onUnHandledActionException != null)
                              onUnHandledActionException(x.Exception);
                      }
                      if (x.Status ==TaskStatus.RanToCompletion)
                      {
                          if (completedAction != null)
                          {
                              try
                              {
                                  // Because the job's outcome is known only here, closing the
                                  // progress view is deferred to the end of this continuation.
                                  completedAction();
                              }
                              catch (Exception ex) 
                              {
                                  if (onUnHandledActionException != null)
                                      onUnHandledActionException(ex);
                              }
                          }
                      }
                      // Runs after both callbacks, whose exceptions are caught, so the view closes
                      // even when they fail.
                      if(progress != null)
                          progress.CloseProgress();

                  }, CancellationToken.None, TaskContinuationOptions.None, TaskRunner.TaskScheduler);
         }
         /// <summary>
         /// Tasks must be created unstarted; Start throws InvalidOperationException on a task
         /// already started.
         /// </summary>
         public void RunParallel<TResult>(Action<List<TResult>> onCompletedAction, Action<object> onExceptionAction, Action<object> onUnHandledActionException = null, params Task<TResult>[] tasks)
         {
             // The list is filled only in the success branch of the single continuation, so
             // onCompletedAction receives it exactly once.
             List<TResult> results = new List<TResult>();
             FireStartedEvent();
             // The tasks are started one after another on the calling thread. An early task may
             // finish before later ones start, and WhenAll still covers it. With an empty array
             // the loop body never runs, so no continuation is attached and Completed never
             // follows Started.
             foreach (Task task in tasks)
             {
                 task.Start(TaskScheduler.Default);
                 // Once the last task is started, a single continuation watches all of them, so it
                 // fires only after every task has ended and reports the faults of any of them.
                 if (task == tasks.Last())
                    Task.WhenAll(tasks).ContinueWith(x =>
                     {
                         FireCompletedEvent();
                         // Faults from several tasks arrive together. For example, two failing
                         // tasks give one flattened AggregateException with two inner exceptions.
                         // Here a fault reaches only onExceptionAction, which receives nothing
                         // when it is null.
                         if (x.Status == TaskStatus.Faulted)
                         {
                             if (onExceptionAction != null)
                             {
                                 try
                                 {
                                     onExceptionAction(x.Exception.Flatten());
                                 }
                                 catch (Exception ex)
                                 {
                                     if (onUnHandledActionException != null)
                                         onUnHandledActionException(ex);
                                 }
                             }
                            
                         }
                         // If some task ends cancelled and none faulted, WhenAll ends Canceled, so
                         // neither branch runs and Completed fires only once, at the top.
                         if (x.Status == TaskStatus.RanToCompletion)
                         {
                             if (onCompletedAction != null)
                             {
                                 // Every task has run to completion here, so reading Result neither
                                 // blocks nor rethrows.
                                 foreach (Task<TResult> item in tasks)
                                 {
                                     // Null results are dropped, so the list can be shorter than
                                     // the task array.
                                     if(item.Result != null)
                                         results.Add(item.Result);
                                 }

                                 try
                                 {
                                     onCompletedAction(results);
                                 }
                                 catch (Exception ex)
                                 {
                                     if (onUnHandledActionException != null)
                                         onUnHandledActionException(ex);
                                 }
                             }
                             try
                             {
                                 // Completed fires a second time on success here, after the one at
                                 // the top of the continuation.
                                 FireCompletedEvent();
                             }
                             catch (Exception ex)
                             {
                                 if (onUnHandledActionException != null)
                                     onUnHandledActionException(ex);
                             }
                         }

                     }, CancellationToken.None, TaskContinuationOptions.None, TaskRunner.TaskScheduler);
             }                
         }

        /// <summary>
        /// Copies no handler list and runs listeners on the current thread. An exception from a
        /// listener propagates to whoever fired the event.
        /// </summary>
        private  void FireCompletedEvent()
        {
            if (TasksCompletedEvent != null)
                TasksCompletedEvent();
        }
        /// <summary>
        /// Runs before any work is queued, so a listener that throws here stops Run or RunParallel
        /// before the job or tasks start.
        /// </summary>
        private void FireStartedEvent()
        {
            if (TasksStartedEvent != null)
                TasksStartedEvent();
        }
    }
   
    /// <summary>
    /// Parameterless handler shared by the events of this factory, of TaskRunner and of
    /// BI4CancellationToken. Listeners learn only that something started or ended, not which job.
    /// </summary>
    public delegate void TaskExecutionHandler();
}
