// Stand-in for UnityEngine.Application (scene loads through Engine, OpenURL prints, Quit ends the frames), RuntimePlatform, SystemLanguage, SystemInfo, Handheld.
using System;

namespace UnityEngine
{
	public static class Application
	{
		// loads happen at the end of the frame
		public static void LoadLevel(string name) { Engine.loads.Add(() => Engine.Load(name, false, null)); }
		public static void LoadLevel(int index) { Engine.loads.Add(() => Engine.Load(Engine.SceneName(index), false, null)); }
		public static void LoadLevelAdditive(string name) { Engine.loads.Add(() => Engine.Load(name, true, null)); }

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.loads.Add(() => Engine.Load(name, true, op));
			return op;
		}

		/// <summary>
		/// This only prints the address, while Unity opens it on the device.
		/// </summary>
		public static void OpenURL(string url) { Engine.Print("[url] " + url); }
		public static void Quit()
		{
			Engine.Print("[quit]");
			Engine.Quit();
		}
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }
		/// <summary>
		/// Always Android in this stub, whatever the host is, while Unity reports the platform the
		/// player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage l;
				return Enum.TryParse(Engine.Language, out l) ? l : SystemLanguage.Unknown;
			}
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, Unknown, Hungarian = Hugarian
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Engine.DeviceId; } }
	}

	public static class Handheld
	{
		public static void Vibrate() { Engine.Print("[vibrate]"); }
	}
}
