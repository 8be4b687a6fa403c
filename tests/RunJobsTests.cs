/*
 * Plays runs of the game through touch input and checks scrolling, jumps, kills, bosses, portals,
 * missions, the shop, pausing, death and the saved stats. StartRun brings a run up from the menu,
 * Tutorial clears the tutorial, and Player stands in for a human who reads the tile tops and
 * enemies ahead of the lead hero, jumping with left taps and attacking with right taps. Most tests
 * play in short slices until a condition holds or a bounded number of slices runs out, then
 * assert. The last group calls managers directly to check rules such as ranking, experience,
 * mission choice and shop prices.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 4 to 10 (and the run's analytics events of 22): a run started from the main menu and played through input.
/// </summary>
public class RunJobsTests {

	static GameManager Game { get { return GameManager.Instance; } }

	// the menu, then a tap on the centre card (the Fighter, owned from the start) starts a run
	static void StartRun(bool keepSaves = false) {
		Play.Start("Main", keepSaves);
		EtceteraAndroid.answer("Don't use");
		Engine.Run(1);
		Touch(480);
		Engine.Run(1);
	}

	/// <summary>
	/// Taps at height 300, then gives the game 0.05 s to handle the tap before the next input.
	/// </summary>
	static void Touch(float x) {
		Engine.Touch(new Vector2(x, 300));
		Engine.Run(0.05f);
	}

	// the tutorial ends after a double jump and an attack
	static void Tutorial() {
		// Taps at x 200 jump and the tap at x 700 attacks, the same sides that Player uses.
		Touch(200);
		Engine.Run(0.15f);
		Touch(200);
		Engine.Run(0.5f);
		Touch(700);
		Engine.Run(3);
	}

	/// <summary>
	/// Gives the highest top edge among tiles whose centre lies within 40 units of x, or -1000
	/// where there is no tile, that is, a gap. For example, a tile centred at y 100 with height 40
	/// gives 120.
	/// </summary>
	static float Top(float x) {
		return Game.tileManager.tileList.Where(t => Mathf.Abs(t.transform.position.x - x) <= 40).Select(t => t.transform.position.y + t.transform.localScale.y / 2).DefaultIfEmpty(-1000).Max();
	}

	// plays as one who sees the screen: jumps before a gap or a wall, jumps again when falling over a gap, attacks a
	// monster or barrier that comes near
	static void Player(float seconds) {
		// Acts every 2/60 s and stops early once the run is over.
		for (float t = 0; t < seconds && !Game.isGameOver; t += 2 / 60f) {
			CharacterBehaviour lead = Game.characterManager.FirstCharacterBehaviour;
			float x = lead.transform.position.x, feet = lead.transform.position.y - lead.transform.localScale.y / 2;
			// Samples tile tops at i 3 to 11, that is from x+30 to x+110 in steps of 10.
			IEnumerable<float> ahead = Enumerable.Range(3, 9).Select(i => Top(x + i * 10));
			// A tile top more than 20 below the feet means a gap or drop, and one more than 5
			// above means a wall. With feet at 100, tops of 75 or 106 are both danger.
			bool danger = ahead.Any(h => h < feet - 20 || h > feet + 5);
			bool monster = Game.objectManager.objectFactory.objectList.Any(o => !o.isInPool && !o.isDying && o.transform.position.x > x - 20
				&& o.transform.position.x < x + 150 && (o.objectType == ObjectType.enemy || o.objectType == ObjectType.boss || o.objectType == ObjectType.barrier));
			// && binds before ||. The hero jumps when grounded with danger ahead, or when falling
			// faster than 300 over a gap with the double jump unused. A jump wins over an attack.
			if (lead.ySpeed == 0 && danger || lead.ySpeed < -300 && Top(x) < feet - 20 && !lead.isLastJumpDoubleJump) {
				Engine.Touch(new Vector2(200, 300));
			} else if (monster) {
				Engine.Touch(new Vector2(700, 300));
			}
			Engine.Run(2 / 60f);
		}
	}

	static string[] Party() {
		return Game.characterManager.characterList.Select(c => c.characterType.ToString()).ToArray();
	}

	[Fact]
	public void TapOnAnOwnedCardLoadsTheGameWithARandomStageAndTheParty() {
		StartRun();
		// The last key of the blacklist is taken as the stage that was just loaded.
		string stage = StageLoadManager.Instance.blackList.Keys.Last();

		Assert.Equal("Game", Application.loadedLevelName);
		Assert.True(Play.Saw("[scene] " + stage + " loaded"));
		Assert.Equal(GameObject.Find("StageInfo").GetComponent<StageInfo>().stageName, GameObject.Find("Information Text").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(new[] { "Fighter" }, Party());
		Assert.True(Play.Saw("[flurry] Game Play {"));
	}

	[Fact]
	public void PlayingScrollsTheTilesJumpsAndKillsForGoldExpAndCombo() {
		StartRun();
		Tutorial();
		CharacterBehaviour fighter = Game.characterManager.FirstCharacterBehaviour;
		Touch(200);
		// Read right after the jump tap, so it must already be upward.
		float rising = fighter.ySpeed;
		// Plays at most 600 slices of 0.1 s, 60 s in all, until the first gold comes in.
		for (int i = 0; i < 600 && Game.golds == 0; i++) {
			Player(0.1f);
		}

		Assert.True(rising > 0);
		Assert.False(Game.tileManager.isTutorial);
		Assert.True(Game.tileManager.tileResetter.passedTiles > 0);
		Assert.True(Game.meters > 50 && Game.experience > 0);
		Assert.True(Game.kills > 0 && Game.maxCombos > 0 && Game.golds > 0);
		Engine.Step();
		string shown = GameObject.Find("Golds").GetComponent<tk2dTextMesh>().text;
		// After a step the HUD reads "Gold N". N may trail the real total but must be at least 1.
		Assert.InRange(int.Parse(shown.Substring("Gold ".Length)), 1, Game.golds);

		// the boss, hit below 90 % of the stage, flies off out of sight
		BossObjectBehaviour boss = Game.objectManager.objectFactory.bossObjectInstance;
		// Gives up to 90 s for the boss to be hit.
		for (int i = 0; i < 900 && Game.objectManager.CurrentBossAttacked == 0; i++) {
			Player(0.1f);
		}
		Engine.Run(0.5f);
		Assert.Equal(1, Game.objectManager.CurrentBossAttacked);
		Assert.False(boss.GetComponentInChildren<EasyMotion2D.SpriteRenderer>().visible);
	}

	[Fact]
	public void ACompanionJoiningMidJumpCancelsTheLeadersWaitingDoubleJump() {
		// The first start makes a fresh save for the Archer purchase, and StartRun(true) keeps it.
		Play.Start("Main");
		PlayerPrefs.SetInt("Character_Purchased: Archer", 1);
		StartRun(true);
		Tutorial();
		CharacterBehaviour fighter = Game.characterManager.FirstCharacterBehaviour;
		Touch(200);
		Touch(200);
		// as a companion pickup adds one
		Game.characterManager.AddCharacter(CharacterType.Undecided, true);
		Engine.Run(0.3f);

		Assert.Equal(new[] { "Archer", "Fighter" }, Party());
		Assert.False(fighter.isDoubleJumpingAvail);
	}

	[Fact]
	public void AFullRageGaugeOffersBerserkAndTheButtonTurnsThePartyBerserk() {
		StartRun();
		Tutorial();
		Player(4);
		// Fills the rage gauge by hand. The next 1.5 s let the offer menu move to its upY.
		Game.BerserkerCollected = 100;
		Player(1.5f);
		MoveUpAndDown offer = Game.characterManager.berserkerMenu;
		float offerY = offer.transform.localPosition.y;
		Play.Press("Berserk Button");
		CharacterBehaviour fighter = Game.characterManager.FirstCharacterBehaviour;
		bool berserk = fighter.IsBerserker && Game.tileManager.isBerserkerMode;
		// After 5 s more, berserk mode must have ended, with the gauge at 0 and one berserk
		// counted for achievements.
		Player(5);

		Assert.Equal(offer.upY, offerY);
		Assert.True(berserk);
		Assert.False(fighter.IsBerserker);
		Assert.Equal(1, AchievementManager.Instance.goalCount.berserker);
		Assert.Equal(0f, Game.BerserkerCollected);
	}

	[Fact]
	public void TheStageEndShowsThePortalAndLoadsTheNextStageWithTheParty() {
		StartRun();
		Tutorial();
		string first = StageLoadManager.Instance.blackList.Keys.Last();
		string[] party = null;
		for (int i = 0; i < 900 && !Game.objectManager.isLastPortalShown; i++) {
			Player(0.1f);
			// Sampled on every slice, so the last value is the party just before the portal
			// showed.
			party = Party();
		}
		int reached = Game.meters;
		Engine.Run(1.5f);

		Assert.Equal(2, Game.stage);
		// The portal shows once about 1000 m are run, with up to 20 m allowed for the slice
		// length.
		Assert.InRange(reached, 1000, 1020);
		Assert.Equal(1, AchievementManager.Instance.goalCount.portal);
		Assert.NotEqual(first, StageLoadManager.Instance.blackList.Keys.Last());
		Assert.Equal(party, Party());
	}

	[Fact]
	public void ReachingTheMissionGoalPaysTheTierRewardAndTheNextRunTakesTheNextMission() {
		StartRun();
		Tutorial();
		Assert.Equal("Jump 10 times", AchievementManager.Instance.CurrentQuest.questName);
		// Plays until the first mission, 10 jumps, is done. The 2.3 s after it let the bonus text
		// show.
		for (int i = 0; i < 600 && !AchievementManager.Instance.IsCurrentQuestComplete(); i++) {
			Player(0.1f);
		}
		int gold = Game.golds;
		Engine.Run(2.3f);
		string bonus = GameObject.Find("Information Text").GetComponent<tk2dTextMesh>().text;
		string panel = GameObject.Find("Quest Count").GetComponent<tk2dTextMesh>().text;
		// With no input the run goes on to game over within 60 s, which saves the quest and picks
		// the next one.
		for (int i = 0; i < 120 && !Game.isGameOver; i++) {
			Engine.Run(0.5f);
		}
		Engine.Run(0.5f);

		Assert.True(gold >= 100);
		Assert.Equal("Bonus 100", bonus);
		Assert.Equal("OK!", panel);
		Assert.Equal(1, PlayerPrefs.GetInt("Quest_Jump1"));
		Assert.Equal("Double jump 3 times", AchievementManager.Instance.CurrentQuest.questName);
	}

	[Fact]
	public void PauseStopsTimeAndTheShopHiresAMercenaryAndTeleports() {
		Play.Start("Main");
		// The prefs are set before StartRun(true) keeps this save: 1000 gold, and the Archer and
		// Hunter owned.
		PlayerPrefs.SetInt("golds", 1000);
		PlayerPrefs.SetInt("Character_Purchased: Archer", 1);
		PlayerPrefs.SetInt("Character_Purchased: Hunter", 1);
		StartRun(true);
		Tutorial();
		Play.Press("Pause Button");
		int meters = Game.meters;
		Engine.Run(1.5f);
		// With the game paused, the time scale must be 0 and the meters must not grow over the 1.5
		// s.
		bool paused = Time.timeScale == 0 && Game.meters == meters;
		int party = Game.characterManager.characterList.Count;
		Play.Press("Tier1 Button");
		int hired = Game.characterManager.characterList.Count;
		Play.Press("Teleport Button");
		Engine.Run(2);

		Assert.True(paused);
		Assert.Equal(party + 1, hired);
		// The tier 1 hire costs 50 and the teleport at stage 1 costs 200, which leaves 750.
		Assert.Equal(1000 - 50 - 200, StatManager.Instance.golds);
		Assert.Equal(2, Game.stage);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LeavingTheAppPausesTheRun() {
		StartRun();
		Tutorial();
		// Going to the background and back must leave the run paused, with the resume button
		// shown.
		Engine.Pause(true);
		Engine.Pause(false);
		int meters = Game.meters;
		Engine.Run(1);

		Assert.Equal(meters, Game.meters);
		Assert.True(PauseManager.Instance.IsGamePaused);
		Assert.True(GameObject.Find("Resume Button").activeInHierarchy);
	}

	[Fact]
	public void LosingTheRunShowsTheDieReasonSavesTheStatsAndOpensTheStatScreen() {
		StartRun();
		Tutorial();
		// With no input after the tutorial the hero dies, and up to 60 s are allowed for it.
		for (int i = 0; i < 120 && !Game.isGameOver; i++) {
			Engine.Run(0.5f);
		}
		// Read right at game over, before the stat scene replaces the game.
		int meters = StatManager.Instance.bestDistance;
		Engine.Run(0.1f);
		string reason = Play.SpriteName(GameObject.Find("Die Reason").GetComponent<ShowDieReason>().image[0]);
		Engine.Run(4);

		// The sprite name is KilledBy plus the die type's name without its first three letters, so
		// a type named AbcXyz gives KilledByXyz.
		Assert.Equal("KilledBy" + Game.dieType.ToString().Substring(3), reason);
		Assert.True(meters > 0);
		Assert.Equal(meters.ToString(), StatManager.Instance.listDistance[0]);
		Assert.Equal("stat", Application.loadedLevelName);
		Assert.True(Play.Saw("[flurry] Game Play {") && Play.Saw("distance=" + meters));
	}

	[Fact]
	public void RankingInsertsBelowEqualScoresAndNeverBelowSixthPlace() {
		Play.Start("Main");
		StatManager stats = StatManager.Instance;
		// Each call saves a run with distance and exp equal to the value, at stage 1. Inserting
		// 50, 90, 70, 60, 80 and 40 gives 90,80,70,60,50,40. The 30 would land seventh but is
		// capped at index 5, which gives 90,80,70,60,50,30,40.
		foreach (int exp in new[] { 50, 90, 70, 60, 80, 40, 30 }) {
			stats.SetStat(0, exp, 0, 0, 1, exp);
		}
		stats.SetStat(0, 70, 0, 0, 1, 70);
		// The new 70 goes below the equal 70, at 0-based index 3. Then 5 is capped at index 5, and
		// 99 goes first, which gives the list asserted below.
		int tie = Game.lastRank;
		stats.SetStat(0, 5, 0, 0, 1, 5);
		int low = Game.lastRank;
		bool record = stats.didBreakRecord;
		stats.SetStat(0, 99, 0, 0, 3, 99);
		// Reads the saved stats back, so the checks cover what was stored and not only what is in
		// memory.
		stats.ReadFromDisk();

		Assert.Equal(3, tie);
		Assert.Equal(5, low);
		Assert.False(record);
		Assert.True(stats.didBreakRecord);
		Assert.Equal(new[] { "99", "90", "80", "70", "70", "60", "5", "50", "30", "40" }, stats.listEXP);
		Assert.Equal(3, stats.BestStage);
		Assert.Equal(99, stats.bestDistance);
	}

	[Fact]
	public void StageUpWaitsWhileAHeroIsStuckBetweenTiles() {
		StartRun();
		Tutorial();
		CharacterBehaviour lead = Game.characterManager.FirstCharacterBehaviour;
		// Sets the stuck flag by hand, and SetMovementByMeters(1000) moves the run to the stage
		// end.
		lead.isStuckingInTheMiddleOfTiles = true;
		Game.SetMovementByMeters(1000);
		Engine.Run(0.5f);
		bool waited = !Game.objectManager.isLastPortalShown;
		lead.isStuckingInTheMiddleOfTiles = false;
		Engine.Run(0.1f);

		Assert.True(waited);
		Assert.True(Game.objectManager.isLastPortalShown);
	}

	[Fact]
	public void AHeroDyingWhileStuckBetweenTilesKeepsItsDepth() {
		StartRun();
		Tutorial();
		CharacterBehaviour lead = Game.characterManager.FirstCharacterBehaviour;
		lead.isStuckingInTheMiddleOfTiles = true;
		// Removing the only hero ends the run while the stuck flag is set.
		Game.characterManager.RemoveCharacter(true);
		Engine.Run(0.5f);

		Assert.True(Game.isGameOver);
		Assert.Equal(-10f, lead.transform.position.z);
	}

	[Fact]
	public void ExperienceForDistanceFallsWithTheStageAndAKillPaysByComboAndStage() {
		Play.Start("Main");
		// UpdateEXP is not public, so it is called through reflection with 1f and false.
		MethodInfo update = typeof(GameManager).GetMethod("UpdateEXP", BindingFlags.NonPublic | BindingFlags.Instance);
		float[] perStage = new[] { 1, 2, 3, 4 }.Select(stage => {
			Game.stage = stage;
			Game.experience = 0;
			update.Invoke(Game, new object[] { 1f, false });
			return Game.experience;
		}).ToArray();
		// The stage is still 4 from the loop. The kill lifts the combo from 3 to 4, which becomes
		// the max, and pays 30 exp.
		Game.experience = 0;
		Game.Combos = 3;
		Game.Kills++;

		Assert.Equal(new[] { 10f, 10 / 1.7f, 10 / 2.5f, 2.5f }, perStage);
		Assert.Equal(30f, Game.experience);
		Assert.Equal(4, Game.maxCombos);
	}

	[Fact]
	public void MissionsGoByLowestTierThenRandomByRatioNeverLikeTheLastOne() {
		Play.Start("Main");
		AchievementManager missions = AchievementManager.Instance;
		string first = missions.CurrentQuest.questName;
		missions.completedQuests.Add(missions.CurrentQuest);
		missions.SetNewQuest();
		string second = missions.CurrentQuest.questName;
		missions.completedQuests.AddRange(missions.normalQuests);
		missions.SetNewQuest();
		QuestItem random = missions.CurrentQuest;
		// Without IsRandomQuestResetEnabled, SetNewQuest must keep the same random mission.
		missions.SetNewQuest();
		QuestItem kept = missions.CurrentQuest;
		int[] tiers = new int[3];
		// Each of 1000 redraws must differ from the last mission in both type and goal. The tier
		// counts must fall from tier 0 to tier 2, and tier 2 must still be drawn.
		for (int i = 0; i < 1000; i++) {
			QuestItem last = missions.CurrentQuest;
			missions.IsRandomQuestResetEnabled = true;
			missions.SetNewQuest();
			Assert.True(last.type != missions.CurrentQuest.type && last.goal != missions.CurrentQuest.goal);
			tiers[missions.CurrentQuest.tier]++;
		}

		Assert.Equal("Jump 10 times", first);
		Assert.Equal("Double jump 3 times", second);
		Assert.Contains(random, missions.randomQuests);
		Assert.Same(random, kept);
		Assert.True(tiers[0] > tiers[1] && tiers[1] > tiers[2] && tiers[2] > 0);
	}

	[Fact]
	public void ShopPricesGrowWithTheStageAndItsLocksFollowTheOwnedTiers() {
		Play.Start("Main");
		PlayerPrefs.SetInt("Character_Purchased: Hunter", 1);
		StartRun(true);
		BoosterManager shop = GameObject.Find("GUIManager").GetComponent<BoosterManager>();
		// The tier 2 price goes 150, 300, 450 for stages 1 to 3 and stays 450 at stage 5. The
		// teleport costs 300 at stage 2, 600 at stage 5 and 0 at stage 6.
		int[] tier2 = new[] { 1, 2, 3, 5 }.Select(stage => { Game.stage = stage; return shop.CharacterPriceForThisLevel(2); }).ToArray();
		int[] teleport = new[] { 2, 5, 6 }.Select(stage => { Game.stage = stage; return shop.TeleportPriceForThisLevel(); }).ToArray();
		Game.stage = 1;
		// The fresh save has too little gold, so the hire must fail and leave a party of 1.
		shop.AddCharacter(1);
		int poorParty = Game.characterManager.characterList.Count;
		StatManager.Instance.golds = 1000;
		// Tier 3 stays locked even with 1000 gold, so nothing is bought or spent. With the Hunter
		// owned, only locks 1 and 2 are open.
		shop.AddCharacter(3);

		Assert.Equal(new[] { 150, 300, 450, 450 }, tier2);
		Assert.Equal(new[] { 300, 600, 0 }, teleport);
		Assert.Equal(1, poorParty);
		Assert.Equal(1, Game.characterManager.characterList.Count);
		Assert.Equal(1000, StatManager.Instance.golds);
		Assert.True(shop.characterMercenary.IsLockOpened(1) && shop.characterMercenary.IsLockOpened(2));
		Assert.False(shop.characterMercenary.IsLockOpened(3));
	}
}
