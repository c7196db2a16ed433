/*
 * Offers a choice between two goals, with a card preview of each goal's reward placed on its
 * button. Init slides the popup in, fills the condition texts and cards, then hands the labels and
 * handlers to the two-button Init; a button passes its goal to Game.ChooseGoal.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class PopupGoals : PopupTwoButtons {
    
    public TextMeshPro goalTextOne, goalTextTwo;

    /// <summary>
    /// Static so the parameterless button handlers can reach the goals; a later popup overwrites
    /// them.
    /// </summary>
    public static Goal staticGoalOne, staticGoalTwo;

    /// <summary>
    /// Replaces the sound that PopupOneButton.Init plays.
    /// </summary>
    protected override string soundString {
        get { return "airlock"; }
    }

    public void Init(Goal goalOne, Goal goalTwo) {
        // Slides to local x 2191 over 2 seconds and plays a sound on arrival.
        transform.DOLocalMoveX(2191, 2f).SetEase(Ease.OutQuad).OnComplete(() => {
            SoundManager.Instance.PlaySound("doo dee");
        });

        staticGoalOne = goalOne;
        staticGoalTwo = goalTwo;

        goalTextOne.text = goalOne.GetConditionText(false);
        goalTextTwo.text = goalTwo.GetConditionText(false);

        var goalCardObjectOne = Helpers.CreateInstance<CardObject>("Card", buttonOne.transform);
        goalCardObjectOne.transform.localPosition = new Vector3(60, 200);
        goalCardObjectOne.SetCard(new Card(goalOne.rewardCardType));
        if (goalOne.rewardCardType == CardType.ResourceCard) {
            // Resource reward cards get their granted amounts written onto the card.
            goalCardObjectOne.passiveText.text = "Gain:\n" + Card.AddIcons(goalOne.rewardResources.ResourceString()) + "\n\n\n\n\n\n";
        }

        var goalCardObjectTwo = Helpers.CreateInstance<CardObject>("Card", buttonTwo.transform);
        goalCardObjectTwo.transform.localPosition = new Vector3(60, 200);
        goalCardObjectTwo.SetCard(new Card(goalTwo.rewardCardType));
        if (goalTwo.rewardCardType == CardType.ResourceCard) {
            goalCardObjectTwo.passiveText.text = "Gain:\n" + Card.AddIcons(goalTwo.rewardResources.ResourceString()) + "\n\n\n\n\n\n";
        }

        // Sort renderers
        foreach(var renderer in goalCardObjectOne.GetComponentsInChildren<Renderer>()) {
            // Raises each preview renderer's sorting order by 100 while keeping the card's
            // internal layering.
            renderer.sortingOrder += 100;
        }
        foreach (var renderer in goalCardObjectTwo.GetComponentsInChildren<Renderer>()) {
            renderer.sortingOrder += 100;
        }

        // An empty main text is passed, and both buttons are labelled Select.
        Init(string.Empty, "Select", ChooseGoalOne, "Select", ChooseGoalTwo);
    }

    private void ChooseGoalOne() {
        Game.Instance.ChooseGoal(staticGoalOne);
    }

    private void ChooseGoalTwo() {
        Game.Instance.ChooseGoal(staticGoalTwo);
    }
}
