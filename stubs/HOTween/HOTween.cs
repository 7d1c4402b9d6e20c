// Stands in for HOTween (Holoville.HOTween): tweens fields and properties by reflection over game time.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// Unlike HOTween, these enums hold few members: the real EaseType and LoopType also have
	/// others, such as EaseInOutQuad and Restart.
	/// </summary>
	public enum EaseType { Linear, EaseInCubic, EaseOutQuad, EaseOutCubic, EaseOutCirc, EaseOutBounce }
	public enum LoopType { Yoyo }
	public enum PathType { Curved }

	public class TweenEvent
	{
		public object[] parms;
		internal TweenEvent(object[] parms) { this.parms = parms; }
	}

	public static class HOTween
	{
		internal static readonly List<Tweener> tweens = new List<Tweener>();
		static HOTweenRunner runner;

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			if (runner == null)
			{
				tweens.Clear();
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<HOTweenRunner>();
			}
			Tweener t = new Tweener(target, duration, parms);
			tweens.Add(t);
			return t;
		}

		public static int Kill(object target)
		{
			if (target == null) return 0;
			Tweener only = target as Tweener;
			int n = 0;
			foreach (Tweener t in tweens.ToArray())
			{
				if (only != null ? t == only : ReferenceEquals(t.target, target)) { t.Kill(); n++; }
			}
			return n;
		}

		internal static void Step(float dt)
		{
			foreach (Tweener t in tweens.ToArray()) t.Step(dt);
		}
	}

	internal class HOTweenRunner : MonoBehaviour
	{
		void Update() { HOTween.Step(Time.deltaTime); }
	}
}
