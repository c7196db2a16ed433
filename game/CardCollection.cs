/*
 * Builds a scrollable grid of card previews and lets the player scroll it with the mouse wheel or
 * the arrow keys. Init walks each race, then the player cards, then the deep-space cards. ShowCard
 * places each card at the running xOffset/yOffset cursor, and NewLine moves that cursor to the
 * start of a lower row. A card is shown as the Locked type when the card or its race is not
 * unlocked, and the three counters tally what was placed.
 */
using UnityEngine;
using DG.Tweening;

public class CardCollection : MonoBehaviour
{
    public const float SCROLLING_LIMIT = 3700;

    public int totalCardCount = 0;
    public int unlockedCardCount = 0;
    public int lockedCardCount = 0;

    float xOffset = 0;
    float yOffset = 270;

    public Transform cardContainer;
    
    void Update()
    {
        if(Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            // The wheel value is scaled by -400, so a positive wheel step gives a negative scroll
            // amount and lowers the container.
            Scroll(Input.GetAxis("Mouse ScrollWheel") * -400);
        }

        if(Input.GetKey(KeyCode.UpArrow))
        {
            Scroll(-50);
        }

        if(Input.GetKey(KeyCode.DownArrow))
        {
            Scroll(50);
        }
    }

    /// <summary>
    /// Scrolling stops at local y 310 going down and at SCROLLING_LIMIT going up. The bound is
    /// checked before the step is applied, so a single step can carry the container past either
    /// bound.
    /// </summary>
    void Scroll(float scrollAmount)
    {
        if(cardContainer.transform.localPosition.y <= 310 && scrollAmount < 0)
        {
            return;
        }

        if(cardContainer.transform.localPosition.y >= SCROLLING_LIMIT && scrollAmount > 0)
        {
            return;
        }


        cardContainer.transform.SetPositionY(cardContainer.transform.position.y + scrollAmount);
    }

    public void Init()
    {
        foreach (RaceType race in RaceManager.GetAllRaceTypes())
        {
            NewLine();
            foreach (CardType card in RaceManager.GetAllHomeworldsForRace(race))
            {
                ShowCard(card, !UnlockManager.IsUnlocked(race));
            }

            // Human goal cards start on a row of their own. For other races, a 200-unit gap after
            // the homeworlds separates them from the goal pool on the same row.
            if( race == RaceType.Human)
            {
                NewLine();
            }
            else
            {
                xOffset += 200;
            }
            foreach (CardType card in RaceManager.GetGoalPoolForRace(race, false))
            {
                ShowCard(card, !UnlockManager.IsUnlocked(race));
            }
        }

        NewLine();
        foreach (CardType card in Card.GetAllPlayerCards(false, true, false))
        {
            if (card == CardType.InfestedColony)
            {
                continue;
            }
            ShowCard(card);
        }

        NewLine();
        foreach (CardType card in Card.GetAllDeepSpaceCards(false))
        {
            ShowCard(card);
        }

        NewLine();
    }

    void BackButtonClicked()
    {
        gameObject.SetActive(false);
    }
        

    /// <summary>
    /// The locked flag lets a whole race's cards show as Locked even when each card is unlocked on
    /// its own.
    /// </summary>
    void ShowCard(CardType type, bool locked = false)
    {
        CardType cardType = type;

        if (!UnlockManager.IsUnlocked(cardType) || locked)
        {
            cardType = CardType.Locked;
        }

        if (cardType == CardType.Locked)
        {
            lockedCardCount++;
        }
        else
        {
            unlockedCardCount++;
        }
        totalCardCount++;

        CardObject card = Helpers.CreateInstance<CardObject>("Card", cardContainer);
        card.cardCollider.enabled = false;
        card.SetCard(new Card(cardType), true);
        card.transform.localScale = Vector3.one;
        card.MoveSortingLayersForward(true);

        card.transform.SetLocalPositionX(xOffset);
        card.transform.SetLocalPositionY(yOffset);
        xOffset += 200;
        // Rows hold seven cards: x runs 0, 200, … 1200, and the next step to 1400 wraps back to x
        // = 0 one 270-unit row lower.
        if(xOffset >= 1400)
        {
            xOffset = 0;
            yOffset -= 270;
        }
    }

    void NewLine()
    {
        yOffset -= 270;
        xOffset = 0;
    }
}
