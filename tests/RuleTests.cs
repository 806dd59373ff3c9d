/*
 * Tests that start the game through the Play helpers, with progress saved in PlayerPrefs, drive it
 * by typed lines and frames, and then check UI text, active flags, saved values and captured
 * console output. PlayerPrefs and the captured output are shared statics, so the assembly turns
 * off parallel test runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests {
	[Fact]
	public void MissionThirteenCompletesWithNoNextMission() {
		// Missions 1 to 12 are saved as done, together with a stored station value for mission 13.
		// The check for "[exception]" fails if any handler printed that marker during the drive.
		Game game = Ride("chooseOne", Enumerable.Range(1, 12).Select(i => ("mission" + i, 1)).Append(("mission13station", 49)).ToArray());
		game.DriveToStation();
		Assert.DoesNotContain("[exception]", output.ToString());
		Assert.Equal("Mission #13\ncompleted!", Text(game.missionComplete, "missionnum"));
		Assert.Equal("", Text(game.nextMission, "missionnext"));
		Assert.Equal(0, game.manager.speedCamera);
		game.Lines("missionCompletedHide");
		Assert.False(game.nextMission.activeSelf);
		Assert.False(On(game.gameMenu, "mission_text1"));
	}

	[Fact]
	public void AbandonedStationIsAStopOnlyForMissionEightAndOpensNoDoors() {
		Game game = Ride("chooseOne", ("mission7", 1)).Lines("slider 150");
		while (!game.Ahead(true).gameObject.CompareTag("Station15")) game.Frame();
		game.Lines("slider 40", "wait 10").DriveToStation();
		Assert.Equal(1, PlayerPrefs.GetInt("mission8"));
		Assert.Equal("Mission #8\ncompleted!", Text(game.missionComplete, "missionnum"));
		Assert.False(On(game.gameMenu, "display_cabin_yes_light"));
		game.Lines("missionCompletedHide", "missionNextHide", "closeDoors");
		Assert.False(On(game.gameMenu, "red"));
	}

	[Fact]
	public void StationHintsUseTheCabTwoCopiesAndLeadToTheTicker() {
		// Resetting tutor8 and tutor10 to 0 makes those two hints show again, while every other
		// hint stays seen.
		Game game = Ride("chooseTwo", ("choose2", 1), ("tutor8", 0), ("tutor10", 0)).DriveToStation();
		Transform doors = Find(game.gameMenu, "doors2").transform;
		Assert.True(On(game.tutorialMenu, "tutor8_cabin2"));
		// While the hint shows, doors2 is the last sibling; after the tap it moves to sit just
		// after green2.
		Assert.Equal(doors.parent.childCount - 1, doors.GetSiblingIndex());
		game.Lines("tapTutor");
		Assert.Equal(8, PlayerPrefs.GetInt("tutor8"));
		Assert.True(On(game.tutorialMenu, "tutor10"));
		Assert.Equal(Find(game.gameMenu, "green2").transform.GetSiblingIndex() + 1, doors.GetSiblingIndex());
		game.Lines("tapTutor");
		Assert.Equal(10, PlayerPrefs.GetInt("tutor10"));
		Assert.False(game.tutorialMenu.activeSelf);
	}

	[Fact]
	public void LeavingClosesTheHintWithoutSavingIt() {
		Game game = New().Lines("StartGame", "chooseOne", "Back");
		Assert.False(game.tutorialMenu.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("tutor1"));
		game.Lines("StartGame", "chooseOne");
		Assert.True(On(game.tutorialMenu, "tutor1"));
	}

	[Fact]
	public void CounterCountsEitherWayInASecondAndRestsWhereItIsSet() {
		Game game = New();
		SmoothCounter counter = Find(game.gameMenu, "countpasstravel").GetComponent<SmoothCounter>();
		counter.currentNumber = 1000;
		// Counting down from 1000 to 10 is still between the two at 0.5 s and stopped on 10 by 1.1
		// s.
		counter.setTo = 10;
		game.Wait(0.5f);
		Assert.False(counter.stop);
		Assert.InRange(int.Parse(Text(game.gameMenu, "countpasstravel")), 11, 999);
		game.Wait(0.6f);
		Assert.True(counter.stop);
		Assert.Equal("10", Text(game.gameMenu, "countpasstravel"));
		counter.setTo = 500;
		game.Frame();
		// The target of 500 is overwritten by forcing the value to 0, and the text stays "0".
		counter.currentNumber = 0;
		game.Wait(2);
		Assert.Equal("0", Text(game.gameMenu, "countpasstravel"));
	}

	[Fact]
	public void BackWithNoAdReadyCountsTheInterstitialAndReturnsAtOnce() {
		Game game = Ride("chooseOne");
		Wazzapps.WazzappsAds.isAdReady = false;
		game.Lines("Back");
		Assert.DoesNotContain("[wazzapps]", output.ToString());
		Assert.True(game.mainMenu.activeSelf);
		game.Lines("StartGame");
		// Two "[admob]" marks have been printed by the time StartGame runs again.
		Assert.Equal(2, Count("[admob]"));
	}
}
