// Stand-in for UnityEngine.Input (touches, mouse, keys fed by Engine), Touch, TouchPhase, KeyCode, Screen, Time and GUILayout.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		class Frame
		{
			public Touch[] touches = new Touch[0];
			public bool down, held, up;
			public Vector3 mouse;
		}

		static List<Frame> queue = new List<Frame>();
		static Frame now = new Frame();
		static Vector2 last;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();

		internal static void Enqueue(Vector2 pos, TouchPhase phase, bool down, bool held, bool up)
		{
			Touch t = new Touch { pos = pos, delta = phase == TouchPhase.Began ? Vector2.zero : pos - last, ph = phase };
			last = pos;
			queue.Add(new Frame { touches = new[] { t }, down = down, held = held, up = up, mouse = new Vector3(pos.x, pos.y, 0) });
		}

		internal static void Next()
		{
			Vector3 mouse = now.mouse;
			now = queue.Count > 0 ? queue[0] : new Frame { mouse = mouse };
			if (queue.Count > 0)
				queue.RemoveAt(0);
			keys = nextKeys;
			nextKeys = new HashSet<KeyCode>();
		}

		internal static void Clear()
		{
			queue.Clear();
			now = new Frame();
			keys.Clear();
			nextKeys.Clear();
		}

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// Only button 0 ever reads as pressed in this stub; Unity also reports the right (1) and
		/// middle (2) buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && now.held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && now.down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && now.up; }
		public static Vector3 mousePosition { get { return now.mouse; } }
		public static int touchCount { get { return now.touches.Length; } }
		public static Touch[] touches { get { return (Touch[])now.touches.Clone(); } }
		public static Touch GetTouch(int index) { return now.touches[index]; }
	}

	public struct Touch
	{
		internal Vector2 pos, delta;
		internal TouchPhase ph;

		/// <summary>
		/// Every touch has id 0 in this stub, unlike Unity, which gives each finger its own id.
		/// </summary>
		public int fingerId { get { return 0; } }
		public Vector2 position { get { return pos; } }
		public Vector2 deltaPosition { get { return delta; } }
		public TouchPhase phase { get { return ph; } }
	}

	public enum TouchPhase
	{
		Began, Moved, Stationary, Ended, Canceled
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 960 by 640 in this stub, whereas Unity reports the actual size of the screen or
		/// window.
		/// </summary>
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}

	// a fixed step of 1/60 s per frame; realtimeSinceStartup advances unscaled
	public static class Time
	{
		public static float deltaTime { get { return Engine.delta; } }
		/// <summary>
		/// No smoothing in this stub, unlike Unity, which averages deltaTime over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return Engine.delta; } }
		public static float time { get { return Engine.time; } }
		public static float realtimeSinceStartup { get { return Engine.realtime; } }
		public static int frameCount { get { return Engine.frame; } }

		public static float timeScale
		{
			get { return Engine.timeScale; }
			set { Engine.timeScale = value; }
		}
	}

	public static class GUILayout
	{
		// true in the OnGUI pass that follows Engine.GuiClick(text)
		public static bool Button(string text) { return Engine.inGui && Engine.gui == text; }
	}
}
