/*
 * The prefabs that both scenes use: the popups, the card, the tooltip, and the quest and race
 * progress lines. Each is its script with every part it reads (View.Fill).
 */
using TMPro;
using UnityEngine;

public static class CommonViews
{
	public static void Register()
	{
		Engine.RegisterPrefab("PopupOneButton", () => Labelled(View.Make<PopupOneButton>("PopupOneButton"), "OK").gameObject);
		foreach (string name in new[] { "PopupTwoButtons", "PopupTwoButtonsSmall", "PopupTwoButtonsMoreText" })
			Engine.RegisterPrefab(name, () => Labelled(View.Make<PopupTwoButtons>(name)).gameObject);
		foreach (string name in new[] { "PopupThreeButtons", "PopupThreeButtonsSmall" })
			Engine.RegisterPrefab(name, () =>
			{
				var popup = Labelled(View.Make<PopupThreeButtons>(name));
				foreach (var button in new[] { popup.buttonOne, popup.buttonTwo, popup.buttonThree })
					button.gameObject.AddComponent<TooltipShower>(); // a merchant's buttons show the cards offered
				return popup.gameObject;
			});
		Engine.RegisterPrefab("PopupTutorial", () =>
		{
			var popup = Labelled(View.Make<PopupTutorial>("PopupTutorial"), "Continue");
			foreach (Transform part in popup.transform)
				part.localPosition += new Vector3(0f, 0f, -5f); // a step is placed at z 0: its parts lie before the popup blocker
			popup.undoButton.sendMessageTarget = popup.gameObject;
			popup.undoButton.SendMessageOnClickMethodName = "UndoButton";
			popup.undoButton.gameObject.SetActive(false);
			return popup.gameObject;
		});
		Engine.RegisterPrefab("PopupGoals", () =>
		{
			var popup = Labelled(View.Make<PopupGoals>("PopupGoals"));
			foreach (Transform part in popup.transform)
				part.localPosition += new Vector3(-2191f, 0f, 0f); // it slides in from the left to local x 2191
			GoalColumn(popup.goalTextOne, popup.buttonOne, -2391f);
			GoalColumn(popup.goalTextTwo, popup.buttonTwo, -1991f);
			return popup.gameObject;
		});
		Engine.RegisterPrefab("PopupQuests", () => Labelled(View.Make<PopupQuests>("PopupQuests"), "Close").gameObject);
		Engine.RegisterPrefab("Card", Card);
		Prefab<TooltipObject>("TooltipObject");
		Prefab<QuestObject>("QuestObject");
		Prefab<RaceUnlockProgressObject>("RaceUnlockProgressObject");
	}

	public static void Prefab<T>(params string[] names) where T : Component
	{
		foreach (string name in names)
			Engine.RegisterPrefab(name, () => View.Fill(UiLayer(View.Make<T>(name))).gameObject);
	}

	// Fills the popup and puts each button's label on its button; Init writes the two- and three-button
	// labels and leaves the first one's as the prefab holds it.
	static T Labelled<T>(T popup, string label = "") where T : PopupOneButton
	{
		View.Fill(UiLayer(popup));
		Label(popup.buttonOne, popup.buttonOneText).text = label;
		if (popup is PopupTwoButtons two)
			Label(two.buttonTwo, two.buttonTwoText);
		if (popup is PopupThreeButtons three)
			Label(three.buttonThree, three.buttonThreeText);
		return popup;
	}

	static TextMeshPro Label(Component button, TextMeshPro label)
	{
		label.transform.SetParent(button.transform, false);
		label.transform.localPosition = Vector3.zero;
		return label;
	}

	// A goal: its text, its reward card (Init puts it above the button) and its button, side by side with the other.
	static void GoalColumn(Component text, Component button, float x)
	{
		text.transform.localPosition = new Vector3(x, 150f, 0f);
		button.transform.localPosition = new Vector3(x, -200f, 0f);
	}

	static T UiLayer<T>(T script) where T : Component
	{
		script.gameObject.layer = View.UI_LAYER;
		return script;
	}

	// The card is picked (hand hover, click) by its root's collider and button; its texts lie
	// inside its 150x230 face.
	static GameObject Card()
	{
		var card = UiLayer(View.Make<CardObject>("Card"));
		card.cardCollider = card.gameObject.AddComponent<BoxCollider>();
		card.cardCollider.size = new Vector3(150f, 230f, 5f);
		card.uiItem = card.gameObject.AddComponent<tk2dUIItem>();
		card.gameObject.AddComponent<TooltipShower>();
		View.Fill(card);
		card.titleText.transform.localPosition = new Vector3(0f, 90f, 0f);
		card.costText.transform.localPosition = new Vector3(-55f, 90f, 0f);
		card.placementText.transform.localPosition = new Vector3(0f, 60f, 0f);
		card.mainText.transform.localPosition = new Vector3(0f, 20f, 0f);
		card.afterText.transform.localPosition = new Vector3(0f, -20f, 0f);
		card.passiveText.transform.localPosition = new Vector3(0f, -60f, 0f);
		card.housesDisplay.transform.localPosition = new Vector3(50f, -95f, 0f);
		card.houseDisplayText.transform.SetParent(card.housesDisplay.transform, false);
		card.houseDisplayText.transform.localPosition = Vector3.zero;
		card.discardResourceSprite.transform.localPosition = new Vector3(0f, -140f, 0f);
		return card.gameObject;
	}
}
