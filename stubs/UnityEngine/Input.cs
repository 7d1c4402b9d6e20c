// Stands in for the Unity engine: Input (mouse, one simulated touch, keys), set by the host through Engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		static Vector3 mouse;
		static bool held, down, up, moved;
		static Vector2 lastTouchPos;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>(), releaseNext = new HashSet<KeyCode>();
		public static bool multiTouchEnabled = true;
		public static bool touchSupported = true;

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 is tracked; Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static bool anyKey { get { return keys.Count > 0 || held; } }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || down; } }

		public static int touchCount { get { return held || up ? 1 : 0; } }
		/// <summary>
		/// The index is ignored and the mouse state is always returned, while Unity throws for an
		/// index at or past touchCount.
		/// </summary>
		public static Touch GetTouch(int index)
		{
			var phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary;
			// tapCount is fixed at 1 instead of counting quick repeated taps.
			return new Touch { fingerId = 0, position = mouse, deltaPosition = moved ? (Vector2)mouse - lastTouchPos : Vector2.zero, phase = phase, tapCount = 1, deltaTime = Time.deltaTime };
		}
		public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }

		internal static void SetMouse(Vector2 position, bool isDown)
		{
			if (held && (Vector2)mouse != position) { moved = true; lastTouchPos = mouse; }
			mouse = position;
			if (isDown && !held) down = true;
			if (!isDown && held) up = true;
			held = isDown;
		}
		internal static void PressKey(KeyCode key) { SetKey(key, true); releaseNext.Add(key); }
		internal static void SetKey(KeyCode key, bool isDown)
		{
			if (isDown && keys.Add(key)) keysDown.Add(key);
			if (!isDown && keys.Remove(key)) keysUp.Add(key);
		}
		internal static void EndFrame()
		{
			down = up = moved = false;
			keysDown.Clear();
			keysUp.Clear();
			foreach (var k in releaseNext) if (keys.Remove(k)) keysUp.Add(k);
			releaseNext.Clear();
		}
		internal static void Reset()
		{
			EndFrame();
			keys.Clear(); keysUp.Clear();
			held = false;
			mouse = Vector3.zero;
		}
	}
}
