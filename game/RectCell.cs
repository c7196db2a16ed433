/*
 * Models one board sector. It holds at most one placed card object, a list of colonist actors and
 * an optional enemy, and it draws the stack count, military block text and border colour. Placing
 * a card goes through SetCardType, which rebuilds the card visual and then runs the card's
 * enter-play effect through Card. Actors enter through SpawnActor and AddActor and leave through
 * RemoveActor, and each of these re-lays the row of actor sprites. Zoom moves the cell between the
 * normal render layer and layer 10, and the sorting orders are raised or lowered to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Gamelogic.Grids;
using TMPro;
using UnityEngine;

public partial class RectCell : SpriteCell
{
    /// <summary>
    /// Target position of the cell. It is not read or written in this class.
    /// </summary>
    public Vector3 finalPos;
    /// <summary>
    /// Border colour that TweenToDefaultColor fades back to after a flash.
    /// </summary>
    public Color defaultColor;
    public Transform actorContainer;
    /// <summary>
    /// Colonist actors standing on this sector. The count of this list is the colonist count, and
    /// IsFull treats three entries as full.
    /// </summary>
    public List<Actor> actors = new List<Actor>();
    public List<int> sortingLayers = new List<int>();
    public Actor enemy;
    public CardObject cardObject;

    public RectGrid<RectCell> grid;
    public RectPoint point;
    public TextMeshPro militaryText;
    /// <summary>
    /// Military value shown on an empty sector by SetMilitaryBlock. ShowExplorable compares it with
    /// the board's total military.
    /// </summary>
    public int militaryBlock;
    public bool showMilitaryBlock;
    /// <summary>
    /// Number of colonists already settled here. CanSettle subtracts it from the card's house
    /// count.
    /// </summary>
    public int numSettled;
    public SpriteRenderer background;
    public tk2dSlicedSprite borderSprite;
    public TextMeshPro readyColonistsText;
    public TextMeshPro stackText;
    public int bonusMilitary;
    /// <summary>
    /// Count of cards stacked on this sector. The text only appears once the count reaches 2, and
    /// only when UpdateStackText allows it.
    /// </summary>
    public int stackSize;
    public int bonusHabitats;
    /// <summary>
    /// Card type that was here before the most recent SetCardType call, captured before anything is
    /// replaced.
    /// </summary>
    public CardType previousCardType;
    public CardType faceDownCardType;

    /// <summary>
    /// Active border-colour tween. While it plays, SetColor only changes baseColor, and the running
    /// lerp picks up the new target.
    /// </summary>
    private Tweener colorTweener;
    /// <summary>
    /// Target colour for the border lerp. It is read on every tween update, so changing it during a
    /// tween redirects the fade.
    /// </summary>
    private Color baseColor;
    private Color tweenStartColor;
    public Tweener zoomTweener;
    private bool zoomed;

    public bool isOccupied
    {
        get
        {
            return actors.Count > 0;
        }
    }

    /// <summary>
    /// Same as isOccupied, because every actor on a cell counts as a player unit.
    /// </summary>
    public bool hasPlayerUnit
    {
        get
        {
            return isOccupied;
        }
    }

    public bool hasEnemy
    {
        get
        {
            return enemy != null;
        }
    }

    // Use this for initialization
    public void Init()
    {
        numSettled = 0;
        actors.Clear();
        SetCardType(CardType.None);

        faceDownCardType = CardType.None;

        militaryBlock = 0;
        militaryText.text = string.Empty;

        background.gameObject.SetActive(false);

        bonusMilitary = 0;
        bonusHabitats = 0;

        stackSize = 0;

        UpdateStackText();
    }

    /// <summary>
    /// Replaces the card on this sector and returns the new card object, or null for CardType.None.
    /// Stack size works like this. Any type other than OpenSpace adds one, None resets it to 0 and
    /// OpenSpace forces it to 1. For example, a stack of 2 given a new planet becomes 3. The old
    /// card object is always destroyed first. If placingCardObject is given, it is reused instead
    /// of creating a new one. The card's enter-play ability runs last, after all visuals are set.
    /// </summary>
    public CardObject SetCardType(CardType cType, CardObject placingCardObject = null, bool building = false)
    {
        previousCardType = GetCardType();

        if (building)
            SetMilitaryBlock(0);

        // The increment happens before the None and OpenSpace overrides, so those two cases end at
        // exactly 0 and 1.
        if (cType != CardType.OpenSpace)
            AdjustStackSize(1);
        if(cType == CardType.None)
            stackSize = 0;
        if (cType == CardType.OpenSpace)
            stackSize = 1;

        // Adding zero only refreshes the stack text with the final value.
        AdjustStackSize(0);

        if (cardObject != null)
            cardObject.gameObject.DestroySelf();
        cardObject = null;

        if (cType == CardType.None)
        {
            return null;
        }

        if (placingCardObject == null)
        {
            //add card
            CardObject newCard = Helpers.CreateInstance<CardObject>("Card", transform, true);
            newCard.SetCard(new Card(cType), false);
            cardObject = newCard;
        }
        else
            cardObject = placingCardObject;

        //do stuff for building planet
        if (Card.BuiltOnWorld(cType))
        {
            // The Formicary bonus and goal progress apply only to a real build, not to a plain
            // placement. The bonus is also skipped while a quick save is loading, so restoring a
            // board does not spawn extra colonists.
            if (building)
            {
                if (Board.Instance.HasCardPlayed(CardType.Formicary) && !QuickSaveManager.loading)
                {
                    if (Board.Instance.GetCenterCell().IsFull())
                        Game.Instance.ShowReminderText("Formicary is full! Max 3 colonists!");
                    else
                        Board.Instance.GetCenterCell().SpawnColonists(1);
                }

                if (Game.Instance.GetCurrentConditionType() == ConditionType.Upgrade3Planets)
                    Goal.IncreaseGoalProgress(1);
            }
        }

        //activate visuals
        cardObject.transform.localScale = Vector3.one;
        cardObject.gameObject.SetLayerRecursively(0);
        cardObject.discardResourceSprite.gameObject.SetActive(false);
        cardObject.placementText.text = string.Empty;
        cardObject.costText.text = string.Empty;
        cardObject.passiveText.text = Card.GetPassiveText(cType, this);
        cardObject.mainText.text = Card.GetMiddleText(cType, this);
        cardObject.UpdateDisplay(this);
        cardObject.MoveSortingLayersForward(false);
        // Puts the planet sprite at sorting order 9 inside the card's layers.
        cardObject.planetSprite.sortingOrder = 3 * 3;
        Player.Instance.UpdateResourceDisplay();

        // Once a card occupies the sector, the military block text is hidden.
        showMilitaryBlock = false;
        militaryText.text = string.Empty;

        Card.DoComesIntoPlayAbility(cType, this);

        return cardObject;
    }

    /// <summary>
    /// Spawns colonists and caps the sector at 3 unless spawnIfFull is set. For example, with 2
    /// colonists present and count 2, count is cut to 1 and a reminder is shown. With 3 present,
    /// count becomes 0 and nothing spawns. Setting ready to false marks every new colonist as not
    /// ready.
    /// </summary>
    public void SpawnColonists(int count = 1, bool ready = true, bool spawnIfFull = false)
    {
        if (count + NumColonists() > 3 && !spawnIfFull)
        {
            count = 3 - NumColonists();
            Game.Instance.ShowReminderText(Card.AddIcons("Max 3 {P} per sector!"));
        }

        List<Actor> spawnedActors = SpawnActors(ActorType.Colonist, count);
        foreach (Actor actor in spawnedActors)
        {
            if (!ready)
                actor.SetReady(false);
        }
    }

    internal List<Actor> SpawnActors(ActorType type, int count)
    {
        List<Actor> result = new List<Actor>();

        for (int i = 0; i < count; i++)
        {
            result.Add(SpawnActor(type));
        }

        return result;
    }

    /// <summary>
    /// Builds an actor from the Actor prefab, parents it to actorContainer, and registers it with
    /// this cell and with Board.actorsOnBoard. It then gives the actor the next global id and names
    /// the object with its type and id. AddActor runs before Init and SetSprite, so the cell link
    /// and layout exist when the actor initialises. Each colonist spawned this way counts toward
    /// the Gain3Colonists goal.
    /// </summary>
    public Actor SpawnActor(ActorType type)
    {
        SpriteRendererGo newActorGO = Helpers.CreateInstance<SpriteRendererGo>("Actor", transform, false);
        newActorGO.gameObject.AddComponent<Actor>();
        Color actorColor = Actor.GetSpriteColor(type);
        string spriteName = Actor.GetSpriteName(type);

        Actor newActor = newActorGO.gameObject.GetComponent<Actor>();
        newActor.transform.parent = actorContainer;
        newActor.spriteRenderer = newActorGO.spriteRenderer;
        newActor.spriteRenderer.color = actorColor;
        // Sorting order 102 is the unzoomed actor order. Zoom swaps it with 202.
        newActor.spriteRenderer.sortingOrder = 100 + 2;
        newActor.type = type;
        AddActor(newActor);
        newActor.Init();
        newActor.SetSprite(spriteName);

        newActor.transform.localPosition = Vector3.zero;
        newActor.transform.localScale = Vector3.one * Actor.GetScaleFactor(type);
        Board.Instance.actorsOnBoard.Add(newActor);
        newActor.UpdateColor();
        newActor.actorId = Actor.nextActorId;
        Actor.nextActorId += 1;
        newActor.gameObject.name = newActor.type.ToString() + " " + newActor.actorId;
        Player.Instance.UpdateResourceDisplay();


        if (Game.Instance.GetCurrentConditionType() == ConditionType.Gain3Colonists && newActor.type == ActorType.Colonist)
            Goal.IncreaseGoalProgress(1);

        return newActor;
    }

    

    /// <summary>
    /// Sets the military value shown on an empty sector. A value of 0 clears the text, values 1 to
    /// 7 show the attack icon and the number, and values above 7 add a card icon line. Any placed
    /// card blanks the text again, so the block shows only on sectors without a card.
    /// </summary>
    internal void SetMilitaryBlock(int value)
    {
        showMilitaryBlock = true;
        militaryBlock = value;
        militaryText.text = string.Empty; //this is set below if the block is greater than 0.
        if (value > 0)
            militaryText.text = string.Format("<sprite=\"icons\" name=\"attack\"> {0}", militaryBlock);
        if (value > 7)
            militaryText.text = string.Format("\n<sprite=\"icons\" name=\"attack\"> {0}\n+<sprite=\"icons\" name=\"card\">", militaryBlock);

        if (GetCardType() != CardType.None)
            militaryText.text = string.Empty;

    }

    public Actor AddActor(Actor newActor)
    {
        actors.Add(newActor);
        newActor.cell = this;
        UpdateActorVisuals();
        return newActor;
    }

    /// <summary>
    /// Lays actors out left to right at x = -25, 0 and 25 within actorContainer. DOKill stops any
    /// earlier move so two tweens never fight over one transform. The next slot continues at +25,
    /// so a fourth actor would land at x = 50.
    /// </summary>
    private void UpdateActorVisuals()
    {
        float targetX = -25;

        foreach (var actor in actors)
        {
            actor.transform.parent = actorContainer;
            actor.transform.DOKill();
            actor.transform.DOLocalMove(new Vector3(targetX, 0, 0), 0.3f);
            targetX += 25;
        }
    }

    /// <summary>
    /// Removing an actor that is not in the list does nothing except re-run the layout.
    /// </summary>
    public void RemoveActor(Actor a)
    {

        if (actors.Contains(a))
            actors.Remove(a);

        UpdateActorVisuals();
    }

    internal void HoverOut()
    {
    }

    public void AdjustStackSize(int amount)
    {
        stackSize += amount;
        UpdateStackText();
    }

    /// <summary>
    /// The count is shown only when the stack is 2 or more. It is also hidden unless Race1 is
    /// unlocked or the game is in IzuMode.
    /// </summary>
    private void UpdateStackText()
    {
        stackText.text = stackSize.ToString();
        if (stackSize < 2)
            stackText.text = string.Empty;
        if (!UnlockManager.IsUnlocked(UnlockType.Race1) && Game.gameMode != GameMode.IzuMode)
            stackText.text = string.Empty;
    }

    /// <summary>
    /// For Formids with a non-empty stack, hovering refreshes the stack text and makes it visible.
    /// </summary>
    internal void HoverOver()
    {
        if (Game.currentRace == RaceType.Formids && stackSize > 0)
        {
            UpdateStackText();
            stackText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Flashes the border green, fades it back over 3 seconds and floats a "+amount" text near the
    /// cell. The showPlus flag is not read.
    /// </summary>
    public void ShowBuffAnim(int amount, bool showPlus = true)
    {
        SetColor(Color.green);
        TweenToDefaultColor(3.0f);
        Game.Instance.ShowReminderText("+" + amount, 10.0f, transform.position.RandomShifted(50).TranslateFromMainWorldToTk2dWorld(), Color.white);
    }

    private void HandleKilledActor(ActorType type, int hp, ActorType attackerType)
    {
    }

    /// <summary>
    /// Removes the first actor in the list through DestroyActor and flashes the border in the given
    /// colour. A cell with no actors is left untouched.
    /// </summary>
    public void Attack(Color color, float duration = 1.0f, ActorType attackerType = ActorType.None)
    {
        if (actors.Count < 1)
            return;

        colorTweener.Goto(5);

        DestroyActor(actors[0], true, attackerType);

        SetColor(color);
        TweenToDefaultColor(duration);
    }

    /// <summary>
    /// A duration below 0.01 seconds sets the border colour at once. A longer duration starts a 0
    /// to 1 float tween that lerps from the start colour to baseColor.
    /// </summary>
    public void SetColor(Color color, float duration = 0)
    {
        baseColor = color;

        if (colorTweener != null && colorTweener.IsPlaying())
            return;

        if (duration < 0.01f)
        {
            borderSprite.color = color;
        }
        else
        {
            tweenStartColor = Color;
            colorTweener = DOVirtual.Float(0, 1, duration, (fValue) =>
            {
                borderSprite.color = Color.Lerp(tweenStartColor, baseColor, fValue);
            });
        }
    }

    public void TweenToDefaultColor(float duration = 1.0f)
    {
        SetColor(defaultColor, duration);
    }

    public void Init(RectGrid<RectCell> grid, RectPoint point)
    {
        this.grid = grid;
        this.point = point;
    }

    internal bool HasCellVisual()
    {
        return Board.Instance.cellVisualCells.Contains(this);
    }

    /// <summary>
    /// Counts every actor toward the cap of 3, the same limit SpawnColonists enforces.
    /// </summary>
    internal bool IsFull()
    {
        return actors.Count >= 3;
    }

    public CardType GetCardType()
    {
        if (cardObject == null)
            return CardType.None;

        return cardObject.card.type;
    }

    /// <summary>
    /// Highlights the sector in white when its card can use its ability or still has a free house
    /// for settling.
    /// </summary>
    internal void ShowActivation()
    {
        if (GetCardType() != CardType.None)
        {
            if (CanActivateAbility() || CanSettle())
                Board.Instance.CreateCellVisual(this, Color.white);
        }
    }

    public bool CanActivateAbility()
    {
        if (cardObject == null)
            return false;

        return Card.CanActivateAbility(cardObject.card.type, this, NumColonists());
    }

    /// <summary>
    /// True while the card's house count exceeds numSettled. For example, 2 houses with 1 settled
    /// returns true, and 2 with 2 returns false.
    /// </summary>
    public bool CanSettle()
    {
        if (cardObject == null)
            return false;

        return Card.GetNumHouses(cardObject.card.type, this) - numSettled > 0;
    }

    internal void ActivateAbility()
    {
        Card.DoAbility(GetCardType(), actors.Count, this);
        Game.Instance.ShowEndTurnButton();
    }

    /// <summary>
    /// Records one settled colonist, runs settle effects, and then checks the end conditions. The
    /// placement-match rank check comes first and returns. Otherwise the game is won once the
    /// board's settled total reaches playerScoreGoal.
    /// </summary>
    public void Settle()
    {
        SoundManager.Instance.PlaySound("trumpet");

        numSettled += 1;


        DoSettleAbilities();

        if (Game.Instance.GetCurrentConditionType() == ConditionType.Settle2Colonists)
            Goal.IncreaseGoalProgress(1);

        cardObject.UpdateDisplay(this);
        Player.Instance.UpdateResourceDisplay();

        if (Game.gameMode == GameMode.PlacementMatch && Game.Instance.PlacementMatchRankResult() >= Constants.PLACEMENT_MATCH_MAX_RANK)
        {
            Game.Instance.GameOver(true, "Game Over!");
            return;
        }

        if (Board.Instance.NumSettled() >= Game.Instance.playerScoreGoal)
        {
            Game.Instance.GameOver(true, "You have settled enough colonists such that the colony is sustainable. Your name echoes through history as the founder of a new civilization!");
        }
    }

    /// <summary>
    /// Applies global settle bonuses from Kuldar and NomadicTribe in play. Each adjacent
    /// GalacticLibrary draws one card and gives 1 Oxygen. The card's own settle ability runs last.
    /// </summary>
    private void DoSettleAbilities()
    {
        if (Board.Instance.HasCardPlayed(CardType.Kuldar))
            Player.Instance.GainResource(ResourceType.Hydrogen, 2, instant: true);

        if (Board.Instance.HasCardPlayed(CardType.NomadicTribe))
            Player.Instance.Gain(Card.GetCurrentScavenge(true));

        foreach (var adjacentCell in Board.Instance.GetAdjacent(this))
        {
            if (adjacentCell.GetCardType() == CardType.GalacticLibrary)
            {
                Card.DrawCard();
                Player.Instance.GainResource(ResourceType.Oxygen, 1, origin: adjacentCell.transform.position);
            }
        }


        Card.DoSettleAbility(GetCardType(), NumColonists(), this);
    }

    public int NumColonists()
    {
        return actors.Count;
    }

    public int NumReadyUnits()
    {
        return actors.Count(x => x.ready == true);
    }

    internal bool HasReadyUnit()
    {
        return actors.Any(x => x.ready == true);
    }

    /// <summary>
    /// Enumerable.First throws when no actor is ready, so callers should check HasReadyUnit first.
    /// </summary>
    internal Actor FirstReady()
    {
        return actors.First(x => x.ready == true);
    }

    /// <summary>
    /// Clears the selection before the card's production ability runs and restores it afterwards on
    /// this cell's point. It then shows the card title and after text as a reminder. Requires a
    /// card on the sector.
    /// </summary>
    internal void DoProductionAbility()
    {
        TutorialManager.Instance.tutorialArrows.ClearAndDestroyList();

        TutorialManager.Instance.SpawnTutorialArrow(cardObject.passiveText.transform, ArrowDirection.Right, false, 4.5f, 1.3f);

        Board.Instance.RemoveSelection();
        Card.DoProductionAbility(cardObject.card.type, this);
        Board.Instance.ShowSelection(point, Color.white);
        Game.Instance.ShowReminderText(cardObject.titleText.text + " - " + cardObject.afterText.text);
    }

    /// <summary>
    /// Highlights each adjacent sector that has no card. While the warning counter is below 3,
    /// every such sector is highlighted. After that, a sector needs a total board military at least
    /// equal to its block. A missing counter reads as -1, so it counts as below 3.
    /// </summary>
    internal void ShowExplorable()
    {
        foreach (var cell in Board.Instance.GetAdjacent(this))
        {
            if (SaveManager.GetInt("militaryWarningCount") < 3 || Board.Instance.TotalMilitary() >= cell.militaryBlock)
            {
                if (cell.GetCardType() == CardType.None)
                {
                    Board.Instance.CreateCellVisual(cell, default(Color));
                }
            }
        }
    }

    /// <summary>
    /// Zooming in doubles the scale over 0.3 seconds and moves the card, actors, background and
    /// stack text to layer 10 with higher sorting orders. Zooming out reverses all of it. A scale
    /// above 1.1 marks the zoomed state, so a repeated call in the same direction returns early.
    /// Cards in row Y = 4 are also shifted down 120 units while zoomed, and zooming out returns
    /// them to their map position.
    /// </summary>
    internal void Zoom(bool zoomIn = true)
    {
        if (zoomIn)
        {
            if (transform.localScale.x > 1.1f)
                return;

            Board.Instance.zoomedInCard = true;

            SoundManager.Instance.PlaySound("WCShort6");
            if (zoomTweener != null)
                zoomTweener.Kill();
            // Starting from scale 1 makes the grow tween begin at the same point even if an
            // earlier tween was killed midway.
            transform.localScale = Vector3.one;
            // SetAutoKill(false) keeps the tweener alive after it finishes, so it can be killed
            // explicitly on the next zoom.
            zoomTweener = transform.DOScale(Vector3.one * 2, 0.3f).SetAutoKill(false);
            zoomTweener.Play();

            if (cardObject != null)
            {
                cardObject.MoveSortingLayersForward(true);

                if (point.Y == 4)
                    transform.DOLocalMoveY(Board.Instance.map[point].y - 120, 0.3f);
            }

            background.gameObject.SetActive(true);
            if (cardObject != null)
                cardObject.gameObject.SetLayerRecursively(10);

            foreach (var actor in actors)
            {
                actor.gameObject.SetLayerRecursively(10);
                // Zoomed orders keep the actors at 202 above the background at 100 and the stack
                // text at 102.
                actor.spriteRenderer.sortingOrder = 2 * 100 + 2;
            }

            background.sortingOrder = 2 * 50;
            background.gameObject.SetLayerRecursively(10);

            stackText.sortingOrder = 2 * 50 + 2;
            stackText.gameObject.SetLayerRecursively(10);
        }
        else
        {
            if (transform.localScale.x < 1.1f)
                return;

            SoundManager.Instance.PlaySound("WCShort9");
            if (zoomTweener != null)
                zoomTweener.Kill();
            zoomTweener = transform.DOScale(Vector3.one, 0.3f).SetAutoKill(false);
            zoomTweener.Play();

            if (cardObject != null)
            {
                cardObject.MoveSortingLayersForward(false);

                transform.DOLocalMoveY(Board.Instance.map[point].y, 0.3f);
            }

            foreach (var actor in actors)
            {
                actor.gameObject.SetLayerRecursively(0);
                actor.spriteRenderer.sortingOrder = 100 + 2;
            }

            background.gameObject.SetActive(false);
            if (cardObject != null)
                cardObject.gameObject.SetLayerRecursively(0);

            // Unzoomed orders are 10 for the background and 11 for the stack text, both below the
            // actors at 102.
            background.sortingOrder = 2 * 5;
            background.gameObject.SetLayerRecursively(0);

            stackText.sortingOrder = 2 * 5 + 1;
            stackText.gameObject.SetLayerRecursively(0);
        }
    }

    internal int GetNumHouses()
    {
        if (GetCardType() == CardType.None)
            return 0;

        return Card.GetNumHouses(cardObject.card.type, this);
    }

    /// <summary>
    /// Counts adjacent sectors that are OpenSpace or whose card's foundation category is OpenSpace.
    /// </summary>
    public int NumAdjacentNonPlanet()
    {
        int result = 0;

        foreach (var cell in Board.Instance.GetAdjacent(this))
        {
            if (cell.GetCardType() == CardType.OpenSpace || Card.GetFoundationCategory(cell.GetCardType()) == CardType.OpenSpace)
                result++;
        }

        return result;
    }

    public void UpdateCellDisplay()
    {
        UpdateStackText();
        if (GetCardType() != CardType.None)
            cardObject.UpdateDisplay(this);
    }
}
