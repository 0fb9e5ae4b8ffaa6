using System;
using System.Threading;
using System.Collections.Generic;

using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.task
{
  /// <summary>
  /// Adapts the .NET thread pool to a similar interface as Java's
  /// </summary>
  public class ThreadPool
  {
    /// <summary>
    /// A callable that takes no arguments and returns its result as an object.
    /// </summary>
    public delegate
        object CallableDelegate (
        );
    
    public ThreadPool()
    {
      // The timer starts stopped, with an infinite due time and period. The first scheduling call
      // arms it by invoking _timerCallback.
      timer = new Timer(_timerCallback, null, Timeout.Infinite, Timeout.Infinite);
    }

    /// <summary>
    /// Threads in the .Net thread pool are bound and unreliable, whereas this
    /// worker thread does unbounded work
    /// </summary>
    public void executeBackground(IThreadRunnable task)
    {
      // The same lock guards the queue and the active flag. The worker checks the queue and clears
      // the flag under this lock, so a task enqueued while the worker is finishing is never left
      // without a worker.
      lock (_lock)
      {
        if (backgroundTaskIsActive)
        {
          //enqueue the runnable to run after the current runnables
          backgroundTasks.Enqueue(task);
        }
        else
        {
          //start a job
          backgroundTaskIsActive = true;
          // A single pool work item drains the queue, so background tasks run one at a time in the
          // order they were submitted.
          System.Threading.ThreadPool.QueueUserWorkItem(
            delegate(object state)
            {
              while (true) {
                try {
                  task.Run();
                }
                catch (Exception e) {
                  // The exception is logged and swallowed so one failing task does not stop the
                  // tasks queued behind it.
                  VM.log(CLASS, VM.LOG_WARN, "background task threw exception", e);
                }
                lock (_lock)
                {
                  if (backgroundTasks.Count > 0)
                  {
                    //remove next task and wait again
                    task = backgroundTasks.Dequeue();
                  }
                  else
                  {
                    backgroundTaskIsActive = false;
                    break;
                  }
                }
              }
            }
          );
        }
      }
    }

    /// <summary>
    /// Executes the task in the background right away and again each time the interval expires
    /// </summary>
    /// <param name="task">Task to run.</param>
    /// <param name="delayInMs">Interval in ms between runs of the task.</param>
    /// <returns>A way to cancel the background task.</returns>
    public ICancellable executeIntervalBackground(IThreadRunnable task, int delayInMs)
    {
      // The wrapper tells the timer callback to reschedule the task after each dispatch.
      IntervalTask wrapper = new IntervalTask(task, delayInMs);

      // The first run is due now, so the callback below dispatches it immediately.
      DateTime runTime = DateTime.Now;

      lock (_lock)
      {
        // SortedList keys must be unique, so a clashing time is pushed on by 1 ms until it is
        // free. For example, two tasks due at the same instant get times T and T+1ms.
        while (scheduledBackgroundTasks.ContainsKey(runTime))
        {
          runTime = runTime.AddMilliseconds(1.0d);
        }

        // Cancellation finds the entry by its time. The interval task updates this time on each
        // reschedule, so cancel keeps matching the current entry.
        ScheduledBackgroundCancellable ret = new ScheduledBackgroundCancellable(this, runTime);
        wrapper.setHandler(ret);

        scheduledBackgroundTasks.Add(runTime, wrapper);
        // Re-evaluate the schedule so a new earliest entry re-arms the timer.
        _timerCallback(null);
        return ret;
      }
    }

    /// <summary>
    /// Executes the task in the background after the delay time expires
    /// </summary>
    /// <param name="task">Task to run.</param>
    /// <param name="delayInMs">Delay in ms before starting the task.</param>
    /// <returns>A way to cancel the background task.</returns>
    public ICancellable executeBackground(IThreadRunnable task, int delayInMs)
    {
      // A zero or negative delay makes the task due at once, and the callback below dispatches it.
      DateTime when = DateTime.Now.AddMilliseconds(delayInMs);

      lock (_lock)
      {
        while (scheduledBackgroundTasks.ContainsKey(when))
        {
          when = when.AddMilliseconds(1.0d);
        }
        scheduledBackgroundTasks.Add(when, task);
        _timerCallback(null);
        return new ScheduledBackgroundCancellable(this, when);
      }
    }


    /// <summary>
    /// Java ThreadPools include a task queue that does not have the same
    /// phsical memory problems as the Windows Mob ThreadPool
    /// </summary>
    public void execute(IThreadRunnable task)
    {
      // This runs directly on the .NET pool, with no ordering between tasks and no exception
      // handling here.
      System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object state)
      {
       task.Run();
      }));
    }

    public Future submit(Callable task)
    {
      // A null task is rejected here, before anything is queued.
      if (task == null)
      {
        throw new NullReferenceException();
      }

      //.Net doesn't have the Future pattern like Java does
      FutureAdapter futureAdapter = new FutureAdapter(task);

      // The adapter is returned right away. Completion is observed by polling it or through the
      // callback.
      System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(futureAdapter.Run));

      return futureAdapter;
    }

    public Future submit(Callable task, IFutureCallback callback)
    {
      if (task == null || callback == null)
      {
        throw new NullReferenceException();
      }

      //.Net doesn't have the Future pattern like Java does
      FutureAdapter futureAdapter = new FutureAdapter(task, callback);

      System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(futureAdapter.Run));

      return futureAdapter;
    }

    /// <summary>
    /// Dispatches every due task, earliest first, then sets the timer for the next due time. It is
    /// called by the timer and inline by code already holding the lock; Monitor locks are
    /// re-entrant for the same thread.
    /// </summary>
    private void _timerCallback(object state)
    {
      lock (_lock)
      {
        DateTime nextRun;
        TimeSpan now;

        while (true)
        {
          if (scheduledBackgroundTasks.Count == 0)
          {
            // With nothing scheduled, the timer only wakes every 10 minutes.
            timer.Change(MAX_WAIT_MS, MAX_WAIT_MS);
            return; //nothing to do
          }

          nextRun = scheduledBackgroundTasks.Keys[0];
          // Time left until the earliest entry. A positive value means nothing is due yet.
          now = nextRun.Subtract(DateTime.Now);
          if (now.TotalMilliseconds > 0d)
          {
            break;
          }

          IThreadRunnable task = scheduledBackgroundTasks.Values[0];
          scheduledBackgroundTasks.RemoveAt(0);

          // Interval tasks are rescheduled from the moment of dispatch, not from when the run
          // finishes.
          if (task is IntervalTask)
          {
            IntervalTask intervalTask = (IntervalTask)task;
            DateTime runAt = DateTime.Now.AddMilliseconds(intervalTask.getInterval());
            while (scheduledBackgroundTasks.ContainsKey(runAt))
            {
              runAt = runAt.AddMilliseconds(1.0d);
            }
            intervalTask.updateHandlerTime(runAt);
            scheduledBackgroundTasks.Add(runAt, intervalTask);
          }

          // Due tasks go through the serial background queue, so a due task may wait behind others
          // already running.
          executeBackground(task);
        }
        // Wake when the earliest remaining entry becomes due.
        timer.Change(now, MAX_WAIT_TS);
      }
    }

    private static readonly Type CLASS = typeof(ThreadPool);



    //millis to sleep on the ThreadPool before sleeping again
    private const int MAX_WAIT_MS = 600000; //10 min

    private object _lock = new object();
    private Timer timer;
    private TimeSpan MAX_WAIT_TS = new TimeSpan(0 /*DAY*/, 0 /*HOUR*/, 10 /*MINUTES*/, 0 /*SECONDS*/);

    private Queue<IThreadRunnable> backgroundTasks = new Queue<IThreadRunnable>();
    private bool backgroundTaskIsActive = false;

    private SortedList<DateTime, IThreadRunnable> scheduledBackgroundTasks = new SortedList<DateTime, IThreadRunnable>();

    private class ScheduledBackgroundCancellable : ICancellable
    {
      public ScheduledBackgroundCancellable(ThreadPool threadPool, DateTime when)
      {
        this.threadPool = threadPool;
        this.when = when;
      }

      public void updateTime(DateTime when)
      {
        this.when = when;
      }

      public void cancel()
      {
        lock (threadPool._lock)
        {
          // Remove returns false when the entry is gone, for example after a one-shot task was
          // dispatched. The timer is only re-evaluated when something was actually removed.
          if (threadPool.scheduledBackgroundTasks.Remove(when))
          {
            threadPool._timerCallback(null);
          }
        }
      }

      private ThreadPool threadPool;
      private DateTime when;
    }


    /// <summary>
    /// Not exactly the same as the Java Future pattern. but a wrapper around the
    /// Task interface
    /// </summary>
    private class FutureAdapter : Future
    {
      private enum Status
      {
        RUNNING,
        COMPLETED,
        CANCELLED
      }

      private Callable _task;
      private IFutureCallback _callback;

      public FutureAdapter(Callable task)
      {
        _task = task;
      }

      public FutureAdapter(Callable task, IFutureCallback callback)
      {
        _task = task;
        _callback = callback;
      }

      /// <summary>
      /// Cancelling only changes the status. A call already running keeps going, and Run leaves
      /// CANCELLED in place.
      /// </summary>
      public bool cancel(bool mayInterruptIfRunning)
      {
        switch (_status)
        {
          case Status.RUNNING:
            _status = Status.CANCELLED;
            return true;
          case Status.COMPLETED:
            return false;
          case Status.CANCELLED:
            return true;
        }

        throw new IndexOutOfRangeException();
      }

      public bool isCancelled()
      {
        return _status == Status.CANCELLED;
      }

      public bool isDone()
      {
        // A future counts as done once it has completed or been cancelled.
        return _status != Status.RUNNING;
      }

      public object get_Renamed()
      {
        //now we poll until the thread has been executed
        //this is not effecient
        while (_status == Status.RUNNING)
        {
          //sleep quarter second before we poll again
          Thread.Sleep(250);
        }

        // An exception thrown by the callable is rethrown to whoever calls get.
        if (_exception != null)
        {
          throw _exception;
        }

        return _result;
      }

      public object get_Renamed(long timeoutInMs)
      {
        DateTime timesUp = DateTime.Now.AddMilliseconds(timeoutInMs);

        while (_status == Status.RUNNING)
        {
          //sleep quarter second before we poll again
          Thread.Sleep(250);

          // The timeout is checked only after each 250 ms sleep, so waiting can overrun by up to
          // that much. Even a timeout of 0 sleeps once before throwing.
          if (timesUp.CompareTo(DateTime.Now) <= 0)
          {
            throw new TimeoutException();
          }
        }

        if (_exception != null)
        {
          throw _exception;
        }

        return _result;
      }

      public void Run(object state)
      {
        try
        {
          _result = _task.call();
        }
        catch (Exception e)
        {
          _exception = e;
        }
        finally
        {
          //we want to run the completion flag in the .net context,
          //so no one can change the state after the calculation is done
          if (_status == Status.RUNNING)
          {
            // The status only moves to COMPLETED from RUNNING, so a cancelled future stays
            // cancelled. The callback runs afterwards on the pool thread.
            _status = Status.COMPLETED;
          }

          if (_callback != null)
          {
            _callback.done(this);
          }
        }
      }

      /// <summary>
      /// Volatile so the polling getters on other threads see the status change.
      /// </summary>
      private volatile Status _status = Status.RUNNING;
      private object _result = null;
      private Exception _exception = null;
    }

    private class IntervalTask : IThreadRunnable
    {
      public IntervalTask(IThreadRunnable task, int interval)
      {
        this.task = task;
        this.interval = interval;
      }

      public virtual void Run()
      {
        task.Run();
      }

      public int getInterval()
      {
        return interval;
      }

      public void setHandler(ScheduledBackgroundCancellable handler)
      {
        this.handler = handler;
      }

      public void updateHandlerTime(DateTime time)
      {
        handler.updateTime(time);
      }

      private IThreadRunnable task;
      private int interval;
      private ScheduledBackgroundCancellable handler;
    }
  }
}
