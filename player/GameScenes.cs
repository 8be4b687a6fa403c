// The run's scenes, as the editor held them: "Game" (managers, HUD, pause and shop layer), the five stage scenes (stage
// name, tiles, track objects, background) and "DieReasonAdditive"; and the prefabs they use, made once at registration
// (the "Character_X" heroes for Resources.Load, their attacks, the tile and the track objects).
using System;
using System.Collections.Generic;
using System.Linq;
using EasyMotion2D;
using UnityEngine;
using static SceneKit;

/// <summary>
/// Registers the run's scenes with Engine and builds, once, the prefabs they share. Register first
/// passes Prefabs to Engine.Build, which fills the static prefab fields: the effect, the attack and
/// character prefabs for each hero, the tile, the track objects and one monster per EnemyType. The
/// scene builders registered next read those fields only when a scene is built, so Prefabs must
/// have run by then. The five stages differ only in their title and their two enemy types, which
/// pick entries from the monsters dictionary. Game wires its HUD, pause layer, shop and managers to
/// each other through direct references and through message names sent to the CharacterManager,
/// PauseManager and GUIManager objects.
/// </summary>
public static class GameScenes {
	/// <summary>
	/// Prefab roots set by Prefabs and read by Stage and the hero builders; they are null until
	/// Engine.Build has run Prefabs.
	/// </summary>
	static Transform tile, colleague, boss, barrier, deco, portal, gold, grave, effect;
	static Dictionary<EnemyType, Transform> monsters;
	/// <summary>
	/// One nine-motion clip and one step sound, shared by every body and every hero made here.
	/// </summary>
	static SpriteAnimationClip motion;
	static AudioClip step;

	// attack per hero: speed 0 is a blow dealt beside the hero, else a shot; dash speeds the run; perk names a CharacterPerk flag
	static readonly (CharacterType type, float speed, float life, float dash, float cool, int bonus, string perk)[] heroes = {
		(CharacterType.Archer, 600, 1, 0, 0.5f, 0, null),
		(CharacterType.Fighter, 0, 0.3f, 0, 0.4f, 0, null),
		(CharacterType.Thief, 0, 0.25f, 0, 0.3f, 2, "rubyMagnet"),
		(CharacterType.Mage, 400, 1.2f, 0, 0.6f, 0, null),
		(CharacterType.Hunter, 700, 0.8f, 0, 0.5f, 0, null),
		(CharacterType.Summoner, 300, 1.5f, 0, 0.6f, 0, null),
		(CharacterType.Princess, 450, 1, 0, 0.5f, 1, "longerBerserk"),
		(CharacterType.SharpShooter, 800, 0.8f, 0, 0.6f, 0, null),
		(CharacterType.Wizard, 500, 1, 0, 0.6f, 0, null),
		(CharacterType.Babarian, 0, 0.5f, 0.5f, 0.8f, 0, "autoKillBarrier"),
		(CharacterType.DemonHunter, 0, 0.3f, 0, 0.4f, 0, "autoKillMonster"),
		(CharacterType.Pirate, 500, 1, 0, 0.5f, 1, "doubleMonster"),
	};

	/// <summary>
	/// Prefabs are built before any scene is registered, because every scene builder registered
	/// here reads the static prefab fields. The strings are the names the scenes are registered and
	/// looked up under.
	/// </summary>
	public static void Register() {
		Engine.Build(Prefabs);
		Engine.RegisterScene("Game", Game);
		// Each stage names a primary and a secondary enemy. For example, IceStage's ObjectFactory
		// gets the Ice prefab as its enemy and the Slime prefab as its secondary enemy.
		Stage("IceStage", "Ice Stage", EnemyType.Ice, EnemyType.Slime);
		Stage("SummerStage", "Summer Stage", EnemyType.Goblin, EnemyType.Spider);
		Stage("SpringStage", "Spring Stage", EnemyType.Slime, EnemyType.Goblin);
		Stage("FallStage", "Fall Stage", EnemyType.Skeleton, EnemyType.Spider);
		Stage("MagmaStage", "Magma Stage", EnemyType.Flame, EnemyType.Skeleton);
		Engine.RegisterScene("DieReasonAdditive", DieReason);
	}

	/// <summary>
	/// Order matters here. The effect must exist before Hero, which gives it to each attack's hit
	/// effect. The motion clip must be set before Thing, whose enemy bodies use it through Body.
	/// </summary>
	static void Prefabs() {
		motion = new SpriteAnimationClip { name = "motion", length = 9 };
		step = new AudioClip { name = "step" };
		GameObject fx = Obj("Effect");
		// The particles have a 0.5 s energy, and the animator's autodestruct flag removes the
		// emitter once no particles remain.
		Add<ParticleEmitter>(fx, e => e.maxEnergy = 0.5f);
		Add<ParticleAnimator>(fx, a => a.autodestruct = true);
		effect = Prefab(fx);
		foreach (var h in heroes) {
			Hero(h.type, h.speed, h.life, h.dash, h.cool, h.bonus, h.perk);
		}
		GameObject t = Obj("Tile", null, -560, -95);
		t.transform.localScale = new Vector3(80, 130, 160);
		Add<MeshFilter>(t);
		Add<MeshRenderer>(t);
		Add<TileBehaviour>(t);
		// The ground art is an eleven-sprite collection: Chasm first, then Tile1 to Tile10 (see
		// Art).
		Sprite("Ground", t, 0, 0, Art("Chasm", 10, "Tile"));
		tile = Prefab(t);
		tk2dSpriteCollectionData decoArt = Art("Deco", 12, "Deco");
		// In Thing, the size becomes dimension and the value becomes valueToKill. Decorations get
		// the Deco collection of 13 names: Deco, then Deco1 to Deco12.
		deco = Thing<DecoObjectBehaviour>("Decoration", ObjectType.decoration, 64, 0, o => o.visual.collection = decoArt);
		gold = Thing<GoldObjectBehaviour>("Gold", ObjectType.gold, 32, 1, o => o.dieSoundIndex = SoundEffectType.Gold);
		barrier = Thing<BarrierObjectBehaviour>("Barrier", ObjectType.barrier, 64, 0, o => o.dieSoundIndex = SoundEffectType.Barrier);
		colleague = Thing<ColleagueObjectBehviour>("Colleague", ObjectType.companion, 48, 0, o => { o.isHopingAlways = true; o.dieSoundIndex = SoundEffectType.Colleague; });
		portal = Thing<DecoObjectBehaviour>("Portal", ObjectType.portal, 128, 0, null);
		grave = Thing<DecoObjectBehaviour>("Grave", ObjectType.grave, 64, 0, null);
		// The boss is worth 5 to kill, where gold is worth 1, and it moves at 60.
		boss = Thing<BossObjectBehaviour>("Boss", ObjectType.boss, 96, 5, o => { o.movementSpeed = 60; o.dieSoundIndex = SoundEffectType.Boss; });
		// Makes one enemy prefab per EnemyType value, named after that value, so any enemy type a
		// stage asks for is present. Each is an enemy-kind Thing of size 64, worth 2, whose type
		// field records its value.
		monsters = Enum.GetValues(typeof(EnemyType)).Cast<EnemyType>().ToDictionary(e => e, e =>
			Thing<EnemyObjectBehaviour>(e.ToString(), ObjectType.enemy, 64, 2, o => o.type = e));
	}

	/// <summary>
	/// Hands the root to Engine.MakePrefab and returns its transform, which is the form the
	/// factories and managers store.
	/// </summary>
	static Transform Prefab(GameObject root) {
		Engine.MakePrefab(root);
		return root.transform;
	}

	// a sprite collection kept as an asset: the first name, then count names numbered from 1
	static tk2dSpriteCollectionData Art(string first, int count, string prefix) {
		// Art("Chasm", 10, "Tile") asks for Chasm, Tile1, …, Tile10 in that order, so the first
		// name gets sprite index 0.
		tk2dSpriteCollectionData c = Collection(prefix, new[] { first }.Concat(Enumerable.Range(1, count).Select(i => prefix + i)).ToArray());
		Engine.MakePrefab(c.gameObject);
		return c;
	}

	/// <summary>
	/// Builds two prefabs per hero. The attack Attack_&lt;type&gt; comes first, because the
	/// character that follows stores that attack object. The character is then registered under
	/// Character_&lt;type&gt;.
	/// </summary>
	static void Hero(CharacterType type, float speed, float life, float dash, float cool, int bonus, string perk) {
		GameObject a = Obj("Attack_" + type);
		Add<AudioSource>(a);
		Add<ParticleManagerObject>(Obj("HitEffect", a), p => p.effectsPrefab = effect);
		AttackBehaviour attack = Add<AttackBehaviour>(a, b => {
			// AttackTag needs a member with the hero's exact enum name. Enum.Parse throws
			// otherwise, which stops the prefab build.
			b.attackType = (AttackTag)Enum.Parse(typeof(AttackTag), type.ToString());
			// A speed above zero makes a ranged shot that moves at xSpeed. A speed of zero makes a
			// blow that stays attached to the character.
			b.isRanged = speed > 0;
			b.shouldAttachedToCharacter = speed == 0;
			b.shouldKnockback = true;
			// Only a dash time above zero, such as Babarian's 0.5, turns on the stronger
			// knockback.
			b.shouldPowerKnockback = dash > 0;
			b.dashTime = dash;
			b.life = life;
			b.xSpeed = speed;
		});
		Prefab(a);
		GameObject c = Obj("Character_" + type);
		c.transform.localScale = new Vector3(40, 90, 1);
		AudioSource voice = Add<AudioSource>(c);
		// perk must name a public field of CharacterPerk. GetField returns null for any other
		// name, and SetValue then throws. A null perk leaves the component as added.
		Add<CharacterPerk>(c, p => { if (perk != null) typeof(CharacterPerk).GetField(perk).SetValue(p, true); });
		Body(c, type.ToString());
		Add<CharacterBehaviour>(c, b => {
			b.characterType = type;
			b.jumpSound = voice;
			// Jumps use the hero's own AudioSource, while take-off and landing share the single
			// step clip.
			b.takeOffSound = b.landSound = step;
			b.applyGravity = true;
			b.rubyBonus = bonus;
			b.attackBehaviour = attack;
			b.attackCoolTime = cool;
			// the sharp shooter fires two shots, the second a little higher
			b.multipleAttackXOffset = type == CharacterType.SharpShooter ? new float[] { 0, 0 } : new float[0];
			b.multipleAttackYOffset = type == CharacterType.SharpShooter ? new float[] { 0, 120 } : new float[0];
			b.timeDifferenceBetweenMultipleAttacks = 0.1f;
		});
		// Prefab(c) runs MakePrefab and then returns c itself, so the object registered by name is
		// the same one that was made a prefab.
		Engine.RegisterPrefab("Character_" + type, Prefab(c).gameObject);
	}

	// the animated body of a hero or monster: one clip cut into the nine motions, 30 frames each
	static readonly string[] motions = { "running", "attacking", "singleJump", "doubleJump", "dieEnemy", "dieBarrier", "berserk", "idle", "hit" };

	/// <summary>
	/// Adds the link cache to the owner and builds the renderer, the animation and the mixer on a
	/// new child named name, then points the mixer at all three. The cache's fields are set by
	/// reflection, so each motions entry must match a public field X as well as XTimeStart and
	/// XTimeEnd.
	/// </summary>
	static CharacterAnimationMixer Body(GameObject owner, string name) {
		CharacterAnimationLinkCache link = Add<CharacterAnimationLinkCache>(owner, l => {
			for (int i = 0; i < motions.Length; i++) {
				typeof(CharacterAnimationLinkCache).GetField(motions[i]).SetValue(l, motion);
				// Motion i runs from frame i*30 to frame i*30+30. For example, dieEnemy (i = 4)
				// runs 120 to 150, and the ninth motion, hit, ends at 270.
				typeof(CharacterAnimationLinkCache).GetField(motions[i] + "TimeStart").SetValue(l, i * 30);
				typeof(CharacterAnimationLinkCache).GetField(motions[i] + "TimeEnd").SetValue(l, i * 30 + 30);
			}
			// Only running, berserk and idle are set to loop; the other motions get no wrap mode
			// here.
			l.runningWrapMode = l.berserkgWrapMode = l.idleWrapMode = WrapMode.Loop;
		});
		GameObject body = Obj(name, owner);
		SpriteRenderer look = Add<SpriteRenderer>(body);
		SpriteAnimation play = Add<SpriteAnimation>(body);
		return Add<CharacterAnimationMixer>(body, m => { m.characterLink = link; m.spriteAnimation = play; m.spriteRenderer = look; });
	}

	// a track object: a root the tile carries, and a child with the behaviour, its sprite and (monsters) body and combo text
	static Transform Thing<T>(string name, ObjectType kind, float size, int value, Action<T> set) where T : ObjectBehaviour {
		// The behaviour, its sprite and any monster body all sit on the child. Only the root is
		// made a prefab and returned.
		GameObject root = Obj(name), child = Obj(name + " Body", root);
		tk2dAnimatedSprite look = Add<tk2dAnimatedSprite>(child);
		// These defaults are set when the behaviour is added. The caller's set runs after them, so
		// it can override any of them.
		T o = Add<T>(child, b => { b.objectType = kind; b.dimension = size; b.valueToKill = value; b.visual = look; b.playDieSound = true; });
		// Enemies also get an animated body on the child, which uses the shared nine-motion clip,
		// and a combo text 48 above the child.
		if (o is EnemyObjectBehaviour) {
			((EnemyObjectBehaviour)(object)o).monsterAnimation = Body(child, name + " Motion");
			o.comboShow = Add<ComboShow>(child, s => s.text = Text("Combo", child, 0, 48));
		}
		if (set != null) {
			set(o);
		}
		return Prefab(root);
	}

	/// <summary>
	/// The scene closure reads tile, monsters and the other fields only when the scene is built.
	/// first and second must be keys of monsters, and every EnemyType value is one.
	/// </summary>
	static void Stage(string scene, string title, EnemyType first, EnemyType second) {
		Engine.RegisterScene(scene, () => {
			// StageInfo carries the shown stage title and an opaque white UI colour.
			Add<StageInfo>(Obj("StageInfo"), s => { s.stageName = title; s.uiColor = new Color(1, 1, 1, 1); });
			Add<TilePrefab>(Obj("TilePrefab"), p => p.tilePrefab = tile);
			Add<ObjectFactory>(Obj("ObjectFactory"), f => {
				f.EnemyObject = monsters[first];
				f.SecondaryEnemyObject = monsters[second];
				f.BossObject = boss;
				f.BarrierObject = barrier;
				f.ColleagueObject = colleague;
				f.DecorationObject = deco;
				f.PortalObject = portal;
				f.GoldObject = gold;
				f.GraveObject = grave;
			});
			GameObject back = Obj("Background", null, 0, 0);
			// Makes three background sprites, Back0 to Back2, at x -480, 480 and 1440, which are
			// 960 apart. leftEnd, -1440, is one such step to the left of the first sprite.
			List<GameObject> strip = Enumerable.Range(0, 3).Select(i => Sprite(scene + " Back" + i, back, -480 + i * 960, 200).gameObject).ToList();
			// The background moves at 40, much slower than the tiles' 250 set in Game, and follows
			// the camera by a factor of 0.3.
			Add<BackgroundManager>(back, b => { b.isOn = true; b.backgroundList = strip; b.backgroundMovementSpeed = 40; b.leftEnd = -1440; b.cameraMovementFactor = 0.3f; });
		});
	}

	/// <summary>
	/// Builds the scene in dependency order: GUI pieces first, then the managers, then the links
	/// that need both. BerserkerMenu, TileResetter and BoosterUI refer to components made after
	/// them, so their references are set once those components exist.
	/// </summary>
	static void Game() {
		// Uses the same Essentials prefab as the menu scenes.
		Add<EnsureEssentialIncluded>(Obj("Essential"), e => e.EssentiallyAddedPrefab = MenuScenes.Essentials);
		// Both cameras use orthographic size 320, so each view is 640 units tall.
		Add<Camera>(Obj("Main Camera", null, 0, 150), c => c.orthographicSize = 320);
		GameObject gui = Obj("GUI Camera");
		Add<Camera>(gui, c => c.orthographicSize = 320);
		Add<AudioSource>(Obj("BGM"));
		Add<AudioSource>(Obj("Start Berserk"));
		Add<AudioSource>(Obj("Stop Berserk"));
		// the HUD, made before the GUIManager so that its gauges start first
		tk2dSpriteCollectionData faces = Collection("Quest Faces", Enum.GetNames(typeof(FaceOfQuest)));
		HUDImage hud = Add<HUDImage>(Obj("HUD Image", gui), h => {
			h.faceKeys = Enum.GetValues(typeof(FaceOfQuest)).Cast<FaceOfQuest>().ToList();
			h.path = Enum.GetNames(typeof(FaceOfQuest)).ToList();
			h.bigFace = Sprite("Big Face", h.gameObject, -300, 100, faces);
			h.smallFace = Sprite("Small Face", h.gameObject, -440, 230, faces);
		});
		GameObject info = Obj("Information", gui, 0, 50);
		InformationText banner = Add<InformationText>(info, t => {
			t.text = Text("Information Text", info, 0, 0);
			t.stageInfoColor = new Color(1, 0.9f, 0.4f, 0);
			t.missionClearColor = new Color(0.4f, 1, 0.4f, 0);
			t.bossKillColor = new Color(1, 0.4f, 0.3f, 0);
		});
		// Each number is a text under the GUI camera with a prefix and a suffix. For example,
		// Meters has the suffix " m" and Exp has the prefix "EXP ".
		Func<string, float, float, string, string, NumberBufferForTk2dTextMesh> number = (name, x, y, pre, post) =>
			Add<NumberBufferForTk2dTextMesh>(Text(name, gui, x, y).gameObject, n => { n.preFix = pre; n.postFix = post; });
		NumberBufferForTk2dTextMesh meters = number("Meters", -380, 290, "", " m"), exp = number("Exp", -120, 290, "EXP ", ""),
			golds = number("Golds", 140, 290, "Gold ", ""), questCount = number("Quest Count", -250, 230, "", "");
		Func<string, float, GaugeSprite> gauge = (name, y) =>
			Add<GaugeSprite>(Sprite(name, Obj(name + " Group", gui, 0, y), 0, 0).gameObject, g => { g.xFor0 = -100; g.xFor1 = 0; });
		// Each gauge sprite sits in its own group with xFor0 -100 and xFor1 0. The on and off rage
		// gauges share the same height, 240.
		GaugeSprite expGauge = gauge("Exp Gauge", 260), rageOn = gauge("Rage Gauge On", 240), rageOff = gauge("Rage Gauge Off", 240);
		Func<string, float, float, GameObject> quad = (name, x, y) => Add<MeshRenderer>(Obj(name, gui, x, y)).gameObject;
		GameObject bigQuest = quad("Big Quest", 0, 100), smallQuest = quad("Small Quest", -330, 230);
		bigQuest.transform.localScale = new Vector3(680, 1, 160);
		smallQuest.transform.localScale = new Vector3(156, 1, 32);
		// Each joystick sprite also gets a MeshRenderer. The two sticks sit at y -250, mirrored at
		// x -400 and 400.
		Func<string, float, tk2dSprite> stick = (name, x) => {
			tk2dSprite s = Sprite(name, gui, x, -250);
			Add<MeshRenderer>(s.gameObject);
			return s;
		};
		tk2dSprite left = stick("Left Joystick", -400), right = stick("Right Joystick", 400);
		// These three objects are made early so that buttons can name them as message targets;
		// their components are added further down.
		GameObject party = Obj("CharacterManager"), pause = Obj("PauseManager"), guiManager = Obj("GUIManager");

		// the berserk offer slides up from below; its button tells the character manager
		GameObject berserk = Obj("Berserk Menu", gui, 300, -450);
		// The menu starts down at y -450, which is also where its object is placed, and rises to
		// -250.
		MoveUpAndDown berserkSlide = Add<MoveUpAndDown>(berserk, m => { m.upY = -250; m.downY = -450; m.isDown = true; });
		// The button sends BecomeBerserker to the CharacterManager object. The menu's
		// characterManager reference is filled in once that component exists.
		BerserkerMenu offer = Add<BerserkerMenu>(berserk, b => b.bersekerButton = Button<tk2dButton>("Berserk Button", berserk, 0, 0, party, "BecomeBerserker").gameObject);

		// the pause layer: its buttons react only while paused; the mercenary shop slides within it
		GameObject layer = Obj("Pause Layer", gui);
		// Resume and the Pause Button both send PauseOrUnPauseGame, so one handler covers both
		// pausing and resuming.
		Button<tk2dButtonIgnoreAnimationWhenPause>("Resume Button", layer, 0, 150, pause, "PauseOrUnPauseGame");
		Button<tk2dButtonIgnoreAnimationWhenPause>("Restart Button", layer, -150, 150, guiManager, "PressRestart");
		Button<tk2dButtonIgnoreAnimationWhenPause>("Main Button", layer, 150, 150, guiManager, "PressMain");
		GameObject shop = Obj("Mercenary", layer, 0, -150);
		// The shop starts up at y -150, which is its placement, and slides down to -420.
		MoveUpAndDown shopSlide = Add<MoveUpAndDown>(shop, m => { m.upY = -150; m.downY = -420; m.isUp = true; });
		// goods and orders are parallel arrays: button i sends orders[i] to the GUIManager object.
		// Teleport must stay at index 0, because shopUI reads buttons[0] and prices[0] as the
		// teleport entries.
		string[] goods = { "Teleport", "Tier1", "Tier2", "Tier3" };
		string[] orders = { "OnTeleportButton", "OnCharacterButtonTier1", "OnCharacterButtonTier2", "OnCharacterButtonTier3" };
		List<tk2dButton> buttons = new List<tk2dButton>();
		List<NumberBufferForTk2dTextMesh> prices = new List<NumberBufferForTk2dTextMesh>();
		List<GameObject> on = new List<GameObject>(), off = new List<GameObject>(), locks = new List<GameObject>();
		List<ParticleManagerObject> flashes = new List<ParticleManagerObject>();
		for (int i = 0; i < goods.Length; i++) {
			// The buttons sit 220 apart starting at x -330 (-330, -110, 110, 330), each with its
			// price 50 below.
			tk2dButton b = Button<tk2dButtonIgnoreAnimationWhenPause>(goods[i] + " Button", shop, -330 + i * 220, 0, guiManager, orders[i]);
			buttons.Add(b);
			prices.Add(Add<NumberBufferForTk2dTextMesh>(Text(goods[i] + " Price", shop, -330 + i * 220, -50).gameObject));
			// The Glow, Dim and Lock children and the flash are added in button order, so index i
			// of each list belongs to button i.
			on.Add(Obj(goods[i] + " Glow", b.gameObject));
			off.Add(Obj(goods[i] + " Dim", b.gameObject));
			locks.Add(Obj(goods[i] + " Lock", b.gameObject));
			flashes.Add(Add<ParticleManagerObject>(b.gameObject, p => p.effectsPrefab = effect));
		}
		NumberBufferForTk2dTextMesh rubies = Add<NumberBufferForTk2dTextMesh>(Text("Gem Count", shop, 0, 60).gameObject);
		Button<tk2dButton>("Pause Button", gui, 440, 290, pause, "PauseOrUnPauseGame").gameObject.AddComponent<MeshRenderer>();
		Add<CameraFade>(Add<MeshRenderer>(Obj("Fader", gui)).gameObject);
		GameObject[] tutorial = { quad("Tutorial Jump", -240, 0), quad("Tutorial Double Jump", -240, 0), quad("Tutorial Attack", 240, 0) };
		tk2dSprite graveIcon = Sprite("Grave Icon", gui, 0, 260);

		// the managers
		Add<TileManager>(Obj("TileManager"), t => { t.isOn = true; t.tileList = new List<GameObject>(new GameObject[16]); t.leftEnd = -600; t.tileMovementSpeed = 250; });
		ObjectManager objects = Add<ObjectManager>(Obj("ObjectManager"));
		TileResetter resetter = Add<TileResetter>(Obj("TileResetter"), r => {
			r.bottom = -160;
			// Five tile heights from -110 to 50, 40 apart, all above the bottom at -160.
			r.heightList = new List<float> { -110, -70, -30, 10, 50 };
			r.objectManager = objects;
		});
		// The three meshes are private instance fields reached by reflection. Each string must
		// match a field name exactly, because GetField returns null otherwise and SetValue then
		// throws.
		foreach (string mesh in new[] { "leftMesh", "rightMesh", "centerMesh" }) {
			typeof(TileResetter).GetField(mesh, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(resetter, new Mesh { name = mesh });
		}
		Add<CharacterFactory>(Obj("CharacterFactory"));
		Add<AttackFactory>(Obj("AttackFactory"), f => f.attackList = new List<AttackBehaviour>());
		Add<AttackManager>(Obj("AttackManager"));
		Add<PhysicsManager>(Obj("PhysicsManager"));
		GameObject sounds = Obj("EffectSoundManager");
		// Makes one AudioSource per SoundEffectType value, the i-th named after the value whose
		// number is i. The time and duration lists have the same count, with every time 0 and
		// every duration 0.2.
		int slots = Enum.GetValues(typeof(SoundEffectType)).Length;
		Add<EffectSoundManager>(sounds, s => {
			s.soundSource = Enumerable.Range(0, slots).Select(i => Add<AudioSource>(sounds, a => a.clip = new AudioClip { name = ((SoundEffectType)i).ToString() })).ToList();
			s.soundTime = Enumerable.Repeat(0f, slots).ToList();
			s.soundDuration = Enumerable.Repeat(0.2f, slots).ToList();
		});
		CharacterManager characters = Add<CharacterManager>(party, m => { m.berserkerMenu = berserkSlide; m.interval = 40; });
		// BerserkerMenu and TileResetter were built before CharacterManager existed, so their link
		// to it is set here.
		offer.characterManager = resetter.characterManager = characters;
		Add<PauseManager>(pause, p => p.mercUpAndDown = shopSlide);
		Add<AudioSource>(pause);
		GUIManager hudManager = Add<GUIManager>(guiManager, g => {
			g.hudImage = hud;
			g.informationText = banner;
			g.bigQuest = bigQuest.renderer;
			g.smallQuest = smallQuest.renderer;
			g.smallQuestText = questCount;
			g.metersText = meters;
			g.expText = exp;
			g.goldsText = golds;
			g.expGauge = expGauge;
			g.rageGaugeOn = rageOn;
			g.rageGaugeOff = rageOff;
			g.graveIcon = graveIcon;
			g.leftJoystick = left;
			g.rightJoystick = right;
			g.tutorialImage1 = tutorial[0];
			g.tutorialImage2 = tutorial[1];
			g.tutorialImage3 = tutorial[2];
			g.mercMoveUpAndDown = shopSlide;
			g.MoveCamera = true;
		});
		CharacterMercenary mercenary = Add<CharacterMercenary>(guiManager, m => {
			m.characterManager = characters;
			// Three tiers of four heroes; every hero in the heroes table appears in exactly one
			// tier.
			m.characterTier1 = new List<CharacterType> { CharacterType.Archer, CharacterType.Fighter, CharacterType.Thief, CharacterType.Mage };
			m.characterTier2 = new List<CharacterType> { CharacterType.Hunter, CharacterType.Summoner, CharacterType.Princess, CharacterType.Wizard };
			m.characterTier3 = new List<CharacterType> { CharacterType.SharpShooter, CharacterType.Babarian, CharacterType.DemonHunter, CharacterType.Pirate };
			m.rubyPriceByTier = new List<int> { 0, 50, 150, 300 };
		});
		// BoosterUI and BoosterManager refer to each other, so the UI is added empty and filled in
		// after the manager exists.
		BoosterUI shopUI = Add<BoosterUI>(guiManager);
		BoosterManager booster = Add<BoosterManager>(guiManager, b => {
			b.guiManager = hudManager;
			b.characterMercenary = mercenary;
			b.boosterUI = shopUI;
			b.teleportPrice = 100;
			b.mercSuccess = Add<AudioSource>(guiManager, a => a.clip = new AudioClip { name = "merc success" });
			b.mercFail = Add<AudioSource>(guiManager, a => a.clip = new AudioClip { name = "merc fail" });
		});
		shopUI.characterManager = characters;
		shopUI.boosterManager = booster;
		shopUI.teleport = buttons[0];
		shopUI.tier1 = buttons[1];
		shopUI.tier2 = buttons[2];
		shopUI.tier3 = buttons[3];
		shopUI.currentRubies = rubies;
		shopUI.teleportPrice = prices[0];
		shopUI.tier1Price = prices[1];
		shopUI.tier2Price = prices[2];
		shopUI.tier3Price = prices[3];
		// Enabled buttons and texts are full white, and disabled ones are half grey; both are
		// opaque.
		shopUI.enabledButtonColor = shopUI.enabledTextColor = new Color(1, 1, 1, 1);
		shopUI.disabledButtonColor = shopUI.disabledTextColor = new Color(0.5f, 0.5f, 0.5f, 1);
		shopUI.mercMoveUpAndDown = shopSlide;
		shopUI.particleForEnabled = on;
		shopUI.particleForDisabled = off;
		shopUI.lockList = locks;
		shopUI.buttonEffect = flashes;
	}

	/// <summary>
	/// Builds a curtain and four sprites from one badge collection under a single root. MoveToMain
	/// fades them in over 0.5 s, keeps them shown 2 s more, fades out over 0.5 s, and then loads
	/// the stat scene.
	/// </summary>
	static void DieReason() {
		GameObject root = Obj("Die Reason");
		GameObject curtain = Add<MeshRenderer>(Obj("Die Curtain", root)).gameObject;
		tk2dSpriteCollectionData badges = Collection("Badges", "KilledByBarrier", "KilledByDive", "KilledByMonster", "MissionClear", "NewRecord", "BossKill");
		List<tk2dSprite> images = new[] { "Die Reason Image", "Mission Badge", "Record Badge", "Boss Badge" }
			.Select((name, i) => Sprite(name, root, 0, 0, badges, i == 0 ? 0 : i + 2)).ToList();
		// ShowDieReason and MoveToMain share the same list of sprites.
		Add<ShowDieReason>(root, s => s.image = images);
		Add<MoveToMain>(root, m => {
			m.logo = new List<GameObject> { curtain };
			m.tkSpriteList = images;
			m.fadeInDuration = 0.5f;
			m.additionalCardSeeingTime = 2;
			m.fadeOutDuration = 0.5f;
			m.fadeBeforeLoad = true;
			m.sceneToLoad = "stat";
		});
	}
}
