/*
 * Pauses and resumes play for the Game scene. PauseGame sets Time.timeScale to 0 and sets the flag
 * that other managers check to skip their frame updates. It also shows the pause menu and, outside
 * the tutorial, raises mercUpAndDown; UnPauseGame reverses each step. Whether the menu counts as
 * shown comes from the shouldReact flags of the pause layer's controls, not from isGamePaused.
 */
using UnityEngine;

public class PauseManager : MonoBehaviour {
	bool isGamePaused;
	private static PauseManager instance;
	public static PauseManager Instance
	{
		get
		{
			// Reuses a component on an object named PauseManager, adds one to that object, or
			// creates the object.
			if (instance == null) {
				GameObject g = GameObject.Find ("PauseManager");
				if (g != null) {
					PauseManager manager = g.GetComponent<PauseManager>();
					if (manager !=null)
					{
						instance = manager;	//instance overwritten(if in one Scene, a few managers exist.)
					}
					else
					{
						instance = g.AddComponent<PauseManager>();
					}
				}
				if (g == null) instance = new GameObject("PauseManager").AddComponent<PauseManager>();
			}
			
			return instance;
		}
	}

	CameraFade cameraFade;
	GameObject pauseLayer;
	tk2dButton pauseButton;
	Vector3 pauseButtonOriginalPosition;
	public Vector3 pauseButtonPausePosition;
	public MoveUpAndDown mercUpAndDown;

	void Start () {
		if (GameObject.Find("BGM") != null && !GameObject.Find("BGM").audio.isPlaying && OptionManager.Instance.BGM) {
    		GameObject.Find("BGM").audio.Play();
    	}
		cameraFade = GameObject.Find ("Fader").GetComponent<CameraFade> ();
		pauseLayer = GameObject.Find ("Pause Layer");
		pauseButton = GameObject.Find ("Pause Button").GetComponent<tk2dButton> ();
		// Starts with every pause-layer control switched off.
		ShowPauseMenu (false);
	}

	public void PauseGame() {
		if (GameManager.Instance.isGameOver) return;
		cameraFade.SemiFade (true);
		isGamePaused = true;
		// Anything driven by Time.deltaTime stops while the scale is 0.
		Time.timeScale = 0f;
		pauseButton.renderer.enabled = false;
		pauseButton.enabled = false;
		ShowPauseMenu (true);
		// In the tutorial, only the fade, time scale, pause button and menu change.
		if (!GameManager.Instance.tileManager.isTutorial) {
			// The berserker menu moves only while shouldLockBerserker is set.
			if (GameManager.Instance.shouldLockBerserker) {
				GameManager.Instance.characterManager.berserkerMenu.MoveDown(.5f);
			}
			GameObject.Find ("GUIManager").GetComponent<BoosterUI> ().RefreshUI ();
			mercUpAndDown.MoveUp();
			foreach (CharacterRoller roller in mercUpAndDown.GetComponentsInChildren<CharacterRoller>()) {
				roller.StartRolling();
			}
			
		}
		if (OptionManager.Instance.EffectSound) {
			audio.Play();
		}
	}

	public void UnPauseGame() {
		if (GameManager.Instance.isGameOver) return;
		// A second unpause while the menu is already hidden does nothing.
		if (IsPauseMenuShow () == false)
			return;
		cameraFade.SemiFade (false);
		isGamePaused = false;
		Time.timeScale = 1f;
		// Music is brought in line with the BGM option in both directions.
		if (GameObject.Find("BGM") != null && !GameObject.Find("BGM").audio.isPlaying && OptionManager.Instance.BGM) {
    		GameObject.Find("BGM").audio.Play();
    	}

    	if (GameObject.Find("BGM") != null && GameObject.Find("BGM").audio.isPlaying && !OptionManager.Instance.BGM) {
    		GameObject.Find("BGM").audio.Stop();
    	}

		pauseButton.renderer.enabled = true;
		pauseButton.enabled = true;
		ShowPauseMenu (false);
		if (!GameManager.Instance.tileManager.isTutorial) {
			if (GameManager.Instance.shouldLockBerserker) {
				GameManager.Instance.characterManager.berserkerMenu.MoveUp();
			}
			mercUpAndDown.MoveDown();
			foreach (CharacterRoller roller in mercUpAndDown.GetComponentsInChildren<CharacterRoller>()) {
				roller.StopRolling(0f);
			}
		}
		if (OptionManager.Instance.EffectSound) {
			audio.Play();
		}
	}

	public void PauseOrUnPauseGame() {
		// Chooses by menu visibility rather than by isGamePaused.
		if (IsPauseMenuShow()) UnPauseGame ();
		else PauseGame ();
	}

	public bool IsGamePaused {
		get {
			return isGamePaused;
		}
	}

	// When the app focus is lost.
	void OnApplicationPause(bool pause) {
		if (!GameManager.Instance.isGameOver) {
			// Runs PauseGame for either value of pause while the run is live.
			PauseGame ();
		} // To prevent losing buff
	}

	void ShowPauseMenu(bool toOn) {
		tk2dToggle[] toggles = pauseLayer.GetComponentsInChildren<tk2dToggle>();
		
		foreach (tk2dToggle toggle in toggles) {
			toggle.ButtonOnOff(toOn);
		}
		
		tk2dButtonIgnoreAnimationWhenPause[] buttons = pauseLayer.GetComponentsInChildren<tk2dButtonIgnoreAnimationWhenPause>();
		
		foreach (tk2dButtonIgnoreAnimationWhenPause button in buttons) {
			button.ButtonOnOff(toOn);
		}

	}

	/// <summary>
	/// Returns true as soon as any toggle or button in the pause layer reacts, and false for an
	/// empty layer.
	/// </summary>
	bool IsPauseMenuShow () {
		tk2dToggle[] toggles = pauseLayer.GetComponentsInChildren<tk2dToggle>();
		
		foreach (tk2dToggle toggle in toggles) {
			if (toggle.shouldReact) return true;
			
		}
		
		tk2dButtonIgnoreAnimationWhenPause[] buttons = pauseLayer.GetComponentsInChildren<tk2dButtonIgnoreAnimationWhenPause>();
		
		foreach (tk2dButtonIgnoreAnimationWhenPause button in buttons) {
			if (button.shouldReact) return true;
			
		}
		
		return false;
	}

	public void DoNothing() {

	}
}
