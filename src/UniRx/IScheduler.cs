/*
 * Scheduler contract: a current time, plus running an action now or after a delay, with each call
 * returning an IDisposable handle.
 */
using System;

namespace UniRx
{
    public interface IScheduler
    {
        DateTimeOffset Now { get; }

        IDisposable Schedule(Action action);
        IDisposable Schedule(TimeSpan dueTime, Action action);
    }
}
