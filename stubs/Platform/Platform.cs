// Stands in for the online platform's leaderboards and achievements: the signed-in user's posted
// scores are kept per leaderboard (the best one counts) and awarded achievements are kept, all in
// memory; each post and award is printed to standard output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Platform
{
    public static class Leaderboards
    {
        public static string UserName = "Player";

        static readonly Dictionary<string, Dictionary<string, int>> boards = new Dictionary<string, Dictionary<string, int>>();

        public static void Post(string leaderboard, int score)
        {
            if (!boards.TryGetValue(leaderboard, out var scores))
                boards[leaderboard] = scores = new Dictionary<string, int>();
            if (!scores.TryGetValue(UserName, out var best) || score > best)
                scores[UserName] = score;
            Console.WriteLine($"[Platform] leaderboard {leaderboard}: {UserName} posted {score}");
        }

        // The leaderboard's entries, best score first.
        public static List<KeyValuePair<string, int>> GetEntries(string leaderboard)
        {
            return boards.TryGetValue(leaderboard, out var scores)
                ? scores.OrderByDescending(x => x.Value).ToList()
                : new List<KeyValuePair<string, int>>();
        }
    }

    public static class Achievements
    {
        static readonly HashSet<string> awarded = new HashSet<string>();

        public static bool IsAwarded(string achievement)
        {
            return awarded.Contains(achievement);
        }

        public static void Award(string achievement)
        {
            awarded.Add(achievement);
            Console.WriteLine($"[Platform] achievement awarded: {achievement}");
        }
    }
}
