/*
 * Units on the board: the player's below 20, enemies from 20 to 99.
 */
public enum ActorType
{
	None = 0,
	Colonist = 1,
	SpaceShip = 2,
	Stone2 = 3,

	PlagueMinotaur = 20,
	Golem,
	Hydra,
	Serpent,
	SerpentBody,
	SerpentTail,
	Apollo,
	Ares,
	Zeus,
	Ceres,
	Hermes,
}

public enum Team
{
	Player,
	Enemy,
}
