// Stands in for the Unity engine: GameObject (activation, tags, layers, components, messages, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfFlag = true, activeH = true, dying, filled;
		public bool isPlaceholder;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform here, while Unity gives a plain Transform unless a
			// UI component needs the rect one.
			transform = new RectTransform();
			transform.go = this;
			components.Add(transform);
			Engine.Register(this);
		}
		public GameObject(string name, params Type[] types) : this(name) { foreach (var t in types) AddComponent(t); }

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return activeH && !destroyed; } }
		public void SetActive(bool value)
		{
			if (destroyed || activeSelfFlag == value) return;
			activeSelfFlag = value;
			Engine.Refresh(this);
		}
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type, null); }

		internal Component Get(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		internal Component GetOrAdd(Type type)
		{
			var c = Get(type);
			// On a placeholder object, a missing component of a type Engine.CanAdd accepts is
			// created and returned, while Unity's GetComponent returns null.
			if (c != null || !isPlaceholder || !Engine.CanAdd(type)) return c;
			// a game component Unity keeps on the same object may sit on an ancestor here (Fill puts it on a child)
			if (type.Assembly != typeof(GameObject).Assembly)
				for (var t = transform.parentT; t != null; t = t.parentT) { c = t.go.Get(type); if (c != null) return c; }
			return Engine.AddComponent(this, type, Engine.FillNew);
		}
		public T GetComponent<T>() { return (T)(object)GetOrAdd(typeof(T)); }
		public Component GetComponent(Type type) { return GetOrAdd(type); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var r = GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
			// On a placeholder with no match anywhere in its tree, the component is added to the
			// object itself, while Unity would return null.
			if (r == null && isPlaceholder && Engine.CanAdd(typeof(T))) r = GetComponent<T>();
			return r;
		}
		public Component GetComponentInChildren(Type type) { return Engine.Tree(this, false).Select(g => g.Get(type)).FirstOrDefault(c => c != null); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Engine.Tree(this, includeInactive).SelectMany(g => g.components).Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
				if (t.go.activeInHierarchy) { var c = t.go.Get(typeof(T)); if (c != null) return (T)(object)c; }
			return default(T);
		}
		public T[] GetComponentsInParent<T>()
		{
			var list = new List<T>();
			// Components on inactive parents are collected here, while Unity's overload without
			// arguments skips inactive objects.
			for (var t = transform; t != null; t = t.parent) list.AddRange(t.go.GetComponents<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Engine.CallByName(c, methodName, value, true);
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (var g in Engine.Tree(this, false).ToArray()) g.SendMessage(methodName, value, options);
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (var t = transform; t != null; t = t.parent) t.go.SendMessage(methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			var parts = name.Trim('/').Split('/');
			foreach (var go in Engine.AllObjects)
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				var t = go.transform.parent;
				int i = parts.Length - 2;
				for (; i >= 0 && t != null && t.go.name == parts[i]; i--) t = t.parent;
				if (i < 0 && (!name.StartsWith("/") || t == null)) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.AllObjects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}
	}
}
