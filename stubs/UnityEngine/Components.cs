// Stands in for the Unity engine: Camera, renderers, colliders, Physics raycasts, audio and Animator (state only, no rendering or sound).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f, fieldOfView = 60f, depth;
		public Color backgroundColor = Color.black;
		public int cullingMask = -1;
		public static Camera main
		{
			get
			{
				foreach (var g in Engine.AllObjects)
					if (g.activeInHierarchy && g.tag == "MainCamera") { var c = g.Get(typeof(Camera)) as Camera; if (c != null && c.enabled) return c; }
				return null;
			}
		}
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }
		/// <summary>
		/// Maps as an orthographic, unrotated camera whatever orthographic and fieldOfView hold;
		/// e.g. size 5 on a 600-pixel-high screen gives 1/60 unit per pixel, and the screen centre
		/// maps to the camera position.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w) { var s = WorldToScreenPoint(w); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		/// <summary>
		/// The ray always points along +z, so unlike Unity a perspective camera's rays do not
		/// spread and camera rotation is ignored.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward); }
		public Ray ViewportPointToRay(Vector3 v) { return ScreenPointToRay(ViewportToScreenPoint(v)); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public Material material = new Material();
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
	}
	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		public override Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				var sz = Vector3.Scale(s, size);
				return new Bounds(transform.position + Vector3.Scale(s, center), new Vector3(Math.Abs(sz.x), Math.Abs(sz.y), Math.Abs(sz.z)));
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return null; } }
	}
	public class Rigidbody : Component { }

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
		/// <summary>
		/// Only BoxColliders can be hit: the ray's origin need only lie within the box in x and y,
		/// the direction is ignored, and distance is the box's front z minus the origin's z, so
		/// unlike Unity a box behind the origin still counts, with a negative distance.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (var g in Engine.AllObjects)
			{
				if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
				foreach (var c in g.components)
				{
					var box = c as BoxCollider;
					if (box == null || !box.enabled || box.destroyed) continue;
					var b = box.bounds;
					var p = ray.origin;
					if (p.x < b.min.x || p.x > b.max.x || p.y < b.min.y || p.y > b.max.y) continue;
					float dist = b.min.z - p.z;
					if (dist > maxDistance) continue;
					hits.Add(new RaycastHit { collider = box, point = new Vector3(p.x, p.y, b.min.z), normal = Vector3.back, distance = dist });
				}
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			var all = RaycastAll(ray, maxDistance, layerMask);
			hit = all.Length > 0 ? all[0] : default(RaycastHit);
			return all.Length > 0;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute, playOnAwake = true;
		[NonSerialized] float startedAt = -1f;
		public bool isPlaying { get { return startedAt >= 0 && (loop || clip == null || Time.time < startedAt + clip.length); } }
		public void Play() { startedAt = Time.time; }
		public void Stop() { startedAt = -1f; }
		public void Pause() { startedAt = -1f; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
	}
	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class Animator : Behaviour
	{
		public static string enableEvent;
		public static float clipLength = 0.25f;
		public static Dictionary<string, string> clipEvents = new Dictionary<string, string>();
		public float speed = 1f;
		[NonSerialized] Engine.Timer pending;
		[NonSerialized] Dictionary<string, object> parameters;
		public string currentState { get; private set; }

		internal override void EngineEnable() { Schedule(enableEvent, clipLength); }
		internal override void EngineDisable() { Cancel(); }
		void Cancel() { if (pending != null) pending.cancelled = true; pending = null; }
		void Schedule(string method, float delay)
		{
			Cancel();
			if (string.IsNullOrEmpty(method)) return;
			var g = gameObject;
			pending = Engine.Schedule(this, Math.Max(0f, delay), () => { if (isActiveAndEnabled && g.activeInHierarchy) g.SendMessage(method, SendMessageOptions.DontRequireReceiver); });
		}
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (!isActiveAndEnabled) return;
			currentState = stateName;
			string method;
			Cancel();
			if (clipEvents.TryGetValue(stateName, out method)) Schedule(method, clipLength * (1f - Mathf.Clamp01(normalizedTime)));
		}
		Dictionary<string, object> P { get { return parameters ?? (parameters = new Dictionary<string, object>()); } }
		/// <summary>
		/// A trigger stays set until ResetTrigger, as nothing consumes it the way Unity's
		/// transitions do.
		/// </summary>
		public void SetTrigger(string name) { P[name] = true; }
		public void ResetTrigger(string name) { P.Remove(name); }
		public void SetBool(string name, bool v) { P[name] = v; }
		public bool GetBool(string name) { object v; return P.TryGetValue(name, out v) && (bool)v; }
		public void SetInteger(string name, int v) { P[name] = v; }
		public int GetInteger(string name) { object v; return P.TryGetValue(name, out v) ? (int)v : 0; }
		public void SetFloat(string name, float v) { P[name] = v; }
		public float GetFloat(string name) { object v; return P.TryGetValue(name, out v) ? (float)v : 0f; }
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder;
		public float scaleFactor = 1f;
	}
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true;
	}
}
