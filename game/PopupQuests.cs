/*
 * Shows the current quests as a row of QuestObjects on a one-button popup with no callback, and
 * adds a placeholder when there are fewer than three.
 */
using UnityEngine;

public class PopupQuests : PopupOneButton {
    public void Init(int prevQuestNumber) {
        // A null callback means the button only dismisses the popup.
        Init(null, string.Empty, null);

        int i = 1;
        string mainText = "Current Bonus XP Quests:";
        float x = -20;

        foreach (QuestType quest in UnlockManager.CurrentQuests()) {
            // Object
            QuestObject questObject =  Helpers.CreateInstance<QuestObject>("QuestObject", transform);
            questObject.titleText.text = 
                UnlockManager.GetQuestTitle(quest) + "\n- " + UnlockManager.GetQuestScore(quest) + "XP -";
            questObject.mainText.text = UnlockManager.GetQuestDesc(quest);
            questObject.flameObject.SetActive(false);

            questObject.transform.SetLocalPositionY(-200);
            questObject.transform.SetLocalPositionX(x);

            // Flame for completed
            if (i > prevQuestNumber) {
                questObject.flameObject.SetActive(true);
            }

            i++;
            // Each object sits 300 units right of the last, starting at x -20.
            x += 300;
        }

        // Only 2 quest for this version
        if (UnlockManager.CurrentQuests().Count < 3) {
            // The placeholder takes the next x after the last quest.
            QuestObject questObject = Helpers.CreateInstance<QuestObject>("QuestObject", transform);
            questObject.titleText.text = "Tomorrow";
            questObject.mainText.text = "Come back tomorrow for another quest!";
            questObject.flameObject.SetActive(false);

            questObject.transform.SetLocalPositionY(-200);
            questObject.transform.SetLocalPositionX(x);
        }

        this.mainText.text = mainText;
    }
}
