using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 14 to 19 and 22: purchases, link cards, backup, award, event card, GREE and analytics, played through input
/// against the stand-in server started on a free loopback port.
/// </summary>
public class ServiceJobsTests {

	// the stand-in server on a free port, where the Main scene built next will reach it
	static GameServer Serve() {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
		return GameServer.Start(port);
	}

	// the main menu after its first-start GREE question is answered
	static Slider Menu(string greeAnswer = "Don't use", bool keepSaves = false) {
		Play.Start("Main", keepSaves);
		Engine.Run(0.5f);
		EtceteraAndroid.answer(greeAnswer);
		Engine.Run(0.5f);
		return (Slider)UnityEngine.Object.FindObjectOfType(typeof(Slider));
	}

	static void Press(string name) {
		Assert.True(Engine.Press(name), name);
		Engine.Run(1);
	}

	static void Tap() {
		Engine.Touch(new Vector2(480, 320));
		Engine.Run(0.5f);
	}

	// slow swipes, one card each, until the named card is selected
	static void SlideTo(Slider slider, string card) {
		int target = slider.cardList.FindIndex(c => c.name == card);
		while (slider.Indexer != target) {
			bool left = slider.Indexer < target;
			Engine.Swipe(new Vector2(left ? 700 : 450, 320), new Vector2(left ? 450 : 700, 320), 1);
			Engine.Run(2);
		}
	}

	[Fact]
	public void RubyPackIsTriedUnpaidAndCreditedOnlyWhenTheStorePays() {
		using (Serve()) {
			Slider slider = Menu();
			SlideTo(slider, "14_Ruby1000");
			Tap();
			int unpaid = StatManager.Instance.golds;
			bool closed = Play.Saw("[progress] closed");
			IABAndroid.pays = true;
			try {
				Tap();
			} finally {
				IABAndroid.pays = false;
			}

			Assert.True(Play.Saw("[billing] purchase ruby_1000: not paid"));
			Assert.Equal(0, unpaid);
			Assert.Equal(1000, StatManager.Instance.golds);
			Assert.True(closed);
		}
	}

	[Fact]
	public void SkPurchaseAskedNoClosesTheProgressAndYesPaysOnlyWhenTheStorePays() {
		string market = Engine.Market;
		Engine.Market = "SK";
		try {
			using (Serve()) {
				SlideTo(Menu(), "12_Ruby100");
				Tap();
				EtceteraAndroid.answer("No");
				bool closed = Play.Saw("[progress] closed");
				Tap();
				TstoreInAppManager.pays = true;
				try {
					EtceteraAndroid.answer("Yes");
				} finally {
					TstoreInAppManager.pays = false;
				}

				Assert.True(Play.Saw("[alert] Warning: Buy for 1100 KRW? [Yes] [No]"));
				Assert.True(closed);
				Assert.Equal(100, StatManager.Instance.golds);
			}
		} finally {
			Engine.Market = market;
		}
	}

	[Fact]
	public void LinkCardOpensThePageAndPaysOnceAlsoAfterARestartInTheWindow() {
		using (Serve()) {
			SlideTo(Menu(), "15_Review");
			Tap();
			bool opened = Play.Saw("[url] https://play.example/store/apps/review");
			int beforeRestart = StatManager.Instance.golds;
			Slider slider = Menu("Don't use", true);
			int afterRestart = StatManager.Instance.golds;
			SlideTo(slider, "15_Review");
			Tap();
			Engine.Run(1.5f);

			Assert.True(opened);
			Assert.Equal(0, beforeRestart);
			Assert.Equal(100, afterRestart);
			Assert.Equal(100, StatManager.Instance.golds);
		}
	}

	[Fact]
	public void BackupIsSavedToTheServerAndLoadedBack() {
		using (GameServer server = Serve()) {
			Menu();
			Press("Social Button");
			Press("Load");
			EtceteraAndroid.answer("Yes");
			Engine.Run(1);
			bool error = Play.Saw("[alert] NorriMex: No saved data for this device. [OK]");
			EtceteraAndroid.answer("OK");
			Press("Save");
			EtceteraAndroid.answer("Yes");
			Engine.Run(1);
			bool saved = Play.Saw("[alert] NorriMex: Game Saved! [OK]") && server.backups.ContainsKey(SystemInfo.deviceUniqueIdentifier);
			EtceteraAndroid.answer("OK");
			StatManager.Instance.PurchaseGold(300);
			Press("Load");
			EtceteraAndroid.answer("Yes");
			Engine.Run(1);

			Assert.True(error);
			Assert.True(saved);
			Assert.Equal(2, Play.Lines.FindAll(l => l == "[scene] Main loaded").Count);
			Assert.Equal(0, StatManager.Instance.golds);
		}
	}

	[Fact]
	public void PendingAwardIsShownAndCreditedOnce() {
		using (GameServer server = Serve()) {
			server.award = 30;
			Play.Start("Main");
			Engine.Run(1);
			EtceteraAndroid.answer("OK");
			EtceteraAndroid.answer("Don't use");
			Application.LoadLevel("Main");
			Engine.Run(1);

			Assert.Single(Play.Lines.FindAll(l => l.StartsWith("[alert] NorriMex: 30Rubies !!")));
			Assert.Equal(30, StatManager.Instance.golds);
			Assert.Equal(0, server.award);
			Assert.True(Play.Saw("[log] No Reward"));
		}
	}

	[Fact]
	public void EventCardShowsTheCouponAndMoreInfoOpensTheLink() {
		string language = Engine.Language;
		Engine.Language = "Japanese";
		try {
			using (GameServer server = Serve()) {
				server.eventOpen = true;
				server.link = "http://127.0.0.1/event/info";
				server.coupon = "C0UP0N";
				SlideTo(Menu("使わない"), "-1_NorriMex2");
				Tap();
				EtceteraAndroid.answer("More info");

				Assert.True(Play.Saw("[alert] Event: Your coupon code: C0UP0N [OK] [More info]"));
				Assert.True(Play.Saw("[url] http://127.0.0.1/event/info"));
			}
		} finally {
			Engine.Language = language;
		}
	}

	[Fact]
	public void GreeSendsNothingWithoutConsentAndReportsOnceAgreed() {
		using (Serve()) {
			Gree.Achievement.Configure("gree_Archer", "Archer");
			Slider slider = Menu("back");
			Press("Leaderboard");
			bool sentWithoutConsent = Play.Saw("[gree]");
			Press("Option Button");
			Press("Gree Toggle");
			EtceteraAndroid.answer("Use");
			Press("Leaderboard");
			StatManager.Instance.PurchaseGold(100);
			SlideTo(slider, "1_Archer");
			Tap();

			Assert.False(sentWithoutConsent);
			Assert.Equal(1, DaldebexPrefer.GetInt("Use_Gree"));
			Assert.True(Play.Saw("[gree] dashboard KeyMode=2"));
			Assert.True(Play.Saw("[gree] achievement gree_Archer 100%"));
			Assert.True(Play.Saw("[toast] \"Archer\" is unlocked!"));
		}
	}

	[Fact]
	public void MercenaryEventsAreQueuedUntilTheRunEnds() {
		using (Serve()) {
			Play.Start("Main");
			PlayerPrefs.SetInt("golds", 1000);
			PlayerPrefs.SetInt("Character_Purchased: Archer", 1);
			Menu("Don't use", true);
			FlurryAndroid.events.Clear();
			Tap();
			Engine.Run(1);
			// the tutorial ends after a double jump and an attack
			foreach (float x in new[] { 200, 200, 700 }) {
				Engine.Touch(new Vector2(x, 300));
				Engine.Run(x == 700 ? 3 : 0.3f);
			}
			Press("Pause Button");
			Press("Tier1 Button");
			bool queued = !FlurryAndroid.events.Exists(e => e.StartsWith("MercenaryPurchased"));
			Press("Resume Button");
			for (int i = 0; i < 240 && !GameManager.Instance.isGameOver; i++) {
				Engine.Run(0.5f);
			}

			Assert.True(queued);
			Assert.Equal("Game Play {version=1.0,golds=1000,total golds=0,character count=2} timed", FlurryAndroid.events[0]);
			Assert.StartsWith("MercenaryPurchased {version=1.0,golds=950,", FlurryAndroid.events[1]);
			Assert.EndsWith("character=Tier_1,price=50}", FlurryAndroid.events[1]);
			Assert.StartsWith("Game Play {version=1.0,golds=950,", FlurryAndroid.events[2]);
		}
	}
}
