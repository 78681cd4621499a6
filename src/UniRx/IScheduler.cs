/*
 * Scheduler contract that reports the current time and queues actions, each returning an
 * IDisposable handle.
 */
using System;

namespace UniRx
{
    /// <summary>
    /// Represents a serial work queue used to execute work items.
    /// </summary>
    public interface IScheduler
    {
        /// <summary>
        /// get current scheduler time.
        /// </summary>
        DateTimeOffset Now { get; }

        /// <summary>
        /// schedule immediate action.
        /// </summary>
        /// <param name="action">Scheduling action, please invoke argument parameter for recursive schedule.</param>
        IDisposable Schedule(Action action);

        /// <summary>
        /// Delayed form of Schedule that takes a TimeSpan dueTime before the action, returning a
        /// handle like the immediate form.
        /// </summary>
        IDisposable Schedule(TimeSpan dueTime, Action action);
    }
}
