/*
 * Registers the scenes and prefabs that the scripts load by name with the engine.
 */
using UnityEngine;

public static class Views
{
	public static void Register()
	{
		Engine.RegisterScene("loader", () => View.Make<Loader>("Loader"));
		Engine.RegisterPrefab("PersistentGameController", () => View.Make<PersistentGameController>("PersistentGameController").gameObject);
		CommonViews.Register();
		MenuViews.Register();
		GameViews.Register();
	}
}
