// Stand-in for UnityEngine.Component, Behaviour and Transform (hierarchy; world = parent's world applied to local).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;

		public override string name
		{
			get { return go.name; }
			set { go.name = value; }
		}

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public AudioSource audio { get { return go.GetComponent<AudioSource>(); } }
		public Camera camera { get { return go.GetComponent<Camera>(); } }
		public Collider collider { get { return go.GetComponent<Collider>(); } }
		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			// Only the flag changes here, while Unity also sends OnEnable or OnDisable to a
			// MonoBehaviour when this is toggled.
			set { isEnabled = value; }
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform up;
		Vector3 pos;
		Quaternion rot = Quaternion.identity;
		Vector3 scale = Vector3.one;

		public Vector3 localPosition { get { return pos; } set { pos = value; } }
		public Quaternion localRotation { get { return rot; } set { rot = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }

		public Vector3 position
		{
			get { return up == null ? pos : up.Apply(pos); }
			set { pos = up == null ? value : up.Unapply(value); }
		}

		public Quaternion rotation
		{
			get { return up == null ? rot : up.rotation * rot; }
			set { rot = up == null ? value : Quaternion.Inverse(up.rotation) * value; }
		}

		/// <summary>
		/// Internal here, so game code cannot read it, while Unity's Transform makes lossyScale
		/// public.
		/// </summary>
		internal Vector3 lossyScale { get { return up == null ? scale : Vector3.Scale(up.lossyScale, scale); } }

		// a point of this transform's space in world space, and back
		internal Vector3 Apply(Vector3 p)
		{
			Vector3 v = pos + rot * Vector3.Scale(scale, p);
			return up == null ? v : up.Apply(v);
		}

		internal Vector3 Unapply(Vector3 w)
		{
			Vector3 v = Quaternion.Inverse(rot) * ((up == null ? w : up.Unapply(w)) - pos);
			return new Vector3(Div(v.x, scale.x), Div(v.y, scale.y), Div(v.z, scale.z));
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		// keeps the world position, rotation and scale, as Unity does
		public Transform parent
		{
			get { return up; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				Attach(value);
				position = p;
				rotation = r;
				scale = up == null ? s : new Vector3(Div(s.x, up.lossyScale.x), Div(s.y, up.lossyScale.y), Div(s.z, up.lossyScale.z));
				gameObject.Wake();
			}
		}

		internal void Attach(Transform p)
		{
			if (up != null)
				up.children.Remove(this);
			up = p;
			if (p != null)
				p.children.Add(this);
		}

		// a child by name, or a path of names separated by '/'
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}
	}
}
