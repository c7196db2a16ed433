// The rules that the game's own classes let run (rank changes, goals, generation values,
// costs, race unlocks, the weekly pool), through the game's own code.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests set the static Game mode and race directly; these statics outlive the test instance,
/// so the explicit Dispose resets them and goalProgress before the harness cleanup.
/// </summary>
public class RuleTests : Harness, IDisposable
{
	public RuleTests() => (Game.gameMode, Game.currentRace) = (GameMode.Ranked, RaceType.Human);

	void IDisposable.Dispose()
	{
		(Game.gameMode, Game.currentRace, Goal.goalProgress) = (GameMode.Ranked, RaceType.Void, 0);
		// Calls the harness Dispose, which xUnit no longer reaches on its own once this explicit
		// implementation handles IDisposable.
		Dispose();
	}

	/// <summary>
	/// Tracing the Yon row: W 21, W 22, streak 2 gives +2 for 24 and 26, streak 4 gives +3 for 29,
	/// then losses go 28, 27 and 25.
	/// </summary>
	[Theory]
	[InlineData(RaceType.Human, 1, true, "LWLWW", "1,2,1,2,3")]  // rank 1 never drops; ranks 1-2 move one a game
	[InlineData(RaceType.Human, 5, false, "WWWLLLL", "5,5,6,6,6,6,5")]  // +-12 and a growing streak bonus, 50 a rank
	[InlineData(RaceType.Yon, 20, false, "WWWWWLLL", "21,22,24,26,29,28,27,25")]  // 20+: one a game, two from streak 2, three from 4
	public void RankMovesWithResultsAndStreaks(RaceType race, int rank, bool lastWon, string results, string ranks)
	{
		Game.currentRace = race;
		string prefix = RankManager.GetRankPrefix(GameMode.Ranked, race);
		// All four prefixed keys are seeded to a known start; lastResultPlayerWon decides whether
		// the first result continues a streak or breaks it.
		SaveManager.SetInt(prefix + "currentRank", rank);
		SaveManager.SetInt(prefix + "currentRankValue", 0);
		SaveManager.SetInt(prefix + "streakNum", 0);
		SaveManager.SetInt(prefix + "lastResultPlayerWon", lastWon ? 1 : 0);
		var manager = RankManager.Instance;
		// ProcessResult runs once per character and the rank after each is collected, so the
		// string lists one rank per game.
		Assert.Equal(ranks, string.Join(",", results.Select(r => { manager.ProcessResult(r == 'W'); return manager.currentRank; })));
		Assert.Equal(manager.currentRank, RankManager.GetRank(GameMode.Ranked, race));
		// The saved win count must match the Ws in the results.
		Assert.Equal(results.Count(r => r == 'W'), RankManager.GetNumWins(GameMode.Ranked, race));
	}

	[Fact]
	public void GoalsDrawConditionsOneToEightSettleFromRoundTwoAndRewardsFromBags()
	{
		// The object is activated only after the component is disabled, so Game's Start and Update
		// do not run while Goal reads game.currentRound.
		var holder = new GameObject("Game");
		holder.SetActive(false);
		var game = holder.AddComponent<Game>();
		game.enabled = false;
		holder.SetActive(true);
		Assert.Equal(ConditionType.None, new Goal().conditionType);  // goals are off for Humans at rank 1
		Game.currentRace = RaceType.Formids;
		// The HiveTower in hand leaves CloudCity and BioPlatform as the only reward cards.
		CardManager.Instance.hand.Add(CardType.HiveTower);
		var pool = Enumerable.Range(1, 8).Select(i => (ConditionType)i).Where(c => c != ConditionType.Explore5Sectors).ToList();  // Explore5Sectors asks the board
		foreach (int round in new[] { 1, 2 })
		{
			game.currentRound = round;
			// A hundred draws per round should cover every allowed condition; Settle2Colonists may
			// only appear from round 2.
			var goals = Enumerable.Range(0, 100).Select(_ => new Goal(dontChooseConditionType: ConditionType.Explore5Sectors)).ToList();
			Assert.Equal(pool.Where(c => round > 1 || c != ConditionType.Settle2Colonists), goals.Select(g => g.conditionType).Distinct().OrderBy(c => c));
			Assert.All(goals, g => Assert.Contains(g.rewardCardType, new[] { CardType.CloudCity, CardType.BioPlatform }));  // the race's pool, not in hand
		}
		// Twelve resource rewards are drawn from a bag of four sets; some offset k from 0 to 3
		// must split the rest into chunks with no repeat, so each bag is used up before it
		// refills.
		var costs = Enumerable.Range(0, 12).Select(_ => new Goal(RewardType.Resources, CardType.None, ConditionType.Explore5Sectors)).Select(g => string.Join(" ", g.rewardResources.values)).ToList();
		Assert.Equal(new[] { "0 0 4 0 0", "0 6 0 0 0", "3 2 1 0 0", "8 0 0 0 0" }, costs.Distinct().OrderBy(c => c));
		Assert.Contains(Enumerable.Range(0, 4), k => costs.Skip(k).Chunk(4).All(bag => bag.Distinct().Count() == bag.Length));
		var goal = new Goal(RewardType.Resources, CardType.None, ConditionType.Explore5Sectors) { conditionType = ConditionType.Gain6Oxygen };
		(Goal.goalProgress, Goal.goalThreshhold) = (2, goal.GetConditionThreshold());
		Assert.EndsWith("(2/6)", goal.GetConditionText());
		Assert.False(goal.IsComplete());
		Goal.goalProgress = 6;
		Assert.True(goal.IsComplete());
		// This condition has a threshold of 1 and its text carries no progress count.
		goal.conditionType = ConditionType.ExploreIndicated3Sector;
		Assert.Equal(1, goal.GetConditionThreshold());
		Assert.DoesNotContain("(", goal.GetConditionText());
	}

	[Fact]
	public void GenerationValuesAndCostsFollowTheirTables()
	{
		int[] ranks = { 1, 2, 3, 4, 5, 9, 10, 14, 15, 20 };
		// Rounds fall by one a rank from 12 at rank 1 to 8 at rank 5, then 7 from rank 10 and 6
		// from 15.
		Assert.Equal(new[] { 12, 11, 10, 9, 8, 8, 7, 7, 6, 6 }, ranks.Select(GenerationValues.GetNumRounds));
		// The score goal does not rise steadily: 16 at rank 9, then 14 at rank 10.
		Assert.Equal(new[] { 8, 9, 10, 11, 12, 16, 14, 18, 16, 21 }, ranks.Select(GenerationValues.PlayerScoreGoal));
		Game.gameMode = GameMode.PlacementMatch;
		// A placement match lasts 6 rounds at rank 1, not 12.
		Assert.Equal(6, GenerationValues.GetNumRounds(1));
		// The first argument holds hydrogen: 1 plus the added 1 gives 2, with oxygen 2, metal 3
		// and colonist 1; CostString lists them in that order and gives an empty string for an
		// empty cost.
		var cost = new Cost(1, metal: 3);
		cost.Add(ResourceType.Oxygen, 2);
		cost.Add(new Cost(colonists: 1, hydrogen: 1));
		Assert.Equal((2, 2, 3, 1), (cost.Get(ResourceType.Hydrogen), cost.Get(ResourceType.Oxygen), cost.Get(ResourceType.Metal), cost.Get(ResourceType.Colonist)));
		Assert.Equal("Cost: {H} 2{O} 2{M} 3{P} 1", cost.CostString());
		Assert.Equal("", new Cost().CostString());
	}

	[Fact]
	public void RacesUnlockInOrderAfterTheirGamesOrAtTheirRankAfterAWin()
	{
		// The games threshold is 10: 9 unlocks nothing even after a win, while 10 unlocks Race1
		// even after a loss.
		SaveManager.SetInt("raceUnlocksGamesTotal", 9);
		Assert.Equal(UnlockType.None, UnlockManager.CheckForRaceUnlock(true));
		SaveManager.SetInt("raceUnlocksGamesTotal", 10);
		Assert.Equal(UnlockType.Race1, UnlockManager.CheckForRaceUnlock(false));
		// Init resets the game counter to 0 and the next unlockable race becomes RakThun.
		UnlockManager.Init();
		Assert.Equal((true, 0, RaceType.RakThun), (UnlockManager.IsUnlocked(RaceType.Formids), SaveManager.GetInt("raceUnlocksGamesTotal"), RaceManager.GetNextUnlockableRace()));
		// Rank 15 unlocks Race2 only with a win loaded into RankManager by LoadGame and a true
		// argument; the two calls before lack one or the other.
		SaveManager.SetInt("currentRank", 15);
		SaveManager.SetInt("lastResultPlayerWon", 0);
		Assert.Equal(UnlockType.None, UnlockManager.CheckForRaceUnlock(true));
		SaveManager.SetInt("lastResultPlayerWon", 1);
		RankManager.Instance.LoadGame();
		Assert.Equal(UnlockType.None, UnlockManager.CheckForRaceUnlock(false));
		Assert.Equal(UnlockType.Race2, UnlockManager.CheckForRaceUnlock(true));
	}

	[Fact]
	public void TheWeeklyPoolHoldsForTheWeek()
	{
		string Week() => $"{RaceManager.GetWeeklyHomeworld()}: {string.Join(",", RaceManager.GetWeeklyPlayerCards())}: {string.Join(",", RaceManager.GetWeeklyGoalCards())}";
		string week = Week();
		// The week's pool holds 20 distinct player cards and 3 distinct goal cards.
		Assert.Equal((20, 3), (RaceManager.GetWeeklyPlayerCards().Distinct().Count(), RaceManager.GetWeeklyGoalCards().Distinct().Count()));
		// Regenerating with true keeps the same pool within the week.
		RaceManager.GenerateWeeklyCards(true);
		Assert.Equal(week, Week());
		Game.gameMode = GameMode.IzuMode;
		// In IzuMode every race uses the weekly homeworld and the weekly goal cards.
		Assert.Equal(new[] { RaceManager.GetWeeklyHomeworld() }, RaceManager.GetAllHomeworldsForRace(RaceType.Yon));
		Assert.Equal(RaceManager.GetWeeklyGoalCards(), RaceManager.GetGoalPoolForRace(RaceType.Human, false));
		Assert.NotEqual(RaceManager.GetWeekString(), RaceManager.GetLastWeekString());
	}
}
