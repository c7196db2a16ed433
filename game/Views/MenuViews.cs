/*
 * TODO
 */
using UnityEngine;

public static class MenuViews
{
	public static void Register()
	{
	}
}
