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

	public static bool Saw(string text) {
		lock (Lines) {
			return Lines.Exists(line => line.Contains(text));
		}
	}
}
