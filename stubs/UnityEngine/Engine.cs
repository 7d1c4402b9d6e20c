// Stands in for the Unity engine: the host API (frame loop, lifecycle, coroutines, Invoke, Destroy, Instantiate, scene filling, input).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameTime = 1f / 30f;
		public static int FillDepth = 3;
		// array lengths the scene gives ("Type.field" -> length); Fill makes that many blank elements
		public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();
		public static Action<string> Log = s => Console.Out.WriteLine(s);
		public static bool QuitRequested { get; internal set; }

		static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal class Timer
		{
			public double at;
			public int frame;
			public Behaviour owner;
			public string method;
			public float repeat = -1f;
			public Action action;
			public bool cancelled;
		}

		public static IEnumerable<GameObject> AllObjects { get { return all.Where(g => !g.destroyed).ToArray(); } }
		internal static void Register(GameObject go) { all.Add(go); }

		// ---- frame loop ----
		public static void Step()
		{
			// Time moves by exactly FrameTime each frame, and only Start, Update and LateUpdate
			// are sent; unlike Unity's player loop there is no FixedUpdate, physics step or
			// rendering.
			Time.Advance(FrameTime);
			var snap = behaviours.ToArray();
			foreach (var b in snap)
				if (!b.destroyed && b.running && !b.started) { b.started = true; CallMessage(b, "Start"); }
			foreach (var b in snap)
				if (!b.destroyed && b.running && b.started) CallMessage(b, "Update");
			RunTimers();
			RunRoutines(false);
			foreach (var b in snap)
				if (!b.destroyed && b.running && b.started) CallMessage(b, "LateUpdate");
			RunRoutines(true);
			ProcessDestroys();
			Input.EndFrame();
			PlayerPrefs.Flush();
		}
		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < n && !QuitRequested; i++) Step();
		}
		public static void Reset()
		{
			foreach (var g in all.ToArray()) if (!g.destroyed && g.transform.parentT == null) DestroyNow(g);
			all.Clear(); behaviours.Clear(); routines.Clear(); timers.Clear(); pendingDestroy.Clear();
			Time.Reset();
			Input.Reset();
			Resources.ClearCache();
			PlayerPrefs.Reload();
			QuitRequested = false;
		}
		public static void SendToAll(string methodName, object value = null)
		{
			foreach (var g in AllObjects) if (g.activeInHierarchy) g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		// ---- input (the host's side) ----
		public static void SetMouse(Vector2 position, bool down) { Input.SetMouse(position, down); }
		public static void PressKey(KeyCode key) { Input.PressKey(key); }

		// ---- messages ----
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			var key = (type, name, hasArg);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			MethodInfo loose = null;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (var m in t.GetMethods(Declared))
				{
					if (m.Name != name || m.ContainsGenericParameters) continue;
					int n = m.GetParameters().Length;
					if (n == (hasArg ? 1 : 0)) { found = m; break; }
					if (n <= 1 && loose == null) loose = m;
				}
			found = found ?? loose;
			methods[key] = found;
			return found;
		}
		internal static object Invoke(object target, MethodInfo m, object value)
		{
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}
		static object Convert(object v, Type t)
		{
			if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t.IsInstanceOfType(v)) return v;
			try { return System.Convert.ChangeType(v, t); } catch { return v; }
		}
		internal static void CallByName(Component c, string name, object value, bool optional)
		{
			var m = FindMethod(c.GetType(), name, value != null);
			if (m == null) return;
			var r = Invoke(c, m, value);
			if (r is IEnumerator && c is MonoBehaviour && c.go.activeInHierarchy) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
		}
		internal static void CallMessage(MonoBehaviour b, string name)
		{
			var m = FindMethod(b.GetType(), name, false);
			if (m == null || m.GetParameters().Length != 0) return;
			var r = Invoke(b, m, null);
			if (r is IEnumerator && b.go.activeInHierarchy) b.StartCoroutine((IEnumerator)r);
		}
		internal static void Safe(Action a)
		{
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		// ---- activation and components ----
		internal static void Refresh(GameObject go)
		{
			if (go == null) return;
			var p = go.transform.parentT;
			bool now = !go.dying && !go.destroyed && go.activeSelfFlag && (p == null || p.go.activeH);
			if (now == go.activeH) return;
			go.activeH = now;
			foreach (var c in go.components.ToArray())
			{
				if (go.activeH != now) break;
				var b = c as Behaviour;
				if (b == null || b.destroyed) continue;
				if (now) Activate(b); else Deactivate(b);
			}
			foreach (var ch in go.transform.children.ToArray()) Refresh(ch.go);
		}
		static void Activate(Behaviour b)
		{
			if (!b.awoken) { b.awoken = true; Safe(b.EngineAwake); }
			if (b.enabled && !b.running && b.go.activeH && !b.destroyed) { b.running = true; Safe(b.EngineEnable); }
		}
		static void Deactivate(Behaviour b)
		{
			if (b.running) { b.running = false; Safe(b.EngineDisable); }
			if (b is MonoBehaviour) StopRoutines((MonoBehaviour)b, c => true);
		}
		internal static bool CanAdd(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
				&& (typeof(Transform).IsAssignableFrom(t) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
		}
		internal static Component AddComponent(GameObject go, Type type, Action<Component> beforeAwake)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.Get(r.type) == null) AddComponent(go, r.type, null);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			if (beforeAwake != null) beforeAwake(c);
			if (c is Behaviour && go.activeH) Activate((Behaviour)c);
			return c;
		}
		internal static IEnumerable<GameObject> Tree(GameObject root, bool includeInactive)
		{
			if (!includeInactive && !root.activeInHierarchy) yield break;
			yield return root;
			foreach (var t in root.transform.children.ToArray())
				foreach (var g in Tree(t.go, includeInactive)) yield return g;
		}

		// ---- destroy ----
		internal static void DestroyLater(Object o, float t)
		{
			if (t <= 0f) { if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o); return; }
			timers.Add(new Timer { at = Time.timeD + t, frame = Time.frameCount, action = () => DestroyNow(o) });
		}
		static void ProcessDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				var list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
		}
		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			var go = o as GameObject;
			if (go != null)
			{
				go.dying = true;
				Refresh(go);
				foreach (var g in Tree(go, true).Reverse().ToArray())
				{
					foreach (var c in g.components.ToArray()) KillComponent(c);
					g.destroyed = true;
					all.Remove(g);
				}
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				go.transform.parentT = null;
				return;
			}
			var comp = o as Component;
			if (comp != null)
			{
				// Destroying a Transform is ignored here, where Unity refuses it with an error
				// message.
				if (comp is Transform) return;
				var b = comp as Behaviour;
				if (b != null) Deactivate(b);
				KillComponent(comp);
				comp.go.components.Remove(comp);
				return;
			}
			o.destroyed = true;
		}
		static void KillComponent(Component c)
		{
			if (c.destroyed) return;
			var b = c as Behaviour;
			if (b != null && b.awoken) Safe(b.EngineDestroy);
			c.destroyed = true;
			var mb = c as MonoBehaviour;
			if (mb != null)
			{
				behaviours.Remove(mb);
				StopRoutines(mb, r => true);
				foreach (var t in timers) if (t.owner == mb) t.cancelled = true;
			}
		}

		// ---- coroutines ----
		internal static void StartRoutine(Coroutine co)
		{
			routines.Add(co);
			Advance(co);
		}
		internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in routines) if (co.owner == owner && !co.done && which(co)) co.done = true;
		}
		static void Advance(Coroutine co)
		{
			co.endOfFrame = false; co.waitFor = null; co.resumeTime = 0f;
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; return; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.resumeFrame = Time.frameCount;
				if (y is WaitForSeconds) co.resumeTime = (float)(Time.timeD + ((WaitForSeconds)y).seconds);
				else if (y is WaitForEndOfFrame) co.endOfFrame = true;
				else if (y is Coroutine) co.waitFor = (Coroutine)y;
				return;
			}
		}
		static void RunRoutines(bool endOfFrame)
		{
			foreach (var co in routines.ToArray())
			{
				if (co.done || co.endOfFrame != endOfFrame) continue;
				if (!endOfFrame && co.resumeFrame >= Time.frameCount) continue;
				if (co.resumeTime > Time.timeD + 1e-5) continue;
				if (co.waitFor != null && !co.waitFor.done) continue;
				Advance(co);
			}
			routines.RemoveAll(c => c.done);
		}

		// ---- Invoke and timed actions ----
		internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
		{
			timers.Add(new Timer { at = Time.timeD + time, frame = Time.frameCount, owner = b, method = method, repeat = repeat });
		}
		internal static Timer Schedule(Behaviour owner, float delay, Action action)
		{
			var t = new Timer { at = Time.timeD + delay, frame = Time.frameCount, owner = owner, action = action };
			timers.Add(t);
			return t;
		}
		internal static void CancelInvokes(MonoBehaviour b, string method)
		{
			foreach (var t in timers) if (t.owner == b && t.method != null && (method == null || t.method == method)) t.cancelled = true;
		}
		internal static bool IsInvoking(MonoBehaviour b, string method)
		{
			return timers.Any(t => !t.cancelled && t.owner == b && t.method != null && (method == null || t.method == method));
		}
		static void RunTimers()
		{
			var due = timers.Where(t => !t.cancelled && t.frame < Time.frameCount && t.at <= Time.timeD + 1e-5).OrderBy(t => t.at).ToList();
			foreach (var t in due)
			{
				if (t.cancelled) continue;
				if (t.owner != null && t.owner.destroyed) { t.cancelled = true; continue; }
				if (t.repeat > 0f) { t.at += t.repeat; t.frame = Time.frameCount; } else t.cancelled = true;
				if (t.action != null) Safe(t.action);
				else CallByName(t.owner, t.method, null, true);
			}
			timers.RemoveAll(t => t.cancelled);
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var g = original as GameObject;
			var c = original as Component;
			if (g == null && c == null) return original.CloneAsset();
			var map = new Dictionary<object, object>();
			var src = g ?? c.go;
			var root = CopyObject(src, null, map);
			foreach (var kv in map.ToArray())
				if (kv.Key is Component) CopyFields((Component)kv.Key, (Component)kv.Value, map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = src.transform.position;
			root.transform.localRotation = src.transform.rotation;
			root.activeSelfFlag = src.activeSelfFlag;
			Refresh(root);
			return (Object)map[original];
		}
		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, isPlaceholder = src.isPlaceholder };
			g.filled = src.filled;
			g.activeSelfFlag = parent == null ? false : src.activeSelfFlag;
			g.activeH = false;
			if (parent != null) { g.transform.parentT = parent; parent.children.Add(g.transform); }
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = g;
				g.components.Add(nc);
				if (nc is MonoBehaviour) behaviours.Add((MonoBehaviour)nc);
				map[c] = nc;
			}
			foreach (var ch in src.transform.children) CopyObject(ch.go, g.transform, map);
			return g;
		}
		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(Declared))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsLiteral) continue;
					if (IsGame(t) && !IsSerialized(f)) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
		}
		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object n;
			if (v is Object) return map.TryGetValue(v, out n) ? n : v;
			// A UnityEvent is replaced by an empty new one, so the clone has none of the
			// original's listeners, where Unity's Instantiate keeps the persistent ones.
			if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType());
			var a = v as Array;
			if (a != null && a.Rank == 1)
			{
				var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
				return na;
			}
			if (IsList(v.GetType()))
			{
				var nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in (IList)v) nl.Add(Remap(x, map));
				return nl;
			}
			// Other references, [Serializable] class instances included, end up shared by original
			// and clone, where Unity gives the clone its own copies.
			return v;
		}
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static bool IsGame(Type t) { return t.Assembly != typeof(Object).Assembly; }
		static bool IsSerialized(FieldInfo f)
		{
			var ft = f.FieldType;
			return !f.IsStatic && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
				&& !typeof(Delegate).IsAssignableFrom(ft) && !ft.IsInterface && !(ft.IsArray && ft.GetArrayRank() > 1)
				&& (!ft.IsGenericType || IsList(ft));
		}

		// ---- scene filling ----
		public static void Fill(GameObject root)
		{
			foreach (var g in Tree(root, true).ToArray())
				foreach (var c in g.components.ToArray())
					if (IsGame(c.GetType())) FillComponent(c, 0);
		}
		internal static readonly Action<Component> FillNew = c => { if (IsGame(c.GetType())) FillComponent(c, 1); };
		static readonly Type[] blankAssets = { typeof(Sprite), typeof(Texture), typeof(Texture2D), typeof(AudioClip), typeof(Material), typeof(Font) };
		/// <summary>
		/// Unlike Unity, which leaves an unassigned serialized field as it is, this fills empty
		/// ones: a null string becomes empty, an empty array gets the length ArrayLengths names for
		/// "Type.field" (0 if none) with blank elements, a null List becomes a new list, a
		/// component field takes an instance found in the scene or else a new child holding one, a
		/// GameObject field a new child, such field children only while depth is under FillDepth,
		/// and an asset field a blank asset.
		/// </summary>
		static void FillComponent(Component c, int depth)
		{
			for (var t = c.GetType(); t != null && IsGame(t); t = t.BaseType)
				foreach (var f in t.GetFields(Declared))
				{
					if (!IsSerialized(f) || f.IsDefined(typeof(HideInInspector), false)) continue;
					var ft = f.FieldType;
					var v = f.GetValue(c);
					if (ft == typeof(string)) { if (v == null) f.SetValue(c, ""); continue; }
					if (ft.IsArray)
					{
						if (v != null && ((Array)v).Length > 0) continue;
						int n;
						ArrayLengths.TryGetValue(t.Name + "." + f.Name, out n);
						var a = Array.CreateInstance(ft.GetElementType(), n);
						for (int i = 0; i < n; i++) a.SetValue(Element(c, ft.GetElementType(), f.Name + i, depth), i);
						f.SetValue(c, a);
						continue;
					}
					if (IsList(ft)) { if (v == null) f.SetValue(c, Activator.CreateInstance(ft)); continue; }
					if (!typeof(Object).IsAssignableFrom(ft) || (v as Object) != null) continue;
					object value = null;
					if (ft == typeof(GameObject)) { if (depth < FillDepth) value = NewChild(c, f.Name); }
					else if (typeof(Component).IsAssignableFrom(ft))
					{
						// a field typed by an abstract class (e.g. a "current scene") holds run-time state, not a scene link
						if (IsGame(ft) && !ft.IsAbstract) value = FindInstance(ft, c);
						if (value == null && depth < FillDepth && CanAdd(ft))
						{
							int d = depth + 1;
							value = AddComponent(NewChild(c, f.Name), ft, x => { if (IsGame(x.GetType())) FillComponent(x, d); });
							var raw = value as UI.RawImage;
							if (raw != null) raw.texture = (Texture)Resources.Blank(typeof(Texture2D), f.Name);
						}
					}
					else if (blankAssets.Contains(ft)) value = Resources.Blank(ft, f.Name);
					if (value != null) f.SetValue(c, value);
				}
		}
		static object Element(Component c, Type et, string name, int depth)
		{
			if (et == typeof(GameObject)) return NewChild(c, name);
			if (typeof(Component).IsAssignableFrom(et) && CanAdd(et))
				return AddComponent(NewChild(c, name), et, x => { if (IsGame(x.GetType())) FillComponent(x, depth + 1); });
			return et.IsValueType ? Activator.CreateInstance(et) : null;
		}
		static GameObject NewChild(Component owner, string name)
		{
			var g = new GameObject(name) { isPlaceholder = true };
			g.filled = true;
			g.transform.SetParent(owner.transform, false);
			return g;
		}
		static Component FindInstance(Type t, Component self)
		{
			Component best = null;
			foreach (var g in all)
				foreach (var c in g.components)
					// a placeholder made for another field of the same component is not this field's object
					if (!c.destroyed && c != self && t.IsInstanceOfType(c) && !(g.filled && g.transform.parent == self.transform))
					{
						if (!g.filled) return c;
						if (best == null) best = c;
					}
			return best;
		}
	}
}
