/*
 * Builds one round goal by drawing a condition from a filtered pool and a reward that is either a
 * card or a resource bundle, each taken from a shuffled static bag. Progress is one static counter
 * that IncreaseGoalProgress raises before asking Game to redraw the display and check completion.
 * IsComplete compares that counter with the static threshold, and ProcessReward hands the reward
 * over. Every Goal shares this static state. A new goal resets the threshold and the override flag
 * but leaves the progress count untouched.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using TMPro;

public class Goal
{
	public ConditionType conditionType;
	public RewardType rewardType;
	public CardType rewardCardType;
	public Cost rewardResources;

	/// <summary>
	/// All three are static and shared by every Goal: the progress counter, the threshold that
	/// IsComplete compares against, and the flag that CompleteGoal raises.
	/// </summary>
	public static int goalProgress = 0;
	public static int goalThreshhold = 10;
	public static bool goalCompleteOverride = false;

	/// <summary>
	/// newRewardType forces the reward kind unless it is None. The two dontChoose arguments remove
	/// one card type from the reward draw and one condition from the pool.
	/// </summary>
	public Goal(RewardType newRewardType=RewardType.None,CardType dontChooseCardType = CardType.None,ConditionType dontChooseConditionType = ConditionType.None)
	{
		// When goals are disabled the constructor returns at once, and every instance field keeps
		// its default value.
		if (!Game.Instance.GoalsEnabled ()) {
			return;
		}

		goalCompleteOverride = false;
		goalThreshhold = 999;

		//Conditions
		conditionType = (ConditionType)Helpers.RandomIntFromRangeInclusive (1, 9);

		List<ConditionType> conditionPool = new List<ConditionType>();
		// The pool holds condition values 1 through 8. It then loses the excluded condition, any
		// condition CanComplete rejects, and Settle2Colonists before round 2.
		for (int i = 1; i < 9; i++) {
			conditionPool.Add ((ConditionType)i);
		}
		conditionPool.RemoveAll(x=>x==dontChooseConditionType);

		conditionPool.RemoveAll(x=>!CanComplete(x));

		if (Game.Instance.currentRound < 2) {
			conditionPool.RemoveAll(x=>x == ConditionType.Settle2Colonists);
		}

		conditionType = conditionPool.RandomElement ();


		//Rewards
		bool doReward = false;

		if (newRewardType == RewardType.None) {
			// Non-human races and Izu mode always get a card. Otherwise the goal gives a card when
			// ChanceRoll(80) passes and resources when it fails.
			if ( Helpers.ChanceRoll (80) || Game.currentRace != RaceType.Human || Game.gameMode == GameMode.IzuMode) {
				rewardType = RewardType.Card;
			} else {
				rewardType = RewardType.Resources;
			}
		} else {
			rewardType = newRewardType;
		}
			
		if (rewardType == RewardType.Card) {
			rewardCardType = GetNextRewardCard();

			//make it something our hand doesn't have
			int attemptsLeft = 10;
			doReward = false;

			// The loop makes up to 10 draws and stops at the first card that is neither in hand
			// nor equal to dontChooseCardType. If all 10 miss, one more card is drawn unchecked.
			// Every draw removes a card from the shared bag.
			while (!doReward && attemptsLeft > 0) {
				attemptsLeft -= 1;
				doReward = true;
				rewardCardType = GetNextRewardCard();
				if (CardManager.Instance.hand.Contains (rewardCardType)) {
					doReward = false;
				}

				if (rewardCardType == dontChooseCardType) {
					doReward = false;
				}
			}

			if (!doReward) {
				rewardCardType = GetNextRewardCard();
			}
				
			//if Izu Round 1, give the last weekly goal card
			if (Game.gameMode == GameMode.IzuMode && Game.Instance.currentRound == 1) {
				rewardCardType = RaceManager.GetWeeklyGoalCards ().Last ();
			}

		} else if (rewardType == RewardType.Resources) {
			rewardResources = GetNextRewardCost();
			// Resource rewards still set rewardCardType, to ResourceCard.
			rewardCardType = CardType.ResourceCard;
		}
	}

	/// <summary>
	/// A bag of four resource bundles: each is handed out once, and then the bag refills and
	/// reshuffles.
	/// </summary>
	static List<Cost> rewardCosts = new List<Cost>();

	Cost GetNextRewardCost()
	{
		if (rewardCosts.Count < 1) {
			rewardCosts = new List<Cost> ();
			rewardCosts.Add (new Cost (8, 0, 0, 0, 0));
			rewardCosts.Add (new Cost (0, 6, 0, 0, 0));
			rewardCosts.Add (new Cost (3, 2, 1, 0, 0));
			rewardCosts.Add (new Cost (0, 0, 4, 0, 0));
			Helpers.Shuffle (rewardCosts);
		}

		Cost item = rewardCosts [0];
		rewardCosts.RemoveAt (0);
		return item;
	}

	/// <summary>
	/// Cards use the same bag pattern. When empty, the race's goal pool is fetched and shuffled,
	/// then cards are taken from the front. The bag is static, so it lasts across goals.
	/// </summary>
	public static List<CardType> rewardCardTypes = new List<CardType>();

	CardType GetNextRewardCard()
	{
		if (rewardCardTypes.Count < 1) {
			rewardCardTypes = RaceManager.GetGoalPoolForRace (Game.currentRace, false);
			Helpers.Shuffle (rewardCardTypes);
		}

		CardType type = rewardCardTypes [0];
		rewardCardTypes.RemoveAt (0);
		return type;
	}

	public bool IsComplete()
	{
		// Every listed condition uses the same shared comparison, and only an unlisted value
		// returns false. Example: progress 6 with threshold 6 gives true.
		switch (conditionType) {
		case ConditionType.GainMilitary:
			return goalProgress >= goalThreshhold;
		case ConditionType.Gain6Oxygen:
			return goalProgress >= goalThreshhold;
		case ConditionType.Gain8Hydrogen:
			return goalProgress >= goalThreshhold;
		case ConditionType.Gain4Metal:
			return goalProgress >= goalThreshhold;
		case ConditionType.Gain3Colonists:
			return goalProgress >= goalThreshhold;
		case ConditionType.Explore5Sectors:
			return goalProgress >= goalThreshhold;
		case ConditionType.Settle2Colonists:
			return goalProgress >= goalThreshhold;
		case ConditionType.Upgrade3Planets:
			return goalProgress >= goalThreshhold;
		case ConditionType.DrawCards:
			return goalProgress >= goalThreshhold;
		case ConditionType.ExploreIndicated3Sector:
			return goalProgress >= goalThreshhold;
		default:
			return false;
		}
	}

	public bool CanComplete(ConditionType cType)
	{
		// Explore5Sectors is offered only when at least 5 board cells have card type None. Every
		// other condition passes.
		if (cType == ConditionType.Explore5Sectors) {
			List<RectCell> cells = Board.Instance.AllCells();
			if (cells.FindAll (x => x.GetCardType () == CardType.None).Count < 5) {
				return false;
			}
		}

		return true;		
	}

	/// <returns>How many levels of this condition are needed? (3 = 3/3 explored sectors)</returns>
	public int GetConditionThreshold()
	{
		switch (conditionType) {
		case ConditionType.Explore5Sectors:
			return 5;			
		case ConditionType.Settle2Colonists:
			return 2;		
		case ConditionType.ExploreIndicated3Sector:
			return 1;
		case ConditionType.Upgrade3Planets:
			return 3;
		case ConditionType.Gain6Oxygen:
			return 6;
		case ConditionType.Gain8Hydrogen:
			return 8;
		case ConditionType.Gain4Metal:
			return 4;
		case ConditionType.Gain3Colonists:
			return 3;
		case ConditionType.DrawCards:
			return 3;
		case ConditionType.GainMilitary:
			return 3;
		default:
			return 0;
		}
	}

	internal string GetConditionText(bool includeProgress = true)
	{
		string extra = this.GetConditionTextInternal ();
		// The progress suffix appears only when the threshold is above 1. Gain6Oxygen at progress
		// 2 gets "  (2/6)" appended, while ExploreIndicated3Sector, with threshold 1, never does.
		if (GetConditionThreshold () > 1) {
			if (includeProgress) {
				extra += string.Format ("  ({0}/{1})", goalProgress, GetConditionThreshold ());
			}
		}
		return extra;
	}

	public string GetConditionTextInternal()
	{
		switch (conditionType) {
		case ConditionType.GainMilitary:
			return Card.AddIcons ("Gain 3 {A}");
		case ConditionType.Gain6Oxygen:
			return Card.AddIcons ("Gain 6 {O}");
		case ConditionType.Gain8Hydrogen:
			return Card.AddIcons ("Gain 8 {H}");
		case ConditionType.Gain4Metal:
			return Card.AddIcons ("Gain 4 {M}");
		case ConditionType.Gain3Colonists:
			return Card.AddIcons ("Gain 3 {P}");
		case ConditionType.Explore5Sectors:
			return Card.AddIcons ("Explore 5 Sectors");
		case ConditionType.Settle2Colonists:
			return Card.AddIcons ("Settle 2 {P}");
		case ConditionType.ExploreIndicated3Sector:
			return Card.AddIcons ("Explore {>}  Sector");
		case ConditionType.DrawCards:
			return Card.AddIcons ("Draw 3 {C}");
		case ConditionType.Upgrade3Planets:
			return Card.AddIcons ("Upgrade 3 Planets");
		default:
			return Card.AddIcons ("Some Condition!");
		}
	}

	public static void IncreaseGoalProgress(int amount)
	{
		// No progress is counted while a quick save is loading.
		if (QuickSaveManager.loading) {
			return;
		}

		goalProgress += amount;
		// The display is refreshed before the completion check runs.
		Game.Instance.UpdateGoalDisplay ();
		Game.Instance.CheckGoalCompletion ();
	}

	public static bool GoalInProgress()
	{
		return !(Game.Instance.GetCurrentConditionType () == ConditionType.None);
	}

	public static void CompleteGoal()
	{
		// Sets the override, then runs the same check that normal progress triggers.
		goalCompleteOverride = true;
		Game.Instance.CheckGoalCompletion ();
	}

	internal static void ProcessReward(Goal currentGoal)
	{

		if (currentGoal.rewardType == RewardType.Card) {
			// A card reward is drawn as rewardCardType, while a resource reward goes to the player
			// as its Cost.
			CardManager.Instance.DrawCard (currentGoal.rewardCardType, 8, true);
		} else if (currentGoal.rewardType == RewardType.Resources) {
			Player.Instance.Gain(currentGoal.rewardResources, null);
		}
	}
}
