// Stand-in for UnityEngine.GameObject: name, active state, layer, tag, components, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool self = true;
		internal bool prefab;
		internal bool keep;
		Transform tr;

		public int layer;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			tr = (Transform)Add(typeof(Transform), false);
			Engine.all.Add(this);
		}

		public GameObject() : this("New Game Object")
		{
		}

		internal bool live { get { return !prefab && !destroyed; } }
		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			self = value;
			Wake();
		}

		public void SetActiveRecursively(bool state)
		{
			Walk(tr, g => g.self = state);
			Wake();
		}

		static void Walk(Transform t, Action<GameObject> act)
		{
			act(t.gameObject);
			foreach (Transform c in t.children.ToArray())
				Walk(c, act);
		}

		// Awake every component not yet awake, once the object is live and active (not inside Engine.Build)
		internal void Wake(bool deep = true)
		{
			if (Engine.building > 0 || !live || !activeInHierarchy)
				return;
			foreach (Component c in comps.ToArray())
				if (!c.awoken && !c.destroyed && activeInHierarchy)
					Engine.Awake(c);
			if (deep)
				foreach (Transform c in tr.children.ToArray())
					c.gameObject.Wake();
		}

		internal Component Add(Type type, bool wake)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (wake && Engine.building == 0 && live && activeInHierarchy)
				Engine.Awake(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)Add(typeof(T), true); }

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in comps)
				if (c is T)
					return (T)c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component { return comps.OfType<T>().ToArray(); }

		public Component GetComponent(string type)
		{
			foreach (Component c in comps)
				if (c.GetType().Name == type || c.GetType().FullName == type)
					return c;
			return null;
		}

		// Unity 4: self first, then children depth first; inactive objects are skipped
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(tr, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, List<T> found) where T : Component
		{
			if (!t.gameObject.activeInHierarchy)
				return;
			foreach (Component c in t.gameObject.comps)
				if (c is T)
					found.Add((T)c);
			foreach (Transform c in t.children)
				Collect(c, found);
		}

		// calls the method on every script of the object, any access level, as Unity does
		public void SendMessage(string methodName)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in comps.ToArray())
					if (c is MonoBehaviour && !c.destroyed)
						received |= Engine.Call(c, methodName);
			if (!received)
				Engine.Print("[error] SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Only the object's own name is compared here, so a path such as "parent/child" gives null
		/// in this stub, unlike Unity, which also accepts a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.all)
				if (g.name == name && g.live && g.activeInHierarchy)
					return g;
			return null;
		}
	}
}
