/*
 * Runs the player's hand and decks. It draws cards into the hand, lays them out, handles hovering
 * and discarding by right-click or long tap, and tracks the single card being cast. hand holds the
 * card types and handCardObjects holds the matching objects, and draws, discards and undos update
 * both lists together. A card being cast either ends in discard through DonePlayingCard or goes
 * back into the hand through UndoPlayedCard. castingCardType is CardType.None whenever nothing is
 * being cast.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class CardManager : Singleton<CardManager>
{
    // cards
    public const int DEFAULT_HAND_SIZE = 4;
    public const float HAND_SPACING = 220;
    
    public Transform handContainer;
    public CardObject castingCardObject;
    public CardType castingCardType;
    public List<CardObject> handCardObjects;

    public static List<ResourceType> discardResourceTypes = new List<ResourceType>();

    public List<CardType> hand = new List<CardType>();
    public List<CardType> playerDeck = new List<CardType>();
    public List<CardType> discard = new List<CardType>();
    public List<CardType> exploreDeck = new List<CardType>();
    public List<CardType> midExploreDeck = new List<CardType>();

    public Camera tk2dCamera;

    internal bool canRewindCard = false;

    /// <summary>
    /// Spacing per hand size, indexed by handCardObjects.Count. It covers hands of zero to nine
    /// cards, and larger hands pack closer together.
    /// </summary>
    List<float> handSpacing = new List<float>
    {220,220,220,220,190,160,155,155,155,155 };
    public float soundDelay = 0f;

    Collider raycastCollider;
    public CardObject hoveredCardObject;
    CardObject newHoveredCardObject;
    float middleXpos;

    public void Init()
    {
        discardResourceTypes.Clear();
        foreach (CardObject cardObject in handCardObjects)
        {
            cardObject.gameObject.DestroySelf();
        }
        handCardObjects.Clear();
        hand.Clear();
        SetupPlayerDeck();
        SetupExploreDeck();
        discard.Clear();

        // In tutorial mode the hand starts empty; otherwise it is filled to DEFAULT_HAND_SIZE
        // cards.
        if (!Game.Instance.IsTutorialMode())
        {
            DrawUpTo(CardManager.DEFAULT_HAND_SIZE);
        }

        soundDelay = 0f;
    }

    public void SetupPlayerDeck()
    {
        Card.playerCards.Clear();
        playerDeck.Clear();
        hand.Clear();
        Card.ResetLists();

        // only add new random cards when not continuing a saved game
        if (QuickSaveManager.SaveExists())
        {
            return;
        }

        for (int i = 0; i < 7; i++)
        {
            playerDeck.Add(Card.GetNextPlayerCard(true, true));
        }

        Helpers.Shuffle(playerDeck);

        // The most recently unlocked card is moved to index 0, which GetNextCardType takes first,
        // so it becomes the first card drawn.
        if (playerDeck.Contains(UnlockManager.GetLastUnlockedCard()))
        {
            playerDeck.Remove(UnlockManager.GetLastUnlockedCard());
            playerDeck.Insert(0, UnlockManager.GetLastUnlockedCard());
        }
    }

    void SetupExploreDeck()
    {
        exploreDeck.Clear();
        // The first explore card is always OpenSpace. Once this one-card deck is used up,
        // GetNextExploreDeckCard refills it with the six-card set.
        exploreDeck = new List<CardType>()
        {
            CardType.OpenSpace
        };
        Helpers.Shuffle(exploreDeck);
    }

    /// <summary>
    /// Draws until handCardObjects reaches numCards, and stops early when playerDeck and discard
    /// are both empty. When only playerDeck is empty, DrawCard refills it with seven new cards
    /// instead of reusing the discard pile.
    /// </summary>
    public void DrawUpTo(int numCards)
    {
        while (handCardObjects.Count < numCards)
        {
            if (playerDeck.Count <= 0 && discard.Count <= 0)
            {
                return;
            }

            // don't draw a new card during a 2 card choice
            if(PopupManager.Instance.IsShowingPopup() && PopupManager.Instance.mCurrentPopup is PopupTwoCardChoices)
            {
                return;
            }

            DrawCard();

        }
    }

    public void DrawCard(CardType type = CardType.None, int handLimit = 7, bool goalCard = false)
    {
        // Goal progress counts every draw attempt, including one that the hand limit below turns
        // away.
        if (Game.Instance.GetCurrentConditionType() == ConditionType.DrawCards)
        {
            Goal.IncreaseGoalProgress(1);
        }

        // With the default limit of 7, drawing an eighth card gives 1 Hydrogen instead and adds
        // nothing to the hand.
        if (hand.Count >= handLimit)
        {
            Game.Instance.ShowReminderText(Card.AddIcons("Overdrew! Gained 1{H} instead!"), 20f);
            Player.Instance.GainResource(ResourceType.Hydrogen, 1);
            return;
        }
        // reset player deck if necessary
        if(playerDeck.Count < 1 && type == CardType.None)
        {
            for (int i = 0; i < 7; i++)
            {
                playerDeck.Add(Card.GetNextPlayerCard(true, true));
            }
        }

        // get the next card from the type
        if (type == CardType.None)
        {
            type = GetNextCardType();
            if(type == CardType.None)
            {
                Debug.LogWarning("No cards left in deck");
                return;
            }
        }
        
        // visually place the new card
        CardObject cardObject = Helpers.CreateInstance<CardObject>("Card", handContainer, false);
        cardObject.SetCard(new Card(type));
        if (goalCard)
        {
            cardObject.discardResourceType = ResourceType.Card;
            cardObject.UpdateDiscardResourceSprite();
        }
        else
        {
            cardObject.SetDiscardResource();
        }

        // update card logic
        handCardObjects.Add(cardObject);
        hand.Add(type);

        UpdateCardPositions();
        Game.Instance.UpdateDeckDiscardText();

        UpdateHandIsFullText();
    }

    /// <summary>
    /// Removes a card from the hand and sends it through the same completion path as a played card.
    /// It therefore lands in discard, is cleaned up, and Game.HandleCardPlayed is called for it.
    /// hand.Remove drops the first entry of that type.
    /// </summary>
    internal void DiscardCard(CardObject cardObject)
    {
        castingCardObject = cardObject;
        castingCardType = cardObject.card.type;
        handCardObjects.Remove(cardObject);
        hand.Remove(castingCardType);
        DonePlayingCard(null, true);
        Game.Instance.UpdateDeckDiscardText();
        UpdateHandIsFullText();
    }

    /// <summary>
    /// Takes from the front of playerDeck. It returns CardType.None on an empty deck, which
    /// DrawCard reports with a warning.
    /// </summary>
    CardType GetNextCardType()
    {
        if(playerDeck.Count == 0)
        {
            return CardType.None;
        }
        
        CardType cardType = playerDeck[0];
        playerDeck.RemoveAt(0);
        return cardType;
    }

    internal bool IsCastingCard()
    {
        return castingCardType != CardType.None;
    }

    /// <summary>
    /// Each card sits at (index - middle) × spacing, shifted left by HAND_SPACING / 2 = 110 when
    /// the count is odd. Example: four cards use spacing 190 and middle 2, giving -380, -190, 0,
    /// 190. Three cards use spacing 220 and middle 1, giving -220, 0, 220, and then -330, -110, 110
    /// after the shift.
    /// </summary>
    public void UpdateCardPositions()
    {
        int index = 0;
        int middle = handCardObjects.Count / 2;
        foreach (CardObject cardObject in handCardObjects)
        {
            float xpos = (index - middle) * handSpacing[handCardObjects.Count];
            if(handCardObjects.Count % 2 != 0)
            {
                xpos -= HAND_SPACING / 2;
            }
            index++;

            cardObject.handXpos = xpos;
            cardObject.handYpos = 0;
            cardObject.TweenToPos();
        }
    }

    public void UpdateHandIsFullText()
    {
        // 7 matches DrawCard's default hand limit, so the text shows when a default draw would
        // overdraw.
        Game.Instance.handIsFullText.gameObject.SetActive(hand.Count >= 7);
    }

    void Update()
    {
        if (soundDelay > 0)
        {
            soundDelay -= Time.deltaTime;
        }

        if (!Game.HasPrivateInstance()  || Game.Instance.IsGameOver())
        {
            return;
        }

        // Right-click while casting undoes the cast and ends the frame, so the same click cannot
        // also discard the hovered card.
        if (Input.GetMouseButtonUp(1) && IsCastingCard())
        {
            UndoPlayedCard();
            return;
        }

        raycastCollider = Helpers.RaycastFromMouse(tk2dCamera);
       
        // check for hovered card
        if ((raycastCollider != null && raycastCollider.GetComponent<CardObject>() != null))
        {
            newHoveredCardObject = raycastCollider.GetComponent<CardObject>();

            // don't process if not in the hand
            if(handCardObjects.Contains(newHoveredCardObject) == false)
            {
                return;
            }

            // deselect the old card
            if(newHoveredCardObject != null && hoveredCardObject != null && newHoveredCardObject != hoveredCardObject)
            {
                ResetHoveredCard();
            }

            // check if it's a new card
            if(hoveredCardObject != newHoveredCardObject)
            {
                // soundDelay, set to 0.3 s by discards and undos, mutes the hover bip for that
                // time.
                if(soundDelay <= 0)
                {
                    SoundManager.Instance.PlaySound("bip");
                }
                
                if(newHoveredCardObject != null)
                {
                    newHoveredCardObject.cardCollider.size = new Vector3(150, 350, 5); // make it a bit bigger for easier card discarding
                }
                Game.Instance.ShowHoveredCard(newHoveredCardObject.card.type);
            }

            // The hovered card is raised by 20 on every frame it stays hovered. ResetHoveredCard
            // lowers it again and restores the normal 150 × 230 collider.
            hoveredCardObject = newHoveredCardObject;
            hoveredCardObject.SetVerticalPos(20);
        }
        else if (hoveredCardObject != null)
        {
            ResetHoveredCard();
        }

        // respond to right mouse card click discard
        if (Input.GetMouseButtonUp(1) && hoveredCardObject != null)
        {
            DiscardHoveredCard();
            return;
        }

        // respond to long screen tap on mobile (hold for one second)
        if (Game.tabletMode)
        {
            // While the screen is not pressed, the card's x is recorded as the centre for the
            // shake. While it is pressed, the card jitters around that centre by a random offset
            // that grows with pressTime, and one second of holding discards it.
            if (!Input.GetMouseButton(0) && hoveredCardObject != null)
            {
                middleXpos = hoveredCardObject.transform.localPosition.x;
                pressTime = 0;
            }
            if (Input.GetMouseButton(0) && hoveredCardObject != null)
            {
                pressTime += Time.deltaTime;
                hoveredCardObject.transform.SetLocalPositionX(middleXpos + pressTime * Helpers.RandomFloatFromRangeInclusive( -15, 15));

                if (pressTime >= 1f)
                {
                    DiscardHoveredCard();
                }
            }
        }
    }

    /// <summary>
    /// Seconds the current long tap has been held. It resets when the press lifts over a card or a
    /// discard happens.
    /// </summary>
    float pressTime = 0f;

    public void DiscardHoveredCard()
    {
        pressTime = 0;
        // Discarding is refused until the tutorial reaches its discard step.
        if(TutorialManager.Instance.TutorialBefore(SpecialTutorialStep.DiscardCardStep))
        {
            SoundManager.Instance.PlaySound("warning");
            Game.Instance.ShowReminderText("Don't discard your cards yet!", 20f);
            return;
        }

        // don't allow player to discard the card that gets them colonists into the center
        if(hoveredCardObject.discardResourceType == ResourceType.Colonist && Board.Instance.GetCenterCell().NumColonists() >= 3)
        {
            SoundManager.Instance.PlaySound("warning");
            Game.Instance.ShowReminderText("Can't have more than 3 colonists in a sector.", 20f);
            return;
        }

        // The reward type is read before DiscardCard, which cleans up the card object.
        ResourceType discardResourceType = hoveredCardObject.discardResourceType;
        DiscardCard(hoveredCardObject);
        DiscardForResource(discardResourceType);
    }

    /// <summary>
    /// Grants the discard reward. A Card reward draws a card, a Colonist reward spawns one colonist
    /// in the centre cell, and any other type adds 1 of that resource.
    /// </summary>
    internal void DiscardForResource(ResourceType discardResourceType)
    {
        SoundManager.Instance.PlaySound("doo dee");
        soundDelay = 0.3f;
        if (discardResourceType == ResourceType.Card)
        {
            Card.DrawCard();
        }
        else if(discardResourceType == ResourceType.Colonist)
        {
            Board.Instance.GetCenterCell().SpawnColonists(1);
        }
        else
        {
            Player.Instance.GainResource(discardResourceType, 1);
            if (discardResourceType == ResourceType.Oxygen)
            {
                Player.Instance.UpdateOxygenIndicator();
            }
        }
    }

    /// <summary>
    /// Puts the card being cast back at the end of the hand, drops any pending end-of-move action,
    /// and slides the hand container back to y = 0.
    /// </summary>
    public void UndoPlayedCard()
    {
        if (PlayingCard())
        {
            soundDelay = 0.3f;
            SoundManager.Instance.PlaySound("warning");
            Board.Instance.endOfMoveAction = null; // we are undoing, so don't do end of move action
            hand.Add(castingCardType);
            castingCardType = CardType.None;
            handCardObjects.Add(castingCardObject);
            castingCardObject.castingCard = false;
            castingCardObject.SetRotation(Direction.Down);
            handContainer.DOKill();
            handContainer.DOLocalMoveY(0, .5f);
            Game.Instance.GoToBaseState();
            UpdateCardPositions();
        }
    }

    bool PlayingCard()
    {
        return castingCardType != CardType.None;
    }

    void ResetHoveredCard()
    {
        hoveredCardObject.cardCollider.size = new Vector3(150, 230, 5);
        hoveredCardObject.SetVerticalPos(0);
        hoveredCardObject = null;
    }

    /// <summary>
    /// Completion normally waits 0.31 s; the overload that takes an Action runs it at once.
    /// </summary>
    public void DonePlayingCard(bool destroyCard = true)
    {
        DonePlayingCard(0.31f, destroyCard);
    }

    public void DonePlayingCard(float delay, bool destroyCard = true)
    {
        this.CallActionDelayed(() => { DonePlayingCard(null, destroyCard); }, delay);
    }

    public void DonePlayingCard(System.Action donePayingCallback, bool destroyCard = true)
    {
        // castingCardType is cleared before Game.HandleCardPlayed, so IsCastingCard is false while
        // the game reacts to the card.
        discard.Add(castingCardType);
        if(destroyCard)
        {
            castingCardObject.CleanUp();
        }
        
        CardType type = castingCardType;
        castingCardType = CardType.None;
        handContainer.DOKill();
        handContainer.DOLocalMoveY(0, .5f);
        UpdateCardPositions();
        Game.Instance.HandleCardPlayed(type);
        Game.Instance.UpdateDeckDiscardText();      
        UpdateHandIsFullText();
    }

    /// <summary>
    /// Plays the casting card onto a cell. The object is reparented and tweened to the cell's
    /// centre over 0.3 s, and the payment uses Card.GetCost of castingCardType. Completion runs
    /// after 0.31 s without destroying the object. The cell update is scheduled for 0.3 s, before
    /// that completion clears castingCardType, so its lambda still reads the cast type.
    /// </summary>
    internal void MoveCardToCell(RectCell cell)
    {
        castingCardObject.transform.parent = cell.transform;
        castingCardObject.gameObject.SetLayerRecursively(0);
        castingCardObject.transform.DOLocalMove(Vector3.zero, .3f);
        DonePlayingCard(false);
        Game.Instance.GoToBaseState();
        Player.Instance.Pay(Card.GetCost(castingCardType));
        SoundManager.Instance.PlaySound("hollow");

        this.CallActionDelayed(() => { cell.SetCardType(castingCardType, castingCardObject, true); }, 0.3f);
    }

    /// <summary>
    /// Discards random cards until at most numCards remain. Each one goes through DiscardCard and
    /// so into the discard pile.
    /// </summary>
    internal void DiscardTo(int numCards)
    {
        while(handCardObjects.Count > numCards)
        {
            DiscardCard(handCardObjects[Helpers.RandomIntFromRange(0, handCardObjects.Count)]);
        }
    }

    /// <summary>
    /// Adds the chosen type directly. After a delay, it refills the hand to DEFAULT_HAND_SIZE and
    /// runs the pending end-of-move action once, or returns to the base state when none is pending.
    /// </summary>
    public void ChooseCardType(CardType type)
    {        
        DrawCard(type);

        this.CallActionDelayed(() => 
        {
            DrawUpTo(DEFAULT_HAND_SIZE);

            if (Board.Instance.endOfMoveAction != null)
            {
                Board.Instance.endOfMoveAction();
                Board.Instance.endOfMoveAction = null;
            }
            else
            {
                Game.Instance.GoToBaseState();
            }
        });      
    }

    /// <summary>
    /// When empty, the deck refills with a shuffled set of four worlds and two OpenSpace cards, so
    /// a third of each refill is open space.
    /// </summary>
    internal CardType GetNextExploreDeckCard()
    {
        if (exploreDeck.Count < 1)
        {
            // reset explore deck
            exploreDeck = new List<CardType>()
            {
                CardType.JungleWorld,
                CardType.GasWorld,
                CardType.RockWorld,
                CardType.WaterWorld,
                CardType.OpenSpace,
                CardType.OpenSpace
            };
            Helpers.Shuffle(exploreDeck);
        }
        CardType type = exploreDeck[0];
        exploreDeck.RemoveAt(0);
        return type;
    }

    /// <summary>
    /// Uses the same six-card set as the explore deck but keeps it in a separate list, which is
    /// filled on first use while it is empty.
    /// </summary>
    internal CardType GetNextMidSpaceExploreCard()
    {
        if (midExploreDeck.Count < 1)
        {
            // reset explore deck
            midExploreDeck = new List<CardType>()
            {
                CardType.JungleWorld,
                CardType.GasWorld,
                CardType.RockWorld,
                CardType.WaterWorld,
                CardType.OpenSpace,
                CardType.OpenSpace
            };
            Helpers.Shuffle(midExploreDeck);
        }
        CardType type = midExploreDeck[0];
        midExploreDeck.RemoveAt(0);
        return type;
    }
}
