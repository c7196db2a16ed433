/*
 * Runs one session of a turn-based colony card game in Unity. It sets up each level, tracks
 * rounds, the current goal and the input state, and resolves the end of each turn. NewLevel resets
 * managers and UI, then schedules StartTurn, which readies actors and enters the Playing state.
 * The end turn button leads to EndTurn: on the final round it calls GameOver, and otherwise it
 * charges oxygen and either enters Suffocating or calls GoToNextTurn, which plays a DOTween
 * sequence of production abilities before calling StartTurn again. GameOver deletes the quick save
 * and shows a result popup whose buttons lead to another game or the main menu.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;
using DG.Tweening;
using EZCameraShake;
using SpriteGlow;
using UI;
using UnityEngine.UI;

/// <summary>
/// The Singleton base supplies the Game.Instance accessor that this class and its callers use
/// throughout.
/// </summary>
public class Game : Singleton<Game>
{
  /// <summary>
  /// Static, so the mode chosen before the level loads is still set when NewLevel runs; placement,
  /// IzuMode, tutorial and ranked games branch on it in NewLevel, GameOver, GoalsEnabled and
  /// UpdateRoundText.
  /// </summary>
  public static GameMode gameMode = GameMode.Ranked;
  /// <summary>
  /// In ranked games, GoToNextGame picks a new unlocked race when this is set. GameOver also uses
  /// it to meet the RandomRace quest, and the race label gets a "(Random)" suffix.
  /// </summary>
  public static bool randomClicked = false;
  /// <summary>
  /// Reloaded from the save in NewLevel. When set, GameOver skips rank processing and changes the
  /// result text, and HandleGameOverPopupClicked skips unlock processing.
  /// </summary>
  public static bool practiceMode = false;
  public static bool speedMode = false;
  public static bool accessibilityMode = false;
  public static bool tabletMode = false;
  /// <summary>
  /// Raises the oxygen charged per exposed colonist from 1 to 2 and adds a GainHardcoreOxygen step
  /// to each production sequence.
  /// </summary>
  public static bool hardcoreMode = false;

  public bool freeExplore = false;
  public Camera tk2dCamera;
  public Camera mainCamera;
  public InputState inputState;
  public GameObject helpPanel;

  /// <summary>
  /// Turn length in seconds; StartTurn resets turnTimer, lastTime and lastSecond to this value.
  /// </summary>
  public const float TURN_LIMIT = 90;
  public float turnTimer = TURN_LIMIT;
  public tk2dUIProgressBar ropeProgressBar;
  /// <summary>
  /// Timer value at which the last tick sound played; the next tick plays once the timer falls one
  /// tick interval below it.
  /// </summary>
  private float lastSecond;
  /// <summary>
  /// Timer value last written to the save, so the timer is persisted at most once per 5 seconds of
  /// countdown.
  /// </summary>
  private float lastTime;
  /// <summary>
  /// Overwritten in NewLevel from the current rank; EndTurn ends the game when currentRound equals
  /// it.
  /// </summary>
  public int finalRound = 8;

  public tk2dUIItem continueTutorialButton;
  public tk2dUIItem helpButton;
  public tk2dUIItem undoButton;

  public GameObject tutorialAnim;

  /// <summary>
  /// Set from the current rank in NewLevel; placement matches use the placement maximum rank
  /// instead, and IzuMode uses 999.
  /// </summary>
  public int playerScoreGoal = 0;
  public TMPro.TextMeshPro playerScoreText;
  public TMPro.TextMeshPro habitatsText;
  public TMPro.TextMeshPro oxygenDepletionText;
  public TMPro.TextMeshPro militaryTotalText;
  public SpriteRenderer militaryTotalSprite;
  public TMPro.TextMeshPro roundText;
  public TMPro.TextMeshPro handIsFullText;
  public TMPro.TextMeshPro readyColonistsText;
  public tk2dSlicedSprite endTurnButtonUp;
  public CardType showcaseCardOverride = CardType.None;
  /// <summary>
  /// Set to 1 by NewLevel and incremented by GoToNextTurn before production runs.
  /// </summary>
  public int currentRound = 0;
  /// <summary>
  /// Null means no active goal: UpdateGoalDisplay shows "New Goal Next Turn", and StartTurn offers
  /// a new choice unless a quick save is loading.
  /// </summary>
  public Goal currentGoal = null;
  public TMPro.TextMeshPro currentGoalText;
  public TMPro.TextMeshPro goalTitleText;
  public TMPro.TextMeshPro rewardTitleText;
  public Transform rewardContainer;
  /// <summary>
  /// Non-null while a reward display exists, which stops UpdateGoalDisplay from building a second
  /// one; cleared when a goal completes or a new choice is offered.
  /// </summary>
  private GameObject rewardObject;
  public CardObject rewardCard;
  public GameObject undoDisplayGo;
  public PingPongMover helpPingPongMover;
  public UnlockScreen unlockScreen;
  public TMPro.TextMeshPro raceText;
  public CardType changeWorldType = CardType.None;
  public Transform hoverCardContainer;
  public Transform hoverCardParent;
  public Bloom bloom;
  public SpaceSceneManager spaceSceneManager;
  public TooltipShower raceTooltip;
  public TMPro.TextMeshPro tipText;
  public CardType chooseCellCardType;
  public GameObject tutorialQuitPopup;
  public TMPro.TextMeshPro productionTotalsTextMesh;
  public TMPro.TextMeshPro additionalCardInfoTextMesh;

  private bool mainMenuPopup = false;

  private bool MODE_HAS_TIMER = false;
  /// <summary>
  /// Set by GameOver so that later GameOver calls return at once and Update stops reading Escape;
  /// cleared by NewLevel.
  /// </summary>
  private bool mGameOver = false;

  /// <summary>
  /// NewLevel clears this, so only the first StartTurn of a level tries to restore a quick save;
  /// StartTurn sets it again afterwards.
  /// </summary>
  public bool gameLoadChecked = true;

  internal static RaceType currentRace = RaceType.Void;

  public bool deckRanOut = false;

  public int numCardsPlayedOneTurn = 0;
  public int numEnemiesKilledOneTurn = 0;

  /// <summary>
  /// Seconds between production steps; DoProductionAbilities sets it to 2 at rank 2 or below and to
  /// 1 above that.
  /// </summary>
  private float GAIN_POINTS_DELAY = 2f;
  private float tipTimer = 0f;
  public ReminderText currentReminderText = null;
  public GameObject currentRulesPage = null;
  private int currentRulesNum = 0;
  /// <summary>
  /// Guards GoToNextTurn so it runs once per EndTurn; EndTurn clears it before the enemy phase.
  /// </summary>
  private bool goneToNextTurn = false;
  private Sequence doProductionAbilitySequence;

  public RoundText roundOverText;

  void Start()
  {
    // The flag is written by ShowRulesPage once the rules have been opened.
    if (SaveManager.GetBool("fullHelpClicked", false) == true)
    {
      // turns off the pulsing animation on the question mark
      helpPingPongMover.enabled = false;
    }

    // Each scene load starts a fresh level; StartTurn later restores a quick save if one exists.
    NewLevel();
  }

  void Update()
  {
    // After GameOver, Escape no longer opens the menu, so it cannot compete with the result popup.
    if (IsGameOver()) return;

    if (Input.GetKeyUp(KeyCode.Escape))
    {
      ShowMenuPopup();
    }
  }

  internal void CheckGameOver()
    {
    }

  internal void UpdateScores()
  {
     
  }

  /// <summary>
  /// Counts down only while the mode has a timer, no popup is shown and no rules page is open.
  /// Below 20 seconds it fills the rope bar and plays ticks, and past -2 it warns the player or
  /// shakes the board.
  /// </summary>
  void ProcessTurnTimer()
  {
    if (ModeHasTimer() && !PopupManager.Instance.IsShowingPopup() && currentRulesPage == null)
    {
      turnTimer -= Time.deltaTime;
    }

    // if the turn timer goes past -2 (allows for 2 second delay to end the game)
    if (turnTimer <= -2)
    {
      // if the player hasn't see the dialog yet
      if (SaveManager.GetBool("FirstTimerFinished", false) == false)
      {

        // display that message
        PopupManager.Instance.ShowPopupOneButton("Whoa! Each turn you have a set amount of time to complete all of your actions, and you seem to have run out! I 'll reset the timer this time, but you'll have to be a little quicker to push back the hordes from now on. A countdown bar will appear when you're running low.");

        // finished the turn countdown
        turnTimer = TURN_LIMIT;

        // The rope bar is shown again only when the timer next drops to 20 or below.
        ropeProgressBar.gameObject.SetActive(false);

        // don't show this message again
        SaveManager.SetBool("FirstTimerFinished", true);
      }
      else
      {
        // player has seen the dialog already
        SoundManager.Instance.PlaySound("beholder");
        // Players who have already seen the timeout message get only a sound and a board shake
        // here, with no reset.
        Helpers.ShakeBoard(1f, 20f, 10);
      }
    }

    // lastTime is the turnTimer value last seen
    // if the lastTime is 5 seconds more than the current - save it to playerprefs for return visits to game (application crash, exit/return later, etc)
    if (turnTimer >= 0 && turnTimer <= lastTime - 5)
    {
      // Example: with lastTime 90, the timer is saved as 84 when it reaches 84.9, and the next
      // save happens at or below 79.9.
      lastTime = turnTimer;
      SaveManager.SetInt("currentTimer", (int)Game.Instance.turnTimer);
    }

    // if we're showing the turn timer & counter
    if (turnTimer <= 20)
    {
      // make the rope/timer display's amount "get closer to the right" as the bar moves down
      ropeProgressBar.Value = (20 - turnTimer) / 20f;

      // Ticks come every second, or every half second under 5 seconds. Example: lastSecond 10 and
      // timer 8.98 play a click and set lastSecond to 8.98; at 4.4 with lastSecond 4.98 the 0.5
      // interval plays another click.
      tick_interval = turnTimer < 5 ? 0.5f : 1f;

      // the timer is one tick less than the lastseen time
      if (turnTimer >= 0 && turnTimer <= lastSecond - tick_interval)
      {
        // play clicky tick sound
        lastSecond = turnTimer;
        if (turnTimer <= 20)
        {
          SoundManager.Instance.PlaySound("click");
        }
      }

      // The first time the bar is needed it starts 700 units below, slides to its place in 0.5
      // seconds, then plays a drop sound and shakes.
      if (!ropeProgressBar.gameObject.activeSelf)
      {
        ropeProgressBar.transform.SetLocalPositionY(-700);
        ropeProgressBar.transform.DOLocalMove(new Vector3(0, 0), 0.5f).OnComplete(() =>
        {
          SoundManager.Instance.PlaySound("lowdrop");
          ropeProgressBar.transform.DOShakePosition(1f, 10f, 10, 90, false);
        }).Play();
        ropeProgressBar.gameObject.SetActive(true);
      }
    }
  }

  /// <summary>
  /// Tutorial games toggle the tutorial quit popup. Other games show a three-button popup: Abandon,
  /// Cancel, or Save, which leaves to the main menu. The quick save is written elsewhere during
  /// play.
  /// </summary>
  void ShowMenuPopup()
  {
    // ignore if showing menu
    if (PopupManager.Instance.menuPopup) return;

    if (IsTutorialMode())
    {
      ToggleTutorialQuitPopup();
      return;
    }

    // fix SetQueueUsable() cant fade in/out cause this pops instantly into screen center
    this.CallActionDelayed(() =>
    {
      string text = "Save and quit?";
      // Only rank-affecting games carry the loss warning, since Abandon from round 2 on goes
      // through GameOver with a loss.
      if (RankManager.gameInProgress == true && practiceMode == false)
      {
        text += "\n\n(Quitting a game in progress counts as a loss.)";
      }
      // Setting menuPopup makes later Escape presses return early at the top of this method.
      PopupManager.Instance.menuPopup = true;
      PopupManager.Instance.ShowPopupThreeButtons(text, "Abandon", Abandon, "Cancel", null, "Save", LoadMainMenu, "PopupThreeButtons");
    });
  }

  /// <summary>
  /// Once the timer is back at 20 or more, the rope bar is hidden, matching the threshold at which
  /// ProcessTurnTimer shows it.
  /// </summary>
  internal void AddTime(int timeAmount)
  {
    turnTimer += timeAmount;
    if (turnTimer >= 20)
    {
      ropeProgressBar.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Keyboard shortcuts that grant resources, draw a card, force goals, game over, unlock changes
  /// or an FTL event, for testing game states directly.
  /// </summary>
  void DebugInput()
  {
    if (Input.GetKeyUp(KeyCode.Alpha1))
    {
      Player.Instance.GainResource(ResourceType.Hydrogen, 2);
    }
    if (Input.GetKeyUp(KeyCode.Alpha2))
    {
      Player.Instance.GainResource(ResourceType.Oxygen, 1);
    }
    if (Input.GetKeyUp(KeyCode.Alpha3))
    {
      Player.Instance.GainResource(ResourceType.Metal, 1);
    }
    if (Input.GetKeyUp(KeyCode.Alpha4))
    {
      Card.DrawCard();
    }
    if (Input.GetKeyUp(KeyCode.G))
    {
      ShowNewGoalChoice();
    }
    if (Input.GetKeyUp(KeyCode.E))
    {
      UnlockManager.ProcessGameFinished();
    }
    if (Input.GetKeyUp(KeyCode.F))
    {
      Board.Instance.exploreCell = Board.Instance.GetCenterCell();
      // The explore cell is set to the center first so the event has a cell to act on.
      Player.Instance.ShowFTLEvent(Board.Instance.GetCenterCell());
    }
    if (Input.GetKeyUp(KeyCode.N))
    {
      QuickSaveManager.DeleteSave();
      NewLevel();

      // add delayed callback to save, so the quickexit after doesn't add the save back again
      this.CallActionDelayed(() => { 
        QuickSaveManager.DeleteSave();
      }, 1f);
    }
    if (Input.GetKeyUp(KeyCode.M))
    {
      // Adds 10 military to the center cell; the resource display is refreshed so the totals show
      // the change.
      Board.Instance.GetCenterCell().bonusMilitary += 10;
      Player.Instance.UpdateResourceDisplay();
    }
    if (Input.GetKeyUp(KeyCode.P))
    {
      UnlockManager.PrintStatus();
    }
    if (Input.GetKeyUp(KeyCode.R))
    {
      UnlockManager.ResetUnlocks(true);
    }
    if (Input.GetKeyUp(KeyCode.Y))
    {
      UnlockManager.ResetUnlocks(false);
    }
    if (Input.GetKeyUp(KeyCode.U))
    {
      UnlockManager.UnlockAll();
    }
    if (Input.GetKeyUp(KeyCode.W))
    {
      GameOver(true, "Game Over!");
    }
    if (Input.GetKeyUp(KeyCode.L))
    {
      GameOver(false, "Game Over!");
    }

    if (Input.GetKeyUp(KeyCode.T))
    {
      // 21 seconds sits just above the 20-second threshold, so the rope bar appears about a second
      // later.
      turnTimer = 21f;
    }
    if (Input.GetKeyUp(KeyCode.G))
    {
      RaceManager.GenerateWeeklyCards(false);
    }
  }

  void SetupDebugBoard()
  {
    Board.Instance.ClearBoard();
  }

  /// <summary>
  /// Order matters: unlocks and rank are initialised before rank-based values are read, popups are
  /// cleared before the level's own popups are queued, and the card, player and board managers are
  /// initialised before StartTurn runs 0.3 seconds later.
  /// </summary>
  public void NewLevel()
  {
    UnlockManager.Init();
    UnlockScreen.gainXP = true;

    RankManager.Instance.NewLevel();

    // destroy the hover cards
    foreach (Transform child in hoverCardContainer)
    {
      // Removes the previous level's hover card so ShowHoveredCard starts from an empty container.
      child.gameObject.DestroySelf();
    }

    raceTooltip.textToShow = UnlockManager.GetUnlockDescText(UnlockManager.GetUnlockTypeForRace(currentRace));

    unlockScreen.gameObject.SetActive(false);
    // Score goal and round count both come from the current rank and are replaced below for
    // placement and IzuMode games.
    playerScoreGoal = GenerationValues.PlayerScoreGoal(RankManager.Instance.currentRank);
    finalRound = GenerationValues.GetNumRounds(RankManager.Instance.currentRank);
    SpaceSceneManager.Instance.SwitchScene();

    // Settings are reread from the save every level, so toggles changed in menus take effect from
    // the next level.
    practiceMode = SaveManager.GetBool("practiceModeEnabled", false);
    accessibilityMode = SaveManager.GetBool("accessibilityModeEnabled", false);
    tabletMode = SaveManager.GetBool("tabletModeEnabled", false);

    // The undo button is shown only in tablet mode.
    undoButton.gameObject.SetActive(tabletMode);

    UpdateAccesibilityMode();

    // Clearing the goal and refreshing hides any reward display left from the last level before a
    // placeholder goal is set below.
    currentGoal = null;
    UpdateGoalDisplay();

    PopupManager.Instance.ClearQueue();
    PopupManager.Instance.DismissPopup();

    // setup rank test of 10 rounds
    if (gameMode == GameMode.PlacementMatch || gameMode == GameMode.IzuMode)
    {
      // Placement and IzuMode games have no fixed target: the goal uses the highest placement rank
      // or 999, and the popup asks the player to settle as many colonists as possible.
      playerScoreGoal = GenerationValues.PlayerScoreGoal(Constants.PLACEMENT_MATCH_MAX_RANK);
      if (gameMode == GameMode.IzuMode)
      {
        playerScoreGoal = 999;
      }
      PopupManager.Instance.ShowPopupOneButton("Settle as many colonists as you can before the end of the final round!");
    }

    // The NewRankReached flag defaults to true, so the rank tip also shows when the flag has never
    // been written.
    if (SaveManager.GetBool("NewRankReached", true) && IsTutorialMode() == false && gameMode != GameMode.PlacementMatch)
    {
      RankManager.ShowRankTip(ShowRankText);
    }

    MusicManager.Instance.PlayNextClip();

    mGameOver = false;

    CardManager.Instance.Init();
    Player.Instance.Init();
    Board.Instance.Init();

    // The delay lets the freshly initialised board and managers settle before the first turn reads
    // them.
    this.CallActionDelayed(StartTurn, 0.3f);

    gameLoadChecked = false;
    currentRound = 1;

    // Goal statics are shared across levels and must be reset here, or progress and reward types
    // from the last game would carry over.
    Goal.rewardCardTypes.Clear();
    Goal.goalProgress = 0;
    // A non-null goal with no reward or condition stops StartTurn from offering a goal choice in
    // round 1.
    currentGoal = new Goal(RewardType.None, CardType.None, ConditionType.None);
    UpdateGoalDisplay();

    UpdateRoundText();

    // Quest conditions met count per game, so they are cleared here; Abandon reads this list to
    // decide on XP.
    UnlockManager.questConditionsMet.Clear();

    SetupHoverCard();

    if (gameMode == GameMode.IzuMode)
    {
      RankManager.Instance.rankDiamondObj.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Accessibility mode turns off bloom and every child object of the space scene background, and
  /// turning the mode off restores both.
  /// </summary>
  private void UpdateAccesibilityMode()
  {
    bloom.enabled = !accessibilityMode;
    foreach (Transform child in this.spaceSceneManager.transform)
    {
      child.gameObject.SetActive(!accessibilityMode);
    }
  }

  /// <summary>
  /// Returns false in every mode, so ProcessTurnTimer never decrements turnTimer.
  /// </summary>
  public bool ModeHasTimer()
  {
    return false;
  }

  public bool IsTutorialMode()
  {
    return gameMode == GameMode.Tutorial;
  }


  /// <summary>
  /// Finds the first rank whose score goal is at least the number of settled colonists. Example:
  /// with goals 5, 8 and 12 for ranks 1 to 3 and 9 settled, 9&gt;5 gives rank 2, 9&gt;8 gives rank
  /// 3, and 9&gt;12 stops, so the result is 3. The loop also ends when Helpers.WhileLoopTick
  /// returns false.
  /// </summary>
  public int PlacementMatchRankResult()
  {
    int rank = 1;
    int maxRank = GenerationValues.PlayerScoreGoal(rank);
    Helpers.StartWhileLoopCounter();
    while (Helpers.WhileLoopTick(true) && Board.Instance.NumSettled() > GenerationValues.PlayerScoreGoal(rank))
    {
       rank++;
    }
    return rank;
  }

  /// <summary>
  /// Runs from the placement result popup's "Yes" button and then returns to the main menu.
  /// </summary>
  private void SetPlacementRank()
  {
    RankManager.Instance.SetRank(PlacementMatchRankResult());
    LoadMainMenu();
  }

  /// <summary>
  /// Records quest conditions and deletes the quick save at once, then shows the mode-specific
  /// result popup after a delay. Repeat calls are ignored until NewLevel clears mGameOver.
  /// </summary>
  public void GameOver(bool playerWon, string gameOverText = "Game Over!")
  {
    // ignore if game has finished
    if (mGameOver) return;

    tipText.text = RankManager.GetNextScrollTip();

    // hide end turn button
    endTurnButtonUp.transform.parent.gameObject.SetActive(false);

    // Race win quests count only for ranked wins, and only when that race's quest is active.
    if (playerWon && gameMode == GameMode.Ranked)
    {
      // check race wins
      if (currentRace == RaceType.Human && UnlockManager.QuestActive(QuestType.WinHuman))
      {
        UnlockManager.ConditionMet(QuestType.WinHuman);
      }
      if (currentRace == RaceType.Formids && UnlockManager.QuestActive(QuestType.WinFormids))
      {
        UnlockManager.ConditionMet(QuestType.WinFormids);
      }
      if (currentRace == RaceType.RakThun && UnlockManager.QuestActive(QuestType.WinRakThun))
      {
        UnlockManager.ConditionMet(QuestType.WinRakThun);
      }
      if (currentRace == RaceType.Yon && UnlockManager.QuestActive(QuestType.WinYon))
      {
        UnlockManager.ConditionMet(QuestType.WinYon);
      }
      if (currentRace == RaceType.Kuldas && UnlockManager.QuestActive(QuestType.WinKuldas))
      {
        UnlockManager.ConditionMet(QuestType.WinKuldas);
      }
    }
    // The random race quest counts on a win or a loss.
    if (randomClicked && UnlockManager.QuestActive(QuestType.RandomRace))
    {
      UnlockManager.ConditionMet(QuestType.RandomRace);
    }

    deckRanOut = false;
    mGameOver = true;
    // Deleting the save stops a finished game from being restored by StartTurn's load check.
    QuickSaveManager.DeleteSave();

    // don't ask the user what they want to do with incomplete game
    RankManager.gameInProgress = false;

    PopupManager.Instance.ClearQueue();
    PopupManager.Instance.DismissPopup();

    // fix SetQueueUsable() cant fade in/out cause this pops instantly into screen center
    this.CallActionDelayed(() =>
    {
      // Placement and IzuMode games return early, so they never reach rank processing, the
      // tutorial flag or the fade sprite below.
      if (gameMode == GameMode.PlacementMatch)
      {
        string placementText = $"Nice job!\n\nWould you like to set your rank to {PlacementMatchRankResult()}.";
        if (PlacementMatchRankResult() >= Constants.PLACEMENT_MATCH_MAX_RANK)
        {
          placementText = $"You have reached the maximum placment match rank!\n\nWould you like to set your rank to {PlacementMatchRankResult()}.";
        }

        PopupManager.Instance.ShowPopupTwoButtons(placementText, "Yes", SetPlacementRank, "Quit", LoadMainMenu);
        return;
      }
      else if (gameMode == GameMode.IzuMode)
      {
        var text = $"Good Game. Well played!\n\nYou settled {Board.Instance.NumSettled()} happy colonists!";
        // The settled count goes to the weekly leaderboard only outside beta builds.
        if (Helpers.IsBeta() == false)
        {
          LeaderboardManager.SetLeaderboardValue(Board.Instance.NumSettled(), ScreenIzu.GetLeaderboardName());
        }
        PopupManager.Instance.ShowPopupOneButton(text, HandleGameOverPopupClicked);
        return;
      }
      // Practice games leave the rank unchanged; other games report the win or loss to the rank
      // manager.
      if (practiceMode == false)
      {
        RankManager.Instance.ProcessResult(playerWon);
      }

      if (playerWon)
      {
        // Any win, in practice or ranked, marks the tutorial as complete.
        SaveManager.SetBool("tutorialComplete", true);
        if (practiceMode)
        {
          gameOverText = "Practice Mode Victory! (Rank not adjusted)";
        }
        SoundManager.Instance.PlaySound("fanfare_full");
        PopupManager.Instance.ShowPopupOneButton(gameOverText, HandleGameOverPopupClicked);
      }
      else
      {
        if (practiceMode)
        {
          gameOverText = "Practice Mode Defeat! (Rank not adjusted)";
        }
        PopupManager.Instance.ShowPopupOneButton(gameOverText, HandleGameOverPopupClicked);
      }
      PopupManager.Instance.ShowFadeSprite();
    });
  }

  public bool IsGameOver()
  {
    return mGameOver;
  }

  /// <summary>
  /// Runs from the result popup's button. Unlock progress is processed only outside practice mode.
  /// </summary>
  private void HandleGameOverPopupClicked()
  {
    if (practiceMode == false)
    {
      UnlockManager.ProcessGameFinished();
    }

    // When the experience bar is shown, only the fade sprite appears here; otherwise the
    // play-again popup offers the next game or the main menu.
    if (UnlockManager.ShowExperienceBar() && practiceMode == false)
    {
      PopupManager.Instance.ShowFadeSprite();
    }
    else
    {
      PopupManager.Instance.ShowPopupTwoButtons("Another colony is waiting at the horizon!\n\nPlay again?", "Onward!", GoToNextGame, "Main Menu", LoadMainMenu);
    }
  }

  /// <summary>
  /// Ranked games started with a random race pick a new race from the unlocked ones and save it
  /// before NewLevel reads currentRace.
  /// </summary>
  public void GoToNextGame()
  {
    if (gameMode == GameMode.Ranked && randomClicked)
    {
      // use only the races that are unlocked
      List<RaceType> usableRaces = RaceManager.GetAllRaceTypes();
      usableRaces.RemoveAll(x => { return UnlockManager.IsUnlocked(x) == false; });
      currentRace = usableRaces.RandomElement();
      SaveManager.SetInt("currentRace", (int)currentRace);
    }

    NewLevel();
  }

  /// <summary>
  /// Clears tutorial arrows and selection, resets the turn timers, restores or writes the quick
  /// save, readies every actor on the board and returns input to the Playing state.
  /// </summary>
  private void StartTurn()
  {
    Helpers.ClearAndDestroyList(TutorialManager.Instance.tutorialArrows);

    Board.Instance.RemoveSelection();

    turnTimer = TURN_LIMIT;
    lastTime = TURN_LIMIT;
    lastSecond = TURN_LIMIT;

    // On the first turn of a level with a save present, the loading screen is shown and the save
    // is loaded one frame later. Otherwise the round banner is shown and the turn start is saved.
    if (QuickSaveManager.SaveExists() && gameLoadChecked == false)
    {
      QuickSaveManager.Instance.loadingScreen.gameObject.SetActive(true);
      QuickSaveManager.Instance.loadingScreen.transform.localPosition = new Vector3(-804, -455, -10);
      this.CallActionDelayed(() =>
      {
        QuickSaveManager.Instance.Load(false);
      });
    }
    else
    {
      ShowRoundText();
      this.CallActionDelayed(() => {
        QuickSaveManager.Instance.Save();
      });
    }

    gameLoadChecked = true;

    // Practice games never set gameInProgress, so quitting them carries no loss warning.
    if (practiceMode == false)
    {
      RankManager.gameInProgress = true;
    }

    // all actors on the board are now "ready"
    foreach (Actor actor in Board.Instance.actorsOnBoard)
    {
      // Each actor on the board is readied here, so colonists used last turn can act again.
      actor.SetReady(true);
    }

    GoToBaseState();
    Player.Instance.UpdateResourceDisplay();

    // no goal? Get a new one
    if (currentGoal == null && QuickSaveManager.loading == false)
    {
      // Only reached when a goal was completed or cleared, since NewLevel sets a placeholder goal
      // for round 1.
      ShowNewGoalChoice();
    }
  }


  /// <summary>
  /// Every state change resets the tip timer, clears selection and the undo display, and refreshes
  /// resources before the state-specific highlights.
  /// </summary>
  public void GoToState(InputState inputState)
  {
    tipTimer = 0;

    this.inputState = inputState;

    // && binds tighter than ||, so the button is green when no colonists are ready, or when none
    // can be activated and hydrogen is 0 or less. Example: 2 ready colonists with 3 hydrogen give
    // orange.
    endTurnButtonUp.color = Board.Instance.NumReadyColonists() <= 0 || Board.Instance.CanActivateColonist() == false && Player.Instance.NumResource(ResourceType.Hydrogen) <= 0 ? Color.green : Helpers.HexToColor("D88215FF");

    Board.Instance.RemoveSelection();

    undoDisplayGo.gameObject.SetActive(false);

    Player.Instance.UpdateResourceDisplay();
    switch (inputState)
    {
      case InputState.CastingCard:
        Board.Instance.ShowPlacementsForCard(CardManager.Instance.castingCardType);
        break;
      case InputState.Playing:
        Board.Instance.selectedActor = null;
        Board.Instance.RemoveCellVisuals();
        Board.Instance.RemoveActorZoom();
        CardManager.Instance.canRewindCard = false;

        // Each cell with a ready unit gets a green selection, showing which colonists can still
        // act.
        foreach (RectCell cell in Board.Instance.AllCells())
        {
          if (cell.HasReadyUnit())
          {
            Board.Instance.ShowSelection(cell.point, Helpers.HexToColor("67A52CFF"));
          }
        }
        break;
      case InputState.UnitSelected:
        Board.Instance.selectedActor.ShowMoves();
        Board.Instance.selectedActor.cell.ShowActivation();

        // Moving needs hydrogen unless the cell's card gives free moves, so the player gets a
        // reminder when neither holds.
        if (CanMove() == false)
        {
          ShowReminderText("No <sprite=\"icons\" name=\"hydrogen\">  left to move with!");
        }

        undoDisplayGo.gameObject.SetActive(true);
        break;
      case InputState.Suffocating:
        // Oxygen below zero is the shortfall. Example: -3 oxygen shows "3 more suffocate!" while
        // the actor cells are highlighted for choosing.
        Game.Instance.ShowReminderText($"Not enough <sprite=\"icons\" name=\"oxygen\"> ! {-Player.Instance.NumResource(ResourceType.Oxygen)} more suffocate!");
        Board.Instance.ShowActorCells();
        break;

      case InputState.ChooseCellForCard:
        // chooseCellCardType is set before this state is entered; card types not listed here show
        // no highlights.
        switch(chooseCellCardType)
        {
          case CardType.YangTi:
            Board.Instance.ShowChangeWorldCells();
            break;
          case CardType.ArazoaArchives:
            Board.Instance.ShowAllExplorable();
            break;
          case CardType.StimTrialDepot:
            Board.Instance.ShowAllRefreshable();
            break;
          case CardType.HabitatFactory:
            Board.Instance.ShowAllHabitats(4);
            break;
          case CardType.Origin:
            Board.Instance.ShowDestoryWorldCells();
            break;
        }
        break;
    }
  }

  // true if actions are free, or if there's enough hydrogen
  public bool CanMove()
  {
    // When hydrogen is 0 or less, Board.Instance.selectedActor must be set, since its cell's card
    // decides whether moves are free.
    if (Player.Instance.NumResource(ResourceType.Hydrogen) > 0) return true;

    if (Card.GivesFreeMoves(Board.Instance.selectedActor.cell.GetCardType()))
    {
      return true;
    }

    return false;
  }

  private string GetInputStateText()
  {
    return inputState.ToString();
  }

  /// <summary>
  /// Only the Playing state has instructions; other states return an empty string.
  /// </summary>
  public static string GetInputStateInstructions(InputState state)
  {
    switch (state)
    {
      case InputState.Playing:
            return "Select a card in your hand to play";
    }
    
    return string.Empty;
  }

  /// <summary>
  /// Builds a floating message. Centered messages replace the previous centered one and are tracked
  /// in currentReminderText; non-centered ones are left to run alone. A default color becomes
  /// green, and a zero origin keeps the prefab's position.
  /// </summary>
  public ReminderText ShowReminderText(string text, float scale = 20, Vector3 origin = default(Vector3), Color textColor = default(Color), bool uiText = true, bool centerText = true)
  {
    if (currentReminderText != null)
    {
      if (centerText) //these are the messages moving around when a card is played and cannot be interrupted.
      {
        currentReminderText.gameObject.DestroySelf();
      }
    }
    var instance = Helpers.CreateInstance<ReminderText>("ReminderText");
    instance.transform.localScale = Vector3.one * scale;
    // Mover and fader stay off while color and position are set, then are turned back on below.
    instance.mover.enabled = false;
    instance.fader.enabled = false;

    if (textColor == default(Color))
    {
      textColor = Color.green;
    }
    instance.text.color = textColor;
    if (origin != Vector3.zero)
    {
      instance.transform.position = origin;
    }
    instance.mover.enabled = true;
    instance.fader.enabled = true;
    instance.text.text = text;
    if(!uiText)
    {
      // Messages that are not UI text move to layer 1.
      instance.text.gameObject.layer = 1;
    }
    if (centerText)
    {
      currentReminderText = instance;
    }

    return instance;
  }

  internal void GoToBaseState()
  {
    // Playing is the idle state that GoToBaseState and StartTurn return to.
    GoToState(InputState.Playing);
  }

  private void ShowRulesPage()
  {
    // Opening the rules for the first time stops the help button's pulse, and the saved flag keeps
    // it stopped in later sessions.
    helpPingPongMover.enabled = false;

    SaveManager.SetBool("fullHelpClicked", true);
    ShowRulesPage(1);
  }

  /// <summary>
  /// Only one rules page exists at a time; the old one is destroyed before the prefab named
  /// "RulesPage" plus the page number is created.
  /// </summary>
  private void ShowRulesPage(int pageNum)
  {
    CloseRules();
    currentRulesNum = pageNum;
    currentRulesPage = Helpers.Create("RulesPage" + currentRulesNum.ToString());
  }
  
  /// <summary>
  /// Pages cycle 1, 2, 3 and back to 1; from page 3 the counter reaches 4 and wraps to 1.
  /// </summary>
  public void NextRulesPage()
  {
    currentRulesNum++;
    if (currentRulesNum > 3)
    {
      currentRulesNum = 1;
    }
    ShowRulesPage(currentRulesNum);
    SoundManager.Instance.PlaySound("doo dee");
  }

  public void CloseRules()
  {
    if (currentRulesPage != null)
    {
      currentRulesPage.DestroySelf();
    }
    // The sound plays even when no page was open.
    SoundManager.Instance.PlaySound("doo dee");
  }
  
  /// <summary>
  /// From round 2 on, abandoning counts as a loss through GameOver. XP for it is limited by a saved
  /// allowance that starts at 3 and is used up one per abandon. Example: allowance 3 gives XP and
  /// stores 2; with allowance 0 and no quest condition met, gainXP is turned off.
  /// </summary>
  private void Abandon()
  {
    if (gameMode == GameMode.IzuMode)
    {
      LeaderboardManager.SetLeaderboardValue(Board.Instance.NumSettled(), ScreenIzu.GetLeaderboardName());
    }

    if (currentRound >= 2)
    {
      GameOver(false, "Your system has been deemed incapable of sustaining life. No further supplies will be sent. \n\nGame over.");
      const int XP_SAFETY = 3;
      int numAbandonGames = SaveManager.GetInt("numAbandonXPGames", XP_SAFETY);
      // if the game has any kind of unlock, give XP
      bool giveXP = numAbandonGames >= 1;
      if (UnlockManager.questConditionsMet.Count > 0)
      {
        giveXP = true;
      }

      if (giveXP)
      {
        SaveManager.SetInt("numAbandonXPGames", numAbandonGames - 1);
      }
      else
      {
        UnlockScreen.gainXP = false;
      }
    }
    else
    {
      // A game abandoned in round 1 skips GameOver: the save is deleted and the player returns to
      // the main menu.
      DeleteSaveAndLoad();
    }
  }

  private void DeleteSaveAndLoad()
  {
    QuickSaveManager.DeleteSave();
    RankManager.gameInProgress = true;
    RankManager.Instance.Exit();
    LoadMainMenu();
  }

  public void LoadMainMenu()
  {
    // Loads the main menu scene by name, ending this scene and its tweens.
    UnityEngine.Application.LoadLevel("mainmenu");
  }

  void OnDestroy()
  {
    // Kills every DOTween tween without completing it, so pending sequences such as production
    // cannot fire callbacks into destroyed objects.
    DOTween.KillAll(false);
  }

  internal void HandleCardPlayed(CardType castCardType)
  {
    // Playing a card clears the board's pending end-of-move action and brings the end turn button
    // back.
    Board.Instance.endOfMoveAction = null;

    Player.Instance.UpdateResourceDisplay();
    ShowEndTurnButton();
  }

  public void UpdateDeckDiscardText()
  {
  }
  
  /// <summary>
  /// The turn can end only from the Playing state; with ready colonists left, the player must
  /// confirm first.
  /// </summary>
  void EndTurnButtonClicked()
  {
    if(inputState == InputState.Playing)
    {
      if (Board.Instance.NumReadyColonists() < 1)
      {
        EndTurn();
      }
      else
      {
        PopupManager.Instance.ShowPopupTwoButtons($"You have {Board.Instance.NumReadyColonists()} ready colonists. Are you sure you want to end your turn?",
        "End Turn", EndTurn,
        "Cancel", null);
      }
    }
    else
    {
      Game.Instance.ShowReminderText("Finish your action first");
    }
  }

  void EndTurn()
  {
    // Cleared before the enemy phase so GoToNextTurn can run once for this turn.
    goneToNextTurn = false;
    GoToState(InputState.EnemyTurn);

    // The end turn button stays hidden until ShowEndTurnButton or ShowRankText shows it again.
    endTurnButtonUp.transform.parent.gameObject.SetActive(false);

    // close the tutorial
    if (PopupManager.Instance.mCurrentPopup is PopupTutorial)
    {
      PopupManager.Instance.mCurrentPopup.gameObject.SetActive(false);
      Helpers.ClearAndDestroyList(TutorialManager.Instance.tutorialArrows);
    }

    // Finishing the final round through this button ends the game as a loss.
    if (currentRound == finalRound)
    {
      GameOver(false, "Your system has been deemed incapable of sustaining life. No further supplies will be sent. \n\nGame over.");
    }
    else
    {
      // Each exposed colonist costs GetColonistOxygenAmount oxygen. Example: 4 exposed in hardcore
      // mode cost 8. The result is then checked by CheckOxygen.
      Player.Instance.SpendResource(ResourceType.Oxygen, Board.Instance.NumExposedColonists() * GetColonistOxygenAmount(),
        Player.Instance.NumResource(ResourceType.Oxygen) >= Board.Instance.NumExposedColonists());
      CheckOxygen();
    }
  }

  /// <summary>
  /// Negative oxygen sends the player to the Suffocating state to handle the shortfall; otherwise
  /// the next turn starts at once.
  /// </summary>
  private void CheckOxygen()
  {
    if (Player.Instance.NumResource(ResourceType.Oxygen) < 0)
    {
      GoToState(InputState.Suffocating);
    }
    else
    {
      GoToNextTurn();
    }
  }

  /// <summary>
  /// Runs at most once per EndTurn. A played Reptilius card spends all remaining oxygen first, the
  /// round counter increases, and StartTurn runs after the production sequence ends.
  /// </summary>
  public void GoToNextTurn()
  {
    if (goneToNextTurn)
    {
      return;
    }

    goneToNextTurn = true;
    if (Board.Instance.HasCardPlayed(CardType.Reptilius))
    {
      Player.Instance.SpendResource(ResourceType.Oxygen, Player.Instance.NumResource(ResourceType.Oxygen), true);
    }
    currentRound++;

    Board.Instance.RemoveCellVisuals();
    DoProductionAbilities(StartTurn);
  }

  /// <summary>
  /// Builds one tween sequence: a delay, then for each production cell a callback and a delay, an
  /// optional hardcore oxygen step, and finally the callback. Example: 3 cells at 1 second, not
  /// hardcore, call back after about 4 seconds.
  /// </summary>
  private void DoProductionAbilities(Action callback)
  {
    GAIN_POINTS_DELAY = RankManager.Instance.currentRank <= 2 ? 2f : 1f;

    doProductionAbilitySequence = DOTween.Sequence();

    List<RectCell> productionCells = Board.Instance.GetProductionAbilityCells();
    // With no production cells there is no leading delay, so the callback runs as soon as the
    // sequence plays.
    if (productionCells.Count > 0)
    {
      doProductionAbilitySequence.AppendInterval(GAIN_POINTS_DELAY);
    }


    // All callbacks share this counter, so each one uses the next cell in list order and then
    // increments it.
    int i = 0;
    foreach (RectCell cell in productionCells)
    {
      void DoNextProductionAbility()
      {
        productionCells[i].DoProductionAbility();
        i++;
      }
      doProductionAbilitySequence.AppendCallback(DoNextProductionAbility);
      doProductionAbilitySequence.AppendInterval(GAIN_POINTS_DELAY);
    }

    if (hardcoreMode)
    {
      doProductionAbilitySequence.AppendCallback(GainHardcoreOxygen);
      doProductionAbilitySequence.AppendInterval(GAIN_POINTS_DELAY);
    }

    doProductionAbilitySequence.AppendCallback(() =>
    {
      callback();
    });
    doProductionAbilitySequence.Play();
  }

  /// <summary>
  /// Example: 5 settled and 3 exposed colonists gain 3.
  /// </summary>
  private void GainHardcoreOxygen()
  {
    // one oxygen per settled colonist, capped by the number of exposed colonists
    int numToGain = Math.Min(Board.Instance.NumSettled(), Board.Instance.NumExposedColonists());
    Player.Instance.Gain(new Cost(0, numToGain), null);
    Game.Instance.ShowReminderText(string.Format(Card.AddIcons("Settled {P} produced {0} {O}!"), numToGain));
  }

  /// <summary>
  /// A pending NewRankReached flag is cleared and this turn shows no round banner and no round text
  /// update.
  /// </summary>
  private void ShowRoundText()
  {
    if (SaveManager.GetBool("NewRankReached", false) == true)
    {
      SaveManager.SetBool("NewRankReached", false);
      return;
    }

    // Only one round banner exists at a time; the previous one is destroyed first.
    if (roundOverText != null)
    {
      roundOverText.gameObject.DestroySelf();
    }

    roundOverText = Helpers.CreateInstance<RoundText>("RoundText");
    roundOverText.roundText.text = $"Round {currentRound}";

    if (currentRound == finalRound)
    {
      roundOverText.roundText.text = "Final Round!";
    }
    UpdateRoundText();
  }

  /// <summary>
  /// Example: round 3 of 8 gives "Round 3/8". IzuMode replaces the race name, and hardcore is
  /// appended after that, giving "Weekly Challenge (Hardcore)".
  /// </summary>
  public void UpdateRoundText()
  {
    roundText.text = $"Round {currentRound}/{finalRound}";
    raceText.text = $"{RaceManager.GetRaceName(currentRace)}";
    if (randomClicked)
    {
      raceText.text += " (Random)";
    }
    if (gameMode == GameMode.IzuMode)
    {
      raceText.text = "Weekly Challenge";
    }
    if (hardcoreMode)
    {
      raceText.text += " (Hardcore)";
    }
  }

  /// <summary>
  /// Clears the goal and reward display, then offers two goals in a popup; the second goal is built
  /// from the first goal's reward card type and condition type.
  /// </summary>
  private void ShowNewGoalChoice()
  {
    currentGoalText.text = string.Empty;
    goalTitleText.text = string.Empty;
    rewardTitleText.text = string.Empty;
    if (rewardObject != null)
    {
      rewardObject.gameObject.SetActive(false);
    }
    rewardObject = null;
    rewardCard = null;

    Goal goalOne = new Goal(RewardType.None);
    Goal goalTwo = new Goal(RewardType.None, goalOne.rewardCardType, goalOne.conditionType);

    PopupManager.Instance.ShowPopupGoalChoices(goalOne, goalTwo);
  }

  /// <summary>
  /// Called with the chosen goal; progress restarts at 0 and the choice is saved at once.
  /// </summary>
  public void ChooseGoal(Goal goal)
  {
    goalTitleText.text = "Goal:";
    rewardTitleText.text = "Reward:";
    Goal.goalProgress = 0;
    currentGoal = goal;
    UpdateGoalDisplay();

    // quick save after goal is chosen
    QuickSaveManager.Instance.Save();
  }


  /// <summary>
  /// Placement matches always have goals, even inside a tutorial. Tutorials have none, and neither
  /// do ranked human games below rank 2.
  /// </summary>
  public bool GoalsEnabled()
  {
    if (gameMode == GameMode.PlacementMatch)
    {
      return true;
    }

    if (TutorialManager.Instance.InTutorial())
    {
      return false;
    }

    if (gameMode == GameMode.Ranked && currentRace == RaceType.Human && RankManager.Instance.currentRank < 2)
    {
      return false;
    }

    return true;
  }

  /// <summary>
  /// Shows or hides the goal panel, builds the reward display once per goal, and then checks
  /// whether the goal is already met.
  /// </summary>
  public void UpdateGoalDisplay()
  {
    // disable the goals displayer if goals aren't enabled (tutorial, humans at rank 1)
    if (GoalsEnabled() == false)
    {
      goalTitleText.transform.parent.gameObject.SetActive(false);
      return;
    }
    goalTitleText.transform.parent.gameObject.SetActive(true);

    // gets set to null when the goal is completed OR the game just began (ie - currentGoal == null on turn 1)
    if (currentGoal == null)
    {
      currentGoalText.text = "New Goal Next Turn";
      rewardTitleText.text = string.Empty;
      if (rewardObject != null)
      {
        rewardObject.DestroySelf();
      }
      rewardCard = null;
      rewardObject = null;
      return;
    }

    rewardTitleText.text = "Reward:";

    // The threshold is stored in a static on Goal so goal code can read it.
    Goal.goalThreshhold = currentGoal.GetConditionThreshold();
    currentGoalText.text = currentGoal.GetConditionText(true);

    if (rewardObject == null)
    {
      if (currentGoal.rewardType == RewardType.Card)
      {
        // The local shadows the rewardCard field, so both the object and the field are set
        // explicitly below.
        CardObject rewardCard = Helpers.CreateInstance<CardObject>("Card", rewardContainer, true);
        rewardCard.SetCard(new Card(currentGoal.rewardCardType), false);
        // Turning off the collider keeps the reward card from taking clicks or hovers.
        rewardCard.GetComponentInChildren<BoxCollider>().enabled = false;
        this.rewardObject = rewardCard.gameObject;
        this.rewardCard = rewardCard;

        // Cards with a cost are moved 25 units down within the reward container.
        if (Card.GetCost(rewardCard.card.type).HasCost())
        {
          rewardCard.transform.SetLocalPositionY(-25);
        }
      }
      else if (currentGoal.rewardType == RewardType.Resources)
      {
        // Resource rewards use a generic resource card with a "Gain:" text; the rewardCard field
        // stays null for them.
        CardObject rewardCard = Helpers.CreateInstance<CardObject>("Card", rewardContainer, true);
        rewardCard.SetCard(new Card(CardType.ResourceCard), false);
        rewardCard.GetComponentInChildren<BoxCollider>().enabled = false;
        this.rewardObject = rewardCard.gameObject;

        rewardCard.passiveText.text = "Gain:\n" + Card.AddIcons(currentGoal.rewardResources.ResourceString()) + "\n\n\n\n\n\n";
      }
    }

    // Completion is not checked while a quick save loads, so restored goals are not paid out
    // again.
    if (QuickSaveManager.loading == false)
    {
      CheckGoalCompletion();
    }
  }

  // called when the currentGoal could have been completed - either a new goal is generated or a new card is played
  public void CheckGoalCompletion()
  {
    // Does nothing without a goal or while a quick save is loading.
    if(currentGoal == null || QuickSaveManager.loading)
    {
      return;
    }

    // Goal.goalCompleteOverride completes the goal even when IsComplete is false.
    if (currentGoal.IsComplete() || Goal.goalCompleteOverride)
    {
      Goal.goalProgress = 0;

      // currentGoal is cleared before the reward is processed, so the display shows "New Goal Next
      // Turn" and StartTurn offers a new choice.
      Goal completedGoal = currentGoal;
      currentGoal = null;

      Goal.ProcessReward(completedGoal);
      ShowReminderText("Goal Achieved!");
      UpdateGoalDisplay();
    }
  }

  public ConditionType GetCurrentConditionType()
  {
    if (currentGoal == null)
    {
      return ConditionType.None;
    }
    return currentGoal.conditionType;
  }

  /// <summary>
  /// Shows a rank banner in place of the round banner and brings back the end turn button.
  /// </summary>
  private void ShowRankText()
  {
    if (roundOverText != null)
    {
      roundOverText.gameObject.DestroySelf();
    }

    roundOverText = Helpers.CreateInstance<RoundText>("RoundText");
    roundOverText.roundText.text = $"Welcome to Rank {RankManager.Instance.currentRank}!";

    Game.Instance.endTurnButtonUp.transform.parent.gameObject.SetActive(true);

    // HACK - remove the arrow shown on board for placementMatch
    Helpers.ClearAndDestroyList(TutorialManager.Instance.tutorialArrows);
  }

  private void ShowQuestPopup()
  {
    MainMenu.ShowCurrentQuestPopup();
  }

  // Shown from card mouseover or keyboard shortcut displayer
  internal void ShowHoveredCard(CardType cardType, RectCell hoveredCell = null)
  {
    // ignore empty cells, or if player isn't playing
    if (cardType == CardType.None || inputState != InputState.Playing || Card.choosingCardOption == CardType.MirrorAnomaly)
    {
      return;
    }

    // destroy the hover cards
    foreach (Transform child in hoverCardContainer)
    {
      // Only one hover card is kept: earlier previews are destroyed before the new one is created.
      child.gameObject.DestroySelf();
    }

    CardObject cardObject = Helpers.CreateInstance<CardObject>("Card", hoverCardContainer, true);
    // The preview's collider is off so it cannot be clicked or hovered itself.
    cardObject.cardCollider.enabled = false;
    cardObject.SetCard(new Card(cardType), true);
    cardObject.transform.localScale = Vector3.one;
    cardObject.costText.transform.SetLocalPositionX(16);

    additionalCardInfoTextMesh.text = Card.GetAdditionalText(cardType);
    // The extra info panel appears only when the card has additional text.
    additionalCardInfoTextMesh.gameObject.SetActive(Card.GetAdditionalText(cardType).Length > 0);

    // With a hovered cell, passive and middle texts are worked out for that cell rather than the
    // card's defaults.
    if (hoveredCell != null)
    {
      cardObject.passiveText.text = Card.GetPassiveText(cardType, hoveredCell);
      cardObject.mainText.text = Card.GetMiddleText(cardType, hoveredCell);
      cardObject.UpdateDisplay(hoveredCell);
    }
  }

  /// <summary>
  /// Toggles the panel and saves its new state, which SetupHoverCard reads in later levels.
  /// </summary>
  public void ToggleHoverCard()
  {
    ToggleHoverObject();
    SaveManager.SetBool("hoverCardOpen", hoverCardParent.gameObject.activeSelf);
  }

  public void ToggleHoverObject()
  {
    // Flips visibility; each label shows "Open" when the panel is hidden and "Close" when it is
    // shown.
    hoverCardParent.gameObject.SetActive(hoverCardParent.gameObject.activeSelf == false);

    foreach (var text in hoverOpenCloseText)
    {
      text.text = hoverCardParent.gameObject.activeSelf == false ? "Open" : "Close";
    }
  }

  public void SetupHoverCard()
  {
    additionalCardInfoTextMesh.text = string.Empty;
    additionalCardInfoTextMesh.gameObject.SetActive(false);

    // The saved state defaults to open; the panel is toggled only when its current state differs
    // from the saved one.
    if (SaveManager.GetBool("hoverCardOpen", true) == false)
    {
      if(hoverCardParent.gameObject.activeSelf)
      {
        ToggleHoverObject();
      }
    }
    if (SaveManager.GetBool("hoverCardOpen", true) == true)
    {
      if (hoverCardParent.gameObject.activeSelf == false)
      {
        ToggleHoverObject();
      }
    }
  }

  private void ToggleTutorialQuitPopup()
  {
    tutorialQuitPopup.gameObject.SetActive(tutorialQuitPopup.activeSelf == false);
  }

  /// <summary>
  /// Every label here is rewritten by ToggleHoverObject.
  /// </summary>
  public List<TMPro.TextMeshPro> hoverOpenCloseText = new List<TMPro.TextMeshPro>();

  public void ShowEndTurnButton()
  {
    this.endTurnButtonUp.transform.parent.gameObject.SetActive(true);
  }

  /// <summary>
  /// 1 second normally; ProcessTurnTimer lowers it to 0.5 under 5 seconds.
  /// </summary>
  float tick_interval = 1f;

  public static int GetColonistOxygenAmount() {
    // Oxygen per exposed colonist: 1 normally, 2 in hardcore mode.
    return !hardcoreMode ? 1 : 2;
  }
}
