// Stands in for UniRx's ObservableWWW and WWWErrorException over the engine's WWW.
using System;
using UnityEngine;

namespace UniRx
{
	public class WWWErrorException : Exception
	{
		public WWWErrorException(WWW www) : base(www.error + " (" + www.url + ")") { }
	}

	public static class ObservableWWW
	{
		public static IObservable<string> Get(string url) { return Fetch(() => new WWW(url)); }
		public static IObservable<string> Post(string url, WWWForm content) { return Fetch(() => new WWW(url, content)); }

		// The request starts on subscribe; its text or a WWWErrorException arrives on a later frame.
		static IObservable<string> Fetch(Func<WWW> start)
		{
			return new AnonymousObservable<string>(o =>
			{
				WWW www = start();
				SerialDisposer poll = new SerialDisposer();
				Action check = null;
				check = () =>
				{
					if (!www.isDone) { poll.Set(Scheduler.MainThread.Schedule(check)); return; }
					if (!string.IsNullOrEmpty(www.error)) o.OnError(new WWWErrorException(www));
					else { o.OnNext(www.text); o.OnCompleted(); }
				};
				poll.Set(Scheduler.MainThread.Schedule(check));
				return poll;
			});
		}
	}
}
