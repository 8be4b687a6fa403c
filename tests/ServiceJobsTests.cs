/*
 * Drives the game's Main scene through simulated taps, slides and dialog answers while a local
 * game server runs on a free loopback port, then checks logged output lines, gold totals and
 * server state. Serve also points the GAME_SERVER environment variable at that server, so each
 * test calls it before the scene is built. Global switches such as the store pay flags, market and
 * language are changed inside try/finally, so a failing step cannot leave them set for later
 * tests. Values are captured mid-run and asserted together at the end.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 14 to 19 and 22: purchases, link cards, backup, award, event card, GREE and analytics, played through input
/// against the stand-in server started on a free loopback port.
/// </summary>
public class ServiceJobsTests {

	// the stand-in server on a free port, where the Main scene built next will reach it
	static GameServer Serve() {
		int port = FreePort();
		// The variable is set before Play.Menu or Play.Start builds the scene; the scene reads the
		// address when it is built.
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
		return GameServer.Start(port);
	}

	static int FreePort() {
		// Binding port 0 lets the system pick an unused loopback port, which is read back from
		// LocalEndpoint before the probe is stopped so the caller can bind it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	// a server that answers every request with an empty body; its address
	static string EmptyReplies(HttpListener listener) {
		string url = "http://127.0.0.1:" + FreePort();
		listener.Prefixes.Add(url + "/");
		listener.Start();
		// Each request's response is closed without writing anything, so every reply has an empty
		// body; the loop runs while the listener is listening.
		Task.Run(async () => { while (listener.IsListening) (await listener.GetContextAsync()).Response.Close(); });
		return url;
	}

	[Fact]
	public void RubyPackIsTriedUnpaidAndCreditedOnlyWhenTheStorePays() {
		using (Serve()) {
			Slider slider = Play.Menu();
			Play.SlideTo(slider, "14_Ruby1000");
			Play.Tap();
			// The first tap runs with pays false, so gold must still be 0 and the progress
			// indicator must have closed.
			int unpaid = StatManager.Instance.golds;
			bool closed = Play.Saw("[progress] closed");
			IABAndroid.pays = true;
			try {
				Play.Tap();
			} finally {
				// Resetting in finally keeps a failed tap from leaving the store paying in later
				// tests.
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
				Play.SlideTo(Play.Menu(), "12_Ruby100");
				Play.Tap();
				// Answering No to the price prompt must only close the progress; the second tap
				// reopens the prompt, and Yes with pays set credits 100 gold.
				EtceteraAndroid.answer("No");
				bool closed = Play.Saw("[progress] closed");
				Play.Tap();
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
			Play.SlideTo(Play.Menu(), "15_Review");
			Play.Tap();
			bool opened = Play.Saw("[url] https://play.example/store/apps/review");
			int beforeRestart = StatManager.Instance.golds;
			// Rebuilding the menu counts as a restart, and the card pays 100 there; tapping it
			// again and waiting 1.5 s must not pay a second time, so gold stays at 100.
			Slider slider = Play.Menu("Don't use", true);
			int afterRestart = StatManager.Instance.golds;
			Play.SlideTo(slider, "15_Review");
			Play.Tap();
			Engine.Run(1.5f);

			Assert.True(opened);
			Assert.Equal(0, beforeRestart);
			Assert.Equal(100, afterRestart);
			Assert.Equal(100, StatManager.Instance.golds);
		}
	}

	[Fact]
	public void BackupIsSavedToTheServerAndLoadedBack() {
		using (GameServer server = Serve())
		using (HttpListener empty = new HttpListener()) {
			Play.Menu();
			RestAPIManager api = (RestAPIManager)UnityEngine.Object.FindObjectOfType(typeof(RestAPIManager));
			string url = api.url;
			// Pointing the client at the empty-reply server makes Load fail with the
			// invalid-response alert.
			api.url = EmptyReplies(empty);
			Play.Press("Social Button", 1);
			Play.Press("Load", 1);
			EtceteraAndroid.answer("Yes");
			Engine.Run(1);
			bool emptyError = Play.Saw("[alert] NorriMex: Invalid Response (Server Error) [OK]") && Play.Saw("[progress] closed");
			EtceteraAndroid.answer("OK");
			// With the real address restored, Load before any Save finds no backup for this
			// device.
			api.url = url;
			Play.Press("Load", 1);
			EtceteraAndroid.answer("Yes");
			Engine.Run(1);
			bool error = Play.Saw("[alert] NorriMex: No saved data for this device. [OK]");
			EtceteraAndroid.answer("OK");
			Play.Press("Save", 1);
			EtceteraAndroid.answer("Yes");
			Engine.Run(1);
			bool saved = Play.Saw("[alert] NorriMex: Game Saved! [OK]") && server.backups.ContainsKey(SystemInfo.deviceUniqueIdentifier);
			EtceteraAndroid.answer("OK");
			// The 300 gold bought after saving is gone after the final Load, which restores the
			// backup taken at 0 gold.
			StatManager.Instance.PurchaseGold(300);
			// a dismissed Save alert saves nothing on the next alert's Yes
			Play.Press("Save", 1);
			EtceteraAndroid.answer("back");
			Play.Press("Load", 1);
			EtceteraAndroid.answer("Yes");
			Engine.Run(1);

			Assert.True(emptyError);
			Assert.True(error);
			Assert.Single(Play.Lines.FindAll(l => l == "[progress] NorriMex: Saving..."));
			Assert.True(saved);
			// Two scene loads are expected, the first menu and the one after a successful Load.
			Assert.Equal(2, Play.Lines.FindAll(l => l == "[scene] Main loaded").Count);
			Assert.Equal(0, StatManager.Instance.golds);
		}
	}

	[Fact]
	public void PendingAwardIsCreditedOnceOnEnteringTheMenuOrComingBack() {
		using (GameServer server = Serve()) {
			server.award = 30;
			Play.Start("Main");
			// One frame sends the first award request; pausing and resuming before it is answered
			// must still credit the 30 only once.
			Engine.Step();
			// back before the first request is answered: one award, paid once
			Engine.Pause(true);
			Engine.Pause(false);
			Engine.Run(1);
			EtceteraAndroid.answer("OK");
			EtceteraAndroid.answer("Don't use");
			// Reloading Main asks again, but the award was cleared, so the log shows No Reward.
			Application.LoadLevel("Main");
			Engine.Run(1);
			bool once = Play.Lines.FindAll(l => l.StartsWith("[alert] NorriMex: 30Rubies !!")).Count == 1 && Play.Saw("[log] No Reward");
			// set while the app is in the background: fetched on the return
			Engine.Pause(true);
			server.award = 20;
			Engine.Pause(false);
			Engine.Run(1);

			Assert.True(once);
			Assert.True(Play.Saw("[alert] NorriMex: 20Rubies !!"));
			// The two awards give 30 + 20 = 50, and the server's award is reset to 0 after each
			// payout.
			Assert.Equal(50, StatManager.Instance.golds);
			Assert.Equal(0, server.award);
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
				// Because Language is Japanese, the menu's opening prompt is answered with its
				// Japanese button label.
				Play.SlideTo(Play.Menu("使わない"), "-1_NorriMex2");
				Play.Tap();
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
			// This maps the achievement id to the Archer character, so unlocking Archer reports
			// that achievement.
			Gree.Achievement.Configure("gree_Archer", "Archer");
			Slider slider = Play.Menu("back");
			Play.Press("Leaderboard", 1);
			// Before consent, opening the leaderboard must produce no [gree] line.
			bool sentWithoutConsent = Play.Saw("[gree]");
			Play.Press("Option Button", 1);
			Play.Press("Gree Toggle", 1);
			EtceteraAndroid.answer("Use");
			Play.Press("Leaderboard", 1);
			// 100 gold is enough for the Archer tap below to unlock it, which reports the
			// achievement at 100%.
			StatManager.Instance.PurchaseGold(100);
			Play.SlideTo(slider, "1_Archer");
			Play.Tap();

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
			// The prefs are written before the menu restart, so the run starts with 1000 gold and
			// Archer owned, which gives character count=2.
			PlayerPrefs.SetInt("golds", 1000);
			PlayerPrefs.SetInt("Character_Purchased: Archer", 1);
			Play.Menu("Don't use", true);
			// Clearing here makes the run's start event index 0.
			FlurryAndroid.events.Clear();
			Play.Tap();
			Engine.Run(1);
			// the tutorial ends after a double jump and an attack
			foreach (float x in new[] { 200, 200, 700 }) {
				Engine.Touch(new Vector2(x, 300));
				// Two touches at x 200 make the double jump, and the touch at 700 attacks and then
				// waits 3 s.
				Engine.Run(x == 700 ? 3 : 0.3f);
			}
			Play.Press("Pause Button", 1);
			Play.Press("Tier1 Button", 1);
			// A mercenary bought while paused must not be logged until the run ends.
			bool queued = !FlurryAndroid.events.Exists(e => e.StartsWith("MercenaryPurchased"));
			Play.Press("Resume Button", 1);
			// This is capped at 240 half-second steps, which is 120 s of game time.
			for (int i = 0; i < 240 && !GameManager.Instance.isGameOver; i++) {
				Engine.Run(0.5f);
			}

			Assert.True(queued);
			Assert.Equal("Game Play {version=1.0,golds=1000,total golds=0,character count=2} timed", FlurryAndroid.events[0]);
			// 1000 gold minus the Tier_1 price of 50 gives the 950 logged.
			Assert.StartsWith("MercenaryPurchased {version=1.0,golds=950,", FlurryAndroid.events[1]);
			Assert.EndsWith("character=Tier_1,price=50}", FlurryAndroid.events[1]);
			Assert.StartsWith("Game Play {version=1.0,golds=950,", FlurryAndroid.events[2]);
		}
	}
}
