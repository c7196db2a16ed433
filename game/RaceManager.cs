/*
 * Knows the races: their names, homeworlds and goal card pools, and which race unlocks next.
 * Also makes the weekly challenge (Izu mode): each week gets its own homeworld, player cards and
 * goal cards, drawn from a random generator seeded with the week, and saved under "weekly" keys.
 * In Izu mode the homeworld and goal pool of every race are the week's.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class RaceManager
{
	const int WEEKLY_PLAYER_CARDS = 20;
	const int WEEKLY_GOAL_CARDS = 3;

	public static List<RaceType> GetAllRaceTypes()
	{
		return new List<RaceType> { RaceType.Human, RaceType.Formids, RaceType.RakThun, RaceType.Yon, RaceType.Kuldas, RaceType.Therlunai, RaceType.Void };
	}

	public static string GetRaceName(RaceType race)
	{
		switch (race) {
			case RaceType.RakThun: return "Rak'Thun";
			default: return race.ToString();
		}
	}

	/// <summary>
	/// The first race, in unlock order, that is still locked; None once all are unlocked.
	/// </summary>
	public static RaceType GetNextUnlockableRace()
	{
		foreach (RaceType race in GetAllRaceTypes()) {
			if (!UnlockManager.IsUnlocked(race))
				return race;
		}
		return RaceType.None;
	}

	/// <summary>
	/// Homeworlds whose card is unlocked; in Izu mode the week's homeworld.
	/// </summary>
	public static List<CardType> GetAllHomeworldsForRace(RaceType race)
	{
		if (Game.gameMode == GameMode.IzuMode)
			return new List<CardType> { GetWeeklyHomeworld() };
		return HomeworldsForRace(race).Where(x => UnlockManager.IsUnlocked(x)).ToList();
	}

	static List<CardType> HomeworldsForRace(RaceType race)
	{
		switch (race) {
			case RaceType.Human: return new List<CardType> { CardType.Novalis, CardType.Carthagos, CardType.Minos, CardType.Sirius };
			case RaceType.Formids: return new List<CardType> { CardType.Formicary };
			case RaceType.RakThun: return new List<CardType> { CardType.Reptilius };
			case RaceType.Yon: return new List<CardType> { CardType.YangTi };
			case RaceType.Kuldas: return new List<CardType> { CardType.Kuldar };
			case RaceType.Therlunai: return new List<CardType> { CardType.Tarova };
			case RaceType.Void: return new List<CardType> { CardType.Origin };
			default: return new List<CardType>();
		}
	}

	/// <summary>
	/// The cards that goals of this race give, those whose card is unlocked; in Izu mode the week's.
	/// </summary>
	public static List<CardType> GetGoalPoolForRace(RaceType race, bool shuffle = true)
	{
		List<CardType> pool = (Game.gameMode == GameMode.IzuMode) ? GetWeeklyGoalCards() : GoalPoolForRace(race).Where(x => UnlockManager.IsUnlocked(x)).ToList();
		if (shuffle)
			Helpers.Shuffle(pool);
		return pool;
	}

	static List<CardType> GoalPoolForRace(RaceType race)
	{
		switch (race) {
			case RaceType.Human: return new List<CardType> { CardType.Metropolis, CardType.TerraformWorld };
			case RaceType.Formids: return new List<CardType> { CardType.HiveTower, CardType.CloudCity, CardType.BioPlatform };
			case RaceType.RakThun: return new List<CardType> { CardType.TempleOfDiscovery, CardType.TempleOfLife, CardType.TempleOfKnowledge };
			case RaceType.Yon: return new List<CardType> { CardType.JiShrine, CardType.HuShrine, CardType.TaoShrine };
			case RaceType.Kuldas: return new List<CardType> { CardType.IonCannon, CardType.GalacticLibrary, CardType.UtopiaColony };
			case RaceType.Therlunai: return new List<CardType> { CardType.CarefulScrapbots, CardType.DecrepitBoostDepot, CardType.NomadicTribe };
			case RaceType.Void: return new List<CardType> { CardType.SchematicDatabase, CardType.MatterCollector, CardType.SensitiveServerFarm };
			default: return new List<CardType>();
		}
	}

	/// <summary>
	/// A random player card built on the given kind of sector (None: any card).
	/// </summary>
	public static CardType GetRandomCard(CardType foundation, bool mustBeUnlocked = true)
	{
		List<CardType> cards = Card.GetAllPlayerCards(mustBeUnlocked, false, true);
		if (foundation != CardType.None)
			cards.RemoveAll(x => Card.GetFoundationCategory(x) != foundation);
		return cards.RandomElement();
	}

	public static string GetWeekString(int weeksBack = 0)
	{
		DateTime day = DateTime.Now.AddDays(-7 * weeksBack);
		return string.Format("{0}W{1}", ISOWeek.GetYear(day), ISOWeek.GetWeekOfYear(day));
	}

	public static string GetLastWeekString()
	{
		return GetWeekString(1);
	}

	/// <summary>
	/// Makes the week's pool when the saved one is from another week, or when forced.
	/// </summary>
	public static void GenerateWeeklyCards(bool force)
	{
		string week = GetWeekString();
		if (!force && SaveManager.GetString("weeklyWeek") == week)
			return;

		var random = new Random(ISOWeek.GetYear(DateTime.Now) * 100 + ISOWeek.GetWeekOfYear(DateTime.Now));
		List<CardType> homeworlds = GetAllRaceTypes().SelectMany(HomeworldsForRace).ToList();
		List<CardType> playerCards = Card.GetAllPlayerCards(false, false, true).OrderBy(x => random.Next()).Take(WEEKLY_PLAYER_CARDS).ToList();
		List<CardType> goalCards = GetAllRaceTypes().SelectMany(GoalPoolForRace).OrderBy(x => random.Next()).Take(WEEKLY_GOAL_CARDS).ToList();

		SaveManager.SetInt("weeklyHomeworld", (int)homeworlds[random.Next(homeworlds.Count)]);
		SaveManager.SetString("weeklyPlayerCards", string.Join(",", playerCards.Select(x => (int)x)));
		SaveManager.SetString("weeklyGoalCards", string.Join(",", goalCards.Select(x => (int)x)));
		SaveManager.SetString("weeklyWeek", week);
	}

	public static CardType GetWeeklyHomeworld()
	{
		GenerateWeeklyCards(false);
		return (CardType)SaveManager.GetInt("weeklyHomeworld", (int)CardType.Novalis);
	}

	public static RaceType GetWeeklyRace()
	{
		return GetAllRaceTypes().First(x => HomeworldsForRace(x).Contains(GetWeeklyHomeworld()));
	}

	public static List<CardType> GetWeeklyPlayerCards()
	{
		return GetWeeklyList("weeklyPlayerCards");
	}

	public static List<CardType> GetWeeklyGoalCards()
	{
		return GetWeeklyList("weeklyGoalCards");
	}

	static List<CardType> GetWeeklyList(string key)
	{
		GenerateWeeklyCards(false);
		return SaveManager.GetString(key).Split(',').Select(x => (CardType)int.Parse(x)).ToList();
	}
}
