// Stand-in for UnityEngine.Object (name, null-when-destroyed, Instantiate, Destroy, FindObjectOfType), SerializeField and Debug.
using System;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (!Alive(a) || !Alive(b))
				return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == (o as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Clone(original); }

		// at the end of the frame
		public static void Destroy(Object obj)
		{
			if (obj)
				Engine.doomed.Add(obj);
		}

		public static void DestroyImmediate(Object obj) { Engine.Kill(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go)
				go.keep = true;
		}

		/// <summary>
		/// Only components are matched here, so asking for GameObject gives null, while Unity
		/// returns an active GameObject.
		/// </summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.all)
				if (go.live && go.activeInHierarchy)
					foreach (Component c in go.comps)
						if (type.IsInstanceOfType(c))
							return c;
			return null;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("[log] " + message); }
		public static void LogWarning(object message) { Engine.Print("[warning] " + message); }
		public static void LogError(object message) { Engine.Print("[error] " + message); }
	}
}
