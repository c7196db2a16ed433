/*
 * Shows the popups, each made from its prefab by name under this object: one-, two- and
 * three-button popups, tutorial steps, goal choices and the quests list. One popup shows at a
 * time; a popup asked for while another shows waits in a queue and shows when that one is
 * dismissed (a popup's button runs its callback, then dismisses it). A tutorial step is the
 * exception: other popups show over it at once and it comes back when they are dismissed, and a
 * new step replaces it. The popup blocker is a collider behind the popups that takes the clicks;
 * while it is on, board actions wait. Right click dismisses a popup that has a do-nothing button.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PopupManager : Singleton<PopupManager>
{
    public BoxCollider popupBlocker;
    public SpriteRenderer fadeSprite;
    public bool menuPopup = false;
    public Popup mCurrentPopup;

    private PopupTutorial coveredTutorialPopup;
    private Queue<Action> queue = new Queue<Action>();

    public override void Awake()
    {
        base.Awake();
        if (popupBlocker == null)
        {
            popupBlocker = new GameObject("PopupBlocker").AddComponent<BoxCollider>();
            popupBlocker.transform.SetParent(transform, false);
            popupBlocker.size = new Vector3(100000, 100000, 1);
        }
        popupBlocker.enabled = false;
    }

    public void ShowPopupOneButton(string mainString, Action callback = null, string prefabName = "PopupOneButton")
    {
        Show(() => Create<PopupOneButton>(prefabName).Init(callback, mainString));
    }

    public void ShowPopupTwoButtons(string mainString, string buttonOneText, Action buttonOneCallback, string buttonTwoText, Action buttonTwoCallback, string prefabName = "PopupTwoButtons")
    {
        Show(() => Create<PopupTwoButtons>(prefabName).Init(mainString, buttonOneText, buttonOneCallback, buttonTwoText, buttonTwoCallback));
    }

    public void ShowPopupThreeButtons(string mainString, string buttonOneText, Action buttonOneCallback, string buttonTwoText, Action buttonTwoCallback,
        string buttonThreeText, Action buttonThreeCallback, string prefabName = "PopupThreeButtons", PopupThreeButtons.PopupThreeButtonsSetup setupCallback = null)
    {
        Show(() => Create<PopupThreeButtons>(prefabName).Init(mainString, buttonOneText, buttonOneCallback, buttonTwoText, buttonTwoCallback,
            buttonThreeText, buttonThreeCallback, setupCallback));
    }

    public void ShowTutorialPopup(string tutorialString, bool continueButton, Vector3 position, string prefabName = "PopupTutorial")
    {
        Show(() => Create<PopupTutorial>(prefabName).Init(tutorialString, continueButton, position), true);
    }

    public void ShowPopupGoalChoices(Goal goalOne, Goal goalTwo, string prefabName = "PopupGoals")
    {
        Show(() => Create<PopupGoals>(prefabName).Init(goalOne, goalTwo));
    }

    public void ShowPopupQuests(int prevQuestNumber, string prefabName = "PopupQuests")
    {
        Show(() => Create<PopupQuests>(prefabName).Init(prevQuestNumber));
    }

    private T Create<T>(string prefabName) where T : Popup
    {
        T popup = Helpers.CreateInstance<T>(prefabName, transform);
        mCurrentPopup = popup;
        return popup;
    }

    private void Show(Action show, bool tutorial = false)
    {
        if (IsShowingPopup() && !(mCurrentPopup is PopupTutorial))
        {
            queue.Enqueue(() => Show(show, tutorial));
            return;
        }

        if (mCurrentPopup is PopupTutorial)
        {
            if (tutorial)
                mCurrentPopup.gameObject.DestroySelf();
            else
                coveredTutorialPopup = (PopupTutorial)mCurrentPopup;
        }
        show();
    }

    public void DismissPopup()
    {
        if (mCurrentPopup != null)
            mCurrentPopup.gameObject.DestroySelf();
        mCurrentPopup = null;
        menuPopup = false;
        popupBlocker.enabled = false;

        if (coveredTutorialPopup != null)
        {
            mCurrentPopup = coveredTutorialPopup;
            popupBlocker.enabled = coveredTutorialPopup.buttonOne.gameObject.activeSelf;
        }
        coveredTutorialPopup = null;

        if (queue.Count > 0)
            queue.Dequeue()();
    }

    public void ClearQueue()
    {
        queue.Clear();
    }

    // A tutorial step that the end of a turn hides still counts: the tutorial moves on from it.
    public bool IsShowingPopup()
    {
        return mCurrentPopup != null;
    }

    public bool BlockBoardActions()
    {
        return IsShowingPopup() && popupBlocker.enabled;
    }

    // A popup with a button that does nothing (OK, Cancel, No) may be dismissed without a click on it.
    public bool DismissablePopup()
    {
        var popup = mCurrentPopup as PopupOneButton;
        if (!IsShowingPopup() || popup == null || popup is PopupTutorial)
            return false;
        return popup.buttonOneCallback == null
            || (popup is PopupTwoButtons two && two.buttonTwoCallback == null)
            || (popup is PopupThreeButtons three && three.buttonThreeCallback == null);
    }

    // Fades in the (dark, at first hidden or clear) sprite behind the popups: the board at the game's end.
    public void ShowFadeSprite()
    {
        if (fadeSprite == null)
            return;
        fadeSprite.gameObject.SetActive(true);
        fadeSprite.DOFade(0.7f, 0.5f);
    }
}
