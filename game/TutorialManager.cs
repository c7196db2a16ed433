/*
 * Runs a scripted tutorial of 38 numbered steps. Each step has popup text, a popup position,
 * optional arrows and either a continue button or a game condition that ends it. StartTutorial
 * sets the static step counter one below the first step and calls ShowNextTutorialPopup. That
 * method clears the old arrows, advances the counter and, after 0.3 seconds, sets up the step,
 * shows its popup and checks whether it is already complete. Update polls CheckTutorialStepDone
 * about once a second, and that check advances steps without a continue button when
 * IsTutorialStepDone reports their condition met. Other classes read the shared step counter
 * through IsSpecialStep and TutorialBefore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class TutorialManager : Singleton<TutorialManager>
{
    /// <summary>
    /// Popup positions handed to PopupManager.ShowTutorialPopup; GetTutorialStepPos picks one per
    /// step.
    /// </summary>
    private static Vector3 TOP_RIGHT = new Vector3(2059, 1298);
    private static Vector3 BOTTOM_RIGHT = new Vector3(2059, 793);
    private static Vector3 TOP_LEFT = new Vector3(1083, 1298);
    private static Vector3 BOTTOM_LEFT = new Vector3(1083, 793);
    /// <summary>
    /// Static, so it is shared by every reader and keeps its value across scene loads;
    /// StartTutorial overwrites it each time a tutorial begins. Holds the step currently shown,
    /// from 1 to 38 during the tutorial.
    /// </summary>
    public static int currentTutorialStep = 0;
    /// <summary>
    /// Set to true the moment a step is advanced automatically, so the one-second poll cannot
    /// advance the same step again while the delayed popup is pending. It is cleared inside the
    /// delayed action once the new popup is up.
    /// </summary>
    private bool tutorialStepDone = false;
    /// <summary>
    /// With a value of 1, StartTutorial sets the counter to 0 and the first increment shows step 1.
    /// </summary>
    private int startTutorialAt = 1;
    /// <summary>
    /// Arrows belonging to the current step; every step change and every half-step swap destroys
    /// them all before new ones are added.
    /// </summary>
    public List<TutorialArrow> tutorialArrows = new List<TutorialArrow>();
    /// <summary>
    /// Accumulates frame time so completion is polled roughly once per second rather than every
    /// frame.
    /// </summary>
    private float tutorialCheckTimer;
    private bool showTutorialStepNumber = false;    // Only enable for debugging purposes
    /// <summary>
    /// Makes the mid-step arrow swap in CheckHalfStep happen at most once per step;
    /// SetupTutorialStep clears it for each new step.
    /// </summary>
    private bool halfStepDone = false;

    // Used for specific steps to not cause problems
    internal bool IsSpecialStep(SpecialTutorialStep step)
    {
        // Outside Tutorial mode this is false whatever the static counter holds, so a stale step
        // number cannot affect other game modes.
        if (!InTutorial())
            return false;
        return currentTutorialStep == (int) step;
    }

    void Update()
    {
        tutorialCheckTimer += Time.deltaTime;
        // The timer resets to 0 rather than subtracting one second, so the leftover fraction is
        // dropped and the interval is slightly longer than a second.
        if (tutorialCheckTimer > 1)
        {
            tutorialCheckTimer = 0;
            CheckTutorialStepDone();
        }
    }

    /// <summary>
    /// Advances to the next step directly, with no completion check.
    /// </summary>
    public void ContinueClicked()
    {
        ShowNextTutorialPopup();
    }

    public void StartTutorial(GameMode gameMode)
    {
        // Only Tutorial mode starts at startTutorialAt. Any other mode leaves startFrom at 0, so
        // the counter becomes -1 and the next popup shows step 0.
        int startFrom = 0;
        if (gameMode == GameMode.Tutorial)
        {
            startFrom = startTutorialAt;
        }

        // One below the wanted step, because ShowNextTutorialPopup increments before showing.
        currentTutorialStep = startFrom - 1;
        ShowNextTutorialPopup();
    }

    public void ShowNextTutorialPopup()
    {
        // Remove last tutorial step arrows
        Helpers.ClearAndDestroyList(tutorialArrows);

        // Incrementing first means the counter already names the new step when the delayed action
        // runs.
        currentTutorialStep++;
        // Step 38 is the last step with text; reaching 39 ends the tutorial instead of showing a
        // popup.
        if (currentTutorialStep > 38)
        {
            NextTutorialButtonClicked();
            return;
        }

        // The arrows are cleared at once, but setup and the popup wait 0.3 seconds. During that
        // wait tutorialStepDone is still true after an automatic advance, which keeps the poll
        // from firing.
        this.CallActionDelayed(() =>
        {
            // Runs before the popup is shown, so the step's arrows and any state changes, such as
            // spawned colonists or inserted cards, are in place when its text appears; it also
            // resets halfStepDone.
            SetupTutorialStep(currentTutorialStep);

            // Card.AddIcons processes the brace tokens such as {H} and {O} in the step text.
            string tutorialStepText = Card.AddIcons(GetTutorialStepText(currentTutorialStep));
            if (showTutorialStepNumber)
                tutorialStepText += "\n\n                                    " + currentTutorialStep.ToString();
            PopupManager.Instance.ShowTutorialPopup(tutorialStepText, GetTutorialStepContinueButton(currentTutorialStep),
                GetTutorialStepPos(currentTutorialStep), "PopupTutorial");
            // Turns on the popup's undo button for steps where GetTutorialStepUndo is true, which
            // is only step 8.
            TutorialMoveDone();
            // The flag is cleared and the step is checked immediately, so a step whose condition
            // is already met advances without waiting for the next poll.
            tutorialStepDone = false;
            Debug.Log("Showing tutorial step Popup {0}", currentTutorialStep);
            CheckTutorialStepDone();
        }, 0.3f);
    }

    public void SpawnTutorialArrow(Transform pointedObject, ArrowDirection dir = ArrowDirection.Up, bool uiArrow = true, float arrowDistance = 0, float leftRightOffset = 0)
    {
        // The arrow is created with the pointed object and then initialised; Init takes distance
        // before the UI flag, unlike this method's parameter order. It is recorded in
        // tutorialArrows so the next step change destroys it.
        TutorialArrow arrow = Helpers.CreateInstance<TutorialArrow>("TutorialArrow", pointedObject);
        arrow.Init(pointedObject, dir, arrowDistance, uiArrow, leftRightOffset);
        tutorialArrows.Add(arrow);
    }

    public void CheckTutorialStepDone()
    {
        // Does nothing once this step has been advanced, outside Tutorial mode, or while
        // QuickSaveManager is loading, when board state may not be complete.
        if (tutorialStepDone || !InTutorial() || QuickSaveManager.loading)
            return;

        // Tutorial for this step doesn't have a 'continue' button, so move the tutorial along
        if (!GetTutorialStepContinueButton(currentTutorialStep))
        {
            // Completion is only evaluated while some popup is current.
            if (FrameworkExtensions.IsNotNull(PopupManager.Instance.mCurrentPopup))
            {
                // The half step is checked before completion, so on the tick a step finishes its
                // arrow swap may still run just before the step advances.
                CheckHalfStep();
                if (IsTutorialStepDone())
                {
                    // Advances only if the visible popup is the tutorial popup; if another popup
                    // is on top, the step waits and is checked again on a later poll.
                    if (PopupManager.Instance.IsShowingPopup() && PopupManager.Instance.mCurrentPopup is PopupTutorial)
                    {
                        // Set before DismissPopup and ShowNextTutorialPopup, so any check
                        // triggered during the transition returns early.
                        tutorialStepDone = true; // Stop checks while we go to next popup
                        PopupManager.Instance.DismissPopup();
                        ShowNextTutorialPopup();
                    }
                }
                else
                    HandleMistakes();
            }
        }
    }

    /// <summary>
    /// Only switches the undo button on; it never hides it, so the button's default state on a new
    /// popup decides the other steps.
    /// </summary>
    public void TutorialMoveDone()
    {
        if (FrameworkExtensions.IsNotNull(PopupManager.Instance.mCurrentPopup))
        {
            // mCurrentPopup may be a popup other than PopupTutorial, in which case GetComponent
            // yields nothing and the step is skipped.
            PopupTutorial popup = PopupManager.Instance.mCurrentPopup.GetComponent<PopupTutorial>();
            if (popup.IsNotNull())
            {
                if (GetTutorialStepUndo(currentTutorialStep))
                {
                    popup.undoButton.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// In Tutorial mode, finishing records the FinishTutorials achievement, saves the
    /// NewRankReached flag and switches to Ranked mode. In every mode it then reloads the "game"
    /// scene.
    /// </summary>
    private void NextTutorialButtonClicked()
    {
        switch (Game.gameMode)
        {
            case GameMode.Tutorial:
                AchievementManager.CheckAchivement(Achievement.FinishTutorials);
                SaveManager.SetBool("NewRankReached", true);
                Game.gameMode = GameMode.Ranked;
                break;
        }
        Application.LoadLevel("game");
    }

    internal bool InTutorial()
    {
        return Game.gameMode == GameMode.Tutorial;
    }

    /// <summary>
    /// True while the tutorial has not yet reached the given step. For a step whose value is 25, a
    /// current step of 24 gives true and 25 gives false.
    /// </summary>
    public bool TutorialBefore(SpecialTutorialStep step)
    {
        if (!InTutorial())
            return false;

        // Steps 21 and 47 always report false, so at step 21 even a later step does not count as
        // ahead of the tutorial.
        if (currentTutorialStep == 21 || currentTutorialStep == 47)
        {
            return false;
        }

        return currentTutorialStep < (int) step;
    }

    /// <summary>
    /// Changes arrows partway through a step once the player has done the first half of it. Steps
    /// 13 and 14 share the same rule: once input is back in Playing and cell (3,2) holds a ready
    /// unit, a single arrow on that cell replaces the arrows.
    /// </summary>
    private void CheckHalfStep()
    {
        if (halfStepDone)
            return;

        switch (currentTutorialStep)
        {
            case 13:
                if (Game.Instance.inputState == InputState.Playing && Board.Instance.GetCell(3, 2).HasReadyUnit())
                {
                    Helpers.ClearAndDestroyList(tutorialArrows);
                    SpawnTutorialArrow(Board.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 8);
                    halfStepDone = true;
                }
                break;
            case 14:
                if (Game.Instance.inputState == InputState.Playing && Board.Instance.GetCell(3, 2).HasReadyUnit())
                {
                    Helpers.ClearAndDestroyList(tutorialArrows);
                    SpawnTutorialArrow(Board.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 8);
                    halfStepDone = true;
                }
                break;
            // At step 9, once a player unit stands on cell (2,2), the arrow moves to cell (1,2).
            case 9:
                if (Board.Instance.GetCell(2, 2).hasPlayerUnit)
                {
                    Helpers.ClearAndDestroyList(tutorialArrows);
                    SpawnTutorialArrow(Board.Instance.GetCell(1, 2).transform, ArrowDirection.Down, false, 8);
                    halfStepDone = true;
                }
                break;
            // At step 33, once the game enters the Suffocating state, an arrow marks every cell
            // with a player unit and a reminder text tells the player to choose one.
            case 33:
                if (Game.Instance.inputState == InputState.Suffocating)
                {
                    Helpers.ClearAndDestroyList(tutorialArrows);
                    foreach (RectCell cell in Board.Instance.AllCells())
                    {
                        if (cell.hasPlayerUnit)
                        {
                            SpawnTutorialArrow(cell.transform, ArrowDirection.Down, false, 8);
                        }
                    }
                    Game.Instance.ShowReminderText("Choose a colonist to suffocate.");
                    halfStepDone = true;
                }
                break;
        }
    }

    private void HandleMistakes()
    {
        if (tutorialStepDone)
            return;

        switch (currentTutorialStep)
        {
            case 3:
            case 6:
                break;
        }
    }

    /// <summary>
    /// The parameter shadows the static counter but receives its value. Steps with no case here
    /// show no arrows.
    /// </summary>
    private void SetupTutorialStep(int currentTutorialStep)
    {
        halfStepDone = false;
        switch (currentTutorialStep)
        {
            case 4:
                // Arrow distances and offsets are tuned per step; UI-element arrows pass true for
                // the UI flag and board-cell arrows pass false.
                SpawnTutorialArrow(Game.Instance.playerScoreText.transform, ArrowDirection.Right, true, 10);
                break;
            case 5:
                SpawnTutorialArrow(Player.Instance.resourceTypeDisplays[0].transform, ArrowDirection.Right, true, 6);
                break;
            case 6:
                SpawnTutorialArrow(Board.Instance.GetCenterCell().transform, ArrowDirection.Down, false, 8);
                SpawnTutorialArrow(Board.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 8);
                break;
            case 7:
                SpawnTutorialArrow(Board.Instance.GetCell(2, 2).transform, ArrowDirection.Down, false, 0);
                break;
            case 8:
                SpawnTutorialArrow(Player.Instance.resourceTypeDisplays[0].transform, ArrowDirection.Up, true, 2.5f);
                SpawnTutorialArrow(Player.Instance.resourceTypeDisplays[2].transform, ArrowDirection.Up, true, 2.5f);
                break;
            case 9:
                SpawnTutorialArrow(Board.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 8);
                SpawnTutorialArrow(Board.Instance.GetCell(2, 2).transform, ArrowDirection.Down, false, 8);
                break;
            case 10:
                SpawnTutorialArrow(Board.Instance.GetCell(2, 2).cardObject.placementText.transform, ArrowDirection.Right, false, 6, 1.0f);
                break;
            case 11:
                SpawnTutorialArrow(Board.Instance.GetCell(2, 2).transform, ArrowDirection.Down, false, 8);
                break;
            case 12:
                // Step 12 changes game state: it spawns two colonists on the centre cell and
                // returns input to Playing before pointing at the cell and the resource display.
                Board.Instance.GetCenterCell().SpawnColonists(2, true);
                Game.Instance.GoToState(InputState.Playing);
                SpawnTutorialArrow(Board.Instance.GetCenterCell().transform, ArrowDirection.Down, false, 0);
                SpawnTutorialArrow(Player.Instance.resourceTypeDisplays[2].transform, ArrowDirection.Right, true, 6);
                break;
            case 13:
                SpawnTutorialArrow(Board.Instance.GetCenterCell().transform, ArrowDirection.Down, false, 8);
                SpawnTutorialArrow(Board.Instance.GetCell(3, 2).cardObject.placementText.transform, ArrowDirection.Right, false, 6, 2.5f);
                break;
            case 14:
                SpawnTutorialArrow(Board.Instance.GetCenterCell().transform, ArrowDirection.Down, false, 8);
                SpawnTutorialArrow(Board.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 8);
                break;
            case 15:
                SpawnTutorialArrow(Board.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 0, 1.2f);
                SpawnTutorialArrow(Board.Instance.GetCell(2, 2).transform, ArrowDirection.Down, false, 0, 1.2f);
                break;
            case 16:
                SpawnTutorialArrow(Player.Instance.resourceTypeDisplays[1].transform, ArrowDirection.Up, true, 4);
                break;
            case 17:
                SpawnTutorialArrow(Player.Instance.resourceTypeDisplays[1].transform, ArrowDirection.Up, true, 4);
                break;
            case 18:
                // Puts a MilitarySettlement at index 0 of the player deck; it is the card the
                // following steps expect in hand at slot 0.
                CardManager.Instance.playerDeck.Insert(0, CardType.MilitarySettlement);
                SpawnTutorialArrow(Board.Instance.GetCell(3, 2).cardObject.passiveText.transform, ArrowDirection.Right, false, 4.5f, 1.3f);
                break;
            case 19:
            case 33:
                // Steps 19 and 33 both ask for End Turn, so both point at the parent of the
                // end-turn button.
                SpawnTutorialArrow(Game.Instance.endTurnButtonUp.transform.parent, ArrowDirection.Down, true, 5.5f, -4);
                break;
            case 20:
                SpawnTutorialArrow(Game.Instance.roundText.transform, ArrowDirection.Up, true, 3);
                break;
            case 21:
                SpawnTutorialArrow(Game.Instance.roundText.transform, ArrowDirection.Up, true, 3);
                break;
            case 23:
                // Indexing handCardObjects[0] assumes a card is in hand; step 19 only completes
                // once the hand holds at least one card.
                SpawnTutorialArrow(CardManager.Instance.handCardObjects[0].placementText.transform, ArrowDirection.Right, true, 5, -0.5f);
                break;
            case 24:
                // Marks every cell whose card type can host a MilitarySettlement, then the cost
                // text of the hand card.
                foreach (RectCell cell in Board.Instance.AllCells())
                {
                    if (Card.GetBuildableCardTypes(CardType.MilitarySettlement).Contains(cell.GetCardType()))
                    {
                        SpawnTutorialArrow(cell.transform, ArrowDirection.Down, false, 8);
                    }
                }
                SpawnTutorialArrow(CardManager.Instance.handCardObjects[0].costText.transform, ArrowDirection.Right, true, 5, -0.5f);
                break;
            case 25:
                {
                    SpawnTutorialArrow(Board.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 8);
                    // Steps 25 to 29 locate the first WaterWorld cell with First, which throws
                    // InvalidOperationException if the board has none, so they assume one was
                    // explored earlier.
                    SpawnTutorialArrow(Board.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).transform, ArrowDirection.Down, false, 8);
                    break;
                }
            case 26:
                {
                    SpawnTutorialArrow(Board.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).cardObject.placementText.transform, ArrowDirection.Right, false, 6, 1.0f);
                    // Both arrows point at the same placement text; the sideways offsets of 1 and
                    // 4 place them at two different lines of it.
                    SpawnTutorialArrow(Board.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).cardObject.placementText.transform, ArrowDirection.Right, false, 6, 4f);
                    break;
                }
            case 27:
                {
                    SpawnTutorialArrow(Board.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).cardObject.placementText.transform, ArrowDirection.Right, false, 6, 1.0f);
                    SpawnTutorialArrow(Board.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).cardObject.placementText.transform, ArrowDirection.Right, false, 6, 4f);
                    break;
                }
            case 29:
                {
                    SpawnTutorialArrow(Board.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).transform, ArrowDirection.Down, false, 8);
                    break;
                }
            case 30:
                {
                    SpawnTutorialArrow(Board.Instance.GetCell(2, 2).transform, ArrowDirection.Down, false, 0, 1.2f);
                    break;
                }
            case 31:
                SpawnTutorialArrow(CardManager.Instance.handCardObjects[0].transform, ArrowDirection.Down, true, 8);
                break;
            case 32:
                // Like step 18, this places a card, here a Metropolis, at index 0 of the player
                // deck.
                CardManager.Instance.playerDeck.Insert(0, CardType.Metropolis);
                SpawnTutorialArrow(Player.Instance.resourceTypeDisplays[1].transform, ArrowDirection.Up, true, 4);
                break;
            case 34:
                SpawnTutorialArrow(CardManager.Instance.handCardObjects[0].discardResourceSprite.transform, ArrowDirection.Right, true, 2.5f);
                break;
            case 36:
                // Unzooms the board first so the marked cells are visible. Cells with
                // militaryBlock above 1 get an arrow whose mover is switched off.
                Board.Instance.UnzoomAll();
                foreach (RectCell cell in Board.Instance.AllCells())
                {
                    if (cell.militaryBlock > 1)
                    {
                        SpawnTutorialArrow(cell.transform, ArrowDirection.Down, false, 3);
                        //disable mover since the cell is behind
                        tutorialArrows.Last().mover.enabled = false;
                    }
                }
                break;
            case 37:
                SpawnTutorialArrow(
                    Board.Instance.AllCells()
                        .First(x => x.GetCardType() == CardType.MilitarySettlement).transform, ArrowDirection.Down, false, -1);
                SpawnTutorialArrow(Game.Instance.militaryTotalSprite.transform, ArrowDirection.Right, true, 3);
                break;
        }
    }

    /// <summary>
    /// Completion conditions for the steps that have no continue button; every such step has a case
    /// here. Any other step returns false and only advances through ShowNextTutorialPopup.
    /// </summary>
    private bool IsTutorialStepDone()
    {
        switch (currentTutorialStep)
        {
            case 6:
                return Board.Instance.GetCell(3, 2).hasPlayerUnit;
            case 7:
                // Exploring fills cell (2,2), so any card type other than None means the player
                // chose to explore it.
                return Board.Instance.GetCell(2, 2).GetCardType() != CardType.None;
            case 9:
                // Requires input to be back in Playing as well, so the step does not end partway
                // through the move.
                return Board.Instance.GetCell(2, 2).hasPlayerUnit && Game.Instance.inputState == InputState.Playing;
            case 11:
                // Activating the Rock World uses up the colonist, so no ready unit remaining on
                // (2,2) means the ability was used.
                return !Board.Instance.GetCell(2, 2).HasReadyUnit();
            case 13:
                // Building the habitats changes cell (3,2) to Novalis2.
                return Board.Instance.GetCell(3, 2).GetCardType() == CardType.Novalis2;
            case 14:
                return Board.Instance.GetCell(3, 2).numSettled >= 1;
            case 19:
                // End Turn is complete once round 2 has begun, the drawn card is in hand, the
                // round-over text has gone and input is back in Playing.
                return Game.Instance.currentRound == 2 && CardManager.Instance.handCardObjects.Count >= 1 &&
                       Game.Instance.roundOverText == null && Game.Instance.inputState == InputState.Playing;
            case 25:
                // Needs two ready colonists on the WaterWorld while input is in Playing or
                // UnitSelected, so selecting a unit after the move still counts.
                return Board.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).NumReadyUnits() >= 2 &&
                       (Game.Instance.inputState == InputState.Playing ||
                        Game.Instance.inputState == InputState.UnitSelected);
            case 29:
                // Two activations of the WaterWorld leave at least 2 oxygen.
                return Player.Instance.NumResource(ResourceType.Oxygen) >= 2;
            case 30:
                return Player.Instance.NumResource(ResourceType.Metal) >= 1;
            case 31:
                return Board.Instance.AllCells().Any(x => x.GetCardType() == CardType.MilitarySettlement);
            case 33:
                // Besides round 3 and a card in hand, this waits until no ReminderText object
                // exists, so the suffocation reminder from the half step has gone first.
                return Game.Instance.currentRound == 3 && CardManager.Instance.handCardObjects.Count >= 1 &&
                        UnityEngine.Object.FindObjectOfType<ReminderText>().IsNull();
            case 34:
                // The hand must be empty with no card being cast, meaning the hand card was
                // discarded rather than still being played.
                return CardManager.Instance.hand.Count < 1 && CardManager.Instance.castingCardType == CardType.None;
            case 35:
                // Completes once the board reports a zoomed-in card.
                return Board.Instance.zoomedInCard;
        }
        return false;
    }

    /// <summary>
    /// Returns the popup text for each step. Brace letter tokens such as {H}, {O}, {M} and {D} are
    /// later processed by Card.AddIcons.
    /// </summary>
    public static string GetTutorialStepText(int step)
    {
        switch (step)
        {
            case 1:
                return "*Colonization Instructional Module Initialized*\n\nWelcome back Caretaker! I am COM-78, an AI designed to help you remember your colonization training.";
            case 2:
                return "You have been awakened from cryo-sleep because your colonization vessel has located a potentially habitable solar system.";
            case 3:
                return
                    "In case the mild amnestic effects of cryo hibernation have not fully worn off, allow me to remind you that our mission is to demonstrate the long term viability of this system to sustain human life.";
            case 4:
                return
                    string.Format(Card.AddIcons("We're going to do that by providing \nhabitats {D}  for {0} colonists. We refer to this process colloquially as 'settling'."), Game.Instance.playerScoreGoal);
            case 5:
                return "We have a few resources on the ship to help get started. For example, we have some hydrogen {H} , which is burned to move our colonists around in short range transports.";
            case 6:
                return "Give it a shot! Click on your colonist on the colony ship and then click the nearby planet 'Novalis' to move there (spending one {H}).";
            case 7:
                return "Well done. When you move to a sector that has unexplored sectors adjacent to it, you get to explore one of them! Click the indicated sector to explore it.";
            case 8:
                return "Looks like we've discoverd a Rock World! Rock Worlds are an excellent source of hydrogen {H} (to continue moving and exploring), and metal {M} , which is used for building!";
            case 9:
                return "Move your colonist onto the Rock World so we can harvest some resources!";
            case 10:
                return "The Rock World has two abilities, but in our case the first one (beside the {P} : ) will be used because the Rock World currently has one colonist on it.";
            case 11:
                return "Click the Rock World to select your colonist, then click it again to activate the first Rock World ability and gain {M} {H} (1 metal and 1 hydrogen).";
            case 12:
                return "Nice work! I've awakened a couple more colonists from cryosleep. Now that we have 2 {M}, we can use one of the colonists to build some habitats on Novalis.";
            case 13:
                return "Move a colonist to Novalis, then activate it (click on Novalis to select it, then click again) to spend 2 {M} and build three habitats {D}. \n\n(You will get to explore after you move).";
            case 14:
                return "Construction complete! Now we can settle the other colonist by moving them onto Novalis and activating it again.";
            case 15:
                return "You're well on your way! All of your colonists are now exhausted but will be ready to go next turn.";
            case 16:
                return "When you end your turn, however, you need to pay one oxygen {O} per colonist you have on the board (settled colonists don't count). Each exposed colonist that isn't provided oxygen will suffocate!";
            case 17:
                return "In this case however, we have just enough {O} to provide for our 2 remaining colonists!";
            case 18:
                return "Fortunately for us, Novalis also has Production ability (gain one colonist {P}  and draw a card {C} ) that will trigger when we end the turn.";
            case 19:
                return "So go ahead and click End Turn to pay 2 {O} for your 2 colonists (refreshing them) and trigger Novalis' production ability.";
            case 20:
                return "Welcome to Round 2! Unfortunately Central Command has limited resources to provide to colony ships it has sent out, and we are but one of many.";
            case 21:
                // The round limit comes from Game.Instance.finalRound when the text is built.
                return string.Format("Therefore, we have only {0} rounds to prove that this system is particularly promising as a settlement location. If we cannot, we will truly be alone.", Game.Instance.finalRound);
            case 22:
                return
                    "*Loading Motivation Module*\n\nLet's choose to see these admittedly strict mission parameters as inspiration! With clever planning and a little luck, I'm sure we can avoid succumbing to the harsh void of endless space.";
            case 23:
                return "Anyway! We have drawn a card! Cards represent plans for things you can build to improve our colony. Each card indicates what type of sector it needs to be built in here.";
            case 24:
                return
                    "While we do have several options for Non-Gas worlds that we can build this settlement in, we currenly lack the {O} and {M}  to do so. We also require {O} to sustain our colonists for the next turn. I suggest we harvest the nearby Water World.";
            case 25:
                return "The top ability for the Water World is to draw a card {C} . However, we want to use the bottom ability 2{H}{O} , so move two colonists onto the Water World space.";
            case 26:
                return
                    "IMPORTANT: The ability that will be used when you activate a card is based on the number of colonists currently on that card. It doesn't matter whether they are ready or not.";
            case 27:
                return
                    "This means that you could potentially use the {P}{P} :  ability of the Water World, and then move the remaining colonist off of the world to do something else.";
            case 28:
                return
                    "NOTE: If there are more colonists on a planet than the bottommost ability on the card, it will still be the one used. (i.e if you have 3 colonists on the Water World, each activation will yield 2{H}{O} ) (Two hydrogen and one Oxygen)";
            case 29:
                return "Anyway! Enough chatter! Activate the Water World twice!";
            case 30:
                return "Excellent, now all we need to do is activate our colonist on the Rock World to gain the necessary {M} .";
            case 31:
                return "Great, now place the Military Settlement where you wish! (Click on the Military Settlement card and then a Non-Gas World.";
            case 32:
                return "Oh dear, I suppose this is why I'm the AI and you're the Caretaker. We've spent too much oxygen, and now when we end the turn we're going to lose some colonists.";
            case 33:
                return "Oh well, nothing for it. Fortunately this is just a simulation. Hit End Turn.";
            case 34:
                return
                    "Not much left to learn! One handy trick is that you can discard cards from your hand to gain the resource indicated under them. Simply right click on the card to do so (right click also can be used to undo certain actions).";
            case 35:
                return "Another useful technique is to right click on sector cards on the board to zoom in on them. Give it a try!";
            case 36:
                return "Just one more thing before you can start colonizing for real. We've picked up some hostile signals coming from the outer sectors. I've marked them with {A} .";
            case 37:
                return
                    "Before you explore those sectors, you're going to need to make sure that you have enough Military power {A} to protect the colonists. Your Military Settlement currently provides 2 {A}. Your total is indicated in the top right of the screen.";
            case 38:
                return "Okay you're ready to go! I'm sure you'll make Central Command proud (and save us all from certain doom). Good luck, Caretaker!";
            default:
                // Any step outside 1 to 38, such as step 0, gets a placeholder naming the step
                // number.
                return string.Format("TutorialManager.GetTutorialStepText for {0} not defined", step);
        }
    }

    /// <summary>
    /// The listed 14 steps are completed by game actions polled through IsTutorialStepDone; every
    /// other step returns true and waits for the popup's continue button.
    /// </summary>
    public static bool GetTutorialStepContinueButton(int step)
    {
        switch (step)
        {
            case 6:
            case 7:
            case 9:
            case 11:
            case 13:
            case 14:
            case 19:
            case 25:
            case 29:
            case 30:
            case 31:
            case 33:
            case 34:
            case 35:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Only step 8 offers undo.
    /// </summary>
    public static bool GetTutorialStepUndo(int step)
    {
        switch (step)
        {
            case 8:
                return true;
        }
        return false;
    }

    /// <summary>
    /// The two End Turn steps use the bottom-left position; every other step uses bottom-right.
    /// </summary>
    public static Vector3 GetTutorialStepPos(int step)
    {
        switch (step)
        {
            case 19:
            case 33:
                return BOTTOM_LEFT;
        }

        return BOTTOM_RIGHT;
    }
}
