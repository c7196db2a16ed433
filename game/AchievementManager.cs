/*
 * Awards achievements on the online platform. The callers award one when its condition is met
 * (wins and rank after a game, a race unlocked, the tutorial finished, the whole board explored);
 * on each main menu refresh the ones that the saved progress shows as earned are awarded again,
 * in case they were earned while the platform was away.
 */
using System.Linq;

public static class AchievementManager
{
    public static void CheckAchivement(Achievement achievement)
    {
        if (!Platform.Achievements.IsAwarded(achievement.ToString()))
            Platform.Achievements.Award(achievement.ToString());
    }

    public static void CheckAllAchievements()
    {
        int wins = RankManager.GetWinsTotal(GameMode.Ranked);
        int bestRank = RaceManager.GetAllRaceTypes().Max(x => RankManager.GetRank(GameMode.Ranked, x));

        if (wins >= 1) CheckAchivement(Achievement.Wins1);
        if (wins >= 10) CheckAchivement(Achievement.Wins10);
        if (wins >= 50) CheckAchivement(Achievement.Wins50);
        if (wins >= 100) CheckAchivement(Achievement.Wins100);
        if (bestRank >= 5) CheckAchivement(Achievement.Rank5);
        if (bestRank >= 10) CheckAchivement(Achievement.Rank10);
        if (bestRank >= 20) CheckAchivement(Achievement.Rank20);
        // As UnlockManager awards them: at the first race unlock, and at the last (Race6) unlock.
        if (UnlockManager.IsUnlocked(UnlockType.Race1)) CheckAchivement(Achievement.UnlockARace);
        if (UnlockManager.IsUnlocked(UnlockType.Race6)) CheckAchivement(Achievement.UnlockAllRaces);
    }
}
