/*
 * Observer contract with one callback for each NotificationKind: value, error and completion.
 */
using System;
using System.Runtime.ExceptionServices;

namespace UniRx
{
    public interface IObserver<T>
    {
        void OnCompleted();

        void OnError(Exception error);

        void OnNext(T value);
    }
}
