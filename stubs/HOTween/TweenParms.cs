// Stands in for HOTween's TweenParms: the fluent settings of one tween.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay;
		internal int loops = 1;
		internal TweenDelegate.TweenCallbackWParms onComplete;
		internal object[] onCompleteParms;
		internal TweenDelegate.TweenCallback onUpdate;

		public TweenParms Prop(string propName, object endValue) { props.Add(new KeyValuePair<string, object>(propName, endValue)); return this; }
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Delay(float delay) { this.delay = delay; return this; }
		/// <summary>
		/// loopType is ignored; every tween with several loops plays back and forth, whereas
		/// HOTween follows the loop type given.
		/// </summary>
		public TweenParms Loops(int loops, LoopType loopType) { this.loops = loops; return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallback function) { onUpdate = function; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms function, params object[] funcParms)
		{
			onComplete = function;
			onCompleteParms = funcParms;
			return this;
		}
	}
}

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent e);
	}
}
