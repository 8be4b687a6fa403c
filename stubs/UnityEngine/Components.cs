// Stand-in for UnityEngine's built-in components: Camera (orthographic), Collider/BoxCollider (ray hits), Renderer, MeshRenderer,
// MeshFilter, AudioSource (no sound, prints when one starts), Animation, ParticleAnimator, ParticleEmitter; TransparencySortMode, WrapMode.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] float size = 320;
		[SerializeField] TransparencySortMode sortMode;
		[SerializeField] int mask = -1;

		// half the screen height in world units
		public float orthographicSize { get { return size; } set { size = value; } }
		public TransparencySortMode transparencySortMode { get { return sortMode; } set { sortMode = value; } }
		public int cullingMask { get { return mask; } set { mask = value; } }

		float unitsPerPixel { get { return size / (Screen.height / 2f); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / unitsPerPixel + Screen.width / 2f, (w.y - c.y) / unitsPerPixel + Screen.height / 2f, w.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1)); }

		internal bool Sees(GameObject g)
		{
			Vector3 s = WorldToScreenPoint(g.transform.position);
			return (mask & 1 << g.layer) != 0 && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
		}

		static Camera[] all
		{
			get { return Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).Where(c => c && c.enabled).ToArray(); }
		}

		// the camera of the object tagged "MainCamera" or named "Main Camera", else the first camera
		public static Camera main
		{
			get
			{
				Camera[] cams = all;
				Camera tagged = Array.Find(cams, c => c.gameObject.tag == "MainCamera" || c.name == "Main Camera");
				return tagged ?? (cams.Length > 0 ? cams[0] : null);
			}
		}

		public static Camera mainCamera { get { return main; } }

		// the camera a parent holds (as 2D Toolkit looks), else one whose view holds the object, else the main one
		internal static Camera Seeing(GameObject g)
		{
			for (Transform t = g.transform; t != null; t = t.parent)
				if (t.camera)
					return t.camera;
			return Array.Find(all, c => c.Sees(g)) ?? main;
		}
	}

	public class Collider : Component
	{
		[SerializeField] bool isEnabled = true;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 ext = new Vector3(0.5f, 0.5f, 0.5f);

		public Vector3 extents { get { return ext; } set { ext = value; } }

		// slab test against the box: centre = transform position, extents scaled by the transform
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy)
				return false;
			Vector3 c = transform.position, e = Vector3.Scale(ext, transform.lossyScale);
			float[] o = { ray.origin.x - c.x, ray.origin.y - c.y, ray.origin.z - c.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] h = { Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z) };
			float near = 0, far = distance;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (Math.Abs(o[i]) > h[i])
						return false;
					continue;
				}
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far)
					return false;
			}
			hitInfo.distance = near;
			hitInfo.point = ray.origin + ray.direction * near;
			hitInfo.collider = this;
			return true;
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool isEnabled = true;
		public Material sharedMaterial;
		Material own;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

		// as Unity: the first use makes this renderer's own copy of the shared material
		public Material material
		{
			get { return own ?? (own = sharedMaterial ? new Material(sharedMaterial) : new Material()); }
			set { own = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		[SerializeField] Mesh shared;

		public Mesh mesh { get { return shared ?? (shared = new Mesh()); } set { shared = value; } }
	}

	// no sound: the state, and a line when a sound starts
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		[SerializeField] float vol = 1, pit = 1;
		bool playing;

		public float volume { get { return vol; } set { vol = value; } }
		public float pitch { get { return pit; } set { pit = value; } }
		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = true;
			Started(name, clip);
		}

		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { Started(name, clip); }
		// as Unity: a one-shot object plays it
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Started("One shot audio", clip); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { Started("One shot audio", clip); }

		static void Started(string source, AudioClip clip) { Engine.Print("[sound] " + source + (clip ? ": " + clip.name : "")); }
	}

	public class Animation : Behaviour
	{
		public void Stop() { }
	}

	public class ParticleAnimator : Component
	{
		[field: SerializeField] public bool autodestruct { get; set; }
	}

	public class ParticleEmitter : Component
	{
		[field: SerializeField] public float maxEnergy { get; set; }
	}

	public enum TransparencySortMode
	{
		Default, Perspective, Orthographic
	}

	public enum WrapMode
	{
		Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8
	}
}
