/*
 * Holds a player name paired with a leaderboard rank.
 */
using UnityEngine;
using DG.Tweening;

public class LeaderboardEntry
{
	public string name;
	public int rank;

	public LeaderboardEntry(string name, int rank)
	{
		this.name = name;
		this.rank = rank;
	}
}
