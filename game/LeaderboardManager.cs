/*
 * Posts the player's values (wins, XP level, ranks, weekly challenge scores) to the online
 * platform's leaderboards by name, and reads a leaderboard's entries back for display.
 */
using System.Collections.Generic;
using System.Linq;

public static class LeaderboardManager
{
    public static void SetLeaderboardValue(int value, string leaderboardName)
    {
        Platform.Leaderboards.Post(leaderboardName, value);
    }

    // Best first; an entry's rank holds the value posted (a rank, a level, wins or colonists settled).
    public static List<LeaderboardEntry> GetLeaderboardEntries(string leaderboardName)
    {
        return Platform.Leaderboards.GetEntries(leaderboardName).Select(x => new LeaderboardEntry(x.Key, x.Value)).ToList();
    }
}
