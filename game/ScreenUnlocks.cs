/*
 * Builds the unlocks screen. Init clears the race container and rebuilds it with one progress tile
 * per race, using each race's ranked rank, wins and unlock state, and lays the tiles out in a
 * grid. It then writes the summary lines for wins, overall unlocks, race tiers and cards. Update
 * lets Escape hide the card collection panel, and ToggleCardCollection flips it.
 */
using UnityEngine;

public class ScreenUnlocks : MainMenuScreen
{
    public Transform raceProgressContainer;
    public TMPro.TextMeshPro globalUnlockProgressTextMesh;
    public TMPro.TextMeshPro generalProgressTextMesh;
    public TMPro.TextMeshPro totalWinsTextMesh;

    /// <summary>
    /// Rank thresholds for the trophy tiers, compared with &gt;=. Platinum is the highest, so a
    /// rank of 40 or more meets all three.
    /// </summary>
    public const int PLAT_RANK = 40;
    public const int GOLD_RANK = 30;
    public const int TROPHY_RANK = 20;

    public GameObject cardCollectionGameObject;

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void Update()
    {
        // Escape hides the card collection panel before base.Update runs.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            cardCollectionGameObject.SetActive(false);
        }

        base.Update();
    }

    internal void Init()
    {
        // Removes the tiles from an earlier call so that repeated Init calls don't stack
        // duplicates.
        foreach (Transform child in raceProgressContainer)
        {
            child.gameObject.DestroySelf();
        }

        // Only raceCount counts every race. The other counters count unlocked races only, and the
        // summary text compares them against raceCount.
        int trophyCount = 0;
        int goldCount = 0;
        int platCount = 0;
        int raceCount = 0;
        int unlockedRaceCount = 0;

        // Grid position of the next tile, in the container's local units.
        float x = 0;
        float y = 0;

        // Holds the race before the current one in enum order, which the locked-race message
        // names.
        RaceType lastRaceType = RaceType.None;

        foreach (RaceType raceType in System.Enum.GetValues(typeof(RaceType)))
        {
            // None gets no tile but is still recorded as the previous race.
            if(raceType == RaceType.None)
            {
                lastRaceType = raceType;
                continue;
            }

            string text = string.Empty;

            RaceUnlockProgressObject raceProgressObject = Helpers.CreateInstance<RaceUnlockProgressObject>("RaceUnlockProgressObject", raceProgressContainer, true);

            text = RaceManager.GetRaceName(raceType);

            // Set from rank for every race first. The locked branch below turns both off again.
            raceProgressObject.trophyRenderer.gameObject.SetActive(RankManager.GetRank(GameMode.Ranked, raceType) >= TROPHY_RANK);
            raceProgressObject.goldParticle.gameObject.SetActive(RankManager.GetRank(GameMode.Ranked, raceType) >= GOLD_RANK);

            raceCount++;

            if(UnlockManager.IsUnlocked(UnlockManager.GetUnlockTypeForRace(raceType)))
            {
                // The tint picks one tier, but the counts build on each other. Rank 45 raises
                // platinum, gold and trophy. Rank 32 raises gold and trophy. Rank 25 raises only
                // trophy.
                if(RankManager.GetRank(GameMode.Ranked, raceType) >= PLAT_RANK)
                {
                    platCount++;
                    goldCount++;
                    raceProgressObject.trophyRenderer.color = Helpers.HexToColor("4EB785FF");
                }
                else if (RankManager.GetRank(GameMode.Ranked, raceType) >= GOLD_RANK)
                {
                    goldCount++;
                    raceProgressObject.trophyRenderer.color = Helpers.HexToColor("F7DE08FF");
                }
                else
                {
                    raceProgressObject.trophyRenderer.color = Helpers.HexToColor("C3C3C3");
                }

                if (RankManager.GetRank(GameMode.Ranked, raceType) >= TROPHY_RANK)
                {
                    trophyCount++;
                }
                

                unlockedRaceCount++;


                // The next race in enum order. Its unlock state decides whether progress toward it
                // is shown.
                RaceType nextRaceType = raceType +1;

                if (UnlockManager.IsUnlocked(UnlockManager.GetUnlockTypeForRace(raceType)))
                {
                    text += string.Format("\n\nWins: {0}", RankManager.GetNumWins(GameMode.Ranked, raceType));
                    text += string.Format("\nRank: {0}", RankManager.GetRank(GameMode.Ranked, raceType));
                }

                if(!UnlockManager.IsUnlocked(UnlockManager.GetUnlockTypeForRace(nextRaceType)))
                {
                    // Shows games played against the next race's requirement. The played count is
                    // one saved total that defaults to 0.
                    text += string.Format("\n\n\nUnlock Games: {0}/{1}", SaveManager.GetInt("raceUnlocksGamesTotal", 0), UnlockManager.GetUnlockGamesRequiredForRace(nextRaceType));
                }
            }
            else
            {
                raceProgressObject.trophyRenderer.gameObject.SetActive(false);
                raceProgressObject.goldParticle.gameObject.SetActive(false);
                // A locked tile names the previous race. The {1} placeholder appears twice, so the
                // required game count fills both the game count and the rank in the message.
                text += string.Format("\n\nPlay {1} games with {0}\n\n-or-\n\nWin 1 game at Rank {1}+ with {0} to unlock!", RaceManager.GetRaceName(lastRaceType), UnlockManager.GetUnlockGamesRequiredForRace(raceType));
            }

            raceProgressObject.progressText.text = text;

            raceProgressObject.transform.SetLocalPositionX(x);
            raceProgressObject.transform.SetLocalPositionY(y);

            // This gives five tiles per row. x takes 0, 250, 500, 750 and 1000, then 1250 exceeds
            // 1100, so x wraps to 0 and y drops by 410.
            x += 250;

            if(x > 1100)
            {
                x = 0;
                y -= 410;
            }

            lastRaceType = raceType;
        }

        string generalProgressText = "";

        totalWinsTextMesh.text = string.Format("Total Wins: {0}", RankManager.GetWinsTotal(GameMode.Ranked));
        globalUnlockProgressTextMesh.text = string.Format("Total Unlock Progress: {0}/{1}", UnlockManager.unlockedUnlockables.Count, UnlockManager.allUnlockables.Count);
        generalProgressText += string.Format("Races Unlocked : {0}/{1}", unlockedRaceCount, raceCount);

        // Each summary line gets the {T} token, passed through Card.AddIcons, once its count
        // reaches the total.
        if (unlockedRaceCount >= raceCount)
        {
            generalProgressText += Card.AddIcons(" {T}");
        }

        generalProgressText += string.Format("\nRace Trophies (Rank {2}): {0}/{1}", trophyCount, raceCount, TROPHY_RANK);

        if (trophyCount >= raceCount)
        {
            generalProgressText += Card.AddIcons(" {T}");
        }

        // The gold and alien lines appear only after at least one race has reached that tier.
        if (goldCount > 0)
        {
            generalProgressText += string.Format("\nGold Race Trophies (Rank {2}): {0}/{1}", goldCount, raceCount, GOLD_RANK);

            if (goldCount >= raceCount)
            {
                generalProgressText += Card.AddIcons(" {T}");
            }
        }

        if (platCount > 0)
        {
            generalProgressText += string.Format("\nAlien Race Trophies (Rank {2}): {0}/{1}", platCount, raceCount, PLAT_RANK);

            if (platCount >= raceCount)
            {
                generalProgressText += Card.AddIcons(" {T}");
            }
        }


        // Card counts are read from the card collection held by MainMenu.Instance.
        generalProgressText += string.Format("\nCard Collection: {0}/{1}", MainMenu.Instance.cardCollection.unlockedCardCount, MainMenu.Instance.cardCollection.totalCardCount);

        if (MainMenu.Instance.cardCollection.unlockedCardCount >= MainMenu.Instance.cardCollection.totalCardCount)
        {
            generalProgressText += Card.AddIcons(" {T}");
        }


        generalProgressTextMesh.text = generalProgressText;
    }

    void ToggleCardCollection()
    {
        // Flips the panel, whereas the Escape check in Update only ever closes it.
        cardCollectionGameObject.gameObject.SetActive(!cardCollectionGameObject.activeSelf);
    }
}
