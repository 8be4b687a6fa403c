using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start program does: a fresh engine and saved-data file, the scenes
/// registered, one scene loaded; what the game prints is kept in Lines.
/// </summary>
static class Play {
	public static readonly List<string> Lines = new List<string>();

	public static readonly string Root = FindRoot();

	static string FindRoot() {
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.csproj"))) {
			dir = Path.GetDirectoryName(dir);
		}
		return dir;
	}

	/// <summary>
	/// keepSaves leaves the saved-data file of the last start in place, as a restart of the game does.
	/// </summary>
	public static void Start(string scene, bool keepSaves = false) {
		if (!keepSaves || Engine.PrefsFile == null || !Engine.PrefsFile.StartsWith(Path.GetTempPath())) {
			Engine.PrefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");
		}
		Lines.Clear();
		Engine.Output = line => { lock (Lines) { Lines.Add(line); } };
		Engine.ResourcesFolder = Path.Combine(Root, "src", "Resources");
		Engine.Reset();
		MenuScenes.Register();
		GameScenes.Register();
		Application.LoadLevel(scene);
		Engine.Step();
	}

	/// <summary>
	/// The main menu after its first-start GREE question is answered.
	/// </summary>
	public static Slider Menu(string greeAnswer = "Don't use", bool keepSaves = false) {
		Start("Main", keepSaves);
		Engine.Run(0.5f);
		EtceteraAndroid.answer(greeAnswer);
		Engine.Run(0.5f);
		return (Slider)UnityEngine.Object.FindObjectOfType(typeof(Slider));
	}

	public static void Press(string name, float wait = 0.5f) {
		Assert.True(Engine.Press(name), name);
		Engine.Run(wait);
	}

	/// <summary>
	/// A tap on the centre of the screen: the selected card of the carousel.
	/// </summary>
	public static void Tap() {
		Engine.Touch(new Vector2(480, 320));
		Engine.Run(0.5f);
	}

	/// <summary>
	/// Slow swipes, one card each, until the named card is selected.
	/// </summary>
	public static Card SlideTo(Slider slider, string card) {
		int target = slider.cardList.FindIndex(c => c.name == card);
		while (slider.Indexer != target) {
			bool left = slider.Indexer < target;
			Engine.Swipe(new Vector2(left ? 700 : 450, 320), new Vector2(left ? 450 : 700, 320), 1);
			Engine.Run(2);
		}
		return slider.cardList[target];
	}

	public static string SpriteName(tk2dSprite s) {
		return s.collection.spriteDefinitions[s.spriteId].name;
	}

	public static bool Saw(string text) {
		lock (Lines) {
			return Lines.Exists(line => line.Contains(text));
		}
	}
}
