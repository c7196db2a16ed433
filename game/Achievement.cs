/*
 * The achievements that the platform awards.
 */
public enum Achievement
{
	Wins1,
	Wins10,
	Wins50,
	Wins100,
	Rank5,
	Rank10,
	Rank20,
	UnlockARace,
	UnlockAllRaces,
	FinishTutorials,
	ExploreWholeBoard,
}
