/*
 * Persists one in-progress game to SaveManager keys and rebuilds it from them. Save writes player
 * stats and the current goal, then the board cells, card piles and scavenge values, and only then
 * sets the saveExists flag. Load checks that flag and restores in the order stats, board, cards,
 * face-down board, keeping the static loading flag true while it does so. Lists are stored as
 * integers that each end with a comma, and board cells hold colon-separated fields. A parsed value
 * of zero is treated as nothing to restore, and tutorial or finished games are neither saved nor
 * loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class QuickSaveManager : Singleton<QuickSaveManager>
{
    /// <summary>
    /// Moved up out of view one second after a load finishes.
    /// </summary>
    public GameObject loadingScreen;
    /// <summary>
    /// True only while Load is rebuilding state, so other code can tell a restore from normal play.
    /// </summary>
    public static bool loading;

    // Update is called once per frame
    void Update() {}

    /// <summary>
    /// Reads the flag that Save sets last, so it turns true only after a save has written every
    /// key.
    /// </summary>
    internal static bool SaveExists()
    {
        return SaveManager.GetBool("saveExists", false);
    }

    /// <summary>
    /// Clears only the flag; the stored keys remain, but Load and SaveExists then ignore them.
    /// </summary>
    internal static void DeleteSave()
    {
        SaveManager.SetBool("saveExists", false);
    }

    public void Save()
    {
        // Tutorial and finished games leave any earlier save as it is.
        if (Game.Instance.IsGameOver() || Game.gameMode == GameMode.Tutorial)
            return;

        SaveStats();
        SaveBoard();
        SaveCards();
        SaveFaceDownCards();

        // Set after every key is written.
        SaveManager.SetBool("saveExists", true);

        Debug.Log("GameSaved");
    }

    public void Load(bool deleteSave = false)
    {
        // Same guards as Save, plus the saveExists flag; when any guard fails, nothing is reset.
        if (!SaveManager.GetBool("saveExists", false) || Game.gameMode == GameMode.Tutorial || Game.Instance.IsGameOver())
            return;

        // Clearing the flag first means a later Load will not restore this save again, while this
        // call still goes ahead.
        if (deleteSave)
        {
            SaveManager.SetBool("saveExists", false);
        }

        loading = true;

        // LoadStats runs first so game mode, race and round are set before board and cards are
        // rebuilt; LoadCards must come before LoadFaceDownBoard, which removes face-down types
        // from the explore decks that LoadCards has just refilled.
        LoadStats();
        LoadBoard();
        LoadCards();
        LoadFaceDownBoard();

        Debug.Log("GameLoaded");

        loading = false;

        // After one second the loading screen tweens to local Y 600 and the game returns to its
        // base state.
        this.CallActionDelayed(() =>
        {
            loadingScreen.transform.DOLocalMoveY(600, 1f);
            Game.Instance.GoToBaseState();
        }, 1f);
    }

    /// <summary>
    /// Writes one comma-terminated entry per cell in AllCells order, with eight colon-separated
    /// fields: card type, colonists, bonus habitats, bonus military, stack size, military block,
    /// settled count and face-down type. For example, a cell of type 3 with 2 colonists and stack
    /// size 1 becomes 3:2:0:0:1:0:0:0 followed by a comma.
    /// </summary>
    private void SaveBoard()
    {
        string saveString = string.Empty;

        for (int i = 0; i < Board.Instance.AllCells().Count; i++)
        {
            RectCell cell = Board.Instance.AllCells()[i];
            saveString += ((int)cell.GetCardType() + ":");
            saveString += (cell.NumColonists() + ":");
            saveString += (cell.bonusHabitats + ":");
            saveString += (cell.bonusMilitary + ":");

            saveString += (cell.stackSize + ":");
            saveString += (cell.militaryBlock + ":");
            saveString += (cell.numSettled + ":");
            saveString += ((int)cell.faceDownCardType + ":");

            // Drops the colon after the last field, so colons only separate values.
            saveString = saveString.TrimEnd(':');
            saveString += ",";
        }

        SaveManager.SetString("savedBoard", saveString);
    }

    /// <summary>
    /// Stores face-down types again under faceDownBoard, one comma-terminated integer per cell;
    /// this is the copy LoadFaceDownBoard reads.
    /// </summary>
    public void SaveFaceDownCards()
    {
        string saveString = string.Empty;

        for (int i = 0; i < Board.Instance.AllCells().Count; i++)
        {
            RectCell cell = Board.Instance.AllCells()[i];
            saveString += ((int)cell.faceDownCardType);

            saveString += ",";
        }

        SaveManager.SetString("faceDownBoard", saveString);
    }

    /// <summary>
    /// Restores cells by index, so the board must keep the cell order it had when saved; entries
    /// past the board's cell count are skipped.
    /// </summary>
    private void LoadBoard()
    {
        Board.Instance.ClearBoard();

        string[] boardStrings = SaveManager.GetString("savedBoard", string.Empty).Split(',');

        // The trailing comma leaves an empty last element, so Length - 1 covers exactly the saved
        // cells; an empty string gives one element and no iterations.
        for (int i = 0; i < boardStrings.Length - 1; i++)
        {
            string cellString = boardStrings[i];

            if (i < Board.Instance.AllCells().Count)
            {
                RectCell cell = Board.Instance.AllCells()[i];

                string[] stats = cellString.Split(':');

                // A field that does not parse counts as zero, and zero leaves the cleared cell's
                // value in place.
                int num = 0;
                int.TryParse(stats[0], out num);

                if (num != 0)
                    cell.SetCardType((CardType)num, null, false);

                num = 0;
                int.TryParse(stats[1], out num);

                if (num != 0)
                {
                    cell.SpawnColonists(num, true);
                }

                num = 0;
                int.TryParse(stats[2], out num);

                if (num != 0)
                    cell.bonusHabitats = num;

                num = 0;
                int.TryParse(stats[3], out num);

                if (num != 0)
                    cell.bonusMilitary = num;

                num = 0;
                int.TryParse(stats[4], out num);

                if (num != 0)
                    cell.stackSize = num;

                num = 0;
                int.TryParse(stats[5], out num);

                if (num != 0)
                    cell.SetMilitaryBlock(num);

                // The settled count is read only when at least seven fields are present; the
                // face-down field at index 7 is not read here.
                if (stats.Length > 6)
                {
                    num = 0;
                    int.TryParse(stats[6], out num);

                    if (num != 0)
                        cell.numSettled = num;
                }

                cell.UpdateCellDisplay();
            }
        }

        Player.Instance.UpdateResourceDisplay();
    }

    /// <summary>
    /// Reapplies face-down types and removes each from the explore deck it is drawn against: cells
    /// with military block 3 or more use midExploreDeck, the others exploreDeck, and removal
    /// happens only when that deck contains the type.
    /// </summary>
    private void LoadFaceDownBoard()
    {
        string[] faceDownStrings = SaveManager.GetString("faceDownBoard", string.Empty).Split(',');

        for (int i = 0; i < faceDownStrings.Length - 1; i++)
        {
            if (i < Board.Instance.AllCells().Count)
            {
                RectCell cell = Board.Instance.AllCells()[i];

                int num = 0;
                int.TryParse(faceDownStrings[i], out num);

                if (num != 0)
                {
                    cell.faceDownCardType = (CardType)num;

                    if (cell.militaryBlock >= 3 && CardManager.Instance.midExploreDeck.Contains(cell.faceDownCardType))
                        CardManager.Instance.midExploreDeck.Remove(cell.faceDownCardType);
                    else if (cell.militaryBlock < 3 && CardManager.Instance.exploreDeck.Contains(cell.faceDownCardType))
                        CardManager.Instance.exploreDeck.Remove(cell.faceDownCardType);
                }
            }
        }
    }

    /// <summary>
    /// Stores resources, mode, race, the random flag and round, then the goal only when one is
    /// active, with either reward resources or a reward card type depending on the reward type.
    /// </summary>
    private void SaveStats()
    {
        SaveManager.SetInt("playerHydrogen", Player.Instance.NumResource(ResourceType.Hydrogen));
        SaveManager.SetInt("playerOxygen", Player.Instance.NumResource(ResourceType.Oxygen));
        SaveManager.SetInt("playerMetal", Player.Instance.NumResource(ResourceType.Metal));

        SaveManager.SetInt("gameMode", (int)Game.gameMode);
        SaveManager.SetInt("currentQuickSaveRace", (int)Game.currentRace);
        SaveManager.SetBool("randomClicked", Game.randomClicked);

        SaveManager.SetInt("currentRound", Game.Instance.currentRound);

        //Goal Stuff
        SaveManager.SetBool("currentGoalActive", Game.Instance.currentGoal != null);
        if (Game.Instance.currentGoal != null)
        {
            SaveManager.SetInt("currentGoalRewardType", (int)Game.Instance.currentGoal.rewardType);
            SaveManager.SetInt("currentGoalConditionType", (int)Game.Instance.currentGoal.conditionType);
            // goalProgress is static on Goal, so it is saved next to the current goal.
            SaveManager.SetInt("currentGoalProgressInt", Goal.goalProgress);

            if (Game.Instance.currentGoal.rewardType == RewardType.Resources)
            {
                SaveManager.SetInt("currentGoalRewardHydrogen", Game.Instance.currentGoal.rewardResources.Get(ResourceType.Hydrogen));
                SaveManager.SetInt("currentGoalRewardOxygen", Game.Instance.currentGoal.rewardResources.Get(ResourceType.Oxygen));
                SaveManager.SetInt("currentGoalRewardMetal", Game.Instance.currentGoal.rewardResources.Get(ResourceType.Metal));
            }
            else
            {
                SaveManager.SetInt("currentGoalCardType", (int)Game.Instance.currentGoal.rewardCardType);
            }

        }

    }

    private void LoadStats()
    {
        // Resources are reset and then gained from the saved values; a missing key yields -1.
        Player.Instance.ResetResources();
        Player.Instance.GainResource(ResourceType.Hydrogen, SaveManager.GetInt("playerHydrogen", -1), true);
        Player.Instance.GainResource(ResourceType.Oxygen, SaveManager.GetInt("playerOxygen", -1), true);
        Player.Instance.GainResource(ResourceType.Metal, SaveManager.GetInt("playerMetal", -1), true);

        Game.gameMode = (GameMode)SaveManager.GetInt("gameMode", -1);
        Game.currentRace = (RaceType)SaveManager.GetInt("currentQuickSaveRace", -1);
        Game.randomClicked = SaveManager.GetBool("randomClicked", false);
        Game.Instance.currentRound = SaveManager.GetInt("currentRound", -1);

        Player.Instance.UpdateResourceDisplay();
        Game.Instance.UpdateRoundText();

        //Goal Stuff
        Game.Instance.currentGoal = null;
        Game.Instance.UpdateGoalDisplay();
        if (SaveManager.GetBool("currentGoalActive", false))
        {
            // The condition type and the reward details are filled in after construction from
            // their saved keys.
            Goal goal = new Goal((RewardType)SaveManager.GetInt("currentGoalRewardType", -1), CardType.None, ConditionType.None);

            goal.conditionType = (ConditionType)SaveManager.GetInt("currentGoalConditionType", -1);

            Goal.goalProgress = SaveManager.GetInt("currentGoalProgressInt", -1);

            if (goal.rewardType == RewardType.Resources)
            {
                // The last two Cost components are zero because only hydrogen, oxygen and metal
                // are saved.
                Cost rewardResources = new Cost(SaveManager.GetInt("currentGoalRewardHydrogen", -1), 
                    SaveManager.GetInt("currentGoalRewardOxygen", -1), SaveManager.GetInt("currentGoalRewardMetal", -1), 0, 0);
                goal.rewardResources = rewardResources;
            }
            else
            {
                goal.rewardCardType = (CardType)SaveManager.GetInt("currentGoalCardType", -1);
            }

            Game.Instance.currentGoal = goal;
            Game.Instance.UpdateGoalDisplay();
        }
    }

    /// <summary>
    /// Each pile is written as comma-terminated integers in iteration order; the scavenge entry
    /// stores the values of Card.GetCurrentScavenge(false) the same way.
    /// </summary>
    private void SaveCards()
    {
        string saveString = string.Empty;
        foreach (CardType type in CardManager.Instance.hand)
        {
            saveString += ((int)type);
            saveString += ",";
        }
        SaveManager.SetString("playerHand", saveString);

        saveString = string.Empty;
        foreach (CardType type in CardManager.Instance.playerDeck)
        {
            saveString += ((int)type);
            saveString += ",";
        }
        SaveManager.SetString("playerDeck", saveString);

        saveString = string.Empty;
        foreach (CardType type in CardManager.Instance.exploreDeck)
        {
            saveString += ((int)type);
            saveString += ",";
        }
        SaveManager.SetString("exploreDeck", saveString);

        saveString = string.Empty;
        foreach (CardType type in CardManager.Instance.midExploreDeck)
        {
            saveString += ((int)type);
            saveString += ",";
        }
        SaveManager.SetString("midExploreDeck", saveString);

        saveString = string.Empty;
        foreach (CardType type in CardManager.Instance.discard)
        {
            saveString += ((int)type);
            saveString += ",";
        }
        SaveManager.SetString("playerDiscard", saveString);

        saveString = string.Empty;
        foreach (int amount in Card.GetCurrentScavenge(false).values)
        {
            saveString += (amount);
            saveString += ",";
        }
        SaveManager.SetString("currentScavenge", saveString);
    }

    private void LoadCards()
    {
        CardManager.Instance.DiscardTo(0);

        // Deck and discard are cleared here; the explore deck is cleared only when its saved
        // string is read, and midExploreDeck only when it has saved entries.
        CardManager.Instance.playerDeck.Clear();
        CardManager.Instance.discard.Clear();

        CardType type = CardType.None;

        // The pools are reset to full sets, then each restored hand, deck and discard card is
        // removed from playerCards, and each explore deck card from exploreCards, when present.
        Card.playerCards = Card.GetAllPlayerCards();
        Card.exploreCards = Card.GetAllExploreCards();

        string[] cardStrings = SaveManager.GetString("playerHand", string.Empty).Split(',');
        for (int i = 0; i < cardStrings.Length - 1; i++)
        {
            int num = 0;

            int.TryParse(cardStrings[i], out num);
            if (num != 0)
            {
                type = (CardType)num;
                CardManager.Instance.DrawCard(type, 7, false);

                if (Card.playerCards.Contains(type))
                    Card.playerCards.Remove(type);
            }

        }

        cardStrings = SaveManager.GetString("playerDeck", string.Empty).Split(',');
        for (int i = 0; i < cardStrings.Length - 1; i++)
        {
            int num = 0;
            int.TryParse(cardStrings[i], out num);
            if (num != 0)
            {
                type = (CardType)num;
                CardManager.Instance.playerDeck.Add(type);

                if (Card.playerCards.Contains(type))
                    Card.playerCards.Remove(type);
            }


        }

        cardStrings = SaveManager.GetString("exploreDeck", string.Empty).Split(',');
        CardManager.Instance.exploreDeck.Clear();
        for (int i = 0; i < cardStrings.Length - 1; i++)
        {
            int num = 0;

            int.TryParse(cardStrings[i], out num);
            if (num != 0)
            {
                type = (CardType)num;
                CardManager.Instance.exploreDeck.Add(type);

                if (Card.exploreCards.Contains(type))
                    Card.exploreCards.Remove(type);
            }
        }

        cardStrings = SaveManager.GetString("midExploreDeck", string.Empty).Split(',');
        // An empty saved string splits into a single element, so midExploreDeck keeps its current
        // contents unless at least one entry was saved; its cards are not removed from
        // exploreCards.
        if (cardStrings.Length > 1)
        {
            CardManager.Instance.midExploreDeck.Clear();
            for (int i = 0; i < cardStrings.Length - 1; i++)
            {
                int num = 0;

                int.TryParse(cardStrings[i], out num);
                if (num != 0)
                {
                    type = (CardType)num;
                    CardManager.Instance.midExploreDeck.Add(type);
                }
            }
        }

        cardStrings = SaveManager.GetString("playerDiscard", string.Empty).Split(',');
        for (int i = 0; i < cardStrings.Length - 1; i++)
        {
            int num = 0;

            int.TryParse(cardStrings[i], out num);
            if (num != 0)
            {
                type = (CardType)num;
                CardManager.Instance.discard.Add(type);

                if (Card.playerCards.Contains(type))
                    Card.playerCards.Remove(type);
            }
        }

        cardStrings = SaveManager.GetString("currentScavenge", string.Empty).Split(',');
        Cost c = new Cost(0, 0, 0, 0, 0);
        // Fills values by position, so the Nth saved amount goes to the Nth component.
        for (int i = 0; i < cardStrings.Length - 1; i++)
        {
            int num = 0;
            int.TryParse(cardStrings[i], out num);

            c.values[i] = num;
        }

        // The restored scavenge goes to the front of scavengesList only when HasCost is true.
        if (c.HasCost())
            Card.scavengesList.Insert(0, c);

        Game.Instance.UpdateDeckDiscardText();
    }
}
