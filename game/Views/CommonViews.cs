/*
 * The prefabs that both scenes use: the popups, the card, the tooltip, and the quest and race
 * progress lines. Each is its script with every part it reads (View.Fill).
 */
using UnityEngine;

public static class CommonViews
{
	public static void Register()
	{
		Prefab<PopupOneButton>("PopupOneButton");
		Prefab<PopupTwoButtons>("PopupTwoButtons", "PopupTwoButtonsSmall", "PopupTwoButtonsMoreText");
		Prefab<PopupThreeButtons>("PopupThreeButtons", "PopupThreeButtonsSmall");
		Prefab<PopupTutorial>("PopupTutorial");
		Prefab<PopupGoals>("PopupGoals");
		Prefab<PopupQuests>("PopupQuests");
		Engine.RegisterPrefab("Card", () => { var card = View.Fill(View.Make<CardObject>("Card")); card.uiItem.gameObject.AddComponent<TooltipShower>(); return card.gameObject; });
		Prefab<TooltipObject>("TooltipObject");
		Prefab<QuestObject>("QuestObject");
		Prefab<RaceUnlockProgressObject>("RaceUnlockProgressObject");
	}

	public static void Prefab<T>(params string[] names) where T : Component
	{
		foreach (string name in names)
			Engine.RegisterPrefab(name, () => View.Fill(View.Make<T>(name)).gameObject);
	}
}
