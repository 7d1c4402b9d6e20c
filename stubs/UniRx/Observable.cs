// Stands in for UniRx's Observable operators: Interval, Where, Subscribe, Timeout, OnErrorRetry, CatchIgnore.
using System;
using System.Runtime.ExceptionServices;

namespace UniRx
{
	public static class Observable
	{
		/// <summary>
		/// Only a MainThreadScheduler works here, since any other scheduler fails the cast on
		/// subscribe, unlike UniRx, which accepts every IScheduler.
		/// </summary>
		public static IObservable<long> Interval(TimeSpan period, IScheduler scheduler)
		{
			return new AnonymousObservable<long>(o =>
			{
				long n = 0;
				return ((MainThreadScheduler)scheduler).SchedulePeriodic(period, () => o.OnNext(n++));
			});
		}

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return new AnonymousObservable<T>(o => source.Subscribe(new AnonymousObserver<T>(
				x => { if (predicate(x)) o.OnNext(x); }, o.OnError, o.OnCompleted)));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, ex => ExceptionDispatchInfo.Capture(ex).Throw(), () => { }));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, onError, () => { }));
		}

		// Errors with a TimeoutException when no value arrives within dueTime of subscribing or of the last value.
		public static IObservable<T> Timeout<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return new AnonymousObservable<T>(o =>
			{
				SerialDisposer timer = new SerialDisposer();
				SerialDisposer sub = new SerialDisposer();
				Action arm = () => timer.Set(Scheduler.MainThread.Schedule(dueTime, () =>
				{
					sub.Dispose();
					o.OnError(new TimeoutException("Timeout " + dueTime));
				}));
				arm();
				sub.Set(source.Subscribe(new AnonymousObserver<T>(
					x => { arm(); o.OnNext(x); },
					ex => { timer.Dispose(); o.OnError(ex); },
					() => { timer.Dispose(); o.OnCompleted(); })));
				return new Disposer(() => { timer.Dispose(); sub.Dispose(); });
			});
		}

		// On a TException, calls onError and subscribes again after delay, up to retryCount times; then passes the error on.
		public static IObservable<T> OnErrorRetry<T, TException>(this IObservable<T> source, Action<TException> onError, int retryCount, TimeSpan delay)
			where TException : Exception
		{
			return new AnonymousObservable<T>(o =>
			{
				int retries = 0;
				SerialDisposer current = new SerialDisposer();
				Action subscribe = null;
				subscribe = () =>
				{
					bool failed = false;
					IDisposable d = source.Subscribe(new AnonymousObserver<T>(o.OnNext, ex =>
					{
						failed = true;
						TException te = ex as TException;
						if (te != null)
						{
							onError(te);
							if (retries++ < retryCount) { current.Set(Scheduler.MainThread.Schedule(delay, subscribe)); return; }
						}
						o.OnError(ex);
					}, o.OnCompleted));
					if (!failed) current.Set(d);
				};
				subscribe();
				return current;
			});
		}

		// A TException goes to errorAction and ends the sequence quietly; other errors pass on.
		public static IObservable<T> CatchIgnore<T, TException>(this IObservable<T> source, Action<TException> errorAction)
			where TException : Exception
		{
			return new AnonymousObservable<T>(o => source.Subscribe(new AnonymousObserver<T>(o.OnNext, ex =>
			{
				TException te = ex as TException;
				if (te == null) { o.OnError(ex); return; }
				errorAction(te);
				o.OnCompleted();
			}, o.OnCompleted)));
		}
	}

	internal class AnonymousObservable<T> : IObservable<T>
	{
		readonly Func<IObserver<T>, IDisposable> subscribe;
		public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }
		public IDisposable Subscribe(IObserver<T> observer) { return subscribe(observer); }
	}

	// Forwards values until the first error or completion, then goes quiet.
	internal class AnonymousObserver<T> : IObserver<T>
	{
		readonly Action<T> onNext;
		readonly Action<Exception> onError;
		readonly Action onCompleted;
		bool stopped;

		public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			this.onNext = onNext; this.onError = onError; this.onCompleted = onCompleted;
		}
		public void OnNext(T value) { if (!stopped) onNext(value); }
		public void OnError(Exception error) { if (stopped) return; stopped = true; onError(error); }
		public void OnCompleted() { if (stopped) return; stopped = true; onCompleted(); }
	}
}
