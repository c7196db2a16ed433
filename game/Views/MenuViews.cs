/*
 * The main menu scene (`mainmenu`): MainMenu with its buttons wired to its handlers, the race
 * chooser, the screens it opens (options, unlocks with the card collection, weekly challenge,
 * leaderboards, hardcore), credits behind their click shield, the current update banner, the
 * version, the popups (over the menu, behind the beta blocker) and the beta blocker. World units are
 * screen pixels around the centre.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using static View;

/// <summary>
/// Register gives Engine the builder of the main menu scene. MainMenuScene makes all its objects
/// from code, with View's helpers brought in by using static.
/// </summary>
public static class MenuViews
{
	public static void Register()
	{
		Engine.RegisterScene("mainmenu", MainMenuScene);
	}

	/// <summary>
	/// Returns the first TextMeshPro under the button, which is the label Button adds. It is null
	/// for a button made with an empty label.
	/// </summary>
	static TextMeshPro Label(tk2dUIItem button) => button.GetComponentInChildren<TextMeshPro>();

	/// <summary>
	/// A screen is a child of the menu with a Back button at (0, -300) that calls the screen's
	/// BackButtonClicked. It is added to menu.screens next to the main screen.
	/// </summary>
	static T MenuScreen<T>(string name, MainMenu menu) where T : MainMenuScreen
	{
		var screen = Make<T>(name, menu.transform);
		Button("BackButton", screen.transform, 0, -300, screen, "BackButtonClicked", "Back");
		menu.screens.Add(screen.gameObject);
		return screen;
	}

	/// <summary>
	/// The object's name doubles as leaderboardName, for example Wins_Leaderboard. Fill runs after
	/// the name and title are set, so it fills only the fields still empty.
	/// </summary>
	static SingleLeaderboard Leaderboard<T>(string name, Transform parent, float x, float y, string title) where T : SingleLeaderboard
	{
		var board = Make<T>(name, parent, x, y);
		board.leaderboardName = name;
		Text(name + "Title", board.transform, 0, 40, title);
		return Fill(board);
	}

	static void MainMenuScene()
	{
		// Size 360 is half the height, so the view spans y -360 to 360, 720 units in all. A mask
		// of -1 has every bit set, so this single camera draws every layer.
		var camera = Camera("MainCamera", null, 0, 0, 360, -1, 0);
		// The tk2d UI manager picks through the same camera.
		Make<tk2dUIManager>("tk2dUIManager").UICamera = camera;
		var popups = Make<PopupManager>("PopupManager");
		// Lower z is nearer the camera at z -10. The popups sit at -4, their blocker at world -3,
		// the credits shield at -2 and the menu at 0.
		popups.transform.localPosition = new Vector3(0, 0, -4);
		popups.popupBlocker = Make<BoxCollider>("PopupBlocker", popups.transform);
		popups.popupBlocker.transform.localPosition = new Vector3(0, 0, 1); // behind the popups, over the menu
		// 1280x720 covers the whole view.
		popups.popupBlocker.size = new Vector3(1280, 720, 1);
		var menu = Make<MainMenu>("MainMenu");
		Transform r = menu.transform;
		menu.tk2dCamera = camera;
		// Blur is the Unity standard assets image effect, added to the camera.
		menu.blur = camera.gameObject.AddComponent<Blur>();

		// The main screen.
		var main = Obj("MainMenuObject", r);
		menu.mainMenuObject = main;
		// The main screen is in screens like the others.
		menu.screens.Add(main);
		menu.logoTransform = Obj("Logo", main.transform, 0, 260).transform;
		// VersionNum's text sits at (560, -340), the bottom right.
		Make<VersionNum>("VersionNum", main.transform).versionNumText = Text("VersionText", main.transform, 560, -340);
		menu.xpLevelText = Text("XPLevelText", main.transform, -500, 320);
		menu.newHereText = Text("NewHereText", main.transform, 0, 60, "New here? Click Learn to play the tutorial!");
		// This text is a child of the menu root, not of the main screen.
		menu.loadingText = Text("LoadingText", r, 0, 0, "Loading...").gameObject;

		var race = Obj("RaceSelect", main.transform, 0, 140);
		menu.raceSelectTransform = race.transform;
		Button("PrevRaceButton", race.transform, -250, 0, menu, "PrevRace", "<");
		Button("NextRaceButton", race.transform, 250, 0, menu, "NextRace", ">");
		// With no target, method or label, this button is only a hover target for the tooltip, and
		// its text is added separately. TooltipShower finds the tk2dUIItem in OnEnable, so the
		// shower has to come after the button.
		var raceName = Button("RaceName", main.transform, 0, 140, null, "");
		menu.raceTextMesh = Text("RaceText", raceName.transform, 0, 0);
		menu.currentRaceTooltip = raceName.gameObject.AddComponent<TooltipShower>();
		menu.rankDiamondText = Text("RankText", main.transform, 400, 140);

		var buttons = Obj("Buttons", main.transform);
		// The buttons below are laid out in three columns at x -400, 0 and 400, with rows 50 units
		// apart from y 0 down.
		menu.loadingDisableObjects = new List<GameObject> { buttons, race };
		menu.playTexts.Add(Label(Button("PlayButton", buttons.transform, 0, 0, menu, "PlayRankedClicked", "Play")));
		menu.disableWhenSave = new List<GameObject> { Button("RandomButton", buttons.transform, 0, -50, menu, "RandomButtonClicked", "Random Race").gameObject };
		menu.learnButton = Button("LearnButton", buttons.transform, 0, -100, menu, "PlayTutorialClicked", "Learn");
		menu.enableWhenSave = new List<GameObject> { Button("AbandonButton", buttons.transform, 0, -150, menu, "AbandonButtonClicked", "Abandon Game").gameObject };
		menu.izuButton = Button("IzuButton", buttons.transform, 0, -200, menu, "ShowIzuScreen", "Weekly Challenge");
		// Shares the weekly challenge button's place at (0, -200).
		menu.lockedIzu = Text("LockedIzu", buttons.transform, 0, -200, "Weekly Challenge (Locked)").gameObject;
		menu.currentQuestsButton = Button("QuestsButton", buttons.transform, -400, 0, menu, "HandleXPQuestButtonClicked", "Quests");
		menu.hardcoreButton = Button("HardcoreButton", buttons.transform, -400, -50, menu, "ShowHardcoreIzuScreen", "Hardcore");
		menu.hardcoreButton.gameObject.SetActive(false);
		Button("OptionsButton", buttons.transform, -400, -150, menu, "ShowOptionsScreen", "Options");
		Button("UnlocksButton", buttons.transform, -400, -200, menu, "ShowUnlocksScreen", "Unlocks");
		Button("LeaderboardsButton", buttons.transform, -400, -250, menu, "ShowLeaderboardScreen", "Leaderboards");
		Button("CreditsButton", buttons.transform, 400, -150, menu, "HandleCreditsButton", "Credits");
		Button("QuitButton", buttons.transform, 400, -200, menu, "HandleQuitButton", "Quit");
		// With no target or method, the click reaches the static MainMenu.OpenDiscord through
		// OnClick.
		Button("DiscordButton", buttons.transform, 400, 0, null, "", "Discord").OnClick += MainMenu.OpenDiscord;
		Button("BlogButton", buttons.transform, 400, -50, menu, "HandleLinkButtonClicked", "DevBlog");
		Button("PatchNotesButton", buttons.transform, 400, -100, menu, "HandlePatchNotesButtonClicked", "Patch Notes");

		var update = Make<CurrentUpdate>("CurrentUpdate", main.transform, 0, -300);
		// The label is update.text as it stands when the scene is built. An empty text makes no
		// label, and Label then returns null.
		update.uiItem = Button("UpdateBanner", update.transform, 0, 0, null, "", update.text);
		update.textMeshes = new[] { Label(update.uiItem) };

		// The screens that take the main screen's place.
		var options = MenuScreen<ScreenOptions>("OptionsScreen", menu);
		menu.optionsScreenObject = options.gameObject;
		Text("VolumeText", options.transform, -300, 150, "Volume");
		// VolumeControl sits under the menu root rather than the options screen; the scrollbar
		// sends HandleScrollbarScrolled to its object.
		var volume = Make<VolumeControl>("VolumeControl", r);
		var bar = volume.scrollbar = Make<tk2dUIScrollbar>("VolumeScrollbar", options.transform, -100, 150);
		bar.scrollBarLength = 400;
		// The bar item at local x 200 has a 400x40 collider, widened from Button's 200x40. It
		// therefore spans x 0 to 400 of the scrollbar.
		bar.barUIItem = Button("VolumeBar", bar.transform, 200, 0, null, "");
		bar.barUIItem.GetComponent<BoxCollider>().size = new Vector3(400, 40, 1);
		bar.SendMessageTarget = volume.gameObject;
		bar.SendMessageOnScrollMethodName = "HandleScrollbarScrolled";
		options.practiceText = Label(Button("PracticeButton", options.transform, 0, 50, options, "TogglePracticeMode", "Practice Mode"));
		options.accessibilityText = Label(Button("AccessibilityButton", options.transform, 0, 0, options, "ToggleAccessibilityMode", "Accessibility Mode"));
		options.tabletText = Label(Button("TabletButton", options.transform, 0, -50, options, "ToggleTabletMode", "Tablet Mode"));
		Button("PlacementMatchButton", options.transform, 0, -150, options, "PlacementMatchClicked", "Placement Match");

		var unlocks = menu.screenUnlocks = MenuScreen<ScreenUnlocks>("UnlocksScreen", menu);
		menu.unlocksScreenObject = unlocks.gameObject;
		unlocks.raceProgressContainer = Obj("RaceProgress", unlocks.transform, -500, 250).transform;
		unlocks.totalWinsTextMesh = Text("TotalWinsText", unlocks.transform, -400, -220);
		unlocks.globalUnlockProgressTextMesh = Text("UnlockProgressText", unlocks.transform, 0, -220);
		unlocks.generalProgressTextMesh = Text("GeneralProgressText", unlocks.transform, 400, -220);
		Button("CardCollectionButton", unlocks.transform, -400, -300, unlocks, "ToggleCardCollection", "Card Collection");
		// The collection is a child of the unlocks screen and starts hidden. The Card Collection
		// button calls the unlocks screen's ToggleCardCollection, and the collection's own Back
		// button sits at the top right.
		var collection = menu.cardCollection = Make<CardCollection>("CardCollection", unlocks.transform);
		unlocks.cardCollectionGameObject = collection.gameObject;
		collection.cardContainer = Obj("CardContainer", collection.transform, -600, 310).transform;
		Button("CardCollectionBackButton", collection.transform, 500, 320, collection, "BackButtonClicked", "Back");
		collection.gameObject.SetActive(false);

		var izu = MenuScreen<ScreenIzu>("IzuScreen", menu);
		menu.izuScreenObject = izu.gameObject;
		// Fill runs before the play button and the leaderboard are added. Neither is a field, so
		// Fill's stacking does not place them.
		Fill(izu);
		Button("PlayIzuButton", izu.transform, -300, -300, izu, "PlayIzuClicked", "Play Weekly Challenge");
		Leaderboard<LastWeekIzuLeaderboard>("LastWeekLeaderboard", izu.transform, 400, 0, "Last Week");

		var boards = MenuScreen<MainMenuScreen>("LeaderboardScreen", menu);
		menu.leaderboardScreenObject = boards.gameObject;
		// Three boards in a row at y 200.
		Leaderboard<SingleLeaderboard>("Wins_Leaderboard", boards.transform, -400, 200, "Wins");
		Leaderboard<SingleLeaderboard>("XP_Leaderboard", boards.transform, 0, 200, "XP Level");
		Leaderboard<SingleLeaderboard>("Rank_Total_Leaderboard", boards.transform, 400, 200, "Total Rank");

		// This screen has only its Back button.
		menu.hardcoreIzuScreenObject = MenuScreen<MainMenuScreen>("HardcoreIzuScreen", menu).gameObject;

		// Credits over the menu; the shield takes the click that closes them.
		menu.creditsBg = Make<tk2dSlicedSprite>("CreditsBg", r);
		menu.creditsText = new[] { Text("CreditsText", r, 0, 0, "Credits\n\nDesign, code, art and sound by the studio.\n\nThank you for playing!") };
		// There are no tk2d credit texts, only an empty array.
		menu.creditsTextTk2d = new tk2dTextMesh[0];
		// With no label the shield is only its 1280x720 collider. At z -2 it lies in front of the
		// menu and sends clicks on the credits to HandleCreditsClick.
		var shield = menu.clickShield = Button("ClickShield", r, 0, 0, menu, "HandleCreditsClick").gameObject;
		shield.transform.localPosition = new Vector3(0, 0, -2);
		shield.GetComponent<BoxCollider>().size = new Vector3(1280, 720, 1);
		// Fill runs last, so it keeps every field set above, and only the fields still empty get a
		// child.
		Fill(menu);

		// The beta blocker covers everything, taking every click.
		var blocker = Fill(Make<BetaBlocker>("BetaBlocker")).blocker;
		// z -5 is nearer than the popups at -4, so the blocker lies over them; it starts hidden.
		blocker.transform.localPosition = new Vector3(0, 0, -5);
		blocker.AddComponent<BoxCollider>().size = new Vector3(1280, 720, 1);
		Text("BlockerText", blocker.transform, 0, 0, "This beta has ended. Thank you for playing!\n\nPress Escape to quit.");
		blocker.SetActive(false);
	}
}
