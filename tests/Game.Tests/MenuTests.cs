// The main menu driven as the player drives it: the loader scene, buttons by name, keys, the mouse.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// Each test seeds saved values through SaveManager before Start, so the menu reads them as the
/// loader scene brings it up; assertions then look up objects by name, and the lookup matches
/// active objects only.
/// </summary>
public class MenuTests : Harness
{
	// Every web request of the tests goes to the web stand-in; it serves what a test puts in its folder.
	[ModuleInitializer]
	internal static void ServeWeb() => Environment.SetEnvironmentVariable("HTTP_PROXY", WebServer.Start(Path.Combine(AppContext.BaseDirectory, "no-web")));

	/// <summary>
	/// Absolute path of this test's own web folder inside the harness data folder; tests write
	/// response files such as CurrentUpdate.html or Beta.html there before Start, and it is deleted
	/// with the data folder on Dispose.
	/// </summary>
	readonly string web;

	public MenuTests()
	{
		// CreateDirectory returns the DirectoryInfo, so FullName yields the absolute path used
		// both by WebServer.Folder and by the tests' File writes.
		web = Directory.CreateDirectory(Path.Combine(dataPath, "web")).FullName;
		// WebServer.Folder is static, so each test instance points it at its own empty folder; the
		// assembly-wide setting in the harness runs tests one at a time, so no two tests share it
		// at once.
		WebServer.Folder = web;
	}

	// The beta check is in force (its server refuses): the tests start behind the blocker that it shows.
	static void Start()
	{
		// Goes through the blocked start first, so a test fails at the next assertion if the beta
		// check stops showing its blocker.
		StartBlocked();
		var blocker = UnityEngine.Object.FindObjectOfType<BetaBlocker>().blocker;
		Assert.True(blocker.activeSelf);
		// Deactivating the blocker object, rather than answering the check, leaves the rest of the
		// menu open to clicks.
		blocker.SetActive(false);
	}

	static void StartBlocked()
	{
		// Entering through the loader scene as the player does; the 30 frames give it time to
		// reach the main menu and run its start-up checks.
		Engine.LoadScene("loader");
		Engine.Frames(30);
	}

	/// <summary>
	/// Returns null when no active object has the name, so inactive objects of the same name are
	/// skipped; Shown relies on that null, and Text throws on it.
	/// </summary>
	static GameObject Find(string name) => Engine.AllObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	static bool Shown(string name) => Find(name) != null;
	static string Text(string name) => Find(name).GetComponent<TextMeshPro>().text;

	static void Click(string name)
	{
		// PlayerProgram.Click returns null when the click lands and a reason string otherwise (the
		// beta-blocker test expects a covered-by message), so a failed click stops the test with
		// that reason.
		Assert.Null(PlayerProgram.Click(name));
		Engine.Frames(30);
	}

	static void Key(KeyCode key)
	{
		Input.PressKey(key);
		Engine.Frames(30);
	}

	// What the program prints (sounds, addresses opened, platform posts) and logs while the action runs.
	static string Output(Action action)
	{
		// Log messages keep only the condition text; stack and type are dropped.
		var log = new List<string>();
		Application.LogCallback hook = (condition, stack, type) => log.Add(condition);
		// The previous writer is kept so the finally block restores it even when the action
		// throws; without that, later output would keep going into this StringWriter.
		var was = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		// The hook is removed in the finally block, so it never outlives this call.
		Application.logMessageReceived += hook;
		try { action(); }
		finally { Console.SetOut(was); Application.logMessageReceived -= hook; }
		// Console text comes first and the log lines follow with no separator added, so callers
		// use Contains or split on newlines rather than compare exactly.
		return output + string.Join("\n", log);
	}

	// The game scene is loaded after the loading delay.
	static void AssertLoadsGame(string clicked)
	{
		// After the click's 30 frames the scene must not have switched yet, so LoadingText is
		// checked first and 100 more frames are given for the loading delay.
		Click(clicked);
		Assert.True(Shown("LoadingText"));
		Engine.Frames(100);
		Assert.Equal("game", Application.loadedLevelName);
	}

	static void Unlock(params UnlockType[] unlocks)
	{
		foreach (var unlock in unlocks)
			UnlockManager.Unlock(unlock);
	}

	static void TutorialDone()
	{
		// With the tutorial complete and lastLoginDate set to today, the day counts as already
		// visited, so the daily quest popup does not open over the menu.
		SaveManager.SetBool("tutorialComplete", true);
		SaveManager.SetString("lastLoginDate", DateTime.Today.ToString("yyyy-MM-dd"));
	}

	[Fact]
	public void StartShowsVersionLevelRaceRankAndTheNewHerePromptWithMusic()
	{
		Start();
		Assert.Equal("mainmenu", Application.loadedLevelName);
		// The version string is the same one VersionNum shows in the script tests.
		Assert.Equal("v1.05d", Text("VersionText"));
		Assert.Equal("XP Level: 1", Text("XPLevelText"));
		Assert.Equal("Human", Text("RaceText"));
		Assert.Equal("1", Text("RankText"));
		// With a fresh save the tutorial is not done, so the NewHere prompt shows and QuestsButton
		// stays hidden; with only Human unlocked the race buttons are hidden too.
		Assert.True(Shown("NewHereText"));
		Assert.False(Shown("QuestsButton"));
		Assert.False(Shown("PrevRaceButton"));
		Assert.True(MusicManager.Instance.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void RaceChoiceCyclesThroughUnlockedRacesWithTheirRankAndTooltipAndIsSaved()
	{
		// Race1 and Race2 plus Human give three races; rank is stored per race under a key with
		// the race prefix, so Formids at rank 4 is seeded as _FormidscurrentRank.
		Unlock(UnlockType.Race1, UnlockType.Race2);
		SaveManager.SetInt("_FormidscurrentRank", 4);
		Start();
		Click("NextRaceButton");
		Assert.Equal("Formids", Text("RaceText"));
		Assert.Equal("4", Text("RankText"));
		Assert.Equal(UnlockManager.GetUnlockDescText(UnlockType.Race1), Find("RaceName").GetComponent<TooltipShower>().textToShow);
		// Two more presses wrap past the last race back to Human; one Prev press from Human then
		// lands on the last race, Rak'Thun, and that choice is saved as currentRace.
		Click("NextRaceButton");
		Click("NextRaceButton");
		Assert.Equal("Human", Text("RaceText"));
		Click("PrevRaceButton");
		Assert.Equal("Rak'Thun", Text("RaceText"));
		Assert.Equal((int)RaceType.RakThun, SaveManager.GetInt("currentRace"));
		// Moving the mouse to this screen point and waiting two frames brings up the tooltip
		// clone, which must name the race just chosen.
		Input.SetMousePosition(640, 500);
		Engine.Frames(2);
		Assert.Contains("Rak'Thun", Find("TooltipObject(Clone)").GetComponent<TooltipObject>().tooltipText.text);
	}

	[Fact]
	public void WithOneRaceUnlockedTheChooserHidesAndHumanIsUsed()
	{
		// A saved race that is not unlocked is replaced by Human, both in Game.currentRace and in
		// the save.
		SaveManager.SetInt("currentRace", (int)RaceType.Yon);
		Start();
		Assert.False(Shown("RaceSelect"));
		Assert.Equal(RaceType.Human, Game.currentRace);
		Assert.Equal((int)RaceType.Human, SaveManager.GetInt("currentRace"));
	}

	[Fact]
	public void PlayLoadsARankedGameWithTheChosenRace()
	{
		Unlock(UnlockType.Race1);
		SaveManager.SetInt("currentRace", (int)RaceType.Formids);
		Start();
		AssertLoadsGame("PlayButton");
		Assert.Equal(GameMode.Ranked, Game.gameMode);
		Assert.Equal(RaceType.Formids, Game.currentRace);
		// randomClicked stays false for a plain Play, unlike the Random button.
		Assert.False(Game.randomClicked);
	}

	[Fact]
	public void RandomPicksAnUnlockedRaceAndMarksTheGame()
	{
		Unlock(UnlockType.Race1);
		Start();
		AssertLoadsGame("RandomButton");
		Assert.True(Game.randomClicked);
		// Only Human and Formids are unlocked here, so the random pick must be one of the two.
		Assert.Contains(Game.currentRace, new[] { RaceType.Human, RaceType.Formids });
	}

	[Fact]
	public void WithAQuickSaveTheMenuResumesTheSavedMode()
	{
		TutorialDone();
		// saveExists with a saved gameMode makes Play read Resume and the race label show the
		// mode's name; Learn and Random hide and Abandon shows.
		SaveManager.SetBool("saveExists", true);
		SaveManager.SetInt("gameMode", (int)GameMode.IzuMode);
		Start();
		Assert.Equal("Resume", Text("PlayButtonText"));
		Assert.Equal("Weekly Challenge", Text("RaceText"));
		Assert.False(Shown("LearnButton"));
		Assert.False(Shown("RandomButton"));
		Assert.True(Shown("AbandonButton"));
		AssertLoadsGame("PlayButton");
		Assert.Equal(GameMode.IzuMode, Game.gameMode);
	}

	[Fact]
	public void LearnLoadsTheTutorialAsHuman()
	{
		Unlock(UnlockType.Race1);
		SaveManager.SetInt("currentRace", (int)RaceType.Formids);
		Start();
		// Learn ignores the chosen Formids and always starts the tutorial as Human.
		AssertLoadsGame("LearnButton");
		Assert.Equal(GameMode.Tutorial, Game.gameMode);
		Assert.Equal(RaceType.Human, Game.currentRace);
	}

	[Fact]
	public void TheFirstVisitOfADayAddsAQuestAndOpensTheQuestsWithFlamesOnTheNewOne()
	{
		SaveManager.SetBool("tutorialComplete", true);
		var culture = CultureInfo.CurrentCulture;
		// The culture is swapped only around Start, and lastLoginDate is later compared with today
		// formatted after the culture is restored, so a date written through the Thai calendar
		// would give a different year and fail.
		CultureInfo.CurrentCulture = new CultureInfo("th-TH"); // a locale whose calendar is not the Gregorian one
		try { Start(); }
		finally { CultureInfo.CurrentCulture = culture; }
		var popup = UnityEngine.Object.FindObjectOfType<PopupQuests>();
		var quests = popup.GetComponentsInChildren<QuestObject>();
		// A first visit adds one quest; the popup lists it with its flame and a second, flameless
		// entry titled Tomorrow.
		Assert.Single(UnlockManager.CurrentQuests());
		Assert.Equal(new[] { true, false }, quests.Select(q => q.flameObject.activeSelf));
		Assert.Equal("Tomorrow", quests[1].titleText.text);
		Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), SaveManager.GetString("lastLoginDate"));
		// The first visit of the day also sets numAbandonXPGames to 3.
		Assert.Equal(3, SaveManager.GetInt("numAbandonXPGames"));
		// buttonOne closes the popup; reopening it through QuestsButton shows no flames, so the
		// new-quest mark lasts for one showing.
		Click("buttonOne");
		Assert.False(PopupManager.Instance.IsShowingPopup());
		Click("QuestsButton");
		Assert.DoesNotContain(UnityEngine.Object.FindObjectOfType<PopupQuests>().GetComponentsInChildren<QuestObject>(), q => q.flameObject.activeSelf);
	}

	[Fact]
	public void MissedDaysFillTheQuestsUpToThreeAndASecondVisitTheSameDayOpensNothing()
	{
		SaveManager.SetBool("tutorialComplete", true);
		// Five missed days would add five quests, but the count stops at three; with the list full
		// no Tomorrow entry is shown.
		SaveManager.SetString("lastLoginDate", DateTime.Today.AddDays(-5).ToString("yyyy-MM-dd"));
		Start();
		Assert.Equal(3, UnlockManager.CurrentQuests().Count);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectOfType<PopupQuests>().GetComponentsInChildren<QuestObject>(), q => q.titleText.text == "Tomorrow");
		// Engine.Reset leaves the save in place, so the second Start finds lastLoginDate already
		// today and opens no popup.
		Engine.Reset();
		Start();
		Assert.False(PopupManager.Instance.IsShowingPopup());
	}

	[Fact]
	public void AbandonAfterConfirmingRecordsALossForTheSavedRaceAndReloadsTheMenu()
	{
		Unlock(UnlockType.Race1);
		TutorialDone();
		SaveManager.SetBool("saveExists", true);
		SaveManager.SetInt("gameMode", (int)GameMode.Ranked);
		// The loss goes to currentQuickSaveRace: Formids gets one loss while the global numLosses
		// stays 0.
		SaveManager.SetInt("currentQuickSaveRace", (int)RaceType.Formids);
		Start();
		Click("AbandonButton");
		Assert.Contains("Abandon game in progress?", UnityEngine.Object.FindObjectOfType<PopupTwoButtons>().mainText.text);
		// buttonTwo declines, so the quick save must still exist.
		Click("buttonTwo");
		Assert.True(QuickSaveManager.SaveExists());
		Click("AbandonButton");
		// buttonOne confirms; the save is gone and the reloaded menu reads Play again without the
		// Abandon button.
		Click("buttonOne");
		Assert.False(QuickSaveManager.SaveExists());
		Assert.Equal(1, SaveManager.GetInt("_FormidsnumLosses"));
		Assert.Equal(0, SaveManager.GetInt("numLosses", 0));
		Assert.Equal("Play", Text("PlayButtonText"));
		Assert.False(Shown("AbandonButton"));
	}

	[Fact]
	public void UnlocksShowEachRaceAndTheTotalsAndTheCardCollectionScrollsWithinItsLimits()
	{
		Unlock(UnlockType.Race1);
		// Formids at rank 31 counts toward both the Rank 20 and the Rank 30 trophy, hence 1/7 for
		// each and the gold trophy color.
		SaveManager.SetInt("_FormidscurrentRank", 31);
		SaveManager.SetInt("_FormidsnumWins", 7);
		// Marked as shown so the hardcore notice for rank 30 and above does not open over the
		// unlocks screen.
		SaveManager.SetBool("hardcoreWarningShown", true);
		Start();
		Click("UnlocksButton");
		var races = UnityEngine.Object.FindObjectsOfType<RaceUnlockProgressObject>();
		Assert.Equal(7, races.Length);
		var formids = races.Single(r => r.progressText.text.StartsWith("Formids"));
		Assert.Contains("Wins: 7\nRank: 31", formids.progressText.text);
		Assert.Contains("Unlock Games: 0/15", formids.progressText.text);
		Assert.Equal(Helpers.HexToColor("F7DE08FF"), formids.trophyRenderer.color);
		// Rak'Thun is the next race to unlock, so its entry names the games to play with Formids.
		Assert.Contains("Play 15 games with Formids", races.Single(r => r.progressText.text.StartsWith("Rak'Thun")).progressText.text);
		Assert.Equal("Total Wins: 7", Text("TotalWinsText"));
		var collection = UnityEngine.Object.FindObjectOfType<MainMenu>().cardCollection;
		Assert.Contains($"Races Unlocked : 2/7\nRace Trophies (Rank 20): 1/7\nGold Race Trophies (Rank 30): 1/7\nCard Collection: {collection.unlockedCardCount}/{collection.totalCardCount}", Text("GeneralProgressText"));

		Click("CardCollectionButton");
		var cards = collection.cardContainer.GetComponentsInChildren<CardObject>();
		Assert.Equal(collection.totalCardCount, cards.Length);
		Assert.Equal(collection.lockedCardCount, cards.Count(c => c.card.type == CardType.Locked));
		float top = collection.cardContainer.localPosition.y;
		// Up at the top leaves the container where it is; Down moves it by 50.
		Key(KeyCode.UpArrow);
		Assert.Equal(top, collection.cardContainer.localPosition.y);
		Key(KeyCode.DownArrow);
		Assert.Equal(top + 50, collection.cardContainer.localPosition.y);
		// Twelve wheel steps reach the bottom; one more must not move it, and the resting position
		// lies at or beyond SCROLLING_LIMIT.
		for (int i = 0; i < 12; i++) { Input.Scroll(-1f); Engine.Frame(); }
		float bottom = collection.cardContainer.localPosition.y;
		Input.Scroll(-1f);
		Engine.Frame();
		Assert.True(bottom >= CardCollection.SCROLLING_LIMIT && bottom == collection.cardContainer.localPosition.y);
		// Both the back button and Escape close the collection and return to the main menu object.
		Click("CardCollectionBackButton");
		Assert.False(Shown("CardCollection"));
		Click("CardCollectionButton");
		Key(KeyCode.Escape);
		Assert.False(Shown("CardCollection"));
		Assert.True(Shown("MainMenuObject"));
	}

	[Fact]
	public void OptionsSaveTheVolumeAndTheGameSettingsAndStartAPlacementMatch()
	{
		Start();
		Click("OptionsButton");
		string output = Output(() =>
		{
			// A click at this screen point on the options screen must save both volumes as 75, set
			// the music source to 0.7 and play a sound, which Output captures.
			Input.SetMousePosition(840, 510);
			Engine.Frame();
			Input.Click(0);
			Engine.Frames(3);
		});
		Assert.Equal(75, SaveManager.GetInt("soundVolume"));
		Assert.Equal(75, SaveManager.GetInt("musicVolume"));
		Assert.Equal(0.7f, MusicManager.Instance.GetComponent<AudioSource>().volume, 3);
		Assert.Contains("Sound: doo dee", output);
		Click("PracticeButton");
		Click("AccessibilityButton");
		// Two clicks toggle tablet mode on and back off, while practice and accessibility stay on
		// after one click each.
		Click("TabletButton");
		Click("TabletButton");
		Assert.True(SaveManager.GetBool("practiceModeEnabled") && SaveManager.GetBool("accessibilityModeEnabled"));
		Assert.False(SaveManager.GetBool("tabletModeEnabled"));
		Assert.Equal("Practice Mode: On", Text("PracticeButtonText"));
		Assert.Equal("Tablet Mode: Off", Text("TabletButtonText"));
		// With only Human unlocked the placement match starts as Human.
		AssertLoadsGame("PlacementMatchButton");
		Assert.Equal(GameMode.PlacementMatch, Game.gameMode);
		Assert.Equal(RaceType.Human, Game.currentRace);
	}

	[Fact]
	public void TheWeeklyChallengeStartsAnIzuGameOnTheWeeksPoolWhoseScoreShowsOnTheWeeksLeaderboard()
	{
		// An old weekly week value is replaced by the current week string when the menu starts.
		SaveManager.SetString("weeklyWeek", "2000W1");
		Start();
		Assert.Equal(RaceManager.GetWeekString(), SaveManager.GetString("weeklyWeek"));
		Click("IzuButton");
		var izu = UnityEngine.Object.FindObjectOfType<ScreenIzu>();
		Assert.StartsWith($"Week {RaceManager.GetWeekString()}\nHomeworld: {Card.GetTitleText(RaceManager.GetWeeklyHomeworld())}", izu.weekText.text);
		AssertLoadsGame("PlayIzuButton");
		Assert.Equal(GameMode.IzuMode, Game.gameMode);
		Assert.Equal(RaceManager.GetWeeklyRace(), Game.currentRace);
		// Popups at the start of the game are closed with buttonOne until none remain.
		while (PopupManager.Instance.IsShowingPopup())
			Click("buttonOne");
		var game = Game.Instance;
		// Jumping to the final round with 4 settled colonists on the center cell and ending the
		// turn finishes the game with those 4 as its score.
		game.currentRound = game.finalRound;
		Board.Instance.GetCenterCell().numSettled = 4;
		Click("EndTurnButton");
		Click("buttonOne");
		Assert.Contains("You settled 4 happy colonists!", UnityEngine.Object.FindObjectOfType<PopupOneButton>().mainText.text);
		// The single entry's rank field holds the score, 4.
		Assert.Equal(4, LeaderboardManager.GetLeaderboardEntries(ScreenIzu.GetLeaderboardName()).Single().rank);
		// Starting again returns to the menu, and the week's board now lists the player first with
		// 4.
		Start();
		Click("IzuButton");
		Assert.StartsWith("1. Player  4", UnityEngine.Object.FindObjectOfType<ScreenIzu>().leaderboard.entriesText.text);
	}

	[Fact]
	public void TheMenuPostsTheLeaderboardValuesAndAwardsEarnedAchievements()
	{
		Unlock(UnlockType.Race1);
		// Rank_Total sums the race ranks: Human at 1 plus Formids at 6 gives 7; Rak'Thun is
		// locked, so no board is posted for it.
		SaveManager.SetInt("numWins", 3);
		SaveManager.SetInt("_FormidscurrentRank", 6);
		string output = Output(Start);
		Assert.Contains("leaderboard Wins_Leaderboard: Player posted 3", output);
		Assert.Contains("leaderboard Rank_Total_Leaderboard: Player posted 7", output);
		Assert.Contains("leaderboard Formids_Rank_Leaderboard: Player posted 6", output);
		Assert.DoesNotContain("RakThun_Rank_Leaderboard", output);
		// Three wins, a rank of at least five and one unlocked race each earn their achievement.
		Assert.True(Platform.Achievements.IsAwarded("Wins1") && Platform.Achievements.IsAwarded("Rank5") && Platform.Achievements.IsAwarded("UnlockARace"));
	}

	[Fact]
	public void CreditsOpenAndCloseAndEscapeAsksBeforeQuitting()
	{
		Start();
		var menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
		Click("CreditsButton");
		// Extra frames let the credits fade in, so the first line reaches full alpha and the blur
		// is on.
		Engine.Frames(30);
		Assert.True(Shown("ClickShield") && menu.blur.enabled);
		Assert.Equal(1f, menu.creditsText[0].color.a, 2);
		// Clicking the click shield fades the credits back out and turns the blur off.
		Click("ClickShield");
		Engine.Frames(30);
		Assert.False(Shown("ClickShield") || menu.blur.enabled);
		Assert.Equal(0f, menu.creditsText[0].color.a, 2);
		Key(KeyCode.Escape);
		var quit = UnityEngine.Object.FindObjectOfType<PopupTwoButtons>();
		Assert.Equal("Quit?", quit.mainText.text);
		// buttonTwo declines the quit, so the engine keeps running.
		Mouse(quit.buttonTwoText);
		Assert.False(Engine.Quitting);
		string output = Output(() => { Click("DiscordButton"); Click("BlogButton"); Click("PatchNotesButton"); });
		// Each link button prints an Open URL line; Substring(10) drops the ten-character prefix
		// to leave the address.
		Assert.Equal(new[] { "https://discord.gg/example", "http://blog.studio.example/", "http://blog.studio.example/2016/04/23/age-of-axes-patch-1-02-full-patch-notes/" },
			output.Split('\n').Where(l => l.StartsWith("Open URL: ")).Select(l => l.Substring(10).Trim()));
		Key(KeyCode.Escape);
		// buttonOne confirms the quit.
		Mouse(UnityEngine.Object.FindObjectOfType<PopupTwoButtons>().buttonOneText);
		Assert.True(Engine.Quitting);
	}

	[Fact]
	public void TheQuitButtonQuits()
	{
		Start();
		Click("QuitButton");
		Assert.True(Engine.Quitting);
	}

	[Fact]
	public void TheUpdateBannerShowsTheFetchedUpdateAndKeepsItOffline()
	{
		// The served JSON gives the banner text, the id kept in currUpdateId and the link the
		// banner opens.
		File.WriteAllText(Path.Combine(web, "CurrentUpdate.html"), "{\"id\": 7, \"text\": \"Patch 7 is out!\", \"link\": \"http://blog.studio.example/7\"}");
		Start();
		Assert.Equal("Patch 7 is out!", Text("UpdateBannerText"));
		Assert.Equal(7, SaveManager.GetInt("currUpdateId"));
		Assert.Contains("Open URL: http://blog.studio.example/7", Output(() => Click("UpdateBanner")));
		// With the file deleted nothing is served, yet the banner still shows the last fetched
		// text, so it is kept in the save.
		File.Delete(Path.Combine(web, "CurrentUpdate.html"));
		Engine.Reset();
		Start();
		Assert.Equal("Patch 7 is out!", Text("UpdateBannerText"));
	}

	[Fact]
	public void OfflineTheBannerKeepsItsDefaultText()
	{
		Start();
		Assert.Equal("Follow the DevBlog for Patch Notes and New Releases!", Text("UpdateBannerText"));
	}

	[Fact]
	public void TheBetaBlockerShowsOnEveryStartTakesTheClicksAndEscapeQuitsWhateverTheWebFolderHolds()
	{
		// A Beta.html with status 1 still leaves the blocker showing.
		File.WriteAllText(Path.Combine(web, "Beta.html"), "{\"status\": 1}");
		StartBlocked();
		Assert.True(Shown("blocker"));
		// Click returns a reason instead of null when another object covers the button.
		Assert.Equal("Button PlayButton is covered by blocker", PlayerProgram.Click("PlayButton"));
		// Escape quits even while the blocker covers the menu.
		Key(KeyCode.Escape);
		Assert.True(Engine.Quitting);
	}

	[Fact]
	public void TheHardcoreNoticeShowsOnceWhenARaceReachesRankThirty()
	{
		TutorialDone();
		// The unprefixed currentRank key is the one these tests use for Human.
		SaveManager.SetInt("currentRank", 30);
		Start();
		Assert.Contains("HARDCORE MODE", UnityEngine.Object.FindObjectOfType<PopupTwoButtons>().mainText.text);
		// Showing the notice sets hardcoreWarningShown, so the second start opens no two-button
		// popup.
		Assert.True(SaveManager.GetBool("hardcoreWarningShown"));
		Engine.Reset();
		Start();
		Assert.Null(UnityEngine.Object.FindObjectOfType<PopupTwoButtons>());
	}
}
