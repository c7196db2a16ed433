/*
 * Goal conditions and rewards. A goal draws its condition from values 1..8.
 */
public enum ConditionType
{
	None = 0,
	GainMilitary = 1,
	Gain6Oxygen = 2,
	Gain8Hydrogen = 3,
	Gain4Metal = 4,
	Gain3Colonists = 5,
	Explore5Sectors = 6,
	Settle2Colonists = 7,
	Upgrade3Planets = 8,
	DrawCards = 9,
	ExploreIndicated3Sector = 10,
}

public enum RewardType
{
	None = 0,
	Card = 1,
	Resources = 2,
}
