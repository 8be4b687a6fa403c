/*
 * Runs the title menu. It plays music when enabled, toggles two popup groups (save/social buttons
 * and option buttons), and turns a short tap on the centered character card into a game start or a
 * purchase. Both popup flags start true so the hide calls in Start actually run; each Show method
 * returns early when the requested state already matches its flag. Every button handler first
 * hides both popups, except that the Game Center and option buttons toggle their own group. A
 * release that moved more than 0.15 world units horizontally is treated as a swipe and ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : PressButtonReactMenu {
	
	public AudioSource bgm;
	public Slider slider;
	public float characterButtonWidth;
	public float characterButtonHeight;
	
	private bool isMouseDownWhenInActive;
	private Vector3 downPosition;
	
	public tk2dButton buttonForSocial;
	public List<Transform> gameCenterButtons;
	public List<Transform> saveButtons;
	public List<Transform> optionButtons;
	public tk2dTextMesh csCodeText;
	
	public Camera cameraToUse;
	
	/// <summary>
	/// Starting at true lets the first hide in Start pass the early-return check.
	/// </summary>
	private bool isSocialShowing = true;
	private bool isOptionShowing = true;
	
	void Awake() {
		SetSocialButton();
	}
	
	void Start(){
		if(OptionManager.Instance.BGM){
			bgm.Play();
		}
		
		ShowSocialButtons(false);
		ShowOptionButtons(false);
	}
	
	void SetSocialButton(){
		// Forces the social button to the backup sprite in every press state.
		buttonForSocial.GetComponent<tk2dSprite>().spriteId
			= buttonForSocial.GetComponent<tk2dSprite>().GetSpriteIdByName("backup");
		
		buttonForSocial.buttonDownSprite = "backup";
		buttonForSocial.buttonPressedSprite = "backup";
		buttonForSocial.buttonUpSprite = "backup";
	}
	
	void ShowSocialButtons(bool shouldShow) {
		if(isSocialShowing == shouldShow) return;
		
		if(shouldShow){
			// While the popup is open, the device identifier is shown as a support code.
			csCodeText.text = "CS CODE:\n" + SystemInfo.deviceUniqueIdentifier;
			csCodeText.gameObject.SetActiveRecursively(true);
		} else {
			csCodeText.gameObject.SetActiveRecursively(false);
		}
		
		IEnumerable<Transform> targetList = new List<Transform>();
		IEnumerable<Transform> targetList2 = new List<Transform>(); //for rest of them
		
		// The empty lists are replaced at once: save buttons follow shouldShow, while Game Center
		// buttons are hidden either way.
		targetList = saveButtons;
		targetList2 = gameCenterButtons;
		
		foreach (Transform t in targetList) {
			
			tk2dButtonIgnoreAnimationWhenPause button = t.GetComponent<tk2dButtonIgnoreAnimationWhenPause>();
			
			if(!shouldShow){
				if(button == null){
					// Objects without the custom button component are activated or deactivated
					// directly.
					t.gameObject.active = false;
				}else{
					button.ButtonOnOff(false);
				}
				
				// The flag is only set inside the loop, so an empty saveButtons list leaves it
				// unchanged.
				isSocialShowing = false;
			}
			else {
				if(button == null){
					t.gameObject.active = true;
				}else{
					button.ButtonOnOff(true);
				}
				
				isSocialShowing = true;
			}
		}
		
		// Game Center buttons are hidden whether the popup is being shown or hidden.
		foreach (Transform t in targetList2) {
			tk2dButtonIgnoreAnimationWhenPause button = t.GetComponent<tk2dButtonIgnoreAnimationWhenPause>();
			
				if(button == null){
					t.gameObject.active = false;
				}else{
					button.ButtonOnOff(false);
				}
		}
	}
	
	void ShowOptionButtons(bool shouldShow) {
		if(isOptionShowing == shouldShow) return;
		
		foreach (Transform t in optionButtons) {
			tk2dButtonIgnoreAnimationWhenPause button = t.GetComponent<tk2dButtonIgnoreAnimationWhenPause>();
			
			if(!shouldShow){
				if(button == null){
					t.gameObject.active = false;
				}else{
					button.ButtonOnOff(false);
				}
				
				// As with the social flag, an empty optionButtons list never updates
				// isOptionShowing.
				isOptionShowing = false;
			}
			else {
				if(button == null){
					t.gameObject.active = true;
				}else{
					button.ButtonOnOff(true);
				}
				
				isOptionShowing = true;
			}
		}
	}
	
	public void HidePopups(){
		ShowSocialButtons(false);
		ShowOptionButtons(false);
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			// Remembers the press point so the drag distance can be measured on release.
			downPosition = Input.mousePosition;
		}
		
		if (Input.GetMouseButtonUp(0)){
			Vector3 originalPos = cameraToUse.ScreenToWorldPoint(downPosition);
			Vector3 currentPos = cameraToUse.ScreenToWorldPoint(Input.mousePosition);
			
			if(Mathf.Abs((currentPos - originalPos).x) > 0.15){
				return;
			}
			
			// Gives the tap position relative to the screen center as a fraction of screen size;
			// for example, x 900 on a 1200-wide screen gives 0.25.
			Vector2 GUITouchPos = new Vector2((Input.mousePosition.x - Screen.width/2)/Screen.width,
				(Input.mousePosition.y - Screen.height/2)/Screen.height);
			
			// The tap counts as a hit on the card when both offsets are below the configured
			// half-extents.
			if( Mathf.Abs(GUITouchPos.x) < characterButtonWidth 
				&& Mathf.Abs(GUITouchPos.y) < characterButtonHeight){
				// An available character starts the game; otherwise the card's Purchase runs.
				if(slider.cardList[slider.Indexer].IsAvail){
					
					StartGame(slider.cardList[slider.Indexer].characterType);	
					if(OptionManager.Instance.EffectSound){
						audio.Play();
					}
				}
				else {
					slider.cardList[slider.Indexer].Purchase();
				}
			}
		}
	}
	
	public void ShowStat(){
		GameManager.Instance.isThisStatSceneFromGameScene = false;
		Application.LoadLevel("stat");
	}
	
	public void StartGame(CharacterType characterType){
		GameManager.Instance.GameStart(characterType);
	}
	
	public void StartGame(CharacterType characterType, string stage){
		GameManager.Instance.GameStart(characterType);
	}
	
	public override void OnButton(ButtonEffect effect){
		// Forwards with Archer. The two-argument override only hides both popups.
		OnButton(effect, CharacterType.Archer);
	}
	
	public override void OnButton(ButtonEffect effect, CharacterType characterType){
		ShowOptionButtons(false);
		ShowSocialButtons(false);
	}
	
	public void StatButton(){
		ShowOptionButtons(false);
		ShowSocialButtons(false);
		ShowStat();
		if(OptionManager.Instance.EffectSound){
			audio.Play();
		}
	}
	
	public void AchievementsButton(){
		ShowOptionButtons(false);
		ShowSocialButtons(false);
		if(OptionManager.Instance.EffectSound){
			audio.Play();
		}
		SocialPlatformManager.Instance.DisplayAchievement();
	}
	
	public void LeaderboardButton(){
		Debug.Log("Open Leaderboard");
		ShowOptionButtons(false);
		ShowSocialButtons(false);
		if(OptionManager.Instance.EffectSound){
			audio.Play();
		}
		SocialPlatformManager.Instance.DisplayLeaderboard();
	}
	
	public void GameCenterButton(){
		// Opens the social popup if it is closed and closes it if it is open; the option popup is
		// always closed.
		if(!isSocialShowing){
			ShowSocialButtons(true);
		} else{
			ShowSocialButtons(false);
		}
		ShowOptionButtons(false);
		if(OptionManager.Instance.EffectSound){
			audio.Play();
		}
	}
	
	public void OptionButton(){
		ShowSocialButtons(false);
		if(!isOptionShowing){
			ShowOptionButtons(true);
		} else{
			ShowOptionButtons(false);
		}
		if(OptionManager.Instance.EffectSound){
			audio.Play();
		}
	}
	
	public void SaveButton(){
		// Looks up the save manager at press time; nothing happens if none exists.
		SaveLoadManager slManager = FindObjectOfType(typeof(SaveLoadManager)) as SaveLoadManager;
		
		if(slManager != null){
			slManager.Save();
		}
	}
	
	public void LoadButton(){
		SaveLoadManager slManager = FindObjectOfType(typeof(SaveLoadManager)) as SaveLoadManager;
		
		if(slManager != null){
			slManager.Load();
		}
	}
}
