/*
 * Registers the splash, main menu and stats scenes, and builds one localized menu sprite
 * collection per language code. It also builds the shared Essentials prefab lazily, on the first
 * read of the property, and caches it in a static field. The Main and stat scenes each add an
 * EnsureEssentialIncluded that points at that prefab. The characters and prices arrays are
 * parallel, and their shared order drives the unlock system, the card carousel, the achievement
 * list and the stats faces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EasyMotion2D;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The splash ("Splash", build index 0), the main menu ("Main") and the stats screen ("stat") as laid out in the editor:
/// the objects the scripts look up, their components and inspector values, and the UI sprite collections "Menu_xx".
/// The main camera shows the carousel in world units (layer 0); the GUI camera shows the 2D Toolkit UI in pixels (layer 8).
/// </summary>
public static class MenuScenes {

	/// <summary>
	/// The GUI camera's culling mask is 1 &lt;&lt; 8, which is 256.
	/// </summary>
	const int GuiLayer = 8;
	/// <summary>
	/// The order of these codes sets the collection names, for example Menu_en and Menu_ko.
	/// </summary>
	static readonly string[] languageCodes = { "en", "ko", "ja", "zh", "it", "fr", "de", "es" };
	static readonly CharacterType[] characters = {
		CharacterType.Fighter, CharacterType.Archer, CharacterType.Thief, CharacterType.Mage, CharacterType.Hunter, CharacterType.Summoner,
		CharacterType.Princess, CharacterType.SharpShooter, CharacterType.Wizard, CharacterType.Babarian, CharacterType.DemonHunter, CharacterType.Pirate };
	/// <summary>
	/// prices[i] belongs to characters[i]. Fighter costs 0 and so starts purchased, and Pirate
	/// costs 5000.
	/// </summary>
	static readonly int[] prices = { 0, 100, 300, 500, 800, 1200, 1600, 2000, 2500, 3000, 4000, 5000 };
	/// <summary>
	/// These mission keys follow the twelve character names in the achievement list.
	/// </summary>
	static readonly string[] missionKeys = { "mission_jump1", "mission_doublejump1", "mission_kill1", "mission_combo1", "mission_ruby1", "mission_portal1" };
	/// <summary>
	/// Sprite names for the Buttons collection, which Main and stat each build from this array.
	/// </summary>
	static readonly string[] buttonSprites = { "button_up", "button_down", "button_pressed", "backup", "toggle_on", "toggle_off" };

	/// <summary>
	/// The essential singletons the scenes' EnsureEssentialIncluded adds once (kept across loads); also for the Game scene.
	/// </summary>
	public static Transform Essentials {
		get {
			// Unity's object test is false both before the first build and after the cached object
			// is destroyed, so either case builds the prefab again.
			if (!essentials) {
				Engine.Build(() => {
					essentials = MakeEssentials().transform;
					Engine.MakePrefab(essentials.gameObject);
				});
			}
			return essentials;
		}
	}
	static Transform essentials;

	/// <summary>
	/// Each menu collection is made a prefab and registered under its own name, for example
	/// Menu_fr, before any scene is registered.
	/// </summary>
	public static void Register() {
		Engine.Build(() => {
			foreach (string code in languageCodes) {
				GameObject menu = MenuCollection("Menu_" + code).gameObject;
				Engine.MakePrefab(menu);
				Engine.RegisterPrefab(menu.name, menu);
			}
		});
		Engine.RegisterScene("Splash", BuildSplash);
		Engine.RegisterScene("Main", BuildMain);
		Engine.RegisterScene("stat", BuildStat);
	}

	/// <summary>
	/// For example, SharpShooter becomes sharpshooter, the form the sprite and clip names below
	/// use.
	/// </summary>
	static string Lower(CharacterType type) {
		return type.ToString().ToLowerInvariant();
	}

	// every sprite name the menus ask the localized collection for: card names and infos, the action captions
	static tk2dSpriteCollectionData MenuCollection(string name) {
		// Makes 17 name_ entries, 19 info_ entries and 9 select_ entries, 45 sprites in all, such
		// as name_fighter, info_ruby300 and select_play.
		IEnumerable<string> names = characters.Select(Lower).Concat(new[] { "ruby", "reset", "review", "like", "norrimex2" }).Select(n => "name_" + n)
			.Concat(characters.Select(Lower).Concat(new[] { "ruby100", "ruby300", "ruby1000", "reset", "review", "like", "norrimex2" }).Select(n => "info_" + n))
			.Concat(new[] { "play", "buy", "ruby", "dollar", "reset", "review", "like", "gift", "norrimex2" }.Select(n => "select_" + n));
		return Collection(name, names.ToArray());
	}

	// one text per Language value (English, Korean, Japanese, Chinese, Italian, French, German, Spanish); English where none is given
	static List<string> L(params string[] texts) {
		// Always returns eight entries, and any index past the texts given falls back to the first
		// text. L("Yes", "예") gives "예" at index 1 and "Yes" at the other seven. It needs at least
		// one text, because texts[0] would throw on an empty array.
		return Enumerable.Range(0, 8).Select(i => i < texts.Length ? texts[i] : texts[0]).ToList();
	}

	/// <summary>
	/// Builds every service object under one root; the caller makes that root a prefab.
	/// </summary>
	static GameObject MakeEssentials() {
		GameObject root = Obj("Essentials");
		Add<DontDestroyOnLoad>(root);
		GameObject localization = Obj("LocalizationManager", root);
		Add<LocalizationManager>(localization);
		Add<TextLocalizationManager>(localization, t => {
			t.yesText = L("Yes", "예", "はい", "是", "Sì", "Oui", "Ja", "Sí");
			t.noText = L("No", "아니요", "いいえ", "否", "No", "Non", "Nein", "No");
			t.laterText = L("Later", "나중에", "後で", "稍后", "Più tardi", "Plus tard", "Später", "Más tarde");
			t.askTitle = L("Notice", "알림", "お知らせ", "提示", "Avviso", "Avis", "Hinweis", "Aviso");
			t.warningTitle = L("Warning", "경고", "警告", "警告", "Attenzione", "Attention", "Warnung", "Advertencia");
			// Only English is given, so all eight entries hold the English text.
			t.likeAsk = L("Like us and get rubies!");
			t.reviewAsk = L("Review the game and get rubies!");
			t.resetAsk = L("Delete all saved data?", "모든 저장 데이터를 삭제할까요?", "すべてのセーブデータを削除しますか？", "删除所有存档吗？",
				"Eliminare tutti i dati salvati?", "Supprimer toutes les données ?", "Alle gespeicherten Daten löschen?", "¿Borrar todos los datos guardados?");
			t.resetAsk2 = L("Really? This cannot be undone.", "정말요? 되돌릴 수 없습니다.", "本当に？元に戻せません。", "确定吗？无法撤销。",
				"Davvero? Non si può annullare.", "Vraiment ? C'est irréversible.", "Wirklich? Das ist endgültig.", "¿Seguro? No se puede deshacer.");
			t.quitAsk = L("Quit the game?", "게임을 종료할까요?", "ゲームを終了しますか？", "退出游戏吗？", "Uscire dal gioco?", "Quitter le jeu ?", "Spiel beenden?", "¿Salir del juego?");
			// Three texts are given; indexes 3 to 7 fall back to English.
			t.greeUseAsk = L("Use GREE for rankings and achievements?", "랭킹과 업적에 GREE를 사용할까요?", "ランキングと実績にGREEを使いますか？");
			t.greeUseText = L("Use", "사용", "使う", "使用", "Usa", "Utiliser", "Verwenden", "Usar");
			t.greeDontUseText = L("Don't use", "사용 안 함", "使わない", "不使用", "Non usare", "Ne pas utiliser", "Nicht verwenden", "No usar");
			// Two texts are given and six fall back to English; {0} is the placeholder for the
			// amount.
			t.purchaseAsk = L("Buy for {0} KRW?", "{0}원에 구매할까요?");
			t.saveAsk = L("Save your game data to the server?", "게임 데이터를 서버에 저장할까요?", "ゲームデータをサーバーに保存しますか？");
			t.loadAsk = L("Load your game data from the server? This data will be replaced.", "서버에서 게임 데이터를 불러올까요? 현재 데이터는 덮어씁니다.",
				"サーバーからゲームデータを読み込みますか？今のデータは上書きされます。");
		});
		Add<NorriMexSettings>(Obj("NorriMexSettings", root), n => n.isDebug = true);
		// The three lists run parallel to characters: name, price, and a notification-accepted
		// flag that starts false for each.
		Add<CharacterUnlockAndPriceSystem>(Obj("CharacterUnlockAndPriceSystem", root), c => {
			c.listOfCharacters = characters.ToList();
			c.priceOfCharacters = prices.ToList();
			c.listForNotificationAccepted = characters.Select(t => false).ToList();
		});
		Add<FlurryLogManager>(Obj("FlurryLogManager", root), f => f.bundleVersion = "1.0");
		GameObject achievements = Obj("AchievementManager", root);
		Add<AudioSource>(achievements);
		AchievementGoalCount goalCount = Add<AchievementGoalCount>(achievements);
		Add<AchievementManager>(achievements, a => a.goalCount = goalCount);
		Add<GreePlatform>(Obj("GreePlatformManager", root), g => {
			// One item per RungameLeaderboard value, with an id of leaderboard_ followed by the
			// lower-case value name.
			g.leaderboardIDs = ((RungameLeaderboard[])Enum.GetValues(typeof(RungameLeaderboard)))
				.Select(b => new GreeLeaderboardItem { leaderbard = b, id = "leaderboard_" + b.ToString().ToLowerInvariant() }).ToArray();
			// The twelve character names and then the six mission keys give 18 achievements. Each
			// gets gree_ in front of its local id, so Fighter becomes gree_Fighter.
			g.achievementIDs = characters.Select(c => c.ToString()).Concat(missionKeys)
				.Select(id => new GreeAchievementItem { localID = id, greeID = "gree_" + id }).ToArray();
			// the achievements the platform holds for the game
			foreach (GreeAchievementItem a in g.achievementIDs)
				Gree.Achievement.Configure(a.greeID, a.localID);
		});
		Add<SocialPlatformManager>(Obj("SocialPlatformManager", root));
		GameObject purchase = Obj("PurchaseManager", root);
		// Three packs of 100, 300 and 1000 rubies, with realMoney set to eleven times the count
		// (1100, 3300, 11000). PurchaseEnum must have Ruby100, Ruby300 and Ruby1000, or Enum.Parse
		// throws. The PIDs come out as, for example, ruby_300, sk_ruby_300 and ios.ruby300.
		Func<string, List<PurchaseEnumPIDPair>> packs = prefix => new[] { 100, 300, 1000 }.Select(n => new PurchaseEnumPIDPair {
			purchaseEnum = (PurchaseEnum)Enum.Parse(typeof(PurchaseEnum), "Ruby" + n), PID = prefix + n, rubies = n, PName = n + " Rubies", realMoney = n * 11 }).ToList();
		Add<PurchaseManagerPlayStore>(purchase, p => { p.pair = packs("ruby_"); p.publicKey = "BILLING_PUBLIC_KEY"; });
		Add<PurchaseManagerSK>(purchase, p => { p.pair = packs("sk_ruby_"); p.appID = "SK_APP_ID"; });
		Add<PurchaseManageriOS>(purchase, p => p.pair = packs("ios.ruby"));
		Add<PurchaseManager>(purchase);
		return root;
	}

	/// <summary>
	/// Every camera sits at z -10. The orthographic size is half the view height, and the mask
	/// picks the layers shown: -1 shows every layer, 1 shows layer 0 only.
	/// </summary>
	static Camera Cam(string name, float size, int mask) {
		GameObject go = Obj(name);
		go.transform.localPosition = new Vector3(0, 0, -10);
		return Add<Camera>(go, c => { c.orthographicSize = size; c.cullingMask = mask; });
	}

	/// <summary>
	/// GetComponentsInChildren includes the root itself and, by default, skips inactive objects. It
	/// changes only the objects that exist at the moment of the call.
	/// </summary>
	static void Layer(GameObject root, int layer) {
		foreach (Transform t in root.GetComponentsInChildren<Transform>()) {
			t.gameObject.layer = layer;
		}
	}

	/// <summary>
	/// Button makes the button, and this then points its tk2dSprite at coll, which relies on Button
	/// having added that sprite.
	/// </summary>
	static T Btn<T>(string name, GameObject parent, float x, float y, GameObject target, string message, tk2dSpriteCollectionData coll) where T : tk2dButton {
		T button = Button<T>(name, parent, x, y, target, message);
		button.GetComponent<tk2dSprite>().collection = coll;
		return button;
	}

	/// <summary>
	/// Every toggle sits at x 400. The plain button message is left empty, and the on and off
	/// message names are set instead.
	/// </summary>
	static tk2dToggle Toggle(string name, GameObject parent, float y, GameObject target, string onMessage, string offMessage, tk2dSpriteCollectionData coll) {
		tk2dToggle toggle = Btn<tk2dToggle>(name, parent, 400, y, target, "", coll);
		toggle.buttonUpSpriteToggleOn = "toggle_on";
		toggle.buttonUpSpriteToggleOff = "toggle_off";
		toggle.messageNameWhenToggleOn = onMessage;
		toggle.messageNameWhenToggleOff = offMessage;
		return toggle;
	}

	static void BuildSplash() {
		// The camera's mask of -1 shows every layer, so nothing here is moved to another layer.
		// The two logos sit at y 60 and -60.
		GameObject gui = Cam("Main Camera", 320, -1).gameObject;
		List<GameObject> logos = new[] { "Company Logo", "Team Logo" }.Select((n, i) => Obj(n, gui, 0, 60 - i * 120)).ToList();
		logos.ForEach(l => Add<MeshRenderer>(l));
		tk2dSprite background = Sprite("Splash Background", gui, 0, 0);
		// Fades in over 0.5 s, keeps the cards shown 1 s more, fades out over 0.5 s, and then
		// loads Main.
		Add<MoveToMain>(Obj("MoveToMain"), m => {
			m.logo = logos;
			m.tkSpriteList = new List<tk2dSprite> { background };
			m.fadeInDuration = 0.5f;
			m.additionalCardSeeingTime = 1f;
			m.fadeOutDuration = 0.5f;
			m.destroyUnusedWhenMiddle = true;
			m.fadeBeforeLoad = true;
			m.sceneToLoad = "Main";
		});
	}

	static void BuildMain() {
		Add<EnsureEssentialIncluded>(Obj("Essential"), e => e.EssentiallyAddedPrefab = Essentials);
		// GAME_SERVER overrides the server address, and a fixed local default is used when it is
		// unset or empty. The result feeds both the event card and RestAPIManager.
		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		if (string.IsNullOrEmpty(server)) {
			server = "http://127.0.0.1:8090";
		}
		// Size 1 with mask 1 shows the carousel in world units on layer 0 only.
		Camera mainCamera = Cam("Main Camera", 1, 1);
		GameObject gui = Cam("GUI Camera", 320, 1 << GuiLayer).gameObject;
		tk2dSpriteCollectionData ui = Collection("Buttons", buttonSprites);
		AudioSource bgm = Add<AudioSource>(Obj("BGM"));

		GameObject menuObject = Obj("MainMenu");
		Add<AudioSource>(menuObject);
		MainMenu menu = Add<MainMenu>(menuObject);
		UISwipeDetectorEnhanced swipe = Add<UISwipeDetectorEnhanced>(Obj("UISwipeDetector"));
		// the selection captions (before the slider, so they are set up when it first selects): the upper action sprite,
		// the lower info sprite or price text, the gold count
		GameObject info = Obj("ShowInfoManager");
		GameObject sliderObject = Obj("Slider");
		Slider slider = Add<Slider>(sliderObject);
		Add<ShowInfoManager>(info, s => {
			s.slider = slider;
			s.diamonds = Text("Gem Count", gui, 380, 290);
			s.upperCaption = Sprite("Upper Caption", gui, 0, 220);
			s.lowerCaption = Text("Price", gui, 0, -210);
			s.lowerCaptionSprite = Sprite("Info", gui, 0, -210);
			s.cardDisableLine = Add<MeshRenderer>(Obj("Disable Line", gui, 0, -210));
			s.characterList = characters.ToList();
			// infoString[i] is the info sprite for characterList[i]; for example, Archer gets
			// info_archer.
			s.infoString = characters.Select(c => "info_" + Lower(c)).ToList();
		});
		slider.intervalOfContainerPosition = new Vector3(0.8f, 0, 0);
		slider.mainMenu = menu;
		slider.uiSwipeDectector = swipe;
		slider.cameraToUse = mainCamera;
		slider.lerpMovement = Add<LerpMovement>(sliderObject);
		// Four tints stepping down from white to 0.25 grey.
		slider.firstColor = new Color(1, 1, 1, 1);
		slider.secondColor = new Color(0.7f, 0.7f, 0.7f, 1);
		slider.thirdColor = new Color(0.45f, 0.45f, 0.45f, 1);
		slider.finalColor = new Color(0.25f, 0.25f, 0.25f, 1);
		string[] iconNames = { "Stable", "Unknown", "Money", "Reset", "Review", "Like" };
		tk2dSpriteCollectionData icons = Collection("Icons", iconNames.Select(n => "icon_" + n.ToLowerInvariant()).ToArray());
		// Each sprite index is the name's position in iconNames, and the icons collection is built
		// from the same array in the same order, so Stable is 0 and Like is 5.
		Func<string, tk2dSprite> icon = n => Sprite("Icon " + n, gui, 0, -150, icons, Array.IndexOf(iconNames, n));
		slider.iconForStable = icon("Stable");
		slider.iconForUnknown = icon("Unknown");
		slider.iconForMoney = icon("Money");
		slider.iconForReset = icon("Reset");
		slider.iconForReview = icon("Review");
		slider.iconForLike = icon("Like");

		// the cards "N_Name", sorted by N; each with its name caption (GUI layer, placed by CharacterName) and, for characters, its figure
		Func<string, string, GameObject> cardObject = (name, caption) => {
			GameObject go = Obj(name, sliderObject);
			Add<AudioSource>(go);
			Add<LerpMovement>(go);
			tk2dSprite captionSprite = Sprite("Caption", go, 0, 0);
			captionSprite.gameObject.layer = GuiLayer;
			Add<CharacterName>(go, n => { n.overrideCaption = caption; n.text = captionSprite; n.yOffset = -72; });
			return go;
		};
		// The number -1 sorts this card before the character cards, which start at 0. Its page
		// path is the chosen server followed by /event/.
		Add<CardForNorriMex2>(cardObject("-1_NorriMex2", "name_norrimex2"), c => {
			c.overrideInfo = "info_norrimex2";
			c.appPath = c.androidAppPath = server + "/event/";
			c.eventCodeTitle = "Event";
			c.eventCodeMessage = "Your coupon code: ";
			c.eventOverTitle = "Event";
			c.eventOverMessage = "The event is over. Your coupon code: ";
			c.OK = "OK";
			c.MoreInfo = "More info";
		});
		// Cards 0 to 11 follow characters, and card i takes its type and its price from index i.
		// Only Fighter, at price 0, starts purchased.
		for (int i = 0; i < characters.Length; i++) {
			CharacterType type = characters[i];
			GameObject go = cardObject(i + "_" + type, string.Empty);
			go.GetComponent<CharacterName>().characterType = type;
			GameObject figure = Obj("Figure " + type, go);
			Add<EasyMotion2D.SpriteRenderer>(figure);
			Add<SpriteAnimation>(figure);
			Add<CharacterAnimationLinkCache>(figure, l => {
				// Each figure gets two looping clips, <lower>_idle of length 1 and <lower>_run of
				// length 0.6.
				l.idle = new SpriteAnimationClip { name = Lower(type) + "_idle", length = 1 };
				l.running = new SpriteAnimationClip { name = Lower(type) + "_run", length = 0.6f };
				l.idleWrapMode = l.runningWrapMode = WrapMode.Loop;
			});
			Add<CharacterAnimationMixer>(figure);
			Add<Card>(go, c => { c.characterType = type; c.overrideInfo = string.Empty; c.isAlreadyPurchased = prices[i] == 0; });
		}
		// Numbering continues after the characters: the pack cards start at 12, then come Review
		// and Like. Reset comes last and takes the next number without advancing index.
		int index = characters.Length;
		foreach (PurchaseEnum pack in Enum.GetValues(typeof(PurchaseEnum))) {
			Add<CardForMoney>(cardObject(index++ + "_" + pack, "name_ruby"), c => { c.purchaseType = pack; c.overrideInfo = "info_" + pack.ToString().ToLowerInvariant(); });
		}
		foreach (string name in new[] { "Review", "Like" }) {
			string link = name.ToLowerInvariant();
			Add<CardForLink>(cardObject(index++ + "_" + name, "name_" + link), c => {
				// Each link card has exactly one of isReview and isLike set. Both give 100 rubies,
				// with reward id Reward_review or Reward_like.
				c.isReview = link == "review";
				c.isLike = link == "like";
				c.overrideInfo = "info_" + link;
				c.pageToOpen = "https://store.example/" + link;
				c.pageToOpenAndroid = "https://play.example/store/apps/" + link;
				c.pageToOpenTstore = "https://tstore.example/apps/" + link;
				c.rewardRuby = 100;
				c.rewardID = "Reward_" + link;
			});
		}
		Add<CardForReset>(cardObject(index + "_Reset", "name_reset"), c => c.overrideInfo = "info_reset");

		// the menu buttons; the backup (social) and option groups start hidden by MainMenu
		menu.bgm = bgm;
		menu.slider = slider;
		menu.cameraToUse = mainCamera;
		menu.characterButtonWidth = 0.1f;
		menu.characterButtonHeight = 0.25f;
		Btn<tk2dButton>("Stat Button", gui, -400, -270, menuObject, "StatButton", ui);
		menu.buttonForSocial = Btn<tk2dButton>("Social Button", gui, -300, -270, menuObject, "GameCenterButton", ui);
		Btn<tk2dButton>("Option Button", gui, 400, -270, menuObject, "OptionButton", ui);
		Btn<tk2dButton>("Leaderboard", gui, -400, 270, menuObject, "LeaderboardButton", ui);
		Btn<tk2dButton>("Achievements", gui, -300, 270, menuObject, "AchievementsButton", ui);
		// Save sits at y -180 and sends SaveButton; Load sits at -90 and sends LoadButton.
		menu.saveButtons = new[] { "Save", "Load" }.Select((n, i) => Btn<tk2dButtonIgnoreAnimationWhenPause>(n, gui, -300, -180 + i * 90, menuObject, n + "Button", ui).transform).ToList();
		// the iOS Game Center buttons (always hidden by MainMenu) are not in this Android build
		menu.gameCenterButtons = new List<Transform>();
		menu.csCodeText = Text("CS Code", gui, -150, 120);
		GameObject toggler = Obj("MusicAndSoundToggler");
		Add<AudioSource>(toggler);
		Add<MusicAndSoundToggler>(toggler, t => {
			// The toggles stack at y -180, -90, 0 and 90. Each sends its Off message when toggled
			// on and its On message when toggled off.
			t.musicButton = Toggle("BGM Toggle", gui, -180, toggler, "MusicOff", "MusicOn", ui);
			t.sfxButton = Toggle("Sound Toggle", gui, -90, toggler, "SoundOff", "SoundOn", ui);
			t.vibrationButton = Toggle("Vibration Toggle", gui, 0, toggler, "VibrationOff", "VibrationOn", ui);
		});
		// The toggle targets its own object, where GreeToggler sits, and does not change its value
		// by itself. Both of its states send ShowPopup.
		tk2dToggle gree = Toggle("Gree Toggle", gui, 90, null, "ShowPopup", "ShowPopup", ui);
		gree.targetObject = gree.gameObject;
		gree.autoChangeToggleValue = false;
		Add<GreeToggler>(gree.gameObject, g => g.greeOnOff = gree);
		// The toggles are found by name under gui, so a name that matches no child gives null in
		// the list.
		menu.optionButtons = new[] { "BGM Toggle", "Sound Toggle", "Vibration Toggle", "Gree Toggle" }
			.Select(n => gui.transform.FindChild(n)).ToList();
		// This runs after every GUI child exists, so all of them, the GUI camera included, move to
		// layer 8.
		Layer(gui, GuiLayer);

		// the outside services and the back key
		GameObject saveLoad = Obj("SaveLoadManager");
		Add<RestAPIManager>(saveLoad, r => r.url = server);
		Add<SaveLoadManager>(saveLoad);
		Add<AwardReciever>(Obj("AwardReciever"));
		GameObject exit = Obj("AndroidExitManager");
		Add<AndroidExitManager>(exit);
		// The Android back key sends ShowExitPopup to the exit manager.
		Add<AndroidButtonHandler>(Obj("AndroidButtonHandler"), a => { a.backTargetObject = exit; a.backMessageName = "ShowExitPopup"; });
		Add<ChooseStage>(Obj("ChooseStage"), c => c.menu = menu);
	}

	static void BuildStat() {
		Add<EnsureEssentialIncluded>(Obj("Essential"), e => e.EssentiallyAddedPrefab = Essentials);
		// This camera's mask of -1 shows every layer, so nothing in the stat scene is moved to
		// another layer.
		GameObject gui = Cam("GUI Camera", 320, -1).gameObject;
		tk2dSpriteCollectionData ui = Collection("Buttons", buttonSprites);
		tk2dSpriteCollectionData faces = Collection("Faces", characters.Select(c => "face_" + Lower(c)).ToArray());
		GameObject bgm = Obj("BGM");
		Add<PlayBGM>(bgm, p => p.bgm = Add<AudioSource>(bgm));

		GameObject statObject = Obj("StatusMenu");
		Add<AudioSource>(statObject);
		StatusMenu stat = Add<StatusMenu>(statObject);
		GameObject titleBar = Obj("Title Bar", gui, 0, 280);
		stat.titleBar = titleBar;
		stat.titleName = Text("Title", titleBar, 0, 0);
		stat.gemBar = Obj("Gem Bar", gui, 200, 280);
		stat.gemCollectedThistime = Text("Gold This Run", stat.gemBar, 0, 0);
		string[] figures = { "Best Distance", "Total Distance", "Best Kills", "Total Kills", "Max Combo", "Gold" };
		// Six figures across the top, 150 apart, at x -380 through 370.
		tk2dTextMesh[] figureTexts = figures.Select((n, i) => Text(n, gui, -380 + i * 150, 220)).ToArray();
		stat.bestDistance = figureTexts[0];
		stat.totalDistance = figureTexts[1];
		stat.bestAttack = figureTexts[2];
		stat.totalAttack = figureTexts[3];
		stat.maxCombo = figureTexts[4];
		stat.collectedGold = figureTexts[5];

		// the ten ranking rows: exp, distance, kills, combo, the leader's face and the bar marking this run
		stat.exp = new List<tk2dTextMesh>();
		stat.distance = new List<tk2dTextMesh>();
		stat.killed = new List<tk2dTextMesh>();
		stat.combo = new List<tk2dTextMesh>();
		stat.leader = new List<tk2dSprite>();
		stat.curryBars = new List<GameObject>();
		// Ten rows 36 apart, from row 1 at y 150 down to row 10 at -174. Each leader face starts
		// fully transparent.
		for (int i = 0; i < 10; i++) {
			GameObject row = Obj("Row " + (i + 1), gui, 0, 150 - i * 36);
			stat.curryBars.Add(Sprite("Curry Bar " + (i + 1), row, 0, 0).gameObject);
			stat.leader.Add(Sprite("Leader " + (i + 1), row, -300, 0, faces));
			stat.leader[i].color = new Color(1, 1, 1, 0);
			stat.exp.Add(Text("Exp " + (i + 1), row, -180, 0));
			stat.distance.Add(Text("Distance " + (i + 1), row, -30, 0));
			stat.killed.Add(Text("Killed " + (i + 1), row, 120, 0));
			stat.combo.Add(Text("Combo " + (i + 1), row, 270, 0));
		}
		stat.characterTypeList = characters.ToList();
		// The faces are built as face_<lower> in characters order, so sprite id i is the face of
		// characterTypeList[i].
		stat.characterTypeSpriteId = Enumerable.Range(0, characters.Length).ToList();
		// Retry sends StartGameAgain. The Main button and the Android back key both send ShowMain
		// to the status menu.
		stat.backButton = Btn<tk2dButton>("Retry Button", gui, 300, -270, statObject, "StartGameAgain", ui);
		Btn<tk2dButton>("Main Button", gui, -300, -270, statObject, "ShowMain", ui);
		stat.blink = Add<BlinkForNewCharacter>(Sprite("New Character", gui, -400, -270).gameObject, b => b.menu = stat);
		Add<AndroidButtonHandler>(Obj("AndroidButtonHandler"), a => { a.backTargetObject = statObject; a.backMessageName = "ShowMain"; });
	}
}
