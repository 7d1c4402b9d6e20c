// Stands in for HOTween's Tweener: one running tween, stepped by the frame loop.
using System;
using System.Reflection;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
	public class Tweener
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		internal readonly object target;
		readonly float duration;
		readonly TweenParms p;
		readonly MemberInfo[] members;
		readonly object[] starts;
		readonly int loops, frame;
		float elapsed;
		bool started, dead;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			p = parms;
			loops = p.loops == 0 ? 1 : p.loops;
			frame = Time.frameCount;
			members = new MemberInfo[p.props.Count];
			starts = new object[p.props.Count];
			for (int i = 0; i < members.Length; i++)
			{
				string name = p.props[i].Key;
				for (Type ty = target.GetType(); ty != null && members[i] == null; ty = ty.BaseType)
					members[i] = (MemberInfo)ty.GetProperty(name, Flags) ?? ty.GetField(name, Flags);
				if (members[i] == null) throw new ArgumentException("HOTween: no field or property " + name + " on " + target.GetType().Name);
			}
			if (p.delay <= 0f) Start();
		}

		public void Kill() { dead = true; HOTween.tweens.Remove(this); }

		void Start()
		{
			started = true;
			for (int i = 0; i < members.Length; i++) starts[i] = Get(members[i]);
		}

		internal void Step(float dt)
		{
			if (dead || Time.frameCount == frame) return;
			UnityEngine.Object uo = target as UnityEngine.Object;
			if (!ReferenceEquals(uo, null) && uo == null) { Kill(); return; }
			elapsed += dt;
			float t = elapsed - p.delay;
			if (t < 0f) return;
			if (!started) Start();
			bool done = duration <= 0f || (loops > 0 && t >= duration * loops);
			float f;
			if (done) f = (loops % 2 == 0) ? 0f : 1f;
			else
			{
				int cycle = (int)(t / duration);
				f = (t - cycle * duration) / duration;
				if (cycle % 2 == 1) f = 1f - f;
			}
			for (int i = 0; i < members.Length; i++) Set(members[i], Value(starts[i], p.props[i].Value, f));
			if (p.onUpdate != null) p.onUpdate();
			if (done)
			{
				Kill();
				if (p.onComplete != null) p.onComplete(new TweenEvent(p.onCompleteParms));
			}
		}

		/// <summary>
		/// Only Vector3 paths, PlugInt, Vector3 and Vector2 end values are tweened in this stub,
		/// and any other type throws, unlike HOTween, which also tweens floats, colors, quaternions
		/// and more.
		/// </summary>
		object Value(object start, object end, float f)
		{
			PlugVector3Path path = end as PlugVector3Path;
			if (path != null) return path.At((Vector3)start, Ease(path.ease, f));
			float e = Ease(p.ease, f);
			PlugInt pi = end as PlugInt;
			if (pi != null) return (int)Math.Round((int)start + (pi.endValue - (int)start) * (double)e);
			if (end is Vector3) return (Vector3)start + ((Vector3)end - (Vector3)start) * e;
			if (end is Vector2) return (Vector2)start + ((Vector2)end - (Vector2)start) * e;
			throw new ArgumentException("HOTween: cannot tween a " + end.GetType().Name);
		}

		static float Ease(EaseType ease, float t)
		{
			switch (ease)
			{
				case EaseType.EaseInCubic: return t * t * t;
				case EaseType.EaseOutQuad: return 1f - (1f - t) * (1f - t);
				case EaseType.EaseOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
				case EaseType.EaseOutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
				case EaseType.EaseOutBounce:
					if (t < 1f / 2.75f) return 7.5625f * t * t;
					if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
					if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
					t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
				default: return t;
			}
		}

		object Get(MemberInfo m)
		{
			PropertyInfo pi = m as PropertyInfo;
			return pi != null ? pi.GetValue(target, null) : ((FieldInfo)m).GetValue(target);
		}

		void Set(MemberInfo m, object v)
		{
			PropertyInfo pi = m as PropertyInfo;
			if (pi != null) pi.SetValue(target, v, null); else ((FieldInfo)m).SetValue(target, v);
		}
	}
}
