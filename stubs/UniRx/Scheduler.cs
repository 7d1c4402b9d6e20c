// Stands in for UniRx's main-thread schedulers: actions run on the frame loop after game time passes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	/// <summary>
	/// Real UniRx's Scheduler also has Immediate, CurrentThread and ThreadPool, and its MainThread
	/// is public; only these two exist here, and MainThread is internal.
	/// </summary>
	public static class Scheduler
	{
		public static readonly IScheduler MainThreadIgnoreTimeScale = new MainThreadScheduler(true);
		internal static readonly MainThreadScheduler MainThread = new MainThreadScheduler(false);
	}

	internal class MainThreadScheduler : IScheduler
	{
		internal class Item { public double left, period; public int frame; public Action action; }

		readonly bool ignoreTimeScale;
		internal readonly List<Item> items = new List<Item>();

		internal MainThreadScheduler(bool ignoreTimeScale) { this.ignoreTimeScale = ignoreTimeScale; }

		public DateTimeOffset Now { get { return DateTimeOffset.UtcNow; } }
		public IDisposable Schedule(Action action) { return Add(0, 0, action); }
		public IDisposable Schedule(TimeSpan dueTime, Action action) { return Add(dueTime.TotalSeconds, 0, action); }
		internal IDisposable SchedulePeriodic(TimeSpan period, Action action) { return Add(period.TotalSeconds, period.TotalSeconds, action); }

		IDisposable Add(double due, double period, Action action)
		{
			MainThreadDispatcher.Ensure();
			Item item = new Item { left = due, period = period, frame = Time.frameCount, action = action };
			items.Add(item);
			return new Disposer(() => items.Remove(item));
		}

		// Runs, once per frame, each action whose time has come (not on the frame it was scheduled in).
		internal void Tick()
		{
			double dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
			foreach (Item item in items.ToArray())
			{
				if (!items.Contains(item) || item.frame == Time.frameCount) continue;
				item.left -= dt;
				if (item.left > 1e-6) continue;
				if (item.period > 0) item.left += item.period; else items.Remove(item);
				// Unlike UniRx, which logs a failing action and runs the rest, an exception here
				// leaves Tick before the frame's remaining actions run.
				item.action();
			}
		}
	}

	internal class MainThreadDispatcher : MonoBehaviour
	{
		static MainThreadDispatcher instance;

		internal static void Ensure()
		{
			if (instance != null) return;
			Scheduler.MainThread.items.Clear();
			((MainThreadScheduler)Scheduler.MainThreadIgnoreTimeScale).items.Clear();
			GameObject go = new GameObject("MainThreadDispatcher");
			UnityEngine.Object.DontDestroyOnLoad(go);
			instance = go.AddComponent<MainThreadDispatcher>();
		}

		void Update()
		{
			Scheduler.MainThread.Tick();
			((MainThreadScheduler)Scheduler.MainThreadIgnoreTimeScale).Tick();
		}
	}

	internal class Disposer : IDisposable
	{
		Action action;
		public Disposer(Action action) { this.action = action; }
		public void Dispose() { Action a = action; action = null; if (a != null) a(); }
	}

	// Holds the current inner subscription; replacing it or disposing ends the previous one.
	internal class SerialDisposer : IDisposable
	{
		IDisposable current;
		bool disposed;
		public void Set(IDisposable d)
		{
			if (disposed) { d.Dispose(); return; }
			IDisposable old = current;
			current = d;
			if (old != null) old.Dispose();
		}
		public void Dispose() { disposed = true; if (current != null) current.Dispose(); current = null; }
	}
}
