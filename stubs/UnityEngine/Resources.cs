// Stand-in for UnityEngine.Resources and the asset types it hands out (TextAsset, Texture, Texture2D, Material, Mesh, AudioClip).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Only the size is read, from the big-endian PNG header fields at bytes 16 and 20; Unity
	/// decodes the whole image.
	/// </summary>
	public static class Resources
	{
		// a registered prefab, else src/Resources/<path>.txt|.json|.bytes as a TextAsset or <path>.png as a Texture2D named by its path, else null
		public static Object Load(string path)
		{
			Object o;
			if (Engine.prefabs.TryGetValue(path, out o))
				return o;
			string file = Path.Combine(Engine.ResourcesFolder, path);
			foreach (string ext in new[] { ".txt", ".json", ".bytes" })
				if (File.Exists(file + ext))
					return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file + ext) };
			if (!File.Exists(file + ".png"))
				return null;
			byte[] png = File.ReadAllBytes(file + ".png");
			return new Texture2D(BigEndian(png, 16), BigEndian(png, 20)) { name = path };
		}

		static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }

		/// <summary>
		/// Empty in this stub; Unity frees loaded assets that nothing references.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}
	}

	public class TextAsset : Object
	{
		internal byte[] bytes;

		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// pixels are not decoded: a blank (transparent) block
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) { return new Color[blockWidth * blockHeight]; }
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material()
		{
		}

		public Material(Material source)
		{
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

		public Color color
		{
			get { Color c; return colors.TryGetValue("_Color", out c) ? c : Color.white; }
			set { colors["_Color"] = value; }
		}

		public Texture mainTexture
		{
			get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; }
			set { textures["_MainTex"] = value; }
		}
	}

	public class Mesh : Object
	{
		public Vector2[] uv { get; set; } = new Vector2[0];
	}

	public class AudioClip : Object
	{
	}
}
