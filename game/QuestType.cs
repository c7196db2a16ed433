/*
 * Daily XP quests, saved by number (0 is no quest).
 */
public enum QuestType
{
	None = 0,
	ExploreDeepSpace = 1,
	HaveColonists = 2,
	HaveMilitary = 3,
	WinHuman = 4,
	RandomRace = 5,
	WinFormids = 6,
	WinRakThun = 7,
	WinYon = 8,
	WinKuldas = 9,
}
