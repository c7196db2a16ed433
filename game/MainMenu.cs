/*
 * Drives the main menu scene. Awake may wipe PlayerPrefs once, initialises unlocks, hides every
 * screen except the main menu and sends a startup analytics event. Each time the object is
 * enabled, RefreshMainMenu updates rank, race list, quests and leaderboards. Start then slides in
 * the logo, prepares the credits fade and shows buttons that depend on saved state. Menu buttons
 * put a game mode and race into the static Game fields, and LoadGame switches to the "game" scene
 * after two seconds, letting a pending quick save override the chosen mode.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityStandardAssets.ImageEffects;

public class MainMenu : Singleton<MainMenu> {

	public Camera tk2dCamera;
	public tk2dUIItem learnButton;

	public GameObject mainMenuObject;
	public GameObject optionsScreenObject;
	public GameObject unlocksScreenObject;
	public GameObject izuScreenObject;
	public GameObject leaderboardScreenObject;
	public GameObject hardcoreIzuScreenObject;
	/// <summary>
	/// Full-screen blocker that is active while the credits are shown. Update uses its state to
	/// decide whether Escape closes the credits or offers to quit.
	/// </summary>
	public GameObject clickShield;

	public Transform logoTransform;

	public TextMeshPro[] creditsText;
	public tk2dTextMesh[] creditsTextTk2d;
	public tk2dSlicedSprite creditsBg;
	/// <summary>
	/// Created once in Start, paused and never auto-killed, so the same tween can play forward to
	/// show the credits and backward to hide them any number of times.
	/// </summary>
	private Tweener creditsTween;
	private Color opaqueCreditsColor = Color.white;

	public AudioSource audioSource;

	public TextMeshPro newHereText;

	public GameObject loadingText;
	/// <summary>
	/// Hidden by LoadGame while the two-second scene switch is pending.
	/// </summary>
	public List<GameObject> loadingDisableObjects;

	public TextMeshPro rankDiamondText;
	public Blur blur;
	/// <summary>
	/// Shown only when no quick save exists; enableWhenSave holds the opposite set.
	/// </summary>
	public List<GameObject> disableWhenSave;
	public List<GameObject> enableWhenSave;

	private bool loading;

	public Transform raceSelectTransform;
	public TextMeshPro raceTextMesh;
	public TooltipShower currentRaceTooltip;

	public tk2dUIItem currentQuestsButton;

	public tk2dUIItem izuButton;
	public GameObject lockedIzu;

	public ScreenUnlocks screenUnlocks;
	public CardCollection cardCollection;

	public TextMeshPro xpLevelText;

	public tk2dUIItem hardcoreButton;

	/// <summary>
	/// Static list rebuilt by UpdateRaceList: every RaceType whose unlock is held, minus None.
	/// PrevRace, NextRace and the random button pick from it.
	/// </summary>
	public static List<RaceType> raceTypes = new List<RaceType>();
	public List<TextMeshPro> playTexts = new List<TextMeshPro>();
	public List<GameObject> screens = new List<GameObject>();


	/// <summary>
	/// The "DeleteUnityData" flag defaults to true. On the first launch without it, all PlayerPrefs
	/// are deleted, including the levelsCompleted progress kept by Levels. The flag is then stored
	/// as false, which stops later launches from repeating the wipe.
	/// </summary>
	void OneTimeEffects() {
		if (SaveManager.GetBool("DeleteUnityData", true)) {
			PlayerPrefs.DeleteAll();
			SaveManager.SetBool("DeleteUnityData", false);
		}
	}

	/// <summary>
	/// OneTimeEffects runs first, so any wipe happens before UnlockManager.Init in this same
	/// method.
	/// </summary>
	public override void Awake () {
		Application.targetFrameRate = 60;
		OneTimeEffects();
		base.Awake();
		AudioListener.volume = 0f;
		// Hiding every listed screen and then activating only the main menu object, with the
		// shield off, makes the scene open on the main menu.
		HideAllScreens();
		mainMenuObject.gameObject.SetActive(true);
		clickShield.SetActive(false);
		UnlockManager.Init();
		Analytics.CustomEvent("gameStartup", new Dictionary<string, object>
  {
       { "versionNum", "v1.05d" },
  });
	}

	/// <summary>
	/// Unity runs Awake before Start, so UnlockManager.Init has already run when cardCollection and
	/// screenUnlocks initialise here.
	/// </summary>
	void Start () {
       cardCollection.Init();
		screenUnlocks.Init();

		Helpers.TimeScaleOne();
		var oldLogoPos = logoTransform.localPosition;
		// The logo is moved to y = 1000 and tweened back to its stored position over two seconds,
		// so it slides in from that height.
		logoTransform.SetLocalPositionY(1000f);
		logoTransform.DOLocalMove(oldLogoPos, 2f, false);
		Helpers.LoadSoundValues ();
		creditsBg.gameObject.SetActive(true);
		creditsTween = DOVirtual.Float(0f, 1f, 1f, UpdateCreditsAlpha).Pause().SetAutoKill(false);
		// Applies the fully hidden credits state right away, since the paused tween does not touch
		// the colours until it plays.
		UpdateCreditsAlpha(0f);

		UpdateCurrentRank();
		loading = false;
		MusicManager.Instance.PlayNextClip();

		//playText
		if (SaveManager.GetBool("saveExists", false)) {
			foreach(var playText in playTexts) {
				playText.text = "Resume";
			}
			learnButton.gameObject.SetActive(false);
		}

		//disable "discard savegame" if none exist
		foreach(var o in disableWhenSave) {
			o.SetActive(!(QuickSaveManager.SaveExists()));
		}

		foreach(var o in enableWhenSave) {
			o.SetActive(QuickSaveManager.SaveExists());
		}

		if (SaveManager.GetBool("hardcoreUnlocked", false)) {
			hardcoreButton.gameObject.SetActive(true);
		}

		// Shown once only: the flag is set before the popup opens, so later menu loads skip it
		// whatever the player clicks.
		if (!SaveManager.GetBool("hardcoreWarningShown", false) && HasHighRankRace()) {
			SaveManager.SetBool("hardcoreWarningShown", true);
			PopupManager.Instance.ShowPopupTwoButtons(Card.AddIcons("Congratulations!\n You have reached a very high (30+) rank with one or more races! Rank 30+ games will soon be played under HARDCORE MODE rules, which includes 2x {O} requirements for colonists. \nTo learn more and discuss the changes join us for a chat on Discord!"), "Roger That!", null, "Learn More", OpenDiscord, "PopupTwoButtonsMoreText" );
		}
	}

	/// <summary>
	/// Returns true at the first race whose Ranked rank is 30 or higher, and false when none
	/// qualifies or the race list is empty.
	/// </summary>
	bool HasHighRankRace() {
		foreach (RaceType race in RaceManager.GetAllRaceTypes()) {
			if (RankManager.GetRank(GameMode.Ranked, race) >= 30) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Maps credits progress from 0 (hidden) to 1 (shown) onto background alpha, text colour and
	/// blur. Example: 0.5 gives a background at about half alpha, text halfway to
	/// opaqueCreditsColor and a blurSpread of 0.3.
	/// </summary>
	void UpdateCreditsAlpha(float value) {
		Color newColor = Helpers.AlphaAdjustedColor(opaqueCreditsColor, 0f);
		creditsBg.color = Color.Lerp(Helpers.Color255(25, 92, 191, 0), Helpers.Color255(25, 92, 191, 255), value);
		foreach(var text in creditsText)
			text.color = Color.Lerp(newColor, opaqueCreditsColor, value);
		blur.iterations = 3;
		blur.blurSpread = Mathf.Lerp(0f, 0.6f, value);
		// Below 0.1 the blur is switched off entirely; HandleCreditsButton switches it on again
		// when the forward fade starts.
		if (value < 0.1f) {
			blur.enabled = false;
		}
		else {
			blur.enabled = true;
		}
	}

	public void ShowOptionsScreen() {
		HideAllScreens();
		optionsScreenObject.SetActive(true);
	}

	public void ShowUnlocksScreen() {
		HideAllScreens();
		unlocksScreenObject.SetActive(true);
	}

	public void ShowIzuScreen() {
		HideAllScreens();
		izuScreenObject.SetActive(true);
	}

	public void ShowLeaderboardScreen() {
		HideAllScreens();
		leaderboardScreenObject.SetActive(true);
	}

	public void ShowHardcoreIzuScreen() {
		HideAllScreens();
		hardcoreIzuScreenObject.SetActive(true);
	}

	/// <summary>
	/// Each Show*Screen method relies on this to leave exactly one screen active, provided the
	/// target screen is in the screens list.
	/// </summary>
	public void HideAllScreens() {
		foreach(var screen in screens) {
			screen.SetActive(false);
		}
	}

	void UpdateCurrentRank() {
		int currentRank = SaveManager.GetInt("currentRank", -1);
		currentRank = Helpers.AtLeast(currentRank, 1);
	}


	// Update is called once per frame
	void Update () {
		// The two Escape checks exclude each other through the shield state. With the shield off
		// and no popup open, Escape offers to quit. With the shield on, the first check is skipped
		// and the second closes the credits, turning the shield off.
		if (Input.GetKeyDown(KeyCode.Escape) && mainMenuObject.gameObject.activeSelf
		 && !PopupManager.Instance.IsShowingPopup() && !clickShield.gameObject.activeSelf)
			PopupManager.Instance.ShowPopupTwoButtons("Quit?", "Yes", Application.Quit, "No", null, "PopupTwoButtons");
		if (Input.GetKeyDown(KeyCode.Escape) && clickShield.gameObject.activeSelf)
			HandleCreditsClick();
	}

	void DebugInput() {
		if (Input.GetKeyUp(KeyCode.P)) {
			UnlockManager.PrintStatus();
		}
		if (Input.GetKeyUp(KeyCode.R)) {
			UnlockManager.ResetUnlocks(true);
		}
		if (Input.GetKeyUp(KeyCode.Y)) {
			UnlockManager.ResetUnlocks(false);
		}
		if (Input.GetKeyUp(KeyCode.U)) {
			UnlockManager.UnlockAll();
		}
		if (Input.GetKeyDown(KeyCode.RightArrow)) {
			SaveManager.SetInt("UnlockLevel", UnlockManager.CurrentLevel()+1);
			Debug.Log(UnlockManager.CurrentLevel());
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			SaveManager.SetInt("UnlockLevel", UnlockManager.CurrentLevel()-1);
			Debug.Log(UnlockManager.CurrentLevel());
		}
		if (Input.GetKeyDown(KeyCode.G)) {
			RaceManager.GenerateWeeklyCards(true);
		}
	}

	/// <summary>
	/// Unity calls OnEnable after Awake and before Start, so the menu is refreshed on every enable,
	/// including the first.
	/// </summary>
	void OnEnable() {
		RefreshMainMenu();
	}

	void OnDisable() {
	}

	void HandleCreditsButton() {
		creditsTween.PlayForward();
		clickShield.SetActive(true);
		blur.enabled = true;
	}

	void HandleCreditsClick() {
		creditsTween.PlayBackwards();
		clickShield.SetActive(false);
	}

	/// <summary>
	/// A Ranked rank above 1 for the current race marks the tutorial complete. RefreshMainMenu
	/// reads that flag right afterwards to decide on the "new here" prompt.
	/// </summary>
	void UpdateRank() {
		int rank = RankManager.GetRank(GameMode.Ranked, Game.currentRace);
		if (rank > 1) {
			SaveManager.SetBool("tutorialComplete", true);
		}
		rankDiamondText.text = rank.ToString();
	}



	/// <summary>
	/// UpdateRank runs before ShowTutorialPrompt, so reaching rank 2 hides the prompt in the same
	/// refresh. The prompt's visibility then decides whether quests are processed and whether the
	/// quests button is shown.
	/// </summary>
	public void RefreshMainMenu() {
		RaceManager.GenerateWeeklyCards(false);
		Game.randomClicked = false;
		UpdateRank();
		newHereText.gameObject.SetActive(ShowTutorialPrompt());
		loadingText.gameObject.SetActive(false);
		mainMenuObject.gameObject.SetActive(true);
		UpdateRaceList();
		//Do not load quests if it's the tutorial
		if (!newHereText.gameObject.activeSelf) {
			// Quest processing waits 0.3 seconds and is skipped entirely while the tutorial prompt
			// is up.
			this.CallActionDelayed(ProcessLoginDate, 0.3f);
		}
		currentQuestsButton.gameObject.SetActive(!(newHereText.gameObject.activeSelf));

		// izuButton is always activated here, so lockedIzu always ends up inactive.
		izuButton.gameObject.SetActive(true);
		lockedIzu.SetActive(!izuButton.gameObject.activeSelf);

		LeaderboardManager.SetLeaderboardValue(RankManager.GetWinsTotal(GameMode.Ranked), "Wins_Leaderboard");
		LeaderboardManager.SetLeaderboardValue(UnlockManager.CurrentLevel(), "XP_Leaderboard");
		LeaderboardManager.SetLeaderboardValue(RankManager.GetRankTotal(GameMode.Ranked), "Rank_Total_Leaderboard");
		// Only unlocked races report a rank, each to a board named after the race, for example
		// "Human_Rank_Leaderboard".
		foreach (RaceType race in RaceManager.GetAllRaceTypes()) {
			if (UnlockManager.IsUnlocked(race)) {
				LeaderboardManager.SetLeaderboardValue(RankManager.GetRank(GameMode.Ranked, race), race.ToString() + "_Rank_Leaderboard");
			}
		}
		xpLevelText.text = string.Format("XP Level: {0}", UnlockManager.CurrentLevel());
		AchievementManager.CheckAllAchievements();
	}

	void UpdateRaceList() {
		
		raceTypes.Clear();
		foreach(RaceType race in System.Enum.GetValues(typeof(RaceType))) {
			raceTypes.Add(race);
		}
		raceTypes.RemoveAll(x => !UnlockManager.IsUnlocked(UnlockManager.GetUnlockTypeForRace(x)));
		raceTypes.Remove(RaceType.None);
		RaceType savedRace = (RaceType)SaveManager.GetInt("currentRace", (int)RaceType.Human);
		// Example: if only Human is unlocked, the list holds one race, the selector is hidden and
		// Human is used even when another race was saved.
		if (raceTypes.Count < 2) {
			raceSelectTransform.gameObject.SetActive(false);
			savedRace = RaceType.Human;
		}
		SetCurrentRace(savedRace);
	}

	bool ShowTutorialPrompt() {
		return !SaveManager.GetBool("tutorialComplete", false);
	}

	void HandleQuitButton() {
		Application.Quit();
	}

	void PlayRankedClicked() {
		loading = true;
		Game.gameMode = GameMode.Ranked;
		Game.hardcoreMode = false;
		LoadGame();
	}

	/// <summary>
	/// SetCurrentRace saves the random race before the ranked load starts; randomClicked stays true
	/// until RefreshMainMenu clears it.
	/// </summary>
	void RandomButtonClicked() {
		Game.randomClicked = true;
		SetCurrentRace(raceTypes.RandomElement());
		PlayRankedClicked();
	}

	void AbandonButtonClicked() {
		PopupManager.Instance.ShowPopupTwoButtons("Abandon game in progress?\n\n(Counts as a loss)", "Abandon", AbandonConfirm, "Cancel", null, "PopupTwoButtons");
	}

	void AbandonConfirm() {
		Abandon();
		// Reloading the menu scene runs Awake, OnEnable and Start again, so buttons and texts
		// reflect the deleted save.
		Application.LoadLevel("mainmenu");
	}

	/// <summary>
	/// Reads the quick save's mode and race into Game before DeleteSave runs and before
	/// ProcessResult(false) records the game as a loss. A missing key yields -1 cast to the enum.
	/// </summary>
	public void Abandon() {
		Game.gameMode = (GameMode)SaveManager.GetInt("gameMode", -1);
		Game.currentRace = (RaceType)SaveManager.GetInt("currentQuickSaveRace", -1);
		QuickSaveManager.DeleteSave();
		RankManager.Instance.LoadGame();
		RankManager.Instance.ProcessResult(false);
	}


	void PlayTutorialClicked() {
		loading = true;
		Game.hardcoreMode = false;
		Game.gameMode = GameMode.Tutorial;
		Game.currentRace = RaceType.Human;
		LoadGame();
	}


	public void LoadGame() {
		loadingText.gameObject.SetActive(true);
		foreach(var o in loadingDisableObjects) {
			o.SetActive(false);
		}
		// When a quick save exists, its stored mode replaces whatever the clicked button set, so a
		// resumed game keeps its own mode.
		if (QuickSaveManager.SaveExists()) {
			Game.gameMode = (GameMode)SaveManager.GetInt("gameMode", -1);
		}
		this.CallActionDelayed(() => {
			Application.LoadLevel("game");
		}, 2f);
	}



	void HandleLinkButtonClicked() {
		FollowLink();
	}

	public static void OpenDiscord() {
		Application.OpenURL("https://discord.gg/example");
	}

	public static void FollowLink() {
		Application.OpenURL("http://blog.studio.example/");
	}

	void HandlePatchNotesButtonClicked() {
		Application.OpenURL("http://blog.studio.example/2016/04/23/age-of-axes-patch-1-02-full-patch-notes/");
	}

	/// <summary>
	/// Steps back through raceTypes and wraps from the first entry to the last. Example with three
	/// races: index 0 becomes 2. If the current race is missing, IndexOf returns -1, which also
	/// wraps to the last entry.
	/// </summary>
	void PrevRace() {
		int raceIndex = raceTypes.IndexOf(Game.currentRace);
		raceIndex--;
		if (raceIndex < 0) {
			raceIndex = raceTypes.Count - 1;
		}
		SetCurrentRace(raceTypes[raceIndex]);
	}

	/// <summary>
	/// Steps forward and wraps from the last entry to 0. A current race missing from the list gives
	/// IndexOf -1, which moves to the first entry.
	/// </summary>
	void NextRace() {
		int raceIndex = raceTypes.IndexOf(Game.currentRace);
		raceIndex++;
		if (raceIndex > raceTypes.Count - 1) {
			raceIndex = 0;
		}
		SetCurrentRace(raceTypes[raceIndex]);
	}

	/// <summary>
	/// Stores the race in Game.currentRace and under "currentRace", then updates the label, tooltip
	/// and rank. When a quick save in IzuMode exists, the label reads "Weekly Challenge" whichever
	/// race was chosen.
	/// </summary>
	void SetCurrentRace(RaceType rType) {
		Game.currentRace = rType;
		raceTextMesh.text = RaceManager.GetRaceName(Game.currentRace);
		currentRaceTooltip.textToShow = UnlockManager.GetUnlockDescText(UnlockManager.GetUnlockTypeForRace(Game.currentRace));
		UpdateRank();
		SaveManager.SetInt("currentRace", (int)Game.currentRace);
		if (QuickSaveManager.SaveExists()) {
			if (SaveManager.GetInt("gameMode", -1) == (int)GameMode.IzuMode) {
				raceTextMesh.text = "Weekly Challenge";
			}
		}
	}


	/// <summary>
	/// Adds one quest per day since the last login, stopping once the list holds three. Example: a
	/// last login three days ago with one quest adds two, and the popup is built from the previous
	/// count of 1. A date in the future gives a negative count and adds nothing. A stored string
	/// not in yyyy-MM-dd form makes ParseExact throw FormatException.
	/// </summary>
	void ProcessLoginDate() {
		DateTime lastLoginDate = StringToDate(SaveManager.GetString("lastLoginDate", "2017-06-26"));
		int daysSince = (DateTime.Today - lastLoginDate).Days;
		bool questsUpdated = false;
		// With no stored date, the parsed fallback is ignored and daysSince becomes 1, so a first
		// login adds one quest.
		if (SaveManager.GetString("lastLoginDate", "").Length < 1) {
			daysSince = 1;
		}
		int prevNumQuests = UnlockManager.CurrentQuests().Count;
		//fill in back quests
		while (daysSince > 0 && UnlockManager.CurrentQuests().Count < 3) {
			UnlockManager.AddQuest();
			daysSince--;
			questsUpdated = true;
		}
		// Whenever quests were added, numAbandonXPGames is reset to 3.
		if (questsUpdated) {
			ShowCurrentQuestPopup(prevNumQuests);
			SaveManager.SetInt("numAbandonXPGames", 3);
		}
		// Today's date is saved whether or not anything was added, so the next login counts days
		// from now.
		string currentDateString = DateToString(DateTime.Today);
		SaveManager.SetString("lastLoginDate", currentDateString);
	}

	void HandleXPQuestButtonClicked() {
		ShowCurrentQuestPopup();
	}

	/// <summary>
	/// Passes 3 as the previous count, the same cap ProcessLoginDate fills up to.
	/// </summary>
	public static void ShowCurrentQuestPopup() {
		ShowCurrentQuestPopup(3);
	}

	static void ShowCurrentQuestPopup(int prevQuestNumber) {
		PopupManager.Instance.ShowPopupQuests(prevQuestNumber);
	}

	/// <summary>
	/// The invariant culture keeps the stored text independent of the device locale, so it parses
	/// back with the same format in StringToDate.
	/// </summary>
	static string DateToString(DateTime input) {
		return input.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
	}

	static DateTime StringToDate(string input) {
		DateTime date = DateTime.ParseExact(input, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
		return date;
	}


}
