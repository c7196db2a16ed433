/*
 * Names last week's Izu mode leaderboard from RaceManager's week string.
 */
using UnityEngine;

public class LastWeekIzuLeaderboard : SingleLeaderboard
{
	public override string GetLeaderboardName ()
	{
		return "IzuMode" + RaceManager.GetLastWeekString ();
	}
}
