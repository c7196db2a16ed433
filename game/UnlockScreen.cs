/*
 * Runs the end-of-game experience screen. It tallies experience bonuses, reveals them line by
 * line, then fills a level bar and shows any unlock. ProcessGameFinished starts it: it clears old
 * visuals, records the experience and level requirement from before the game, and builds a DOTween
 * sequence whose last callback is IncreaseBar. IncreaseBar saves the new experience, level, race
 * progress and unlock, then animates or applies the result. A click speeds the tweens or skips the
 * tally.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class UnlockScreen : MonoBehaviour
{
    public tk2dUIItem buttonOkay;
    public tk2dUIItem buttonQuit;
    public TextMeshPro levelText;
    public TextMeshPro tweenText;
    public TextMeshPro mainText;
    public TextMeshPro totalTextMesh;
    public tk2dUIProgressBar progressBar;
    public Transform unlockVisualContainer;
    public SpriteRenderer unlockSprite;
    public tk2dUIItem cardIdeasButton;

    public TextMeshPro raceUnlockProgressText;
    
    /// <summary>
    /// Sum of the bonuses counted by AddXPBonus for this game; reset in ShowTotalTween and used by
    /// IncreaseBar as the experience gained.
    /// </summary>
    private int total;
    /// <summary>
    /// Both values are captured before the gain is saved, so the bar and counter tweens start from
    /// the old values even after a level up.
    /// </summary>
    private float nextLevelRequirement;
    private float previousExperience;
    private Tweener barTween;
    private Tweener xpTextTween;
    private UnlockType unlocked;

    
    private string totalTextString = string.Empty;
    private List<string> totalTexts = new List<string>(); 

    internal void ProcessGameFinished()
    {
        // Clears any card or explosion left from the previous game before new ones are spawned.
        foreach (Transform child in unlockVisualContainer)
        {
            child.gameObject.DestroySelf();
        }
        ShowTotalTween();
        unlockSprite.gameObject.SetActive(false);
        nextLevelRequirement = UnlockManager.NextLevelRequirment();
        previousExperience = UnlockManager.CurrentExperience();
        // Example: 250 experience toward a 500 requirement sets the bar to 0.5.
        progressBar.Value = (float)UnlockManager.CurrentExperience() / nextLevelRequirement;
        levelText.text = $"Level {UnlockManager.CurrentLevel()}";
        tweenText.text = $"{UnlockManager.CurrentExperience()}/{nextLevelRequirement}";
        progressBar.slicedSpriteBar.color = Helpers.HexToColor("D88215");
        totalTextMesh.transform.SetLocalPositionY(309f);
        mainText.text = string.Empty;
        raceUnlockProgressText.text = string.Empty;
        
        // The buttons stay hidden until IncreaseBar finishes the bar.
        buttonOkay.gameObject.SetActive(false);
        buttonQuit.gameObject.SetActive(false);
        cardIdeasButton.gameObject.SetActive(false);

    }

    private void IncreaseBar()
    {
        IncreaseBar(true);
    }

    /// <summary>
    /// Shared flag read by IncreaseBar; when false the tally is still listed, but no experience is
    /// added.
    /// </summary>
    public static bool gainXP = true;

    private void IncreaseBar(bool tweenBar)
    {
      
        unlocked = UnlockType.None;
        mainText.text = $"Next unlock at level {UnlockManager.GetNextUnlockLevel()}";
        
        var expGained = total;
        var targetExperience = UnlockManager.CurrentExperience();
      
        if (UnlockManager.GetNextUnlockLevel() < 0)
        {
            mainText.text = "You have unlocked everything XP can gain! Submit card ideas below!\n\n";
            cardIdeasButton.gameObject.SetActive(true);
        }

        if (!gainXP)
        {
            mainText.text = "You can only gain XP from abandoning 3 games per day.";
            expGained = 0;
        }
        
        SaveManager.SetInt("PreviousUnlockExperience",UnlockManager.CurrentExperience());
        SaveManager.SetInt("ExperienceGained",expGained);

        
        // At most one level is gained per game because the requirement is subtracted only once.
        // Example: 450 experience, 200 gained and a 500 requirement give 650, so 150 carries over.
        // The requirement is read before UnlockLevel is raised.
        targetExperience += expGained;
        
        
        var gainedLevel = false;
        if (targetExperience >= UnlockManager.NextLevelRequirment())
        {
            targetExperience -= UnlockManager.NextLevelRequirment();
            SaveManager.SetInt("UnlockLevel", UnlockManager.CurrentLevel() + 1);
            gainedLevel = true;
            
        }
        else
        {
            SaveManager.SetInt("LastUnlockedCard", 0);
        }

        raceUnlockProgressText.text = string.Empty;
        if (RaceManager.GetNextUnlockableRace() != RaceType.None)
        {
            // The game counts toward the next race only if it was played with the race just before
            // it in enum order, or with the random choice. The bool tells CheckForRaceUnlock which
            // of these cases applied.
            var nextRace = Game.currentRace + 1;
            if (RaceManager.GetNextUnlockableRace() == nextRace || Game.randomClicked)
            {
                var raceUnlocksGamesTotal = SaveManager.GetInt("raceUnlocksGamesTotal", 0);
                raceUnlocksGamesTotal += 1;
                SaveManager.SetInt("raceUnlocksGamesTotal", raceUnlocksGamesTotal);

                unlocked = UnlockManager.CheckForRaceUnlock(RaceManager.GetNextUnlockableRace() == nextRace);
            }

            raceUnlockProgressText.text += $"Race Unlock Progress\n{RaceManager.GetRaceName(RaceManager.GetNextUnlockableRace())}: {SaveManager.GetInt("raceUnlocksGamesTotal", 0)}/{UnlockManager.GetUnlockGamesRequiredForRace(RaceManager.GetNextUnlockableRace())} Games\n(Unlock with {RaceManager.GetRaceName(RaceManager.GetNextUnlockableRace() - 1)} or Random)";

        }

        if (UnlockManager.IsRaceUnlock(unlocked))
        {
            raceUnlockProgressText.text = string.Empty;
        }

        

        //gain some triggers from leveling up too.
        if (unlocked == UnlockType.None)
        {
            // A level up, or a race being the last unlock, can trigger a level-based unlock. The
            // check below tries again whenever some unlock exists at or below the current level.
            if (gainedLevel || UnlockManager.IsRaceUnlock(UnlockManager.GetLastUnlocked()))
            {
                unlocked = UnlockManager.UnlockTriggeredByLevelUp(UnlockManager.CurrentLevel());
            }
        }

        if (unlocked == UnlockType.None && UnlockManager.GetUnlockTypeForLevelOrBelow(UnlockManager.CurrentLevel()) != UnlockType.None)
        {
            unlocked = UnlockManager.UnlockTriggeredByLevelUp(UnlockManager.CurrentLevel());
        }

        
        SaveManager.SetInt("UnlockExperience", targetExperience);
        
        // Computed after the new experience is stored, against the requirement from before the
        // game. A level up overrides this with a full, white bar.
        var targetFillAmount = (float) UnlockManager.CurrentExperience() / nextLevelRequirement; 
        

        var endColor = Helpers.HexToColor("D88215");
        if (gainedLevel)
        {
            endColor = Color.white;
            targetFillAmount = 1f;
        }
        
        // Without tweening, the final bar, text, buttons, explosion and unlock are applied at
        // once, and the method returns.
        if (!tweenBar)
        {
            progressBar.slicedSpriteBar.color = endColor;
            levelText.text = $"Level {UnlockManager.CurrentLevel()}";
            buttonOkay.gameObject.SetActive(true);
            buttonQuit.gameObject.SetActive(true);
            tweenText.text = $"{(float)UnlockManager.CurrentExperience()}/{nextLevelRequirement}";
            progressBar.Value = targetFillAmount;

            if (gainedLevel)
            {
                tweenText.text = "Level Up!";
                var explosion = Helpers.Create("OrangeExplosion", progressBar.transform);
                explosion.transform.localPosition = new Vector3(-200, 0);
                explosion.transform.parent = unlockVisualContainer;
            }
            if (unlocked != UnlockType.None)
            {
                ShowUnlocked(unlocked);
            }

            return;
        }
       
        // SetUpdate(true) runs both one-second tweens on unscaled time, so they still play when
        // Time.timeScale is 0.
        barTween = DOVirtual.Float(progressBar.Value, targetFillAmount, 1f, value => { progressBar.Value = value; })
            .SetUpdate(true)
            .OnComplete(() =>
            {
                progressBar.slicedSpriteBar.color = endColor;
                levelText.text = $"Level {UnlockManager.CurrentLevel()}";
                buttonOkay.gameObject.SetActive(true);
                buttonQuit.gameObject.SetActive(true);
            });

        var tweenValue = (float)UnlockManager.CurrentExperience();
        // On a level up the counter runs to the full requirement. Its completion then shows Level
        // Up!, the explosion and any unlock.
        if (gainedLevel)
        {
            tweenValue = nextLevelRequirement;
        }

        xpTextTween = DOVirtual.Float(previousExperience, tweenValue, 1f, value => { tweenText.text = $"{(int) value}/{nextLevelRequirement}"; })
            .SetUpdate(true)
            .OnComplete(() =>
            {
                if (gainedLevel)
                {
                    tweenText.text = "Level Up!";
                    var explosion = Helpers.Create("OrangeExplosion", progressBar.transform);
                    explosion.transform.localPosition = new Vector3(-200, 0);
                    explosion.transform.parent = unlockVisualContainer;
                }
                if (unlocked != UnlockType.None)
                {
                    ShowUnlocked(unlocked);
                }
            });

    }

    /// <summary>
    /// A card unlock spawns that card in the visual container; any other unlock shows its sprite
    /// instead.
    /// </summary>
    private void ShowUnlocked(UnlockType unlocked)
    {
        mainText.text =
            $"You have unlocked: {(UnlockManager.GetUnlockTitleText(unlocked)) + "\n" + (UnlockManager.GetUnlockDescText(unlocked))} \n";

        //art instead of text in some cases.
        var cardType = UnlockManager.GetCardTypeForUnlock(unlocked);
        if (cardType != CardType.None)
        {
            var cardObject = Helpers.CreateInstance<CardObject>("Card", unlockVisualContainer);
            cardObject.SetCard(new Card(cardType));
            cardObject.MoveSortingLayersForward(true);
        }
        else
        {
            unlockSprite.gameObject.SetActive(true);
            unlockSprite.sprite = UnlockManager.GetUnlockSprite(unlocked);
        }
        
    }


    /// <summary>
    /// Resets the tally and queues one line per bonus, then a blank line and a Total line that is
    /// not summed. Example: finishing (100), winning (20) and a fate roll of 30 give Total: +150,
    /// and level 1 adds 200 more.
    /// </summary>
    private int ShowTotalTween()
    {
        totalTextMesh.text = string.Empty;
        totalTextSequence = DOTween.Sequence();
        totalTexts.Clear();
        total = 0;
        totalTextString = "Experience Gained\n\n";
        totalTextMesh.text = totalTextString;

        AddXPBonus(100, "Game Finished");

        if(RankManager.Instance.lastResultPlayerWon)
        {
            AddXPBonus(20, "Win Bonus");
        }

        if (Game.randomClicked)
        {
            AddXPBonus(50, "Random Bonus");
        }

        foreach (var questType in UnlockManager.questConditionsMet)
        {
            AddXPBonus(UnlockManager.GetQuestScore(questType), UnlockManager.GetQuestDesc(questType));
            UnlockManager.QuestBonusAwarded(questType);
        }

        if (Game.gameMode == GameMode.Ranked)
        {
            // Twice the current rank, so rank 15 gives 30.
            AddXPBonus(RankManager.Instance.currentRank*2, "Rank Bonus");
        }

        AddXPBonus(Helpers.RandomIntFromRangeInclusive(10, 50), "Fate Bonus");

        if(UnlockManager.CurrentLevel() == 1)
            AddXPBonus(200, "First Game Bonus");

        
        totalTexts.Add(string.Empty);
        AddXPBonus(this.total, "Total", false);
        


        totalTextSequence.AppendInterval(.5f);
        // There is one callback for each queued line, so each callback removes exactly one line.
        // Half-second gaps separate them, and IncreaseBar runs last.
        for (int i = 0; i < totalTexts.Count; i++)
        {
            totalTextSequence.AppendCallback(ShowNextLine);
            totalTextSequence.AppendInterval(.5f);
        }
        totalTextSequence.AppendCallback(IncreaseBar);
        totalTextSequence.Play();


        return total;
    }

    private void ShowNextLine()
    {
        totalTextString += $"{totalTexts[0]}\n";
        totalTexts.RemoveAt(0);
        totalTextMesh.text = totalTextString;
        // The header splits into 3 pieces and each shown line adds one, so after n lines this
        // value is n minus 5. From the sixth line on, the text moves up 20 units per extra line,
        // reaching 329 at six.
        var lengthExtra = totalTextString.Split('\n').Length - 8;
        if (lengthExtra > 0)
        {
            //move up line a display length
            totalTextMesh.transform.SetLocalPositionY(309f + (20f*lengthExtra));
        }
    }

    /// <summary>
    /// Passing false lets the Total line be listed without adding itself to the total.
    /// </summary>
    private void AddXPBonus(int score, string desc, bool addToScore = true)
    {
        totalTexts.Add($"{desc}: +{score}");
        if (addToScore)
        {
            total += score;
        }
    }

    private Sequence totalTextSequence;

    private void OnDisable()
    {
        // If the screen closes mid-tally, IncreaseBar still saves the experience before the
        // sequence is killed, since killing it skips the remaining callbacks.
        if (totalTextSequence!= null && totalTextSequence.IsPlaying())
        {
            IncreaseBar();
            totalTextSequence.Kill();
        }
        
        foreach (Transform child in unlockVisualContainer)
        {
            child.gameObject.DestroySelf();
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // A click triples the speed of the running bar and counter tweens.
            if (xpTextTween != null && xpTextTween.IsPlaying())
            {
                xpTextTween.timeScale = 3f;
                barTween.timeScale = 3f;
            }

            if (totalTextSequence != null && totalTextSequence.IsPlaying())
            {
                // While the tally is still running, a click shows every remaining line, stops the
                // sequence and runs IncreaseBar itself, which the killed sequence would never
                // call.
                while (totalTexts.Count > 0)
                {
                    ShowNextLine();
                }
                
                totalTextSequence.Kill();
                
                IncreaseBar();
            }
        }
    }






}
