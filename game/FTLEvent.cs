/*
 * Builds a random map-cell encounter from a pool of unlocked event types and shows its three
 * options in a popup. ShowFTLEventPopup records the cell, draws the next type from the static pool
 * and constructs the FTLEvent, and ShowPopup then wires each button to the matching option's
 * Process. Everything runs through static state: eventCell, currentEvent and currentCardTypes
 * describe the one active encounter. Every callback reads currentEvent when it fires, so only one
 * encounter can be open at a time.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class FTLEvent
{
    public FTLEventType eventType;
    public List<FTLOption> options = new List<FTLOption>();

    /// <summary>
    /// Draw pool of event types still unused in the current cycle; it is refilled only once it
    /// empties.
    /// </summary>
    private static List<FTLEventType> ftlEvents = new List<FTLEventType>();

    public static RectCell eventCell;

    public static FTLEvent currentEvent;

    public static List<CardType> currentCardTypes = new List<CardType>();

    /// <summary>
    /// Each known type gets exactly three options in button order; an unlisted type gets none and
    /// is caught by ShowPopup.
    /// </summary>
    public FTLEvent(FTLEventType eventType)
    {
        this.eventType = eventType;

        switch (eventType)
        {
            case FTLEventType.Vessel:
                options.Add(new FTLOption(FTLOptionType.GainCard));
                options.Add(new FTLOption(FTLOptionType.GainTwoOxygen));
                options.Add(new FTLOption(FTLOptionType.SacrificeForMetal));
                break;
            case FTLEventType.Asteroid:
                options.Add(new FTLOption(FTLOptionType.TakeSample));
                options.Add(new FTLOption(FTLOptionType.SendMiningRobot));
                options.Add(new FTLOption(FTLOptionType.Detonate));
                break;
            case FTLEventType.Alien:
                options.Add(new FTLOption(FTLOptionType.CreateMetal));
                options.Add(new FTLOption(FTLOptionType.CreateLife));
                options.Add(new FTLOption(FTLOptionType.CreatePlanet));
                break;
            case FTLEventType.Merchant:
                // PostPopupSetup reads currentCardTypes[0..2], so the list must hold three entries
                // added after this clear before the popup is set up.
                currentCardTypes.Clear();
                options.Add(new FTLOption(FTLOptionType.ChooseCardOne));
                options.Add(new FTLOption(FTLOptionType.ChooseCardTwo));
                options.Add(new FTLOption(FTLOptionType.ChooseCardThree));
                break;
            case FTLEventType.Nebula:
                options.Add(new FTLOption(FTLOptionType.TakeSample));
                options.Add(new FTLOption(FTLOptionType.SendScientist));
                options.Add(new FTLOption(FTLOptionType.ConvertToMatter));
                break;
        }

    }

    public static void ShowFTLEventPopup(RectCell cell)
    {
        eventCell = cell;

        // Refill happens only when the pool is empty, so unlock state is re-checked once per
        // cycle, not on every draw.
        if (ftlEvents.Count < 1)
        {
            foreach (FTLEventType eventType in Enum.GetValues(typeof(FTLEventType)))
            {
                ftlEvents.Add(eventType);
            }

            // None is not a real encounter and is never drawn.
            ftlEvents.Remove(FTLEventType.None);

            ftlEvents.RemoveAll(delegate (FTLEventType x) { return !UnlockManager.IsUnlocked(x); });
        }

        // Shuffle then take index 0 so each unlocked type appears once per cycle. With Vessel,
        // Asteroid and Nebula unlocked, three calls show all three in some order before a refill.
        Helpers.Shuffle(ftlEvents);    

        currentEvent = new FTLEvent(ftlEvents[0]);
        ftlEvents.RemoveAt(0);

        ShowPopup();
    }
    public string EventString()
    {
        switch (eventType)
        {
            case FTLEventType.Vessel:
                return "You encounter a drifting outdated transport vessel near an asteroid formation. It doesn't respond to your hails.";
            case FTLEventType.Asteroid:
                return "You encounter a large asteroid covered with ice. It appears to be composed of an unidentified type of metal.";
            case FTLEventType.Alien:
                return "You encounter a shadowy alien form. Your mind fills with the phrase\n'Speak, and I Create'";
            case FTLEventType.Merchant:
                return "A merchant vessel approaches, hailing enthusiastically. 'If you let me copy your system map, you can have a technology card!'";
            case FTLEventType.Nebula:
                return "A twisting, crackling Nebula appears near the edge of the sector. How should we proceed?";
            default:
                return "EventString not implemented.";
        }
    }

    public static void ShowPopup()
    {
        // Covers types that reached the constructor's switch without a case and so have no
        // options; they get a single-button notice instead.
        if (currentEvent.options.Count < 3)
        {
            PopupManager.Instance.ShowPopupOneButton("Event " + currentEvent.eventType.ToString() + " not implemented");
            return;
        }

        // Button order matches options order, and each callback indexes currentEvent.options when
        // the button is clicked.
        PopupManager.Instance.ShowPopupThreeButtons(currentEvent.EventString(), currentEvent.options[0].OptionString(), OptionOne,
            currentEvent.options[1].OptionString(), OptionTwo,
            currentEvent.options[2].OptionString(), OptionThree, "PopupThreeButtons", PostPopupSetup);
    }
    private static void OptionOne()
    {
        currentEvent.options[0].Process();
    }
    private static void OptionTwo()
    {
        currentEvent.options[1].Process();
    }
    private static void OptionThree()
    {
        currentEvent.options[2].Process();
    }

    /// <summary>
    /// Runs after the three-button popup exists; for Merchant it turns each button's tooltip into a
    /// card tooltip for the matching entry in currentCardTypes.
    /// </summary>
    private static void PostPopupSetup(PopupThreeButtons popup)
    {
        Debug.Log(popup.name + "Post popup setup");
        if(currentEvent.eventType == FTLEventType.Merchant)
        {
            popup.buttonOne.GetComponent<TooltipShower>().tooltipType = TooltipType.Card;
            popup.buttonOne.GetComponent<TooltipShower>().cardType = currentCardTypes[0];

            popup.buttonTwo.GetComponent<TooltipShower>().tooltipType = TooltipType.Card;
            popup.buttonTwo.GetComponent<TooltipShower>().cardType = currentCardTypes[1];

            popup.buttonThree.GetComponent<TooltipShower>().tooltipType = TooltipType.Card;
            popup.buttonThree.GetComponent<TooltipShower>().cardType = currentCardTypes[2];
        }
    }
}
