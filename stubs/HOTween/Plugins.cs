// Stands in for HOTween's plugins (Holoville.HOTween.Plugins): a Vector3 path and an int end value.
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	public class PlugVector3Path
	{
		internal readonly Vector3[] path;
		internal readonly EaseType ease;
		internal readonly bool isRelative;

		public PlugVector3Path(Vector3[] path, EaseType easeType, bool isRelative) { this.path = path; ease = easeType; this.isRelative = isRelative; }
		public PlugVector3Path(Vector3[] path, EaseType easeType, bool isRelative, PathType pathType) : this(path, easeType, isRelative) { }

		// A relative path is moved so that its first point is the start value; the point at fraction f of its length.
		internal Vector3 At(Vector3 start, float f)
		{
			Vector3 shift = isRelative ? start - path[0] : Vector3.zero;
			if (path.Length == 1) return path[0] + shift;
			float total = 0f;
			for (int i = 1; i < path.Length; i++) total += (path[i] - path[i - 1]).magnitude;
			float want = total * f;
			for (int i = 1; i < path.Length; i++)
			{
				float len = (path[i] - path[i - 1]).magnitude;
				if (want <= len || i == path.Length - 1)
				{
					float k = len > 0f ? want / len : 1f;
					return path[i - 1] + (path[i] - path[i - 1]) * k + shift;
				}
				want -= len;
			}
			return path[path.Length - 1] + shift;
		}
	}

	public class PlugInt
	{
		internal readonly int endValue;
		public PlugInt(int endValue) { this.endValue = endValue; }
	}
}
