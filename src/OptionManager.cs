/*
 * Holds the effect sound, music and vibration options for the whole game and keeps them in
 * DaldebexPrefer. Every setter saves all three; Awake reads them back and keeps the object across
 * scene loads.
 */
using UnityEngine;

public class OptionManager : MonoBehaviour {

	private bool vibration; // with iad
	private bool effectSound;
	private bool bgm;


	public bool Vibration	{
		get{
			// Vibration reads false whenever IsVibratable is false, whatever is stored.
			if (!IsVibratable()) return false;
			return vibration;
		}
		set{
			vibration=value;
			SaveStatus();
		}
	}

	public bool EffectSound {
		get{
			return effectSound;
		}
		set{
			effectSound=value;
			SaveStatus();
		}
	}

	public bool BGM {
		get{
			return bgm;
		}
		set{
			bgm=value;
			SaveStatus();
			// Starts or stops the object named BGM to match the new value; each lookup is by name.
			if (!GameObject.Find("BGM").audio.isPlaying && bgm) {
				GameObject.Find("BGM").audio.Play();
			} else if (GameObject.Find("BGM").audio.isPlaying && !bgm) {
				GameObject.Find("BGM").audio.Stop();
			}
		}
	}
	private static OptionManager instance;
	public static OptionManager Instance
	{
		get
		{
			if (instance==null)
			{
				instance=new GameObject("OptionManager").AddComponent<OptionManager>();
				
			}
			return instance;
		}
	}
	
	
	public void OnApplicationQuit() {
		instance = null;
		
		
	}
	
	

	public void Awake() {
		DontDestroyOnLoad(this.gameObject);
		ReadStatus();
	}
	
	public void ReadStatus() {
		if (DaldebexPrefer.HasKey("Effect_Sound")) {
			// Values are written by bool.ToString as True or False, which bool.Parse reads back. A
			// missing key means on.
			effectSound = bool.Parse(DaldebexPrefer.GetString("Effect_Sound"));
		} else {
			effectSound = true;
		}

		if (DaldebexPrefer.HasKey("BGM_Sound")) {
			bgm = bool.Parse(DaldebexPrefer.GetString("BGM_Sound"));
		} else {
			bgm = true;
		}

		if (DaldebexPrefer.HasKey("Vibration")) {
			vibration = bool.Parse(DaldebexPrefer.GetString("Vibration"));
		} else {
			vibration = true;
		}
	}
	
	public void SaveStatus() {
		DaldebexPrefer.SetString("Effect_Sound", effectSound.ToString());
		DaldebexPrefer.SetString("BGM_Sound", bgm.ToString());
		DaldebexPrefer.SetString("Vibration", vibration.ToString());

	}

	public void PlayBGM() {
		
	}

	public bool IsVibratable() {
		return true;
	}
	


}
