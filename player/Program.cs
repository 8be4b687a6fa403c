// The start program: the Unity player's part. Registers the scenes, loads scene 0, runs the frame loop and the input lines
// (wait, touch, swipe, press, key, answer, gui, show, background, foreground, # comments) and prints what a player sees and
// hears: scene loads, alerts, URLs, sounds as they start, and every visible tk2dTextMesh text when it changes. Ends when the
// game quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	static Dictionary<tk2dTextMesh, string> shown = new Dictionary<tk2dTextMesh, string>();

	public static int Main(string[] args)
	{
		Engine.ResourcesFolder = Path.Combine(Root(), "src", "Resources");
		// a fresh player with the engine's fixed random seed, so an input file replays the same run
		Engine.Reset();
		MenuScenes.Register();
		GameScenes.Register();
		Application.LoadLevel(0);
		Frames(1);
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		string line;
		while (!Engine.HasQuit && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Engine.Output("> " + line);
			string[] w = line.Split(new[] { ' ' }, 2);
			string rest = w.Length > 1 ? w[1].Trim() : "";
			float[] n = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
			switch (w[0])
			{
			case "wait":
				Frames((int)Math.Round(n[0] * 60));
				break;
			case "touch":
				Engine.Touch(new Vector2(n[0], n[1]));
				Frames(2);
				break;
			case "swipe":
				Engine.Swipe(new Vector2(n[0], n[1]), new Vector2(n[2], n[3]), n[4]);
				Frames(Math.Max(1, (int)Math.Round(n[4] * 60)) + 2);
				break;
			case "press":
				if (!Engine.Press(rest))
					Engine.Output("[press] nothing named " + rest + " on screen");
				Frames(2);
				break;
			case "key":
				Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				Frames(1);
				break;
			case "answer":
				EtceteraAndroid.answer(rest);
				break;
			case "gui":
				Engine.GuiClick(rest);
				Frames(1);
				break;
			case "show":
				Engine.Output("[show] scene " + Application.loadedLevelName);
				foreach (tk2dTextMesh t in Visible())
					Engine.Output("[text] " + t.name + ": " + t.text + Tint(t.color));
				foreach (GameObject g in InView())
				{
					string look = Look(g);
					if (look != null)
						Engine.Output("[sprite] " + g.name + look);
				}
				foreach (AudioSource a in Engine.Objects.SelectMany(g => g.GetComponents<AudioSource>()).Where(a => a.isPlaying))
					Engine.Output("[audio] " + a.name + (a.clip ? ": " + a.clip.name : "") + " playing");
				break;
			case "background":
				Engine.Pause(true);
				break;
			case "foreground":
				Engine.Pause(false);
				Frames(2);
				break;
			default:
				Engine.Output("[input] unknown line: " + line);
				break;
			}
		}
		return 0;
	}

	// the repository root: the folder holding src/ above the program
	static string Root()
	{
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources")))
				return d.FullName;
		return Directory.GetCurrentDirectory();
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.HasQuit; i++)
		{
			Engine.Step();
			List<tk2dTextMesh> now = Visible();
			foreach (tk2dTextMesh t in now)
			{
				string was;
				if (!shown.TryGetValue(t, out was) || was != t.text)
					Engine.Output("[text] " + t.name + ": " + t.text);
				shown[t] = t.text;
			}
			foreach (tk2dTextMesh t in shown.Keys.Except(now).ToList())
				shown.Remove(t);
		}
	}

	// texts on screen: active, rendered, not transparent, and in a camera's view
	static List<tk2dTextMesh> Visible()
	{
		return InView().Select(g => g.GetComponent<tk2dTextMesh>())
			.Where(t => t && t.enabled && (!t.renderer || t.renderer.enabled) && t.text.Length > 0 && t.color.a > 0).ToList();
	}

	// what a drawn object shows: a 2D Toolkit sprite (its collection and sprite, if it has one), an animated body, or a
	// mesh (its texture, if it has one), with its colour when tinted or faded; null when nothing of it is seen
	static string Look(GameObject g)
	{
		tk2dSprite s = g.GetComponent<tk2dSprite>();
		EasyMotion2D.SpriteRenderer body = g.GetComponent<EasyMotion2D.SpriteRenderer>();
		Renderer r = g.renderer;
		if (r && !r.enabled)
			return null;
		if (s && s.enabled)
			return Shown(s.collection ? ": " + s.collection.name + "/" + s.collection.spriteDefinitions[s.spriteId].name : "", s.color);
		if (body && body.enabled)
			return Shown("", body.color);
		if (r && !g.GetComponent<tk2dTextMesh>())
			return Shown(r.material.mainTexture ? ": " + r.material.mainTexture.name : "", r.material.color);
		return null;
	}

	static string Shown(string what, Color c)
	{
		return c.a > 0 ? what + Tint(c) : null;
	}

	static string Tint(Color c)
	{
		return c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1 ? "" : " " + c;
	}

	static List<GameObject> InView()
	{
		GameObject[] objects = Engine.Objects.Where(g => g.activeInHierarchy).ToArray();
		Camera[] cams = objects.Select(g => g.GetComponent<Camera>()).Where(c => c && c.enabled).ToArray();
		return objects.Where(g => cams.Length == 0 || cams.Any(c => Sees(c, g))).ToList();
	}

	static bool Sees(Camera c, GameObject g)
	{
		Vector3 s = c.WorldToScreenPoint(g.transform.position);
		return (c.cullingMask & 1 << g.layer) != 0 && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
	}
}
