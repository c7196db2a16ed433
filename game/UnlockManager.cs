/*
 * Decides what the player has unlocked and what comes next. Levels map to unlocks through a fixed
 * table, an ordered list covers unlocks past that table, and races unlock by games played. Unlock
 * state is saved in SaveManager under "IsUnlocked_" keys and cached in the static locked and
 * unlocked lists, which Init rebuilds and IsUnlocked fills on demand. Unlock writes only to the
 * save, so the lists show a new unlock only after Init runs again. The class also keeps the active
 * quests as a saved comma-separated string and supplies display text for unlocks and quests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnlockManager : MonoBehaviour
{
	/// <summary>
	/// Each level from 2 to 21 maps to exactly one unlock. Level 1 and anything above 21 return
	/// None, which the scanning methods below read as "nothing at this level".
	/// </summary>
	private static UnlockType GetUnlockTypeForLevel(int level)
	{
		if (level == 2)
		{
			return UnlockType.Homeworld1; // minos
		}
		if (level == 3)
		{
			return UnlockType.DeepSpace1; // infested colony
		}
		if (level == 4)
		{
			return UnlockType.Homeworld2; // sirius
		}
		if (level == 5)
		{
			return UnlockType.IzuMode; // Izu Mode
		}
		if (level == 6)
		{
			return UnlockType.PlayerCard6; // asteroid refinery
		}
		if (level == 7)
		{
			return UnlockType.PlayerCard1; // wormhole
		}
		if (level == 8)
		{
			return UnlockType.FtlEvent1; // alien
		}
		if (level == 9)
		{
			return UnlockType.DeepSpace2; // nova gate
		}
		if (level == 10)
		{
			return UnlockType.FtlEvent2; // Merchant
		}
		if (level == 11)
		{
			return UnlockType.BaseGoalPool1; // Terraform World
		}
		if (level == 12)
		{
			return UnlockType.PlayerCard2; // underseaStation
		}
		if (level == 13)
		{
			return UnlockType.PlayerCard3; // barracks
		}
		if (level == 14)
		{
			return UnlockType.PlayerCard4; // fission reactor
		}
		if (level == 15)
		{
			return UnlockType.PlayerCard5; // isolation pod
		}
		if (level == 16)
		{
			return UnlockType.DeepSpace3; // Mind Worms
		}
		if (level == 17)
		{
			return UnlockType.PlayerCard7; // Sentient Fungus
		}
		if (level == 18)
		{
			return UnlockType.PlayerCard8; // Proto Formids
		}
		if (level == 19)
		{
			return UnlockType.PlayerCard9; // Arazoa Outpost
		}
		if (level == 20)
		{
			return UnlockType.PlayerCard10; // Particle Sampler
		}
		if (level == 21)
		{
			return UnlockType.DeepSpace4; // Shifting Vista
		}
		return UnlockType.None;
	}

	/// <summary>
	/// Unlocks handed out after the level table runs out, in list order, by GetNextHighLevelUnlock.
	/// A new list is built on each call, so changes a caller makes to it do not last.
	/// </summary>
	public static List<UnlockType> HighLevelUnlocks()
	{
		var results = new List<UnlockType>() {
			UnlockType.FtlEvent3,
			UnlockType.PlayerCard11,
			UnlockType.PlayerCard12,
			UnlockType.UnlockCard13,
			UnlockType.UnlockCard14,
			UnlockType.UnlockCard15,
			UnlockType.UnlockCard16,
			UnlockType.UnlockCard17,
			UnlockType.UnlockCard18,
		};
		return results;
	}

	/// <summary>
	/// Races, modes and FTL events return CardType.None here, which other methods use to tell card
	/// unlocks apart from the rest.
	/// </summary>
	public static CardType GetCardTypeForUnlock(UnlockType uType)
	{
		switch (uType)
		{
			case UnlockType.PlayerCard1:
				return CardType.Wormhole;
			case UnlockType.PlayerCard2:
				return CardType.UnderseaStation;
			case UnlockType.PlayerCard3:
				return CardType.Barracks;
			case UnlockType.PlayerCard4:
				return CardType.FissionReactor;
			case UnlockType.PlayerCard5:
				return CardType.IsolationPod;
			case UnlockType.PlayerCard6:
				return CardType.AsteroidRefinery;
			case UnlockType.PlayerCard7:
				return CardType.SentientFungus;
			case UnlockType.PlayerCard8:
				return CardType.ProtoFormids;
			case UnlockType.PlayerCard9:
				return CardType.ArazoaOutpost;
			case UnlockType.PlayerCard10:
				return CardType.ParticleSampler;
			case UnlockType.PlayerCard11:
				return CardType.FusionDriveCenter;
			case UnlockType.PlayerCard12:
				return CardType.ArazoaArchives;
			case UnlockType.Homeworld1:
				return CardType.Minos;
			case UnlockType.Homeworld2:
				return CardType.Sirius;
			case UnlockType.DeepSpace1:
				return CardType.InfestedColony;
			case UnlockType.DeepSpace2:
				return CardType.NovaGate;
			case UnlockType.DeepSpace3:
				return CardType.MindWorms;
			case UnlockType.DeepSpace4:
				return CardType.ShiftingVista;
			case UnlockType.BaseGoalPool1:
				return CardType.TerraformWorld;
			case UnlockType.UnlockCard13:
				return CardType.MirrorAnomaly;
			case UnlockType.UnlockCard14:
				return CardType.StimTrialDepot;
			case UnlockType.UnlockCard15:
				return CardType.StarCantina;
			case UnlockType.UnlockCard16:
				return CardType.Arboretum;
			case UnlockType.UnlockCard17:
				return CardType.StripMine;
			case UnlockType.UnlockCard18:
				return CardType.HabitatFactory;
		}
		return CardType.None;
	}

	/// <summary>
	/// Only the three FtlEvent unlocks map to an event; every other type gives FTLEventType.None.
	/// </summary>
	public static FTLEventType GetFtlTypeForUnlock(UnlockType uType)
	{
		switch (uType)
		{
			case UnlockType.FtlEvent1:
				return FTLEventType.Alien;
			case UnlockType.FtlEvent2:
				return FTLEventType.Merchant;
			case UnlockType.FtlEvent3:
				return FTLEventType.Nebula;
		}
		return FTLEventType.None;
	}

	public static UnlockType GetUnlockTypeForRace(RaceType rType)
	{
		switch (rType)
		{
			case RaceType.Formids:
				return UnlockType.Race1;
			case RaceType.RakThun:
				return UnlockType.Race2;
			case RaceType.Yon:
				return UnlockType.Race3;
			case RaceType.Kuldas:
				return UnlockType.Race4;
			case RaceType.Therlunai:
				return UnlockType.Race5;
			case RaceType.Void:
				return UnlockType.Race6;
		}
		return UnlockType.None;
	}

	/// <summary>
	/// CheckForRaceUnlock compares this count with both the saved games counter and the current
	/// rank. A race with no entry needs 0 games.
	/// </summary>
	public static int GetUnlockGamesRequiredForRace(RaceType rType)
	{
		switch (rType)
		{
			case RaceType.Formids:
				return 10;
			case RaceType.RakThun:
				return 15;
			case RaceType.Yon:
				return 20;
			case RaceType.Kuldas:
				return 25;
			case RaceType.Therlunai:
				return 25;
			case RaceType.Void:
				return 25;
		}
		return 0;
	}

	/// <summary>
	/// Only the race RaceManager offers next can unlock. Example for the Formids, who need 10
	/// games: a saved total of 10 or more unlocks them at once. Otherwise, a rank of 10 or more in
	/// the current mode and race after a won game unlocks them only when allowInstantUnlock is
	/// true. In every other case None comes back.
	/// </summary>
	internal static UnlockType CheckForRaceUnlock(bool allowInstantUnlock)
	{
		if (RaceManager.GetNextUnlockableRace() == RaceType.None)
			return UnlockType.None;

		var race = RaceManager.GetNextUnlockableRace();
		var gamesNeededToUnlock = GetUnlockGamesRequiredForRace(race);
		// Unlock sets this counter back to 0 after every race unlock, so each race is counted from
		// the one before it.
		if (SaveManager.GetInt("raceUnlocksGamesTotal", 0) >= gamesNeededToUnlock)
		{
			return Unlock(GetUnlockTypeForRace(race));
		}
		else if (RankManager.GetRank(Game.gameMode, Game.currentRace) >= gamesNeededToUnlock && RankManager.Instance.lastResultPlayerWon)
		{
			if (allowInstantUnlock)
			{
				return Unlock(GetUnlockTypeForRace(race));
			}
		}
		return UnlockType.None;
	}

	/// <summary>
	/// Card unlocks get the title of their card plus a suffix chosen from the enum name. For
	/// example, Homeworld1 gives the title of CardType.Minos followed by " - Homeworld".
	/// BaseGoalPool1 matches no suffix, so it gets the bare title.
	/// </summary>
	internal static string GetUnlockTitleText(UnlockType uType)
	{
		if (GetCardTypeForUnlock(uType) != CardType.None)
		{
			var result = Card.GetTitleText(GetCardTypeForUnlock(uType));
			if (uType.ToString().Contains("DeepSpace"))
			{
				result += " - Deep Space";
			}
			if (uType.ToString().Contains("PlayerCard"))
			{
				result += " - Player Card";
			}
			if (uType.ToString().Contains("Homeworld"))
			{
				result += " - Homeworld";
			}
			return result;
		}
		switch (uType)
		{
			case UnlockType.Race1:
				return "New Race - The Formids! (select on Main Menu)";
			case UnlockType.Race2:
				return "New Race - The Rak'Thun! (select on Main Menu)";
			case UnlockType.Race3:
				return "New Race - The Yon! (select on Main Menu)";
			case UnlockType.Race4:
				return "New Race - The Kuldas! (select on Main Menu)";
			case UnlockType.Race5:
				return "New Race - The Therlunai! (select on Main Menu)";
			case UnlockType.Race6:
				return "New Race - The Void! (select on Main Menu)";
			case UnlockType.IzuMode:
				return "New Mode: Weekly Challenge";
			case UnlockType.FtlEvent1:
				return "Alien - A new event that can happen in deep space.";
			case UnlockType.FtlEvent2:
				return "Merchant - A new event that can happen in deep space.";
			case UnlockType.FtlEvent3:
				return "Nebula - A new event that can happen in deep space.";
		}
		// This fallback names the saved last unlock, not uType.
		return "Unlocked: " + GetLastUnlocked().ToString();
	}

	/// <summary>
	/// Only some unlocks have a description; the rest, including most player cards, get an empty
	/// string.
	/// </summary>
	internal static string GetUnlockDescText(UnlockType uType)
	{
		switch (uType)
		{
			case UnlockType.Homeworld1:
				return "A fertile, unassuming and homogenous grass-covered world scattered with oxygen-spewing vents. Go forth and multiply!";
			case UnlockType.Homeworld2:
				return "Caves filled with strange humming crystals characterize this world. They may prove fruitful for scientific research.";
			case UnlockType.DeepSpace1:
				return "An abandoned habitable world infested with a hostile alien species. Pity if something were to happen to them.";
			case UnlockType.DeepSpace2:
				return "An abandoned energy relay that uses the power of a dying star to slingshot ships around local space.";
			case UnlockType.BaseGoalPool1:
				return "Humans are adaptable to many habitats. Which is another way of saying they don't mind making 'adjustments'";

			case UnlockType.Race1:
				return "The industrious Formids resemble giant ants. They excel at building tall structures!";
			case UnlockType.Race2:
				return "The fanatical Rak'Thun resemble bipedal reptiles. They excel at exploration and discovery!";
			case UnlockType.Race3:
				return "The monk-like Yon resemble ornately dressed mantids. They excel at balance and control!";
			case UnlockType.Race4:
				return "The noble Kuldas resemble stern bipedal elephants. They excel at settlement and bursts of power!";
			case UnlockType.Race5:
				return "The resilient Therlunai resemble humanoid vagabond lynx. They excel at adaptation and survival!";
			case UnlockType.Race6:
				return "The unfeeling Void are a race of hyperintelligent computers. They excel at destruction.";

			case UnlockType.IzuMode:
				return "A randomized card pool and homeworld is chosen each week. How high can you score? (access from Main Menu)";
			case UnlockType.DeepSpace3:
				return "Where am I? Who am I? What are these?";
			case UnlockType.DeepSpace4:
				return "A shifting oasis in space rife with endless possibiilty.";
		}
		return string.Empty;
	}

	/// <summary>
	/// Only races have their own icon; every other unlock shows the "question" sprite.
	/// </summary>
	internal static Sprite GetUnlockSprite(UnlockType uType)
	{
		switch (uType)
		{
			case UnlockType.Race1:
				return Helpers.GetSprite("alien-skull");
			case UnlockType.Race2:
				return Helpers.GetSprite("croc-jaws");
			case UnlockType.Race3:
				return Helpers.GetSprite("praying-mantis");
			case UnlockType.Race4:
				return Helpers.GetSprite("elephant-head");
			case UnlockType.Race5:
				return Helpers.GetSprite("lynx-head");
			case UnlockType.Race6:
				return Helpers.GetSprite("cyber-eye");
		}
		return Helpers.GetSprite("question");
	}

	/// <summary>
	/// Caches of unlock state. allUnlockables stays empty until Init runs, so methods that loop
	/// over it do nothing before then.
	/// </summary>
	public static List<UnlockType> allUnlockables = new List<UnlockType>();
	public static List<UnlockType> lockedUnlockables = new List<UnlockType>();
	public static List<UnlockType> unlockedUnlockables = new List<UnlockType>();

	/// <summary>
	/// NextLevelRequirment reads this list using the current level as the index.
	/// </summary>
	public static List<int> experienceNeeded = new List<int>() { 275, 300, 325, 400, 425, 450, 475, 500, 550, 600, 650, 700, 750, 800, 850, 900, 950, 1000, };

	/// <summary>
	/// The lists are cleared first, so each IsUnlocked call below misses the cache, reads the
	/// "IsUnlocked_" key and adds the type to one of the lists itself. The Contains checks keep
	/// duplicates out.
	/// </summary>
	public static void Init()
	{
		allUnlockables.Clear();
		lockedUnlockables.Clear();
		unlockedUnlockables.Clear();

		foreach(UnlockType type in System.Enum.GetValues(typeof(UnlockType)))
		{
			if (type == UnlockType.None)
				continue;

			allUnlockables.Add(type);
			if (IsUnlocked(type))
			{
				if (!unlockedUnlockables.Contains(type))
				{
					unlockedUnlockables.Add(type);
				}
			}
			else
			{
				if (!lockedUnlockables.Contains(type))
				{
					lockedUnlockables.Add(type);
				}
			}
		}
	}

	/// <summary>
	/// Scans levels 1 to 100 and keeps the highest one that has an unlock. unlock is not reassigned
	/// inside the loop, so the scan covers all 100 levels. With the current table the result is 21.
	/// </summary>
	public static int GetMaxUnlockLevel()
	{
		var level = 0;
		var maxLevel = 0;
		var unlock = UnlockType.None;
		while (unlock == UnlockType.None && level < 100)
		{
			level++;
			if (GetUnlockTypeForLevel(level) != UnlockType.None)
				maxLevel = level;
		}
		return maxLevel;
	}

	/// <summary>
	/// Returns the first still-locked entry in HighLevelUnlocks order, or None once all of them are
	/// unlocked.
	/// </summary>
	public static UnlockType GetNextHighLevelUnlock()
	{
		foreach(UnlockType uType in HighLevelUnlocks())
		{
			if (!IsUnlocked(uType))
				return uType;
		}
		return UnlockType.None;
	}

	/// <summary>
	/// Returns the level at which the next unlock arrives, or -1 if none is left. From level 20 up,
	/// the next level counts as long as a high-level unlock remains. Below 20 it scans up through
	/// the table; for example, at level 7 it returns 8 (FtlEvent1).
	/// </summary>
	public static int GetNextUnlockLevel()
	{
		var currentLevel = CurrentLevel();
		if (currentLevel >= 20)
		{
			if (GetNextHighLevelUnlock() != UnlockType.None)
				return currentLevel + 1;
			
			return -1;
		}

		var unlock = UnlockType.None;
		while (unlock == UnlockType.None && currentLevel < 100)
		{
			currentLevel++;
			unlock = GetUnlockTypeForLevel(currentLevel);
			if (unlock != UnlockType.None)
				return currentLevel;
		}
		return -1;
	}

	/// <summary>
	/// Walks down from level to 1 and returns the first mapped unlock that is still locked, so
	/// unlocks missed at earlier levels are granted later. Example: at level 5 with only Homeworld1
	/// still locked, levels 5, 4 and 3 are passed and level 2 returns Homeworld1. If all are
	/// unlocked, the loop ends on level 1, which maps to None. A level of 0 or less also gives
	/// None.
	/// </summary>
	public static UnlockType GetUnlockTypeForLevelOrBelow(int level)
	{
		var type = UnlockType.None;
		Helpers.StartWhileLoopCounter();
		while (level > 0 && Helpers.WhileLoopTick(true))
		{
			type = UnlockManager.GetUnlockTypeForLevel(level);
			if (type != UnlockType.None)
			{
				if (!IsUnlocked(type))
					return type;
			}
			level--;
		}
		return type;
	}

	/// <summary>
	/// Prefers an unclaimed level unlock and falls back to the next high-level unlock. Each lookup
	/// runs twice, once to test it and once to pass its result to Unlock.
	/// </summary>
	public static UnlockType UnlockTriggeredByLevelUp(int level)
	{
		if (GetUnlockTypeForLevelOrBelow(level) != UnlockType.None)
		{
			return Unlock(UnlockManager.GetUnlockTypeForLevelOrBelow(level));
		}
		else if (GetNextHighLevelUnlock() != UnlockType.None)
		{
			return Unlock(UnlockManager.GetNextHighLevelUnlock());
		}
		return UnlockType.None;
	}

	/// <summary>
	/// Scratch value for IsUnlocked, overwritten on every save lookup.
	/// </summary>
	private static bool isUnlockedInternal = false;

	/// <summary>
	/// Answers from the caches first and reads the save only on a miss, then caches that answer.
	/// Because Unlock writes only the save, a type cached as locked stays reported as locked until
	/// Init rebuilds the lists. None always counts as unlocked.
	/// </summary>
	public static bool IsUnlocked(UnlockType unlockType)
	{
		if (unlockType == UnlockType.None)
			return true;

		if (unlockedUnlockables.Contains(unlockType))
			return true;

		if (lockedUnlockables.Contains(unlockType))
			return false;

		isUnlockedInternal = SaveManager.GetBool("IsUnlocked_" + (int)unlockType, false);
		if (isUnlockedInternal && !unlockedUnlockables.Contains(unlockType))
		{
			unlockedUnlockables.Add(unlockType);
		}
		if (!isUnlockedInternal && !lockedUnlockables.Contains(unlockType))
		{
			lockedUnlockables.Add(unlockType);
		}
		return isUnlockedInternal;
	}


	/// <summary>
	/// The first unlock whose card matches decides the answer.
	/// </summary>
	public static bool IsUnlocked(CardType cardType)
	{
		foreach (UnlockType unlock in System.Enum.GetValues(typeof(UnlockType)))
		{
			if (UnlockManager.GetCardTypeForUnlock(unlock) == cardType)
				return UnlockManager.IsUnlocked(unlock);
		}

		// if there is no unlock mapped for the card, that means it's unlocked by default
		return true;
	}

	/// <summary>
	/// A race with no mapping gives UnlockType.None, which IsUnlocked treats as unlocked.
	/// </summary>
	public static bool IsUnlocked(RaceType rt)
	{
		return IsUnlocked(GetUnlockTypeForRace(rt));
	}

	public static bool IsUnlocked(FTLEventType fType)
	{
		foreach (UnlockType unlock in System.Enum.GetValues(typeof(UnlockType)))
		{
			if (GetFtlTypeForUnlock(unlock) == fType)
				return IsUnlocked(unlock);
		}

		// if there is no ftlType mapped for the unlock, that means it's unlocked by default
		return true;
	}

	/// <summary>
	/// RaceManager.GetAllRaceTypes decides which races are checked here.
	/// </summary>
	public static bool IsRaceUnlock(UnlockType type)
	{
		if (type == UnlockType.None)
			return false;

		foreach (RaceType rType in RaceManager.GetAllRaceTypes())
		{
			if (GetUnlockTypeForRace(rType) == type)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Types that are already unlocked, and None, return at once with nothing written. The return
	/// value is the type either way, so it cannot tell a new unlock from an old one. A new unlock
	/// sets its save flag and is recorded as the last unlock and as the showcase card. For non-card
	/// unlocks, both card keys store CardType.None.
	/// </summary>
	public static UnlockType Unlock(UnlockType unlockType)
	{
		if (IsUnlocked(unlockType) || unlockType == UnlockType.None)
			return unlockType;

		SaveManager.SetBool("IsUnlocked_" + (int)unlockType, true);
		SaveManager.SetInt("LastUnlocked", (int)unlockType);
		SaveManager.SetInt("LastUnlockedCard", (int)GetCardTypeForUnlock(unlockType));
		SaveManager.SetInt("ShowcaseCard", (int)GetCardTypeForUnlock(unlockType));
		if (IsRaceUnlock(unlockType))
		{
			// Restarts the race games counter, so the next race needs its full count of games.
			SaveManager.SetInt("raceUnlocksGamesTotal", 0);
		}

		if (unlockType == UnlockType.Race1)
		{
			AchievementManager.CheckAchivement(Achievement.UnlockARace);
		}

		if (unlockType == UnlockType.Race6)
		{
			AchievementManager.CheckAchivement(Achievement.UnlockAllRaces);
		}

		return unlockType;
	}

	/// <summary>
	/// With unset true, the showcase card is returned and its key is set to 0, so a later call
	/// returns CardType 0.
	/// </summary>
	public static CardType GetShowcaseCard(bool unset = false)
	{
		var result = SaveManager.GetInt("ShowcaseCard", 0);
		if (unset)
		{
			SaveManager.SetInt("ShowcaseCard", 0);
		}
		return (CardType)result;
	}

	public static CardType GetLastUnlockedCard()
	{
		var result = SaveManager.GetInt("LastUnlockedCard", 0);
		return (CardType)result;
	}

	public static UnlockType GetLastUnlocked()
	{
		var result = SaveManager.GetInt("LastUnlocked", 0);
		return (UnlockType)result;
	}

	/// <summary>
	/// The logged lists show only what Init or IsUnlocked has cached so far.
	/// </summary>
	internal static void PrintStatus()
	{
		var str = string.Empty;
		foreach (var unlock in unlockedUnlockables)
		{
			str += unlock.ToString() + ", ";
		}
		Debug.Log("Unlocked: " + str);

		str = string.Empty;
		foreach (var unlock in lockedUnlockables)
		{
			str += unlock.ToString() + ", ";
		}
		Debug.Log("Locked: " + str);
		Debug.Log("Last Unlocked Card: " + GetLastUnlockedCard().ToString());

		Debug.Log("Current Experience: " + CurrentExperience().ToString());
		Debug.Log("Current Level: " + CurrentLevel().ToString());
		Debug.Log("Max Unlock Level: " + GetMaxUnlockLevel().ToString());
	}

	/// <summary>
	/// Counts card unlocks in allUnlockables, so it returns 0 before Init has run.
	/// GetUnlockedCardNums below counts only the cached unlocked list.
	/// </summary>
	public static int GetUnlockableCardNums()
	{
		var result = 0;
		foreach (var unlock in allUnlockables)
		{
			if (GetCardTypeForUnlock(unlock) != CardType.None)
				result++;
		}
		return result;
	}

	public static int GetUnlockedCardNums()
	{
		var result = 0;
		foreach (var unlock in unlockedUnlockables)
		{
			if (GetCardTypeForUnlock(unlock) != CardType.None)
				result++;
		}
		return result;
	}

	/// <summary>
	/// The level is 1 when none has been saved.
	/// </summary>
	public static int CurrentLevel()
	{
		return SaveManager.GetInt("UnlockLevel", 1);
	}

	/// <summary>
	/// Level 1 needs experienceNeeded[1] = 300 and level 16 needs 950. From level 17 on, the last
	/// entry, 1000, is used for every level.
	/// </summary>
	public static int NextLevelRequirment()
	{
		if (CurrentLevel() < experienceNeeded.Count - 1)
			return experienceNeeded[CurrentLevel()];

		return experienceNeeded[experienceNeeded.Count - 1];
	}

	public static int ExperienceGained()
	{
		return SaveManager.GetInt("ExperienceGained", 0);
	}

	public static int CurrentExperience()
	{
		return SaveManager.GetInt("UnlockExperience", 0);
	}

	/// <summary>
	/// Init runs before the screen processes the game, so the caches include unlocks saved during
	/// the game.
	/// </summary>
	internal static void ProcessGameFinished()
	{
		var unlockScreen = Game.Instance.unlockScreen;
		unlockScreen.gameObject.SetActive(true);
		Init();
		unlockScreen.ProcessGameFinished();
	}

	/// <summary>
	/// Clears the saved flag for every type in allUnlockables, so Init must already have filled
	/// that list. fullReset also restarts level, experience, quests and the race counter. The Init
	/// at the end brings the caches back in line with the save.
	/// </summary>
	public static void ResetUnlocks(bool fullReset = false)
	{
		foreach (UnlockType unlock in allUnlockables)
		{
			SaveManager.SetBool("IsUnlocked_" + (int)unlock, false);
		}

		if (fullReset)
		{
			SaveManager.SetInt("LastUnlockedCard", 0);
			SaveManager.SetInt("NumGamesFinished", 0);
			SaveManager.SetInt("UnlockLevel", 1);
			SaveManager.SetInt("PreviousUnlockExperience", 0);
			SaveManager.SetInt("UnlockExperience", 0);
			SaveManager.SetString("CurrentQuests", string.Empty);
			SaveManager.SetInt("raceUnlocksGamesTotal", 0);
		}

		UnlockManager.Init();
		Debug.Log("Reset Unlocks");
	}

	/// <summary>
	/// The first Init fills allUnlockables so there is a list to loop over. The second is needed
	/// because the first cached the old locked state.
	/// </summary>
	public static void UnlockAll()
	{
		UnlockManager.Init();
		foreach (UnlockType unlock in allUnlockables)
		{
			SaveManager.SetBool("IsUnlocked_" + (int)unlock, true);
		}
		UnlockManager.Init();
		Debug.Log("Unlocked All");
	}

	/// <summary>
	/// Rebuilds the caches and always returns true.
	/// </summary>
	public static bool ShowExperienceBar()
	{
		Init();
		return true;
	}

	/// <summary>
	/// SaveQuestList leaves a trailing comma, so "3,5," splits into "3", "5" and an empty entry.
	/// Entries that fail to parse, or parse to 0, are dropped.
	/// </summary>
	public static List<QuestType> CurrentQuests()
	{
		var result = new List<QuestType>();
		var quests = SaveManager.GetString("CurrentQuests", string.Empty).Split(',');
		for(int i = 0; i < quests.Length; i++)
		{
			var num = 0;
			int.TryParse(quests[i], out num);
			if (num != 0)
				result.Add((QuestType)num);
		}
		return result;
	}

	/// <summary>
	/// Picks random quest types until one is neither active nor refused by CanPick. If
	/// Helpers.WhileLoopTick ends the loop first, the last pick is still added.
	/// </summary>
	public static void AddQuest()
	{
		var quests = CurrentQuests();
		bool exit = false;
		Helpers.StartWhileLoopCounter();
		QuestType newQuest = QuestType.None;
		while (!exit && Helpers.WhileLoopTick(true))
		{
			var availableQuests = new List<QuestType>();
			foreach (QuestType qt in System.Enum.GetValues(typeof(QuestType)))
			{
				if (qt != QuestType.None)
				{
					availableQuests.Add(qt);
				}
			}
			newQuest = availableQuests.RandomElement();
			exit = true;
			if (quests.Contains(newQuest))
				exit = false;
			if (!CanPick(newQuest))
				exit = false;
		}
		quests.Add(newQuest);

		SaveQuestList(quests);
	}

	static void SaveQuestList(List<QuestType> questTypes)
	{
		var result = string.Empty;
		foreach(var quest in questTypes)
		{
			result += ((int)quest) + ",";
		}

		SaveManager.SetString("CurrentQuests", result);
	}

	/// <summary>
	/// Race quests need their race unlocked, and RandomRace needs Race1 (the Formids). Every other
	/// quest can always be picked.
	/// </summary>
	public static bool CanPick(QuestType type)
	{
		switch(type)
		{
			case QuestType.RandomRace:
			case QuestType.WinFormids:
				if (UnlockManager.IsUnlocked(UnlockType.Race1))
					return true;
				return false;
			case QuestType.WinRakThun:
				if (UnlockManager.IsUnlocked(UnlockType.Race2))
					return true;
				return false;
			case QuestType.WinYon:
				if (UnlockManager.IsUnlocked(UnlockType.Race3))
					return true;
				return false;
			case QuestType.WinKuldas:
				if (UnlockManager.IsUnlocked(UnlockType.Race4))
					return true;
				return false;
		}
		return true;
	}

	/// <summary>
	/// Types not listed fall back to the enum name.
	/// </summary>
	public static string GetQuestTitle(QuestType type)
	{
		switch(type)
		{
			case QuestType.ExploreDeepSpace:
				return "To Boldly Go...";
			case QuestType.HaveColonists:
				return "Many Hands";
			case QuestType.HaveMilitary:
				return "Tough As Nails";
			case QuestType.WinHuman:
				return "Earth's Children";
			case QuestType.RandomRace:
				return "Let Fate Decide";
			case QuestType.WinFormids:
				return "Serve the Hive";
			case QuestType.WinKuldas:
				return "Tuskan Suns";
			case QuestType.WinRakThun:
				return "Reptile Rock";
			case QuestType.WinYon:
				return "Hither and Yon";
		}
		return type.ToString();
	}

	public static string GetQuestDesc(QuestType type)
	{
		switch (type)
		{
			case QuestType.ExploreDeepSpace:
				return "Explore an 8 Military sector";
			case QuestType.HaveColonists:
				return "Have 10 colonists";
			case QuestType.HaveMilitary:
				return "Have 10 Military";
			case QuestType.WinHuman:
				return "Win a game as Human";
			case QuestType.RandomRace:
				return "Play a game with a random race";
			case QuestType.WinFormids:
				return "Win a game as the Formids";
			case QuestType.WinRakThun:
				return "Win a game as the Rak'Thun";
			case QuestType.WinYon:
				return "Win a game as the Yon";
			case QuestType.WinKuldas:
				return "Win a game as the Kuldas";
		}
		return string.Empty;
	}

	/// <summary>
	/// The three listed goals give 90 or 100 points; every other quest gives 80.
	/// </summary>
	public static int GetQuestScore(QuestType type)
	{
		switch (type)
		{
			case QuestType.HaveColonists:
				return 90;
			case QuestType.HaveMilitary:
				return 100;
			case QuestType.ExploreDeepSpace:
				return 90;
		}
		return 80;
	}

	public static bool QuestActive(QuestType qt)
	{
		return CurrentQuests().Contains(qt);
	}

	/// <summary>
	/// Removes the first occurrence of the quest and rewrites the saved list.
	/// </summary>
	public static void QuestBonusAwarded(QuestType qt)
	{
		var quests = CurrentQuests();
		quests.Remove(qt);
		SaveQuestList(quests);
	}

    /// <summary>
    /// Records quests whose condition has fired, so each reminder shows only once. Nothing in this
    /// class clears the list.
    /// </summary>
    public static List<QuestType> questConditionsMet = new List<QuestType>();
    public static void ConditionMet(QuestType qt)
    {
        if (!questConditionsMet.Contains(qt))
        {
            Game.Instance.ShowReminderText(string.Format("Complete - {0}", UnlockManager.GetQuestDesc(qt)), 20.0f);
            questConditionsMet.Add(qt);
        }
    }
}
