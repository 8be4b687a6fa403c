using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The game's saved-data store over PlayerPrefs. The score slot is kept under the key "score".
/// </summary>
public class DaldebexPrefer {

	private const string scoreKey = "score";

	/// <summary>
	/// Raised by a synced store when another device changes keys; the local store never raises it.
	/// </summary>
	public static event Action<ArrayList> keyValueStoreDidChangeEvent;

	public static bool HasKey(string key) {
		return PlayerPrefs.HasKey(key);
	}

	public static int GetInt(string key) {
		return PlayerPrefs.GetInt(key);
	}

	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
	}

	public static float GetFloat(string key) {
		return PlayerPrefs.GetFloat(key);
	}

	public static void SetFloat(string key, float value) {
		PlayerPrefs.SetFloat(key, value);
	}

	public static string GetString(string key) {
		return PlayerPrefs.GetString(key);
	}

	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
	}

	public static float GetScore() {
		return PlayerPrefs.GetFloat(scoreKey);
	}

	public static void SetScore(float score) {
		PlayerPrefs.SetFloat(scoreKey, score);
	}

	public static void DeleteAll() {
		PlayerPrefs.DeleteAll();
	}
}
