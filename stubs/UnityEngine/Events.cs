// Stands in for the Unity engine: UnityEngine.Events (UnityEvent with runtime listeners), UnityEngine.EventSystems and UnityEngine.SocialPlatforms.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		/// <summary>
		/// This stub always returns 0, while Unity counts the listeners assigned in the Inspector.
		/// </summary>
		public int GetPersistentEventCount() { return 0; }
	}
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (var c in calls.ToArray()) c(); }
	}
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public bool IsActive() { return isActiveAndEnabled; }
	}
	public class EventSystem : UIBehaviour
	{
		static EventSystem fallback;
		public static EventSystem current
		{
			// This stub creates an event system the first time current is read, while in Unity
			// current stays null until one exists.
			get { return fallback ?? (fallback = new EventSystem()); }
			set { fallback = value; }
		}
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
		public GameObject currentSelectedGameObject { get { return null; } }
		public void SetSelectedGameObject(GameObject selected) { }
	}
	public interface IEventSystemHandler { }
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform { }
}
