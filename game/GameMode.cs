/*
 * The ways a game can be played; saved as its number with the quick save.
 */
public enum GameMode
{
	Ranked = 1,
	Tutorial = 2,
	PlacementMatch = 3,
	IzuMode = 4,
}
