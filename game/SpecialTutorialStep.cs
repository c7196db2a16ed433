/*
 * Tutorial steps that the board and the hand check by number.
 */
public enum SpecialTutorialStep
{
	FirstMove = 6,
	FirstExplore = 7,
	OneBeforeRockMove = 8,
	MoveToRock = 9,
	MineRock = 11,
	BuildOnNovalis = 13,
	SettleOnNovalis = 14,
	MoveToWaterWorld = 25,
	DiscardCardStep = 34,
}
