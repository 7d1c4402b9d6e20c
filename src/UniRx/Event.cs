/*
 * Small UniRx contracts: count-change states, sender-and-arguments event pairs, progress reports,
 * disposable handles that report disposal, observables started through Connect, comparison through
 * a supplied comparer, and tuples.
 */
using System;
using System.Collections;
using System.Runtime.ExceptionServices;


namespace UniRx
{
    public enum CountChangedStatus // determine CountChanged(in ReactiveProperty) called timing
    {
        Increment,
        Decrement,
        Empty,
        Max
    }


    public interface IEventPattern<TSender, TEventArgs>
    {
        TSender Sender { get; }
        TEventArgs EventArgs { get; }
    }

    public interface IProgress<T>
    {
        void Report(T value);
    }

    /// <summary>
    /// Exposes the ability to cancel cancelable operations.
    /// </summary>
    public interface ICancelable : IDisposable
    {
        /// <summary>
        /// Lets holders check whether Dispose has already run on this handle.
        /// </summary>
        bool IsDisposed { get; }
    }

    public interface IConnectableObservable<T> : IObservable<T>
    {
        /// <summary>
        /// Connect returns its own handle, separate from any subscription's handle.
        /// </summary>
        IDisposable Connect();
    }

    public interface IStructuralComparable
    {
        /// <summary>
        /// The caller passes in the comparer, so element comparison can be swapped without changing
        /// the compared type.
        /// </summary>
        int CompareTo(object other, IComparer comparer);
    }

    internal interface ITuple
    {
        string ToString();
    }
}
