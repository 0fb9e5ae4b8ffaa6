/*
 * Runs one-shot tasks on a Windows Forms timer, keeping the pending tasks in a list sorted by due
 * time. Only the earliest task is armed at any moment. Each tick disables the timer, removes and
 * runs the earliest task, logs any exception, and then re-arms for the next task. Ticks fire on
 * the thread that pumps the timer's messages. The lock guards the list, and scheduleNextTask must
 * be called while the lock is held.
 */
using System;
using com.prirevia.mobile.vm;
using System.Collections.Generic;
using System.Threading;

namespace com.prirevia.mobile.winmo.core
{
    internal class Timer : com.prirevia.mobile.common.ITimer
    {
        private System.Windows.Forms.Timer timer;
        private Object _lock = new Object();
        /// <summary>
        /// SortedList rejects duplicate keys, so every due time in it must be unique.
        /// </summary>
        private SortedList<DateTime, IThreadRunnable> taskList;//time, task

        public Timer()
        {
            taskList = new SortedList<DateTime, IThreadRunnable>();
            timer = new System.Windows.Forms.Timer();
            timer.Tick += new EventHandler(timer_Tick);
        }

        public void dispose()
        {
            timer.Dispose();
            timer = null;
        }

        /// <summary>
        /// Stops and disposes the timer and drops every pending task.
        /// </summary>
        public void cancel()
        {
            timer.Enabled = false;
            timer.Dispose();
            lock (_lock)
            {
                taskList.Clear();
            }
        }

        public void schedule(IThreadRunnable task, long delayInMillis)
        {
            DateTime taskStartTime = DateTime.Now;

            taskStartTime = taskStartTime.AddMilliseconds(delayInMillis);
            VM.log(GetType(), VM.LOG_DEBUG, "task '" + task.ToString() + "' scheduled @" + taskStartTime.ToString());
            lock(_lock)
            {
                // A collision moves the task 1 ms later; for example, two tasks scheduled for the
                // same instant are stored at t and t+1 ms.
                while(taskList.ContainsKey(taskStartTime))
                {
                    taskStartTime = taskStartTime.AddMilliseconds(1);
                }
                taskList.Add(taskStartTime, task);
                scheduleNextTask();
            }
        }
        
        private void timer_Tick(object myObject, EventArgs myEventArgs)
        {
            VM.log(GetType(), VM.LOG_DEBUG, "running timer task");
            // Disabled so the interval does not fire again while the task runs; scheduleNextTask
            // enables it again.
            timer.Enabled = false;
            try
            {
                IThreadRunnable timerTask = null;
                DateTime time;
                lock(_lock)
                {
                    if(taskList.Count != 0)
                    {
                        time = taskList.Keys[0];
                        timerTask = taskList[time];
                        // The task is removed before it runs, so a task that throws is not
                        // retried.
                        taskList.RemoveAt(0);
                    }
                }
                if(timerTask != null)
                {
                    try
                    {
                        if(timerTask != null)
                        {
                            VM.log(GetType(), VM.LOG_DEBUG, "running task '" + timerTask.ToString() + "'");
                            timerTask.Run();
                        }
                    }
                    catch(Exception e)
                    {
                        VM.log(GetType(), VM.LOG_ERROR, e);
                    }
                }
            }
            finally
            {
                // Re-arms even when the task throws, so the remaining tasks still run.
                lock(_lock)
                {
                    this.scheduleNextTask();
                }
            }
        }

        // must be called from within synchronized (lock) block
        private void scheduleNextTask()
        {
            if(taskList.Count == 0)
            {
                return;
            }
            DateTime time = taskList.Keys[0];
            IThreadRunnable task = taskList[time];
            TimeSpan d = time - DateTime.Now;
            // Rounds to the nearest millisecond with a minimum of 1, so an overdue task fires on
            // the next tick; for example, due 0.3 ms ago gives -0.3 + 0.5 = 0.2, truncated to 0
            // and raised to 1.
            long nextTimeInMillis = Math.Max(1, (long)(d.TotalMilliseconds + 0.5));
            VM.log(GetType(), VM.LOG_DEBUG, "next task is '" + task.ToString() + "' in " + nextTimeInMillis + " ms");
            timer.Interval = (int)nextTimeInMillis;
            timer.Enabled = true;
        }
    }
}
