/*
 * Keeps the run's state across scene loads: distance, experience, kills and combos, gold, the
 * berserker gauge and the stage. While the Game scene is live and unpaused, Update turns tile
 * movement into distance, experience and berserker decay, checks for a stage-up every 1000 meters
 * and refetches scene managers that a load or restart cleared. GameStart, stage-up and GameOver
 * reset or carry these values in a set order before loading scenes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GameManager : MonoBehaviour {

	private static GameManager instance;
	public bool isGameOver;
	public int meters;
	public float experience;
	private float movement;
	public int stageNumber;
	public int stage = 1;
	public int kills;
	private int combos;
	public int maxCombos;
	public int golds;
	public bool didBossKill;
	public bool shouldReset;
	public bool shouldLevelUp;
	public int lastRank;
	public int lastGold;
	public bool isFirstSinceThisGameStarted = true;
	public bool isThisStatSceneFromGameScene;
	public DieReasonType dieType;
	float berserkerCollected = 0f;
	float berserkerReduce = 3f;
	public bool shouldLockBerserker = false;

	public ObjectManager objectManager;
	public TileManager tileManager;
	public CharacterManager characterManager;
	string gameLevel = "Game";
	public CameraFade cameraFade;
	public List<CharacterType> previousCharacterTypeList = new List<CharacterType>();

	public static GameManager Instance
	{
		get
		{
			if (instance == null) {
				// Creates a host object on first access when none is assigned.
				instance = new GameObject("GameManager").AddComponent<GameManager>();
			}
			return instance;
		}
	} 

	public void OnApplicationQuit() {
		instance = null;
	}

	public CharacterType firstCharacterType = CharacterType.Fighter;

	public int ProgressForThisLevel {
		get {
			// Meters into the current stage divided by ten, so 0 to 100 across a 1000-meter stage:
			// stage 2 at 1450 meters gives 45.
			return (Instance.meters - (Instance.stage - 1) * 1000) / 10;
		}
	}

	public int Kills {
		get { return kills; }
		set { 
			kills = value;
			// Kill experience uses the combo count from before this kill is added: at stage 4 with
			// 2 combos, 1 times 2 times 5 times 2 gives 20.
			UpdateEXP(1, true);
			Combos++;
		}
	}

	public int Combos {
		get { return combos; }
		set { 
			combos = value;
			if (maxCombos < combos) maxCombos = combos;
		}
	}

	public float BerserkerCollected {
		get { return berserkerCollected; }
		set {
			if (characterManager != null && characterManager.FirstCharacterBehaviour != null) {
				// While berserk, only decreases are accepted, so the gauge can drain but not fill.
				// It is capped at 100 and left unchanged when there is no first character.
				if (!characterManager.FirstCharacterBehaviour.IsBerserker || value < berserkerCollected) {
					berserkerCollected = value;
					if (berserkerCollected > 100f) berserkerCollected = 100f;
				}
			}
		}
	}
		

	// Use this for initialization
	void Awake () {
		lastRank = -1;
	}
	
	void Start () {
		DontDestroyOnLoad(this.gameObject);
		StatManager.Instance.EnsureExistance();

	}


	
	// Update is called once per frame
	void Update () {
		if (Application.loadedLevelName == gameLevel) {
			if (PauseManager.Instance.IsGamePaused) return;
			if (!isGameOver) {
				if (tileManager != null && !tileManager.isTutorial) {
					// Per-frame distance scales with the tile speed multiplier, so the multiplier
					// raises meters and experience together.
					float movedThisFrame = tileManager.tileMovementSpeed * tileManager.TileMovementSpeedTimes * Time.deltaTime;
					movement += movedThisFrame;
					UpdateEXP(movedThisFrame / 250f, false);
					UpdateBerserker();
					// The cast happens before the integer division: movement 59.9 gives 59 / 20 =
					// 2 meters.
					meters = (int)movement / 20;	
				}

				if (CheckStageUp()) {
					// The stage-up coroutine sets isGameOver before its first yield, so this fires
					// once.
					ProcessStageUp ();
				}
				
				GetRefs();
				AchievementManager.Instance.CheckAndCompleteQuest();
			} // end !isGameOver
		} // end isGameLevel
	}

	public void GameStart(CharacterType characterType) {
		Instance.firstCharacterType = characterType;
		GameStart(false);
	}

	public void GameStart(bool isRestart) {
		Time.timeScale = 1;
		SetVariablesForRestart();
		FlurryLogManager.Instance.LogGameStart();
		LoadLevelAndStage();
	}



	public void GameExit() {
		Time.timeScale = 1;
		SetVariablesForRestart();
		Application.LoadLevel("Main");
	}

	public void GameOver() {
		if (!isGameOver) {
			isGameOver = true;
			GameObject g = GameObject.Find("BGM");
			if (g != null) {
				AudioSource ag = g.GetComponent<AudioSource>();
				if (ag != null) {
					HOTween.To(ag, 1f, new TweenParms().Prop("volume", 0.75f));
					HOTween.To(ag, 1f, new TweenParms().Prop("pitch", 0.75f));
					HOTween.To(ag, 2f, new TweenParms().Prop("volume", 0f));
				}
			}

			if (cameraFade == null) return;
			cameraFade.StartFadeOut();
			// Game-over stats must be captured before SetVariablesForRestart zeroes the counters
			// and clears characterManager.
			SetVariablesForGameOver();
			Application.LoadLevelAdditive("DieReasonAdditive");
			SetVariablesForRestart();
		}
	}

	public void ProcessStageUp() {
		cameraFade.StartFadeOut();
		StartCoroutine(ProcessStageUpCoroutine(1f));
	}

	IEnumerator ProcessStageUpCoroutine (float time) {
		if (!isGameOver) {
			isGameOver = true;
			objectManager.shouldShowPortal = true;
			objectManager.AttachPortal(tileManager.tileList[tileManager.lastObjectIndex].GetComponent<TileBehaviour>());

			yield return new WaitForSeconds(time);

			SetVariablesForStageUp();
			LoadLevelAndStage();
		}
	}

	void LoadLevelAndStage () {
		isGameOver = false;
		// The chosen stage scene loads additively on top of the freshly loaded Game scene.
		Application.LoadLevel(gameLevel);
		StageLoadManager.Instance.LoadStage();
	}

	void SetVariablesForStageUp() {
		// Character types are copied before the scene load replaces characterManager.
		previousCharacterTypeList = new List<CharacterType>(characterManager.characterTypeList);
		stage++;
		shouldLockBerserker = false;
		AchievementManager.Instance.goalCount.AddPortalCount();
	}

	void SetVariablesForRestart() {
		// The ended run's gold survives in lastGold. The references are cleared so that GetRefs
		// finds the next scene's managers.
		lastGold = golds;
		golds = 0;
		kills = 0;
		stageNumber = 0;
		stage = 1;
		movement = 0f;
		experience = 0f;
		combos = 0;
		maxCombos = 0;
		meters = 0;
		berserkerCollected = 0f;
		previousCharacterTypeList = new List<CharacterType>();
		tileManager = null;
		characterManager = null;
		isFirstSinceThisGameStarted = true;
		shouldLockBerserker = false;
		didBossKill = false;
		AchievementManager.Instance.SetNewQuest();
		AchievementManager.Instance.goalCount.Reset();
	}

	void SetVariablesForGameOver() {
		dieType = characterManager.mostRecentDieReason;
		StatManager.Instance.SetStat(golds,meters,kills,maxCombos, stage,experience);
		StatManager.Instance.didKillBoss = Instance.didBossKill;
		StatManager.Instance.didClearMission = AchievementManager.Instance.IsCurrentQuestComplete();
		isThisStatSceneFromGameScene = true;
		AchievementManager.Instance.IsRandomQuestResetEnabled = true;
	}

	void UpdateEXP(float exp, bool isByKilling) {
		if (isByKilling) {
			experience += exp * Mathf.Sqrt(stage) * 5 * combos;
		} else {
			// Distance experience divides by 1.7 and 2.5 for stages 2 and 3 and by the stage
			// number otherwise: 1 unit gives 10 at stage 1 and about 5.9 at stage 2.
			if (stage == 2) {
				experience += exp/1.7f * 10;
			} else if (stage == 3) {
				experience += exp/2.5f * 10;
			} else {
				experience += exp / stage * 10;
			}
		}
	}

	void UpdateBerserker() {
		if (!shouldLockBerserker) {
			// Decay is 3 percent of the current gauge per second, so it shrinks gradually toward
			// zero: 100 loses about 3 in the first second.
			berserkerCollected -= Time.deltaTime * berserkerReduce * berserkerCollected / 100f;
		}
	}

	bool CheckStageUp() {
		// Stage n ends at n times 1000 meters, but not while any character is stuck between tiles.
		if (meters >= stage * 1000) {
			foreach(CharacterBehaviour b in characterManager.characterList) {
				if (b.isStuckingInTheMiddleOfTiles) return false;
			}
			return true;
		}
		return false;
	}

	public void SetMovementByMeters(int newMeters) {
		// Inverse of the meter formula, so Update continues counting from newMeters.
		movement = newMeters * 20;
		meters = newMeters;
	}

	void GetRefs() {
		// Lookups by object name run only while one of the four references is missing.
		if (tileManager == null || objectManager == null || characterManager == null || cameraFade == null) {
			if (GameObject.Find("TileManager") != null) tileManager = GameObject.Find("TileManager").GetComponent<TileManager>();
			if (GameObject.Find("ObjectManager") != null) objectManager = GameObject.Find("ObjectManager").GetComponent<ObjectManager>();
			if (GameObject.Find("CharacterManager") != null) characterManager = GameObject.Find("CharacterManager").GetComponent<CharacterManager>();
			if (GameObject.Find("Fader") != null) cameraFade = GameObject.Find("Fader").GetComponent<CameraFade>();
		}
	}

	public void ShowWhiteCard() {
		cameraFade.StartWhiteCard();
	}

	public void PlayBerserkStartSound () {
		if (OptionManager.Instance.EffectSound) {
			GameObject.Find("Start Berserk").audio.Play();
		}
	}

	public void PlayBerserkStopSound () {
		if (OptionManager.Instance.EffectSound) {
			GameObject.Find("Stop Berserk").audio.Play();
		}
	}
}
