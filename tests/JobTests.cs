using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>One test a job, each played from the start as the host plays it.</summary>
public class JobTests {
	[Fact]
	public void RussianSystemGetsRussianTextsAndSprites() {
		New();
		// systemLanguage reads LC_ALL first, so this is set before the Game is built to make it
		// pick the Russian texts and the RU sprites.
		Environment.SetEnvironmentVariable("LC_ALL", "ru_RU.UTF-8");
		try {
			Game game = new Game();
			Assert.StartsWith("Следи за количеством", Text(game.tutorialMenu, "tutor1_text"));
			Assert.Equal("RU/start_ru", Find(game.mainMenu, "start").GetComponent<Image>().sprite.name);
			Assert.Equal("RU/stop_panel_ru", Find(game.gameMenu, "display_cabin").GetComponent<Image>().sprite.name);
		} finally {
			// "C.UTF-8" does not start with "ru", so tests that run later see English.
			Environment.SetEnvironmentVariable("LC_ALL", "C.UTF-8");
		}
	}

	[Fact]
	public void StartGameShowsTheCabChoiceWithAnInterstitialEveryThirdTime() {
		Game game = New().Lines("StartGame");
		Assert.False(game.mainMenu.activeSelf);
		Assert.True(game.chooseMenu.activeSelf);
		// One [admob] line is printed by the first StartGame. The count stays at one through
		// chooseOne, Back and the second StartGame, and reaches two only at the next chooseOne.
		Assert.Equal(1, Count("[admob]"));
		game.Lines("chooseOne", "Back", "StartGame");
		Assert.Equal(1, Count("[admob]"));
		game.Lines("chooseOne");
		Assert.Equal(2, Count("[admob]"));
	}

	[Fact]
	public void CabOneStartsTheRide() {
		Game game = New().Lines("StartGame", "chooseOne");
		Assert.True(On(game.gameMenu, "cabin1"));
		Assert.True(On(game.camera, "train1"));
		Assert.Equal("cabin/display", Find(game.gameMenu, "display").GetComponent<Image>().sprite.name);
		Assert.True(On(game.tutorialMenu, "tutor1"));
		// The ride starts with fifty rail clones laid directly under gameScreen.
		Assert.Equal(50, game.gameScreen.transform.Cast<Transform>().Count(t => t.name == "rails(Clone)"));
		Assert.NotNull(game.Ahead(true));
		game.Lines("wait 3.5");
		int boarded = int.Parse(Text(game.gameMenu, "countpasstrain"));
		// After 3.5 s the first boarding is expected to show a count from 200 to 599.
		Assert.InRange(boarded, 200, 599);
	}

	[Fact]
	public void CabTwoStaysLockedBehindItsVideo() {
		Game game = New().Lines("StartGame", "chooseTwo");
		Assert.Contains("[ads] rewardedVideo: Failed", output.ToString());
		Assert.True(game.chooseMenu.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("choose2"));
		Assert.Equal("choose/ic_2_lock", Find(game.chooseMenu, "choose2").GetComponent<Image>().sprite.name);

		Advertisement.SetResultForTest(ShowResult.Finished);
		game.Lines("chooseTwo");
		Assert.Equal(1, PlayerPrefs.GetInt("choose2"));
		Assert.Equal("choose/ic_2", Find(game.chooseMenu, "choose2").GetComponent<Image>().sprite.name);
		game.Lines("chooseTwo");
		Assert.Equal(2, game.manager.choose);
		Assert.True(On(game.gameMenu, "cabin2"));
		Assert.Equal("cabin/display2", Find(game.gameMenu, "display").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void LeverUpClimbsByTheCabsRuleAndReleasedBrakesToRest() {
		Game game = Ride("chooseOne").Lines("slider 150");
		Assert.Equal(0.25f, game.manager.speedCamera);
		game.Wait(79f / 30);
		Assert.Equal(20f, game.manager.speedCamera);
		game.Frame();
		Assert.Equal(20.5f, game.manager.speedCamera);
		// Both dial arrows are checked against the speed divided by a per-dial factor (4 for the
		// tacho, 2.6 for the speedometer) times π/180, to five decimals.
		Assert.Equal(-20.5f / 4 * 0.0174532925199433f, game.manager.tahoArrow.transform.rotation.z, 5);
		Assert.Equal(-20.5f / 2.6f * 0.0174532925199433f, game.manager.speedArrow.transform.rotation.z, 5);

		game.Lines("wait 40");
		Assert.True(PlayerPrefs.GetInt("countkm") > 0);
		Assert.Equal(PlayerPrefs.GetInt("countkm") + " km", Text(game.gameMenu, "countkm"));
		Assert.True(Find(game.camera, "point").GetComponent<Animation>()["DisplayAnim"].time > 0);
		Transform[] rails = game.gameScreen.transform.Cast<Transform>().Where(t => t.name == "rails(Clone)").ToArray();
		// No rail may lie more than 50 behind the cab, and some must lie over 500 ahead, so the
		// track keeps pace with the train.
		Assert.DoesNotContain(rails, r => r.position.z + 50 < game.Z());
		Assert.Contains(rails, r => r.position.z > game.Z() + 500);

		// With the lever released the train must brake to rest within 12 s and the slider must
		// read 0. The unchanged Z a second later proves it does not creep.
		game.Lines("detachSlider", "wait 12");
		Assert.True(game.manager.speedCamera <= 0);
		Assert.Equal(0, game.manager.speedSlider.value);
		float z = game.Z();
		game.Lines("wait 1");
		Assert.Equal(z, game.Z());
	}

	[Fact]
	public void StationStopLetsPassengersOffAndOnThenTheSignalTurnsGreen() {
		Game game = Ride("chooseOne").Lines("slider 40");
		while (!On(game.gameMenu, "display_cabin_light")) game.Frame();
		Assert.True(game.Ahead(true).position.z - game.Z() <= 1000);
		game.DriveToStation();
		Assert.Equal(0, game.manager.speedCamera);
		Assert.True(On(game.gameMenu, "display_cabin_yes_light"));

		int onBoard = int.Parse(Text(game.gameMenu, "countpasstrain"));
		game.Lines("closeDoors", "wait 3");
		Assert.True(On(game.gameMenu, "red"));
		int total = PlayerPrefs.GetInt("countpasstravel");
		Assert.InRange(total, 100, 499);
		// Three seconds after the doors close, the shown travelled count is still counting up
		// toward the saved total. Three seconds more and it matches the total.
		Assert.InRange(int.Parse(Text(game.gameMenu, "countpasstravel")), 1, total - 1);
		game.Lines("wait 3");
		Assert.Equal("" + total, Text(game.gameMenu, "countpasstravel"));
		// Riders who got off cannot exceed those on board, hence Max(0, …). For example, with 400
		// on board and 300 off, the new count must lie in 300..699.
		Assert.InRange(int.Parse(Text(game.gameMenu, "countpasstrain")), Math.Max(0, onBoard - total) + 200, Math.Max(0, onBoard - total) + 599);

		// A second closeDoors turns the cab signal and the station's own lamp green, after which
		// the lever moves the train again.
		game.Lines("closeDoors", "wait 2.5");
		Assert.True(On(game.gameMenu, "green"));
		Assert.True(On(game.Ahead(false).gameObject, "green_light"));
		game.Lines("slider 40", "wait 2");
		Assert.True(game.manager.speedCamera > 0);
	}

	[Fact]
	public void MissedStationLightsThePassedLamp() {
		Game game = Ride("chooseTwo", ("choose2", 1)).Lines("slider 60");
		Transform station = game.Ahead(true);
		while (game.Z() < station.position.z + 55) game.Frame();
		game.Lines("wait 0.5");
		Assert.True(On(game.gameMenu, "display_cabin_passed_light2"));
		Assert.False(On(game.gameMenu, "display_cabin_light2"));
		game.Lines("wait 3");
		Assert.False(On(game.gameMenu, "display_cabin_passed_light2"));
		Assert.True(game.manager.passedStation);
	}

	[Fact]
	public void HornLocksForTwoSecondsAndHeadlightsToggle() {
		// mission6 is set so horn presses count toward mission7beep. The second press inside the
		// two-second lock does not count; the press after "wait 2" does.
		Game game = Ride("chooseOne", ("mission6", 1)).Lines("beepButton", "beepButton");
		Assert.Equal(1, PlayerPrefs.GetInt("mission7beep"));
		game.Lines("wait 2", "beepButton");
		Assert.Equal(2, PlayerPrefs.GetInt("mission7beep"));

		game.Lines("lightButton");
		Assert.True(On(game.gameScreen, "Light"));
		Assert.Equal("cabin/headlights_on_cabin2", Find(game.gameMenu, "lighton").GetComponent<Image>().sprite.name);
		game.Lines("lightButton");
		Assert.False(On(game.gameScreen, "Light"));
	}

	[Fact]
	public void LockedEmergencyStopOffersTheVideoThenBrakingResumes() {
		Game game = Ride("chooseOne").Lines("slider 100", "wait 3", "emergencyStop");
		Assert.Contains("[dialog] To open the emergency stop button is necessary to watch the video. [Show] [Cancel]", output.ToString());
		// While the video dialog is open the ride is held: Z must not change over a second of
		// waiting.
		float speed = game.manager.speedCamera, z = game.Z();
		game.Lines("wait 1");
		Assert.Equal(z, game.Z());
		game.Lines("ok");
		Assert.Contains("[ads] rewardedVideo: Failed", output.ToString());
		Assert.Equal(0, PlayerPrefs.GetInt("emergencystop"));
		// Even when the video fails and the stop stays locked, the speed after "ok" is below the
		// speed from before the dialog.
		Assert.True(game.manager.speedCamera < speed);

		// Cancelling the dialog likewise leaves the train losing speed on the next frame.
		game.Lines("slider 100", "wait 1", "emergencyStop", "cancel");
		speed = game.manager.speedCamera;
		game.Frame();
		Assert.True(game.manager.speedCamera < speed);
	}

	[Fact]
	public void UnlockedEmergencyStopBrakesByFiveAndCountsMissionNine() {
		Game game = Ride("chooseOne", ("emergencystop", 1), ("mission8", 1)).Lines("slider 100", "wait 3", "detachSlider", "emergencyStop");
		float speed = game.manager.speedCamera;
		game.Frame();
		// Once unlocked, with mission8 done, one frame of emergency stop takes exactly 5 off the
		// speed and counts once toward mission9stop.
		Assert.Equal(speed - 5, game.manager.speedCamera);
		Assert.Equal(1, PlayerPrefs.GetInt("mission9stop"));
		Assert.Equal("cabin/button_stop_2_cabin2", Find(game.gameMenu, "stop_button").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void CompletedMissionShowsBothPopupsThenTheNextOnTheTicker() {
		// With two station stops saved, the ticker reads 2/3, and the next stop completes mission
		// one.
		Game game = Ride("chooseOne", ("mission1station", 2));
		Assert.Equal("Mission #1. Stops at stations 2/3", Text(game.gameMenu, "mission_text1"));
		Transform ticker = Find(game.gameMenu, "mission_text1").transform;
		float x = ticker.position.x;
		game.Frame();
		// The ticker text scrolls left every frame. After the popups close it restarts within 5 to
		// the left of its parent's x.
		Assert.True(ticker.position.x < x);
		game.DriveToStation();
		Assert.True(game.missionComplete.activeSelf);
		Assert.Equal("Mission #1\ncompleted!", Text(game.missionComplete, "missionnum"));
		Assert.Equal("Mission #2\nTransportation of 1000 passengers", Text(game.nextMission, "missionnext"));
		game.Lines("missionCompletedHide");
		Assert.True(game.nextMission.activeSelf);
		game.Lines("missionNextHide");
		Assert.False(game.nextMission.activeSelf);
		Assert.Equal("Mission #2. Passengers carried 0/1000", Text(game.gameMenu, "mission_text1"));
		Assert.InRange(ticker.position.x, ticker.parent.position.x - 5, ticker.parent.position.x);
	}

	[Fact]
	public void AchievementsShowLockedDoneAndCurrentMissions() {
		// tutor8 at 8 skips the hints and mission1 at 1 marks it done. The achievements must then
		// show mission 2 as current (text, no lock or tick) and mission 3 as locked with its text
		// hidden.
		Game game = New(("tutor8", 8), ("mission1", 1)).Lines("Achieve");
		Assert.True(game.achieveMenu.activeSelf);
		Assert.False(game.mainMenu.activeSelf);
		Assert.True(On(game.achieveMenu, "mission1_done"));
		Assert.False(On(game.achieveMenu, "mission2_lock") || On(game.achieveMenu, "mission2_done"));
		Assert.Equal("Transportation of 1000 passengers", Text(game.achieveMenu, "mission2_text"));
		Assert.True(On(game.achieveMenu, "mission3_lock"));
		Assert.False(On(game.achieveMenu, "mission3_text"));
	}

	[Fact]
	public void FirstRideHintsFollowEachOther() {
		Game game = New().Lines("StartGame", "chooseOne");
		string[] shown = new string[6];
		// Each tap must replace the single visible hint with the next one. After the sixth tap the
		// tutorial closes with tutor6 saved as 6 and tutor7 untouched.
		for (int i = 0; i < 6; i++) {
			shown[i] = game.tutorialMenu.transform.Cast<Transform>().Single(t => t.gameObject.activeSelf).name;
			game.Lines("tapTutor");
		}
		Assert.Equal(new[] { "tutor1", "tutor2", "tutor3", "tutor4", "tutor5", "tutor6" }, shown);
		Assert.False(game.tutorialMenu.activeSelf);
		Assert.Equal(6, PlayerPrefs.GetInt("tutor6"));
		Assert.Equal(0, PlayerPrefs.GetInt("tutor7"));
	}

	[Fact]
	public void SharePanelHandsTheScreensCentreToTheShareSheet() {
		Game game = New(("countpasstravel", 1234), ("countkm", 7)).Lines("Share");
		Assert.True(game.shareMenu.activeSelf);
		// The share panel labels come from the saved countpasstravel and countkm values.
		Assert.Equal("Passengers\ncarried\n1234", Text(game.shareMenu, "countpasstravel_share"));
		Assert.Equal("Passed\nkilometers\n7", Text(game.shareMenu, "countkm_share"));
		// The share line must report a 512x540 picture cut from the screen.
		Assert.Contains("[share] #obbenia https://share.example/app with a 512x540 picture", output.ToString());
		game.Lines("ShareClose");
		Assert.False(game.shareMenu.activeSelf);
	}

	[Fact]
	public void MoreMetroAndThePromoButton() {
		Game game = New().Lines("wait 2");
		Assert.True(On(game.mainMenu, "adv"));
		Assert.Equal("More games", Text(game.mainMenu, "advText"));
		game.Lines("More", "Metro");
		Assert.Contains("[open] market://search?q=pub:CyteTix", output.ToString());
		Assert.Contains("[wazzapps] promo opened", output.ToString());
	}

	[Fact]
	public void BackAndEscapeReturnToTheMenuAndEscapeThereQuits() {
		Game game = Ride("chooseOne").Lines("slider 50", "wait 2", "Back");
		Assert.Contains("[wazzapps] interstitial shown", output.ToString());
		// Back from a ride shows the interstitial and lands on the main menu with the cab choice
		// open. It also puts Z back to 0 and leaves no station ahead.
		Assert.True(game.mainMenu.activeSelf && game.chooseMenu.activeSelf);
		Assert.False(On(game.gameMenu, "cabin1"));
		Assert.Equal(0, game.Z());
		Assert.Null(game.Ahead(true));

		// Back within the 2 s after the doors open at a station: the next ride's doors still close.
		game.Lines("StartGame", "chooseOne", "wait 5", "closeDoors", "wait 3").DriveToStation().Lines("closeDoors", "wait 1", "Back");
		game.Lines("StartGame", "chooseOne", "wait 5", "closeDoors", "wait 0.5");
		Assert.True(On(game.gameMenu, "green"));
		// ... or after they close: the next ride stays at the platform until its doors close.
		game.Lines("Back", "StartGame", "chooseOne", "wait 2", "slider 40", "wait 3");
		Assert.Equal(0, game.Z());

		// The first Escape leaves the ride for the menu without quitting; a second Escape on the
		// menu quits.
		game.Lines("key Escape");
		Assert.True(game.mainMenu.activeSelf);
		Assert.False(game.quit);
		game.Lines("key Escape");
		Assert.True(game.quit);
	}

	[Fact]
	public void StartAdShowsOnceReadyAndNotAgainWithinFiveMinutes() {
		Game game = New();
		// While the interstitial is not ready nothing is shown. It appears within a second of
		// becoming ready and does not repeat in the same game.
		Wazzapps.WazzappsAds.isAdReady = false;
		game.Lines("wait 3");
		Assert.Equal(0, Count("[wazzapps]"));
		Wazzapps.WazzappsAds.isAdReady = true;
		game.Lines("wait 1");
		Assert.Equal(1, Count("[wazzapps]"));
		game.Lines("wait 2");
		Assert.Equal(1, Count("[wazzapps]"));

		// A new game soon after still shows no ad. A stored show time of six minutes ago, saved as
		// a DateTime.ToBinary string, lets the next game show it again.
		new Game().Lines("wait 3");
		Assert.Equal(1, Count("[wazzapps]"));
		PlayerPrefs.SetString("wazzad_showtime", DateTime.Now.AddMinutes(-6).ToBinary().ToString());
		new Game().Lines("wait 3");
		Assert.Equal(2, Count("[wazzapps]"));
	}

	[Fact]
	public void MirrorCameraFlipsEachFrameWithoutCompounding() {
		Game game = New();
		Camera mirror = game.mirror.GetComponent<Camera>();
		float unflipped = Matrix4x4.Perspective(60, 1280f / 720, 0.3f, 1000)[0, 0];
		game.Lines("wait 1");
		Assert.Equal(-unflipped, mirror.projectionMatrix[0, 0], 5);
		Assert.Equal(-1, mirror.projectionMatrix[3, 2]);
		Assert.False(GL.invertCulling);
	}

	[Fact]
	public void RepeatImageTilesItsSpriteAlongZ() {
		Game game = New();
		Transform strip = game.strip.transform;
		Assert.Equal(1000, strip.childCount);
		Assert.False(game.strip.GetComponent<SpriteRenderer>().enabled);
		// Child i − 1 must sit at z = i to three decimals, so the 1000 copies tile one unit apart.
		// The source renderer is disabled and every copy shares its sprite.
		for (int i = 1; i < 1000; i++) Assert.Equal(i, strip.GetChild(i - 1).position.z, 3);
		Assert.All(strip.Cast<Transform>(), t => Assert.Same(game.strip.GetComponent<SpriteRenderer>().sprite, t.GetComponent<SpriteRenderer>().sprite));
	}

	[Fact]
	public void TextureFromSpriteCutsAnAtlasSpriteIntoItsOwnTexture() {
		Texture2D atlas = new Texture2D(4, 2);
		atlas.SetPixels(Enumerable.Range(0, 8).Select(i => new Color(i / 10f, 0, 0)).ToArray());
		Texture2D cut = SFun.textureFromSprite(Sprite.Create(atlas, new Rect(2, 0, 2, 2), new Vector2(0.5f, 0.5f)));
		Assert.Equal(2, cut.width);
		// The 4x2 atlas holds red values i/10 row by row from the bottom left: 0, .1, .2, .3 then
		// .4, .5, .6, .7. Columns 2 and 3 of both rows give .2, .3, .6, .7.
		Assert.Equal(new[] { 0.2f, 0.3f, 0.6f, 0.7f }, cut.GetPixels(0, 0, 2, 2).Select(c => c.r));
		// A sprite that covers the whole atlas gets the atlas itself back rather than a copy.
		Assert.Same(atlas, SFun.textureFromSprite(Sprite.Create(atlas, new Rect(0, 0, 4, 2), new Vector2(0.5f, 0.5f))));
	}
}
