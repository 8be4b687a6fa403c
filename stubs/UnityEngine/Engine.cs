// Stand-in for the Unity player loop: the host API (settings, scenes, prefabs, frames, input, background and return, quit) the start program and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static string ResourcesFolder { get; set; }
		public static Action<string> Output { get; set; }
		public static string PrefsFile { get; set; }
		public static string Language { get; set; }
		public static string DeviceId { get; set; }
		public static string Market { get; set; }

		internal static List<GameObject> all = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<Object> doomed = new List<Object>();
		internal static List<Action> loads = new List<Action>();
		internal static List<WWW> downloads = new List<WWW>();
		internal static List<string> sceneNames = new List<string>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static int building;
		internal static int frame;
		internal static float time, realtime, delta, timeScale = 1;
		internal static int loadedLevel = -1;
		internal static string loadedLevelName = "";
		internal static string gui;
		internal static bool inGui;
		static bool away, quitting, stepping;

		// true once Application.Quit has run its course: no more frames
		public static bool HasQuit { get; private set; }

		static Engine()
		{
			ResourcesFolder = "Resources";
			Output = Console.WriteLine;
			PrefsFile = Env("GAME_PREFS", "playerprefs.json");
			Language = Env("GAME_LANGUAGE", "English");
			DeviceId = Env("GAME_DEVICE_ID", "device-0001");
			Market = Env("GAME_MARKET", "Playstore");
		}

		static string Env(string name, string fallback)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}

		internal static void Print(string s) { Output(s); }

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
			Print("[exception] " + e.GetType().Name + ": " + e.Message + " " + at);
		}

		public static IEnumerable<GameObject> Objects { get { return all.Where(g => !g.prefab && !g.destroyed).ToArray(); } }

		// tests: back to a fresh player
		public static void Reset()
		{
			foreach (GameObject g in all)
			{
				g.destroyed = true;
				foreach (Component c in g.comps)
					c.destroyed = true;
			}
			all.Clear();
			routines.Clear();
			doomed.Clear();
			loads.Clear();
			downloads.Clear();
			scenes.Clear();
			sceneNames.Clear();
			prefabs.Clear();
			Input.Clear();
			gui = null;
			building = frame = 0;
			time = realtime = delta = 0;
			timeScale = 1;
			loadedLevel = -1;
			loadedLevelName = "";
			away = quitting = stepping = HasQuit = false;
			// Seeded with 0 so that every run repeats, while Unity seeds Random with a different
			// value at each launch.
			Random.rng = new System.Random(0);
			PlayerPrefs.Load();
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
			sceneNames.Add(name);
		}

		public static void Build(Action build)
		{
			building++;
			try
			{
				build();
			}
			finally
			{
				building--;
			}
			if (building == 0)
				foreach (GameObject g in all.ToArray())
					g.Wake(false);
		}

		public static void MakePrefab(GameObject root)
		{
			root.prefab = true;
			foreach (Transform c in root.transform.children)
				MakePrefab(c.gameObject);
		}

		public static void RegisterPrefab(string path, Object prefab) { prefabs[path] = prefab; }

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
				Step();
		}

		public static void Step()
		{
			if (away || HasQuit)
				return;
			stepping = true;
			// Every pending WWW finishes at the start of the next frame here, while in Unity a
			// download takes as long as the network needs.
			foreach (WWW w in downloads.ToArray())
				w.Finish();
			downloads.Clear();
			frame++;
			// Each frame counts exactly 1/60 s here, times timeScale, while Unity measures the
			// real length of every frame.
			delta = timeScale / 60f;
			time += delta;
			realtime += 1 / 60f;
			Input.Next();
			List<MonoBehaviour> list = Behaviours();
			foreach (MonoBehaviour b in list)
				if (!b.started && b.runs)
				{
					b.started = true;
					Call(b, "Start");
				}
			Each(list, "Update");
			foreach (Coroutine c in routines.ToArray())
				c.Tick();
			routines.RemoveAll(c => c.done);
			Each(list, "LateUpdate");
			// OnGUI runs only on a frame with a pending GuiClick, while Unity calls it at least
			// once every frame for layout and repaint.
			if (gui != null)
			{
				inGui = true;
				Each(Behaviours(), "OnGUI");
				inGui = false;
				gui = null;
			}
			while (doomed.Count > 0)
			{
				Object[] d = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in d)
					Kill(o);
			}
			while (loads.Count > 0)
			{
				Action load = loads[0];
				loads.RemoveAt(0);
				load();
			}
			stepping = false;
			if (quitting)
				Quit();
		}

		// Application.Quit: OnApplicationQuit to every behaviour at the end of the frame (now, between frames), then no more frames
		internal static void Quit()
		{
			quitting = true;
			if (stepping || HasQuit)
				return;
			Send(Behaviours(), "OnApplicationQuit");
			HasQuit = true;
		}

		// the app goes to the background (no frames run) or comes back, as the Unity player tells every active behaviour
		public static void Pause(bool paused)
		{
			away = paused;
			Send(Behaviours(), "OnApplicationPause", paused);
		}

		static void Send(List<MonoBehaviour> list, string message, params object[] args)
		{
			foreach (MonoBehaviour b in list)
				if (!b.destroyed)
					Call(b, message, args);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in all)
				if (g.live && g.activeInHierarchy)
					foreach (Component c in g.comps)
						if (c is MonoBehaviour && c.awoken)
							list.Add((MonoBehaviour)c);
			return list;
		}

		static void Each(List<MonoBehaviour> list, string message)
		{
			foreach (MonoBehaviour b in list)
				if (b.started && b.runs)
					Call(b, message);
		}

		internal static void Awake(Component c)
		{
			c.awoken = true;
			if (c is MonoBehaviour)
				Call(c, "Awake");
		}

		// the most derived method of that name, any access level; a returned IEnumerator runs as a coroutine
		internal static MethodInfo Method(Type type, string name, int args)
		{
			var key = (type, name, args);
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
				methods[key] = m;
			}
			return m;
		}

		internal static bool Call(Component c, string name, params object[] args)
		{
			MethodInfo m = Method(c.GetType(), name, args.Length);
			if (m == null)
				return false;
			try
			{
				IEnumerator routine = m.Invoke(c, args) as IEnumerator;
				if (routine != null)
					((MonoBehaviour)c).StartCoroutine(routine);
			}
			catch (Exception e)
			{
				Report(e);
			}
			return true;
		}

		internal static void Kill(Object o)
		{
			if (!o)
				return;
			GameObject g = o as GameObject;
			Component comp = o as Component;
			if (g != null)
			{
				foreach (Component c in g.comps.ToArray())
					if (c.awoken && c is MonoBehaviour)
						Call(c, "OnDestroy");
				foreach (Transform t in g.transform.children.ToArray())
					Kill(t.gameObject);
				foreach (Component c in g.comps)
					c.destroyed = true;
				g.transform.Attach(null);
				all.Remove(g);
			}
			else if (comp is Transform)
				return;
			else if (comp != null)
			{
				if (comp.awoken && comp is MonoBehaviour)
					Call(comp, "OnDestroy");
				comp.gameObject.comps.Remove(comp);
			}
			o.destroyed = true;
		}

		// Instantiate: the whole hierarchy, serialized fields copied, references into it remapped, then Awake
		internal static Object Clone(Object original)
		{
			GameObject src = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (!src)
				return null;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.position = src.transform.position;
			copy.transform.rotation = src.transform.rotation;
			foreach (KeyValuePair<object, object> p in map.ToArray())
				if (p.Key is Component && !(p.Key is Transform))
					CopyFields(p.Key, p.Value, p.Key.GetType(), map);
			copy.Wake(true);
			return map[original] as Object;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name) { layer = src.layer, tag = src.tag, self = src.self };
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.Attach(parent);
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.comps)
				if (!(c is Transform))
					map[c] = g.Add(c.GetType(), false);
			foreach (Transform t in src.transform.children)
				CopyTree(t.gameObject, g.transform, map);
			return g;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Storable(f.FieldType))
						f.SetValue(to, Copy(f.GetValue(from), map));
		}

		static bool Storable(Type t)
		{
			if (t.IsArray)
				return Storable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Storable(t.GetGenericArguments()[0]);
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
					&& !(t.Namespace ?? "").StartsWith("System"));
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			object m;
			if (v == null || v is string || v.GetType().IsValueType)
				return v;
			if (v is Object)
				return map.TryGetValue(v, out m) ? m : v;
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++)
					a.SetValue(Copy(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList)
			{
				IList list = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v)
					list.Add(Copy(e, map));
				return list;
			}
			object o = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, o, v.GetType(), map);
			return o;
		}

		internal static void Load(string name, bool additive, AsyncOperation op)
		{
			Action build;
			if (name == null || !scenes.TryGetValue(name, out build))
			{
				Print("[error] Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject g in all.ToArray())
					if (g.live && g.transform.parent == null && !Kept(g.transform))
						Kill(g);
				loadedLevel = sceneNames.IndexOf(name);
				loadedLevelName = name;
			}
			Build(build);
			if (op != null)
				op.done = true;
			Print("[scene] " + name + " loaded");
		}

		static bool Kept(Transform t)
		{
			return t.gameObject.keep || t.children.Any(Kept);
		}

		internal static string SceneName(int index) { return index >= 0 && index < sceneNames.Count ? sceneNames[index] : null; }

		// input, applied on the coming frames
		public static void Touch(Vector2 screen)
		{
			Input.Enqueue(screen, TouchPhase.Began, true, true, false);
			Input.Enqueue(screen, TouchPhase.Ended, false, false, true);
		}

		public static void Swipe(Vector2 from, Vector2 to, float seconds)
		{
			int n = Math.Max(1, (int)Math.Round(seconds * 60));
			Input.Enqueue(from, TouchPhase.Began, true, true, false);
			for (int i = 1; i <= n; i++)
				Input.Enqueue(from + (to - from) * ((float)i / n), TouchPhase.Moved, false, true, false);
			Input.Enqueue(to, TouchPhase.Ended, false, false, true);
		}

		public static void Key(KeyCode key) { Input.nextKeys.Add(key); }

		public static void GuiClick(string label) { gui = label; }

		public static bool Press(string objectName)
		{
			GameObject g = GameObject.Find(objectName);
			if (!g)
				return false;
			tk2dButton b = g.GetComponent<tk2dButton>();
			Camera cam = b && b.viewCamera ? b.viewCamera : Camera.Seeing(g);
			if (!cam)
				return false;
			Vector3 p = cam.WorldToScreenPoint(g.transform.position);
			Touch(new Vector2(p.x, p.y));
			return true;
		}
	}
}
