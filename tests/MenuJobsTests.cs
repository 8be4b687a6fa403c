/*
 * Drives the splash, main menu and stat scenes through simulated touches, swipes, key presses and
 * alert answers, then checks sprites, texts, saved prefs and the loaded scene. Each test begins
 * with Play.Start or Play.Menu, which reset the engine and make a new saved-data file unless
 * keepSaves is passed. Engine.Run(seconds) lets the game play on, so most checks come after a run
 * long enough for fades and slides to end. The helpers find objects by scene name. SpriteName and
 * Alpha need the object to exist, while Text gives null for a missing one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1, 2, 3, 11, 12, 13, 20 and 21: the splash, the main menu and the stats screen, played through input.
/// </summary>
public class MenuJobsTests {

	static string SpriteName(string objectName) {
		return Play.SpriteName(GameObject.Find(objectName).GetComponent<tk2dSprite>());
	}

	/// <summary>
	/// Uses the object's Unity bool conversion, so a missing object gives null instead of throwing.
	/// </summary>
	static string Text(string objectName) {
		GameObject g = GameObject.Find(objectName);
		return g ? g.GetComponent<tk2dTextMesh>().text : null;
	}

	static float Alpha(string objectName) {
		return GameObject.Find(objectName).GetComponent<tk2dSprite>().color.a;
	}

	[Fact]
	public void AppStartFadesTheLogosIntoTheMenu() {
		Play.Start("Splash");
		Engine.Run(0.25f);
		float fadingIn = GameObject.Find("Company Logo").renderer.material.color.a;
		Engine.Run(1);
		float shown = GameObject.Find("Company Logo").renderer.material.color.a;
		Engine.Run(2);
		Slider slider = (Slider)Object.FindObjectOfType(typeof(Slider));

		Assert.InRange(fadingIn, 0.4f, 0.6f);
		Assert.InRange(shown, 0f, 0.05f);
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Null(GameObject.Find("Company Logo"));
		Assert.True(GameObject.Find("BGM").audio.isPlaying);
		// The save and option toggles start hidden at alpha 0 and only show once asked for.
		Assert.Equal(0f, Alpha("Save"));
		Assert.Equal(0f, Alpha("BGM Toggle"));
		Assert.Null(GameObject.Find("CS Code"));
		Assert.Equal(CharacterType.Fighter, slider.cardList[slider.Indexer].characterType);
		// On a first start the menu asks the GREE question as an alert, which the engine writes to
		// Lines.
		Assert.True(Play.Saw("[alert] GREE: Use GREE for rankings and achievements?"));
	}

	[Fact]
	public void SwipeSelectsTheNextCardWithItsCaptionsAndIcon() {
		Slider slider = Play.Menu();
		// Starts at 1, not 0, so the assertion on tapSpeed can tell a handler called with speed 0
		// from one never called.
		float released = 1;
		slider.uiSwipeDectector.onMovement += (offset, time, swiped, speed) => released = speed;
		// a tap beside the card: no drag, so no release speed
		Engine.Touch(new Vector2(300, 320));
		Engine.Run(0.5f);
		float tapSpeed = released;
		// A drag from x 700 to 450 over 1 s moves the carousel one card up the list, as
		// Play.SlideTo also relies on.
		Engine.Swipe(new Vector2(700, 320), new Vector2(450, 320), 1);
		Engine.Run(2);

		Card archer = slider.cardList[slider.Indexer];
		tk2dSprite caption = archer.GetComponent<CharacterName>().text;
		Assert.Equal("1_Archer", archer.name);
		Assert.Equal("name_archer", Play.SpriteName(caption));
		Assert.Equal("100 Rubies", Text("Price"));
		Assert.Equal("select_ruby", SpriteName("Upper Caption"));
		Assert.Equal(1f, Alpha("Icon Unknown"));
		Assert.Equal(0f, Alpha("Icon Stable"));
		Assert.Equal(0f, tapSpeed);
	}

	[Fact]
	public void TapOnAnAffordableCardBuysTheCharacter() {
		Slider slider = Play.Menu();
		// 150 gold against the Archer's price of 100 leaves the 50 that the gem counter must show.
		StatManager.Instance.PurchaseGold(150);
		Card archer = Play.SlideTo(slider, "1_Archer");
		Play.Tap();

		Assert.True(archer.IsAvail);
		Assert.Equal(50, StatManager.Instance.golds);
		Assert.Equal("50", Text("Gem Count"));
		Assert.True(PlayerPrefs.HasKey("Character_Purchased: Archer"));
		// After the purchase the card's animation is drawn in opaque white.
		Assert.Equal(new Color(1, 1, 1, 1), archer.animationToShowMixer.GetComponent<EasyMotion2D.SpriteRenderer>().color);
		Assert.Equal("select_play", SpriteName("Upper Caption"));
	}

	[Fact]
	public void PurchaseWithoutEnoughGoldChangesNothing() {
		Slider slider = Play.Menu();
		// 250 gold is below the Thief's 300, so the tap must change neither gold, saves nor scene.
		StatManager.Instance.PurchaseGold(250);
		Card thief = Play.SlideTo(slider, "2_Thief");
		Play.Tap();

		Assert.False(thief.IsAvail);
		Assert.Equal(250, StatManager.Instance.golds);
		Assert.False(PlayerPrefs.HasKey("Character_Purchased: Thief"));
		Assert.Equal("300 Rubies", Text("Price"));
		Assert.Equal("Main", Application.loadedLevelName);
	}

	[Fact]
	public void CarouselStartsOnTheLastChosenCharacter() {
		Play.Menu();
		// The chosen character is set after the menu is up, so the reload on the next line is what
		// picks it up.
		GameManager.Instance.firstCharacterType = CharacterType.Wizard;
		Application.LoadLevel("Main");
		Engine.Run(1);
		Slider slider = (Slider)Object.FindObjectOfType(typeof(Slider));

		Assert.Equal(CharacterType.Wizard, slider.cardList[slider.Indexer].characterType);
		// The carousel sits 0.8 units left per index, checked to 3 decimals: for index 3 the
		// expected x is -2.4.
		Assert.Equal(-0.8f * slider.Indexer, slider.transform.localPosition.x, 3);
	}

	[Fact]
	public void StatButtonShowsTheSavedFiguresAndRanking() {
		Play.Menu();
		// Distance 123456 must show as 123.4km, cut at one decimal and not rounded. There is a
		// single ranked run, so the second row shows "--".
		StatManager.Instance.SetStat(30, 123456, 7, 3, 2, 500);
		Play.Press("Stat Button");
		Engine.Run(1);

		Assert.Equal("stat", Application.loadedLevelName);
		Assert.Equal("STATS", Text("Title"));
		Assert.Equal("123.4km", Text("Best Distance"));
		Assert.Equal("7", Text("Total Kills"));
		Assert.Equal("500", Text("Exp 1"));
		Assert.Equal("123.4km", Text("Distance 1"));
		Assert.Equal("--", Text("Exp 2"));
		Assert.Equal("face_fighter", SpriteName("Leader 1"));
		// Reached from the menu, not after a run, the stat screen has no retry button and no gem
		// bar.
		Assert.Null(GameObject.Find("Retry Button"));
		Assert.Null(GameObject.Find("Gem Bar"));

		Play.Press("Main Button");
		Assert.Equal("Main", Application.loadedLevelName);
	}

	[Fact]
	public void NewCharacterMarkerBlinksOnceAfterARunWithAnAffordableCharacter() {
		Play.Menu();
		StatManager.Instance.PurchaseGold(150);
		// Makes the stat scene act as it does after a run, which is when the new-character marker
		// may show.
		GameManager.Instance.isThisStatSceneFromGameScene = true;
		Application.LoadLevel("stat");
		Engine.Run(0.2f);
		// Two samples taken 0.2 s apart must differ, which proves the marker blinks.
		float a1 = Alpha("New Character");
		Engine.Run(0.2f);

		Assert.NotEqual(a1, Alpha("New Character"));
		Assert.True(Alpha("New Character") > 0);
		Play.Press("Main Button");
		// Leaving the stat screen stores a notified key for the Archer, so the second visit below
		// keeps the marker at alpha 0.
		Assert.True(PlayerPrefs.HasKey("Character_Purchase_Notified: Archer"));

		GameManager.Instance.isThisStatSceneFromGameScene = true;
		Application.LoadLevel("stat");
		Engine.Run(0.5f);
		Assert.Equal(0f, Alpha("New Character"));
	}

	[Fact]
	public void OptionTogglesFlipSaveAndAreReadBackOnTheNextStart() {
		Play.Menu();
		// The BGM toggle is still hidden here. The press is accepted but the music must keep
		// playing until the option menu is opened.
		Play.Press("BGM Toggle");
		Assert.True(GameObject.Find("BGM").audio.isPlaying);
		Play.Press("Option Button");
		Play.Press("BGM Toggle");
		Play.Press("Vibration Toggle");

		Assert.False(GameObject.Find("BGM").audio.isPlaying);
		// The options are saved as the strings "True" and "False", one key each.
		Assert.Equal("False", PlayerPrefs.GetString("BGM_Sound"));
		Assert.Equal("False", PlayerPrefs.GetString("Vibration"));
		Assert.Equal("True", PlayerPrefs.GetString("Effect_Sound"));

		// Restarts on the same saved-data file, so the toggles and the music state must come back
		// from it.
		Play.Menu(keepSaves: true);
		MusicAndSoundToggler toggler = (MusicAndSoundToggler)Object.FindObjectOfType(typeof(MusicAndSoundToggler));
		Assert.False(GameObject.Find("BGM").audio.isPlaying);
		Assert.False(toggler.musicButton.ToggleValue);
		Assert.False(toggler.vibrationButton.ToggleValue);
		Assert.True(toggler.sfxButton.ToggleValue);
		Play.Press("Option Button");
		Play.Press("BGM Toggle");
		Assert.True(GameObject.Find("BGM").audio.isPlaying);
	}

	[Fact]
	public void ResetCardDeletesAllDataAfterTwoYes() {
		Slider slider = Play.Menu();
		StatManager.Instance.PurchaseGold(150);
		Play.SlideTo(slider, "1_Archer");
		Play.Tap();
		Play.SlideTo(slider, "17_Reset");
		Play.Tap();
		// The reset asks twice, and both answers must be Yes.
		EtceteraAndroid.answer("Yes");
		EtceteraAndroid.answer("Yes");
		Engine.Run(1);
		slider = (Slider)Object.FindObjectOfType(typeof(Slider));

		// Main is loaded once at start and once more after the reset.
		Assert.Equal(2, Play.Lines.Count(l => l == "[scene] Main loaded"));
		Assert.Equal(0, StatManager.Instance.golds);
		Assert.False(PlayerPrefs.HasKey("Character_Purchased: Archer"));
		Assert.False(slider.cardList[1].IsAvail);
		// After the reset the first card, the Fighter, is still available, while the bought Archer
		// is not.
		Assert.True(slider.cardList[0].IsAvail);
	}

	[Fact]
	public void ResetIsKeptBackByANoOnEitherAlertOrADismissal() {
		Slider slider = Play.Menu();
		StatManager.Instance.PurchaseGold(150);
		Play.SlideTo(slider, "17_Reset");
		Play.Tap();
		// Three attempts, each of which must leave the data in place: No at the first alert, a
		// back dismissal, and Yes followed by No at the second alert.
		EtceteraAndroid.answer("No");
		Play.Tap();
		EtceteraAndroid.answer("back");
		Play.Tap();
		EtceteraAndroid.answer("Yes");
		EtceteraAndroid.answer("No");
		Engine.Run(1);

		Assert.True(Play.Saw("[alert] Warning: Really? This cannot be undone. [Yes] [No]"));
		Assert.Equal(1, Play.Lines.Count(l => l == "[scene] Main loaded"));
		// The 150 gold is read straight from the saved prefs, which proves nothing was deleted.
		Assert.Equal(150, PlayerPrefs.GetInt("golds"));
	}

	[Fact]
	public void BackKeyAsksToQuitAndOnlyYesQuits() {
		Play.Menu();
		Engine.Key(KeyCode.Escape);
		// The step lets the game handle the key and raise its alert before the answer is given.
		Engine.Step();
		EtceteraAndroid.answer("No");
		Engine.Run(0.5f);
		Assert.True(Play.Saw("[alert] Notice: Quit the game? [Yes] [No]"));
		Assert.False(Engine.HasQuit);

		// Backspace must raise the same quit prompt as Escape.
		Engine.Key(KeyCode.Backspace);
		Engine.Step();
		EtceteraAndroid.answer("Yes");
		Assert.True(Play.Saw("[quit]"));
		Assert.True(Engine.HasQuit);
	}

	[Fact]
	public void JapaneseDeviceGetsJapaneseTextsSpritesAndTheEventCard() {
		Engine.Language = "Japanese";
		try {
			Play.Start("Main");
			// The GREE question appears in Japanese here, so the answer must be given in Japanese.
			EtceteraAndroid.answer("使わない");
			Engine.Run(1);
			Slider slider = (Slider)Object.FindObjectOfType(typeof(Slider));
			Engine.Key(KeyCode.Escape);
			Engine.Step();

			Assert.Equal("Menu_ja", LocalizationManager.Instance.SpriteCollectionDataForUI.name);
			Assert.Equal("Menu_ja", slider.cardList[slider.Indexer].GetComponent<CharacterName>().text.collection.name);
			// The Japanese list gets an extra card at index 0, while the selected card is still
			// the Fighter.
			Assert.Equal("-1_NorriMex2", slider.cardList[0].name);
			Assert.Equal(CharacterType.Fighter, slider.cardList[slider.Indexer].characterType);
			Assert.True(Play.Saw("[alert] お知らせ: ゲームを終了しますか？ [はい] [いいえ]"));
		} finally {
			// Restored in finally, so a failed assertion cannot leave the language set for the
			// tests that run after this one.
			Engine.Language = "English";
		}
	}

	[Fact]
	public void UnknownLanguageFallsBackToEnglishWithoutTheEventCard() {
		// A language with no localisation must give English sprites and no event card, so the list
		// starts with 0_Fighter.
		Engine.Language = "Russian";
		try {
			Slider slider = Play.Menu();

			Assert.Equal(Language.English, LocalizationManager.Instance.LanguageToUse);
			Assert.Equal("Menu_en", LocalizationManager.Instance.SpriteCollectionDataForUI.name);
			Assert.Equal("0_Fighter", slider.cardList[0].name);
			Assert.Null(GameObject.Find("-1_NorriMex2"));
		} finally {
			Engine.Language = "English";
		}
	}
}
