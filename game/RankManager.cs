/*
 * Tracks the player's rank for each race: every game result moves a rank value, with streak
 * bonuses, and crossing plus or minus 50 moves the rank up or down. ProcessResult updates the
 * counters and streak, gets the change from AmountToChange, rolls the rank over, checks
 * achievements, then saves through SaveManager under race-based keys and animates both progress
 * bars in UpdateRankBar. LoadGame must run before results are processed so the state matches the
 * current mode and race. Static helpers read the saved keys to report ranks and win rates, and
 * rotate a list of tips without repeats until all are shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Helper;
using TMPro;
using DG.Tweening;

public class RankManager : Singleton<RankManager>
{
	/// <summary>
	/// Set by UpdateRankBar when a win from the current state would push the rank value past 50 and
	/// so raise the rank.
	/// </summary>
	public bool oneMoreWin;
	public bool rankedUp;
	public GameObject rankBarObject;
	public tk2dUIProgressBar rankBar;
	public tk2dUIProgressBar nextRankBar;
	public TextMeshPro rankTextMesh;
	public GameObject rankDiamondObj;
	
	public TextMeshPro numWinsText;

	public const int INCREMENT_AMOUNT = 12;
	public const int MAX_CHANGE = 75;
	public const int WIN_ON_RANK_1_AMOUNT = 60;
	
	public tk2dBaseSprite rankDiamondBackground;
	/// <summary>
	/// Bonus added to the base change, indexed by the streak count and capped at the last entry, so
	/// a streak of 7 still adds 30.
	/// </summary>
	public int[] streakValues = new int[] {
		0,
		6,
		12,
		18,
		24,
		30
	};
	
	private const bool OVERRIDE_RANK = false;
	private const int OVERRIDE_RANK_VALUE = 5;
	
	private Tween rankBarTween;
	private Tween nextRankBarTween;
	
	/// <summary>
	/// Rank value lives roughly in -50..50 after processing; GetRankBarValue maps it onto the bar's
	/// 0..1 range.
	/// </summary>
	private int mCurrentRank = 1;
	private int mCurrentRankValue;
	private bool mLastResultPlayerWon = true;
	/// <summary>
	/// Counts consecutive equal results after the first, so the first win after a loss is 0 and the
	/// next win is 1.
	/// </summary>
	private int mStreakNum;
	
	private int mNumWins;
	private int mNumLosses;

	private float nextWinRankValue;
	
	private bool mFirstUpdate = true;
	
	private bool PROCESS_ACHIVEMENTS = true;
	
	private float rankBarTweenTime = 1.5f;
	
	/// <summary>
	/// Exit only records a forfeit loss while this is true.
	/// </summary>
	public static bool gameInProgress = true;

	private static List<string> tipList = new List<string>();
	public static List<int> tipListInts = new List<int>();
	
	public static bool initialized =  false;
	
	/// <summary>
	/// One character per tip: 'n' not yet shown this round, 'y' shown.
	/// </summary>
	private static string mScrollsFound;
	
	#region Get Set
	public int currentRank
	{
		get
		{
			return mCurrentRank;
		}
	}
	
	public bool lastResultPlayerWon
	{
		get
		{
			return mLastResultPlayerWon;
		}
	}
	
	public int numWins
	{
		get
		{
			return mNumWins;
		}
	}
	#endregion

	#region Process Result
	public void ProcessResult(bool playerWon)
	{	
		// Izu mode leaves rank and counters untouched; it only saves and refreshes the bar.
		if (Game.gameMode == GameMode.IzuMode)
		{
			SaveGame();
			UpdateRankBar();
			return;
		}
		
		if (playerWon)
		{
			mNumWins++;
		}
		else
		{
			mNumLosses++;
		}
		
		rankedUp = false;
		//Streak Calculation
		mStreakNum++;
		if (mLastResultPlayerWon != playerWon)
		{
			mStreakNum = 0;
		}
		mLastResultPlayerWon = playerWon;

		
		int amountToChange = AmountToChange(playerWon);
		mCurrentRankValue += amountToChange;

		if (mCurrentRank == 1)
		{
			mCurrentRankValue = Mathf.Clamp(mCurrentRankValue, -50, int.MaxValue);
		}

		// Ranks 1 and 2, and 20 and above, ignore the computed amount: any win or loss lands just
		// past the threshold, so each game moves the rank. At rank 1 a loss clamps to -50, which
		// doesn't cross, so rank 1 is the floor.
		if (mCurrentRank < 3)
		{
			if (playerWon)
			{
				mCurrentRankValue = 51;
			}
			else
			{
				mCurrentRankValue = -51;
			}
			
			if (mCurrentRank == 1)
			{
				mCurrentRankValue = Mathf.Clamp(mCurrentRankValue, -50, int.MaxValue);
			}
		}
		else if (mCurrentRank >= 20)
		{
			if (playerWon)
			{
				mCurrentRankValue = 51;
			}
			else
			{
				mCurrentRankValue = -51;
			}
		}
		
		// Worked example: rank 1 with value 35 wins, value becomes 51, the rank moves to 2 and the
		// value to 1.
		if (mCurrentRankValue > 50)
		{
			mCurrentRankValue -= 50;
			
			if (rankBar != null)
			{
				// Snapping to the middle makes the following tween start from the new rank's
				// midpoint instead of sweeping back from the full bar.
				rankBar.Value = 0.5f;
			}
			rankedUp = true;
			// At rank 20 and above streaks add extra steps: a streak of 2 or 3 gains two ranks, a
			// streak of 4 or more gains three.
			if (mCurrentRank >= 20)
			{
				if (mStreakNum >= 2)
				{
					mCurrentRank++;
				}
				if (mStreakNum >= 4)
				{
					mCurrentRank++;
				}
			}
			mCurrentRank++;
			
			// Flags the new rank in the save under this race's key prefix.
			SaveManager.SetBool(GetRankPrefix(Game.gameMode, Game.currentRace) + "NewRankReached", true);
		} 
		else if (mCurrentRankValue < -50)
		{
			// A loss at rank 2 goes to -51, becomes -1 and drops to rank 1.
			mCurrentRankValue += 50;
			
			if (rankBar != null)
			{
				rankBar.Value = 0.5f;
			}
			
			mCurrentRank--;
			if (mCurrentRank >= 20)
			{
				if (mStreakNum >= 2)
				{
					mCurrentRank--;
				}
				if (mStreakNum >= 4)
				{
					mCurrentRank--;
				}
			}
		}
		if (PROCESS_ACHIVEMENTS)
		{
			CheckAchivements(playerWon);
		}
		SaveGame();
		UpdateRankBar();
	}
	
	/// <summary>
	/// Each threshold met triggers its CheckAchivement call again on every processed game.
	/// </summary>
	private void CheckAchivements(bool playerWon)
	{
		// Win totals are the saved Ranked counts summed over all races, not this manager's
		// in-memory counter.
		if (RankManager.GetWinsTotal() >= 1)
		{
			AchievementManager.CheckAchivement(Achievement.Wins1);
		}
		if (RankManager.GetWinsTotal() >= 10)
		{
			AchievementManager.CheckAchivement(Achievement.Wins10);
		}
		if (RankManager.GetWinsTotal() >= 50)
		{
			AchievementManager.CheckAchivement(Achievement.Wins50);
		}
		if (RankManager.GetWinsTotal() >= 100)
		{
			AchievementManager.CheckAchivement(Achievement.Wins100);
		}
		if (mCurrentRank >= 5)
		{
			AchievementManager.CheckAchivement(Achievement.Rank5);
		}
		if (mCurrentRank >= 10)
		{
			AchievementManager.CheckAchivement(Achievement.Rank10);
		}
		if (mCurrentRank >= 20)
		{
			AchievementManager.CheckAchivement(Achievement.Rank20);
		}
	}

	/// <summary>
	/// streakModifier lets callers preview the next game; UpdateRankBar passes 1. A win on streak 2
	/// gives 12 + 12 = 24, the matching loss -24. The plus or minus 75 clamp only bites if
	/// streakValues is given larger entries. A win at rank 1 returns whatever lands the value
	/// exactly on 60.
	/// </summary>
	public int AmountToChange(bool playerWon, int streakModifier = 0)
	{
		int amountToChange = INCREMENT_AMOUNT;
		int streakNum = mStreakNum + streakModifier;
		if (streakNum > 0)
		{
			int streakMod = Mathf.Clamp(streakNum, 0, streakValues.Length - 1);
			amountToChange += streakValues[streakMod];
		}
		amountToChange = (playerWon ? amountToChange : amountToChange * -1);
		amountToChange = Mathf.Clamp(amountToChange, -1 * MAX_CHANGE, MAX_CHANGE);
		
		if (playerWon && (mCurrentRank == 1))
		{
			amountToChange = (WIN_ON_RANK_1_AMOUNT - mCurrentRankValue);
		}
		return amountToChange;
	}
	#endregion
	
	#region Exit
	public override void OnApplicationQuit()
	{
		base.OnApplicationQuit();
		Exit();
	}

	/// <summary>
	/// Quitting mid-game outside practice deletes the quick save and counts as a loss; a finished
	/// game or the tutorial is left alone.
	/// </summary>
	public void Exit()
	{
		if ((Game.HasPrivateInstance() && Game.Instance.IsGameOver()) || Game.Instance.IsTutorialMode())
		{
			return;
		}
		
		if (gameInProgress && !Game.practiceMode)
		{
			QuickSaveManager.DeleteSave();
			ProcessResult(false);
		}
	}
	#endregion

	#region Init
	public override void Awake()
	{
		base.Awake();

		LoadGame();
		// LoadGame's own UpdateRankBar call clears this flag, so it is set again to make this
		// second call snap the bars to the loaded values.
		mFirstUpdate = true;
		UpdateRankBar();
	}
	
	/// <summary>
	/// Hides the bar, then reloads, since save keys depend on the current mode and race;
	/// UpdateRankBar shows the bar again when it exists.
	/// </summary>
	public void NewLevel()
	{
		rankBarObject.SetActive(false);
		LoadGame();
	}
	#endregion
	
	#region Update
	void Update()
	{
	}
	#endregion
	
	#region Rank Bar
	private float GetCurrentRankBarValue()
	{
		return GetRankBarValue(mCurrentRankValue);
	}
	
	private float GetRankBarValue(float value)
	{
		// Maps -50 to 0, 0 to 0.5 and 50 to 1.
		return (value + 50) / 100f;
	}
	
	private void UpdateRankBar()
	{
		// Without a rank text there is nothing to update; numWinsText is used without its own
		// check, so it must be assigned alongside rankTextMesh.
		if (rankTextMesh == null)
		{
			return;
		}
		rankTextMesh.text = mCurrentRank.ToString();
		numWinsText.text = string.Format("Wins: {0}", mNumWins);
		
		if (rankBar == null)
			return;
		
		rankBarObject.SetActive(true);

		// Killing the running tween stops two tweens writing the bar at once.
		if (rankBarTween != null)
		{
			rankBarTween.Kill();			
		}
			
		rankBarTween = DOVirtual.Float(rankBar.Value, GetCurrentRankBarValue(), rankBarTweenTime, delegate(float value)
		{
			rankBar.Value = value;
		}).SetUpdate(true);
			
		//Streak Calculation
		int valueAfterNextWin = mCurrentRankValue + AmountToChange(true, 1);
		// Preview of the value after one more win: after a loss the streak would reset to 0, so
		// only the base 12 applies; rank 1 always reaches 60 and rank 20 and above always 51.
		if (!mLastResultPlayerWon)
		{
			valueAfterNextWin = mCurrentRankValue + INCREMENT_AMOUNT;
		}
		if (currentRank == 1)
		{
			valueAfterNextWin = WIN_ON_RANK_1_AMOUNT;
		}
		if (mCurrentRank >= 20)
		{
			valueAfterNextWin = 51;
		}
		oneMoreWin = (valueAfterNextWin > 50);
		nextWinRankValue = GetRankBarValue(valueAfterNextWin);
		
		if (nextRankBarTween != null)
		{
			nextRankBarTween.Kill();			
		}
			
		nextRankBarTween = DOVirtual.Float(nextRankBar.Value, nextWinRankValue, rankBarTweenTime, delegate(float value)
		{
			nextRankBar.Value = value;
		}).SetUpdate(true);
		
		if (mFirstUpdate)
		{
			// Jumping both tweens past their 1.5 s duration shows the final values at once on the
			// first display.
			rankBarTween.Goto(5f);
			nextRankBarTween.Goto(5f);
		}
		
		mFirstUpdate = false;
	}
	#endregion
	
	#region Save File
	private void SaveGame()
	{	
		// Keys are the race prefix plus a field name; every mode handled here yields an empty
		// prefix, so only the race separates saves.
		SaveManager.SetInt(RankManager.GetRankPrefix(Game.gameMode, Game.currentRace) + "currentRank", mCurrentRank);
		SaveManager.SetInt(RankManager.GetRankPrefix(Game.gameMode, Game.currentRace) + "currentRankValue", mCurrentRankValue);
		SaveManager.SetInt(RankManager.GetRankPrefix(Game.gameMode, Game.currentRace) + "streakNum", mStreakNum);        
		SaveManager.SetInt(RankManager.GetRankPrefix(Game.gameMode, Game.currentRace) + "lastResultPlayerWon", mLastResultPlayerWon ? 1 : 0);

		SaveManager.SetInt(RankManager.GetRankPrefix(Game.gameMode, Game.currentRace) + "numWins", mNumWins);
		SaveManager.SetInt(RankManager.GetRankPrefix(Game.gameMode, Game.currentRace) + "numLosses", mNumLosses);
	}

	public void LoadGame()
	{
		// A missing key leaves rank 0, which triggers the starting defaults below.
		if (SaveManager.HasKey(RankManager.GetRankPrefix(Game.gameMode, Game.currentRace) + "currentRank"))
		{
			mCurrentRank = SaveManager.GetInt(RankManager.GetRankPrefix(Game.gameMode, Game.currentRace) + "currentRank", -1);
			mCurrentRank = mCurrentRank.AtLeast(1);
			mCurrentRankValue = SaveManager.GetInt(RankManager.GetRankPrefix(Game.gameMode, Game.currentRace) + "currentRankValue", -1);
			mStreakNum = SaveManager.GetInt(RankManager.GetRankPrefix(Game.gameMode, Game.currentRace) + "streakNum", -1);
			mLastResultPlayerWon = (SaveManager.GetInt(RankManager.GetRankPrefix(Game.gameMode, Game.currentRace) + "lastResultPlayerWon", -1) == 1);
		}
		else
		{
			mCurrentRank = 0;
		}

		if (mCurrentRank < 1)
		{
			mCurrentRank = 1;
			// A new save starts at rank 1 with value 35, bar at 0.85.
			mCurrentRankValue = 35;
			mStreakNum = 0;
			mLastResultPlayerWon = true;
		}
		
		if (SaveManager.HasKey(RankManager.GetRankPrefix(Game.gameMode, Game.currentRace) + "numWins"))
		{
			mNumWins = SaveManager.GetInt(RankManager.GetRankPrefix(Game.gameMode, Game.currentRace) + "numWins", -1);
			mNumLosses = SaveManager.GetInt(RankManager.GetRankPrefix(Game.gameMode, Game.currentRace) + "numLosses", -1);
		}
		else
		{
			mNumWins = 0;
			mNumLosses = 0;
		}
		
		UpdateRankBar();
	}
	
	/// <summary>
	/// Counters are not touched and nothing is saved here; stored values stay until the next
	/// SaveGame.
	/// </summary>
	public void Reset()
	{
		mCurrentRank = 1;
		mCurrentRankValue = 0;
		mStreakNum = 0;
		mLastResultPlayerWon = true;
		
		UpdateRankBar();
	}
	#endregion
	
	/// <summary>
	/// The first call builds the tips and reshuffles. Heads of the queue already marked 'y' are
	/// dropped until an unseen tip is found, which is marked 'y' and returned. Its index stays at
	/// the head, so the next call drops it. An emptied queue triggers a reshuffle and a retry.
	/// </summary>
	public static string GetNextScrollTip()
	{
		if (!initialized)
		{
			CreateScrollTipList();
			initialized = true;
		   	return ReshuffleTips(); 
		}
		
		if (tipListInts.Count < 1)
		{
			return ReshuffleTips();
		}
		int tipIndex = tipListInts.First();
		while (mScrollsFound[tipIndex] != 'n' && tipListInts.Count > 0)
		{
			tipListInts.RemoveAt(0);
			if (tipListInts.Count < 1)
			{
				return ReshuffleTips();
			}
			tipIndex = tipListInts.First();
		}
		
		if (tipListInts.Count > 0)
		{
			mScrollsFound = mScrollsFound.Remove(tipIndex, 1).Insert(tipIndex, "y");
			return tipList[tipIndex];
		}

		return ReshuffleTips(); 
	}
	
	/// <summary>
	/// Marks every tip unseen, refills the index queue, then recurses into GetNextScrollTip to pick
	/// one.
	/// </summary>
	private static string ReshuffleTips()
	{
		mScrollsFound = string.Empty;
		while (mScrollsFound.Length < tipList.Count)
		{
			mScrollsFound += "n";
		}
		CreateTipListInts();
		return GetNextScrollTip();
	}
	
	
	/// <summary>
	/// Changes only the rank; the rank value and streak are kept, then shown and saved.
	/// </summary>
	public void SetRank(int newRank)
	{
		mCurrentRank = newRank;
		UpdateRankBar();
		SaveGame();
	}
	
	public static void CreateScrollTipList()
	{
		tipList = new List<string>();
		tipListInts = new List<int>();

		tipList.Add("You can discard cards for the resource indicated below them by right-clicking on them.");
		tipList.Add("Unlock new races by playing games. Check your progress on the Unlocks Screen in the main menu.");
		tipList.Add("There are many new cards to unlock. Check out your collection on the Unlocks Screen in the main menu.");
		tipList.Add("Your rank with each race determines the game difficulty. Your XP level allows you to unlock new cards and features.");
		tipList.Add("Weekly Challenge mode generates a new card pool every Saturday. Set the high score with this week's cards!");
		tipList.Add("Join our community on discord! Submit card ideas, discuss strategy, playtest and more. (Link on Unlocks Screen)");
		tipList.Add("Submit bug reports and feedback to feedback@gamestudio.example");
		tipList.Add("Drawing cards is crucial to success! Be careful not to upgrade your Water Worlds unless you have another way to draw more cards.");
		tipList.Add("Your Rank determines the game difficulty and rises and falls as you win or lose.\nYour XP level gives you access to unlockables." +
			        "Gain XP by finishing games and completing quests.");
		
		CreateTipListInts();
	}
	
	/// <summary>
	/// Appends every tip index and lets Shuffle set their order.
	/// </summary>
	public static void CreateTipListInts()
	{
		for (int i = 0; i < tipList.Count; i++)
		{
			tipListInts.Add(i);	
		}
		tipListInts.Shuffle();
	}
	
	/// <summary>
	/// Ranks 1 to 3 show a fixed popup that runs the callback when dismissed. Other ranks may show
	/// a one-time placement prompt for Human players at rank 10 or below with at least 5 Ranked
	/// games and a win rate of at least 0.75. Otherwise the callback runs at once.
	/// </summary>
	public static void ShowRankTip(Action callback)
	{
		int rank = RankManager.Instance.mCurrentRank;

		switch(rank)
		{
		case 1:
			PopupManager.Instance.ShowPopupOneButton(string.Format("Remember Caretaker, your mission is to settle {0} colonists in {1} rounds.\n\nTIP: You can discard a card for the resource shown below by right clicking on it.",  Game.Instance.playerScoreGoal, Game.Instance.finalRound), callback);
			break;
		
		case 2:
			PopupManager.Instance.ShowPopupOneButton("You now have an optional goal at the right side of the screen. Complete the requirement to gain a reward!", callback);
			break;
			
		case 3:
			PopupManager.Instance.ShowPopupOneButton("There are several advanced alien races to unlock and play! Check your progress on the Unlock screen on the main menu.", callback);
			break;
		
		default:
			if (!SaveManager.GetBool("hasShownPlacementMatchPrompt", false))
			{
				if (Game.currentRace == RaceType.Human && RankManager.Instance.currentRank <= 10 && RankManager.GetNumGames(GameMode.Ranked, RaceType.Human) >= 5
					&& RankManager.GetWinRate(GameMode.Ranked, RaceType.Human) >= 0.75f)
				{
					PopupManager.Instance.ShowPopupOneButton(
						"If you would like to increase the challenge level quicker, you can do a Placment Match from the Options screen on the main menu.", callback);
						// The saved flag ensures the prompt appears only once across sessions.
						SaveManager.SetBool("hasShownPlacementMatchPrompt", true);
					return;
				}
			}	
			callback();
			break;
		}
	}
	
	/// <summary>
	/// Human yields an empty prefix and other races "_" plus the race name; the mode adds nothing
	/// in any shown case.
	/// </summary>
	public static string GetRankPrefix(GameMode mode, RaceType rType)
	{
		string prefix = string.Empty;
		switch (mode)
		{
		case GameMode.IzuMode:	
			break;
			
		case GameMode.Ranked:
		case GameMode.PlacementMatch:
			prefix = string.Empty;
			break;
		}
		
		if (rType == RaceType.Human)
		{
		}
		else
		{
			prefix += "_" + rType.ToString();
		}
		
		return prefix;
	}

	public static int GetWinsTotal(GameMode mode = GameMode.Ranked)
	{
		int numWins = 0;
		foreach (RaceType race in RaceManager.GetAllRaceTypes())
		{
			numWins += RankManager.GetNumWins(mode, race);
		}
		
		return numWins;
	}
	
	/// <summary>
	/// Only unlocked races count; a race with no saved rank counts as 1.
	/// </summary>
	public static int GetRankTotal(GameMode mode)
	{
		int numRanks = 0;
		foreach (RaceType race in RaceManager.GetAllRaceTypes())
		{
			if (!UnlockManager.IsUnlocked(UnlockManager.GetUnlockTypeForRace(race)))
			{
				continue;
			}
			numRanks += RankManager.GetRank(mode, race);
		}
		
		return numRanks;
	}
	
	public static int GetRank(GameMode mode, RaceType rType = RaceType.Human)
	{
		return SaveManager.GetInt(RankManager.GetRankPrefix(mode, rType) + "currentRank", 1);
	}
	
	public static int GetNumWins(GameMode mode, RaceType rType = RaceType.Human)
	{
		return SaveManager.GetInt(RankManager.GetRankPrefix(mode, rType) + "numWins", 0);
	}
	
	public static int GetNumGames(GameMode mode, RaceType rType = RaceType.Human)
	{
		return SaveManager.GetInt(RankManager.GetRankPrefix(mode, rType) + "numWins", 0) + SaveManager.GetInt(RankManager.GetRankPrefix(mode, rType) + "numLosses", 0);
	}
	
	/// <summary>
	/// Wins over wins plus losses, both read from the save: 6 wins in 8 games gives 0.75.
	/// </summary>
	public static float GetWinRate(GameMode mode, RaceType rType = RaceType.Human)
	{
		return ((float)GetNumWins(mode, rType) / (float)GetNumGames(mode, rType));
	}
}
