/*
 * TODO
 */
using UnityEngine;

public static class GameViews
{
	public static void Register()
	{
	}
}
