// The start program: the Unity player's part. Registers the scenes, loads scene 0, runs the frame loop and the input lines
// (wait, touch, swipe, press, key, answer, gui, show, # comments) and prints what a player sees: scene loads, alerts, URLs,
// and every visible tk2dTextMesh text when it changes.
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
		while ((line = input.ReadLine()) != null)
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
					Engine.Output("[text] " + t.name + ": " + t.text);
				foreach (tk2dSprite p in OnScreen<tk2dSprite>().Where(p => p.color.a > 0 && p.collection))
					Engine.Output("[sprite] " + p.name + ": " + p.collection.spriteDefinitions[p.spriteId].name);
				foreach (AudioSource a in Engine.Objects.Select(g => g.GetComponent<AudioSource>()).Where(a => a && a.isPlaying))
					Engine.Output("[audio] " + a.name + " playing");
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
		for (int i = 0; i < count; i++)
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
		return OnScreen<tk2dTextMesh>().Where(t => t.text.Length > 0 && t.color.a > 0).ToList();
	}

	static List<T> OnScreen<T>() where T : Behaviour
	{
		GameObject[] objects = Engine.Objects.Where(g => g.activeInHierarchy).ToArray();
		Camera[] cams = objects.Select(g => g.GetComponent<Camera>()).Where(c => c && c.enabled).ToArray();
		return objects.Select(g => g.GetComponent<T>())
			.Where(t => t && t.enabled && (!t.renderer || t.renderer.enabled)
				&& (cams.Length == 0 || cams.Any(c => Sees(c, t.gameObject)))).ToList();
	}

	static bool Sees(Camera c, GameObject g)
	{
		Vector3 s = c.WorldToScreenPoint(g.transform.position);
		return (c.cullingMask & 1 << g.layer) != 0 && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
	}
}
